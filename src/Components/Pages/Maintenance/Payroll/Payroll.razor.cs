/*
 * Payroll maintenance page code-behind whose only behavior is writing "Payroll" into the injected
 * GlobalVariable's pageTitle during initialization, before the first render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using HRISv2.Models.Common;

namespace HRISv2.Components.Pages.Maintenance.Payroll
{
    public partial class Payroll
    {
        [Inject] private GlobalVariable globalVariable { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        protected override void OnInitialized()
        {
            globalVariable.pageTitle = "Payroll";
        }
    }
}

/*
 * Employee maintenance page code-behind; the Authorize attribute admits only users in role "2",
 * and initialization sets the shared page title.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using HRISv2.Models.Common;

namespace HRISv2.Components.Pages.Maintenance.Employee
{
    [Authorize(Roles = "2")]
    public partial class Employee
    {


        [Inject] private GlobalVariable globalVariable { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        protected override void OnInitialized()
        {
            // Set in synchronous OnInitialized, before the first render, on the injected
            // GlobalVariable instance, so anything holding that instance sees the new title.
            globalVariable.pageTitle = "Employee";
        }
    }
}

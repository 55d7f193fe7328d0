/*
 * Code-behind for the user-type part of employee maintenance; it declares injected services and
 * runs no logic of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using HRISv2.Models.Common;

namespace HRISv2.Components.Pages.Maintenance.Employee.UserType
{
    public partial class _user_type
    {
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private GlobalVariable globalVariable { get; set; }
    }
}

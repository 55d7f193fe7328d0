/*
 * Declares the services injected into the _header component: the global variable holder, the HTTP
 * context accessor, the JS runtime and the navigation manager.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.FluentUI.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Win32;
using HRISv2.Models.Common;

namespace HRISv2.Components.Layout;

public partial class _header : ComponentBase
{
    [Inject] GlobalVariable globalVariable { get; set; }
    [Inject] IHttpContextAccessor Accessor { get; set; }
    [Inject] IJSRuntime JS { get; set; }
    [Inject] NavigationManager navigationManager { get; set; }
}

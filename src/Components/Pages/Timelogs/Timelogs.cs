/*
 * Serves /timelogs as a Blazor page built in code: on initialization it writes the title into the
 * injected shared GlobalVariable, then renders only _header.
 */
using HRISv2.Components.Layout;
using HRISv2.Manager;
using HRISv2.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using HRISv2.Models.Common;
using System.Text.Json.Serialization;
using System.Net.Http.Json;
namespace HRISv2.Components.Pages.Timelogs
{
    [Route("/timelogs")]
    public class Timelogs : ComponentBase
    {
        [Inject] private GlobalVariable? globalVariable { get; set; }
        [Inject] private IJSRuntime? JS { get; set; }
        [Inject] private NavigationManager? navigationManager { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence number 0 is this frame's fixed position, which the renderer uses to match
            // frames across renders.
            builder.OpenComponent<_header>(0);
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // Blazor calls this before the first BuildRenderTree, so the title is set before
            // anything renders.
            globalVariable.pageTitle = "Timelogs";
        }

    }
}

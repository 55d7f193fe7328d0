/*
 * Renders a scan button that shows a loading icon for three seconds when clicked and then opens
 * the QR scanner. Both the icon switching and the decision to render the Scan component read flags
 * on the shared GlobalVariable service. The same isScannerModalShow flag also gates the scanner's
 * own markup.
 */
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace HRISv2.Components.Layout.Qr
{
    [_scan.InteractiveServerRenderModeAttribute]
    public class _scan : ComponentBase
    {
        [Inject] private GlobalVariable globalVariable { get; set; } = null!;
        [Inject] private IJSRuntime JS { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "style", "color: #102B3C;font-weight: 600; cursor: pointer; display: flex; align-items: center; gap: 5px; background: transparent; border: none; margin-bottom: 25px; margin-left: 300px; position: relative;");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowModal));

            builder.OpenElement(3, "img");
            builder.AddAttribute(4, "src", "svg/loading.svg");
            builder.AddAttribute(5, "alt", "Alternate Text");
            // The loading icon and the QR icon use opposite conditions on isLoadingShow, so
            // exactly one of them is visible; the Click to Scan label below hides along with the
            // QR icon.
            builder.AddAttribute(6, "style", globalVariable.isLoadingShow ? "display: block" : "display: none");
            builder.CloseElement();

            builder.OpenElement(7, "img");
            builder.AddAttribute(8, "src", "svg/qr-code.svg");
            builder.AddAttribute(9, "alt", "Alternate Text");
            builder.AddAttribute(10, "style", (!globalVariable.isLoadingShow ? "display: block" : "display: none") + "; max-width: 40px;");
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "style", "width: 100px;height: 20px;background: #fff;position: absolute;bottom: 0;right: 25px;border-radius: 0px 90px 0px 0px;" + (!globalVariable.isLoadingShow ? "display: block" : "display: none"));
            builder.AddMarkupContent(13, "<span>Click to Scan</span>");
            builder.CloseElement();

            builder.CloseElement();

            // Scan has no render mode attribute of its own. Rendered here, it runs in this
            // component's interactive server context.
            if (globalVariable.isScannerModalShow)
            {
                builder.OpenComponent<Scan>(14);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Because this handler returns a task, Blazor re-renders after its first await, which
        /// shows the loading icon. It renders again when the task completes, which hides the icon
        /// and adds Scan.
        /// </summary>
        private async Task ShowModal()
        {
            globalVariable.isLoadingShow = true;
            await Task.Delay(3000);
            globalVariable.isLoadingShow = false;
            globalVariable.isScannerModalShow = true;
        }

        private sealed class InteractiveServerRenderModeAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
        }
    }
}

/*
 * Shows a modal card that turns a value taken from the shared GlobalVariable service into a QR
 * code image that can be downloaded. On initialisation the component copies QrId and QrName from
 * that service, builds a download filename, and generates a PNG. The PNG is kept as a base64 data
 * URI in qrImageBase64 and rendered by BuildCardContent. The card is drawn only while
 * globalVariable.isQrModalShow is true. The Close button clears that same flag, so whatever opens
 * the modal and this component rely on the flag to agree on visibility.
 */
using HRISv2.Manager;
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.FluentUI.AspNetCore.Components;
using Microsoft.JSInterop;
using QRCoder;
using System;
using System.Threading.Tasks;

namespace HRISv2.Components.Layout.Qr
{
    /// <summary>
    /// The nested attribute below gives the component interactive server rendering, so event
    /// handlers such as the Close button's onclick run over a server circuit.
    /// </summary>
    [Generator.InteractiveServerRenderModeAttribute]
    public class Generator : ComponentBase
    {
        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
        [Inject] private GlobalVariable globalVariable { get; set; } = null!;
        public string? qrText = "";
        public string? qrName = "";
        public string? filename = "";

        private string qrImageBase64 = "";
        private bool wasGenerated = false;
        private bool isGenerating = false;

        [Inject] private IJSRuntime JS { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;

        private const string ButtonStyle = "background: linear-gradient(90deg, #0A1F44, #1E3A8A); color: #FFFFFF; border: none; padding: 10px 20px; margin-left: 10px; font-size: 16px; font-weight: 500; border-radius: 5px; cursor: pointer;";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The flag lives on a shared service and is read on every render, so a change made
            // elsewhere only takes effect here when this component re-renders.
            if (globalVariable.isQrModalShow)
            {
                builder.OpenComponent<FluentCard>(0);
                builder.AddComponentParameter(1, "Style", "padding: 30px; max-width: 450px; margin: 20px auto; position: fixed; top: 50px; z-index: 5; left: 50%; transform: translate(-50%, 10px); max-height: 550px; background-color: #FFFFFF; color: #000000; border: 2px solid #0A1F44; border-radius: 15px; box-shadow: 0 10px 20px rgba(10, 31, 68, 0.2);");
                builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildCardContent);
                builder.CloseComponent();
            }
        }

        private void BuildCardContent(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3 style=\"color: #0A1F44; font-size: 24px; font-weight: 700; text-align: center; text-transform: uppercase; letter-spacing: 1px; border-bottom: 1px solid #0A1F44; padding-bottom: 10px;\">QR Code Generator</h3>");
            // isGenerating is true only from the StateHasChanged call in GenerateQRCode until its
            // finally block, so this spinner covers the three-second wait and the encoding.
            if (isGenerating)
            {
                builder.AddMarkupContent(1, "<div style=\"margin-top: 25px; text-align: center;\"><span style=\"font-size: 16px; font-weight: 500; color: #0A1F44; display: flex; align-items: center; justify-content: center; flex-direction: column\"><img src=\"svg/loading.svg\" alt=\"Alternate Text\">\n                    Generating...\n                </span></div>");
            }
            // The image, the download link and the Close button all depend on a non-empty data
            // URI. After an empty qrText or a failed generation none of them is rendered and only
            // the heading shows.
            if (!string.IsNullOrEmpty(qrImageBase64))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "style", "margin-top: 25px; text-align: center;");

                builder.OpenElement(4, "img");
                builder.AddAttribute(5, "src", qrImageBase64);
                builder.AddAttribute(6, "alt", "QR Code");
                builder.AddAttribute(7, "style", "width: 300px; height: 300px; border: 2px solid #0A1F44; border-radius: 10px; box-shadow: 0 5px 15px rgba(0, 0, 0, 0.1);");
                builder.CloseElement();

                builder.OpenElement(8, "p");
                builder.AddAttribute(9, "style", "margin-top: 15px; color: #000000; font-size: 18px; font-weight: 600;");
                builder.OpenElement(10, "strong");
                builder.AddContent(11, qrName);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(12, "a");
                // The href is the same data URI as the image. With the download attribute, the
                // browser saves the PNG under filename without another request to the server.
                builder.AddAttribute(13, "href", qrImageBase64);
                builder.AddAttribute(14, "download", filename);
                builder.AddAttribute(15, "style", "color: #0A1F44; text-decoration: none; font-size: 16px; font-weight: 500; padding: 10px 20px; background: linear-gradient(90deg, #0A1F44, #1E3A8A); color: #FFFFFF; border-radius: 5px; display: inline-block; margin-top: 15px;");
                builder.AddContent(16, "Download Qr Code");
                builder.CloseElement();

                builder.OpenElement(17, "button");
                builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseQRCodeModal));
                builder.AddAttribute(19, "style", ButtonStyle);
                builder.AddContent(20, "Close");
                builder.CloseElement();

                builder.CloseElement();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            qrText = globalVariable.QrId;
            qrName = globalVariable.QrName;
            // Only spaces are replaced. For example, a QrName of "Front Desk" gives
            // "Front_Desk_qr_code.png", and every other character passes through unchanged.
            filename = qrName.Replace(" ", "_") + "_qr_code.png";
            await GenerateQRCode();
            // GenerateQRCode clears isGenerating in its finally block without re-rendering, so
            // this call is what swaps the spinner for the finished image.
            StateHasChanged();
        }

        private async Task GenerateQRCode()
        {
            // A null or empty payload skips the encoder and leaves qrImageBase64 empty.
            if (string.IsNullOrEmpty(qrText))
            {
                wasGenerated = true;
                qrImageBase64 = "";
                return;
            }

            try
            {
                isGenerating = true;
                StateHasChanged(); // Update UI to show generating state
                // The pause starts after the spinner has been pushed to the UI, so every non-empty
                // generation takes at least three seconds.
                await Task.Delay(3000);
                using (var generator = new QRCoder.QRCodeGenerator())
                {
                    // ECC level Q is the QR standard's second-highest error correction level.
                    // GetGraphic(20) below draws each module as a 20-pixel square, and the card
                    // then scales the bitmap to 300 by 300 CSS pixels.
                    using (var qrCodeData = generator.CreateQrCode(qrText, QRCoder.QRCodeGenerator.ECCLevel.Q))
                    using (var pngQRCode = new QRCoder.PngByteQRCode(qrCodeData))
                    {
                        var pngBytes = pngQRCode.GetGraphic(20);
                        qrImageBase64 = $"data:image/png;base64,{Convert.ToBase64String(pngBytes)}";
                    }
                }

                wasGenerated = true;
            }
            catch (Exception ex)
            {
                // The failure is only written to the console, and the user sees the card without
                // an image.
                Console.WriteLine("QR Code generation failed: " + ex.Message);
                qrImageBase64 = "";
                wasGenerated = true;

            }
            finally
            {
                isGenerating = false;
            }
        }
        private async Task CloseQRCodeModal()
        {
            // Clearing the shared flag makes BuildRenderTree emit nothing on the next render. The
            // component instance and its generated image remain.
            globalVariable.isQrModalShow = false;
            StateHasChanged();
        }

        private sealed class InteractiveServerRenderModeAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
        }
    }
}

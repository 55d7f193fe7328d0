/*
 * Runs a camera-based QR scanner in the browser and posts each decoded value to the API's
 * TimeLogs/ScanQr endpoint, showing the reply as the last result. The markup defines
 * window.qrScanner, a small ZXing wrapper whose init, start and stop functions the component calls
 * through IJSRuntime. After the first render, init receives the captured video element and a
 * DotNetObjectReference to this component, returns the camera list, and scanning starts on the
 * first camera. Each decode calls back into OnQrScanned, which stops the reader, posts the text,
 * shows the reply for three seconds and restarts. IsScanning is the switch shared by the overlay,
 * Start, Stop and that callback.
 */
using HRISv2.Manager;
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.FluentUI.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace HRISv2.Components.Layout.Qr
{
    public class Scan : ComponentBase
    {
        /// <summary>
        /// Set by the element reference capture during rendering, so it only points at the video
        /// element once the first render has completed. This is why init is called from
        /// OnAfterRenderAsync.
        /// </summary>
        private ElementReference _videoRef;
        /// <summary>
        /// Lets the script call OnQrScanned on this instance. It is created on the first render and
        /// handed to qrScanner.init.
        /// </summary>
        private DotNetObjectReference<Scan>? _selfRef;

        [Inject] private IJSRuntime JS { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;
        [Inject] private GlobalVariable globalVariable { get; set; } = null!;

        private string apiUrl => DBConn.HttpString;
        private string ApiKey => DBConn.ApiKeyString;

        /// <summary>
        /// Shown under Last Result. Start sets it to null; OnQrScanned sets it to a waiting message
        /// and then to the API reply.
        /// </summary>
        private string? LastResult { get; set; }
        private bool IsScanning { get; set; }
        private string? SelectedDeviceId { get; set; }
        private List<CameraInfo> Cameras { get; set; } = new List<CameraInfo>();

        /// <summary>
        /// The scan keyframes move an element from one full height above its place to one full
        /// height below it.
        /// </summary>
        private const string ScanKeyframes = """
            <style>@keyframes scan {
                        0%{
                            transform: translateY(-100%);
                        }
                        100% {
                            transform: translateY(100%);
                        }

                    }
                </style>
            """;

        /// <summary>
        /// This script is emitted on every render, whether or not the modal is shown. Its init
        /// catches its own errors and then returns undefined, which reaches the C# side as null.
        /// </summary>
        private const string ScannerScript = """
            <script>

                window.qrScanner = (function () {
                    let codeReader;
                    let videoElement;
                    let dotnetRef;

                    return {
                        init: async function (video, dotnet) {

                            try {
                                videoElement = video;
                                dotnetRef = dotnet;
                                codeReader = new ZXing.BrowserQRCodeReader();

                                const devices = await codeReader.listVideoInputDevices();
                                console.log(devices);
                                return devices.map(d => ({ deviceId: d.deviceId, label: d.label }));

                            } catch (error) {
                                console.error("Something went wrong:", error.message);
                            } finally {
                                console.log("Cleanup done");
                            }
                        },

                        start: async function (deviceId) {
                            if (!codeReader) return;

                            await codeReader.decodeFromVideoDevice(deviceId, videoElement, (result, err) => {
                                if (result) {
                                    dotnetRef.invokeMethodAsync("OnQrScanned", result.text);
                                }
                            });
                        },

                        stop: function () {
                            if (codeReader) {
                                codeReader.reset();
                            }
                        },
                        showResult: function () {
                            var modalEl = document.getElementById('qrResultModal');
                            var modal = new bootstrap.Modal(modalEl);
                            modal.show();
                        }
                    };
                })();
            </script>
            """;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // All scanner markup, including the video element, exists only while the shared
            // isScannerModalShow flag is set.
            if (globalVariable.isScannerModalShow)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "forgot-passowrd-page animation");

                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "login-card");
                builder.AddAttribute(4, "style", "background-color: #FFFFFF; border: 2px solid #0A1F44; box-shadow: 0 10px 20px rgba(10, 31, 68, 0.2); padding: 20px;");

                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "card-body text-center");
                builder.AddMarkupContent(7, "<div><img src=\"svg/logo.svg\">\n<img src=\"svg/logo-description.svg\">\n<h1>QR Code Scanner</h1></div>");

                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "video-wrapper mb-3");
                builder.AddAttribute(10, "style", "border: 2px solid #0A1F44; border-radius: 10px; overflow: hidden;");
                builder.OpenElement(11, "video");
                builder.AddAttribute(12, "autoplay");
                builder.AddAttribute(13, "muted");
                builder.AddAttribute(14, "playsinline");
                builder.AddAttribute(15, "class", "scanner-video");
                builder.AddAttribute(16, "style", "width: 100%; border-radius: 8px;");
                builder.AddElementReferenceCapture(17, value => _videoRef = value);
                builder.CloseElement();
                // The laser overlay is tied to IsScanning, so it disappears as soon as a decoded
                // code is being handled.
                if (IsScanning)
                {
                    builder.AddMarkupContent(18, "<div class=\"overlay d-flex flex-column justify-content-center align-items-center\" style=\"background: rgba(10, 31, 68, 0.1);\"><div class=\"laser\"></div>\n<p class=\"scan-text\" style=\"color: #fff; font-size: 16px; font-weight: 500; margin-top: 10px;\">Scanning for QR code...</p></div>");
                }
                builder.CloseElement();

                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "mb-3");
                builder.AddMarkupContent(21, "<label for=\"cameraSelect\" class=\"form-label fw-semibold\" style=\"color: #0A1F44;\">Select Camera</label>");
                builder.OpenComponent<FluentRadioGroup<string>>(22);
                builder.AddComponentParameter(23, "Name", "my-radio-group");
                builder.AddComponentParameter(24, "Style", "margin-top: 10px;");
                // Value, ValueChanged and ValueExpression together give the radio group a two-way
                // binding to SelectedDeviceId, the same as @bind-Value would.
                builder.AddComponentParameter(25, "Value", SelectedDeviceId);
                builder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedDeviceId = value));
                builder.AddComponentParameter(27, "ValueExpression", (Expression<Func<string?>>)(() => SelectedDeviceId));
                builder.AddComponentParameter(28, "ChildContent", (RenderFragment)BuildCameraOptions);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "result-box mt-4 p-3 bg-light rounded-3 shadow-sm");
                builder.AddAttribute(31, "style", "background-color: #F9F9F9; border: 1px solid #0A1F44; border-radius: 10px;");
                builder.AddMarkupContent(32, "<p class=\"mb-1 fw-semibold text-secondary\" style=\"color: #0A1F44;\">Last Result:</p>");
                builder.OpenElement(33, "p");
                builder.AddAttribute(34, "class", "text-break fs-5 fw-bold text-dark");
                builder.AddAttribute(35, "style", "color: #000000;");
                builder.AddContent(36, LastResult);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(37, ScanKeyframes);
            }
            builder.AddMarkupContent(38, ScannerScript);
        }

        private void BuildCameraOptions(RenderTreeBuilder builder)
        {
            // There is one radio per camera returned by init. With an empty list the group renders
            // no options.
            foreach (var camera in Cameras)
            {
                builder.OpenComponent<FluentRadio<string>>(0);
                builder.AddComponentParameter(1, "Value", camera.DeviceId);
                builder.AddComponentParameter(2, "Label", camera.Label);
                // Clicking a radio calls Start, which restarts decoding with whatever
                // SelectedDeviceId holds when Start runs.
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Start));
                builder.AddComponentParameter(4, "Style", "margin: 5px 0; color: #0A1F44;");
                builder.CloseComponent();
            }
        }

        private async Task Start()
        {
            // The overlay is shown and LastResult cleared before the JS call, so the UI shows
            // scanning while the camera is still being opened.
            IsScanning = true;
            LastResult = null;
            StateHasChanged();
            await JS.InvokeVoidAsync("qrScanner.start", SelectedDeviceId);
        }

        private async Task Stop()
        {
            // IsScanning is cleared before qrScanner.stop resets the ZXing reader and ends its
            // decode loop.
            IsScanning = false;
            StateHasChanged();
            await JS.InvokeVoidAsync("qrScanner.stop");
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _selfRef = DotNetObjectReference.Create(this);
                // The script maps each device to an object with deviceId and label, which
                // deserialises into CameraInfo. A failed init yields null, and the ?? below turns
                // that into an empty list.
                var cameras = await JS.InvokeAsync<List<CameraInfo>>("qrScanner.init", _videoRef, _selfRef);
                Cameras = cameras ?? new List<CameraInfo>();
                if (Cameras.Count > 0)
                {
                    // With no cameras SelectedDeviceId stays null, and Start still runs and passes
                    // null to qrScanner.start.
                    SelectedDeviceId = Cameras.First().DeviceId;
                }
                await Start();
                StateHasChanged();
            }
        }

        /// <summary>
        /// ZXing calls this for every frame it decodes. Stopping the reader first stops further
        /// calls while this scan is being handled; a call that still comes in, from a frame
        /// decoded before the stop reached the browser, finds IsScanning cleared and is ignored.
        /// </summary>
        [JSInvokable]
        public async Task<bool> OnQrScanned(string text)
        {
            // A callback that arrives while a previous code is still being handled, or after a
            // stop, returns here.
            if (!IsScanning) return false;
            try
            {
                LastResult = "Waiting for result...";
                // IsScanning is cleared before the first await, so callbacks that arrive while
                // Stop is running already hit the guard above.
                IsScanning = false;
                await Stop();
                StateHasChanged();
                await Task.Delay(2000);
                // After the two-second pause, this check skips the request if Start has run in the
                // meantime, for example after a camera radio click.
                if (!IsScanning)
                {
                    // The scanned text is wrapped in the generic ValueBody<string> type before it is
                    // serialised as the JSON body.
                    var payload = new ValueBody<string>(text);
                    // A new client is created and disposed for each scan, and the key is sent as a
                    // bearer token on its default headers.
                    using var client = new HttpClient();
                    string url = apiUrl + "/TimeLogs/ScanQr";
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
                    var content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                    using (var response = await client.PostAsync(url, content))
                    {
                        // The body is shown whatever the status code, so an error reply appears as
                        // the result text.
                        LastResult = await response.Content.ReadAsStringAsync();
                    }
                }
                StateHasChanged();
                // The reply stays visible for three seconds, then Start resets LastResult to null
                // and resumes decoding. Handling one code therefore takes about five seconds plus
                // the request time.
                await Task.Delay(3000);
                await Start();
            }
            catch (Exception ex)
            {
                // Errors are only logged. Start is not reached here, so decoding stays stopped
                // until a camera radio is clicked.
                Console.WriteLine("❌ Error in OnQrScanned: " + ex.Message);
            }
            // Every path returns false, and the script's invokeMethodAsync call does not use the
            // value.
            return false;
        }

        /// <summary>
        /// This is the shape of each entry returned by qrScanner.init. Blazor's interop JSON maps
        /// the camelCase deviceId and label keys onto these properties.
        /// </summary>
        public class CameraInfo
        {
            public string DeviceId { get; set; } = "";
            public string Label { get; set; } = "";
        }
    }
}

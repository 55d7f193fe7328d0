/*
 * Renders a modal dialog with the details of one timelog: time in and out, rendered and break
 * hours, status, task, and each session line. On initialization it copies the record id from the
 * shared GlobalVariable and posts it to the TimeLogs API. The JSON array reply is stored in tl,
 * and the component re-renders; only the first element is displayed, and "Loading..." shows until
 * data arrives. Visibility depends on GlobalVariable.isTimelogsDetailsShow: BuildRenderTree draws
 * the FluentDialog only while it is true, and Cancel clears it before invoking the parent's
 * OnCancel callback. All markup is built by hand through RenderTreeBuilder with fixed sequence
 * numbers.
 */
using HRISv2.Components.Pages.Timesheet;
using HRISv2.Manager;
using HRISv2.Models;
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.FluentUI.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Text;
using Icons = Microsoft.FluentUI.AspNetCore.Components.Icons;

namespace HRISv2.Components.Pages.Timesheet
{
    /// <summary>
    /// Hand-written component with no Razor markup; every element, attribute and handler is emitted
    /// in code, so the order of Open/Close calls defines the HTML nesting.
    /// </summary>
    public class _timelogsDetails : ComponentBase
    {
        /// <summary>
        /// Filled once from globalVariable.Id in OnInitializedAsync and sent as the ID field of the
        /// API request.
        /// </summary>
        private int timelogsId;
        /// <summary>
        /// Stays null until the API call succeeds and deserializes; BuildDialogContent shows
        /// "Loading..." while it is null or empty and otherwise renders only element 0.
        /// </summary>
        private List<TimelogsDetailsVM> tl;

        [Inject] private IHttpContextAccessor? HttpContextAccessor { get; set; }
        [Inject] private GlobalVariable? globalVariable { get; set; }
        [Inject] private IJSRuntime? JS { get; set; }
        [Inject] private NavigationManager? navigationManager { get; set; }


        private int sessionCount = 1;
        /// <summary>
        /// Kept as a field across renders, so a status matching none of approved, pending or
        /// declined keeps the colours from the previous render, or the empty string on the first
        /// one.
        /// </summary>
        public string statusStyle = "";

        /// <summary>
        /// A raw string literal emitted verbatim as markup. It supplies rules for classes the
        /// dialog uses, such as modal-content, time-info, task-details, time-logs and hours.
        /// </summary>
        private const string DialogStyles = """
            <style>
                .modal-content {
                    padding: 20px;
                    background: #fff;
                    border-radius: 8px;
                }

                .time-info, .task-details, .time-logs {
                    display: flex;
                    flex-wrap: wrap;
                    gap: 20px;
                    margin-bottom: 20px;
                }

                    .time-info div, .task-details div {
                        flex: 1;
                        min-width: 150px;
                    }

                .status {
                    padding: 2px 8px;
                    border-radius: 4px;
                }

                .approved {
                    background-color: #d4edda;
                    color: #155724;
                }

                .session {
                    display: flex;
                    justify-content: space-between;
                    align-items: center;
                    padding: 10px;
                    border: 1px solid #ddd;
                    border-radius: 4px;
                    margin-bottom: 10px;
                }

                .session-label {
                    font-weight: bold;
                    color: #dc3545;
                }

                .hours {
                    color: #6c757d;
                }
            </style>
            """;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The flag sits on the shared GlobalVariable, so code elsewhere that sets it to true
            // shows this dialog. Setting it to false removes the dialog from the render tree on
            // the next render rather than hiding it.
            if (globalVariable.isTimelogsDetailsShow)
            {
                // Sequence numbers are fixed literals, as Blazor's diffing expects, so frames can
                // be matched between renders; a new call needs its own unused literal rather than
                // a computed value.
                builder.OpenComponent<FluentDialog>(0);
                builder.AddComponentParameter(1, "Modal", true);
                builder.AddComponentParameter(2, "Open", isModalOpen);
                // Dismissal runs CloseModal, which only sets isModalOpen to false;
                // isTimelogsDetailsShow is left as it was.
                builder.AddComponentParameter(3, "OnDismiss", new Action(CloseModal));
                // The method group becomes the dialog's body, so BuildDialogContent runs whenever
                // the dialog renders its content and reads tl as it is at that moment.
                builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildDialogContent);
                builder.CloseComponent();
            }
            // Added outside the if, so the style rules are present whether or not the dialog is
            // showing.
            builder.AddMarkupContent(145, DialogStyles);
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "modal-dialog");
            // The fixed maximum height with overflow auto makes a long list of sessions scroll
            // inside the dialog instead of stretching it.
            builder.AddAttribute(7, "style", "max-height: 500px; overflow: auto");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "modal-content");

            // Title bar with close icon
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "pb-3");
            builder.AddAttribute(12, "style", "display: flex;justify-content: space-between; cursor: pointer");
            builder.AddMarkupContent(13, "<h5 class=\"modal-title\">Timelogs Detail</h5>\n");
            builder.OpenElement(14, "span");
            // The close icon and the footer button both call Cancel; because the callback is
            // created on this component, the component re-renders after the handler and drops the
            // dialog once the flag is false.
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(16, "style", "cursor: pointer");
            builder.AddContent(17, new Icons.Regular.Size28.DismissCircle().ToMarkup("20px", "var(--primary)"));
            builder.CloseElement();
            builder.CloseElement();

            // Covers a null list (request still pending, failed or returned null) and an empty
            // array; both fall through to the "Loading..." text.
            if (tl != null && tl.Count > 0)
            {
                var details = tl[0];

                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "modal-body");

                // Time information
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "mb-3");
                builder.OpenElement(22, "span");
                builder.AddContent(23, new Icons.Regular.Size28.Clock().ToMarkup("20px", "var(--primary)"));
                builder.AddMarkupContent(24, "\n");
                builder.AddMarkupContent(25, "<strong>\n Time Information\n </strong>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(26, "\n");

                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "time-info border-bottom-1");
                builder.OpenElement(29, "div");
                builder.AddMarkupContent(30, "<div><span></span></div>\n");
                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", "d-flex w-100");
                // Four cards (time in, time out, rendered hours, break) sit in a wrapping, centred
                // flex row, so they reflow onto more lines in a narrow dialog.
                builder.AddAttribute(33, "style", "flex-wrap: wrap; justify-content: center; align-items: center; gap: 10px;");

                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "bg-light p-3 rounded");
                builder.AddMarkupContent(36, "<p class=\"text-sm  m-0\">Time In</p>\n");
                // The same value is formatted twice: "hh:mm tt" gives a 12-hour clock with an
                // AM/PM designator, and "MMMM dd, yyyy" gives the full month name, two-digit day
                // and four-digit year.
                builder.OpenElement(37, "p");
                builder.AddAttribute(38, "class", "font-medium m-0");
                builder.OpenElement(39, "strong");
                // A null TimeIn shows as a blank field.
                builder.AddContent(40, FormatTime(details.TimeIn, "hh:mm tt"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(41, "\n");
                builder.OpenElement(42, "p");
                builder.AddAttribute(43, "class", "m-0");
                builder.AddContent(44, FormatTime(details.TimeIn, "MMMM dd, yyyy"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(45, "\n");

                builder.OpenElement(46, "div");
                builder.AddAttribute(47, "class", "bg-light p-3 rounded");
                builder.AddMarkupContent(48, "<p class=\"text-sm  m-0\">Time Out</p>\n");
                builder.OpenElement(49, "p");
                builder.AddAttribute(50, "class", "font-medium m-0");
                builder.OpenElement(51, "strong");
                builder.AddContent(52, FormatTime(details.TimeOut, "hh:mm tt"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(53, "\n");
                builder.OpenElement(54, "p");
                builder.AddAttribute(55, "class", "m-0");
                builder.AddContent(56, FormatTime(details.TimeOut, "MMMM dd, yyyy"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(57, "\n");

                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "bg-light p-3 rounded");
                builder.AddMarkupContent(60, "<p class=\"text-sm  m-0\">Rendered Hours</p>\n");
                builder.OpenElement(61, "p");
                builder.AddAttribute(62, "class", "font-medium m-0");
                builder.OpenElement(63, "strong");
                // The hours value is shown exactly as the API sent it, with no parsing or
                // rounding, followed by the " hrs" suffix.
                builder.AddContent(64, details.RenderedHours);
                builder.AddContent(65, " hrs");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(66, "\n");

                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", "bg-light p-3 rounded");
                builder.AddMarkupContent(69, "<p class=\"text-sm m-0\">Break</p>\n");
                builder.OpenElement(70, "p");
                builder.AddAttribute(71, "class", "font-medium m-0");
                builder.OpenElement(72, "strong");
                builder.AddContent(73, details.TotalLunchHours);
                builder.AddContent(74, " hrs");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(75, "\n");

                // Task details
                builder.OpenElement(76, "div");
                builder.AddAttribute(77, "class", "mb-3 pt-3");
                builder.AddAttribute(78, "style", "border-top: 1px  solid rgb(181 181 181)");
                builder.OpenElement(79, "span");
                builder.AddContent(80, new Icons.Regular.Size28.TasksApp().ToMarkup("20px", "var(--primary)"));
                builder.AddMarkupContent(81, "\n");
                builder.AddMarkupContent(82, "<strong>\n Task Details\n </strong>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(83, "\n");

                builder.OpenElement(84, "div");
                builder.AddAttribute(85, "class", "task-details");

                builder.OpenElement(86, "div");
                builder.AddMarkupContent(87, "<label>Status</label>\n");
                builder.OpenElement(88, "p");
                // The comparisons lower-case the status first, so "Approved" and "APPROVED" both
                // match; a null StatusName skips all three through the null-conditional.
                if (details.StatusName?.ToLower() == "approved")
                {
                    statusStyle = "background: #65EC9E; color: #000;";
                }
                if (details.StatusName?.ToLower() == "pending")
                {
                    statusStyle = "background: #FFB95E;color: #99631C;";
                }
                if (details.StatusName?.ToLower() == "declined")
                {
                    statusStyle = "background: #EC1C24; color: #fff;";
                }
                builder.OpenElement(89, "span");
                // The fixed padding and radius are appended after the colour rules, so the pill
                // shape is kept even when statusStyle is empty.
                builder.AddAttribute(90, "style", statusStyle + " padding: 5px; border-radius: 8px;");
                builder.AddContent(91, details.StatusName);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(92, "\n");

                builder.OpenElement(93, "div");
                builder.AddMarkupContent(94, "<label>Task Type</label>\n");
                builder.OpenElement(95, "p");
                builder.OpenElement(96, "strong");
                builder.AddContent(97, details.Task);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(98, "\n");

                builder.OpenElement(99, "div");
                // The reason block appears only for a declined log; for other statuses
                // ApprovalReason is not rendered at all.
                if (details.StatusName?.ToLower() == "declined")
                {
                    builder.OpenElement(100, "div");
                    builder.AddMarkupContent(101, "<strong>Reason</strong>\n");
                    builder.OpenElement(102, "div");
                    builder.AddAttribute(103, "class", "bg-light p-3 rounded");
                    builder.OpenElement(104, "p");
                    builder.AddContent(105, details.ApprovalReason);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.OpenElement(106, "div");
                builder.AddMarkupContent(107, "<strong>Task Desciption</strong>\n");
                builder.OpenElement(108, "div");
                builder.AddAttribute(109, "class", "bg-light p-3 rounded");
                builder.OpenElement(110, "p");
                builder.AddContent(111, details.TaskDescription);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();

                // Sessions
                if ((details.TimeLogsLine?.Count ?? 0) != 0)
                {
                    // Reached only when TimeLogsLine has at least one entry; a null or empty list
                    // omits the whole Sessions heading and its blocks.
                    builder.OpenElement(112, "div");
                    builder.AddAttribute(113, "class", "mb-3 pt-3");
                    builder.AddAttribute(114, "style", "border-top: 1px  solid rgb(181 181 181)");
                    builder.OpenElement(115, "span");
                    builder.AddContent(116, new Icons.Regular.Size28.Timer().ToMarkup("20px", "var(--primary)"));
                    builder.AddMarkupContent(117, "\n");
                    builder.AddMarkupContent(118, "<strong>\n Sessions\n </strong>");
                    builder.CloseElement();
                    builder.CloseElement();

                    // Each session line gets its own block with start, end and total hours; all
                    // blocks reuse the same sequence numbers, which Blazor accepts for repeated
                    // content inside a loop.
                    foreach (var line in details.TimeLogsLine)
                    {
                        builder.OpenElement(119, "div");
                        builder.AddAttribute(120, "class", "time-logs");
                        builder.OpenElement(121, "div");
                        builder.AddAttribute(122, "class", "bg-light p-3 rounded w-100");
                        builder.AddAttribute(123, "style", "border-left: 3px solid var(--secondary)");
                        builder.OpenElement(124, "p");
                        builder.AddMarkupContent(125, "<strong>Start Time:</strong> ");
                        // The value goes through the object overload, which renders its ToString()
                        // without any fixed format.
                        builder.AddContent(126, line.StartTime);
                        builder.CloseElement();
                        builder.AddMarkupContent(127, "\n");
                        builder.OpenElement(128, "p");
                        builder.AddMarkupContent(129, "<strong>End Time:</strong> ");
                        builder.AddContent(130, line.EndTime);
                        builder.CloseElement();
                        builder.AddMarkupContent(131, "\n");
                        builder.OpenElement(132, "span");
                        builder.AddAttribute(133, "class", "hours");
                        // TotalHours is rendered as received, with " hrs" appended in a separate
                        // text frame.
                        builder.AddContent(134, line.TotalHours);
                        builder.AddContent(135, " hrs");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }

                builder.OpenElement(136, "div");
                builder.AddAttribute(137, "class", "modal-footer");
                builder.OpenElement(138, "button");
                builder.AddAttribute(139, "type", "button");
                builder.AddAttribute(140, "class", "btn btn-danger");
                builder.AddAttribute(141, "data-bs-dismiss", "modal");
                builder.AddAttribute(142, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                builder.AddContent(143, "Close");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }
            else
            {
                // Also shown after a failed request, since GetTimelogsById leaves tl unchanged on
                // errors and nothing retries.
                builder.AddMarkupContent(144, "<span>Loading...</span>");
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// A null value, such as the clock-out of a log still running, shows as a blank field. A
        /// non-null string that can't be parsed throws FormatException and breaks the render.
        /// Parsing uses the current culture.
        /// </summary>
        private static string FormatTime(string value, string format)
        {
            // The value goes through DateTime.Parse and then ToString(format), so both the API's
            // string layout and the server's current culture decide whether parsing succeeds.
            return value == null ? "" : DateTime.Parse(value).ToString(format);
        }

        /// <summary>
        /// The body has no await; GetTimelogsById is started and not awaited, so initialization
        /// completes while the request is still pending and the first render shows "Loading...".
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The id is read only here, so a later change to globalVariable.Id does not reload
            // this instance.
            timelogsId = globalVariable.Id;
            GetTimelogsById();
        }

        /// <summary>
        /// Both callbacks are optional; Apply and Cancel check HasDelegate, so a parent that binds
        /// neither still gets the dialog closed through the shared flag.
        /// </summary>
        [Parameter] public EventCallback OnApply { get; set; }
        [Parameter] public EventCallback OnCancel { get; set; }

        /// <summary>
        /// Starts true, so the dialog opens as soon as isTimelogsDetailsShow is set; only
        /// CloseModal changes it.
        /// </summary>
        private bool isModalOpen = true;
        private async Task Apply()
        {
            // The flag is cleared and a re-render requested before the parent's callback runs, so
            // the dialog is already gone when OnApply executes.
            globalVariable.isTimelogsDetailsShow = false;
            StateHasChanged();
            if (OnApply.HasDelegate)
            {
                await OnApply.InvokeAsync();

            }
        }

        private async Task Cancel()
        {
            // No explicit StateHasChanged here; the re-render comes from the EventCallback that
            // invoked this handler.
            globalVariable.isTimelogsDetailsShow = false;
            if (OnCancel.HasDelegate)
            {
                await OnCancel.InvokeAsync();
            }
        }

        private void CloseModal()
        {
            isModalOpen = false;
        }

        /// <summary>
        /// Every field is a string, including times and hours, so date parsing and display happen
        /// in the render code. Newtonsoft matches JSON keys to these property names without regard
        /// to case.
        /// </summary>
        public class TimelogsDetailsVM
        {
            public string Id { get; set; }
            public string TimeIn { get; set; }
            public string TimeOut { get; set; }
            public string RenderedHours { get; set; }
            public string Fname { get; set; }
            public string Lname { get; set; }
            public string EmployeeID { get; set; }
            public string FilePath { get; set; }
            public string StatusName { get; set; }
            public string ApprovalReason { get; set; }
            public string Remarks { get; set; }
            public string Task { get; set; }
            public string TaskDescription { get; set; }
            public string TotalLunchHours { get; set; }
            public List<TimeLogsLine> TimeLogsLine { get; set; }
        }



        /// <summary>
        /// Returns a Task that OnInitializedAsync discards, so its exceptions are handled only by
        /// the try/catch blocks inside it.
        /// </summary>
        private async Task GetTimelogsById()
        {
            try
            {
                // Newtonsoft serializes this anonymous object to a body with a single ID property
                // holding the timelog id.
                var request = new
                {
                    ID = timelogsId,
                };
                // A fresh HttpClient is created for each call and disposed when the using block
                // ends.
                using (var httpClient = new HttpClient())
                {
                    string endpoint = apiUrl + "/TimeLogs/GetTimelogsWithDetailsById";
                    // The bearer token comes from DBConn.ApiKeyString through the ApiKey property,
                    // and the base address from DBConn.HttpString through apiUrl.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.ApiKey);
                    var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                    using var response = await httpClient.PostAsync(endpoint, content);
                    var jsonResponse = await response.Content.ReadAsStringAsync();

                    // On a non-success status, the body is logged and tl is left as it was, so the
                    // dialog keeps showing "Loading...".
                    if (!response.IsSuccessStatusCode)
                    {
                        Console.WriteLine("API Error: " + jsonResponse);
                        return;
                    }

                    try
                    {
                        // A JSON array is expected; an object body throws and goes to the inner
                        // catch, and a literal null body sets tl to null. StateHasChanged then
                        // re-renders with the new data.
                        tl = JsonConvert.DeserializeObject<List<TimelogsDetailsVM>>(jsonResponse);
                        StateHasChanged();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("JSON Error: " + ex.Message);
                        Console.WriteLine("Response was: " + jsonResponse);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside deserialization, such as an unreachable endpoint or a
                // network error, and logs only the message.
                Console.WriteLine("Error loading data: " + ex.Message);
            }

        }

        /// <summary>
        /// Reads DBConn.HttpString on every access instead of caching it.
        /// </summary>
        private string apiUrl
        {

            get
            {
                return DBConn.HttpString;
            }
        }
        private string ApiKey
        {
            get
            {
                return DBConn.ApiKeyString;
            }
        }

        /// <summary>
        /// Returns DBConn.Pathsx on each access.
        /// </summary>
        private string hrisPath
        {
            get
            {
                return DBConn.Pathsx;
            }
        }


    }
}

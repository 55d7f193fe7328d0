/*
 * Renders a modal form for an employee type's title, description and schedule, and posts it to the
 * HR web API. On initialization it copies the optional EmployeeType parameter into the public
 * fields, takes its heading from the shared GlobalVariable, and fetches the schedule list that
 * fills the dropdown. The inputs write straight back into those fields through ValueChanged
 * callbacks, so Ok sends whatever the fields hold when Continue is clicked. Cancel and a
 * successful save only raise the parent's OnCancel and OnConfirm callbacks, while the spinner and
 * the error banner are driven by flags and messages on the shared GlobalVariable.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Text;
using FluentStack = Microsoft.FluentUI.AspNetCore.Components.FluentStack;
using Orientation = Microsoft.FluentUI.AspNetCore.Components.Orientation;

namespace HRISv2.Components.Pages.Maintenance.Employee.EmployeeType
{
    /// <summary>
    /// Applies the nested attribute declared at the bottom of this class, so the component runs
    /// with interactive server rendering and its click and input handlers execute on the server.
    /// </summary>
    [_employee_type_modal.ServerRenderModeAttribute]
    public class _employee_type_modal : ComponentBase
    {
        /// <summary>
        /// EmployeeTypeId stays 0 unless an EmployeeType with an Id is passed in, and it is sent
        /// as-is in the save payload.
        /// </summary>
        public int EmployeeTypeId;
        public string EmployeeTypeTitle = "";
        public string EmployeeTypeDescription = "";
        /// <summary>
        /// The value 0 matches the disabled "Select Schedule" option, so that placeholder shows as
        /// chosen and 0 is what gets posted until the user picks a schedule.
        /// </summary>
        public int EmployeeTypeSchedule = 0;
        /// <summary>
        /// Captured when the component instance is created, not when Continue is clicked, and sent
        /// as the created date while the update date stays null.
        /// </summary>
        public DateTime EmployeeTypeCreatedDate = DateTime.Now;
        public DateTime? EmployeeTypeUpdateDate = null;

        /// <summary>
        /// Copied once from globalVariable.modalTitle in OnInitializedAsync, so later changes to
        /// the global do not retitle an open modal.
        /// </summary>
        private string ModalTitle = "";
        /// <summary>
        /// Read from the static DBConn settings on every access rather than stored, so each request
        /// uses the values current at that moment.
        /// </summary>
        private string apiUrl => HRISv2.Manager.DBConn.HttpString;
        private string ApiKey => HRISv2.Manager.DBConn.ApiKeyString;
        private string hrisPath => HRISv2.Manager.DBConn.Pathsx;

        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private NavigationManager navigationManager { get; set; } = default!;
        [Inject] private HRISv2.Models.Common.GlobalVariable globalVariable { get; set; } = default!;

        [Parameter] public EventCallback OnCancel { get; set; }
        [Parameter] public EventCallback OnConfirm { get; set; }
        /// <summary>
        /// Optional record used to prefill the form; when it is null the fields keep their
        /// defaults. It is read only during initialization.
        /// </summary>
        [Parameter] public HRISv2.Models.TblEmployeeTypeModel EmployeeType { get; set; }

        /// <summary>
        /// Shape of one entry in the ScheduleList response; id becomes the option value and title
        /// the visible text.
        /// </summary>
        public class Schedule
        {
            public int? id { get; set; }
            public string? title { get; set; }
        }

        /// <summary>
        /// Stays null until GetSchedule succeeds; while it is null the dropdown shows only the
        /// placeholder option.
        /// </summary>
        private List<Schedule>? schedules { get; set; }

        /// <summary>
        /// The sequence numbers are tied to source positions and must stay constant from render to
        /// render, so Blazor's diffing can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "modal-holder");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "modal");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "modal-header");
            builder.OpenElement(6, "div");
            builder.OpenElement(7, "span");
            builder.AddContent(8, ModalTitle);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.OpenElement(11, "span");
            // The header "x" and the footer Cancel button share the same Cancel handler.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(13, "style", "cursor: pointer");
            builder.AddContent(14, "x");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "modal-body");

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "form-field");
            builder.OpenComponent<FluentStack>(20);
            builder.AddComponentParameter(21, "Orientation", Orientation.Vertical);
            builder.AddComponentParameter(22, "Class", "input-container");
            // Each field is a label that wraps its input and a caption span, placed inside a
            // vertical FluentStack.
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.OpenElement(24, "label");
                titleBuilder.AddAttribute(25, "for", "title");
                titleBuilder.OpenComponent<InputText>(26);
                titleBuilder.AddComponentParameter(27, "type", "text");
                titleBuilder.AddComponentParameter(28, "id", "title");
                titleBuilder.AddComponentParameter(29, "placeholder", "");
                titleBuilder.AddComponentParameter(30, "Value", EmployeeTypeTitle);
                // This gives two-way binding: typing writes the field, and the next render passes
                // it back as Value. ValueExpression is required by the Blazor input components and
                // names the bound field.
                titleBuilder.AddComponentParameter(31, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EmployeeTypeTitle = value));
                titleBuilder.AddComponentParameter(32, "ValueExpression", (Expression<Func<string>>)(() => EmployeeTypeTitle));
                titleBuilder.CloseComponent();
                titleBuilder.AddMarkupContent(34, "<span class=\"label\">Employee Type Title<span style=\"color: var(--secondary)\"> *</span></span>");
                titleBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "form-field");
            builder.OpenComponent<FluentStack>(38);
            builder.AddComponentParameter(39, "Orientation", Orientation.Vertical);
            builder.AddComponentParameter(40, "Class", "input-container");
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(descriptionBuilder =>
            {
                descriptionBuilder.OpenElement(42, "label");
                descriptionBuilder.AddAttribute(43, "for", "description");
                descriptionBuilder.OpenComponent<InputText>(44);
                descriptionBuilder.AddComponentParameter(45, "type", "text");
                descriptionBuilder.AddComponentParameter(46, "id", "description");
                descriptionBuilder.AddComponentParameter(47, "placeholder", "");
                descriptionBuilder.AddComponentParameter(48, "Value", EmployeeTypeDescription);
                descriptionBuilder.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EmployeeTypeDescription = value));
                descriptionBuilder.AddComponentParameter(50, "ValueExpression", (Expression<Func<string>>)(() => EmployeeTypeDescription));
                descriptionBuilder.CloseComponent();
                descriptionBuilder.AddMarkupContent(52, "<span class=\"label\">Employee Type Description<span style=\"color: var(--secondary)\"> *</span></span>");
                descriptionBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "form-field");
            builder.OpenComponent<FluentStack>(56);
            builder.AddComponentParameter(57, "Orientation", Orientation.Vertical);
            builder.AddComponentParameter(58, "Class", "input-container");
            builder.AddAttribute(59, "ChildContent", (RenderFragment)(scheduleBuilder =>
            {
                scheduleBuilder.OpenElement(60, "label");
                scheduleBuilder.AddAttribute(61, "for", "schedule");
                // InputSelect<int> parses the chosen option's value string into an int before
                // ValueChanged stores it in EmployeeTypeSchedule.
                scheduleBuilder.OpenComponent<InputSelect<int>>(62);
                scheduleBuilder.AddComponentParameter(63, "id", "schedule");
                scheduleBuilder.AddComponentParameter(64, "placeholder", "");
                scheduleBuilder.AddComponentParameter(65, "Value", EmployeeTypeSchedule);
                scheduleBuilder.AddComponentParameter(66, "ValueChanged", EventCallback.Factory.Create<int>(this, value => EmployeeTypeSchedule = value));
                scheduleBuilder.AddComponentParameter(67, "ValueExpression", (Expression<Func<int>>)(() => EmployeeTypeSchedule));
                scheduleBuilder.AddComponentParameter(68, "ChildContent", (RenderFragment)(optionBuilder =>
                {
                    optionBuilder.AddMarkupContent(69, "<option Value=\"0\" disabled selected>Select Schedule</option>");
                    if (schedules != null)
                    {
                        // Sequence numbers 70 to 72 repeat for every option; this is expected in a
                        // loop because the numbers mark the code position, not the item.
                        foreach (var schedule in schedules)
                        {
                            optionBuilder.OpenElement(70, "option");
                            optionBuilder.AddAttribute(71, "Value", schedule.id);
                            optionBuilder.AddContent(72, schedule.title);
                            optionBuilder.CloseElement();
                        }
                    }
                }));
                scheduleBuilder.CloseComponent();
                scheduleBuilder.AddMarkupContent(74, "<span class=\"label\">Schedule<span style=\"color: var(--secondary)\"> *</span></span>");
                scheduleBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "actions modal-footer");
            builder.OpenElement(78, "button");
            builder.AddAttribute(79, "class", "btn btn-cancel");
            builder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddContent(81, "Cancel");
            builder.CloseElement();
            builder.OpenElement(83, "button");
            builder.AddAttribute(84, "class", "btn btn-continue");
            builder.AddAttribute(85, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Ok));
            builder.AddAttribute(86, "type", "button");
            // The button label swaps to the loading image while the shared isLoginLoadingShow flag
            // is set, and Ok sets that flag during its initial two-second wait.
            if (!globalVariable.isLoginLoadingShow)
            {
                builder.AddMarkupContent(87, "<span>Continue</span>");
            }
            else
            {
                builder.AddMarkupContent(88, "<img src=\"svg/loading.svg\" alt=\"Alternate Text\">");
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            // The banners appear whenever the shared messages are non-empty, so a message set
            // elsewhere in the app can also show here.
            if (globalVariable.successMessage != "")
            {
                builder.OpenElement(89, "div");
                builder.OpenComponent<HRISv2.Components.Layout.Message._success>(90);
                builder.CloseComponent();
                builder.CloseElement();
            }
            if (globalVariable.errorMessage != "")
            {
                builder.OpenElement(91, "div");
                builder.OpenComponent<HRISv2.Components.Layout.Message._error>(92);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Sends the API key as a bearer token. On any failure it only writes to the console, so
        /// schedules keeps its previous value and the dropdown is left unchanged.
        /// </summary>
        public async Task GetSchedule()
        {
            var url = $"{apiUrl}/Schedule/ScheduleList";

            // A new client is created for each call and disposed when the method returns.
            using var client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                var result = await client.GetStringAsync(url);
                schedules = JsonConvert.DeserializeObject<List<Schedule>>(result); // Assuming the response is an array
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error calling API: {ex.Message}");
            }
        }

        /// <summary>
        /// Blazor renders once before the awaited fetch finishes and again after it, so the
        /// dropdown options arrive on the second render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            ModalTitle = globalVariable.modalTitle;
            if (EmployeeType != null)
            {
                // A null Id becomes 0. EmployeeTypeSchedule is not copied, so the dropdown starts
                // on the placeholder even for an existing record.
                EmployeeTypeId = EmployeeType.Id ?? 0;
                EmployeeTypeTitle = EmployeeType.Title;
                EmployeeTypeDescription = EmployeeType.Description;
            }

            await GetSchedule();
        }

        /// <summary>
        /// Closing the modal is left to the parent; without an OnCancel delegate the click does
        /// nothing.
        /// </summary>
        private async Task Cancel()
        {
            if (OnCancel.HasDelegate)
            {
                await OnCancel.InvokeAsync();
            }
        }

        /// <summary>
        /// Stays true for the whole of Ok, including its delays and the banner time, and is cleared
        /// in the finally block.
        /// </summary>
        private bool isSaving;

        private async Task Ok()
        {
            // A second click while a save is under way is ignored, so the type is posted once.
            if (isSaving) return;
            isSaving = true;
            // Renders at once so the spinner shows. The flag is cleared after two seconds, but no
            // render is requested at that point, so the spinner stays visible until the next
            // render.
            globalVariable.isLoginLoadingShow = true;
                StateHasChanged();

                await Task.Delay(2000);

                globalVariable.isLoginLoadingShow = false;

            // The anonymous object's property names become the JSON keys unchanged, and
            // employeeTypeStatus is always sent as 0.
            var employeeType = new
            {
                employeeTypeId = EmployeeTypeId,
                employeeTypeTitle = EmployeeTypeTitle,
                employeeTypeDescription = EmployeeTypeDescription,
                employeeTypeSchedule = EmployeeTypeSchedule,
                employeeTypeStatus = 0,

                employeeTypeCreatedDate = EmployeeTypeCreatedDate,
                employeeTypeUpdateDate = EmployeeTypeUpdateDate
            };
            using var client = new HttpClient();
            var url = $"{apiUrl}/EmployeeType/SaveEmployeeType";

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            // Newtonsoft writes the DateTime values in ISO 8601 form by default and writes the
            // null update date as null.
            var content = new StringContent(JsonConvert.SerializeObject(employeeType), Encoding.UTF8, "application/json");

            try
            {
                using (HttpResponseMessage response = await client.PostAsync(url, content))
                {
                    var result = await response.Content.ReadAsStringAsync();

                    // On a refused save, the response body is uppercased and shown as the error
                    // banner for three seconds, then cleared; the return still runs the finally
                    // block.
                    if (!response.IsSuccessStatusCode) // Check if the status code is successful
                    {
                        Console.WriteLine($"API Error: {result}");

                        globalVariable.errorMessage = result.ToUpper();

                        StateHasChanged();

                        await Task.Delay(3000);

                        globalVariable.errorMessage = "";
                        StateHasChanged();

                        return;
                    }

                    // An exception thrown by the parent's OnConfirm handler is caught here and
                    // only logged, so Ok still finishes normally.
                    try
                    {
                        Console.WriteLine($"API Response: {result.ToUpper()}");

                        if (OnConfirm.HasDelegate)
                        {
                            await OnConfirm.InvokeAsync();
                        }
                    }
                    catch (Exception jsonEx)
                    {
                        Console.WriteLine($"JSON Error: {jsonEx.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                // The service could not be reached: the same banner as a refused save.
                Console.WriteLine($"API Error: {ex.Message}");
                globalVariable.errorMessage = ex.Message.ToUpper();
                StateHasChanged();
                // isSaving stays true through this wait, so clicks made while the banner shows are
                // ignored.
                await Task.Delay(3000);
                globalVariable.errorMessage = "";
                StateHasChanged();
            }
            finally
            {
                // Runs on every exit path, including the early return after a refused save.
                isSaving = false;
            }
        }

        /// <summary>
        /// RenderMode.InteractiveServer keeps this component's state and event handling on the
        /// server for its lifetime.
        /// </summary>
        private sealed class ServerRenderModeAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
        }
    }
}

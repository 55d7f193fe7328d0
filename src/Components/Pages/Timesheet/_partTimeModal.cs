/*
 * Shows a part-time time-in or time-out dialog, but only while globalVariable.isPartTimeModalShow
 * is set. On initialization it reads the user id from the session and picks the mode from
 * globalVariable.TimelogsModalType, where 1 means time in and any other value means time out. It
 * then loads task and break lists from the API. The body offers one dropdown bound to
 * selectedTask, plus a description box for time in or for break id "14". Apply checks those
 * fields, posts them to TimeLogs/CLockPartTime, puts the response text in the shared success or
 * error message, hides the dialog when no error remains, then raises OnApply; Cancel hides it and
 * raises OnCancel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System.Data;
using HRISv2.Manager;
using System;
using System.Net.Http.Json;
using System.Runtime.InteropServices.JavaScript;
using System.Security.AccessControl;
using System.Security.Principal;
using static System.Runtime.InteropServices.JavaScript.JSType;
using Microsoft.JSInterop;
using Microsoft.FluentUI.AspNetCore.Components.Icons.Regular;
using Newtonsoft.Json;
using Microsoft.Extensions.Primitives;
using HRISv2.Models.Common;
using Microsoft.Extensions.FileSystemGlobbing;
using static HRISv2.Components.Pages.Timesheet._partTimeModal;

namespace HRISv2.Components.Pages.Timesheet
{
    public class _partTimeModal : ComponentBase
    {
        [Inject]
        private IHttpContextAccessor HttpContextAccessor { get; set; }
        [Inject]
        private GlobalVariable globalVariable { get; set; }
        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// These are re-read from the static DBConn on each access rather than cached in the
        /// component.
        /// </summary>
        private string apiUrl => DBConn.HttpString;
        private string ApiKey => DBConn.ApiKeyString;
        private string hrisPath => DBConn.Pathsx;
        /// <summary>
        /// Holds the chosen item id as text, with "" meaning nothing is chosen. Only one dropdown
        /// is rendered at a time, so tasks and breaks share this field.
        /// </summary>
        private string selectedTask = "";
        private string SelectedTaskDescription = "";

        /// <summary>
        /// Deserialized from the task and break list responses by Newtonsoft, which matches JSON
        /// names regardless of case. Only id and title are read here.
        /// </summary>
        public class TaskModel
        {
            public int? id { get; set; }
            public string? title { get; set; }
            public string? taskDescription { get; set; }
            public DateTime? dateCreated { get; set; }
            public string? createdBy { get; set; }
            public DateTime? dateUpdated { get; set; }
            public string? updatedBy { get; set; }
            public string? status { get; set; }
            public int? isBreak { get; set; }

        }


        private int ModalType;
        private string ModalTitle = "";
        List<TaskModel> taskList = new();
        List<TaskModel> breakList= new();
        private string loggedInUserId = "";
        private string loggedInUserType = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A false flag emits no markup, but the component and its fields remain as long as the
            // parent keeps it in the tree.
            if (!globalVariable.isPartTimeModalShow)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "modal");
            builder.AddAttribute(2, "id", "customDateRangeModal");
            builder.AddAttribute(3, "tabindex", "-1");
            builder.AddAttribute(4, "aria-labelledby", "customDateRangeModalLabel");
            builder.AddAttribute(5, "aria-hidden", "false");
            // Bootstrap's modal class hides the element by default, so the inline display: flex
            // !important is what makes the dialog visible without any script opening it.
            builder.AddAttribute(6, "style", "display: flex !important; top: 100px; z-index: 5; background: transparent !important; box-shadow: unset !important;");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "modal-dialog");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "modal-content");

            // Header
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "modal-header");
            builder.AddAttribute(13, "style", "background: var(--primary)");
            builder.OpenElement(14, "h5");
            builder.AddAttribute(15, "class", "modal-title");
            builder.AddAttribute(16, "id", "customDateRangeModalLabel");
            builder.AddContent(17, ModalTitle);
            builder.CloseElement();
            builder.CloseElement();

            // Body
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "modal-body");
            builder.AddAttribute(20, "style", "min-width: 350px !important;");
            // Sequences 21 to 24 are fixed per call site, so the diff can tell the task branch
            // apart from the break branch when the mode or the selection changes.
            if (ModalType == 1)
            {
                RenderSelect(builder, 21, "task", "Select Task", "Task", taskList);
                RenderDescription(builder, 22);
            }
            else
            {
                RenderSelect(builder, 23, "break", "Select Break", "Break Type", breakList);
                // The description box appears only when the selected break's id is "14". Picking
                // it re-renders through the ValueChanged callback.
                if (selectedTask == "14")
                {
                    RenderDescription(builder, 24);
                }
            }
            builder.CloseElement();

            // Footer
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "modal-footer");

            builder.OpenElement(27, "button");
            builder.AddAttribute(28, "type", "button");
            builder.AddAttribute(29, "class", "btn btn-danger");
            builder.AddAttribute(30, "data-bs-dismiss", "modal");
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create(this, Cancel));
            builder.AddContent(32, "Cancel");
            builder.CloseElement();

            builder.OpenElement(33, "button");
            builder.AddAttribute(34, "type", "button");
            builder.AddAttribute(35, "class", "btn btn-primary");
            builder.AddAttribute(36, "onclick", EventCallback.Factory.Create(this, Apply));
            builder.AddAttribute(37, "style", "background: var(--primary)");
            builder.AddContent(38, "Apply");
            builder.CloseElement();

            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// OpenRegion gives the helper its own sequence space, so the 0-based numbers inside cannot
        /// clash with the caller's numbers.
        /// </summary>
        private void RenderSelect(RenderTreeBuilder builder, int sequence, string fieldId, string placeholder, string label, List<TaskModel> items)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mb-3");
            builder.OpenComponent<Microsoft.FluentUI.AspNetCore.Components.FluentStack>(2);
            builder.AddComponentParameter(3, "Orientation", Microsoft.FluentUI.AspNetCore.Components.Orientation.Vertical);
            builder.AddComponentParameter(4, "Class", "input-container");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenElement(0, "label");
                stack.AddAttribute(1, "for", fieldId);
                stack.AddAttribute(2, "style", "width: 100%");

                stack.OpenComponent<InputSelect<string>>(3);
                stack.AddAttribute(4, "style", "width: 100%");
                stack.AddAttribute(5, "width", "100%");
                stack.AddAttribute(6, "id", fieldId);
                stack.AddAttribute(7, "type", "string");
                stack.AddAttribute(8, "placeholder", "");
                // Value, ValueChanged and ValueExpression together make up the two-way binding
                // that InputSelect expects, with selectedTask as the bound field.
                stack.AddComponentParameter(9, "Value", selectedTask);
                // An EventCallback created with this as receiver re-renders the component after
                // the handler runs. That is how choosing a break makes the description box appear.
                stack.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
                {
                    selectedTask = value;
                }));
                stack.AddComponentParameter(11, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => selectedTask));
                stack.AddComponentParameter(12, "ChildContent", (RenderFragment)(options =>
                {
                    // The first option is disabled and selected with an empty value, so the
                    // placeholder shows while selectedTask is "" and cannot be picked again.
                    options.AddMarkupContent(0, "<option Value Disabled Selected>" + placeholder + "</option>");
                    // The list is null when the API answered with JSON null, so the guard leaves
                    // only the placeholder option.
                    if (items != null)
                    {
                        foreach (var item in items)
                        {
                            options.OpenElement(1, "option");
                            // A null id formats as "", so picking such an item leaves selectedTask
                            // empty and Apply rejects it.
                            options.AddAttribute(2, "Value", item.id.ToString());
                            options.AddContent(3, item.title);
                            options.CloseElement();
                        }
                    }
                }));
                stack.CloseComponent();

                stack.AddMarkupContent(13, "<span class=\"label\">" + label + "<span style=\"color: var(--secondary) \"> *</span></span>");
                stack.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Like RenderSelect, this uses a region so its inner sequence numbers start at 0 without
        /// colliding with the caller's.
        /// </summary>
        private void RenderDescription(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mb-3");
            builder.OpenComponent<Microsoft.FluentUI.AspNetCore.Components.FluentStack>(2);
            builder.AddComponentParameter(3, "Orientation", Microsoft.FluentUI.AspNetCore.Components.Orientation.Vertical);
            builder.AddComponentParameter(4, "Class", "input-container");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(stack =>
            {
                stack.AddMarkupContent(0, "<span class=\"label\">Task Description <span style=\"color: var(--secondary)\"> *</span></span>");
                stack.OpenElement(1, "textarea");
                stack.AddAttribute(2, "class", "form-control");
                stack.AddAttribute(3, "style", "border: 2px solid var(--primary) !important; min-height: 100px;");
                stack.AddAttribute(4, "required");
                stack.AddAttribute(5, "value", BindConverter.FormatValue(SelectedTaskDescription));
                // The binder updates SelectedTaskDescription on the change event, which fires when
                // the textarea loses focus, not on every keystroke.
                stack.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder(this, value =>
                {
                    SelectedTaskDescription = value;
                }, SelectedTaskDescription));
                // This tells the renderer that the browser itself changes the value attribute, so
                // the diff keeps the typed text and the bound field in step.
                stack.SetUpdatesAttributeName("value");
                stack.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            var session = HttpContextAccessor.HttpContext?.Session;
            // Session is taken from the HTTP context, which exists only while the circuit is being
            // set up; with no context, session is null and the values stay null.
            loggedInUserId = session?.GetString("Id");
            loggedInUserType = session?.GetString("EmployeeType");
            // The mode is read only here. If TimelogsModalType changes later, this instance keeps
            // its old title and dropdown until it is created again.
            ModalType = globalVariable.TimelogsModalType;
            if (ModalType == 1)
            {
                ModalTitle = "Timein";
            }
            else
            {
                ModalTitle = "Timeout";
            }

            // Both loads run one after the other. Each one catches and logs its own failure, so a
            // failed call leaves that list at its empty initial value and does not stop the other.
            await GetTaskList();
            await GetBreakList();

        }


        [Parameter]
        public EventCallback OnApply { get; set; }
        [Parameter]
        public EventCallback OnCancel { get; set; }

        private async Task Apply()
        {
            // The title gives the posted type, so the API receives "timein" or "timeout".
            string type = ModalTitle.ToLower();
            try
            {
                // Validation failures only set errorMessage; the dialog then stays open and OnApply
                // still runs below, which shows and clears the message.
                if (string.IsNullOrEmpty(selectedTask))
                {
                    globalVariable.errorMessage = $"Please select a task to log time for.";
                }
                else if (string.IsNullOrEmpty(SelectedTaskDescription) && (ModalType == 1 || selectedTask == "14"))
                {
                    globalVariable.errorMessage = $"Please enter a task description for the timelog.";
                }
                else
                {
                    //POST Submit Timelog
                    var request = new
                    {
                        userId = loggedInUserId,
                        taskId = Int32.Parse(selectedTask),
                        taskDescription = SelectedTaskDescription,
                        type = type
                    };
                    // Each request gets its own client, which is disposed when the method returns.
                    using var client = new HttpClient();
                    var httpUrl = apiUrl + "/TimeLogs/CLockPartTime";
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);

                    // Newtonsoft keeps the anonymous member names, so the body looks like
                    // {"userId":"…","taskId":14,"taskDescription":"…","type":"timeout"}.
                    var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");
                    using (var response = await client.PostAsync(httpUrl, content))
                    {
                        // The raw response body becomes the user-facing message in both outcomes.
                        // Nothing parses it.
                        string apiResponse = await response.Content.ReadAsStringAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            globalVariable.successMessage = apiResponse;
                        }
                        else
                        {
                            globalVariable.errorMessage = apiResponse;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("❌ Error in: " + ex.Message);
                globalVariable.errorMessage = ex.Message;
            }
            // The dialog closes once the post succeeded; on an error it stays for another try.
            if (string.IsNullOrEmpty(globalVariable.errorMessage))
                globalVariable.isPartTimeModalShow = false;
            // Once the flag is cleared, this render calls BuildRenderTree, which returns early, so
            // the dialog disappears.
            StateHasChanged();

            // OnApply runs after the flag is cleared or kept, so the parent can refresh with the
            // dialog already hidden after a success.
            if (OnApply.HasDelegate)
                await OnApply.InvokeAsync();

        }

        /// <summary>
        /// The selected task and the description are not cleared, so they are still there the next
        /// time the dialog shows if this instance is kept.
        /// </summary>
        private async Task Cancel()
        {
            globalVariable.isPartTimeModalShow = false;

            // No explicit StateHasChanged is needed here because this handler runs through an
            // EventCallback on this component, which re-renders afterwards.
            if (OnCancel.HasDelegate)
                await OnCancel.InvokeAsync();
        }

        /// <summary>
        /// This is public, so a caller can reload the list. The result replaces taskList only when
        /// the GET and the deserialization both succeed.
        /// </summary>
        public async Task GetTaskList()
        {
            var httpUrl = apiUrl + "/Task/TaskList";
            using System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);
            try
            {
                var apiResponse = await client.GetStringAsync(httpUrl);
                taskList = JsonConvert.DeserializeObject<List<TaskModel>>(apiResponse);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error calling API: " + ex.Message);
            }
        }

        /// <summary>
        /// This mirrors GetTaskList but fills breakList, which the time-out dropdown uses.
        /// </summary>
        public async Task GetBreakList()
        {
            var httpUrl = apiUrl + "/Task/BreakList";
            using System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);
            try
            {
                var apiResponse = await client.GetStringAsync(httpUrl);
                breakList = JsonConvert.DeserializeObject<List<TaskModel>>(apiResponse);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error calling API: " + ex.Message);
            }
        }




    }
}

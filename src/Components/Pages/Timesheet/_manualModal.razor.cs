/*
 * Backs a dialog for adding or editing a manual time log entry. On initialization it reads the
 * user id and employee type from the HTTP session and picks the title from the shared modal type.
 * It then loads the task list and, when the shared GlobalVariable carries a time log id, fetches
 * that entry into the form fields. Apply checks the form, posts it as JSON with a bearer key and
 * puts the response text into the shared success or error message before calling OnApply. Cancel
 * clears the shared show flag and calls OnCancel.
 */
using HRISv2.Manager;
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Text;

namespace HRISv2.Components.Pages.Timesheet
{
    public partial class _manualModal
    {
        // Form fields
        private string selectedTask = "";

        /// <summary>
        /// Sent as Remarks; Apply refuses to post while it is empty.
        /// </summary>
        private string SelectedTaskDescription = "";

        private DateTime timein = DateTime.Now;

        private DateTime timeout = DateTime.Now;

        /// <summary>
        /// Keeps only the date: today is formatted as yyyy-MM-dd and parsed back, so a 14:35 start
        /// gives midnight of the same day.
        /// </summary>
        private DateTime timelogDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));

        private string ModalTitle = "";

        // User session
        private string loggedInUserId = "";
        private string loggedInUserType = "";

        // Timelogs data
        private int timelogsId = 0;
        /// <summary>
        /// Posted as TotalLunchHours; stays 0 for a new entry or when the loaded entry has none.
        /// </summary>
        private decimal breakHour = 0;

        private int ModalType;

        // Dropdown data
        private List<TaskModel> taskList = new();

        /// <summary>
        /// Last time log read from the server; only some of its fields are copied into the form.
        /// </summary>
        private TimeLogVm tl = new();

        // API Configuration
        private string apiUrl => DBConn.HttpString;

        /// <summary>
        /// Sent as the bearer token on each request below.
        /// </summary>
        private string ApiKey => DBConn.ApiKeyString;
        private string hrisPath => DBConn.Pathsx;


        /// <summary>
        /// Supplies the session that holds the logged-in user's id and employee type.
        /// </summary>
        [Inject]
        private IHttpContextAccessor HttpContextAccessor { get; set; }

        /// <summary>
        /// Shared state: the modal type, the id of the entry to edit, the show flag and the success
        /// and error messages read by the page.
        /// </summary>
        [Inject]
        private GlobalVariable globalVariable { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Get user session info
            var session = HttpContextAccessor.HttpContext?.Session;
            // Session is null when there is no HttpContext, for example once the circuit runs
            // outside the original request; the values then stay null.
            loggedInUserId = session?.GetString("Id");
            loggedInUserType = session?.GetString("EmployeeType");

            // A value of 1 means add; any other value, including 0, gives the Edit title.
            ModalType = globalVariable.TimelogsModalType;

            if (ModalType == 1)
            {
                ModalTitle = "Add";
            }
            else
            {
                ModalTitle = "Edit";
            }

            // Loaded first, so the list is in place when a saved task id is put into selectedTask.
            await GetTaskList();
            // An id of 0 means a new entry: nothing is fetched and the form keeps its current-time
            // defaults.
            timelogsId = globalVariable.forTimelogsId;
            if (timelogsId != 0)
            {
                await GetTimelogsById();
                StateHasChanged();
            }
        }

        [Parameter]
        public EventCallback OnApply { get; set; }

        [Parameter]
        public EventCallback OnCancel { get; set; }

        private async Task Apply()
        {
            try
            {
                // Fields are checked in order, so only the first missing one is reported and no
                // request is sent.
                if (string.IsNullOrEmpty(selectedTask))
                {
                    globalVariable.errorMessage = "Please select a task to log time for.";
                }
                else if (string.IsNullOrEmpty(SelectedTaskDescription))
                {
                    globalVariable.errorMessage = "Please enter a task description for the timelog.";
                }
                else
                {
                    // The same endpoint handles both cases: Id is 0 for a new entry, otherwise the
                    // id of the loaded one. UserId comes from the session, and TaskId is parsed
                    // from the selected value string.
                    var requestObj = new
                    {
                        Id = timelogsId,
                        UserId = loggedInUserId,
                        Date = timelogDate,
                        TimeIn = timein,
                        TimeOut = timeout,
                        TotalLunchHours = breakHour,
                        TaskId = int.Parse(selectedTask),
                        Remarks = SelectedTaskDescription
                    };

                    using HttpClient client = new HttpClient();
                    string apiEndpoint = apiUrl + "/TimeLogs/ManualEntry";

                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);

                    // Newtonsoft writes the DateTime fields in its default ISO 8601 form.
                    var json = JsonConvert.SerializeObject(requestObj);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");

                    using var response = await client.PostAsync(apiEndpoint, content);

                    var responseText = await response.Content.ReadAsStringAsync();

                    // The body text is shown as it is in both cases, so the server's wording
                    // reaches the user.
                    if (response.IsSuccessStatusCode)
                    {
                        globalVariable.successMessage = responseText;
                    }
                    else
                    {
                        globalVariable.errorMessage = responseText;
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is shown as the error message; OnApply still runs below and keeps
                // the dialog open.
                Console.WriteLine("❌ Error in: " + ex.Message);
                globalVariable.errorMessage = ex.Message;
            }

            // Re-renders so the new message appears before the parent is notified.
            StateHasChanged();

            // Notify parent
            if (OnApply.HasDelegate)
                await OnApply.InvokeAsync();
        }

        private async Task Cancel()
        {
            // Cleared before the callback, so the parent already sees the dialog as hidden.
            globalVariable.isManualModalShow = false;
            if (OnCancel.HasDelegate)
                await OnCancel.InvokeAsync();
        }

        /// <summary>
        /// Fills taskList from a GET call; on any failure the error is logged and the list keeps
        /// its previous contents, empty on first load.
        /// </summary>
        public async Task GetTaskList()
        {
            string apiEndpoint = apiUrl + "/Task/TaskList";
            using HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                // GetStringAsync throws on a non-success status, which lands in the catch below.
                string json = await client.GetStringAsync(apiEndpoint);
                taskList = JsonConvert.DeserializeObject<List<TaskModel>>(json);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error calling API: " + ex.Message);
            }
        }

        // Load existing timelog data for editing
        private async Task GetTimelogsById()
        {
            try
            {
                // The id travels in a JSON body of a POST rather than in the URL.
                var requestObj = new
                {
                    Id = timelogsId
                };

                using HttpClient client = new HttpClient();
                var apiEndpoint = apiUrl + "/TimeLogs/GetTimelogsById";
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);

                var json = JsonConvert.SerializeObject(requestObj);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                using var response = await client.PostAsync(apiEndpoint, content);
                var responseText = await response.Content.ReadAsStringAsync();

                // On failure the form keeps its defaults; the early return also skips the
                // StateHasChanged at the end.
                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine("API Error: " + responseText);
                    return;
                }

                try
                {
                    tl = JsonConvert.DeserializeObject<TimeLogVm>(responseText);

                    // Set form fields
                    timelogsId = tl.Id;

                    // A null task id becomes an empty string, so Apply would again ask for a task.
                    selectedTask = tl.TaskId?.ToString() ?? "";
                    breakHour = tl.TotalLunchHours ?? 0;
                    SelectedTaskDescription = tl.Remarks;

                    // Times arrive as strings and go through DateTime.Parse; a null falls back to
                    // the current time. If parsing throws, the fields set above keep their new
                    // values: an unreadable TimeOut still leaves the task, break hours, remarks
                    // and TimeIn loaded.
                    timein = tl.TimeIn == null ? DateTime.Now : DateTime.Parse(tl.TimeIn);
                    timeout = tl.TimeOut == null ? DateTime.Now : DateTime.Parse(tl.TimeOut);

                    // Unlike the initial value, this fallback carries the current time of day, not
                    // midnight.
                    timelogDate = tl.Date ?? DateTime.Now;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("JSON Error: " + ex.Message);
                    Console.WriteLine("Response was: " + responseText);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error loading data: " + ex.Message);
            }

            StateHasChanged();
        }
        /// <summary>
        /// Shape of each item returned by the task list call; the lower-case names still match
        /// because Newtonsoft matches property names without regard to case.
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
        /// <summary>
        /// Shape of the single entry returned by GetTimelogsById; clock times are strings and
        /// totals are decimal hours.
        /// </summary>
        public class TimeLogVm
        {
            public int Id { get; set; }

            public int? UserId { get; set; }

            public DateTime? Date { get; set; }

            public string? TimeIn { get; set; }

            public string? TimeOut { get; set; }

            public decimal? RenderedHours { get; set; }

            public string? LunchIn { get; set; }

            public string? LunchOut { get; set; }

            public decimal? TotalLunchHours { get; set; }

            public string? BreakInAm { get; set; }

            public string? BreakOutAm { get; set; }

            public decimal? TotalBreakAmHours { get; set; }

            public string? BreakInPm { get; set; }

            public string? BreakOutPm { get; set; }

            public decimal? TotalBreakPmHours { get; set; }

            public int? StatusId { get; set; }

            public int? DeleteFlag { get; set; }

            public string? Identifier { get; set; }

            public string? Remarks { get; set; }

            public int? TaskId { get; set; }

            public DateTime? DateCreated { get; set; }

            public DateTime? DateUpdated { get; set; }

            public DateTime? DateDeleted { get; set; }

            public string? ApprovalReason { get; set; }

        }
    }
}

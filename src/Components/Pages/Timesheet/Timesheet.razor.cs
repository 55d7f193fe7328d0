/*
 * Shows the signed-in user's time logs from a remote API for a date range, with paging, search,
 * deletion and clock-in/clock-out actions. OnInitializedAsync reads the user id and employee type
 * from the server session, copies the date range from the injected GlobalVariable, and calls
 * GetList. GetList posts a filter, keeps the first PagedItems of the reply, derives the page
 * bounds, and then calls GetLastTimeInStatus, which sets the status and the action-availability
 * flags. Dialogs, confirmation texts, messages and the chosen row id are passed through
 * GlobalVariable fields. Actions that change data call GetList again, then clear the messages
 * after a 3-second delay.
 */
using HRISv2.Models;
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using Microsoft.AspNetCore.Http;
using Microsoft.FluentUI.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Text;

namespace HRISv2.Components.Pages.Timesheet;

[Route("/timesheet")]
public partial class Timesheet : ComponentBase
{
    [Inject] private ProtectedSessionStorage ProtectedSessionStore { get; set; }
    /// <summary>
    /// Supplies the server session, which is read only in OnInitializedAsync for the user's Id and
    /// EmployeeType.
    /// </summary>
    [Inject] IHttpContextAccessor HttpContextAccessor { get; set; }
    [Inject] private HttpClient Http { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private NavigationManager navigationManager { get; set; }
    /// <summary>
    /// Shared state object. This class writes the page title, dialog visibility flags, confirmation
    /// texts, success and error messages, and the chosen timelog id into it. It reads back the date
    /// range, Id and errorMessage.
    /// </summary>
    [Inject] private GlobalVariable globalVariable { get; set; }

    public string statusStyle = "";
    DataGridSelectMode Mode = DataGridSelectMode.Multiple;
    DataGridRowSize rowSize = DataGridRowSize.Medium;

    /// <summary>
    /// Kept as the raw session string and sent as UserId by ClockIn, ClockOut, GetLastTimeInStatus
    /// and PauseTask; it is null when the session has no Id.
    /// </summary>
    private string loggedInUserId = "";
    /// <summary>
    /// The value "1" sends TimeIn/TimeOut straight to the clock API; any other value opens the
    /// part-time modal instead.
    /// </summary>
    private string loggedInUserType = "";
    /// <summary>
    /// Status sent by ClockIn. The TimeInAction setter can change it.
    /// </summary>
    private string timeInAction = "timein";
    /// <summary>
    /// Status sent by ClockOut. TimeIn may set it to a break or lunch status so that ClockOut
    /// closes that break.
    /// </summary>
    private string timeOutAction = "timeout";
    /// <summary>
    /// Set from the server by GetLastTimeInStatus after every list load that reaches the status
    /// call; TimeIn checks it against the three break/lunch "out" values.
    /// </summary>
    private string lastTimeInStatus = "";
    /// <summary>
    /// Copied as-is from TotalRenderedHours on each successful list load.
    /// </summary>
    public string TotalHours = "0";
    /// <summary>
    /// Integer form of the session Id, sent in the list filter; 0 when the session has no Id.
    /// </summary>
    public int userId;


    #region Timesheet Filter Variables

    /// <summary>
    /// 1-based page number sent to the API. Only SelectedPage, NextPage and PreviousPage change it,
    /// so a new search or date range keeps the current page.
    /// </summary>
    private int page = 1;
    private int pageSize = 10;
    private string search = "";
    private string sortBy = "";
    private string sort = "";
    private int TotalPages = 1;
    /// <summary>
    /// The five availability flags are overwritten only when the last-status call succeeds;
    /// otherwise they keep their previous values.
    /// </summary>
    public bool BreakAmAvailable = false;
    public bool BreakPmAvailable = false;
    public bool LunchAvailable = false;
    public bool TimeOutAvailable = false;
    public bool TimeInAvailable = false;
    /// <summary>
    /// Rows chosen for bulk delete. Delete sends these ids when there are any, and otherwise sends
    /// globalVariable.Id.
    /// </summary>
    private IEnumerable<TblTimelogs> SelectedItems = Enumerable.Empty<TblTimelogs>();

    /// <summary>
    /// Both dates are replaced from globalVariable in OnInitializedAsync and DateRangeApply before
    /// they are ever sent.
    /// </summary>
    DateTime TimeLogsStartDate = DateTime.Now;
    DateTime TimeLogsEndDate = DateTime.Now;

    #endregion

    PaginationState pagination = new PaginationState { ItemsPerPage = 10 };

    private int employeeId = 0;
    private int id = 0;
    private int FromPage = 0;
    /// <summary>
    /// FromPage and ToPage are the 1-based record range of the current page, recomputed in GetList.
    /// </summary>
    private int ToPage = 0;

    /// <summary>
    /// Null until the first list reply is parsed. After a failed request it keeps the previous
    /// page's data.
    /// </summary>
    PagedItems? _items;

    /// <summary>
    /// Ids of rows whose action menu is open; membership is toggled, so a second call for an id
    /// closes it.
    /// </summary>
    private HashSet<int> openActionMenus = new HashSet<int>();
    private HashSet<int> hoverTimelogsLine = new HashSet<int>();

    protected override async Task OnInitializedAsync()
    {
        // HttpContext can be null here, so every session read uses null-propagation; the user id
        // and type then stay null.
        var session = this.HttpContextAccessor.HttpContext?.Session;
        globalVariable.pageTitle = "Timesheet";
        loggedInUserId = session?.GetString("Id");
        loggedInUserType = session?.GetString("EmployeeType");
        userId = session?.GetString("Id") == null ? 0 : int.Parse(session.GetString("Id"));
        TimeLogsStartDate = globalVariable.DateRangeStart;
        TimeLogsEndDate = globalVariable.DateRangeEnd;
        await GetList();
    }

    /// <summary>
    /// These expressions read Manager.DBConn again on every access rather than caching the values.
    /// </summary>
    string apiUrl => Manager.DBConn.HttpString;
    string ApiKey => Manager.DBConn.ApiKeyString;
    string hrisPath => Manager.DBConn.Pathsx;

    private async Task SelectedPage(int newPage)
    {
        page = newPage;
        await GetList();
    }

    /// <summary>
    /// When _items is null, the lifted comparison yields false, so no paging happens before the
    /// first load.
    /// </summary>
    private bool CanGoPrev => _items?.CurrentPage > 1;

    private bool CanGoNext => _items?.CurrentPage < _items?.TotalPage;

    private async Task NextPage()
    {
        if (CanGoNext)
        {
            page = page + 1;
            await GetList();
        }
    }

    private async Task PreviousPage()
    {
        if (CanGoPrev)
        {
            page = page - 1;
            await GetList();
        }
    }
    /// <summary>
    /// Loads one page of time logs. It builds a JSON filter and posts it with a bearer ApiKey to
    /// TimelogsList_v2. It stores the first PagedItems of the reply and derives the page bounds. It
    /// then refreshes the clock status and re-renders.
    /// </summary>
    private async Task GetList()
    {
        try
        {
            // The sort column and direction travel inside the nested SortTimeOfHireBy object;
            // empty strings are sent when no sort is set.
            var filter = new
            {
                Id = id,
                UserId = userId,
                StartDate = TimeLogsStartDate,
                EndDate = TimeLogsEndDate,
                SearchTerm = search,
                PageSize = pageSize,
                Page = page,
                SortTimeOfHireBy = new
                {
                    ColumnName = sortBy,
                    Type = sort,
                }
            };

            // A fresh HttpClient is created and disposed on each call instead of using the
            // injected Http.
            using var client = new HttpClient();
            var endpoint = $"{apiUrl}/TimeLogs/TimelogsList_v2";

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            var content = new StringContent(
                JsonConvert.SerializeObject(filter),
                System.Text.Encoding.UTF8,
                "application/json"
            );

            using (var response = await client.PostAsync(endpoint, content))
            {
                var responseContent = await response.Content.ReadAsStringAsync();

                // This return leaves GetList entirely, so neither GetLastTimeInStatus nor
                // StateHasChanged runs after an API error.
                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine("API Error: " + responseContent);
                    return;
                }


                try
                {
                    // Ensure responseContent is a JSON array
                    var resultList = JsonConvert.DeserializeObject<List<PagedItems>>(responseContent);

                    // A null or empty array yields a default PagedItems, so later reads of _items
                    // do not hit null.
                    _items = resultList != null && resultList.Count > 0 ? resultList[0] : new PagedItems();
                    TotalHours = _items.TotalRenderedHours;

                    // Example: pageSize 10, CurrentPage 3, TotalRecord 25 gives ToPage = min(30,
                    // 25) = 25 and FromPage = 10*2+1 = 21. This uses the local pageSize, not a
                    // server value.
                    ToPage = Math.Min(pageSize * _items.CurrentPage, _items.TotalRecord);
                    FromPage = pageSize * (_items.CurrentPage - 1) + 1;
                    TotalPages = _items.TotalPage;
                    // Selection is rebuilt from the rows the server marks Selected, which discards
                    // any earlier local selection.
                    SelectedItems = _items.data?.Where(p => p.Selected) ?? Enumerable.Empty<TblTimelogs>();
                }
                catch (Exception ex)
                {
                    // A parse failure is only logged; control falls through to the status refresh
                    // below.
                    Console.WriteLine("JSON Error: " + ex.Message);
                    Console.WriteLine("Response was: " + responseContent);
                }

            }
        }
        catch (Exception ex)
        {
            // Network or other errors are only logged, and the status refresh still runs.
            Console.WriteLine("Error loading data: " + ex.Message);
        }

        // Reached after a success, a parse error or a caught exception, but not after the
        // non-success return above.
        await GetLastTimeInStatus();
        StateHasChanged();
    }

    /// <summary>
    /// Exposes the current rows to the grid as IQueryable, or an empty sequence when the reply had
    /// no data.
    /// </summary>
    IQueryable<TblTimelogs>? _gridData => _items.data?.AsQueryable() ?? Enumerable.Empty<TblTimelogs>().AsQueryable();

    private void ToggleActionMenu(int id)
    {
        // Add returns false when the id is already present; removing it then makes this a toggle.
        if (!openActionMenus.Add(id))
        {
            openActionMenus.Remove(id);
        }
    }

    /// <summary>
    /// Prepares a single-row delete. Clearing SelectedItems makes Delete fall back to
    /// globalVariable.Id. The confirmation's OK then runs OkAction and Delete.
    /// </summary>
    private async void ToggleDeleteAction(int id)
    {
        await HandleOnlickHideButton();
        SelectedItems = Enumerable.Empty<TblTimelogs>();
        globalVariable.Id = id;
        openActionMenus.Remove(id);
        globalVariable.isConfirmationShow = true;
        globalVariable.confirmationTitle = "Delete Timelogs";
        globalVariable.confirmationMessage = "Are you sure you want to delete this timelogs? All of the data will be permanently removed. This action cannot be undone.";
    }

    /// <summary>
    /// Every input change issues a new list request with the new term; a null value clears the
    /// search.
    /// </summary>
    private async void SearchInput(ChangeEventArgs e)
    {
        search = e.Value?.ToString();
        await GetList();
    }

    private async void ClearSearch()
    {
        search = "";
        await GetList();
    }

    public async Task ShowActionsButton()
    {
        globalVariable.isActionButtonShow = true;
    }

    /// <summary>
    /// Opens the shared modal with its title, after hiding the action button.
    /// </summary>
    public async Task AddEmployeeTypeModal()
    {
        globalVariable.modalTitle = "Add new Employee Type";
        await HandleOnlickHideButton();
        globalVariable.isModalShow = true;
        StateHasChanged();
    }

    /// <summary>
    /// Prepares a bulk delete. Id is reset to 0, and Delete then uses SelectedItems when any rows
    /// are selected.
    /// </summary>
    private async void ToggleDeleteMultipleAction()
    {
        await HandleOnlickHideButton();
        globalVariable.Id = 0;
        globalVariable.isConfirmationShow = true;
        globalVariable.confirmationTitle = "Delete Timelog";
        globalVariable.confirmationMessage = "Are you sure you want to delete all selected timelogs? All of the data will be permanently removed. This action cannot be undone.";
    }

    /// <summary>
    /// Hides the floating action button if it is showing; the flag is shared, so other pages see it
    /// too.
    /// </summary>
    private async Task HandleOnlickHideButton()
    {
        if (globalVariable.isActionButtonShow)
        {
            globalVariable.isActionButtonShow = false;
        }
    }

    #region Message HandleClick Action

    /// <summary>
    /// Shows the loading state for a fixed 3 seconds, then closes and resets the confirmation
    /// before deleting.
    /// </summary>
    private async Task OkAction()
    {
        globalVariable.isConfirmationLoadingShow = true;
        await Task.Delay(3000);
        globalVariable.isConfirmationLoadingShow = false;
        globalVariable.isConfirmationShow = false;
        globalVariable.confirmationTitle = "";
        globalVariable.confirmationMessage = "";


        await Delete();
    }

    /// <summary>
    /// Closes the confirmation without touching the chosen id or selection.
    /// </summary>
    private Task CancelAction()
    {
        globalVariable.isConfirmationShow = false;
        globalVariable.confirmationTitle = "";
        globalVariable.confirmationMessage = "";
        return Task.CompletedTask;
    }


    #endregion

    /// <summary>
    /// Deletes rows by posting an array of {Id} objects. For example, selected ids 4 and 9 send
    /// [{"Id":4},{"Id":9}], and an empty selection sends [{"Id":globalVariable.Id}].
    /// </summary>
    public async Task Delete()
    {
        object[] result;
        if (SelectedItems.Any())
        {
            result = SelectedItems
                .Select(item => new { Id = item.Id })
                .ToArray();
        }
        else
        {
            result = new object[]
            {
                new {Id = globalVariable.Id},
            };
        }

        using var client = new HttpClient();
        var endpoint = $"{apiUrl}/TimeLogs/DeleteTimelogsById";

        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

        var content = new StringContent(
            JsonConvert.SerializeObject(result),
            System.Text.Encoding.UTF8,
            "application/json"
        );

        try
        {
            using (var response = await client.PostAsync(endpoint, content))
            {
                var res = await response.Content.ReadAsStringAsync();

                // On a non-success status only the console gets the body; the list is not reloaded
                // and no message is shown.
                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine("API Error: " + res);
                    return;
                }

                try
                {
                    // Reloads first so the grid reflects the deletion, then shows the success
                    // message for 3 seconds.
                    await GetList();
                    globalVariable.successMessage = "Deletion Successful!";
                    StateHasChanged();
                    await Task.Delay(3000);
                    globalVariable.successMessage = "";

                    Console.WriteLine("API Response: " + res);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("JSON Error: " + ex.Message);
                    Console.WriteLine("Response was: " + res);
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error calling API: " + ex.Message);
            // The exception text is shown to the user for 3 seconds, then cleared with a second
            // render.
            globalVariable.errorMessage = ex.Message;
            StateHasChanged();
            await Task.Delay(3000);
            globalVariable.errorMessage = "";
            StateHasChanged();
        }

    }

    /// <summary>
    /// Opens the manual-entry modal in edit mode (type 2) for this timelog; ManualEntry uses type 1
    /// with id 0 to add a new one.
    /// </summary>
    public async Task Edit(int timelogsId)
    {
        globalVariable.forTimelogsId = timelogsId;
        globalVariable.TimelogsModalType = 2;
        globalVariable.isManualModalShow = true;
        await HandleOnlickHideButton();

        StateHasChanged();
    }

    /// <summary>
    /// Posts the user id and timeInAction to the clock-in endpoint. The reply body is shown as the
    /// success or error message. The list is then reloaded and the action button hidden, and both
    /// messages clear after 3 seconds. Exceptions are only logged.
    /// </summary>
    public async Task ClockIn()
    {
        try
        {
            var filter = new
            {
                UserId = loggedInUserId,
                Status = timeInAction
            };


            using var client = new HttpClient();
            var endpoint = $"{apiUrl}/TimeLogs/CLockIn";

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            var content = new StringContent(
                JsonConvert.SerializeObject(filter),
                System.Text.Encoding.UTF8,
                "application/json"
            );

            using (var response = await client.PostAsync(endpoint, content))
            {
                var responseContent = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    globalVariable.successMessage = responseContent;
                }
                else
                {
                    globalVariable.errorMessage = responseContent;
                }

            }

            await GetList();
            await HandleOnlickHideButton();
            StateHasChanged();
            await Task.Delay(3000);
            globalVariable.errorMessage = "";
            globalVariable.successMessage = "";
            StateHasChanged();
        }
        catch (Exception ex)
        {
            Console.WriteLine("❌ Error in OnQrScanned: " + ex.Message);
        }
    }

    /// <summary>
    /// Same flow as ClockIn, but it sends timeOutAction to the clock-out endpoint.
    /// </summary>
    public async Task ClockOut()
    {

        try
        {
            var filter = new
            {
                UserId = loggedInUserId,
                Status = timeOutAction
            };


            using var client = new HttpClient();
            var endpoint = $"{apiUrl}/TimeLogs/CLockOut";

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            var content = new StringContent(
                JsonConvert.SerializeObject(filter),
                System.Text.Encoding.UTF8,
                "application/json"
            );

            using (var response = await client.PostAsync(endpoint, content))
            {
                var responseContent = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    globalVariable.successMessage = responseContent;
                }
                else
                {
                    globalVariable.errorMessage = responseContent;
                }

            }

            await GetList();
            await HandleOnlickHideButton();
            StateHasChanged();
            await Task.Delay(3000);
            globalVariable.errorMessage = "";
            globalVariable.successMessage = "";
            StateHasChanged();
        }
        catch (Exception ex)
        {
            Console.WriteLine("❌ Error in OnQrScanned: " + ex.Message);
        }
    }

    /// <summary>
    /// For type "1" users, a last status of breakamout, breakpmout or lunchout is sent back through
    /// ClockOut to end that break; any other status performs a normal time-in. Other user types get
    /// the part-time modal in mode 1.
    /// </summary>
    private async void TimeIn()
    {
        if (loggedInUserType == "1")
        {
            if (lastTimeInStatus != "breakamout" && lastTimeInStatus != "breakpmout" && lastTimeInStatus != "lunchout")
            {
                timeInAction = "timein";
                await ClockIn();
            }
            else
            {
                timeOutAction = lastTimeInStatus;
                await ClockOut();
            }
        }
        else
        {
            globalVariable.TimelogsModalType = 1;
            globalVariable.isPartTimeModalShow = true;
            StateHasChanged();
        }

    }

    /// <summary>
    /// Type "1" users always send a plain "timeout"; others get the part-time modal in mode 2.
    /// </summary>
    private async void TimeOut()
    {
        if (loggedInUserType == "1")
        {
            timeOutAction = "timeout";
            await ClockOut();
        }
        else
        {
            globalVariable.TimelogsModalType = 2;
            globalVariable.isPartTimeModalShow = true;
            StateHasChanged();
        }

    }

    /// <summary>
    /// Setting this stores the status and starts ClockIn without awaiting it, so the setter returns
    /// before the request finishes.
    /// </summary>
    public string TimeInAction
    {
        get
        {
            return timeInAction;
        }
        set
        {
            timeInAction = value;
            ClockIn();
        }
    }

    /// <summary>
    /// Fetches the user's latest clock status by posting an empty Status. On success it copies the
    /// status and the five availability flags; on failure it keeps the previous values.
    /// </summary>
    public async Task GetLastTimeInStatus()
    {
        try
        {
            var filter = new
            {
                UserId = loggedInUserId,
                Status = ""
            };


            using var client = new HttpClient();
            var endpoint = $"{apiUrl}/TimeLogs/GetLastTimeInStatus";

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            var content = new StringContent(
                JsonConvert.SerializeObject(filter),
                System.Text.Encoding.UTF8,
                "application/json"
            );

            using (var response = await client.PostAsync(endpoint, content))
            {
                var responseContent = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonConvert.DeserializeObject<LastTimeInStatus>(responseContent);
                    lastTimeInStatus = result.status;
                    BreakAmAvailable = result.isBreakAmAvailable;
                    BreakPmAvailable = result.isBreakPmAvailable;
                    LunchAvailable = result.isLunchAvailable;
                    TimeOutAvailable = result.isTimeOutAvailable;
                    TimeInAvailable = result.isTimeInAvailable;
                    Console.WriteLine(result);
                }

            }

            StateHasChanged();
        }
        catch (Exception ex)
        {
            Console.WriteLine("❌ Error in OnQrScanned: " + ex.Message);
        }
    }

    /// <summary>
    /// Closes the picker and leaves the current date filter unchanged.
    /// </summary>
    public async Task DateRangeCancel()
    {
        globalVariable.isDateRangeShow = false;
        StateHasChanged();
    }
    /// <summary>
    /// Copies the range chosen in the shared picker into the filter, then reloads.
    /// </summary>
    public async Task DateRangeApply()
    {
        globalVariable.isDateRangeShow = false;
        TimeLogsStartDate = globalVariable.DateRangeStart;
        TimeLogsEndDate = globalVariable.DateRangeEnd;
        await GetList();
    }

    public async Task PartTimeModalCancel()
    {
        globalVariable.isPartTimeModalShow = false;
        StateHasChanged();
    }
    /// <summary>
    /// Keeps the modal open when errorMessage is non-empty. It then reloads and clears both
    /// messages after 3 seconds.
    /// </summary>
    public async Task PartTimeModalApply()
    {
        if (string.IsNullOrEmpty(globalVariable.errorMessage))
        {
            globalVariable.isPartTimeModalShow = false;
        }
        await GetList();
        await Task.Delay(3000);
        globalVariable.errorMessage = "";
        globalVariable.successMessage = "";
        StateHasChanged();
    }
    public async Task ShowDateRangeModal()
    {
        globalVariable.isDateRangeShow = true;
        StateHasChanged();
    }

    /// <summary>
    /// Opens the manual-entry modal in add mode: id 0 and type 1.
    /// </summary>
    public async Task ManualEntry()
    {
        globalVariable.forTimelogsId = 0;
        globalVariable.TimelogsModalType = 1;
        globalVariable.isManualModalShow = true;
        StateHasChanged();
    }

    public async Task ManualModalCancel()
    {
        globalVariable.isManualModalShow = false;
        StateHasChanged();
    }
    /// <summary>
    /// Closes the modal only when no error message is set, hides the action button, reloads, and
    /// clears messages after 3 seconds.
    /// </summary>
    public async Task ManualModalApply()
    {
        if (string.IsNullOrEmpty(globalVariable.errorMessage))
        {
            globalVariable.isManualModalShow = false;
        }
        await HandleOnlickHideButton();
        await GetList();
        await Task.Delay(3000);
        globalVariable.errorMessage = "";
        globalVariable.successMessage = "";
        StateHasChanged();
    }

    /// <summary>
    /// Toggles a part-time timelog: a running log sends "pause" and a stopped one sends "play".
    /// This method has no try/catch, so request errors reach the caller. The messages are cleared
    /// after 3 seconds without another render call here.
    /// </summary>
    public async Task PauseTask(int timelogsId, bool isRunning)
    {
        var filterStatus = "";
        if (!isRunning)
        {
            filterStatus = "play";
        }
        else
        {
            filterStatus = "pause";
        }
        var filter = new
        {
            UserId = loggedInUserId,
            TimeLogsId = timelogsId,
            Status = filterStatus
        };


        using var client = new HttpClient();
        var endpoint = $"{apiUrl}/TimeLogs/CLockPausePartTime";

        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

        var content = new StringContent(
            JsonConvert.SerializeObject(filter),
            System.Text.Encoding.UTF8,
            "application/json"
        );

        using (var response = await client.PostAsync(endpoint, content))
        {
            var responseContent = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                globalVariable.successMessage = responseContent;
            }
            else
            {
                globalVariable.errorMessage = responseContent;
            }

        }

        await GetList();
        StateHasChanged();
        await Task.Delay(3000);
        globalVariable.successMessage = "";
        globalVariable.errorMessage = "";
    }

    public bool isPaused = false;
    /// <summary>
    /// Toggles hover membership for the row; a second call with the same id removes it.
    /// </summary>
    private void OnMouseOver(int id)
    {
        if (!hoverTimelogsLine.Add(id))
        {
            hoverTimelogsLine.Remove(id);
        }
    }

    /// <summary>
    /// Opens the details modal and passes the timelog id through globalVariable.Id.
    /// </summary>
    public async Task ShowTimelogsDetailsModal(int id)
    {
        globalVariable.isTimelogsDetailsShow = true;
        globalVariable.Id = id;
        StateHasChanged();
    }

    /// <summary>
    /// Element of the list reply. The base PaginationModel supplies CurrentPage, TotalPage and
    /// TotalRecord, which GetList uses for the page bounds.
    /// </summary>
    public class PagedItems : PaginationModel
    {
        public List<TblTimelogs>? data { get; set; }
        public string TotalRenderedHours { get; set; }

    }

    /// <summary>
    /// Shape of the GetLastTimeInStatus reply. Its status feeds TimeIn's break check, and its flags
    /// are copied onto the page's availability fields.
    /// </summary>
    public class LastTimeInStatus
    {
        public string status { get; set; }
        public bool isBreakAmAvailable { get; set; }
        public bool isBreakPmAvailable { get; set; }
        public bool isLunchAvailable { get; set; }
        public bool isTimeOutAvailable { get; set; }
        public bool isTimeInAvailable { get; set; }
    }

}

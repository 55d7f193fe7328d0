/*
 * Code-behind for an employee list page. It loads employees from a REST API with a bearer key and
 * filters them by search text. It confirms and then deletes one or many employees, exports the
 * list as CSV through a JavaScript download, and handles an import modal and a header-template
 * download. The injected globalVariable object is the shared state: it carries the modal flags,
 * the Id of the row to delete and the success and error messages. A delete must first go through
 * ToggleDeleteAction or ToggleDeleteMultipleAction, which set that state and SelectedItems, before
 * OkAction calls DeleteEmployee.
 */
using HRISv2.Models.Common;
using HRISv2.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.FluentUI.AspNetCore.Components;
using System.Text;
using static HRISv2.Manager.DBConn;
using System.Collections;
using HRISv2.Components.Layout.CommonComponents;
using HRISv2.Components.Layout.Qr;
using HRISv2.Components.Layout.Message;
using HRISv2.Manager;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.JSInterop;

namespace HRISv2.Components.Pages.Maintenance.Employee.EmployeeList
{
    public partial class _employee_list
    {
        private readonly DataGridSelectMode Mode = DataGridSelectMode.Multiple;
        private readonly DataGridRowSize rowSize = DataGridRowSize.Medium;
        /// <summary>
        /// Page number sent in every list request payload.
        /// </summary>
        private int page = 1;
        private string id = "";
        /// <summary>
        /// Sent as-is in the list payload; SearchInput and ClearSearch overwrite it before
        /// reloading, and a null input value leaves it null.
        /// </summary>
        private string search = "";
        /// <summary>
        /// Read from the session key "Id" at startup and sent as userid with every delete entry;
        /// null when there is no session or key.
        /// </summary>
        private string loggedInUserId = "";
        private bool SelectFromEntireRow = true;
        /// <summary>
        /// Decides the delete mode: when non-empty, DeleteEmployee sends all of these rows,
        /// otherwise it sends only globalVariable.Id.
        /// </summary>
        private IEnumerable<TblUsersModel> SelectedItems = Enumerable.Empty<TblUsersModel>();
        /// <summary>
        /// Null until the first successful load, then replaced by the first element of each API
        /// response.
        /// </summary>
        private PagedItems? _items;
        /// <summary>
        /// The grid shows 10 rows per page, while GetList asks the API for up to 100 rows.
        /// </summary>
        private PaginationState pagination = new PaginationState() { ItemsPerPage = 10 };
        /// <summary>
        /// Ids of rows whose action menu is open; a set so that a toggle is just add-or-remove.
        /// </summary>
        private HashSet<int> openActionMenus = new HashSet<int>();
        [Inject] private IHttpContextAccessor HttpContextAccessor { get; set; } = null!;
        [Inject] private HttpClient Http { get; set; } = null!;
        [Inject] IJSRuntime JS { get; set; } = null!;
        [Inject] NavigationManager navigationManager { get; set; } = null!;
        [Inject] GlobalVariable globalVariable { get; set; } = null!;
        /// <summary>
        /// Shape of one element of the JSON array returned by the list endpoint.
        /// </summary>
        public class PagedItems
        {
            public List<TblUsersModel> Data { get; set; } = null!;
            public int CurrentPage { get; set; }
            public int NextPage { get; set; }
            public int PrevPage { get; set; }
            public double TotalPage { get; set; }
            public int PageSize { get; set; }
            public int TotalRecord { get; set; }
        }

        /// <summary>
        /// The base URL and key are read from DBConn on every access.
        /// </summary>
        private string apiUrl => DBConn.HttpString;
        private string ApiKey => DBConn.ApiKeyString;
        private string hrisPath => DBConn.Pathsx;
        /// <summary>
        /// The session may be absent, in which case loggedInUserId becomes null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var session = HttpContextAccessor.HttpContext?.Session;
            loggedInUserId = session?.GetString("Id");
            await GetList();
            StateHasChanged();
        }
        /// <summary>
        /// Posts { search, page, pageSize = 100 } and keeps the first page object of the reply.
        /// When the call fails or the JSON is bad, it only logs, and the rows already shown stay in
        /// place.
        /// </summary>
        private async Task GetList()
        {
            var payload = new { search, page, pageSize = 100 };

            // A new client per call carries the bearer header, so the injected Http is not used
            // here.
            using var client = new HttpClient();
            string url = $"{apiUrl}/Employee/EmployeeListV2";
            client.DefaultRequestHeaders.Authorization =
            new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);

            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");

            try
            {
                using var response = await client.PostAsync(url, content);
                var responseString = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine($"API Error: {responseString}");
                    return;
                }

                try
                {
                    var apiResult = JsonConvert.DeserializeObject<List<PagedItems>>(responseString);

                    // An empty or null array gives a PagedItems whose Data is null; for example, a
                    // reply of "[]" makes _gridData empty.
                    _items = apiResult?.Count > 0 ? apiResult[0] : new PagedItems();
                    // Restores the grid selection from rows the server flagged Selected; the Where
                    // is deferred, so it is re-evaluated against this same Data list.
                    SelectedItems = _items?.Data?.Where(p => p.Selected) ?? Enumerable.Empty<TblUsersModel>();
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"JSON Error: {ex.Message}");
                    Console.WriteLine($"Response was: {responseString}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error loading data: {ex.Message}");
            }
            // Reached after success or after a caught exception, but not after the non-success
            // return above.
            StateHasChanged();
        }

        /// <summary>
        /// Always hands the grid a queryable, empty when nothing has loaded, so it never sees null.
        /// </summary>
        private IQueryable<TblUsersModel> _gridData => _items?.Data?.AsQueryable() ?? Enumerable.Empty<TblUsersModel>().AsQueryable();
        /// <summary>
        /// An async void event handler; GetList renders its own result through StateHasChanged.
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

        /// <summary>
        /// Add returns false when the id is already present, so a second call closes the menu; for
        /// example, clicking row 7 twice opens and then closes it.
        /// </summary>
        private void ToggleActionMenu(int id)
        {
            if (!openActionMenus.Add(id))
            {
                openActionMenus.Remove(id);
            }
        }
        /// <summary>
        /// Clears the selection so that DeleteEmployee takes the single-id branch, closes this
        /// row's menu and raises the confirmation dialog.
        /// </summary>
        private async void ToggleDeleteAction(int id)
        {
            SelectedItems = Enumerable.Empty<TblUsersModel>();
            globalVariable.Id = id;
            openActionMenus.Remove(id);

            globalVariable.isConfirmationShow = true;
            globalVariable.confirmationTitle = "Delete Employee";
            globalVariable.confirmationMessage = $"Are you sure you want to delete this employee? All of the data will be permanently removed. This action cannot be undone.";
        }
        /// <summary>
        /// Keeps SelectedItems and sets Id to 0; with nothing selected, the delete payload would
        /// carry Id 0.
        /// </summary>
        private async void ToggleDeleteMultipleAction()
        {
            await HandleOnlickHideButton();
            globalVariable.Id = 0;

            globalVariable.isConfirmationShow = true;
            globalVariable.confirmationTitle = "Delete Employee";
            globalVariable.confirmationMessage = $"Are you sure you want to delete all selected employee? All of the data will be permanently removed. This action cannot be undone.";
        }
        /// <summary>
        /// Hides and blanks the QR state, renders, waits 100 ms and only then sets the new values.
        /// This way, opening the same QR twice still goes through a hidden-then-shown cycle.
        /// </summary>
        private async void ToggleShowQrGenerator(string QrId, string QrName)
        {
            globalVariable.isQrModalShow = false;
            globalVariable.QrId = "";
            globalVariable.QrName = "";
            StateHasChanged();
            await Task.Delay(100);
            globalVariable.QrId = QrId;
            globalVariable.QrName = QrName;
            globalVariable.isQrModalShow = true;
            StateHasChanged();
        }
        /// <summary>
        /// Shows the loading state for a fixed 3 s, then closes and clears the dialog before
        /// deleting; the target Id stays in globalVariable for DeleteEmployee.
        /// </summary>
        private async Task OkAction()
        {
            Console.WriteLine("Row deleted. " + globalVariable.Id);
            Console.WriteLine("Logged In Usser. " + loggedInUserId);
            globalVariable.isConfirmationLoadingShow = true;
            await Task.Delay(3000);
            globalVariable.isConfirmationLoadingShow = false;
            globalVariable.isConfirmationShow = false;
            globalVariable.confirmationTitle = "";
            globalVariable.confirmationMessage = "";
            await DeleteEmployee();
        }
        /// <summary>
        /// Leaves globalVariable.Id and SelectedItems untouched; the next delete toggle sets them
        /// again.
        /// </summary>
        private Task CancelAction()
        {
            Console.WriteLine("Cancelled.");
            globalVariable.isConfirmationShow = false;
            globalVariable.confirmationTitle = "";
            globalVariable.confirmationMessage = "";
            return Task.CompletedTask;
        }
        /// <summary>
        /// Id 0 in the route opens the form for a new employee.
        /// </summary>
        public async Task AddEmployeeForm()
        {
            await HandleOnlickHideButton();
            navigationManager.NavigateTo("/employee-form/0");
        }

        public async Task EditEmployeeForm(int employeeid)
        {
            navigationManager.NavigateTo($"/employee-form/{employeeid}");
        }

        /// <summary>
        /// Builds an array of { Id, userid } entries. For example, with rows 3 and 5 selected and
        /// user "12", it posts [{"Id":3,"userid":"12"},{"Id":5,"userid":"12"}]. On a non-success
        /// status it logs and returns without showing any message.
        /// </summary>
        public async Task DeleteEmployee()
        {   
            object[] payload;

            // Check if SelectedItems has records
            if (SelectedItems.Any())
            {
                // Create an array of anonymous objects with Id and userid
                payload = SelectedItems.Select(item => new
                {
                    Id = item.Id,
                    userid = loggedInUserId
                }).ToArray<object>();
            }
            else
            {
                // Single-row path: one entry built from the Id set by a delete toggle.
                payload = new object[] { new { Id = globalVariable.Id, userid = loggedInUserId } };
            }


            using var client = new HttpClient();

            string url = $"{apiUrl}/Employee/DeleteV2";
            client.DefaultRequestHeaders.Authorization =
            new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);

            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");

            try
            {
                using var response = await client.PostAsync(url, content);
                var res = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine($"API Error: {res}");
                    return;
                }

                try
                {
                    // Reloads the list first, so the deleted rows are gone before the 3 s success
                    // message appears.
                    await GetList();
                    globalVariable.successMessage = "Deletion Successful!";
                    StateHasChanged();
                    await Task.Delay(3000);
                    globalVariable.successMessage = "";

                    Console.WriteLine($"API Response: {res}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"JSON Error: {ex.Message}");
                    Console.WriteLine($"Response was: {res}");
                }
            }
            catch (Exception ex)
            {
                // Only exceptions from sending or reading the request land here; the message shows
                // for 3 s and is then cleared with a re-render.
                Console.WriteLine($"Error calling API: {ex.Message}");
                globalVariable.errorMessage = ex.Message;
                StateHasChanged();
                await Task.Delay(3000);
                globalVariable.errorMessage = "";
                StateHasChanged();
            }
        }

        /// <summary>
        /// Sets the flag that HandleOnlickHideButton clears; add, export, import and multi-delete
        /// call the hide method first, so this panel closes before they run.
        /// </summary>
        public async Task ShowActionsButton()
        {
            globalVariable.isActionButtonShow = true;
        }
        private async Task HandleOnlickHideButton()
        {
            if (globalVariable.isActionButtonShow)
                globalVariable.isActionButtonShow = false;
        }
        /// <summary>
        /// Sends a GET through the injected Http, with the bearer header on the request itself. The
        /// bytes are Base64-encoded so they can pass through JS interop to downloadFileFromBytes as
        /// employee-list.csv.
        /// </summary>
        public async Task ExportEmployee()
        {
            await HandleOnlickHideButton();

            var url = $"{apiUrl}/Employee/ExportEmployeeList";

            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization =
            new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);


            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);
                var apiResponse = await Http.SendAsync(request);
                if (apiResponse.IsSuccessStatusCode)
                {
                    var bytes = await apiResponse.Content.ReadAsByteArrayAsync();
                    var base64 = Convert.ToBase64String(bytes);
                    await JS.InvokeVoidAsync("downloadFileFromBytes", "employee-list.csv", base64);
                }
                else
                {
                    Console.WriteLine($"API call failed: {apiResponse.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error calling API: {ex.Message}");
            }
        }
        /// <summary>
        /// Opens the shared import modal and tags it with the module name "employee".
        /// </summary>
        private async Task OpenImportModal()
        {
            await HandleOnlickHideButton();
            globalVariable.isImportModalShow = true;
            globalVariable.importModule = "employee";
            StateHasChanged();
        }

        /// <summary>
        /// Null until ReceiveSelectedFile stores the file chosen in the modal; OkImportModal reads
        /// it.
        /// </summary>
        private IBrowserFile selectedImportFile;
        private async Task ReceiveSelectedFile(IBrowserFile file)
        {
            selectedImportFile = file;
        }

        /// <summary>
        /// Shows the loading state for 3 s, then checks the extension without regard to case, so
        /// "Staff.CSV" passes. A missing or non-CSV file shows an error for 3 s and returns with
        /// the modal still open.
        /// </summary>
        private async Task OkImportModal()
        {
            globalVariable.isConfirmationLoadingShow = true;
            await Task.Delay(3000);
            globalVariable.isConfirmationLoadingShow = false;

            if (selectedImportFile == null || !selectedImportFile.Name.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
            {
                Console.WriteLine("Invalid file.");
                globalVariable.errorMessage = "Invalid file.";
                StateHasChanged();
                await Task.Delay(3000);
                globalVariable.errorMessage = "";
                StateHasChanged();
                return;
            }

            // OpenReadStream throws once the file exceeds the given maxAllowedSize of 5 MB.
            using var stream = selectedImportFile.OpenReadStream(maxAllowedSize: 5 * 1024 * 1024); // 5MB limit
            using var reader = new StreamReader(stream);
            var csvContent = await reader.ReadToEndAsync();

            Console.WriteLine($"CSV processed: {csvContent.Length} characters");

            // Splits on '\n' and drops empty lines; TrimEntries then strips the '\r' left by CRLF
            // endings, so "Ana, Cruz\r" is logged as "Ana | Cruz".
            var lines = csvContent.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                var values = line.Split(',', StringSplitOptions.TrimEntries);
                Console.WriteLine($"Row: {string.Join(" | ", values)}");
            }

            // reset modal
            globalVariable.isImportModalShow = false;
        }

        /// <summary>
        /// Closes the modal but keeps selectedImportFile for the next attempt.
        /// </summary>
        private Task CancelImportModal()
        {
            globalVariable.isImportModalShow = false;
            StateHasChanged();
            Console.WriteLine("Cancel");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes the import modal and asks the JS function downloadCsvTemplate to save these 30
        /// column headers, in this order, as employee-template.csv.
        /// </summary>
        private async Task DownloadHeaderEmplyeeTemplate()
        {
            globalVariable.isImportModalShow = false;
            string[] headers = new string[]
            {
                // Personal Information
                "First Name ",
                "Last Name",
                "Middle Name",
                "Suffix",
                "Gender",
                "Email",

                // Work Information
                "Department",
                "Position",
                "Position Level",
                "User Type",
                "Employee Type",
                "Manager",
                "Date Hired",

                // Government IDs
                "SSS Number",
                "PagIbig MID Number",
                "PhilHealth MID Number",
                "Tax Identification Number",

                // Compensation
                "Salary Type",
                "Payroll Type",
                "Rate",
                "Days In Month",

                // Address
                "Country of Birth",
                "Region",
                "Province",
                "Municipality",
                "Barangay",

                // Emergency Info
                "Emergency Contact Name",
                "Relationship",
                "Emergency Contact Number",
                "Employee Contact Number"
            };

            await JS.InvokeVoidAsync("downloadCsvTemplate", headers, "employee-template.csv");
        }
    }
}

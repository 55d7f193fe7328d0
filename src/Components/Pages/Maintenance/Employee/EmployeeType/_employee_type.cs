/*
 * Renders a maintenance page for employee types: a search box, a grid with per-row Edit and Delete
 * menus, a paginator, and floating bulk-delete and add buttons. GetList POSTs the search and sort
 * fields to EmployeeTypeList, and Delete POSTs an array of ids to EmployeeTypeArchive, both with a
 * bearer key. Which modal, dialog, buttons and banners show is held in the injected
 * globalVariable, which the handlers set and the render reads. A delete runs in order: a toggle
 * method sets the target, the dialog's OnConfirm calls OkAction, then Delete, then GetList.
 */
using HRISv2.Components.Layout.Message;
using HRISv2.Manager;
using HRISv2.Models;
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.FluentUI.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Mvc;
using Icons = Microsoft.FluentUI.AspNetCore.Components.Icons;



namespace HRISv2.Components.Pages.Maintenance.Employee.EmployeeType
{
    /// <summary>
    /// The nested attribute at the bottom sets the interactive server render mode, so the handlers
    /// below run on the server and can rerender the grid.
    /// </summary>
    [_employee_type.InteractiveServerModeAttribute]
    public class _employee_type : ComponentBase
    {
        private int id;
        /// <summary>
        /// These three read DBConn's static strings on every access, so a change there is seen by
        /// the next request.
        /// </summary>
        private string? apiUrl => DBConn.HttpString;
        private string? ApiKey => DBConn.ApiKeyString;
        private string? hrisPath => DBConn.Pathsx;
        /// <summary>
        /// Filled from the session in OnInitializedAsync and sent as loggedInID with each archive
        /// request.
        /// </summary>
        private string loggedInUserId = "";
        [Inject] IHttpContextAccessor HttpContextAccessor { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] IJSRuntime JS { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] GlobalVariable globalVariable { get; set; }

        /// <summary>
        /// Multiple mode lets several rows be checked at once, and those rows feed the bulk delete.
        /// </summary>
        private DataGridSelectMode Mode = DataGridSelectMode.Multiple;
        private DataGridRowSize rowSize = DataGridRowSize.Medium;
        
        /// <summary>
        /// These paging and sort values go into every list request. page and pageSize are never
        /// reassigned here, so each request asks for page 1 of 100 rows.
        /// </summary>
        private int page = 1;
        private int pageSize = 100;
        private string search = "";
        private string sortBy = "";
        private string sort = "";

        /// <summary>
        /// Builds the page by hand with render-tree calls; each sequence number marks a fixed spot
        /// that the diff uses to match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<br>\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "table-search-bar-holder");
            builder.AddAttribute(3, "style", "position: relative;");
            // A click anywhere in the search bar hides the floating action container.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleOnlickHideButton));
            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "text");
            builder.AddAttribute(7, "class", "table-search-bar");
            builder.AddAttribute(8, "placeholder", "Search here...");
            // oninput below keeps search current on every keystroke, while onchange, fired when
            // the value is committed, reloads the list through SearchInput.
            builder.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, SearchInput));
            builder.AddAttribute(10, "value", BindConverter.FormatValue(search));
            builder.AddAttribute(11, "oninput", EventCallback.Factory.CreateBinder(this, value => { search = value; }, search));
            // Tells the renderer that the binder owns value, so typing is not overwritten by a
            // stale render.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "style", "float: right; position: absolute; right: 10px; top: 15px; background: transparent; border: none");
            // The clear button empties the search and reloads the full list.
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSearch));
            builder.AddContent(15, "clear");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n<br>");

            // _items stays null until a list response is parsed, so a failed first load keeps
            // showing Loading.
            if (_items == null)
            {
                builder.AddMarkupContent(17, "<p><em>Loading...</em></p>");
            }
            else
            {
                builder.OpenComponent<FluentDataGrid<TblEmployeeTypeModel>>(18);
                builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleOnlickHideButton));
                // Items holds the rows from the last response; the grid sorts them in memory and
                // shows them a page at a time through pagination.
                builder.AddComponentParameter(20, "Items", _gridData);
                builder.AddComponentParameter(21, "ResizableColumns", false);
                builder.AddComponentParameter(22, "Pagination", pagination);
                builder.AddComponentParameter(23, "RowSize", rowSize);
                builder.AddComponentParameter(24, "ShowHover", false);
                builder.AddComponentParameter(25, "Style", "margin-right: 50px;");
                builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<SelectColumn<TblEmployeeTypeModel>>(27);
                    columns.AddComponentParameter(28, "SelectMode", Mode);
                    columns.AddComponentParameter(29, "SelectFromEntireRow", false);
                    columns.AddComponentParameter(30, "Property", new Func<TblEmployeeTypeModel, bool>(e => !e.Id.HasValue));
                    // SelectedItems and SelectedItemsChanged tie the checkboxes to the
                    // SelectedItems field that Delete reads.
                    columns.AddComponentParameter(31, "SelectedItems", SelectedItems);
                    columns.AddComponentParameter(32, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<TblEmployeeTypeModel>>(this, value => { SelectedItems = value; }));
                    columns.CloseComponent();

                    columns.OpenComponent<PropertyColumn<TblEmployeeTypeModel, string>>(33);
                    columns.AddComponentParameter(34, "Property", (Expression<Func<TblEmployeeTypeModel, string>>)(x => x.Title));
                    columns.AddComponentParameter(35, "Title", "Employee Type");
                    columns.AddComponentParameter(36, "Sortable", true);
                    columns.CloseComponent();

                    columns.OpenComponent<PropertyColumn<TblEmployeeTypeModel, string>>(37);
                    columns.AddComponentParameter(38, "Property", (Expression<Func<TblEmployeeTypeModel, string>>)(x => x.Description));
                    columns.AddComponentParameter(39, "Title", "Description");
                    columns.AddComponentParameter(40, "Sortable", true);
                    columns.CloseComponent();

                    columns.OpenComponent<TemplateColumn<TblEmployeeTypeModel>>(41);
                    columns.AddComponentParameter(42, "Title", "Action");
                    columns.AddComponentParameter(43, "Style", "display: flex; justify-content: center; flex-direction: row; gap: 5px; position: relative; cursor: pointer;");
                    columns.AddComponentParameter(44, "ChildContent", (RenderFragment<TblEmployeeTypeModel>)(context => cell =>
                    {
                        cell.OpenElement(45, "div");
                        // Clicking the ellipsis toggles this row's menu; the nullable Id is turned
                        // into an int for openActionMenus.
                        cell.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleActionMenu(int.Parse(context.Id.ToString()))));
                        cell.AddAttribute(47, "style", "display: flex; align-items: center; gap: 0.5rem;");
                        cell.AddAttribute(48, "data-id", context.Id);
                        cell.AddAttribute(49, "class", "show-action");
                        cell.AddContent(50, new Icons.Regular.Size28.MoreHorizontal().ToMarkup("16px", "var(--primary)"));
                        cell.CloseElement();

                        // A row shows its Edit and Delete buttons only while its Id is in
                        // openActionMenus, so several menus can be open at once.
                        if (openActionMenus.Contains(int.Parse(context.Id.ToString())))
                        {
                            cell.OpenElement(51, "div");
                            cell.AddAttribute(52, "style", "right: 20px; display: flex; flex-direction: column; gap: 0;");

                            cell.OpenComponent<FluentButton>(53);
                            // Edit passes the row Id to EditEmployeeType, which opens the modal on
                            // that row.
                            cell.AddComponentParameter(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditEmployeeType(int.Parse(context.Id.ToString()))));
                            cell.AddComponentParameter(55, "BackgroundColor", "var(--primary)");
                            cell.AddComponentParameter(56, "Color", "var(--light)");
                            cell.AddAttribute(57, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(58, "Edit")));
                            cell.CloseComponent();

                            cell.OpenComponent<FluentSpacer>(59);
                            cell.CloseComponent();

                            cell.OpenComponent<FluentButton>(60);
                            // Delete makes this Id the target and opens the confirmation.
                            cell.AddComponentParameter(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleDeleteAction(int.Parse(context.Id.ToString()))));
                            cell.AddComponentParameter(62, "BackgroundColor", "var(--secondary)");
                            cell.AddComponentParameter(63, "Color", "var(--light)");
                            cell.AddComponentParameter(64, "Style", "border-radius: 0;");
                            cell.AddAttribute(65, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(66, "Delete")));
                            cell.CloseComponent();

                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();
                }));
                builder.CloseComponent();
                // The paginator shares the grid's PaginationState, so moving pages changes which
                // rows the grid shows.
                builder.OpenComponent<FluentPaginator>(102);
                builder.AddComponentParameter(103, "State", pagination);
                builder.CloseComponent();

                // SelectedItems is a deferred query, so Count re-runs it on each render. The
                // selected titles are joined as, for example, "A, B".
                if (SelectedItems.Count() != 0)
                {
                    builder.OpenElement(67, "div");
                    builder.AddAttribute(68, "style", "margin-top: 0.5rem;");
                    builder.AddMarkupContent(69, "<b>Selected Items:</b>\r\n            ");
                    builder.AddContent(70, string.Join(", ", SelectedItems.Select(p => p.Title)));
                    builder.CloseElement();
                }
            }

            // Each banner component is rendered only while its globalVariable message is not
            // empty; Confirm and Delete clear these messages after a delay.
            if (globalVariable.successMessage != "")
            {
                builder.OpenElement(71, "div");
                builder.OpenComponent<_success>(72);
                builder.CloseComponent();
                builder.CloseElement();
            }
            if (globalVariable.errorMessage != "")
            {
                builder.OpenElement(73, "div");
                builder.OpenComponent<_error>(74);
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The pencil button opens the bulk-delete and add container, and any click in the
            // search bar or grid collapses it again.
            if (globalVariable.isActionButtonShow)
            {
                builder.OpenElement(75, "div");
                builder.AddAttribute(76, "class", "action-container");

                builder.OpenElement(77, "div");
                builder.AddMarkupContent(78, "<label>Delete</label>\r\n            ");
                builder.OpenElement(79, "button");
                builder.AddAttribute(80, "class", "delete");
                builder.AddAttribute(81, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDeleteMultipleAction));
                builder.AddMarkupContent(82, "<img src=\"/svg/trash.svg\" alt>");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(83, "div");
                builder.AddMarkupContent(84, "<label>Create new employee type</label>\r\n            ");
                builder.OpenElement(85, "button");
                builder.AddAttribute(86, "class", "add");
                builder.AddAttribute(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddEmployeeTypeModal));
                builder.AddMarkupContent(88, "<img src=\"/svg/add-people.svg\" alt>");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(89, "button");
                builder.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowActionsButton));
                builder.AddAttribute(91, "style", "background: var(--primary); border-radius: 100%; width: 70px; height: 70px; position: fixed; right: 0; bottom: 50px;");
                builder.AddMarkupContent(92, "<img src=\"/svg/pencil.svg\" alt>");
                builder.CloseElement();
            }

            // The dialog's confirm runs OkAction and then the archive, while cancel only hides it.
            if (globalVariable.isConfirmationShow)
            {
                builder.OpenElement(93, "div");
                builder.OpenComponent<_confirmation>(94);
                builder.AddComponentParameter(95, "OnConfirm", EventCallback.Factory.Create(this, OkAction));
                builder.AddComponentParameter(96, "OnCancel", EventCallback.Factory.Create(this, CancelAction));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The modal gets editEmployeeType: a row when editing, null when adding. Its confirm
            // reloads the list.
            if (globalVariable.isModalShow)
            {
                builder.OpenElement(97, "div");
                builder.OpenComponent<_employee_type_modal>(98);
                builder.AddComponentParameter(99, "OnCancel", EventCallback.Factory.Create(this, Close));
                builder.AddComponentParameter(100, "OnConfirm", EventCallback.Factory.Create(this, Confirm));
                builder.AddComponentParameter(101, "EmployeeType", editEmployeeType);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // HttpContext or its session may be absent, and loggedInUserId is then null rather
            // than empty.
            var session = HttpContextAccessor.HttpContext?.Session;
            loggedInUserId = session?.GetString("Id");

            // The list loads once here; later reloads come from search, clear, save and delete.
            await GetList();
        }
        /// <summary>
        /// The service answers with an array whose first element carries the paging fields plus
        /// this items list.
        /// </summary>
        public class PagedItems : PaginationModel
        {
            public List<TblEmployeeTypeModel>? items { get; set; }
        }
        private PagedItems _items;

        private async Task GetList()
        {
        
            try
            {
               
                // The body serializes as {id, search, pageSize, page, sort: {s, sortdir}}. With
                // the defaults that is id 0, an empty search, 100 rows, page 1 and empty sort
                // fields.
                var request = new
                {
                    id,
                    search,
                    pageSize,
                    page,
                    sort = new
                    {
                        s = sortBy,
                        sortdir = sort
                    }
                };

                // A new client per call carries the bearer key only for this request.
                using var httpClient = new HttpClient();
                var apiEndpoint = apiUrl + "/EmployeeType/EmployeeTypeList";

               
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                using var response = await httpClient.PostAsync(apiEndpoint, content);
                var responseString = await response.Content.ReadAsStringAsync();
                   
                // On a non-success status the method returns before StateHasChanged, leaving
                // _items and the grid as they were.
                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine("API Error: " + responseString);
                    return;
                }

                try
                {
                    var _tmpItems = JsonConvert.DeserializeObject<List<PagedItems>>(responseString);
                    // Only the first element is used. An empty array gives a fresh PagedItems
                    // whose null items show as an empty grid through _gridData.
                    _items = _tmpItems?.Count > 0 ? _tmpItems[0] : new PagedItems();
                    // The selection starts from the rows the service flagged Selected. Where is
                    // deferred, so it re-reads those flags each time it is enumerated.
                    SelectedItems = _items?.items?.Where(p => p.Selected) ?? Enumerable.Empty<TblEmployeeTypeModel>();
                }
                catch (Exception jsonEx)
                {
                    Console.WriteLine("JSON Error: " + jsonEx.Message);
                    Console.WriteLine("Response was: " + responseString);
                }

            
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error loading data: " + ex.Message);
            }

            // Handlers such as SearchInput are async void, so Blazor re-renders before the data
            // arrives; this call is what shows the loaded rows.
            StateHasChanged();
        }
        private IEnumerable<TblEmployeeTypeModel> SelectedItems = Enumerable.Empty<TblEmployeeTypeModel>();
        /// <summary>
        /// Read only from the branch where _items is set; a null items list becomes an empty
        /// queryable.
        /// </summary>
        private IQueryable<TblEmployeeTypeModel> _gridData => _items.items?.AsQueryable() ?? Enumerable.Empty<TblEmployeeTypeModel>().AsQueryable();
        /// <summary>
        /// The service sends up to pageSize (100) rows at once; the grid and its paginator show
        /// them ten to a page.
        /// </summary>
        PaginationState pagination = new PaginationState { ItemsPerPage = 10 };

        /// <summary>
        /// Ids of the rows whose action menu is open; a HashSet keeps each id once.
        /// </summary>
        private HashSet<int> openActionMenus = new();
        private TblEmployeeTypeModel editEmployeeType;

        private void ToggleActionMenu(int id)
        {
            // Add returns false when the id is already present, so a second click removes it and
            // closes the menu.
            if (!openActionMenus.Add(id))
            {
                openActionMenus.Remove(id);
            }
        }


        /// <summary>
        /// Opens the modal with the row's id, title and description, so Continue saves that type.
        /// </summary>
        public async Task EditEmployeeType(int id)
        {
            // The lookup covers only the rows of the last list response. With no match
            // editEmployeeType is null, the same value AddEmployeeTypeModal passes.
            editEmployeeType = _items.items.FirstOrDefault(x => x.Id == id);
            globalVariable.modalTitle = "Edit Employee Type";
            globalVariable.isModalShow = true;
            StateHasChanged();
        }
        /// <summary>
        /// Async void with no await, so it finishes before the event's re-render shows the dialog.
        /// </summary>
        private async void ToggleDeleteAction(int id)
        {
            SelectedItems = Enumerable.Empty<TblEmployeeTypeModel>();
            globalVariable.Id = id;
            // Closes this row's menu before the confirmation appears.
            openActionMenus.Remove(id);
            globalVariable.isConfirmationShow = true;
            globalVariable.confirmationTitle = "Delete Employee Type";
            globalVariable.confirmationMessage = "Are you sure you want to delete this employee? All of the data will be permanently removed. This action cannot be undone.";
        }
        private async void SearchInput(ChangeEventArgs e)
        {
            // A null change value leaves search null, and it is sent that way in the next request.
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
        public async Task AddEmployeeTypeModal()
        {
            globalVariable.modalTitle = "Add new Employee Type";
            // Clears any row left from an earlier edit, so the modal gets null.
            editEmployeeType = null;
            await HandleOnlickHideButton(); // Hides the action button again
            globalVariable.isModalShow = true;
            StateHasChanged();
        }
        public async Task Close()
        {
            globalVariable.isModalShow = false;
            StateHasChanged();
        }

        public async Task Confirm()
        {
            // Runs on the modal's OnConfirm: it hides the modal, reloads, and shows the success
            // banner for 2000 ms before clearing it.
            globalVariable.isModalShow = false;
            await GetList();
            globalVariable.successMessage = "Employee Type successfully Saved";
            StateHasChanged();

            await Task.Delay(2000);
            globalVariable.successMessage = "";
            StateHasChanged();
        }
      


      

        /// <summary>
        /// The confirmation opens without any check that rows are checked. globalVariable.Id is
        /// cleared, so with nothing selected Delete archives no row that an earlier single-row
        /// delete (perhaps cancelled) had targeted.
        /// </summary>
        private async void ToggleDeleteMultipleAction()
        {
          
            await HandleOnlickHideButton();
            globalVariable.Id = 0;
            globalVariable.isConfirmationShow = true;
            globalVariable.confirmationTitle = "Delete Employee Type";
            globalVariable.confirmationMessage = "Are you sure you want to delete all selected employee Type? All of the data will be permanently removed. This action cannot be undone.";
        }


        /// <summary>
        /// Only turns the flag off; it awaits nothing even though it returns a Task.
        /// </summary>
        private async Task HandleOnlickHideButton()
        {
            if (globalVariable.isActionButtonShow)
            {
                globalVariable.isActionButtonShow = false;
            }
        }

        private async Task OkAction()
        {
            globalVariable.isConfirmationLoadingShow = true;
            // The loading flag stays on for a fixed 3000 ms before the dialog closes, and the
            // archive call starts only after that.
            await Task.Delay(3000);

            globalVariable.isConfirmationLoadingShow = false;
            globalVariable.isConfirmationShow = false;
            globalVariable.confirmationTitle = "";
            globalVariable.confirmationMessage = "";

            await Delete();
        }
        /// <summary>
        /// Only hides the dialog. SelectedItems and globalVariable.Id stay as they were; the bulk
        /// delete clears the Id before it asks.
        /// </summary>
        private Task CancelAction()
        {
            globalVariable.isConfirmationShow = false;
            globalVariable.confirmationTitle = "";
            globalVariable.confirmationMessage = "";

            return Task.CompletedTask;
        }
        public async Task Delete()
        {
            object[] request;

            // Selected rows take priority over globalVariable.Id. Single-row delete only works
            // because ToggleDeleteAction empties SelectedItems first. Bulk delete leaves the
            // selection in place and clears the Id. For example, with rows 4 and 9 checked, the request is
            // [{id:4,...},{id:9,...}] whatever Id holds.
            if (SelectedItems.Any())
            {
            
                // Each checked row becomes one {id, loggedInID} entry, so the service receives
                // them all in one POST.
                request = SelectedItems.Select(item => new
                {
                    id = item.Id,
                    loggedInID = loggedInUserId,
                }).ToArray();
            }
            else
            {
               
                // This one-element array has the same shape as the bulk form, so the service reads
                // both the same way.
                request = new[]
                {
                    new
                    {
                        id = globalVariable.Id,
                        loggedInID = loggedInUserId,
                    }
                };
            }

            // The body is built before the try, so only the POST and the steps after it lead to
            // the error banner path.
            using var httpClient = new HttpClient();
            var apiEndpoint = apiUrl + "/EmployeeType/EmployeeTypeArchive";

            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

            try
            {
                using var response = await httpClient.PostAsync(apiEndpoint, content);
                var res = await response.Content.ReadAsStringAsync();

                // A non-success status is only logged: no banner is shown and the list is not
                // reloaded.
                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine("API Error: " + res);
                    return;
                }

                try
                {
                    // On success the grid reloads before the banner shows for 3000 ms.
                    await GetList();
                    globalVariable.successMessage = "Deletion Successful!";
                    StateHasChanged();
                    await Task.Delay(3000);
                    globalVariable.successMessage = "";

                    Console.WriteLine("API Response: " + res);

                }
                catch(Exception ex)
                {
                    Console.WriteLine("JSON Error: " + ex.Message);
                    Console.WriteLine("Response was: " + res);
                }
            }
            catch (Exception ex)
            {
                // The service could not be reached: nothing was archived, and the user is told.
                Console.WriteLine("Error calling API: " + ex.Message);
                // The exception message itself becomes the error banner text for 3000 ms.
                globalVariable.errorMessage = ex.Message;
                StateHasChanged();
                await Task.Delay(3000);
                globalVariable.errorMessage = "";
                StateHasChanged();
            }
        }

        private sealed class InteractiveServerModeAttribute : RenderModeAttribute
        {
            /// <summary>
            /// Applied to the component above, this makes it render in interactive server mode.
            /// </summary>
            public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
        }

    }

}

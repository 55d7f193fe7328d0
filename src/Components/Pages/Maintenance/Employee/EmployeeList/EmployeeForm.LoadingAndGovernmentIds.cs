/*
 * Fills a multi-step employee form from the HR web API. On start it loads each lookup list, then
 * the employee record, then walks the address cascade. Every call builds its own HttpClient with
 * the bearer key from DBConn and stores results in shared fields such as departments, _item and
 * the _formData1 to _formData5 models. GetEmployeeData maps one stored record into those models.
 * Upload handlers copy a file under a dated wwwroot folder, record it through the API, then reload
 * the employee so the form holds the document ids that the delete handlers send back. Messages
 * show for three seconds through globalVariable.
 */
using HRISv2.Manager;
using HRISv2.Models;
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FluentUI.AspNetCore.Components;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Text;

namespace HRISv2.Components.Pages.Maintenance.Employee.EmployeeList
{
    public partial class EmployeeForm
    {
        /// <summary>
        /// Zero changes only the page title in OnInitializedAsync. Any value, zero included, is the
        /// id GetEmployeeData requests and the EmployeeId stamped on every required-document record
        /// the upload handlers save.
        /// </summary>
        [Parameter] public int Id { get; set; }

        /// <summary>
        /// These are expression-bodied, so DBConn is read again on every access. Each request uses
        /// whatever base URL, key and path DBConn holds at that moment.
        /// </summary>
        private string apiUrl => DBConn.HttpString;
        private string ApiKey => DBConn.ApiKeyString;
        private string? hrisPath => DBConn.Pathsx;


        /// <summary>
        /// Each step is awaited in turn, so the requests run one after another rather than in
        /// parallel. A slow or failing lookup delays everything after it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Id 0 means a new employee. Only the title depends on it here; GetEmployeeData still
            // runs and posts 0.
            if (Id == 0)
            {
                globalVariable.pageTitle = "Add Employee";
            }
            else
            {
                globalVariable.pageTitle = "Edit Employee";
            }

            // Each lookup loader catches its own errors. A failed list leaves that field as it
            // was, and loading carries on with the next one.
            await GetDepartment();
            await GetPosition();
            await GetPositionLevel();
            await GetUserType();
            await GetEmployeeType();
            await GetManager();

            await GetSalaryType();
            await GetPayrollType();

            // This must come after the lookups and before the address steps below, because they
            // read the region, province and city values it writes into _formData4.
            await GetEmployeeData();

            await GetRegion();

            if (!string.IsNullOrEmpty(_formData4.Region))
            {
                await OnRegionChangedAsync();
            }

            if (!string.IsNullOrEmpty(_formData4.Province))
            {
                await OnProvinceChangedAsync();
            }

            if (!string.IsNullOrEmpty(_formData4.City))
            {
                await OnCityChangedAsync();
            }

        }

        void OnStepChange(FluentWizardStepChangeEventArgs e)
        {
        }

        async Task OnFinishedAsync()
        {
            await SaveEmployee();
        }

        /// <summary>
        /// Hides the overlay for two seconds, then shows it again; no data is sent here.
        /// </summary>
        private async Task OnValidSubmit()
        {

            _overlayIsVisible = false;
            // Simulate a network delay
            await Task.Delay(2000); // 2000 milliseconds = 2 seconds

            _overlayIsVisible = true;
        }

        /// <summary>
        /// All six lookup loaders follow this pattern. Each GETs its list endpoint, deserializes
        /// the JSON body into the matching field, and on any exception (network error, non-success
        /// status from GetStringAsync, malformed JSON) logs it and leaves the field unchanged. A
        /// body of JSON null sets the field to null.
        /// </summary>
        public async Task GetDepartment()
        {
            string url = apiUrl + "/Department/DepartmentList";

            using HttpClient client = new HttpClient();

            // The DBConn key is sent as a bearer token. Since each loader creates its own client,
            // the header is set again in every method.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                string response = await client.GetStringAsync(url);
                departments = JsonConvert.DeserializeObject<List<DepartmentModel>>(response);
                return;
            }
            catch (Exception ex)
            {
                // Log the exception or handle it as needed
                Console.WriteLine($"Error calling API: {ex.Message}");
            }
        }
        public async Task GetPosition()
        {
            string url = apiUrl + "/Position/PositionList";

            using HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                string response = await client.GetStringAsync(url);
                positions = JsonConvert.DeserializeObject<List<PositionModel>>(response);
                return;
            }
            catch (Exception ex)
            {
                // Log the exception or handle it as needed
                Console.WriteLine($"Error calling API: {ex.Message}");
            }
        }

        public async Task GetPositionLevel()
        {
            string url = apiUrl + "/Position/PositionLevelList";

            using HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                string response = await client.GetStringAsync(url);
                positionsLevel = JsonConvert.DeserializeObject<List<PositionLevelModel>>(response);
                return;
            }
            catch (Exception ex)
            {
                // Log the exception or handle it as needed
                Console.WriteLine($"Error calling API: {ex.Message}");
            }
        }

        public async Task GetUserType()
        {
            string url = apiUrl + "/UserType/UserTypeList";

            using HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                string response = await client.GetStringAsync(url);
                userTypes = JsonConvert.DeserializeObject<List<UserTypeModel>>(response);
                return;
            }
            catch (Exception ex)
            {
                // Log the exception or handle it as needed
                Console.WriteLine($"Error calling API: {ex.Message}");
            }
        }

        public async Task GetEmployeeType()
        {
            string url = apiUrl + "/EmployeeType/eTypeList";

            using HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                string response = await client.GetStringAsync(url);
                employeeTypes = JsonConvert.DeserializeObject<List<EmployeeTypeModel>>(response);
                return;
            }
            catch (Exception ex)
            {
                // Log the exception or handle it as needed
                Console.WriteLine($"Error calling API: {ex.Message}");
            }
        }

        public async Task GetManager()
        {
            string url = apiUrl + "/Employee/GetManager";

            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                string response = await client.GetStringAsync(url);
                managers = JsonConvert.DeserializeObject<List<Manager>>(response);
                return;
            }
            catch (Exception ex)
            {
                // Log the exception or handle it as needed
                Console.WriteLine($"Error calling API: {ex.Message}");
            }

        }

        /// <summary>
        /// Posts {"Id": Id} as JSON and expects a list of users back. Only the first entry is used;
        /// an empty or null list falls back to a fresh TblUsersModel. The request itself sits
        /// outside the try, so a network failure propagates to the caller. Any exception while
        /// mapping stops at the catch and leaves the fields assigned before it in place. Upload
        /// handlers call this again to refresh document ids.
        /// </summary>
        private async Task GetEmployeeData()
        {
            var param = new
            {
                Id = Id
            };

            using HttpClient client = new HttpClient();

            string url = apiUrl + "/Employee/EmployeeFilteredById";


            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            var jsonContent = new StringContent(
                JsonConvert.SerializeObject(param),
                Encoding.UTF8,
                "application/json"
            );

            using (HttpResponseMessage response = await client.PostAsync(url, jsonContent))
            {
                // The body is read before the status check so the text of an error response can be
                // logged too.
                string json = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    // Log the error and handle it gracefully
                    Console.WriteLine($"API Error: {json}");

                    // Returns before _item is touched, so the previous record and form values stay
                    // as they were.
                    return;
                }

                try
                {
                    var employeeData = JsonConvert.DeserializeObject<List<TblUsersModel>>(json);
                    // For example, a response of "[]" gives a blank model, and a two-element list
                    // uses only the first element.
                    _item = employeeData != null && employeeData.Count > 0 ? employeeData[0] : new TblUsersModel();

                    _formData1.EmployeeId = _item.EmployeeId;
                    _formData1.Department = _item.Department;
                    _formData1.Position = _item.Position;
                    // Ids are kept as text in the form, so a level id of 3 becomes "3".
                    _formData1.PositionLevel = _item.PositionLevelId.ToString();
                    _formData1.UserType = _item.UserType;
                    _formData1.EmployeeType = _item.EmployeeType;
                    _formData1.Manager = _item.ManagerId.ToString();
                    // DateTime.Parse follows the current culture. Text it cannot parse, or null,
                    // throws and ends the mapping in the catch, so every later section keeps its
                    // old values.
                    _formData1.DateHired = DateTime.Parse(_item.DateStarted);

                    // Personal Data
                    _formData1.LastName = _item.Lname;
                    _formData1.FirstName = _item.Fname;
                    _formData1.MiddleName = _item.Mname;
                    _formData1.Suffix = _item.Suffix;
                    _formData1.Gender = _item.Gender;
                    // The stored address is split at '@'. "x@host" gives Email "x" and Domain
                    // "@host", and "a@b@c" gives Domain "@b". An address without '@' has no second
                    // part, so the Domain line throws and mapping stops in the catch.
                    _formData1.Email = _item.Email.Split('@')[0];
                    _formData1.Domain = '@' + _item.Email.Split('@')[1];
                    _formData1.ContactNumber = _item.Cno;
                    _formData1.FilePath = _item.FilePath;

                    //Gov ID
                    _formData2.sss = _item.ssS_Number;
                    _formData2.pagibig = _item.pagIbig_MID_Number;
                    _formData2.philhealth = _item.philHealth_Number;
                    _formData2.tin = _item.tax_Identification_Number;

                    //salary
                    _formData3.SalaryType = _item.SalaryType;
                    _formData3.PayrollType = _item.PayrollType;
                    // Rate and days are parsed as whole numbers. Null gives 0 and "22" gives 22,
                    // while "22.5" or other non-integer text throws and ends the mapping.
                    _formData3.Rate = _item.Rate == null ? 0 : int.Parse(_item.Rate);
                    _formData3.DaysInMonth = _item.DaysInMonth == null ? 0 : int.Parse(_item.DaysInMonth);

                    //Address
                    _formData4.Country = _item.Address?.Split(",").ElementAtOrDefault(0)?.Trim();
                    _formData4.Region = _item.Address?.Split(",").ElementAtOrDefault(1)?.Trim();
                    _formData4.Province = _item.Address?.Split(",").ElementAtOrDefault(2)?.Trim();
                    _formData4.City = _item.Address?.Split(",").ElementAtOrDefault(3)?.Trim();
                    _formData4.Barangay = _item.Address?.Split(",").ElementAtOrDefault(4)?.Trim();

                    //Emergency Contact
                    _formData5.ContactName = _item.emergencyContacts?.FirstOrDefault()?.Name;
                    _formData5.Relationship = _item.emergencyContacts?.FirstOrDefault()?.Relationship;
                    _formData5.ContactNumber = _item.emergencyContacts?.FirstOrDefault()?.PhoneNumber;


                    //Other Documents
                    _formData2.otherDocument = new List<OtherDocument>();

                    // Each document with isDeleted false is sorted by its FileType, lowered first
                    // so "SSS" and "sss" both match. For the four government ids a later match
                    // overwrites an earlier one, while "other" entries are all kept in order.
                    // Types not listed are ignored.
                    foreach (Tbl_UsersRequiredDocuments _req in _item.documents)
                    {
                        if (_req.FileType.ToLower() == "sss" && _req.isDeleted == false)
                        {
                            _formData2.sssFilename = _req.FileName;
                            _formData2.sssFilepath = _req.FilePath;
                            // DeleteSSSFile sends this stored id, so the id exists only once a
                            // record has been loaded here.
                            _formData2.sssId = _req.Id;
                        }

                        if (_req.FileType.ToLower() == "pagibig" && _req.isDeleted == false)
                        {
                            _formData2.pagibigFilename = _req.FileName;
                            _formData2.pagibigFilepath = _req.FilePath;
                            _formData2.pagibigId = _req.Id;

                        }

                        if (_req.FileType.ToLower() == "philhealth" && _req.isDeleted == false)
                        {
                            _formData2.philhealthFilename = _req.FileName;
                            _formData2.philhealthFilepath = _req.FilePath;
                            _formData2.philhealthId = _req.Id;
                        }

                        if (_req.FileType.ToLower() == "tin" && _req.isDeleted == false)
                        {
                            _formData2.tinFilename = _req.FileName;
                            _formData2.tinFilepath = _req.FilePath;
                            _formData2.tinId = _req.Id;

                        }

                        if (_req.FileType.ToLower() == "other" && _req.isDeleted == false)
                        {
                            _formData2.otherDocument.Add(new OtherDocument
                            {
                                otherFilename = _req.FileName,
                                otherFilepath = _req.FilePath,
                                otherId = _req.Id

                            });
                        }
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine($"JSON Error: {ex.Message}");
                    Console.WriteLine($"Response was: {json}");
                    return;
                }
            }

        }

        /// <summary>
        /// Profile picture upload. After the uploader finishes, it waits three seconds, then copies
        /// accepted images into a folder for the current day; a month of 3 and a day of 7 become
        /// "03" and "07" in the path.
        /// </summary>
        private async Task OnCompleted(IEnumerable<FluentInputFileEventArgs> files)
        {
            Files = files.ToArray();
            // Progress is read from the uploader component once, before the pause below.
            progressPercent = myFileUploader.ProgressPercent;
            progressTitle = myFileUploader.ProgressTitle;

            await Task.Delay(3000);


            var now = DateTime.Now;
            var uploadPath = Path.Combine("wwwroot", "upload", "employee", "profile", now.Year.ToString(), now.Month.ToString("D2"), now.Day.ToString("D2"));
            // The folder is created against the working directory. The relative CopyTo path below
            // resolves against the same base, so both point at the same folder.
            var absolutePath = Path.Combine(Directory.GetCurrentDirectory(), uploadPath);

            if (!Directory.Exists(absolutePath))
            {
                Directory.CreateDirectory(absolutePath);
            }

            foreach (var file in Files)
            {
                // Files with no LocalFile fall through both branches and are skipped without a
                // message. A rejected image shows its error for three seconds before the loop
                // moves on.
                if (file.LocalFile is not null && !IsAccepted(file, ".png", ".jpeg", ".jpg", ".webp"))
                {
                    globalVariable.errorMessage = "Profile Picture Upload Failed! Please upload a png, jpeg or webp image.";
                    // StateHasChanged runs before the pause so the error appears while the loop
                    // waits.
                    StateHasChanged();
                    await Task.Delay(3000);
                    globalVariable.errorMessage = "";
                }
                else if (file.LocalFile is not null)
                {
                    // Only the file-name part is kept and spaces become underscores, then a date
                    // prefix and ten random characters are added. "my photo.png" becomes
                    // "<yyyy_MM_dd>_<10 chars>_my_photo.png", which keeps same-named uploads
                    // apart.
                    var sanitizedFilename = Path.GetFileName(file.Name).Replace(" ", "_");
                    var filename = DateTime.Now.ToString("yyyy_MM_dd") + "_" + RandomStringGenerator.Generate(10) + "_" + sanitizedFilename;
                    var relativePath = Path.Combine(uploadPath, filename);
                    // The path is stored without the leading "wwwroot" so it starts at the upload
                    // folder under the static web root. With several accepted files, the last one
                    // copied wins.
                    _formData1.FilePath = (uploadPath + "/" + filename).Replace("wwwroot", "");
                    file.LocalFile.CopyTo(relativePath);
                }
            }

            // The uploading flag is cleared only after every file has been handled.
            _formUploading = false;
            StateHasChanged();
        }

        //------------------------- SSS -------------------------//
        private async Task OnCompletedAsyncSSS(IEnumerable<FluentInputFileEventArgs> files)
        {
            // SSS document upload. Each file is checked, copied under a dated sss folder, then
            // recorded with SaveRequiredDocuments as a one-element array of {EmployeeId, FileType,
            // FileName, FilePath, isDeleted}. After a successful save the employee is reloaded,
            // which refreshes sssId for DeleteSSSFile. The Pagibig and Philhealth handlers below
            // follow the same steps with their own folder, type string and fields.
            sssFiles = files.ToArray();

            var now = DateTime.Now;
            // Documents go under required_document/<type>/year/month/day, apart from profile
            // pictures.
            var uploadPath = Path.Combine("wwwroot", "upload", "employee", "required_document", "sss", now.Year.ToString(), now.Month.ToString("D2"), now.Day.ToString("D2"));
            var absolutePath = Path.Combine(Directory.GetCurrentDirectory(), uploadPath);

            if (!Directory.Exists(absolutePath))
            {
                Directory.CreateDirectory(absolutePath);
            }
            var sanitizedFilename = "";
            var relativePath = "";
            foreach (var file in sssFiles)
            {
                Console.WriteLine("Error: " + file.ErrorMessage);
                // A file fails when the uploader reported an error or IsAccepted rejects it as not
                // a pdf. The uploader's own message is shown if there is one; otherwise the pdf
                // hint is shown.
                if (!string.IsNullOrEmpty(file.ErrorMessage) || !IsAccepted(file, ".pdf"))
                {
                    globalVariable.errorMessage = "SSS File Upload Failed! " + (string.IsNullOrEmpty(file.ErrorMessage) ? "Please upload file in pdf format." : file.ErrorMessage);
                    await Task.Delay(3000);
                    globalVariable.errorMessage = "";
                }
                else
                {
                    if (file.LocalFile is not null)
                    {
                        sanitizedFilename = Path.GetFileName(file.Name).Replace(" ", "_");
                        var filename = DateTime.Now.ToString("yyyy_MM_dd") + "_" + RandomStringGenerator.Generate(10) + "_" + sanitizedFilename;
                        relativePath = Path.Combine(uploadPath, filename);
                        // The form fields are set before the copy and the save, so they show the
                        // new file at once and are cleared again if the server rejects it.
                        _formData2.sssFilename = filename;
                        _formData2.sssFilepath = relativePath.Replace("wwwroot", "");



                        // The copy exists on disk before the API call; only the non-success branch
                        // below removes it.
                        file.LocalFile.CopyTo(relativePath);


                        var param = new[]
                        {
                            new
                            {
                                // EmployeeId comes from the page parameter, so in add mode (Id 0)
                                // the record is saved against 0.
                                EmployeeId = Id,
                                FileType = "sss",
                                FileName = filename,
                                FilePath = relativePath.Replace("wwwroot", ""),
                                isDeleted = false
                            }
                        };


                        using HttpClient client = new HttpClient();

                        string url = apiUrl + "/Employee/SaveRequiredDocuments";

                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

                        var jsonContent = new StringContent(
                            JsonConvert.SerializeObject(param),
                            Encoding.UTF8,
                            "application/json"
                        );

                        using (HttpResponseMessage response = await client.PostAsync(url, jsonContent))
                        {
                            string json = await response.Content.ReadAsStringAsync();

                            if (!response.IsSuccessStatusCode)
                            {
                                // The server kept no record: the copy goes, no file shows and the user is told.
                                Console.WriteLine($"API Error: {json}");
                                File.Delete(relativePath);
                                _formData2.sssFilename = "";
                                _formData2.sssFilepath = "";
                                globalVariable.errorMessage = "SSS File Upload Failed! " + json;
                                StateHasChanged();
                                await Task.Delay(3000);
                                globalVariable.errorMessage = "";
                                // continue moves on to the next file, so one rejected record does
                                // not stop the rest of the batch.
                                continue;
                            }

                            try
                            {
                                // The message is set before the reload so it is already in place
                                // when StateHasChanged renders after GetEmployeeData returns.
                                globalVariable.successMessage = "SSS File Upload Successful!";
                                // The reload picks up the new record's id from the server. If the
                                // reload's request throws, the catch below logs it and the success
                                // message stays set.
                                await GetEmployeeData();

                                StateHasChanged();
                                await Task.Delay(3000);
                                globalVariable.successMessage = "";

                                Console.WriteLine($"API Response: {json}");

                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"JSON Error: {ex.Message}");
                                Console.WriteLine($"Response was: {json}");
                                continue;
                            }
                        }


                    }
                }
            }

            // After all files are handled, it waits three seconds before zeroing ProgressPercent
            // and rendering again.
            await Task.Delay(3000);
            ProgressPercent = 0;

            StateHasChanged();
        }

        /// <summary>
        /// Clears the SSS name and path first, then asks the API to delete the record with sssId.
        /// On a non-success status it logs and returns, so the fields stay cleared and sssId keeps
        /// its value. It neither removes the copied file from disk nor reloads the employee.
        /// </summary>
        private async Task DeleteSSSFile()
        {
            _formData2.sssFilename = "";
            _formData2.sssFilepath = "";
            var param = new
            {
                Id = _formData2.sssId
            };


            using HttpClient client = new HttpClient();

            string url = apiUrl + "/Employee/DeleteRequiredDocuments";

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            var jsonContent = new StringContent(
                JsonConvert.SerializeObject(param),
                Encoding.UTF8,
                "application/json"
            );

            using (HttpResponseMessage response = await client.PostAsync(url, jsonContent))
            {
                string json = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    // Log the error and handle it gracefully
                    Console.WriteLine($"API Error: {json}");

                    return;
                }

                try
                {
                    // A success status is the only thing checked; the response body is just
                    // logged.
                    globalVariable.successMessage = "SSS File Deleted Successful!";

                    StateHasChanged();
                    await Task.Delay(3000);
                    globalVariable.successMessage = "";

                    Console.WriteLine($"API Response: {json}");

                }
                catch (Exception ex)
                {
                    Console.WriteLine($"JSON Error: {ex.Message}");
                    Console.WriteLine($"Response was: {json}");
                }
            }

            // Reached on success and after the catch, but not after the early return on a
            // non-success status.
            StateHasChanged();
        }

        //------------------------- SSS -------------------------//

        //------------------------- Pagibig -------------------------//
        private async Task OnCompletedAsyncPagibig(IEnumerable<FluentInputFileEventArgs> files)
        {
            // Same flow as the SSS handler, with FileType "pagibig" and the "pagbig" folder.
            // GetEmployeeData matches on the record's type string, not the folder name.
            pagibigFiles = files.ToArray();

            var now = DateTime.Now;
            var uploadPath = Path.Combine("wwwroot", "upload", "employee", "required_document", "pagbig", now.Year.ToString(), now.Month.ToString("D2"), now.Day.ToString("D2"));
            var absolutePath = Path.Combine(Directory.GetCurrentDirectory(), uploadPath);

            if (!Directory.Exists(absolutePath))
            {
                Directory.CreateDirectory(absolutePath);
            }

            foreach (var file in pagibigFiles)
            {
                // Unlike the SSS handler, this one does not write the uploader's error text to the
                // console before the check.
                if (!string.IsNullOrEmpty(file.ErrorMessage) || !IsAccepted(file, ".pdf"))
                {
                    globalVariable.errorMessage = "Pagibig File Upload Failed! " + (string.IsNullOrEmpty(file.ErrorMessage) ? "Please upload file in pdf format." : file.ErrorMessage);
                    await Task.Delay(3000);
                    globalVariable.errorMessage = "";
                }
                else
                {
                    if (file.LocalFile is not null)
                    {
                        var sanitizedFilename = Path.GetFileName(file.Name).Replace(" ", "_");
                        var filename = DateTime.Now.ToString("yyyy_MM_dd") + "_" + RandomStringGenerator.Generate(10) + "_" + sanitizedFilename;
                        var relativePath = Path.Combine(uploadPath, filename);
                        _formData2.pagibigFilename = filename;
                        _formData2.pagibigFilepath = relativePath.Replace("wwwroot", "");

                        file.LocalFile.CopyTo(relativePath);


                        var param = new[]
                        {
                            new
                            {
                                EmployeeId = Id,
                                FileType = "pagibig",
                                FileName = filename,
                                FilePath = relativePath.Replace("wwwroot", ""),
                                isDeleted = false

                            }
                        };

                        using HttpClient client = new HttpClient();

                        string url = apiUrl + "/Employee/SaveRequiredDocuments";

                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

                        var jsonContent = new StringContent(
                            JsonConvert.SerializeObject(param),
                            Encoding.UTF8,
                            "application/json"
                        );

                        using (HttpResponseMessage response = await client.PostAsync(url, jsonContent))
                        {
                            string json = await response.Content.ReadAsStringAsync();

                            if (!response.IsSuccessStatusCode)
                            {
                                // The server kept no record: the copy goes, no file shows and the user is told.
                                Console.WriteLine($"API Error: {json}");
                                File.Delete(relativePath);
                                _formData2.pagibigFilename = "";
                                _formData2.pagibigFilepath = "";
                                globalVariable.errorMessage = "Pagibig File Upload Failed! " + json;
                                StateHasChanged();
                                await Task.Delay(3000);
                                globalVariable.errorMessage = "";
                                continue;
                            }

                            try
                            {
                                globalVariable.successMessage = "Pagibig File Upload Successful!";
                                // The reload refreshes pagibigId so a later DeletePagibigFile
                                // sends the new record's id.
                                await GetEmployeeData();
                                StateHasChanged();
                                await Task.Delay(3000);
                                globalVariable.successMessage = "";

                                Console.WriteLine($"API Response: {json}");

                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"JSON Error: {ex.Message}");
                                Console.WriteLine($"Response was: {json}");
                                continue;
                            }
                        }
                    }
                }
            }

            await Task.Delay(3000);
            // Resets the Pagibig progress value, not ProgressPercent.
            ProgressPagibigPercent = 0;
            StateHasChanged();

        }

        /// <summary>
        /// Same steps as DeleteSSSFile, sending pagibigId.
        /// </summary>
        private async Task DeletePagibigFile()
        {
            _formData2.pagibigFilename = "";
            _formData2.pagibigFilepath = "";

            var param = new
            {
                Id = _formData2.pagibigId
            };

            using HttpClient client = new HttpClient();

            string url = apiUrl + "/Employee/DeleteRequiredDocuments";

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            var jsonContent = new StringContent(
                JsonConvert.SerializeObject(param),
                Encoding.UTF8,
                "application/json"
            );

            using (HttpResponseMessage response = await client.PostAsync(url, jsonContent))
            {
                string json = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    // Log the error and handle it gracefully
                    Console.WriteLine($"API Error: {json}");

                    return;
                }

                try
                {
                    globalVariable.successMessage = "Pagibig File Deleted Successful!";

                    StateHasChanged();
                    await Task.Delay(3000);
                    globalVariable.successMessage = "";

                    Console.WriteLine($"API Response: {json}");

                }
                catch (Exception ex)
                {
                    Console.WriteLine($"JSON Error: {ex.Message}");
                    Console.WriteLine($"Response was: {json}");
                }
            }

            StateHasChanged();
        }
        //------------------------- Pagibig -------------------------//

        //------------------------- Philhealth -------------------------//
        private async Task OnCompletedAsyncPhilhealth(IEnumerable<FluentInputFileEventArgs> files)
        {
            // Same flow as the SSS handler, with FileType "philhealth" and a philhealth folder.
            philhealthFiles = files.ToArray();

            var now = DateTime.Now;
            var uploadPath = Path.Combine("wwwroot", "upload", "employee", "required_document", "philhealth", now.Year.ToString(), now.Month.ToString("D2"), now.Day.ToString("D2"));
            var absolutePath = Path.Combine(Directory.GetCurrentDirectory(), uploadPath);

            if (!Directory.Exists(absolutePath))
            {
                Directory.CreateDirectory(absolutePath);
            }

            foreach (var file in philhealthFiles)
            {
                if (!string.IsNullOrEmpty(file.ErrorMessage) || !IsAccepted(file, ".pdf"))
                {
                    globalVariable.errorMessage = "Philhealth File Upload Failed! " + (string.IsNullOrEmpty(file.ErrorMessage) ? "Please upload file in pdf format." : file.ErrorMessage);
                    await Task.Delay(3000);
                    globalVariable.errorMessage = "";
                }
                else
                {
                    if (file.LocalFile is not null)
                    {

                        var sanitizedFilename = Path.GetFileName(file.Name).Replace(" ", "_");
                        var filename = DateTime.Now.ToString("yyyy_MM_dd") + "_" + RandomStringGenerator.Generate(10) + "_" + sanitizedFilename;
                        var relativePath = Path.Combine(uploadPath, filename);
                        _formData2.philhealthFilename = filename;
                        _formData2.philhealthFilepath = relativePath.Replace("wwwroot", "");

                        file.LocalFile.CopyTo(relativePath);


                        var param = new[]
                        {
                            new
                            {
                                EmployeeId = Id,
                                FileType = "philhealth",
                                FileName = filename,
                                FilePath = relativePath.Replace("wwwroot", ""),
                                isDeleted = false
                            }
                        };

                        using HttpClient client = new HttpClient();

                        string url = apiUrl + "/Employee/SaveRequiredDocuments";

                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

                        var jsonContent = new StringContent(
                            JsonConvert.SerializeObject(param),
                            Encoding.UTF8,
                            "application/json"
                        );

                        using (HttpResponseMessage response = await client.PostAsync(url, jsonContent))
                        {
                            string json = await response.Content.ReadAsStringAsync();

                            if (!response.IsSuccessStatusCode)
                            {
                                // The server kept no record: the copy goes, no file shows and the user is told.
                                Console.WriteLine($"API Error: {json}");
                                File.Delete(relativePath);
                                _formData2.philhealthFilename = "";
                                _formData2.philhealthFilepath = "";
                                globalVariable.errorMessage = "Philhealth File Upload Failed! " + json;
                                StateHasChanged();
                                await Task.Delay(3000);
                                globalVariable.errorMessage = "";
                                continue;
                            }

                            try
                            {
                                globalVariable.successMessage = "Philhealth File Upload Successful!";
                                // The reload refreshes philhealthId for a later
                                // DeletePhilhealthFile.
                                await GetEmployeeData();
                                StateHasChanged();
                                await Task.Delay(3000);
                                globalVariable.successMessage = "";

                                Console.WriteLine($"API Response: {json}");

                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"JSON Error: {ex.Message}");
                                Console.WriteLine($"Response was: {json}");
                                continue;
                            }
                        }
                    }
                }
            }

            await Task.Delay(3000);
            ProgressPhilhealthPercent = 0;
            // Resets only the Philhealth progress value.
            StateHasChanged();

        }

        /// <summary>
        /// Same steps as DeleteSSSFile, sending philhealthId.
        /// </summary>
        private async Task DeletePhilhealthFile()
        {
            _formData2.philhealthFilename = "";
            _formData2.philhealthFilepath = "";

            var param = new
            {
                Id = _formData2.philhealthId
            };

            using HttpClient client = new HttpClient();

            string url = apiUrl + "/Employee/DeleteRequiredDocuments";

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            var jsonContent = new StringContent(
                JsonConvert.SerializeObject(param),
                Encoding.UTF8,
                "application/json"
            );

            using (HttpResponseMessage response = await client.PostAsync(url, jsonContent))
            {
                string json = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    // Log the error and handle it gracefully
                    Console.WriteLine($"API Error: {json}");

                    return;
                }

                try
                {
                    globalVariable.successMessage = "Philhealth File Deleted Successful!";

                    StateHasChanged();
                    await Task.Delay(3000);
                    globalVariable.successMessage = "";

                    Console.WriteLine($"API Response: {json}");

                }
                catch (Exception ex)
                {
                    Console.WriteLine($"JSON Error: {ex.Message}");
                    Console.WriteLine($"Response was: {json}");
                }
            }

            StateHasChanged();
        }
        //------------------------- Philhealth -------------------------//

    }
}

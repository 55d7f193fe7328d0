/*
 * Drives the employee form's document uploads, cascading address pickers, lookup lists and final
 * save, each through its own HttpClient call to apiUrl with ApiKey as bearer token. An upload
 * handler copies each accepted PDF into a dated folder under wwwroot and records it with
 * Employee/SaveRequiredDocuments. It deletes the copy if the API refuses and reloads the employee
 * data if the API accepts. Choosing a region, province or city looks up that name's id and fetches
 * the next level's list. SaveEmployee turns the five section models into one body for
 * Employee/Save, and results reach the user through globalVariable's errorMessage and
 * successMessage.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.FluentUI.AspNetCore.Components;
using Microsoft.FluentUI.AspNetCore.Components.Extensions;
using Microsoft.FluentUI.AspNetCore.Components.Icons.Regular;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Net.Http.Headers;
using HRISv2.Models.Common;
using System.Security.Cryptography;
using System.IO;
using System;
using Newtonsoft.Json.Linq;
using System.ComponentModel.Design;
using QRCoder;

namespace HRISv2.Components.Pages.Maintenance.Employee.EmployeeList
{
    public partial class EmployeeForm : ComponentBase
    {
        [Inject] private IDialogService DialogService { get; set; } = default!;
        /// <summary>
        /// Handlers set errorMessage or successMessage, wait three seconds, then empty it again.
        /// </summary>
        [Inject] private GlobalVariable globalVariable { get; set; } = default!;
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private NavigationManager navigationManager { get; set; } = default!;

        bool IsTop = true;
        bool _overlayIsVisible = true;

        /// <summary>
        /// One model per form section; SaveEmployee reads all five, and the upload and delete
        /// handlers also write FormData2's TIN file fields and other-document list.
        /// </summary>
        FormData1 _formData1 = new FormData1();
        FormData2 _formData2 = new FormData2();
        FormData3 _formData3 = new FormData3();
        FormData4 _formData4 = new FormData4();
        FormData5 _formData5 = new FormData5();
        /// <summary>
        /// OnCompletedAsyncTin and OnCompletedAsyncOther replace tinFiles and otherFiles with each
        /// finished batch before walking it.
        /// </summary>
        private FluentInputFileEventArgs[] Files = Array.Empty<FluentInputFileEventArgs>();
        private FluentInputFileEventArgs[] sssFiles = Array.Empty<FluentInputFileEventArgs>();
        private FluentInputFileEventArgs[] pagibigFiles = Array.Empty<FluentInputFileEventArgs>();
        private FluentInputFileEventArgs[] philhealthFiles = Array.Empty<FluentInputFileEventArgs>();
        private FluentInputFileEventArgs[] tinFiles = Array.Empty<FluentInputFileEventArgs>();
        private FluentInputFileEventArgs[] otherFiles = Array.Empty<FluentInputFileEventArgs>();

        /// <summary>
        /// Called with the TIN uploader's finished batch. Files are handled strictly one after
        /// another: each is checked, copied under a fresh name into today's folder, then recorded
        /// with the API, and every banner's three-second wait holds up the next file. A batch of
        /// three rejected files therefore takes nine seconds, plus the closing three-second pause.
        /// </summary>
        private async Task OnCompletedAsyncTin(IEnumerable<FluentInputFileEventArgs> files)
        {
            tinFiles = files.ToArray();

            // One timestamp sets the folder, so every file in the batch lands in the same
            // year/month/day directory, with month and day zero-padded (month 3 becomes "03").
            DateTime now = DateTime.Now;

            // base, połczone ścieżki katalogów -  upload directory
            var uploadPath = Path.Combine("wwwroot",
                                          "upload",
                                          "employee",
                                          "required_document",
                                          "tin",
                                          now.Year.ToString(),
                                          now.Month.ToString("D2"),
                                          now.Day.ToString("D2"));

            // uploadPath stays relative to the working directory: CopyTo resolves it the same way,
            // and the record's Filepath is this path with wwwroot removed.
            var directoryPath = Path.Combine(Directory.GetCurrentDirectory(), uploadPath);

            // CreateDirectory builds any missing level of the upload-to-day chain in one call.
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }


            foreach (var file in tinFiles)
            {
                // The uploader's own error wins over the format message; the extension test
                // ignores case, so scan.PDF passes and scan.docx is turned away with the PDF
                // message.
                if (!string.IsNullOrEmpty(file.ErrorMessage) || !IsAccepted(file, ".pdf"))
                {
                    globalVariable.errorMessage = "TIN File Upload Failed! " + (string.IsNullOrEmpty(file.ErrorMessage) ? "Please upload file in pdf format." : file.ErrorMessage);
                    await Task.Delay(3000);
                    globalVariable.errorMessage = "";
                    continue;
                }
                // A file with no local copy is passed over without any banner.
                if (file.LocalFile != null)
                {
                    // Path.GetFileName keeps only the last name segment and spaces become
                    // underscores, so "my tin.pdf" becomes "my_tin.pdf".
                    var filename = Path.GetFileName(file.Name).Replace(" ", "_");
                    // The name takes the shape date_XXXXXXXXXX_my_tin.pdf, with ten random letters
                    // or digits, so two uploads of the same name don't collide.
                    var newname = DateTime.Now.ToString("yyyy_MM_dd") + "_" + RandomStringGenerator.Generate(10) + "_" + filename;
                    var path = Path.Combine(uploadPath, newname);

                    // The form gets the new name and path before the API answers; the failure
                    // branch blanks both again.
                    _formData2.tinFilename = newname;
                    // Removing wwwroot turns the relative disk path into the path under the web
                    // root that the record stores.
                    _formData2.tinFilepath = path.Replace("wwwroot", "");

                    // FileInfo.CopyTo refuses to overwrite an existing file, which the random part
                    // of the name makes unlikely.
                    file.LocalFile.CopyTo(path);


                    // The endpoint takes an array of document records; a new one is sent with
                    // Remarks false, tied to the employee by Id.
                    var formData =new[] { new { Id = Id, RequiredDocType = "tin", Filename = newname, Filepath = path.Replace("wwwroot", ""), Remarks = false } };

                    using HttpClient client = new HttpClient();
                    var url = apiUrl + "/Employee/SaveRequiredDocuments";
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
                    
                    var content = new StringContent(JsonConvert.SerializeObject(formData), System.Text.Encoding.UTF8, "application/json");

                    using (HttpResponseMessage response = await client.PostAsync(url, content))
                    {
                        string res = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            // The server kept no record: the copy goes, no file shows and the user is told.
                            Console.WriteLine($"API Error: {res}");
                            File.Delete(path);
                            _formData2.tinFilename = "";
                            _formData2.tinFilepath = "";
                            globalVariable.errorMessage = "TIN File Upload Failed! " + res;
                            // Renders the error at once, since the loop then waits three seconds
                            // before the next file.
                            StateHasChanged();
                            await Task.Delay(3000);
                            globalVariable.errorMessage = "";
                            continue;
                        }
                        else
                        {
                            try
                            {
                                // The banner is set before the reload, so it shows along with the
                                // refreshed data.
                                globalVariable.successMessage = "TIN File Upload Successful!";
                                await GetEmployeeData();
                                StateHasChanged();
                                await Task.Delay(3000);
                                globalVariable.successMessage = "";

                                Console.WriteLine($"API Response: {res}");
                            }
                            catch (Exception ex)
                            {
                                // Anything thrown by the reload is caught here and logged with the
                                // raw response; the copied file and its record both stay.
                                Console.WriteLine("JSON Error: " + ex.Message);
                                Console.WriteLine("Response was: " + res);
                            }
                        }
                    }
                }
            }

            // After the batch, the TIN progress value drops back to zero three seconds later.
            await Task.Delay(3000);
            ProgressTinPercent = 0;
            StateHasChanged();
        }
        /// <summary>
        /// Blanks the form's TIN file fields first, so they stay blank whatever the API answers,
        /// then asks Employee/DeleteRequiredDocuments to drop the record by tinId. A refusal is
        /// only logged, and no file is removed from disk here.
        /// </summary>
        private async Task DeleteTinFile()
        {                        
            _formData2.tinFilename = "";
            _formData2.tinFilepath = "";

            // A null tinId goes out as DocumentId: null.
            var formData = new { DocumentId = _formData2.tinId };

            using HttpClient client = new HttpClient();
            var url = apiUrl + "/Employee/DeleteRequiredDocuments";
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
            var content = new StringContent(JsonConvert.SerializeObject(formData), System.Text.Encoding.UTF8, "application/json");

            // Call your API
            using (HttpResponseMessage response = await client.PostAsync(url, content))
            {
                string res = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine("API Error: " + res);
                    return;
                }
                else
                {
                    try
                    {
                        globalVariable.successMessage = "TIN File Deleted Successful!";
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

            StateHasChanged();
        }

        /// <summary>
        /// Same flow as the TIN handler with RequiredDocType "other", except that no single form
        /// field takes the new name or path.
        /// </summary>
        private async Task OnCompletedAsyncOther(IEnumerable<FluentInputFileEventArgs> files)
        {
            otherFiles = files.ToArray();

            DateTime now = DateTime.Now;

            // base, połczone ścieżki katalogów -  upload directory
            var uploadPath = Path.Combine("wwwroot",
                                          "upload",
                                          "employee",
                                          "required_document",
                                          "other",
                                          now.Year.ToString(),
                                          now.Month.ToString("D2"),
                                          now.Day.ToString("D2"));

            var directoryPath = Path.Combine(Directory.GetCurrentDirectory(), uploadPath);

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }


            foreach (var file in otherFiles)
            {
                if (!string.IsNullOrEmpty(file.ErrorMessage) || !IsAccepted(file, ".pdf"))
                {
                    globalVariable.errorMessage = "Other File Upload Failed! " + (string.IsNullOrEmpty(file.ErrorMessage) ? "Please upload file in pdf format." : file.ErrorMessage);
                    await Task.Delay(3000);
                    globalVariable.errorMessage = "";
                    continue;
                }
                if (file.LocalFile != null)
                {
                    var filename = Path.GetFileName(file.Name).Replace(" ", "_");
                    var newname = DateTime.Now.ToString("yyyy_MM_dd") + "_" + RandomStringGenerator.Generate(10) + "_" + filename;
                    var path = Path.Combine(uploadPath, newname);

                    // The copy is made before the API call, so a refused save deletes it again
                    // below.
                    file.LocalFile.CopyTo(path);

                    // Makes sure the list exists for later reads and removals even when the
                    // employee had no other documents.
                    if (_formData2.otherDocument == null)
                    {
                        _formData2.otherDocument = new List<OtherDocument>();
                    }

                    using HttpClient client = new HttpClient();
                    var url = apiUrl + "/Employee/SaveRequiredDocuments";
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

                    // Same record shape as TIN uploads, typed "other".
                    var formData = new[] { new { Id = Id, RequiredDocType = "other", Filename = newname, Filepath = path.Replace("wwwroot", ""), Remarks = false } };

                    var content = new StringContent(JsonConvert.SerializeObject(formData), System.Text.Encoding.UTF8, "application/json");

                    using (HttpResponseMessage response = await client.PostAsync(url, content))
                    {
                        string res = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            // The server kept no record: the copy goes, no file shows and the user is told.
                            Console.WriteLine($"API Error: {res}");
                            File.Delete(path);
                            globalVariable.errorMessage = "Other File Upload Failed! " + res;
                            StateHasChanged();
                            await Task.Delay(3000);
                            globalVariable.errorMessage = "";
                            continue;
                        }
                        else
                        {
                            try
                            {
                                globalVariable.successMessage = "Other File Upload Successful!";
                                await GetEmployeeData();
                                StateHasChanged();
                                await Task.Delay(3000);
                                globalVariable.successMessage = "";

                                Console.WriteLine($"API Response: {res}");
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("JSON Error: " + ex.Message);
                                Console.WriteLine("Response was: " + res);
                            }
                        }
                    }
                }
            }

            await Task.Delay(3000);
            // After the batch, the other-document progress value drops back to zero three seconds
            // later.
            ProgressOtherPercent = 0;
            StateHasChanged();
        }
        /// <summary>
        /// Acts only on an entry still in otherDocument; List.Contains compares by reference here,
        /// since OtherDocument doesn't override Equals, so doc must be the very instance from the
        /// list. The file on disk and the list entry go first and the API call comes last, so a
        /// refused call leaves both gone locally while the record stays.
        /// </summary>
        private async Task DeleteOtherFile(OtherDocument doc)
        {
            if (_formData2.otherDocument != null && _formData2.otherDocument.Contains(doc))
            {
                //remove to the directory
                string filePath = Path.Combine("wwwroot", (doc.otherFilepath ?? "").TrimStart('/'));
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                _formData2.otherDocument.Remove(doc);

                // otherId is the key the API deletes by.
                var formData = new { DocumentId = doc.otherId };

                using HttpClient client = new HttpClient();
                var url = apiUrl + "/Employee/DeleteRequiredDocuments";
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
                var content = new StringContent(JsonConvert.SerializeObject(formData), System.Text.Encoding.UTF8, "application/json");

                // Call your API
                using (HttpResponseMessage response = await client.PostAsync(url, content))
                {
                    string res = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        Console.WriteLine("API Error: " + res);
                        return;
                    }
                    else
                    {
                        try
                        {
                            globalVariable.successMessage = "Other File Deleted Successful!";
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
            }
            StateHasChanged();
        }

        /// <summary>
        /// Replaces salaryTypes with the API's list. GetStringAsync throws on a non-success status,
        /// so HTTP failures and bad JSON alike land in the catch, are logged, and leave the
        /// previous list in place.
        /// </summary>
        public async Task GetSalaryType()
        {
            var url = apiUrl + "/SalaryType/SalaryTypeList";

            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                var res = await client.GetStringAsync(url);

                salaryTypes = JsonConvert.DeserializeObject<List<SalaryTypeModel>>(res);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error calling API: " + ex.Message);
            }
        }
        /// <summary>
        /// Same pattern as GetSalaryType, filling payrollTypes.
        /// </summary>
        public async Task GetPayrollType()
        {
            var url = apiUrl + "/PayrollType/PayrollTypeList";

            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                var res = await client.GetStringAsync(url);

                payrollTypes = JsonConvert.DeserializeObject<List<PayrollTypeModel>>(res);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error calling API: " + ex.Message);
            }
        }
        #region REGION
        /// <summary>
        /// Same pattern, filling regions, the list OnRegionChangedAsync searches by name.
        /// </summary>
        public async Task GetRegion()
        {
            var url = apiUrl + "/Address/GetRegionList";

            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);

            try
            {
                var res = await client.GetStringAsync(url);

                regions = JsonConvert.DeserializeObject<List<RegionModel>>(res);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error calling API: " + ex.Message);
            }
        }
        public partial class RegionModel
        {
            /// <summary>
            /// Display name compared with _formData4.Region; region_Id is declared with the other
            /// address models.
            /// </summary>
            public string region { get; set; }
        }
        #endregion
        #region PROVINCE
        /// <summary>
        /// Written by OnRegionChangedAsync right before GetProvince reads it; it goes out empty if
        /// GetProvince runs first.
        /// </summary>
        private string regionIdProvinceParam = "";
        /// <summary>
        /// Posts regionId to Address/GetProvinceList and replaces province. Unlike the GET lookups,
        /// a non-success status is checked directly, and any failure leaves the old list.
        /// </summary>
        public async Task GetProvince()
        {
            var apiParam = new { regionId = regionIdProvinceParam };

            using HttpClient client = new HttpClient();
            var url = apiUrl + "/Address/GetProvinceList";
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
            var content = new StringContent(JsonConvert.SerializeObject(apiParam), System.Text.Encoding.UTF8, "application/json");
            // Call your API
            using (HttpResponseMessage response = await client.PostAsync(url, content))
            {
                string res = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine("API Error: " + res);
                }
                else
                {
                    try
                    {
                        province = JsonConvert.DeserializeObject<List<ProvinceModel>>(res);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("JSON Error: " + ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Maps the chosen region name to its id and loads that region's provinces. The name must
        /// be present in regions; with no match FirstOrDefault gives null and the next line throws
        /// NullReferenceException.
        /// </summary>
        private async Task OnRegionChangedAsync()
        {
            var regionValue = regions.FirstOrDefault(r => r.region == _formData4.Region);
            regionIdProvinceParam = regionValue.region_Id;
            await GetProvince();
        }
        #endregion
        #region CITY
        /// <summary>
        /// Set by OnProvinceChangedAsync before GetCity reads it.
        /// </summary>
        private string provinceIdCityParam = "";
        /// <summary>
        /// Posts provinceId to Address/GetCityList and fills city, handled the same way as
        /// GetProvince.
        /// </summary>
        public async Task GetCity()
        {
            var apiParam = new { provinceId = provinceIdCityParam };

            using HttpClient client = new HttpClient();
            var url = apiUrl + "/Address/GetCityList";
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
            var content = new StringContent(JsonConvert.SerializeObject(apiParam), System.Text.Encoding.UTF8, "application/json");
            // Call your API
            using (HttpResponseMessage response = await client.PostAsync(url, content))
            {
                string res = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine("API Error: " + res);
                }
                else
                {
                    try
                    {
                        city = JsonConvert.DeserializeObject<List<CityModel>>(res);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("JSON Error: " + ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Province name to id, then the cities; the same no-match rule as OnRegionChangedAsync
        /// applies to province.
        /// </summary>
        private async Task OnProvinceChangedAsync()
        {
            var provinceValue = province.FirstOrDefault(r => r.province == _formData4.Province);
            provinceIdCityParam = provinceValue.province_Id;
            await GetCity();
        }
        #endregion
        #region BARANGAY
        /// <summary>
        /// Set by OnCityChangedAsync before GetBarangay reads it.
        /// </summary>
        private string cityIdBarangayParam = "";
        /// <summary>
        /// Posts cityId to Address/GetBarangayList and fills barangay, handled the same way as
        /// GetProvince.
        /// </summary>
        public async Task GetBarangay()
        {
            var apiParam = new { cityId = cityIdBarangayParam };

            using HttpClient client = new HttpClient();
            var url = apiUrl + "/Address/GetBarangayList";
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
            var content = new StringContent(JsonConvert.SerializeObject(apiParam), System.Text.Encoding.UTF8, "application/json");
            // Call your API
            using (HttpResponseMessage response = await client.PostAsync(url, content))
            {
                string res = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine("API Error: " + res);
                }
                else
                {
                    try
                    {
                        barangay = JsonConvert.DeserializeObject<List<BarangayModel>>(res);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("JSON Error: " + ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// City name to id, then barangays; a name missing from city throws on the next line.
        /// </summary>
        private async Task OnCityChangedAsync()
        {
            var cityValue = city.FirstOrDefault(r => r.city == _formData4.City);
            cityIdBarangayParam = cityValue.city_Id;
            Console.WriteLine(cityIdBarangayParam);
            await GetBarangay();
        }
        #endregion

        #region SaveEmployee
        /// <summary>
        /// Sends the whole form as one Employee/Save request. On refusal the API's response text
        /// shows as the error for three seconds and the form stays open; on success the banner
        /// shows for three seconds and then the page returns to the employee list.
        /// </summary>
        public async Task SaveEmployee()
        {
            // Values derived here: email joins Email and Domain, while username is Email alone;
            // address joins the five address names with ", ", and a null part leaves an empty gap,
            // e.g. "PH, , Prov, City, Brgy". Id 0 picks the first Status code and any other Id the
            // second. A null PositionLevel or Manager becomes 0; other text goes through
            // int.Parse, which throws on non-numbers. A null Rate or DaysInMonth becomes "".
            // totalLeave is always "0", and a new random ten-character password is made on every
            // call.
            var data = new
            {
                id = Id.ToString(),
                department = _formData1.Department,
                userType = _formData1.UserType,
                employeeType = _formData1.EmployeeType,
                lastName = _formData1.LastName,
                firstName = _formData1.FirstName,
                middleName = _formData1.MiddleName,
                suffix = _formData1.Suffix,
                email = _formData1.Email + _formData1.Domain,
                mobile = _formData1.ContactNumber,
                gender = _formData1.Gender,
                dateHired = _formData1.DateHired,
                totalLeave = "0",
                address = _formData4.Country + ", " + _formData4.Region + ", " + _formData4.Province + ", " + _formData4.City + ", " + _formData4.Barangay,
                salaryType = _formData3.SalaryType,
                payrollType = _formData3.PayrollType,
                Status = Id == 0 ? "1003" : "6",
                positionId = _formData1.Position,
                pictureData = _formData1.FilePath,

                username = _formData1.Email,
                password = RandomStringGenerator.Generate(10),
                positionLevelId = _formData1.PositionLevel == null ? 0 : int.Parse(_formData1.PositionLevel),
                managerId = _formData1.Manager == null ? 0: int.Parse(_formData1.Manager),
                rate = _formData3.Rate.ToString(),
                daysInMonth = _formData3.DaysInMonth.ToString(),
                sss = _formData2.sss,
                pagibig = _formData2.pagibig,
                philhealth = _formData2.philhealth,
                tin = _formData2.tin,
                ContactName = _formData5.ContactName,
                Relationship = _formData5.Relationship,
                ContactNumber = _formData5.ContactNumber
            };
            using HttpClient client = new HttpClient();
            var url = apiUrl + "/Employee/Save";
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
            var content = new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json");
            // Call your API
            using (HttpResponseMessage response = await client.PostAsync(url, content))
            {
                string res = await response.Content.ReadAsStringAsync();

                // The body of a refused request is shown to the user as is.
                if (!response.IsSuccessStatusCode)
                {
                    Console.WriteLine("API Error: " + res);
                    globalVariable.errorMessage = res;
                    StateHasChanged();
                    await Task.Delay(3000);
                    globalVariable.errorMessage = "";
                }
                else
                {
                    try
                    {
                        Console.WriteLine("API Response: " + res);
                        globalVariable.successMessage = "Employee successfully Saved";
                        await Task.Delay(3000);
                        globalVariable.successMessage = "";
                        // Navigation happens only after the three-second success banner.
                        await BackToEmployeeList();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("JSON Error: " + ex.Message);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// forceLoad false moves within the running app rather than reloading the page.
        /// </summary>
        public async Task BackToEmployeeList()
        {
            navigationManager.NavigateTo("/employee", false);
        }

        #region Models
        /// <summary>
        /// [Required] marks what data-annotation validation checks; EmployeeId, FilePath,
        /// MiddleName, Suffix and Domain have none.
        /// </summary>
        private class FormData1
        {
            public string EmployeeId { get; set; }
            /// <summary>
            /// Sent as pictureData when saving.
            /// </summary>
            public string FilePath { get; set; }
            [Required]
            public string Department { get; set; }
            [Required]
            public string Position { get; set; } 
            /// <summary>
            /// Holds a numeric id as text that SaveEmployee parses, as it does Manager.
            /// </summary>
            [Required]
            public string PositionLevel { get; set; } 
            [Required]
            public string UserType { get; set; } 
            [Required]
            public string EmployeeType { get; set; } 
            [Required]
            public string Manager { get; set; } 
            [Required]
            public string LastName { get; set; }
            [Required]
            public string FirstName { get; set; }
            public string MiddleName { get; set; }
            public string Suffix { get; set; }
            [Required]
            public string Gender { get; set; }
            [Required]
            public string Email { get; set; }
            public string Domain { get; set; } = "@company.example";
            [Required]
            public string ContactNumber { get; set; }
            /// <summary>
            /// Defaults to the moment the model is created, time of day included.
            /// </summary>
            [Required]
            public DateTime? DateHired { get; set; } = DateTime.Now;
        }

        /// <summary>
        /// For each of the four required documents: its number, which is required, the stored
        /// record's id (DeleteTinFile sends tinId), and the uploaded file's name and web path.
        /// </summary>
        private class FormData2
        {
            [Required]
            public string sss { get; set; }
            public int? sssId { get; set; }
            public string sssFilename { get; set; }
            public string sssFilepath { get; set; }
            [Required]
            public string pagibig { get; set; }
            public int? pagibigId { get; set; }
            public string pagibigFilename { get; set; }
            public string pagibigFilepath { get; set; }
            [Required]
            public string philhealth { get; set; }
            public int? philhealthId { get; set; }
            public string philhealthFilename { get; set; }
            public string philhealthFilepath { get; set; }
            [Required]
            public string tin { get; set; }
            public int? tinId { get; set; }
            public string tinFilename { get; set; }
            public string tinFilepath { get; set; }
            /// <summary>
            /// Stays null until the first other-document upload creates it; DeleteOtherFile checks
            /// for null before using it.
            /// </summary>
            public List<OtherDocument>? otherDocument { get; set; }
        }

        /// <summary>
        /// Rate and DaysInMonth are nullable ints sent to the API as text.
        /// </summary>
        private class FormData3
        {
            [Required]
            public string SalaryType { get; set; }
            [Required]
            public string PayrollType { get; set; }
            [Required]
            public int? Rate { get; set; }
            [Required]
            public int? DaysInMonth { get; set; }
        }

        /// <summary>
        /// Region, Province and City must match names in the loaded lists for the change handlers;
        /// all five are joined into the saved address.
        /// </summary>
        private class FormData4
        {
            [Required]
            public string Country { get; set; }
            [Required]
            public string Region { get; set; }
            [Required]
            public string Province { get; set; }
            [Required]
            public string City { get; set; }
            [Required]
            public string Barangay { get; set; }
        }

        /// <summary>
        /// Sent as top-level ContactName, Relationship and ContactNumber, separate from
        /// FormData1.ContactNumber, which goes out as mobile.
        /// </summary>
        private class FormData5
        {
            [Required]
            public string ContactName { get; set; }
            [Required]
            public string Relationship { get; set; }
            [Required]
            public string ContactNumber { get; set; }
        }

        private class OtherDocument
        {
            /// <summary>
            /// One entry per extra document; otherId is what DeleteOtherFile sends, and
            /// otherFilepath is the web path it maps back to a file under wwwroot.
            /// </summary>
            public string otherFilename { get; set; }
            public string otherFilepath { get; set; }
            public int? otherId { get; set; }
        }

        public partial class DepartmentModel
        {
            /// <summary>
            /// Shapes for lookup lists read from the API; Newtonsoft matches JSON keys to these
            /// property names ignoring case.
            /// </summary>
            public int? Id { get; set; }
            public string departmentName { get; set; }
            public string description { get; set; }
            public int? departmentHead { get; set; }
            public string departmentHeadName { get; set; }
            public DateTime? dateCreated { get; set; }
        }

        public partial class PositionModel
        {
            public int? id { get; set; }
            public string name { get; set; }
            public string description { get; set; }
            public DateTime? dateCreated { get; set; }
            public int? deleteFlag { get; set; }
            public string positionId { get; set; }
        }

        public partial class PositionLevelModel
        {
            public int? id { get; set; }
            public string level { get; set; }
            public string description { get; set; }
            public DateTime? dateCreated { get; set; }
            public bool? deleteFlag { get; set; }
        }


        public partial class UserTypeModel
        {
            public int? id { get; set; }
            public string? userType { get; set; }
            public DateTime? dateCreated { get; set; }
            public string? createdBy { get; set; }
            public DateTime? dateUpdated { get; set; }
            public string? updatedBy { get; set; }
            public DateTime? dateDeleted { get; set; }
            public string? deletedBy { get; set; }
            public DateTime? dateRestored { get; set; }
            public string? restoredBy { get; set; }
        }

        public partial class EmployeeTypeModel
        {
            public int? id { get; set; }
            public string? title { get; set; }
            public string? description { get; set; }
            public int? scheduleId { get; set; }
            public int? deleteFlag { get; set; }
            public DateTime? dateCreated { get; set; }
            public DateTime? dateUpdated { get; set; }
            public DateTime? dateDeleted { get; set; }
        }

        public partial class Manager
        {
            public int? id { get; set; }
            public string? name { get; set; }
        }

        /// <summary>
        /// Uploads are kept under the public web root and served from there, so a file is kept
        /// only when its extension is one that its uploader accepts.
        /// </summary>
        private static bool IsAccepted(FluentInputFileEventArgs file, params string[] extensions) =>
            extensions.Contains(Path.GetExtension(file.Name).ToLowerInvariant());

        /// <summary>
        /// Draws each character independently from _chars with RandomNumberGenerator.GetInt32, a
        /// cryptographic source with no modulo bias; used for upload name parts and the password in
        /// SaveEmployee.
        /// </summary>
        public static class RandomStringGenerator
        {
            /// <summary>
            /// 26 upper-case letters, 26 lower-case letters and 10 digits make 62 symbols.
            /// </summary>
            private const string _chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

            /// <summary>
            /// Length 10 gives 62^10, about 8.4 × 10^17 possible strings; 0 gives an empty string,
            /// and a negative length makes Enumerable.Repeat throw.
            /// </summary>
            public static string Generate(int length)
            {
                // Repeat yields the alphabet once per wanted character, and Select picks one
                // random position from each copy.
                return new string(
                    Enumerable.Repeat(_chars, length)
                              .Select(s => s[RandomNumberGenerator.GetInt32(s.Length)])
                              .ToArray()
                );
            }
        }

        public partial class SalaryTypeModel
        {
            /// <summary>
            /// rate arrives as text here, unlike the int? Rate in FormData3.
            /// </summary>
            public int? id { get; set; }
            public string salaryType { get; set; }
            public string description { get; set; }
            public string rate { get; set; }
            public int? deleteFlag { get; set; }
            public DateTime? dateCreated { get; set; }
            public string createdBy { get; set; }
        }

        public partial class PayrollTypeModel
        {
            /// <summary>
            /// Same lookup shape as SalaryTypeModel, with no rate.
            /// </summary>
            public int? id { get; set; }
            public string payrollType { get; set; }
            public string description { get; set; }
            public int? deleteFlag { get; set; }
            public DateTime? dateCreated { get; set; }
            public string createdBy { get; set; }
        }
        #endregion
    }
}

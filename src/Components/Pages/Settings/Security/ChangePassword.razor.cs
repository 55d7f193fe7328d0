/*
 * Changes the signed-in user's password. ChangeSecurityPassword reads the employee id and stored
 * password from the HTTP session, validates the three bound form fields, then posts a JSON
 * changePasswordModel to the configured API with a bearer key. A plain "Ok" body counts as
 * success: a message shows through the shared GlobalVariable, and Reload then sends the user to
 * /logout. Failures are reported through globalVariable.errorMessage.
 */
using HRISv2.Components.Layout.Message;
using HRISv2.Manager;
using HRISv2.Models.Common;
using HRISv2.Models.Settings.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;

namespace HRISv2.Components.Pages.Settings.Security
{
    public partial class ChangePassword
    {
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IHttpContextAccessor HttpContextAccessor { get; set; }
        [Inject] private IHttpContextAccessor Accessor { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private GlobalVariable globalVariable { get; set; }

        /// <summary>
        /// Bound form fields; all three must be non-blank before other checks run, and they are
        /// cleared after the request completes.
        /// </summary>
        private string CurrentPassword = string.Empty;
        private string NewPassword = string.Empty;
        private string ConfirmPassword = string.Empty;
        private string SuccessMessage = string.Empty;
        private string ErrorMessage = string.Empty;

        /// <summary>
        /// Expression-bodied, so the endpoint base and key are read from DBConn on every access.
        /// </summary>
        private string apiUrl => DBConn.HttpString;
        private string ApiKey => DBConn.ApiKeyString;
        private string hrisPath => DBConn.Pathsx;

        private async Task ChangeSecurityPassword()
        {
            var session = HttpContextAccessor.HttpContext?.Session;
            // A missing session or "Id" key gives 0; a present but non-numeric value makes
            // int.Parse throw FormatException.
            int employeeId = session?.GetString("Id") == null ? 0 : int.Parse(session?.GetString("Id"));
            // Compared ordinally and case-sensitively with the typed password; if null, any
            // non-blank input fails with "Wrong password.".
            var currentPassword = session?.GetString("CurrentPassword");

            SuccessMessage = string.Empty;
            ErrorMessage = string.Empty;

            // Checks stop at the first failure, so one error shows at a time; StateHasChanged
            // re-renders it.
            if (string.IsNullOrWhiteSpace(CurrentPassword) || string.IsNullOrWhiteSpace(NewPassword) || string.IsNullOrWhiteSpace(ConfirmPassword))
            {
                globalVariable.errorMessage = "All fields are required.";
                StateHasChanged();
                return;
            }

            if (currentPassword != CurrentPassword)
            {
                globalVariable.errorMessage = "Wrong password.";
                StateHasChanged();
                return;
            }

            if (NewPassword != ConfirmPassword)
            {
                globalVariable.errorMessage = "New passwords do not match.";
                StateHasChanged();
                return;
            }
            // Counts UTF-16 chars: "abc12" (5) is rejected, "abc123" (6) passes.
            if (NewPassword.Length < 6)
            {
                globalVariable.errorMessage = "Password must be at least 6 characters.";
                StateHasChanged();
                return;
            }
            await Task.Delay(500);
            changePasswordModel cmodel = new changePasswordModel(employeeId, NewPassword) { CurrentPassword = CurrentPassword };

            using HttpClient httpClient = new HttpClient();
            var url = apiUrl + "/User/ChangePassword";
            // The key goes only on this client, which the using declaration disposes when the
            // method ends.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
            var datas = new StringContent(
            JsonConvert.SerializeObject(cmodel),
            Encoding.UTF8,
            "application/json"
            );
            using (HttpResponseMessage response = await httpClient.PostAsync(url, datas))
            {
                string res = await response.Content.ReadAsStringAsync();
                // Success needs the body to be exactly "Ok", whatever the HTTP status; any other
                // body becomes the error message.
                if (res != "Ok")
                {
                  
                        Console.WriteLine("API Error: " + res);
                        globalVariable.errorMessage = res;
                    return;
                }
                try
                {
                    globalVariable.errorMessage = "";
                    globalVariable.successMessage = "Success! Your password has been updated. Please relogin your account";
                    StateHasChanged();
                    // The success message shows about 3 seconds, then Reload waits 3 more, so
                    // logout comes roughly 6 seconds after success.
                    await Task.Delay(3000);
                    globalVariable.successMessage = "";
                    await Reload();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("JSON Error: " + ex.Message);
                    Console.WriteLine("Response was: " + res);
                }

            }
            SuccessMessage = "Password updated successfully.";
            StateHasChanged();


            CurrentPassword = NewPassword = ConfirmPassword = string.Empty;


        }
        /// <summary>
        /// Waits 3 seconds, then navigates to /logout without a forced full page load.
        /// </summary>
        private async Task Reload()
        {
            await Task.Delay(3000);
            navigationManager.NavigateTo("/logout", false);
        }

    }
}

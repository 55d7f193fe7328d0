/*
 * Runs a three-step password reset against a remote service: find the account by email, check a
 * verification code, then save a new password. Each handler shows the shared loading flag for
 * three seconds, then posts a JSON body with the same three fields (_email, _code, _password) and
 * a bearer key. The handlers count a step as passed only when the response body is exactly "Ok".
 * Passing a step flips the private flags that gate the next one. The email and code entered
 * earlier stay in fields, so HandleCode and HandleChangePassword resend them with each call.
 */
using System.Net.Http.Headers;
using HRISv2.Components.Layout.Message;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using static System.Net.WebRequestMethods;

namespace HRISv2.Components.Layout.Login
{
    public partial class ForgotPassword
    {
        [Inject] IJSRuntime JS { get; set; }

        /// <summary>
        /// These three read Manager.DBConn again on each access rather than keeping a copy, so
        /// every request uses whatever values it holds at that moment.
        /// </summary>
        private string apiUrl => Manager.DBConn.HttpString;
        private string ApiKey => Manager.DBConn.ApiKeyString;
        private string hrisPath => Manager.DBConn.Pathsx;
        /// <summary>
        /// Passing the email step sets this flag and isCodeAvailable. Passing the code step clears
        /// isCodeAvailable and sets isResetPasswordAvailable, so only one of the later steps is
        /// open at a time.
        /// </summary>
        private bool isEmailResgistered { get; set; } = false;
        private bool isCodeAvailable { get; set; } = false;
        private bool isResetPasswordAvailable { get; set; } = false;

        [Inject] HRISv2.Models.Common.GlobalVariable globalVariable { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }

        [SupplyParameterFromForm] public UserEmail email { get; set; } = new UserEmail();
        /// <summary>
        /// This field holds the email for the whole flow. It is sent again with the code and the
        /// new password, so clearing or changing it between steps sends a different account to the
        /// later endpoints.
        /// </summary>
        private String searchEmail = "";
        private string searchCode = "";
        private string newPassword = "";

        private string confirmNewPassword = "";

        public class UserEmail
        {
            string email { get; set; }
        }

        private bool isLoadingBackShow { get; set; } = false;

        private async Task HandleSearch()
        {
            // The indicator is turned off again before the request is sent, so it covers only the
            // fixed three-second wait and not the network call.
            globalVariable.isLoadingShow = true;

            await Task.Delay(3000);

            globalVariable.isLoadingShow = false;

            // The code and password fields go out empty here so all three endpoints get the same
            // body shape.
            var obj = new
            {
                _email = searchEmail,
                _code = "",
                _password = ""
            };

            using HttpClient httpClient = new HttpClient();
            // The path is appended to apiUrl as given, so the base value must not already end in a
            // slash or the address gets a doubled one.
            string url = apiUrl + "/User/SearchAccount";

            httpClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", ApiKey);

            var content = new StringContent(JsonConvert.SerializeObject(obj), System.Text.Encoding.UTF8, "application/json");

            try
            {
                using (HttpResponseMessage response = await httpClient.PostAsync(url, content))
                {
                    var result = await response.Content.ReadAsStringAsync();
                    // The status code is never checked. Any body other than the exact text "Ok" is
                    // shown as the error message, including an error page or an "OK" with
                    // different casing.
                    if (result != "Ok")
                    {
                        Console.WriteLine($"API Error: " + result);
                        globalVariable.errorMessage = result;
                    }
                    else
                    {
                        try
                        {
                            globalVariable.errorMessage = "";
                            // Both flags are set together, so the code step opens as soon as the
                            // email is found.
                            isEmailResgistered = true;
                            isCodeAvailable = true;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("JSON Error: " + ex.Message);
                            Console.WriteLine("Response was: " + result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The service could not be reached: shown where its own answers are shown.
                Console.WriteLine("Error calling API: " + ex.Message);
                globalVariable.errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// This handler needs searchEmail from HandleSearch to still be set. The service receives
        /// the email and the code together, and the password is sent empty.
        /// </summary>
        private async Task HandleCode()
        {
            globalVariable.isLoadingShow = true;

            await Task.Delay(3000);

            globalVariable.isLoadingShow = false;

            var obj = new
            {
                _email = searchEmail,
                _code = searchCode,
                _password = ""
            };

            using HttpClient httpClient = new HttpClient();
            string url = apiUrl + "/User/SearchAccountByVerificationCode";

            httpClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", ApiKey);

            var content = new StringContent(JsonConvert.SerializeObject(obj), System.Text.Encoding.UTF8, "application/json");

            try
            {
                using (HttpResponseMessage response = await httpClient.PostAsync(url, content))
                {
                    var result = await response.Content.ReadAsStringAsync();
                    if (result != "Ok")
                    {
                        Console.WriteLine($"API Error: " + result);
                        globalVariable.errorMessage = result;
                    }
                    else
                    {
                        try
                        {
                            globalVariable.errorMessage = "";
                            // Clearing isCodeAvailable closes the code step, and setting the next
                            // flag opens the password step.
                            isCodeAvailable = false;
                            isResetPasswordAvailable = true;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("JSON Error: " + ex.Message);
                            Console.WriteLine("Response was: " + result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The service could not be reached: shown where its own answers are shown.
                Console.WriteLine("Error calling API: " + ex.Message);
                globalVariable.errorMessage = ex.Message;
            }
        }

        private async Task HandleChangePassword()
        {
            globalVariable.isLoadingShow = true;

            await Task.Delay(3000);

            globalVariable.isLoadingShow = false;

            // The check is a plain ordinal comparison made before any request. "abc" against "abC"
            // shows the mismatch message and sends nothing, while two empty strings pass.
            if (newPassword != confirmNewPassword)
            {
                globalVariable.errorMessage = "Oops! Your passwords don't match. Please ensure both are the same!";
            }
            else
            {
                var obj = new
                {
                    _email = searchEmail,
                    _code = searchCode,
                    _password = newPassword
                };

                using HttpClient httpClient = new HttpClient();
                string url = apiUrl + "/User/SaveNewPassword";

                httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Bearer", ApiKey);

                var content = new StringContent(JsonConvert.SerializeObject(obj), System.Text.Encoding.UTF8, "application/json");

                try
                {
                    using (HttpResponseMessage response = await httpClient.PostAsync(url, content))
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        if (result != "Ok")
                        {
                            Console.WriteLine($"API Error: " + result);
                            globalVariable.errorMessage = result;
                        }
                        else
                        {
                            try
                            {
                                globalVariable.errorMessage = "";
                                globalVariable.successMessage = "Success! Your password has been updated.";

                                // The handler is still running, so it re-renders here explicitly.
                                // Without this call, the success message would not be shown during
                                // the three-second wait before it is cleared.
                                StateHasChanged();

                                await Task.Delay(3000);

                                globalVariable.successMessage = "";

                                // Any exception thrown by the wait or by the reload in BackToLogin
                                // lands in the catch just below. That catch only writes to the
                                // console and leaves the messages unchanged.
                                await BackToLogin();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("JSON Error: " + ex.Message);
                                Console.WriteLine("Response was: " + result);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The service could not be reached: shown where its own answers are shown.
                    Console.WriteLine("Error calling API: " + ex.Message);
                    globalVariable.errorMessage = ex.Message;
                }
            }
        }
        /// <summary>
        /// Sets its own back-loading flag, waits three seconds, then reloads the whole page through
        /// JavaScript. The reload discards this component's state, including the entered email,
        /// code and password, so the user starts again from the login view.
        /// </summary>
        private async Task BackToLogin()
        {
            isLoadingBackShow = true;

            await Task.Delay(3000);

            await JS.InvokeVoidAsync("location.reload");
        }
    }
}

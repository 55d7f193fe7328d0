/*
 * Signs a user in by posting the form's email and password to the API's User/Login endpoint, using
 * the API key as bearer token. On success it stores the returned user's values and the entered
 * password in the session, issues a cookie identity built from the returned user, and navigates
 * home; on failure the response text becomes errorMessage.
 */
using System.Net.Http.Headers;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;

namespace HRISv2.Components.Layout.Login
{
    /// <summary>
    /// Rendered statically, so the sign-in runs in a real HTTP request: the session values that the
    /// pages read and the auth cookie (the user type as its role) reach the browser.
    /// </summary>
    public partial class Login
    {
        [CascadingParameter] private HttpContext HttpContext { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }

        private string apiUrl => Manager.DBConn.HttpString;
        private string ApiKey => Manager.DBConn.ApiKeyString;

        [SupplyParameterFromForm] public LoginModel login { get; set; } = new LoginModel();
        private string errorMessage = "";

        public class LoginModel
        {
            public string Email { get; set; } = "";
            public string Password { get; set; } = "";
        }

        public class LoginResult
        {
            public int Id { get; set; }
            public int EmployeeType { get; set; }
            public int UserType { get; set; }
            public string AccountStatus { get; set; }
            public string Fullname { get; set; }
        }

        protected override void OnInitialized()
        {
            // When the page is requested without a form post, form binding can leave login null;
            // this puts back an empty model.
            login ??= new LoginModel();
        }

        private async Task HandleLogin()
        {
            var obj = new
            {
                _email = login.Email,
                _password = login.Password
            };

            using HttpClient httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
            var content = new StringContent(JsonConvert.SerializeObject(obj), System.Text.Encoding.UTF8, "application/json");

            using (HttpResponseMessage response = await httpClient.PostAsync(apiUrl + "/User/Login", content))
            {
                var result = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    errorMessage = result;
                    return;
                }

                var user = JsonConvert.DeserializeObject<LoginResult>(result);
                var session = HttpContext.Session;
                session.SetString("Id", user.Id.ToString());
                session.SetString("EmployeeType", user.EmployeeType.ToString());
                session.SetString("AccountStatus", user.AccountStatus);
                session.SetString("CurrentPassword", login.Password);

                // The user type number becomes the role as text, so UserType 2 gives role "2";
                // Fullname becomes the name claim and Id the name identifier.
                var identity = new ClaimsIdentity(new[]
                {
                    new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()),
                    new Claim(ClaimTypes.Name, user.Fullname),
                    new Claim(ClaimTypes.Role, user.UserType.ToString())
                }, CookieAuthenticationDefaults.AuthenticationScheme);
                await HttpContext.SignInAsync(new ClaimsPrincipal(identity));
            }

            // Reached only after a successful sign-in; the failure branch returns before it.
            navigationManager.NavigateTo("/");
        }
    }
}

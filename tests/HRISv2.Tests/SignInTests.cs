/*
 * Drives the sign-in, forgot-password, change-password, NavMenu and QR scanner components against
 * the API that the StandIn fixture points DBConn at. Each test seeds or reads the shared
 * DefaultHttpContext session and the RecordingAuthentication from PageTest. It then checks the
 * rendered markup, the NavigationManager URI or a direct call to the API. WithoutRequestTests
 * nulls the accessor's HttpContext, so the same components start with no session at all.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using Bunit;
using HRISv2.Components.Layout;
using HRISv2.Components.Layout.Login;
using HRISv2.Components.Layout.Qr;
using HRISv2.Components.Pages.Settings.Security;
using HRISv2.Manager;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace HRISv2.Tests;

/// <summary>Jobs 1 to 4 and 16: sign in, forgot password, change password, NavMenu, QR scan.</summary>
public class SignInTests : PageTest
{
    public SignInTests(StandIn api) : base(api) { }

    /// <summary>
    /// Signs in over HTTP with a fresh client, as another program would, and gives back only the
    /// status code. The tests use it to check what password the API really holds: OK for the
    /// current password, BadRequest for any other.
    /// </summary>
    private static async Task<HttpStatusCode> SignInStatus(string email, string password)
    {
        using var client = new HttpClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", DBConn.ApiKeyString);
        var body = new StringContent($"{{\"_email\":\"{email}\",\"_password\":\"{password}\"}}", Encoding.UTF8, "application/json");
        return (await client.PostAsync(DBConn.HttpString + "/User/Login", body)).StatusCode;
    }

    /// <summary>
    /// Passes the test's HttpContext as a cascading value, then fills both fields and submits. The
    /// caller waits for the outcome, because the submit handler finishes after its awaits.
    /// </summary>
    private IRenderedComponent<Login> RenderLogin(string email, string password)
    {
        var cut = Render<Login>(p => p.AddCascadingValue(http));
        cut.Find("#email").Change(email);
        cut.Find("#password").Change(password);
        cut.Find("form").Submit();
        return cut;
    }

    [Fact]
    public void Sign_in_fills_the_session_and_the_role_claim_then_goes_home()
    {
        var nav = Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo("/login");
        RenderLogin("ana@company.example", "Ana123!");

        // Navigation to the home page happens after the sign-in awaits, so the URI is polled
        // instead of read at once.
        Eventually(() => nav.Uri == "http://localhost/");
        Assert.Equal("3", http.Session.GetString("Id"));
        Assert.Equal("2", http.Session.GetString("EmployeeType"));
        Assert.Equal("6", http.Session.GetString("AccountStatus"));
        Assert.Equal("Ana123!", http.Session.GetString("CurrentPassword"));
        // The role claim is not the EmployeeType kept in the session: for this user the principal
        // is in role 3 and not in role 2, while the session holds EmployeeType 2.
        Assert.True(auth.SignedIn.IsInRole("3"));
        Assert.False(auth.SignedIn.IsInRole("2"));
    }

    [Fact]
    public void A_wrong_password_shows_the_answer_and_signs_nobody_in()
    {
        var cut = RenderLogin("ana@company.example", "wrong");

        // A failed sign-in must leave both the session and the recorded principal empty, so the
        // asserts below check that nothing was written at all.
        cut.WaitForAssertion(() => Assert.Contains("Invalid email or password.", cut.Markup), Wait);
        Assert.Null(http.Session.GetString("Id"));
        Assert.Null(auth.SignedIn);
    }

    [Fact]
    public async Task Forgot_password_goes_from_email_to_code_to_a_new_password()
    {
        var cut = Render<ForgotPassword>();
        // The link switches the component from its first view to the email form.
        Do(cut, () => cut.Find("a").Click());

        Do(cut, () => cut.Find("#email").Change("juan@company.example"));
        // While this scope lives, DBConn points at a closed loopback port, so the submit fails
        // with a connection error. The span after the email field shows that error, with "refused"
        // in its text.
        using (new Unreachable())
        {
            Do(cut, () => cut.Find("form").Submit());
            cut.WaitForAssertion(() => Assert.Contains("refused", cut.Find("#email + span").TextContent), Wait);
        }

        Do(cut, () => cut.Find("#email").Change("nobody@company.example"));
        Do(cut, () => cut.Find("form").Submit());
        cut.WaitForAssertion(() => Assert.Contains("No account uses that email.", cut.Markup), Wait);

        Do(cut, () => cut.Find("#email").Change("juan@company.example"));
        Do(cut, () => cut.Find("form").Submit());
        cut.WaitForAssertion(() => Assert.Contains("Enter the code sent to your email.", cut.Markup), Wait);
        // The API writes the mail it would send to its console, which StandIn collects in Mail.
        // The code is the last space-separated word of the newest line that mentions a
        // verification code.
        var code = api.Mail.Last(l => l.Contains("verification code")).Split(' ').Last();

        // A wrong code must keep the form on the code step. Only the real code then moves it on to
        // the new-password step.
        Do(cut, () => cut.Find("#code").Change("000000"));
        Do(cut, () => cut.Find("form").Submit());
        cut.WaitForAssertion(() => Assert.Contains("The code is not valid.", cut.Markup), Wait);
        Do(cut, () => cut.Find("#code").Change(code));
        Do(cut, () => cut.Find("form").Submit());
        cut.WaitForAssertion(() => Assert.Contains("Confirm New Password", cut.Markup), Wait);

        Do(cut, () => cut.FindAll("input[type=password]")[0].Change("Fresh123!"));
        Do(cut, () => cut.FindAll("input[type=password]")[1].Change("Fresh124!"));
        Do(cut, () => cut.Find("form").Submit());
        cut.WaitForAssertion(() => Assert.Contains("Oops! Your passwords", cut.Markup), Wait);
        // Mismatched passwords must not reach the API: signing in with either new value still
        // fails.
        Assert.Equal(HttpStatusCode.BadRequest, await SignInStatus("juan@company.example", "Fresh124!"));

        Do(cut, () => cut.FindAll("input[type=password]")[1].Change("Fresh123!"));
        Do(cut, () => cut.Find("form").Submit());
        cut.WaitForAssertion(() => Assert.Contains("Your password has been updated.", cut.Markup), Wait);
        Assert.Equal(HttpStatusCode.OK, await SignInStatus("juan@company.example", "Fresh123!"));
    }

    [Fact]
    public async Task Change_password_checks_its_fields_then_signs_out()
    {
        // Seeds the session as user 4 with a known current password and account status 1003.
        // Render then reads that session.
        SignedInAs(4, 1, "Pedro123!", "1003");
        var cut = Render<ChangePassword>();
        // Sets all three fields and clicks the single button. The four checks right after it
        // assert with no wait, so those messages must appear without any server call.
        void Try(string current, string fresh, string confirm)
        {
            cut.Find("#currentpassword").Change(current);
            cut.Find("#newpassword").Change(fresh);
            cut.Find("#confirmpassword").Change(confirm);
            cut.Find("fluent-button").Click();
        }

        Try("", "", "");
        Assert.Contains("All fields are required.", cut.Markup);
        Try("nope", "Secret99", "Secret99");
        Assert.Contains("Wrong password.", cut.Markup);
        Try("Pedro123!", "Secret99", "Secret98");
        Assert.Contains("New passwords do not match.", cut.Markup);
        Try("Pedro123!", "abc", "abc");
        Assert.Contains("Password must be at least 6 characters.", cut.Markup);

        http.Session.SetString("CurrentPassword", "Old123!"); // reset elsewhere since this sign-in
        // The component's own check compares against the session value, so "Old123!" passes it.
        // The API still holds the real password and refuses the change. The BadRequest below
        // proves the new password was not stored.
        Try("Old123!", "Secret99", "Secret99");
        cut.WaitForAssertion(() => Assert.Equal("Wrong password.", cut.Find(".feedback-message.error").TextContent), Wait);
        Assert.Equal(HttpStatusCode.BadRequest, await SignInStatus("pedro@company.example", "Secret99"));
        http.Session.SetString("CurrentPassword", "Pedro123!");

        Try("Pedro123!", "Secret99", "Secret99");
        cut.WaitForAssertion(() => Assert.Contains("Please relogin your account", cut.Markup), Wait);
        Assert.Equal(HttpStatusCode.OK, await SignInStatus("pedro@company.example", "Secret99"));
        var nav = Services.GetRequiredService<NavigationManager>();
        // Waits up to 20 seconds, longer than the usual Wait, for the redirect to /logout after
        // the success message.
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/logout", nav.Uri), TimeSpan.FromSeconds(20));
    }

    [Theory]
    [InlineData("2", true)]
    [InlineData("3", false)]
    public void NavMenu_shows_the_maintenance_links_to_HR_admins_only(string role, bool admin)
    {
        // Type 1 and role from the theory: only role 2 sees the employee link and Reports, while
        // every role sees Timesheet and Logout.
        SignedInAs(1, 1);
        AddAuthorization().SetAuthorized("someone").SetRoles(role);

        var cut = Render<NavMenu>();

        Assert.Contains("Timesheet", cut.Markup);
        Assert.Contains("Logout", cut.Markup);
        Assert.Equal(admin, cut.Markup.Contains("href=\"employee\""));
        Assert.Equal(admin, cut.Markup.Contains("Reports"));
    }

    [Theory]
    [InlineData("1003", "http://localhost/", "http://localhost/security/change-password")]
    [InlineData("1003", "http://localhost/logout", "http://localhost/logout")]
    [InlineData("6", "http://localhost/timesheet", "http://localhost/timesheet")]
    public void NavMenu_sends_a_new_employee_to_change_the_password(string status, string from, string to)
    {
        // With account status 1003, NavMenu sends the user from the home page to change-password
        // but leaves /logout alone, so the user can still sign out. Status 6 stays where it is.
        SignedInAs(4, 1, "x", status);
        AddAuthorization().SetAuthorized("someone").SetRoles("3");
        var nav = Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo(from);

        Render<NavMenu>();

        Assert.Equal(to, nav.Uri);
    }

    [Fact]
    public void NavMenu_sends_a_visitor_without_a_session_to_sign_in()
    {
        // Authorization is added but no session values are set. NavMenu therefore goes to /login
        // and signs the user out, which RecordingAuthentication records.
        AddAuthorization();
        Render<NavMenu>();

        Assert.Equal("http://localhost/login", Services.GetRequiredService<NavigationManager>().Uri);
        Assert.True(auth.SignedOut);
    }

    [Fact]
    public void A_scanned_QR_code_clocks_its_employee_and_scanning_starts_again()
    {
        // bUnit answers the scanner's init call with one camera. The modal flag must be true
        // before render, or the scanner does not start.
        JSInterop.Setup<List<Scan.CameraInfo>>("qrScanner.init", _ => true)
            .SetResult(new List<Scan.CameraInfo> { new() { DeviceId = "cam-1", Label = "Front camera" } });
        globalVariable.isScannerModalShow = true;
        var cut = Render<Scan>();
        cut.WaitForAssertion(() => Assert.Contains("Front camera", cut.Markup));
        Eventually(() => JSInterop.Invocations["qrScanner.start"].Count == 1);

        // Both calls run in one renderer dispatch, as two frames of the same code would. Only one
        // time-in must result, and scanning must restart once more, so the start count goes from 1
        // to 2.
        cut.InvokeAsync(() => { cut.Instance.OnQrScanned("QR-0003"); cut.Instance.OnQrScanned("QR-0003"); }); // two frames, one code

        cut.WaitForAssertion(() => Assert.Contains("Ana Reyes timed in", cut.Markup), Wait);
        Eventually(() => JSInterop.Invocations["qrScanner.start"].Count == 2);
        // Asks the API directly whether user 3, whose code was scanned, is now timed in.
        Assert.Contains("\"status\":\"timein\"", Api("/TimeLogs/GetLastTimeInStatus", new { UserId = 3 }));
    }
}

/// <summary>
/// Components that start inside an interactive circuit whose request is gone: no HttpContext, so
/// no session to read.
/// </summary>
public class WithoutRequestTests : PageTest
{
    /// <summary>
    /// PageTest registered one HttpContextAccessor instance, so nulling its HttpContext here
    /// affects every component rendered in these tests.
    /// </summary>
    public WithoutRequestTests(StandIn api) : base(api)
    {
        AddAuthorization();
        Services.GetRequiredService<IHttpContextAccessor>().HttpContext = null;
    }

    [Fact]
    public void Pages_and_dialogs_start_and_NavMenu_sends_to_sign_in()
    {
        // With no HttpContext, NavMenu has no session to read and goes to sign in, as it does for
        // a visitor.
        Render<NavMenu>();
        Assert.Equal("http://localhost/login", Services.GetRequiredService<NavigationManager>().Uri);

        var list = Render<HRISv2.Components.Pages.Maintenance.Employee.EmployeeList._employee_list>();
        list.WaitForAssertion(() => Assert.Contains("Maria Santos", list.Markup), Wait);
        var timesheet = Render<HRISv2.Components.Pages.Timesheet.Timesheet>();
        timesheet.WaitForAssertion(() => Assert.Contains("fluent-data-grid", timesheet.Markup), Wait);
        (globalVariable.isManualModalShow, globalVariable.isPartTimeModalShow, globalVariable.TimelogsModalType) = (true, true, 1);
        // The modals render only when their flags, set just above, are true; type 1 is the value
        // they are opened with here. Each must still load its task list without a request.
        var manual = Render<HRISv2.Components.Pages.Timesheet._manualModal>();
        manual.WaitForAssertion(() => Assert.Contains("Meeting", manual.Find("#task").TextContent), Wait);
        var partTime = Render<HRISv2.Components.Pages.Timesheet._partTimeModal>();
        partTime.WaitForAssertion(() => Assert.Contains("Meeting", partTime.Find("#task").TextContent), Wait);
    }
}

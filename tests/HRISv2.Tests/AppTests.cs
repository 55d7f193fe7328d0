/*
 * Runs the real program in memory through WebApplicationFactory and drives it with an HttpClient
 * that does not follow redirects, so each test reads the Location header to see where the app sent
 * it. The constructor points the static DBConn settings at the shared StandIn fixture, so the
 * app's data calls reach it. SignIn loads the login page first to scrape its antiforgery token,
 * then posts it with the credentials. The client keeps cookies between requests, so the session
 * from a sign-in carries into later requests.
 */
using System.Net;
using System.Text.RegularExpressions;
using HRISv2.Manager;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace HRISv2.Tests;

/// <summary>
/// Jobs 1, 2 and 5 through the program as it starts (Program's services, routing, session and
/// cookie): sign in with the login form, open every NavMenu link, sign out.
/// </summary>
public class AppTests : IClassFixture<StandIn>, IDisposable
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own host, disposed in
    /// Dispose.
    /// </summary>
    private readonly WebApplicationFactory<Program> app = new();
    private readonly HttpClient browser;

    public AppTests(StandIn api)
    {
        // With redirects off, a 302 comes back as is, and Redirect can read its target.
        browser = app.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        // These are static, so every test sets them again before it makes any request.
        DBConn.HttpString = api.Url;
        DBConn.ApiKeyString = StandIn.Key;
    }

    public void Dispose() => app.Dispose();

    private static string Redirect(HttpResponseMessage response) =>
        response.Headers.Location is { IsAbsoluteUri: true } location ? location.AbsolutePath : response.Headers.Location?.OriginalString;

    private async Task<HttpResponseMessage> SignIn(string email, string password)
    {
        var form = await browser.GetStringAsync("/login");
        // The token is taken from the rendered form's hidden input; the post is refused without
        // it.
        var token = Regex.Match(form, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value;
        return await browser.PostAsync("/login", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["_handler"] = "Login",
            ["__RequestVerificationToken"] = token,
            ["login.Email"] = email,
            ["login.Password"] = password,
        }));
    }

    [Fact]
    public async Task An_HR_admin_signs_in_opens_every_menu_link_and_signs_out()
    {
        // A signed-out visit to a protected page is sent to the login page.
        Assert.Equal("/login", Redirect(await browser.GetAsync("/timesheet")));

        var signIn = await SignIn("hr.admin@company.example", "Admin123!");
        Assert.Equal("/", Redirect(signIn));

        var home = await browser.GetStringAsync("/");
        Assert.Contains("<h3>Dashboard</h3>", home);
        Assert.Contains("<h3>Position</h3>", await browser.GetStringAsync("/position"));
        var employee = await browser.GetStringAsync("/employee");
        foreach (var tab in new[] { "Employee List", "Employee Type", "User Type", "<h3>_user_type</h3>" })
            Assert.Contains(tab, employee);
        // Collects the href of every anchor carrying the fluent-nav-link class, drops the leading
        // slash and duplicates; the admin menu has sixteen.
        var links = Regex.Matches(home, "<a [^>]*href=\"([^\"]*)\"[^>]*class=\"fluent-nav-link").Select(m => m.Groups[1].Value.TrimStart('/')).Distinct().ToList();
        Assert.Equal(16, links.Count);
        foreach (var href in links)
        {
            var response = await browser.GetAsync("/" + href);
            // Logout returns a redirect rather than a page.
            if (href == "logout")
            {
                Assert.Equal("/login", Redirect(response));
                continue;
            }
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var page = await response.Content.ReadAsStringAsync();
            // Every other page must render the shared header with an h3 title.
            Assert.Matches("<div class=\"header-title animation\">\\s*<div[^>]*><div><h3>\\w+", page);
        }

        // After logout the session is gone, so the protected page redirects again.
        Assert.Equal("/login", Redirect(await browser.GetAsync("/timesheet")));
    }

    [Fact]
    public async Task An_employee_sees_only_the_timesheet_and_cannot_open_employees()
    {
        await SignIn("juan@company.example", "Juan123!");

        var home = await browser.GetStringAsync("/timesheet");
        Assert.Contains("Timesheet", home);
        Assert.DoesNotContain("href=\"employee\"", home);
        // The employee page answers a plain employee with a redirect instead of the page.
        Assert.Equal(HttpStatusCode.Redirect, (await browser.GetAsync("/employee")).StatusCode);
    }
}

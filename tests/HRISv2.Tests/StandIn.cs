using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Bunit;
using HRISv2.Manager;
using HRISv2.Models.Common;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.FluentUI.AspNetCore.Components;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace HRISv2.Tests;

/// <summary>
/// Starts the HRIS API stand-in (stubs/HrisApi) on a free loopback port, freshly seeded, and
/// points DBConn at it: the components call it with their own HttpClient.
/// </summary>
public sealed class StandIn : IDisposable
{
    private readonly Process process;

    public StandIn()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
        var root = output;
        while (!Directory.Exists(Path.Combine(root.FullName, "stubs"))) root = root.Parent!;
        var dll = Path.Combine(root.FullName, "stubs", "HrisApi", "bin", output.Parent!.Name, output.Name, "HrisApi.dll");

        Url = $"http://127.0.0.1:{port}";
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {Url} --ApiKey {Key}")
        {
            WorkingDirectory = Path.GetDirectoryName(dll)!,
            RedirectStandardOutput = true,
        })!;
        process.OutputDataReceived += (_, e) => { if (e.Data != null) lock (Mail) Mail.Add(e.Data); };
        process.BeginOutputReadLine();

        using var client = new HttpClient();
        for (var i = 0; ; i++)
        {
            try { client.GetAsync(Url).Result.Dispose(); break; }
            catch when (i < 100) { Thread.Sleep(100); }
        }
        DBConn.HttpString = Url;
        DBConn.ApiKeyString = Key;
    }

    public const string Key = "test-key";
    public string Url { get; }

    /// <summary>What the stand-in wrote to its console: the mail it would have sent.</summary>
    public List<string> Mail { get; } = new();

    public void Dispose()
    {
        process.Kill(true);
        process.Dispose();
    }
}

/// <summary>
/// A bUnit context with the services that Program registers, and a signed-in user's session
/// where the components read it (IHttpContextAccessor).
/// </summary>
public abstract class PageTest : BunitContext, IClassFixture<StandIn>
{
    protected readonly StandIn api;
    protected readonly GlobalVariable globalVariable = new();
    protected readonly DefaultHttpContext http = new();

    protected PageTest(StandIn api)
    {
        this.api = api;
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddFluentUIComponents();
        Services.AddSingleton(globalVariable);
        Services.AddSingleton<IHttpContextAccessor>(new HttpContextAccessor { HttpContext = http });
        Services.AddSingleton(new HttpClient());
        Services.AddDataProtection();
        Services.AddScoped<ProtectedSessionStorage>();
        Services.AddSingleton<IAuthenticationService>(auth);
        http.Session = new TestSession();
        http.RequestServices = Services;
    }

    /// <summary>What the components signed in (the cookie's principal) and whether they signed out.</summary>
    protected readonly RecordingAuthentication auth = new();

    protected sealed class RecordingAuthentication : IAuthenticationService
    {
        public ClaimsPrincipal SignedIn;
        public bool SignedOut;
        public Task<AuthenticateResult> AuthenticateAsync(HttpContext context, string scheme) => Task.FromResult(AuthenticateResult.NoResult());
        public Task ChallengeAsync(HttpContext context, string scheme, AuthenticationProperties properties) => Task.CompletedTask;
        public Task ForbidAsync(HttpContext context, string scheme, AuthenticationProperties properties) => Task.CompletedTask;
        public Task SignInAsync(HttpContext context, string scheme, ClaimsPrincipal principal, AuthenticationProperties properties) { SignedIn = principal; return Task.CompletedTask; }
        public Task SignOutAsync(HttpContext context, string scheme, AuthenticationProperties properties) { SignedOut = true; return Task.CompletedTask; }
    }

    protected void SignedInAs(int id, int employeeType, string password = "", string accountStatus = "6")
    {
        http.Session.SetString("Id", id.ToString());
        http.Session.SetString("EmployeeType", employeeType.ToString());
        http.Session.SetString("AccountStatus", accountStatus);
        http.Session.SetString("CurrentPassword", password);
    }

    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Finds and fires on the renderer's own thread, so no render from an earlier handler that is
    /// still running comes between the two.
    /// </summary>
    protected static void Do<T>(IRenderedComponent<T> cut, Action action) where T : Microsoft.AspNetCore.Components.IComponent =>
        cut.InvokeAsync(action).GetAwaiter().GetResult();

    /// <summary>Answers Ok in the confirmation dialog and waits for the deletion message to go.</summary>
    protected void ConfirmDeletion<T>(IRenderedComponent<T> cut) where T : Microsoft.AspNetCore.Components.IComponent
    {
        Do(cut, () => cut.Find(".modal-pop-up button.desactivate").Click());
        cut.WaitForAssertion(() => Assert.Contains("Deletion Successful!", cut.Markup), Wait);
        Eventually(() => globalVariable.successMessage == "");
    }

    /// <summary>Calls the stand-in directly, as another user or program would, and gives its answer.</summary>
    protected static string Api(string path, object body)
    {
        using var client = new HttpClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", DBConn.ApiKeyString);
        using var content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
        return client.PostAsync(DBConn.HttpString + path, content).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>While it lives, DBConn points at a loopback port where nothing listens.</summary>
    protected sealed class Unreachable : IDisposable
    {
        private readonly string url = DBConn.HttpString;

        public Unreachable()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            DBConn.HttpString = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
        }

        public void Dispose() => DBConn.HttpString = url;
    }

    /// <summary>The text of the error banner, once it shows.</summary>
    protected static string ErrorBanner<T>(IRenderedComponent<T> cut) where T : Microsoft.AspNetCore.Components.IComponent
    {
        var text = "";
        cut.WaitForAssertion(() => Assert.NotEqual("", text = cut.Find(".error__title").TextContent.Trim()), Wait);
        return text;
    }

    /// <summary>Waits for what a handler does after its awaits, where no render tells of it.</summary>
    protected static void Eventually(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, Wait));

    private sealed class TestSession : ISession
    {
        private readonly Dictionary<string, byte[]> values = new();
        public bool IsAvailable => true;
        public string Id => "test";
        public IEnumerable<string> Keys => values.Keys;
        public void Clear() => values.Clear();
        public Task CommitAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
        public Task LoadAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
        public void Remove(string key) => values.Remove(key);
        public void Set(string key, byte[] value) => values[key] = value;
        public bool TryGetValue(string key, out byte[] value) => values.TryGetValue(key, out value);
    }
}

/*
 * Configures and starts the Blazor Server app. It copies the DBConn settings into the static
 * DBConn class before the services are built. It registers Fluent UI, session, an HttpClient per
 * scope, the scoped GlobalVariable, and cookie authentication that sends signed-out users to
 * /login. It also maps a /logout endpoint that clears the session, signs out and redirects.
 */
using HRISv2.Components;
using HRISv2.Manager;
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.FluentUI.AspNetCore.Components;

var builder = WebApplication.CreateBuilder(args);

// The ?? "" fallback keeps each setting non-null when its key is missing from configuration.
DBConn.HttpString = builder.Configuration["DBConn:HttpString"] ?? "";
DBConn.ApiKeyString = builder.Configuration["DBConn:ApiKeyString"] ?? "";
DBConn.Pathsx = builder.Configuration["DBConn:Pathsx"] ?? "";

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddFluentUIComponents();
builder.Services.AddHttpContextAccessor();
builder.Services.AddDistributedMemoryCache();
builder.Services.AddSession();
// Each scope gets its own new HttpClient. No base address or header is set on it here.
builder.Services.AddScoped(_ => new HttpClient());
builder.Services.AddScoped<GlobalVariable>();
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
    .AddCookie(options => options.LoginPath = "/login");
builder.Services.AddAuthorization();
builder.Services.AddCascadingAuthenticationState();

var app = builder.Build();

// UseSession comes before the endpoint mappings so that /logout can use context.Session.
app.UseSession();
app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();

app.UseStaticFiles();
app.MapStaticAssets();
app.MapGet("/logout", async (HttpContext context) =>
{
    context.Session.Clear();
    await context.SignOutAsync();
    return Results.Redirect("/login");
});
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();

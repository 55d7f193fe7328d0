/*
 * Checks the HTTP session when the menu starts and redirects as needed. With no user id in the
 * session, it signs out and goes to /login. With an account status of "1003", it sends the user to
 * the change-password page unless they are already there or on logout. It also keeps theme mode
 * and office color state.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.FluentUI.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Win32;
using HRISv2.Models.Common;

namespace HRISv2.Components.Layout;

public partial class NavMenu
{
    [Inject]
    NavigationManager navigationManager { get; set; }


    [Inject] private IHttpContextAccessor HttpContextAccessor { get; set; }
    [Inject] IHttpContextAccessor Accessor { get; set; }
    [Inject] IJSRuntime JS { get; set; }
    [Inject] GlobalVariable globalVariable { get; set; }



    /// <summary>
    /// The local variable in OnInitializedAsync hides this field, so that method never writes to
    /// it.
    /// </summary>
    string session = "";

    private bool expanded = true;

    public DesignThemeModes Mode { get; set; }

    public OfficeColor? OfficeColor { get; set; }



    private void OnLoaded(LoadedEventArgs e)
    {
    }

    private void OnLuminanceChanged(LuminanceChangedEventArgs e)
    {
    }

    private void PickRandomColor()
    {
        // skipDefault: true leaves the default color out of the random pick.
        OfficeColor = Microsoft.FluentUI.AspNetCore.Components.OfficeColorUtilities.GetRandom(skipDefault: true);
    }

    protected override async Task OnInitializedAsync()
    {
        // check if user is logged in
        var session = HttpContextAccessor.HttpContext?.Session;
        
        var UserId = session?.GetString("Id");


        var userType = session?.GetString("AccountStatus");

        if (string.IsNullOrWhiteSpace(UserId))
        {
            // With no HttpContext, a completed task is awaited, so sign-out is skipped instead of
            // throwing. Execution goes on after the redirect, so the status check below still
            // runs.
            await (HttpContextAccessor.HttpContext?.SignOutAsync() ?? Task.CompletedTask);
            navigationManager.NavigateTo("/login", forceLoad: false);
        }

        // check if first time logging in and redirect to change password page
        if (userType == "1003")
        {
            var currentUri = navigationManager.Uri;
            var changePasswordUri = $"{navigationManager.BaseUri}security/change-password";
            var logoutUri = $"{navigationManager.BaseUri}logout";

            // Compares full absolute URIs, ignoring case, so a query string or trailing slash
            // counts as a different page.
            if (!string.Equals(currentUri, changePasswordUri, StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(currentUri, logoutUri, StringComparison.OrdinalIgnoreCase))
            {
                navigationManager.NavigateTo("/security/change-password", forceLoad: false);
            }
        }
    }

}

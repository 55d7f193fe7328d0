/*
 * Renders the employee list, the employee form wizard and the employee type pages with bUnit
 * against the shared StandIn server, which the PageTest base passes in. Each test signs in through
 * SignedInAs, renders a component and waits with WaitForAssertion or Eventually, because data
 * arrives asynchronously after the first render. Interactions go through the base Do helper. Some
 * tests change server data directly through Api, or cut the server off with Unreachable, to check
 * what the page then shows. Several assertions read the shared globalVariable state, such as the
 * QR id and the success and error messages.
 */
using System.Text;
using Bunit;
using HRISv2.Components.Layout.Qr;
using HRISv2.Components.Pages.Maintenance.Employee.EmployeeList;
using HRISv2.Components.Pages.Maintenance.Employee.EmployeeType;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.FluentUI.AspNetCore.Components;
using Xunit;

namespace HRISv2.Tests;

/// <summary>Jobs 12 and 15: the employee list.</summary>
public class EmployeeListTests : PageTest
{
    public EmployeeListTests(StandIn api) : base(api) { }

    /// <summary>
    /// Waits for a seeded name so the list has loaded before any test clicks in it.
    /// </summary>
    private IRenderedComponent<_employee_list> Open()
    {
        SignedInAs(1, 1);
        var cut = Render<_employee_list>();
        cut.WaitForAssertion(() => Assert.Contains("Maria Santos", cut.Markup), Wait);
        return cut;
    }

    /// <summary>
    /// Collapses the paginator's whitespace so a check like "12 items" matches however the text is
    /// broken across lines.
    /// </summary>
    private static string Items(IRenderedComponent<_employee_list> cut) =>
        System.Text.RegularExpressions.Regex.Replace(cut.Find(".paginator").TextContent, @"\s+", " ");

    [Fact]
    public void Pages_searches_and_deletes_one_employee_or_the_selected_ones()
    {
        var cut = Open();
        // Twelve seeded employees fill a first page of ten, leaving two on the next page.
        Assert.Equal(10, cut.FindAll("tbody tr").Count);
        Assert.Contains("12 items", Items(cut));
        Do(cut, () => cut.Find("fluent-button[aria-label='Go to next page']").Click());
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count), Wait);
        Do(cut, () => cut.Find("fluent-button[aria-label='Go to first page']").Click());

        Do(cut, () => cut.Find(".table-search-bar").Change("reyes"));
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")), Wait);
        // Clearing the search brings back the full first page.
        Do(cut, () => cut.FindAll("button").Single(b => b.TextContent == "clear").Click());
        cut.WaitForAssertion(() => Assert.Equal(10, cut.FindAll("tbody tr").Count), Wait);

        // The row's action toggle reveals its Delete button; after confirming, the count drops
        // from 12 to 11.
        Do(cut, () => cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Pedro")).QuerySelector(".show-action").Click());
        Do(cut, () => cut.FindAll("fluent-button").Single(b => b.TextContent.Trim() == "Delete").Click());
        ConfirmDeletion(cut);
        cut.WaitForAssertion(() => Assert.Contains("11 items", Items(cut)), Wait);
        Assert.DoesNotContain("Pedro", cut.Markup);

        // Clicking a row's first cell selects it; two selections are listed as "Ana, Juan", and
        // the bulk delete then removes both, from 11 to 9.
        Do(cut, () => cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Ana")).QuerySelector("td").Click());
        Do(cut, () => cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Juan")).QuerySelector("td").Click());
        Assert.Contains("Ana, Juan", cut.Markup);
        Do(cut, () => cut.FindAll("button").Single(b => b.InnerHtml.Contains("pencil.svg")).Click());
        Do(cut, () => cut.Find("button.delete").Click());
        ConfirmDeletion(cut);
        cut.WaitForAssertion(() => Assert.Contains("9 items", Items(cut)), Wait);
        Assert.DoesNotContain("Juan", cut.Find("tbody").TextContent);
        // A bulk delete leaves unselected employees in place.
        Assert.Contains("Maria Santos", cut.Find("tbody").TextContent);
    }

    [Fact]
    public void Exports_the_list_as_CSV_and_imports_a_chosen_file()
    {
        var cut = Open();
        Do(cut, () => cut.FindAll("button").Single(b => b.InnerHtml.Contains("pencil.svg")).Click());
        Do(cut, () => cut.Find("button.export").Click());
        // The export goes to the browser through a JS call; its second argument is the file as
        // Base64, decoded here to UTF-8 CSV text.
        Eventually(() => JSInterop.Invocations["downloadFileFromBytes"].Count == 1);
        var csv = Encoding.UTF8.GetString(Convert.FromBase64String((string)JSInterop.Invocations["downloadFileFromBytes"][0].Arguments[1]));
        Assert.Contains("EMP-0002,Juan Dela Cruz,Engineering,Software Developer,juan@company.example,Male", csv);

        Do(cut, () => cut.FindAll("button").Single(b => b.InnerHtml.Contains("pencil.svg")).Click());
        Do(cut, () => cut.Find("button.import").Click());
        Do(cut, () => cut.FindAll("button").Single(b => b.TextContent == "Download template").Click());
        // The template download passes its file name as the second argument.
        Assert.Equal("employee-template.csv", JSInterop.Invocations["downloadCsvTemplate"][0].Arguments[1]);

        Do(cut, () => cut.FindAll("button").Single(b => b.InnerHtml.Contains("pencil.svg")).Click());
        Do(cut, () => cut.Find("button.import").Click());
        // A two-column CSV with one row is uploaded, then confirmed; the import dialog closing and
        // the loading flag being off show the import finished.
        cut.FindComponent<Microsoft.AspNetCore.Components.Forms.InputFile>().UploadFiles(InputFileContent.CreateFromText("First Name,Last Name\nLea,Cruz\n", "new.csv"));
        Do(cut, () => cut.FindAll(".modal button").Single(b => b.TextContent.Trim() == "OK").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#importFile")), Wait);
        Assert.False(globalVariable.isConfirmationLoadingShow);
    }

    [Fact]
    public void Shows_an_employees_QR_code_for_download()
    {
        var cut = Open();
        // The first fluent-button in Maria's row opens her QR code.
        Do(cut, () => cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Maria")).QuerySelector("fluent-button").Click());

        cut.WaitForAssertion(() => Assert.StartsWith("data:image/png;base64,", cut.Find("img[alt='QR Code']").GetAttribute("src")), Wait);
        // The download name is built from the first and last name.
        Assert.Equal("Maria_Santos_qr_code.png", cut.Find("a[download]").GetAttribute("download"));
        Assert.Equal("QR-0001", globalVariable.QrId);
    }
}

/// <summary>Job 13: the employee form, added step by step and edited.</summary>
public class EmployeeFormTests : PageTest
{
    public EmployeeFormTests(StandIn api) : base(api) { }

    /// <summary>
    /// Id 0 opens an empty form for a new employee; another id loads that employee. The region list
    /// loading marks the form as ready.
    /// </summary>
    private IRenderedComponent<EmployeeForm> Open(int id)
    {
        SignedInAs(1, 1);
        var cut = Render<EmployeeForm>(p => p.Add(x => x.Id, id));
        cut.WaitForAssertion(() => Assert.Contains("CALABARZON", cut.Markup), Wait);
        return cut;
    }

    private static void Set(IRenderedComponent<EmployeeForm> cut, string selector, string value) =>
        Do(cut, () => cut.Find(selector).Change(value));

    /// <summary>Next, then waits until the wizard moves on or the step shows why it does not.</summary>
    private static void Next(IRenderedComponent<EmployeeForm> cut, string label = "Next")
    {
        var wizard = cut.FindComponent<FluentWizard>();
        var step = wizard.Instance.Value;
        Do(cut, () => cut.FindAll("fluent-button").Last(b => b.TextContent.Trim() == label).Click());
        if (label == "Next")
            cut.WaitForAssertion(() => Assert.True(wizard.Instance.Value != step || Messages(cut).Length > 0), Wait);
    }

    /// <summary>
    /// Gives only the non-empty validation summary texts.
    /// </summary>
    private static string[] Messages(IRenderedComponent<EmployeeForm> cut) =>
        cut.FindAll(".ValidationSummary").Select(m => m.TextContent).Where(m => m != "").ToArray();

    /// <summary>
    /// Drops each select's first option and keeps the choices after it.
    /// </summary>
    private static string[] Options(IRenderedComponent<EmployeeForm> cut, string select) =>
        cut.FindAll(select + " option").Skip(1).Select(o => o.TextContent).ToArray();

    [Fact]
    public void Adds_an_employee_step_by_step_each_step_checking_its_fields()
    {
        var cut = Open(0);
        var nav = Services.GetRequiredService<NavigationManager>();

        // Next on an untouched first step stays put and lists the required fields.
        Next(cut);
        Assert.Contains("The Department field is required.", Messages(cut));
        foreach (var (select, value) in new[] { ("#department", "2"), ("#Position", "2"), ("#PositionLevel", "1"), ("#userType", "3"), ("#employeeType", "1"), ("#manager", "1"), ("#gender", "Female") })
            Set(cut, select, value);
        foreach (var (input, value) in new[] { ("#lname", "Cruz"), ("#fname", "Lea"), ("#email", "lea"), ("#contactNumber", "09171234567") })
            Set(cut, input, value);
        Next(cut);
        Assert.Empty(Messages(cut));

        Next(cut);
        // The government ID step requires all four numbers, in this order.
        Assert.Equal(new[] { "The sss field is required.", "The pagibig field is required.", "The philhealth field is required.", "The tin field is required." }, Messages(cut));
        foreach (var input in new[] { "#sssNumber", "#pagibigNumber", "#philhealth", "#tin" })
            Set(cut, input, "12-345");
        Next(cut);

        Next(cut);
        Assert.Contains("The SalaryType field is required.", Messages(cut));
        Set(cut, "#salaryType", "1");
        Set(cut, "#payrollType", "2");
        // Rate and days in month are found by their bound field names.
        Set(cut, "input[name='_formData3.Rate']", "650");
        Set(cut, "input[name='_formData3.DaysInMonth']", "22");
        Next(cut);

        Set(cut, "#country", "Philippines");
        Set(cut, "#region", "CALABARZON");
        // The address selects cascade: a region fills the provinces, a province the cities, a city
        // the barangays.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Cavite", "Laguna" }, Options(cut, "#province")), Wait);
        Set(cut, "#province", "Laguna");
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Calamba" }, Options(cut, "#city")), Wait);
        Set(cut, "#city", "Calamba");
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Real" }, Options(cut, "#barangay")), Wait);
        Next(cut);
        // Barangay is the only address field still empty, so it is the only message.
        Assert.Equal(new[] { "The Barangay field is required." }, Messages(cut));
        Set(cut, "#barangay", "Real");
        Next(cut);

        Do(cut, () => cut.Find("input[name='_formData5.ContactName']").Change("Mario Cruz"));
        Do(cut, () => cut.Find("input[name='_formData5.Relationship']").Change("Father"));
        Do(cut, () => cut.Find("input[name='_formData5.ContactNumber']").Change("09179999999"));
        Next(cut, "Done");

        // A successful save navigates back to the employee list and sends the new employee a
        // first-password mail.
        Eventually(() => nav.Uri == "http://localhost/employee");
        Assert.Contains(api.Mail, m => m.Contains("lea@company.example") && m.Contains("first password"));
        var saved = Open(13); // twelve employees are seeded
        Assert.Equal("Lea", saved.Find("#fname").GetAttribute("value"));
        Assert.Equal("Philippines", saved.Find("#country").GetAttribute("value"));
        Assert.Equal(new[] { "Real" }, Options(saved, "#barangay"));
    }

    /// <summary>
    /// Builds an upload result whose local file is a temporary file with PDF header text; Name and
    /// LocalFile are set by reflection.
    /// </summary>
    private static FluentInputFileEventArgs Uploaded(string name)
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "%PDF-1.4");
        var file = new FluentInputFileEventArgs();
        typeof(FluentInputFileEventArgs).GetProperty(nameof(file.Name))!.SetValue(file, name);
        typeof(FluentInputFileEventArgs).GetProperty(nameof(file.LocalFile))!.SetValue(file, new FileInfo(path));
        return file;
    }

    /// <summary>
    /// Blocks until the upload handler has finished.
    /// </summary>
    private static void Upload(IRenderedComponent<EmployeeForm> cut, string uploader, string name) =>
        Uploading(cut, uploader, name).GetAwaiter().GetResult();

    private static Task Uploading(IRenderedComponent<EmployeeForm> cut, string uploader, string name)
    {
        // Finds the single uploader whose Id or AnchorId matches, then raises its completion
        // callback on the renderer's dispatcher with one file.
        var input = cut.FindComponents<FluentInputFile>().Single(c => c.Instance.Id == uploader || c.Instance.AnchorId == uploader);
        return input.InvokeAsync(() => input.Instance.OnCompleted.InvokeAsync(new[] { Uploaded(name) }));
    }

    /// <summary>Uploads, and gives the error that the form shows meanwhile.</summary>
    private string Refused(IRenderedComponent<EmployeeForm> cut, string uploader, string name)
    {
        // The banner is read before the upload task is awaited.
        var upload = Uploading(cut, uploader, name);
        var error = ErrorBanner(cut);
        upload.GetAwaiter().GetResult();
        return error;
    }

    /// <summary>
    /// Counts the files kept under an upload folder, subfolders included, relative to the current
    /// directory; a missing folder counts as zero.
    /// </summary>
    private static int Kept(string kind) =>
        Directory.Exists($"wwwroot/upload/employee/{kind}") ? Directory.GetFiles($"wwwroot/upload/employee/{kind}", "*", SearchOption.AllDirectories).Length : 0;

    [Fact]
    public void Refuses_files_of_other_kinds_and_uploads_the_server_does_not_record()
    {
        var cut = Open(7);
        // Counts taken before and compared after show refused files were never written to disk.
        var (documents, pictures) = (Kept("required_document"), Kept("profile"));
        Assert.Equal("TIN File Upload Failed! Please upload file in pdf format.", Refused(cut, "my-tin-file-uploader", "notes.html"));
        Assert.StartsWith("Profile Picture Upload Failed!", Refused(cut, "MyUploadLoadingButton", "face.html"));
        Assert.Equal((documents, pictures), (Kept("required_document"), Kept("profile")));

        Api("/Employee/DeleteV2", new[] { new { Id = 7 } }); // another HR user removes the employee
        // Once the employee is deleted on the server, every document upload is refused with
        // "Employee not found".
        Assert.Equal("TIN File Upload Failed! Employee not found.", Refused(cut, "my-tin-file-uploader", "tin.pdf"));
        Assert.Equal("SSS File Upload Failed! Employee not found.", Refused(cut, "my-sss-file-uploader", "sss.pdf"));
        Assert.Equal("Other File Upload Failed! Employee not found.", Refused(cut, "my-other-file-uploader", "other.pdf"));
        // No document link appears and the document count is unchanged.
        Assert.Empty(cut.FindAll("a[target=_blank]"));
        Assert.Equal(documents, Kept("required_document"));
    }

    [Fact]
    public void Edits_an_employee_with_a_short_address_and_no_emergency_contact()
    {
        // The employee is saved with an address holding only a country and given one SSS document,
        // both straight through the API.
        Api("/Employee/Save", new { id = "9", firstName = "Fely", email = "fely@company.example", rate = "650", daysInMonth = "22", address = "Philippines" });
        Api("/Employee/SaveRequiredDocuments", new[] { new { EmployeeId = 9, FileType = "sss", FileName = "fely-sss.pdf", FilePath = "/upload/fely-sss.pdf" } });

        var cut = Open(9);

        Assert.Equal("Philippines", cut.Find("#country").GetAttribute("value"));
        // The stored document is listed by its file name.
        Assert.Equal("fely-sss.pdf", cut.Find("a[target=_blank] span").TextContent);
    }

    [Fact]
    public void Shows_why_the_server_refuses_to_save()
    {
        // Changing the email to "ana" clashes with an existing employee.
        var cut = Open(2);
        Set(cut, "#email", "ana");
        for (var step = 0; step < 4; step++) Next(cut);
        Next(cut, "Done");

        Assert.Equal("That email is already used.", ErrorBanner(cut));
        // The refused save leaves the page where it was instead of moving to the list.
        Assert.Equal("http://localhost/", Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public void Edits_an_employee_with_its_saved_values_and_its_documents()
    {
        var cut = Open(3);
        Assert.Equal("Ana", cut.Find("#fname").GetAttribute("value"));
        Assert.Equal("3", cut.Find("#department").GetAttribute("value"));
        // The city list is filled from the saved province, so it holds only that province's city.
        Assert.Equal(new[] { "Bacoor" }, Options(cut, "#city"));

        Upload(cut, "my-sss-file-uploader", "sss card.pdf");
        Upload(cut, "my-other-file-uploader", "diploma.pdf");
        Upload(cut, "my-other-file-uploader", "clearance.pdf");
        var links = cut.FindAll("a[target=_blank] span").Select(a => a.TextContent).ToArray();
        Assert.Equal(3, links.Length);
        // Stored names get a prefix and have spaces replaced, so "sss card.pdf" ends in
        // "_sss_card.pdf"; links keep upload order, making clearance the third.
        Assert.EndsWith("_sss_card.pdf", links[0]);
        Assert.EndsWith("_clearance.pdf", links[2]);

        // The last close icon belongs to the clearance document.
        Do(cut, () => cut.FindAll("img[src='/svg/close-icon.svg']").Last().Click());
        cut.WaitForAssertion(() => Assert.Contains("Other File Deleted Successful!", cut.Markup), Wait);
        Assert.Equal(2, cut.FindAll("a[target=_blank]").Count);
        // Reopening the form shows two links too, so the deletion reached the server.
        Assert.Equal(2, Open(3).FindAll("a[target=_blank]").Count);

        Upload(cut, "MyUploadLoadingButton", "ana.png");
        var picture = cut.Find(".profile-image img").GetAttribute("src");
        Assert.EndsWith("_ana.png", picture);
        for (var step = 0; step < 4; step++) Next(cut);
        Next(cut, "Done");
        Eventually(() => Services.GetRequiredService<NavigationManager>().Uri == "http://localhost/employee");
        // The uploaded picture survives saving and reopening.
        Assert.Equal(picture, Open(3).Find(".profile-image img").GetAttribute("src"));
    }
}

/// <summary>Job 14: employee types.</summary>
public class EmployeeTypeTests : PageTest
{
    public EmployeeTypeTests(StandIn api) : base(api) { }

    /// <summary>
    /// Waits for the success text, then for the shared message to clear, so the next step starts
    /// without the old message on the page.
    /// </summary>
    private void Save(IRenderedComponent<_employee_type> cut, string title, string description)
    {
        Do(cut, () => cut.Find("#title").Change(title));
        Do(cut, () => cut.Find("#description").Change(description));
        Do(cut, () => cut.FindAll("button").Single(b => b.TextContent == "Continue").Click());
        cut.WaitForAssertion(() => Assert.Contains("Employee Type successfully Saved", cut.Markup), Wait);
        Eventually(() => globalVariable.successMessage == "");
    }

    private static void RowAction(IRenderedComponent<_employee_type> cut, string row, string action)
    {
        // Opens the row's action toggle only when the action is not already visible in that row.
        if (!cut.FindAll("tbody tr").Single(r => r.TextContent.Contains(row)).TextContent.Contains(action))
            Do(cut, () => cut.FindAll("tbody tr").Single(r => r.TextContent.Contains(row)).QuerySelector(".show-action").Click());
        Do(cut, () => cut.FindAll("tbody tr").Single(r => r.TextContent.Contains(row)).QuerySelectorAll("fluent-button").Single(b => b.TextContent.Trim() == action).Click());
    }

    [Fact]
    public void Adds_with_a_schedule_edits_the_row_it_opened_and_deletes_one_or_the_selected()
    {
        SignedInAs(1, 1);
        var cut = Render<_employee_type>();
        // Two employee types are seeded; searching "part" leaves one.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count), Wait);
        Do(cut, () => cut.Find(".table-search-bar").Change("part"));
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")), Wait);
        Do(cut, () => cut.FindAll("button").Single(b => b.TextContent == "clear").Click());

        Do(cut, () => cut.FindAll("button").Single(b => b.InnerHtml.Contains("pencil.svg")).Click());
        Do(cut, () => cut.Find("button.add").Click());
        // The schedule select loads its options before one is chosen.
        cut.WaitForAssertion(() => Assert.Contains("Flexible hours", cut.Find("#schedule").TextContent), Wait);
        Do(cut, () => cut.Find("#schedule").Change("2"));
        Save(cut, "Contractual", "Fixed term");
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count), Wait);

        RowAction(cut, "Contractual", "Edit");
        Assert.Equal("Contractual", cut.Find("#title").GetAttribute("value"));
        Assert.Equal("Fixed term", cut.Find("#description").GetAttribute("value"));
        Save(cut, "Contractual", "Six months");
        cut.WaitForAssertion(() => Assert.Contains("Six months", cut.Find("tbody").TextContent), Wait);
        // Still three rows, so the edit changed the opened row instead of adding one.
        Assert.Equal(3, cut.FindAll("tbody tr").Count);

        RowAction(cut, "Contractual", "Delete");
        ConfirmDeletion(cut);
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count), Wait);

        // Selecting the first row's cell and using the bulk delete removes that type, leaving one.
        Do(cut, () => cut.FindAll("tbody tr")[0].QuerySelector("td").Click());
        Do(cut, () => cut.FindAll("button").Single(b => b.InnerHtml.Contains("pencil.svg")).Click());
        Do(cut, () => cut.Find("button.delete").Click());
        ConfirmDeletion(cut);
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")), Wait);
    }
}

/// <summary>Employee types: deletes, saves and paging that go beyond the job's own steps.</summary>
public class EmployeeTypeRuleTests : PageTest
{
    public EmployeeTypeRuleTests(StandIn api) : base(api) { }

    private IRenderedComponent<_employee_type> Open()
    {
        SignedInAs(1, 1);
        var cut = Render<_employee_type>();
        cut.WaitForAssertion(() => Assert.Contains("Part-time", cut.Find("tbody").TextContent), Wait);
        return cut;
    }

    private static int Rows(IRenderedComponent<_employee_type> cut, string text) =>
        cut.FindAll("tbody tr").Count(r => r.TextContent.Contains(text));

    [Fact]
    public void Deletes_only_what_was_chosen_and_says_when_the_server_cannot_be_reached()
    {
        var cut = Open();
        Do(cut, () => cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Part-time")).QuerySelector(".show-action").Click());
        Do(cut, () => cut.FindAll("fluent-button").Single(b => b.TextContent.Trim() == "Delete").Click());
        // Cancelling the confirmation deletes nothing.
        Do(cut, () => cut.Find(".modal-pop-up button.cancel").Click());
        Do(cut, () => cut.FindAll("button").Single(b => b.InnerHtml.Contains("pencil.svg")).Click());
        // A bulk delete with no rows checked, even when confirmed, keeps every row.
        Do(cut, () => cut.Find("button.delete").Click()); // nothing is checked
        ConfirmDeletion(cut);
        Assert.Equal(1, Rows(cut, "Part-time"));

        Do(cut, () => cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Part-time")).QuerySelector(".show-action").Click());
        Do(cut, () => cut.FindAll("fluent-button").Single(b => b.TextContent.Trim() == "Delete").Click());
        // While Unreachable is in scope the confirmed delete fails and shows the connection error.
        using (new Unreachable())
        {
            Do(cut, () => cut.Find(".modal-pop-up button.desactivate").Click());
            Assert.Contains("refused", ErrorBanner(cut));
        }
        // After the error clears, the row is still there.
        Eventually(() => globalVariable.errorMessage == "");
        Assert.Equal(1, Rows(cut, "Part-time"));
    }

    [Fact]
    public void Continue_saves_once_however_often_it_is_clicked_and_says_when_the_server_cannot_be_reached()
    {
        var cut = Open();
        Do(cut, () => cut.FindAll("button").Single(b => b.InnerHtml.Contains("pencil.svg")).Click());
        Do(cut, () => cut.Find("button.add").Click());
        Do(cut, () => cut.Find("#title").Change("Seasonal"));
        using (new Unreachable())
        {
            Do(cut, () => cut.Find("button.btn-continue").Click());
            // The failed save keeps the typed title in the field, so Continue can be tried again.
            Assert.Contains("REFUSED", ErrorBanner(cut));
        }
        Eventually(() => globalVariable.errorMessage == "");
        Assert.Equal("Seasonal", cut.Find("#title").GetAttribute("value"));

        Do(cut, () => cut.Find("button.btn-continue").Click());
        Do(cut, () => cut.Find("button.btn-continue").Click());
        cut.WaitForAssertion(() => Assert.Contains("Employee Type successfully Saved", cut.Markup), Wait);
        Eventually(() => globalVariable.successMessage == "");
        // Two quick clicks after that still store the type only once, as the server's record total
        // for that search shows.
        Assert.Contains("\"TotalRecord\":1,", Api("/EmployeeType/EmployeeTypeList", new { search = "Seasonal" }));
    }

    [Fact]
    public void Pages_through_more_than_ten_types()
    {
        // Nine added types plus the two seeded make eleven, more than a page of ten.
        for (var i = 1; i <= 9; i++)
            Api("/EmployeeType/SaveEmployeeType", new { employeeTypeId = 0, employeeTypeTitle = $"Type {i:00}", employeeTypeDescription = "Added" });
        var cut = Open();
        // "Type 09" is not on the first page and appears on the next one.
        Assert.Equal(0, Rows(cut, "Type 09"));

        Do(cut, () => cut.Find("fluent-button[aria-label='Go to next page']").Click());
        cut.WaitForAssertion(() => Assert.Equal(1, Rows(cut, "Type 09")), Wait);
    }
}

/*
 * Drives the Timesheet page and its modals against the API as different seeded users. It covers
 * the list, full-time and part-time clocking, manual entry, details, delete, and a failed call.
 * TimesheetTest signs in through the session, renders the page and waits for its grid. Its helpers
 * find rows and menu items by text and run each click on the renderer's thread. Shows waits for
 * each message and then for both message fields to clear before the next action.
 * TimesheetDeleteTests is a separate class, so xUnit gives it its own StandIn fixture. Its deletes
 * therefore never change the logs the other tests count.
 */
using AngleSharp.Dom;
using Bunit;
using HRISv2.Components.Pages.Timesheet;
using Xunit;

namespace HRISv2.Tests;

/// <summary>Jobs 6 to 11: the timesheet list, clocking, manual entry, details and delete.</summary>
public class TimesheetTests : TimesheetTest
{
    public TimesheetTests(StandIn api) : base(api) { }

    [Fact]
    public void Lists_own_logs_of_the_chosen_dates_with_total_search_and_paging()
    {
        // User 2 has no logs in the default range, so the total reads 0.00. Choosing 20 days back
        // brings in 12 logs totalling 91.50, which the page shows 10 at a time.
        var cut = Open(2, 1);
        Assert.Contains("0.00", cut.Find("div[style='float: right;']").TextContent);

        ChooseRange(cut, 20);
        Shows(cut, "Page 1 of 2");
        Assert.Contains("91.50", cut.Find("div[style='float: right;']").TextContent);
        Assert.Equal(10, cut.FindAll("tbody tr").Count);

        // Page 2 holds the remaining entries 11 and 12, so it shows two rows.
        Do(cut, () => cut.FindAll("button").Single(b => b.TextContent == "Next").Click());
        Shows(cut, "Showing 11 to 12  of 12 entries");
        Assert.Equal(2, cut.FindAll("tbody tr").Count);

        // The search narrows the 12 logs to the 3 whose text contains "Meeting".
        Do(cut, () => cut.Find(".table-search-bar").Change("Meeting"));
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count), Wait);
        Assert.All(cut.FindAll("tbody tr"), r => Assert.Contains("Meeting", r.TextContent));
    }

    [Fact]
    public void Full_time_time_in_takes_a_break_ends_it_with_time_in_then_times_out()
    {
        // As employee type 1, a time-in offers a select with three options. Picking lunchin starts
        // the lunch break and hides the select.
        var cut = Open(1, 1);

        Click(cut, "Time In");
        Shows(cut, "Time in successful");
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("select.form-select option").Count), Wait);

        Do(cut, () => cut.Find("select.form-select").Change("lunchin"));
        Shows(cut, "Lunch break started");
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("select.form-select")), Wait);

        // A time-in during lunch ends the break. The select comes back with only the two other
        // breaks.
        Click(cut, "Time In");
        Shows(cut, "Lunch break ended");
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Break Am", "Break Pm" }, cut.FindAll("select.form-select option").Select(o => o.TextContent)), Wait);

        Click(cut, "Time Out");
        Shows(cut, "Time out successful");
        // A second time-out with no open log gives the not-timed-in message.
        Click(cut, "Time Out");
        Shows(cut, "You have not timed in yet.");
    }

    [Fact]
    public void Part_time_time_in_asks_a_task_pauses_and_plays_then_times_out_with_a_break()
    {
        // As employee type 2, Time In opens a modal. Its Apply needs a task and then a
        // description, and each missing field gives its own message.
        var cut = Open(3, 2);

        Click(cut, "Time In");
        Assert.Contains("Timein", cut.Find(".modal-title").TextContent);
        Do(cut, () => cut.FindAll(".modal button").Single(b => b.TextContent == "Apply").Click());
        Shows(cut, "Please select a task to log time for.");

        Click(cut, "Time In");
        Do(cut, () => cut.Find("#task").Change("2"));
        Do(cut, () => cut.FindAll(".modal button").Single(b => b.TextContent == "Apply").Click());
        Shows(cut, "Please enter a task description for the timelog.");

        Click(cut, "Time In");
        Do(cut, () => cut.Find("#task").Change("2"));
        Do(cut, () => cut.Find(".modal textarea").Change("Weekly sync"));
        Do(cut, () => cut.FindAll(".modal button").Single(b => b.TextContent == "Apply").Click());
        Shows(cut, "Time in successful");
        cut.WaitForAssertion(() => Assert.Contains("Meeting", cut.Find("tbody").TextContent), Wait);

        // The first button in the row pauses the running task, and the same button resumes it.
        Do(cut, () => Row(cut, "Meeting").QuerySelector("fluent-button").Click());
        Shows(cut, "Task paused.");
        Do(cut, () => Row(cut, "Meeting").QuerySelector("fluent-button").Click());
        Shows(cut, "Task resumed.");

        // The time-out modal shows a description box only after break 14 is chosen, and that
        // description is then required.
        Click(cut, "Time Out");
        Assert.Contains("Timeout", cut.Find(".modal-title").TextContent);
        Assert.Empty(cut.FindAll(".modal textarea"));
        Do(cut, () => cut.Find("#break").Change("14"));
        Assert.Single(cut.FindAll(".modal textarea"));
        Do(cut, () => cut.FindAll(".modal button").Single(b => b.TextContent == "Apply").Click());
        Shows(cut, "Please enter a task description for the timelog.");

        Click(cut, "Time Out");
        Do(cut, () => cut.Find("#break").Change("14"));
        Do(cut, () => cut.Find(".modal textarea").Change("Clinic visit"));
        Do(cut, () => cut.FindAll(".modal button").Single(b => b.TextContent == "Apply").Click());
        Shows(cut, "Time out successful");
        // After time-out, the badge in the Meeting row must read 2.
        cut.WaitForAssertion(() => Assert.Contains("2", Row(cut, "Meeting").QuerySelector("span[style*='position: absolute']").TextContent), Wait);
    }

    /// <summary>
    /// Sets both times on today's date in the datetime-local format, for example
    /// 2024-05-01T09:00:00, then task and description, and applies. The time-out selector is
    /// narrowed to the datetime-local input.
    /// </summary>
    private void FillManual(IRenderedComponent<Timesheet> cut, string task, string description, string timeIn, string timeOut)
    {
        var day = DateTime.Today.ToString("yyyy-MM-dd");
        Do(cut, () => cut.Find("#timein").Change($"{day}T{timeIn}:00"));
        Do(cut, () => cut.Find("input[type=datetime-local]#timeout").Change($"{day}T{timeOut}:00"));
        Do(cut, () => cut.Find("#task").Change(task));
        Do(cut, () => cut.Find("#customDateRangeModal textarea").Change(description));
        Do(cut, () => cut.FindAll("#customDateRangeModal button").Single(b => b.TextContent == "Apply").Click());
    }

    [Fact]
    public void Manual_entry_checks_its_fields_adds_and_edits_and_adds_again_after_an_edit()
    {
        var cut = Open(4, 1);

        // Apply with nothing filled, then with only a task, must each give their own message
        // before a real save.
        Click(cut, "Manual Entry");
        Assert.Contains("Add Timelogs", cut.Find("#customDateRangeModal").TextContent);
        Do(cut, () => cut.FindAll("#customDateRangeModal button").Single(b => b.TextContent == "Apply").Click());
        Shows(cut, "Please select a task to log time for.");
        Do(cut, () => cut.Find("#task").Change("2"));
        Do(cut, () => cut.FindAll("#customDateRangeModal button").Single(b => b.TextContent == "Apply").Click());
        Shows(cut, "Please enter a task description for the timelog.");

        // 09:00 to 12:30 is 3.5 hours, shown as 3.50. The edit moves the end to 13:30, giving
        // 4.50.
        FillManual(cut, "2", "Planning", "09:00", "12:30");
        Shows(cut, "Manual entry saved.");
        cut.WaitForAssertion(() => Assert.Contains("3.50", Row(cut, "Meeting").TextContent), Wait);

        RowAction(cut, "Meeting", "Edit");
        cut.WaitForAssertion(() => Assert.Equal("Planning", cut.Find("#customDateRangeModal textarea").GetAttribute("value")), Wait);
        Assert.Contains("Edit Timelogs", cut.Find("#customDateRangeModal").TextContent);
        FillManual(cut, "2", "Planning", "09:00", "13:30");
        Shows(cut, "Timelog updated.");
        cut.WaitForAssertion(() => Assert.Contains("4.50", Row(cut, "Meeting").TextContent), Wait);

        // After an edit, Manual Entry must open as "Add Timelogs" again and add a second row,
        // leaving the edited row at 4.50.
        Click(cut, "Manual Entry");
        Assert.Contains("Add Timelogs", cut.Find("#customDateRangeModal").TextContent);
        FillManual(cut, "3", "Notes", "14:00", "15:00");
        Shows(cut, "Manual entry saved.");
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count), Wait);
        Assert.Contains("4.50", Row(cut, "Meeting").TextContent);

        var clocked = Open(5, 1); // seeded yesterday, 08:00 to 17:00 with a clocked hour of lunch
        ChooseRange(clocked, 1);
        clocked.WaitForAssertion(() => Row(clocked, "Development"), Wait);
        RowAction(clocked, "Development", "Edit");
        // The edit form loads the seeded break into the number field as 1. With that kept, 09:00
        // to 13:00 is 4 hours minus 1, which gives 3.00.
        clocked.WaitForAssertion(() => Assert.Equal("1", clocked.Find("input[type=number]").GetAttribute("value")), Wait);
        FillManual(clocked, "1", "Coding", "09:00", "13:00");
        Shows(clocked, "Timelog updated.");
        clocked.WaitForAssertion(() => Assert.Contains("3.00", Row(clocked, "Development").TextContent), Wait);

        // User 6 clocks in and out as type 2, choosing break 11 with no description, which this
        // break accepts. The log is then edited to 09:00–12:00, and 3.00 is the full span.
        var partTime = Open(6, 2);
        Click(partTime, "Time In");
        Do(partTime, () => partTime.Find("#task").Change("3"));
        Do(partTime, () => partTime.Find(".modal textarea").Change("Manual"));
        Do(partTime, () => partTime.FindAll(".modal button").Single(b => b.TextContent == "Apply").Click());
        Shows(partTime, "Time in successful");
        Click(partTime, "Time Out");
        Do(partTime, () => partTime.Find("#break").Change("11"));
        Do(partTime, () => partTime.FindAll(".modal button").Single(b => b.TextContent == "Apply").Click());
        Shows(partTime, "Time out successful");
        RowAction(partTime, "Documentation", "Edit");
        partTime.WaitForAssertion(() => Assert.Equal("Manual", partTime.Find("#customDateRangeModal textarea").GetAttribute("value")), Wait);
        FillManual(partTime, "3", "Manual", "09:00", "12:00");
        Shows(partTime, "Timelog updated.");
        partTime.WaitForAssertion(() => Assert.Contains("3.00", Row(partTime, "Documentation").TextContent), Wait);
    }

    [Fact]
    public void Details_show_the_sessions_status_and_the_reason_of_a_declined_log()
    {
        var cut = Open(2, 1);
        ChooseRange(cut, 20);
        cut.WaitForAssertion(() => Row(cut, "Declined"), Wait);

        // The clickable span opens the details dialog. The declined log shows its reason and its
        // 7.50 hours.
        Do(cut, () => Row(cut, "Declined").QuerySelector("span[style='cursor: pointer']").Click());
        cut.WaitForAssertion(() => Assert.Contains("Left early without approval.", cut.Find("fluent-dialog").TextContent), Wait);
        Assert.Contains("7.50 hrs", cut.Find("fluent-dialog").TextContent);

        Do(cut, () => cut.FindAll("fluent-dialog button").Single(b => b.TextContent == "Close").Click());
        Assert.Empty(cut.FindAll("fluent-dialog"));

        // An approved log's details carry no reason line.
        Do(cut, () => Row(cut, "Approved").QuerySelector("span[style='cursor: pointer']").Click());
        cut.WaitForAssertion(() => Assert.Contains("Approved", cut.Find("fluent-dialog").TextContent), Wait);
        Assert.DoesNotContain("Reason", cut.Find("fluent-dialog").TextContent);
    }

    [Fact]
    public void Details_of_a_running_log_show_no_time_out()
    {
        var cut = Open(8, 1);
        Click(cut, "Time In");
        Shows(cut, "Time in successful");

        Do(cut, () => Row(cut, "Pending").QuerySelector("span[style='cursor: pointer']").Click());
        cut.WaitForAssertion(() => Assert.Contains("Time Out", cut.Find("fluent-dialog").TextContent), Wait);
        // The second light box holds the time-out value. For a log still running, its strong text
        // is empty.
        Assert.Equal("", cut.FindAll("fluent-dialog .bg-light")[1].QuerySelector("strong").TextContent);
    }

    [Fact]
    public void A_part_time_time_in_that_cannot_reach_the_server_says_so_and_stays_open()
    {
        var cut = Open(9, 2);
        Click(cut, "Time In");
        Do(cut, () => cut.Find("#task").Change("2"));
        Do(cut, () => cut.Find(".modal textarea").Change("Weekly sync"));
        // The Apply runs while DBConn points at a closed port, so the error banner names the
        // refused connection. The modal must stay open after the failure.
        using (new Unreachable())
        {
            Do(cut, () => cut.FindAll(".modal button").Single(b => b.TextContent == "Apply").Click());
            Assert.Contains("refused", ErrorBanner(cut));
        }
        Assert.Contains("Timein", cut.Find(".modal-title").TextContent);
    }
}

/// <summary>Delete changes the seeded logs that the list tests read: it has a stand-in of its own.</summary>
public class TimesheetDeleteTests : TimesheetTest
{
    public TimesheetDeleteTests(StandIn api) : base(api) { }

    [Fact]
    public void Deletes_one_log_from_its_menu_or_the_selected_ones_after_confirmation()
    {
        var cut = Open(2, 1);
        ChooseRange(cut, 20);
        cut.WaitForAssertion(() => Assert.Equal(10, cut.FindAll("tbody tr").Count), Wait);
        // Reads N from "of N entries" in the markup, so the count covers every page and not only
        // the 10 rows shown.
        int Total() => int.Parse(System.Text.RegularExpressions.Regex.Match(cut.Markup, @"of (\d+) entries").Groups[1].Value);
        var total = Total();

        // Deleting from one row's menu removes one log. Selecting the first two rows and using the
        // toolbar Delete removes two more, three in all.
        RowAction(cut, "Approved", "Delete");
        Assert.Contains("Delete Timelogs", cut.Find(".modal-pop-up").TextContent);
        ConfirmDeletion(cut);
        Assert.Equal(total - 1, Total());

        Do(cut, () => cut.FindAll("tbody tr")[0].QuerySelector("td").Click());
        Do(cut, () => cut.FindAll("tbody tr")[1].QuerySelector("td").Click());
        Do(cut, () => cut.FindAll("fluent-button").Single(b => b.TextContent.Trim() == "Delete").Click());
        ConfirmDeletion(cut);
        Assert.Equal(total - 3, Total());
    }
}

public abstract class TimesheetTest : PageTest
{
    protected TimesheetTest(StandIn api) : base(api) { }

    protected IRenderedComponent<Timesheet> Open(int id, int employeeType)
    {
        SignedInAs(id, employeeType);
        var cut = Render<Timesheet>();
        cut.WaitForAssertion(() => Assert.Contains("fluent-data-grid", cut.Markup), Wait);
        return cut;
    }

    /// <summary>
    /// Exactly one dropdown item must contain the text; Single throws on none or on several.
    /// </summary>
    protected static void Click(IRenderedComponent<Timesheet> cut, string action) =>
        Do(cut, () => cut.FindAll(".dropdown-item").Single(e => e.TextContent.Contains(action)).Click());

    /// <summary>
    /// Waits for a message, then for it to go: the message components render their text only
    /// when they appear, so the next action waits until the last message has gone.
    /// </summary>
    protected void Shows(IRenderedComponent<Timesheet> cut, string text)
    {
        cut.WaitForAssertion(() => Assert.Contains(text, cut.Markup), Wait);
        // Both globals must be empty, so a success or an error message left showing holds back the
        // next action.
        Eventually(() => globalVariable.successMessage == "" && globalVariable.errorMessage == "");
    }

    protected static void RowAction(IRenderedComponent<Timesheet> cut, string row, string action)
    {
        // The button is looked up again on each call, because a render replaces the row's
        // elements.
        IElement Button() => Row(cut, row).QuerySelectorAll("fluent-button").Single(b => b.TextContent.Trim() == action);
        Do(cut, () => Row(cut, row).QuerySelector(".show-action").Click());
        cut.WaitForAssertion(() => Button(), Wait);
        Do(cut, () => Button().Click());
    }

    /// <summary>
    /// First throws when no row matches, so inside WaitForAssertion this doubles as waiting for the
    /// row to appear.
    /// </summary>
    protected static IElement Row(IRenderedComponent<Timesheet> cut, string text) =>
        cut.FindAll("tbody tr").First(r => r.TextContent.Contains(text));

    /// <summary>
    /// Opens the range picker and moves only the start date back by daysAgo days. Apply must be the
    /// one button whose text is exactly "Apply".
    /// </summary>
    protected static void ChooseRange(IRenderedComponent<Timesheet> cut, int daysAgo)
    {
        Do(cut, () => cut.Find("button.btn-primary").Click());
        Do(cut, () => cut.Find("#startDate").Change(DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd")));
        Do(cut, () => cut.FindAll("button").Single(b => b.TextContent == "Apply").Click());
    }
}

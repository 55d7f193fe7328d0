// Stand-in for the HRIS API server that HRISv2 calls at DBConn.HttpString (the real server can't
// be had). A small ASP.NET Core minimal API: the data lives in memory, seeded at start from
// seed.json, and every call reads or changes it. Mail (verification codes, a new employee's first
// password) is written to this program's console instead of being sent.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

var apiKey = app.Configuration["ApiKey"];
var db = Db.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
var gate = new SemaphoreSlim(1, 1);

app.Use(async (context, next) =>
{
    if (context.Request.Headers.Authorization.ToString() != $"Bearer {apiKey}")
    {
        context.Response.StatusCode = 401;
        await context.Response.WriteAsync("Unauthorized");
        return;
    }
    await gate.WaitAsync();
    try { await next(); } finally { gate.Release(); }
});

static IResult Text(string text, int status = 200) => Results.Text(text, "text/plain", Encoding.UTF8, status);

// ---------- User ----------
app.MapPost("/User/Login", async (HttpRequest r) =>
{
    var b = await Body(r);
    var e = db.ByEmail(Str(b["_email"]));
    if (e == null || e.Password != Str(b["_password"])) return Text("Invalid email or password.", 400);
    return Results.Json(new { e.Id, e.EmployeeType, e.UserType, e.AccountStatus, Fullname = e.Fullname });
});
app.MapPost("/User/SearchAccount", async (HttpRequest r) =>
{
    var b = await Body(r);
    var e = db.ByEmail(Str(b["_email"]));
    if (e == null) return Text("No account uses that email.");
    e.VerificationCode = Random.Shared.Next(100000, 1000000).ToString();
    Console.WriteLine($"[mail to {e.Email}] Your HRIS verification code is {e.VerificationCode}");
    return Text("Ok");
});
app.MapPost("/User/SearchAccountByVerificationCode", async (HttpRequest r) =>
{
    var b = await Body(r);
    var e = db.ByEmail(Str(b["_email"]));
    return e != null && e.VerificationCode != null && e.VerificationCode == Str(b["_code"]) ? Text("Ok") : Text("The code is not valid.");
});
app.MapPost("/User/SaveNewPassword", async (HttpRequest r) =>
{
    var b = await Body(r);
    var e = db.ByEmail(Str(b["_email"]));
    if (e == null || e.VerificationCode == null || e.VerificationCode != Str(b["_code"])) return Text("The code is not valid.");
    if (Str(b["_password"]).Length == 0) return Text("The password is empty.");
    e.Password = Str(b["_password"]);
    e.VerificationCode = null;
    e.AccountStatus = "6";
    return Text("Ok");
});
app.MapPost("/User/ChangePassword", async (HttpRequest r) =>
{
    var b = await Body(r);
    var e = db.Employees.FirstOrDefault(x => x.Id == Int(b["EmployeeId"]));
    if (e == null) return Text("Account not found.");
    if (e.Password != Str(b["CurrentPassword"])) return Text("Wrong password.");
    e.Password = Str(b["NewPassword"]);
    e.AccountStatus = "6";
    return Text("Ok");
});

// ---------- Time logs ----------
app.MapPost("/TimeLogs/TimelogsList_v2", async (HttpRequest r) =>
{
    var b = await Body(r);
    var start = Date(b["StartDate"]) ?? DateTime.Today;
    var end = Date(b["EndDate"]) ?? DateTime.Today;
    var search = Str(b["SearchTerm"]).ToLower();
    var rows = db.Timelogs.Where(t => t.UserId == Int(b["UserId"]) && t.Date.Date >= start.Date && t.Date.Date <= end.Date)
        .OrderByDescending(t => t.Date).ThenByDescending(t => t.Id)
        .Select(t => new { Id = t.Id.ToString(), Date = t.Date.ToString("yyyy-MM-dd"), Task = db.TaskTitle(t.TaskId), RenderedHours = t.Rendered().ToString("0.00"), StatusName = t.Status, TimeOut = t.TimeOut?.ToString("s"), isRunning = t.IsRunning, LogsLine = t.Lines.Count })
        .Where(x => search == "" || $"{x.Date} {x.Task} {x.StatusName}".ToLower().Contains(search)).ToList();
    var total = rows.Sum(x => decimal.Parse(x.RenderedHours));
    return Results.Json(new[] { Page(rows, Int(b["Page"]), Int(b["PageSize"]), "data", ("TotalRenderedHours", total.ToString("0.00"))) });
});
app.MapPost("/TimeLogs/DeleteTimelogsById", async (HttpRequest r) =>
{
    var ids = (await Body(r)).AsArray().Select(x => Int(x?["Id"])).ToHashSet();
    db.Timelogs.RemoveAll(t => ids.Contains(t.Id));
    return Text("Deleted");
});
app.MapPost("/TimeLogs/GetLastTimeInStatus", async (HttpRequest r) =>
{
    var open = db.OpenLog(Int((await Body(r))["UserId"]));
    var onBreak = open?.OpenBreak();
    return Results.Json(new
    {
        status = open == null ? "timeout" : onBreak == null ? "timein" : onBreak + "out",
        isBreakAmAvailable = open != null && onBreak == null && open.Breaks.All(x => x.Kind != "breakam"),
        isLunchAvailable = open != null && onBreak == null && open.Breaks.All(x => x.Kind != "lunch"),
        isBreakPmAvailable = open != null && onBreak == null && open.Breaks.All(x => x.Kind != "breakpm"),
        isTimeOutAvailable = open != null,
        isTimeInAvailable = open == null || onBreak != null,
    });
});
app.MapPost("/TimeLogs/CLockIn", async (HttpRequest r) =>
{
    var b = await Body(r);
    var open = db.OpenLog(Int(b["UserId"]));
    var status = Str(b["Status"]);
    if (status == "timein")
    {
        if (open != null) return Text("You are already timed in.", 400);
        db.Add(new Timelog { UserId = Int(b["UserId"]), Date = DateTime.Today, TimeIn = DateTime.Now });
        return Text($"Time in successful at {DateTime.Now:hh:mm tt}.");
    }
    var kind = status.EndsWith("in") ? status[..^2] : "";
    if (!Timelog.BreakNames.ContainsKey(kind)) return Text("Unknown action.", 400);
    if (open == null) return Text("You have not timed in yet.", 400);
    if (open.OpenBreak() != null || open.Breaks.Any(x => x.Kind == kind)) return Text($"{Timelog.BreakNames[kind]} is not available.", 400);
    open.Breaks.Add(new Break { Kind = kind, Start = DateTime.Now });
    return Text($"{Timelog.BreakNames[kind]} started. Time In again when you are back.");
});
app.MapPost("/TimeLogs/CLockOut", async (HttpRequest r) =>
{
    var b = await Body(r);
    var open = db.OpenLog(Int(b["UserId"]));
    if (open == null) return Text("You have not timed in yet.", 400);
    var status = Str(b["Status"]);
    var onBreak = open.Breaks.FirstOrDefault(x => x.End == null);
    if (status == "timeout")
    {
        open.Close(DateTime.Now);
        return Text($"Time out successful. Rendered hours: {open.Rendered():0.00}.");
    }
    if (onBreak == null || status != onBreak.Kind + "out") return Text("That break is not open.", 400);
    onBreak.End = DateTime.Now;
    return Text($"{Timelog.BreakNames[onBreak.Kind]} ended. Welcome back.");
});
app.MapPost("/TimeLogs/CLockPartTime", async (HttpRequest r) =>
{
    var b = await Body(r);
    var userId = Int(b["userId"]);
    var open = db.OpenLog(userId);
    if (Str(b["type"]) == "timein")
    {
        if (open != null) return Text("Please time out your running task first.", 400);
        var now = DateTime.Now;
        db.Add(new Timelog { UserId = userId, Date = DateTime.Today, TimeIn = now, TaskId = Int(b["taskId"]), Remarks = Str(b["taskDescription"]), PartTime = true, Lines = { new Line { Start = now } } });
        return Text($"Time in successful at {now:hh:mm tt}.");
    }
    if (open == null) return Text("You have no running task to time out.", 400);
    open.BreakTypeId = Int(b["taskId"]);
    open.BreakDescription = Str(b["taskDescription"]);
    open.Close(DateTime.Now);
    return Text($"Time out successful. Rendered hours: {open.Rendered():0.00}.");
});
app.MapPost("/TimeLogs/CLockPausePartTime", async (HttpRequest r) =>
{
    var b = await Body(r);
    var log = db.Timelogs.FirstOrDefault(t => t.Id == Int(b["TimeLogsId"]) && t.UserId == Int(b["UserId"]) && t.PartTime && t.TimeOut == null);
    if (log == null) return Text("That task is not running.", 400);
    if (Str(b["Status"]) == "pause")
    {
        if (!log.IsRunning) return Text("The task is already paused.", 400);
        log.Lines[^1].End = DateTime.Now;
        return Text("Task paused.");
    }
    if (log.IsRunning) return Text("The task is already running.", 400);
    log.Lines.Add(new Line { Start = DateTime.Now });
    return Text("Task resumed.");
});
app.MapPost("/TimeLogs/ManualEntry", async (HttpRequest r) =>
{
    var b = await Body(r);
    DateTime? timeIn = Date(b["TimeIn"]), timeOut = Date(b["TimeOut"]);
    if (timeIn == null || timeOut == null || timeOut <= timeIn) return Text("Time out must be later than time in.", 400);
    var log = Int(b["Id"]) == 0 ? db.Add(new Timelog { UserId = Int(b["UserId"]) }) : db.Timelogs.FirstOrDefault(t => t.Id == Int(b["Id"]));
    if (log == null) return Text("Timelog not found.", 404);
    log.Date = (Date(b["Date"]) ?? timeIn.Value).Date;
    log.TimeIn = timeIn;
    log.TimeOut = timeOut;
    log.LunchHours = Dec(b["TotalLunchHours"]);
    log.Breaks.Clear(); // the entry's times and break replace the clocked breaks and sessions
    log.PartTime = false;
    log.TaskId = Int(b["TaskId"]);
    log.Remarks = Str(b["Remarks"]);
    log.Status = "Pending";
    return Text(Int(b["Id"]) == 0 ? "Manual entry saved." : "Timelog updated.");
});
app.MapPost("/TimeLogs/GetTimelogsById", async (HttpRequest r) =>
{
    var id = Int((await Body(r))["Id"]);
    var t = db.Timelogs.FirstOrDefault(x => x.Id == id);
    if (t == null) return Text("Timelog not found.", 404);
    return Results.Json(new { t.Id, t.UserId, t.Date, TimeIn = t.TimeIn?.ToString("s"), TimeOut = t.TimeOut?.ToString("s"), RenderedHours = t.Rendered(), TotalLunchHours = t.BreakHours(), t.TaskId, t.Remarks, t.ApprovalReason });
});
app.MapPost("/TimeLogs/GetTimelogsWithDetailsById", async (HttpRequest r) =>
{
    var id = Int((await Body(r))["ID"]);
    var t = db.Timelogs.FirstOrDefault(x => x.Id == id);
    if (t == null) return Results.Json(Array.Empty<object>());
    var e = db.Employees.First(x => x.Id == t.UserId);
    return Results.Json(new[] { new
    {
        Id = t.Id.ToString(), TimeIn = t.TimeIn?.ToString("s"), TimeOut = t.TimeOut?.ToString("s"), RenderedHours = t.Rendered().ToString("0.00"),
        e.Fname, e.Lname, EmployeeID = e.EmployeeId, e.FilePath, StatusName = t.Status, t.ApprovalReason, t.Remarks,
        Task = db.TaskTitle(t.TaskId), TaskDescription = t.Remarks, TotalLunchHours = t.BreakHours().ToString("0.00"),
        TimeLogsLine = t.Lines.Select(l => new { StartTime = l.Start, EndTime = l.End, TotalHours = Math.Round((decimal)((l.End ?? l.Start) - l.Start).TotalHours, 2) }),
    } });
});
app.MapPost("/TimeLogs/ScanQr", async (HttpRequest r) =>
{
    var code = Str((await Body(r))["value"]);
    var e = db.Employees.FirstOrDefault(x => x.QrEmployeeId == code);
    if (e == null) return Text($"No employee has the QR code \"{code}\".", 404);
    var open = db.OpenLog(e.Id);
    if (open != null)
    {
        open.Close(DateTime.Now);
        return Text($"{e.Fullname} timed out at {DateTime.Now:hh:mm tt}.");
    }
    db.Add(new Timelog { UserId = e.Id, Date = DateTime.Today, TimeIn = DateTime.Now });
    return Text($"{e.Fullname} timed in at {DateTime.Now:hh:mm tt}.");
});

// ---------- Look-up lists ----------
app.MapGet("/Task/TaskList", () => db.Lists["tasks"]);
app.MapGet("/Task/BreakList", () => db.Lists["breaks"]);
app.MapGet("/Department/DepartmentList", () => db.Lists["departments"]);
app.MapGet("/Position/PositionList", () => db.Lists["positions"]);
app.MapGet("/Position/PositionLevelList", () => db.Lists["positionLevels"]);
app.MapGet("/UserType/UserTypeList", () => db.Lists["userTypes"]);
app.MapGet("/SalaryType/SalaryTypeList", () => db.Lists["salaryTypes"]);
app.MapGet("/PayrollType/PayrollTypeList", () => db.Lists["payrollTypes"]);
app.MapGet("/Schedule/ScheduleList", () => db.Lists["schedules"]);
app.MapGet("/Address/GetRegionList", () => db.Lists["regions"]);
app.MapPost("/Address/GetProvinceList", async (HttpRequest r) => db.Children("provinces", "region_Id", Str((await Body(r))["regionId"])));
app.MapPost("/Address/GetCityList", async (HttpRequest r) => db.Children("cities", "province_Id", Str((await Body(r))["provinceId"])));
app.MapPost("/Address/GetBarangayList", async (HttpRequest r) => db.Children("barangays", "city_Id", Str((await Body(r))["cityId"])));

// ---------- Employees ----------
app.MapPost("/Employee/EmployeeListV2", async (HttpRequest r) =>
{
    var b = await Body(r);
    var search = Str(b["search"]).ToLower();
    var rows = db.Employees.Select(e => new
    {
        e.Id, e.EmployeeId, e.QrEmployeeId, FilePath = e.FilePath ?? "", e.Fname, e.Lname, e.Fullname, e.Email, e.Gender,
        Department = db.Name("departments", e.Department, "departmentName"), Position = db.Name("positions", e.Position, "name"),
    }).Where(x => search == "" || $"{x.Fullname} {x.Email} {x.Department} {x.Position} {x.EmployeeId}".ToLower().Contains(search)).ToList();
    return Results.Json(new[] { Page(rows, Int(b["page"]), Int(b["pageSize"]), "Data") });
});
app.MapPost("/Employee/DeleteV2", async (HttpRequest r) =>
{
    var ids = (await Body(r)).AsArray().Select(x => Int(x?["Id"])).ToHashSet();
    db.Employees.RemoveAll(e => ids.Contains(e.Id));
    return Text("Deleted");
});
app.MapGet("/Employee/ExportEmployeeList", () =>
{
    var csv = new StringBuilder("Employee Id,Fullname,Department,Position,Email,Gender\n");
    foreach (var e in db.Employees)
        csv.AppendLine(string.Join(",", e.EmployeeId, e.Fullname, db.Name("departments", e.Department, "departmentName"), db.Name("positions", e.Position, "name"), e.Email, e.Gender));
    return Results.File(Encoding.UTF8.GetBytes(csv.ToString()), "text/csv", "employee-list.csv");
});
app.MapGet("/Employee/GetManager", () => db.Employees.Select(e => new { id = e.Id, name = e.Fullname }));
app.MapPost("/Employee/EmployeeFilteredById", async (HttpRequest r) =>
{
    var id = Int((await Body(r))["Id"]);
    var e = db.Employees.FirstOrDefault(x => x.Id == id);
    if (e == null) return Text("Employee not found.", 404);
    return Results.Json(new[] { new
    {
        e.Id, e.EmployeeId, e.QrEmployeeId, e.FilePath, e.Fname, e.Mname, e.Lname, e.Suffix, e.Fullname, e.Gender, e.Email, e.Cno,
        Department = e.Department.ToString(), Position = e.Position.ToString(), e.PositionLevelId, UserType = e.UserType.ToString(),
        EmployeeType = e.EmployeeType.ToString(), e.ManagerId, e.DateStarted, ssS_Number = e.Sss, pagIbig_MID_Number = e.Pagibig,
        philHealth_Number = e.Philhealth, tax_Identification_Number = e.Tin, SalaryType = e.SalaryType.ToString(),
        PayrollType = e.PayrollType.ToString(), e.Rate, e.DaysInMonth, e.Address,
        emergencyContacts = e.ContactName == "" ? [] : new[] { new { Name = e.ContactName, e.Relationship, PhoneNumber = e.ContactNumber } },
        documents = db.Documents.Where(d => d.EmployeeId == e.Id),
    } });
});
app.MapPost("/Employee/Save", async (HttpRequest r) =>
{
    var b = await Body(r);
    var isNew = Int(b["id"]) == 0;
    var e = isNew ? new Employee() : db.Employees.FirstOrDefault(x => x.Id == Int(b["id"]));
    if (e == null) return Text("Employee not found.", 404);
    if (db.Employees.Any(x => x != e && x.Email.Equals(Str(b["email"]), StringComparison.OrdinalIgnoreCase))) return Text("That email is already used.", 400);
    (e.Department, e.UserType, e.EmployeeType, e.Position) = (Int(b["department"]), Int(b["userType"]), Int(b["employeeType"]), Int(b["positionId"]));
    (e.Lname, e.Fname, e.Mname, e.Suffix, e.Email, e.Cno, e.Gender) = (Str(b["lastName"]), Str(b["firstName"]), Str(b["middleName"]), Str(b["suffix"]), Str(b["email"]), Str(b["mobile"]), Str(b["gender"]));
    (e.DateStarted, e.Address, e.SalaryType, e.PayrollType) = ((Date(b["dateHired"]) ?? DateTime.Today).ToString("yyyy-MM-dd"), Str(b["address"]), Int(b["salaryType"]), Int(b["payrollType"]));
    (e.PositionLevelId, e.ManagerId, e.Rate, e.DaysInMonth) = (Int(b["positionLevelId"]), Int(b["managerId"]), Str(b["rate"]), Str(b["daysInMonth"]));
    (e.Sss, e.Pagibig, e.Philhealth, e.Tin) = (Str(b["sss"]), Str(b["pagibig"]), Str(b["philhealth"]), Str(b["tin"]));
    (e.ContactName, e.Relationship, e.ContactNumber) = (Str(b["ContactName"]), Str(b["Relationship"]), Str(b["ContactNumber"]));
    if (Str(b["pictureData"]) != "") e.FilePath = Str(b["pictureData"]);
    if (!isNew) return Text("Employee updated.");
    e.Id = db.Employees.Select(x => x.Id).DefaultIfEmpty().Max() + 1;
    (e.EmployeeId, e.QrEmployeeId, e.Password, e.AccountStatus) = ($"EMP-{e.Id:0000}", $"QR-{e.Id:0000}", Str(b["password"]), Str(b["Status"]));
    db.Employees.Add(e);
    db.Documents.Where(d => d.EmployeeId == 0).ToList().ForEach(d => d.EmployeeId = e.Id);
    Console.WriteLine($"[mail to {e.Email}] Welcome to HRIS. Sign in with your email and this first password: {e.Password}");
    return Text("Employee saved.");
});
app.MapPost("/Employee/SaveRequiredDocuments", async (HttpRequest r) =>
{
    foreach (var d in (await Body(r)).AsArray())
    {
        var doc = new Document
        {
            EmployeeId = Int(d?["EmployeeId"] ?? d?["Id"]),
            FileType = Str(d?["FileType"] ?? d?["RequiredDocType"]),
            FileName = Str(d?["FileName"]),
            FilePath = Str(d?["FilePath"]),
        };
        if (doc.EmployeeId != 0 && db.Employees.All(e => e.Id != doc.EmployeeId)) return Text("Employee not found.", 404);
        if (doc.FileType != "other")
            db.Documents.Where(x => x.EmployeeId == doc.EmployeeId && x.FileType == doc.FileType).ToList().ForEach(x => x.isDeleted = true);
        doc.Id = db.Documents.Select(x => x.Id).DefaultIfEmpty().Max() + 1;
        db.Documents.Add(doc);
    }
    return Text("Saved");
});
app.MapPost("/Employee/DeleteRequiredDocuments", async (HttpRequest r) =>
{
    var b = await Body(r);
    var doc = db.Documents.FirstOrDefault(d => d.Id == Int(b["Id"] ?? b["DocumentId"]));
    if (doc != null) doc.isDeleted = true;
    return Text("Deleted");
});

// ---------- Employee types ----------
app.MapGet("/EmployeeType/eTypeList", () => db.EmployeeTypes.Select(t => new { id = t.Id, title = t.Title, description = t.Description, scheduleId = t.ScheduleId }));
app.MapPost("/EmployeeType/EmployeeTypeList", async (HttpRequest r) =>
{
    var b = await Body(r);
    var search = Str(b["search"]).ToLower();
    var rows = db.EmployeeTypes.Where(t => search == "" || $"{t.Title} {t.Description}".ToLower().Contains(search)).ToList();
    return Results.Json(new[] { Page(rows, Int(b["page"]), Int(b["pageSize"]), "items") });
});
app.MapPost("/EmployeeType/SaveEmployeeType", async (HttpRequest r) =>
{
    var b = await Body(r);
    if (Str(b["employeeTypeTitle"]).Trim() == "") return Text("The title is required.", 400);
    var t = Int(b["employeeTypeId"]) == 0 ? null : db.EmployeeTypes.FirstOrDefault(x => x.Id == Int(b["employeeTypeId"]));
    if (t == null)
    {
        if (Int(b["employeeTypeId"]) != 0) return Text("Employee type not found.", 404);
        t = new EmployeeType { Id = db.EmployeeTypes.Select(x => x.Id).DefaultIfEmpty().Max() + 1 };
        db.EmployeeTypes.Add(t);
    }
    (t.Title, t.Description) = (Str(b["employeeTypeTitle"]), Str(b["employeeTypeDescription"]));
    if (Int(b["employeeTypeSchedule"]) != 0) t.ScheduleId = Int(b["employeeTypeSchedule"]);
    return Text("Saved");
});
app.MapPost("/EmployeeType/EmployeeTypeArchive", async (HttpRequest r) =>
{
    var ids = (await Body(r)).AsArray().Select(x => Int(x?["id"])).ToHashSet();
    db.EmployeeTypes.RemoveAll(t => ids.Contains(t.Id));
    return Text("Archived");
});

app.Run();

// ---------- helpers ----------
static async Task<JsonNode> Body(HttpRequest r) =>
    JsonNode.Parse(await new StreamReader(r.Body).ReadToEndAsync(), new JsonNodeOptions { PropertyNameCaseInsensitive = true }) ?? new JsonObject();

static string Str(JsonNode? n) => n == null ? "" : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();

static int Int(JsonNode? n) => int.TryParse(Str(n), out var i) ? i : 0;

static decimal Dec(JsonNode? n) => decimal.TryParse(Str(n), System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : 0;

static DateTime? Date(JsonNode? n) => DateTime.TryParse(Str(n), out var d) ? d : null;

// One page of rows under the given name, with the paging fields the callers read.
static Dictionary<string, object?> Page<T>(List<T> rows, int page, int pageSize, string name, params (string, object)[] extra)
{
    pageSize = pageSize <= 0 ? 10 : pageSize;
    var totalPage = Math.Max(1, (int)Math.Ceiling(rows.Count / (double)pageSize));
    page = Math.Clamp(page, 1, totalPage);
    var result = new Dictionary<string, object?>
    {
        ["CurrentPage"] = page, ["TotalPage"] = totalPage, ["TotalRecord"] = rows.Count, ["PageSize"] = pageSize,
        [name] = rows.Skip((page - 1) * pageSize).Take(pageSize).ToList(),
    };
    foreach (var (key, value) in extra) result[key] = value;
    return result;
}

class Db
{
    public Dictionary<string, JsonArray> Lists { get; } = new();
    public List<Employee> Employees { get; set; } = new();
    public List<EmployeeType> EmployeeTypes { get; set; } = new();
    public List<Document> Documents { get; set; } = new();
    public List<Timelog> Timelogs { get; } = new();

    public static Db Load(string path)
    {
        var seed = JsonNode.Parse(File.ReadAllText(path), new JsonNodeOptions { PropertyNameCaseInsensitive = true })!.AsObject();
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        var db = new Db
        {
            Employees = seed["employees"].Deserialize<List<Employee>>(options)!,
            EmployeeTypes = seed["employeeTypes"].Deserialize<List<EmployeeType>>(options)!,
        };
        foreach (var name in new[] { "departments", "positions", "positionLevels", "userTypes", "schedules", "salaryTypes", "payrollTypes", "tasks", "breaks", "regions", "provinces", "cities", "barangays" })
            db.Lists[name] = seed[name]!.AsArray();
        foreach (var s in seed["timelogs"]!.AsArray())
        {
            var day = DateTime.Today.AddDays(-(int)s!["DaysAgo"]!);
            var log = db.Add(new Timelog
            {
                UserId = (int)s["UserId"]!, Date = day, TimeIn = day + TimeSpan.Parse((string)s["In"]!), TimeOut = day + TimeSpan.Parse((string)s["Out"]!),
                LunchHours = (decimal)s["LunchHours"]!, TaskId = (int)s["TaskId"]!, Status = (string)s["Status"]!, ApprovalReason = (string?)s["ApprovalReason"],
            });
            foreach (var k in s["Breaks"]?.AsArray() ?? [])
                log.Breaks.Add(new Break { Kind = (string)k!["Kind"]!, Start = day + TimeSpan.Parse((string)k["Start"]!), End = day + TimeSpan.Parse((string)k["End"]!) });
        }
        return db;
    }

    public Employee? ByEmail(string email) => Employees.FirstOrDefault(e => e.Email.Equals(email.Trim(), StringComparison.OrdinalIgnoreCase));

    public Timelog Add(Timelog t)
    {
        t.Id = Timelogs.Select(x => x.Id).DefaultIfEmpty().Max() + 1;
        Timelogs.Add(t);
        return t;
    }

    public Timelog? OpenLog(int userId) => Timelogs.LastOrDefault(t => t.UserId == userId && t.TimeIn != null && t.TimeOut == null);

    public string TaskTitle(int? id) => Name("tasks", id ?? 0, "title");

    public string Name(string list, int id, string field) => (string?)Lists[list].FirstOrDefault(x => (int)x!["id"]! == id)?[field] ?? "";

    public IEnumerable<JsonNode?> Children(string list, string parentKey, string parentId) => Lists[list].Where(x => (string?)x![parentKey] == parentId);
}

class Employee
{
    public int Id { get; set; }
    public string EmployeeId { get; set; } = "";
    public string QrEmployeeId { get; set; } = "";
    public string Fname { get; set; } = "";
    public string? Mname { get; set; }
    public string Lname { get; set; } = "";
    public string? Suffix { get; set; }
    public string Fullname => $"{Fname} {Lname}";
    public string Gender { get; set; } = "";
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string AccountStatus { get; set; } = "";
    public string? VerificationCode { get; set; }
    public string Cno { get; set; } = "";
    public int UserType { get; set; }
    public int EmployeeType { get; set; }
    public int Department { get; set; }
    public int Position { get; set; }
    public int PositionLevelId { get; set; }
    public int ManagerId { get; set; }
    public int SalaryType { get; set; }
    public int PayrollType { get; set; }
    public string Rate { get; set; } = "0";
    public string DaysInMonth { get; set; } = "0";
    public string DateStarted { get; set; } = "";
    public string Address { get; set; } = "";
    public string? FilePath { get; set; }
    public string Sss { get; set; } = "";
    public string Pagibig { get; set; } = "";
    public string Philhealth { get; set; } = "";
    public string Tin { get; set; } = "";
    public string ContactName { get; set; } = "";
    public string Relationship { get; set; } = "";
    public string ContactNumber { get; set; } = "";
}

class EmployeeType
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
    public string Description { get; set; } = "";
    public int ScheduleId { get; set; }
}

class Document
{
    public int Id { get; set; }
    public int EmployeeId { get; set; }
    public string FileType { get; set; } = "";
    public string FileName { get; set; } = "";
    public string FilePath { get; set; } = "";
    public bool isDeleted { get; set; }
}

class Line
{
    public DateTime Start { get; set; }
    public DateTime? End { get; set; }
}

class Break
{
    public string Kind { get; set; } = "";
    public DateTime Start { get; set; }
    public DateTime? End { get; set; }
}

class Timelog
{
    public static readonly Dictionary<string, string> BreakNames = new() { ["breakam"] = "Break AM", ["lunch"] = "Lunch break", ["breakpm"] = "Break PM" };

    public int Id { get; set; }
    public int UserId { get; set; }
    public DateTime Date { get; set; }
    public DateTime? TimeIn { get; set; }
    public DateTime? TimeOut { get; set; }
    public decimal LunchHours { get; set; }
    public int? TaskId { get; set; }
    public string Remarks { get; set; } = "";
    public string Status { get; set; } = "Pending";
    public string? ApprovalReason { get; set; }
    public bool PartTime { get; set; }
    public int? BreakTypeId { get; set; }
    public string BreakDescription { get; set; } = "";
    public List<Line> Lines { get; set; } = new();
    public List<Break> Breaks { get; } = new();

    public bool IsRunning => PartTime && TimeOut == null && Lines.Count > 0 && Lines[^1].End == null;

    public string? OpenBreak() => Breaks.FirstOrDefault(b => b.End == null)?.Kind;

    public decimal BreakHours() => LunchHours + (decimal)Breaks.Sum(b => ((b.End ?? b.Start) - b.Start).TotalHours);

    // A part-time log renders the sum of its sessions; any other, time out less time in and breaks.
    public decimal Rendered() => Math.Round(PartTime
        ? (decimal)Lines.Sum(l => ((l.End ?? l.Start) - l.Start).TotalHours)
        : TimeOut == null || TimeIn == null ? 0 : Math.Max(0, (decimal)(TimeOut.Value - TimeIn.Value).TotalHours - BreakHours()), 2);

    public void Close(DateTime now)
    {
        Breaks.Where(b => b.End == null).ToList().ForEach(b => b.End = now);
        if (IsRunning) Lines[^1].End = now;
        TimeOut = now;
    }
}

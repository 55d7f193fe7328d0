namespace HRISv2.Models
{
    /// <summary>
    /// One row of the timesheet list.
    /// </summary>
    public class TblTimelogs
    {
        public string Id { get; set; }
        public string Date { get; set; }
        public string Task { get; set; }
        public string RenderedHours { get; set; }
        public string StatusName { get; set; }
        public string TimeOut { get; set; }
        public bool isRunning { get; set; }
        public int LogsLine { get; set; }
        public bool Selected { get; set; }
    }

    /// <summary>
    /// One session (play to pause) of a part-time log.
    /// </summary>
    public class TimeLogsLine
    {
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public decimal? TotalHours { get; set; }
    }

    public class TblEmployeeTypeModel
    {
        public int? Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool Selected { get; set; }
    }
}

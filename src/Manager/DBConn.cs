namespace HRISv2.Manager
{
    /// <summary>
    /// Where the HRIS API server is and the bearer key it takes; Program fills these from the
    /// DBConn section of appsettings.json.
    /// </summary>
    public static class DBConn
    {
        public static string HttpString { get; set; } = "";
        public static string ApiKeyString { get; set; } = "";
        public static string Pathsx { get; set; } = "";
    }
}

namespace HRISv2.Models.Common
{
    /// <summary>
    /// The page fields that the list endpoints put on the first element of their answer.
    /// </summary>
    public class PaginationModel
    {
        public int CurrentPage { get; set; }
        public int TotalPage { get; set; }
        public int TotalRecord { get; set; }
    }
}

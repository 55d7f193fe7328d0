/*
 * Shapes the employee data the client receives. It holds the identity, contact, job,
 * government-number and pay fields, a nested list of emergency contacts and a nested list of
 * uploaded documents. Almost every field is a string or a nullable int, so a JSON null or a
 * missing value deserializes without error.
 */
namespace HRISv2.Models
{
    /// <summary>
    /// An employee as the list (names in Department and Position) and EmployeeFilteredById (the
    /// ids that the form's selects hold) send it.
    /// </summary>
    public class TblUsersModel
    {
        public int? Id { get; set; }
        /// <summary>
        /// EmployeeId is a string code kept apart from the numeric Id, so the two are not
        /// interchangeable.
        /// </summary>
        public string EmployeeId { get; set; }
        public string QrEmployeeId { get; set; }
        public string FilePath { get; set; }
        public string Fname { get; set; }
        public string Mname { get; set; }
        public string Lname { get; set; }
        public string Suffix { get; set; }
        /// <summary>
        /// Fullname is stored, not built here from Fname and Lname, so changing the name parts does
        /// not update it.
        /// </summary>
        public string Fullname { get; set; }
        public string Gender { get; set; }
        public string Email { get; set; }
        public string Cno { get; set; }
        public string Department { get; set; }
        public string Position { get; set; }
        public int? PositionLevelId { get; set; }
        public string UserType { get; set; }
        public string EmployeeType { get; set; }
        public int? ManagerId { get; set; }
        public string DateStarted { get; set; }
        public string ssS_Number { get; set; }
        public string pagIbig_MID_Number { get; set; }
        public string philHealth_Number { get; set; }
        public string tax_Identification_Number { get; set; }
        public string SalaryType { get; set; }
        public string PayrollType { get; set; }
        public string Rate { get; set; }
        public string DaysInMonth { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// The initializer gives an empty list when a new model is made, or when a JSON answer
        /// leaves this property out. Code that loops over it then needs no null check in those
        /// cases.
        /// </summary>
        public List<Tbl_UsersEmergencyContacts> emergencyContacts { get; set; } = new();
        /// <summary>
        /// Like emergencyContacts, this starts empty rather than null. Each entry carries its own
        /// isDeleted flag instead of being removed from the list.
        /// </summary>
        public List<Tbl_UsersRequiredDocuments> documents { get; set; } = new();
        public bool Selected { get; set; }
    }

    public class Tbl_UsersEmergencyContacts
    {
        public string Name { get; set; }
        public string Relationship { get; set; }
        public string PhoneNumber { get; set; }
    }

    public class Tbl_UsersRequiredDocuments
    {
        public int? Id { get; set; }
        public string FileType { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public bool isDeleted { get; set; }
    }
}

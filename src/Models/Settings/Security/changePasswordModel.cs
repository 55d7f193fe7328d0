namespace HRISv2.Models.Settings.Security
{
    public class changePasswordModel
    {
        public int EmployeeId { get; set; }
        public string NewPassword { get; set; }
        /// <summary>The password the user typed as the current one; the server checks it.</summary>
        public string CurrentPassword { get; set; }

        public changePasswordModel(int employeeId, string newPassword)
        {
            EmployeeId = employeeId;
            NewPassword = newPassword;
        }
    }
}

namespace HRISv2.Models.Settings.Security
{
    public class changePasswordModel
    {
        public int EmployeeId { get; set; }
        public string NewPassword { get; set; }

        public changePasswordModel(int employeeId, string newPassword)
        {
            EmployeeId = employeeId;
            NewPassword = newPassword;
        }
    }
}

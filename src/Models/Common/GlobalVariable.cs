/*
 * Holds plain get/set values and has no logic of its own. It keeps text for the page title, the
 * modal and confirmation headings and the success and error messages, plus a few ids, QR fields, a
 * date range and flags named for modals and loaders. No code here resets any value, so a value
 * stays until a caller changes it or the scope ends.
 */
namespace HRISv2.Models.Common
{
    /// <summary>
    /// State shared by the components of one user's circuit (registered as scoped). The messages
    /// start empty because the markup compares them with "".
    /// </summary>
    public class GlobalVariable
    {
        public string pageTitle { get; set; } = "";
        public string modalTitle { get; set; } = "";
        public string successMessage { get; set; } = "";
        public string errorMessage { get; set; } = "";
        public string confirmationTitle { get; set; } = "";
        public string confirmationMessage { get; set; } = "";
        public int Id { get; set; }
        public int forTimelogsId { get; set; }
        public int TimelogsModalType { get; set; }
        public string QrId { get; set; } = "";
        public string QrName { get; set; } = "";
        public string importModule { get; set; } = "";
        /// <summary>
        /// DateTime.Today is read when the instance is created, so both ends of the range start at
        /// midnight of the server's local date.
        /// </summary>
        public DateTime DateRangeStart { get; set; } = DateTime.Today;
        public DateTime DateRangeEnd { get; set; } = DateTime.Today;
        public bool isActionButtonShow { get; set; }
        public bool isConfirmationShow { get; set; }
        public bool isConfirmationLoadingShow { get; set; }
        public bool isDateRangeShow { get; set; }
        public bool isForgotPassowrdModalShow { get; set; }
        public bool isImportModalShow { get; set; }
        public bool isLoadingShow { get; set; }
        public bool isLoginLoadingShow { get; set; }
        public bool isManualModalShow { get; set; }
        public bool isModalShow { get; set; }
        public bool isPartTimeModalShow { get; set; }
        public bool isQrModalShow { get; set; }
        public bool isScannerModalShow { get; set; }
        public bool isTimelogsDetailsShow { get; set; }
    }
}

using System;

namespace PumpControl
{
    /// <summary>
    /// The licence state of the program, filled by MultiPumpControl.ExecuteLicense. Until a valid
    /// licence is loaded, database logging and cloud export wait.
    /// </summary>
    public class LicenseData
    {
        /// <summary>
        /// Module of a licence that allows cloud export.
        /// </summary>
        public const string CLOUD_EXPORT_MODULE = "MPC Cloud Export";

        /// <summary>
        /// Release date of this build; a licence must include maintenance up to it.
        /// </summary>
        public DateTime ReleaseDate { get; } = new DateTime(2024, 1, 1);

        public bool IsLoaded { get; internal set; }
        public bool CloudExportIsValid { get; internal set; }
        public string CloudLicenseID { get; internal set; } = "";
    }
}

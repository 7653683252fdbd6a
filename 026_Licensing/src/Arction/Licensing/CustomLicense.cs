using System.ComponentModel;

namespace Arction.Licensing
{
    /// <summary>
    /// Written for this build from its callers (the type is not in the source): the license
    /// CustomLicenseProvider issues for a verified key, full or trial.
    /// </summary>
    public class CustomLicense : License
    {
        private readonly string m_strKey;
        private readonly bool m_bTrial;

        public CustomLicense(string key, bool isTrial)
        {
            m_strKey = key;
            m_bTrial = isTrial;
        }

        public override string LicenseKey
        {
            get { return m_strKey; }
        }

        /// <summary>
        /// Licence level the chart reads: 1 trial, 3 full (0, no licence, has no licence object).
        /// </summary>
        public int Status
        {
            get { return m_bTrial ? 1 : 3; }
        }

        /// <summary>
        /// The chart lifts its debugger and designer limits for a deployed trial or academic key only when this is
        /// set; no licence here sets it.
        /// </summary>
        public bool NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense
        {
            get { return false; }
        }

        /// <summary>
        /// Academic licence (Status 2); no licence here is one.
        /// </summary>
        public bool IsAcademic
        {
            get { return Status == 2; }
        }

        public override void Dispose()
        {
        }
    }
}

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
        /// Licence state the charts read: 1 for a verified full licence, 2 for a trial (0 stays for none).
        /// </summary>
        public int Status
        {
            get { return m_bTrial ? 2 : 1; }
        }

        /// <summary>
        /// An academic licence; the provider issues none.
        /// </summary>
        public bool IsAcademic
        {
            get { return false; }
        }

        /// <summary>
        /// A deployment key lifts the debugger/designer limits of a machine without a developer licence; the
        /// provider issues no such licence.
        /// </summary>
        public bool NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense
        {
            get { return false; }
        }

        public override void Dispose()
        {
        }
    }
}

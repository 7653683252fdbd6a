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

        public override void Dispose()
        {
        }
    }
}

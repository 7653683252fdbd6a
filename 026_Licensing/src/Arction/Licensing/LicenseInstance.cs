namespace Arction.Licensing
{
    /// <summary>
    /// Written for this build from its callers (the type is not in the source): the instance a
    /// licensed component hands to LicenseChecker.Validate. CustomLicenseProvider reads the
    /// component and the key the component was given; LicenseChecker reads whether the component
    /// runs in a designer.
    /// </summary>
    public class LicenseInstance
    {
        internal object m_oInstance;
        internal string m_strEmbeddableKey;
        internal bool m_bDesignTime;

        public LicenseInstance(object instance, string licenseKey, bool designTime)
        {
            m_oInstance = instance;
            m_strEmbeddableKey = licenseKey;
            m_bDesignTime = designTime;
        }
    }
}

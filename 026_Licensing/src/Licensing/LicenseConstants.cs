/*
 * Holds an RSA key in XML form and a product GUID as compile-time constants for the licensing
 * code.
 */
namespace Licensing
{
    internal class LicenseConstants
    {
        internal const string RsaKeyXml = "<RSAKeyValue>RSA_KEY_PLACEHOLDER</RSAKeyValue>";
        internal const string ProductGuid = "EE64F156-5526-475F-9B50-6D3F069911E5";

        public LicenseConstants()
        {
        }
    }
}

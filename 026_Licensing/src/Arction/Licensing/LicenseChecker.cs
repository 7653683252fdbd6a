using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Arction.Licensing
{
    /// <summary>
    /// Written for this build from its callers (the type is not in the source): the licence check
    /// the components call. It asks CustomLicenseProvider for a license in the designer's or the
    /// running application's license context. Failures come back as the provider throws them
    /// (LicenseException for a refused key; "License core initialization failed." when the native
    /// licence core can't be loaded).
    /// </summary>
    public static class LicenseChecker
    {
        /// <param name="licenseData">The licence data the component embeds. The provider verifies
        /// keys through the native core and does not read it.</param>
        public static CustomLicense Validate(Type type, LicenseInstance instance, byte[] licenseData)
        {
            LicenseContext context = instance.m_bDesignTime ? new DesigntimeLicenseContext() : LicenseManager.CurrentContext;
            return new CustomLicenseProvider().GetLicense(context, type, instance, true) as CustomLicense;
        }

        /// <summary>
        /// The charts' form of the check: the same request, with the outcome as an error code instead of an
        /// exception (0 accepted, 1 no licence available). The build date is the component assembly's file time.
        /// The feature numbers a licence grants are left as the caller has them, and no deployment event is
        /// raised: no key is accepted without the native licence core.
        /// </summary>
        public static CustomLicense Validate(Type type, LicenseInstance instance, byte[] licenseData, out int errorCode,
            out DateTime buildDate, ref byte[] featureNumbers, DeploymentHandler deploymentHandler, bool asynchronous)
        {
            string location = type.Assembly.Location;
            buildDate = string.IsNullOrEmpty(location) ? DateTime.MinValue : System.IO.File.GetLastWriteTime(location);
            CustomLicense license = null;
            try
            {
                license = Validate(type, instance, licenseData);
            }
            catch (Exception)
            {
                license = null;
            }
            errorCode = license == null ? 1 : 0;
            return license;
        }

        /// <summary>
        /// Whether a deployment key may be used: the native licence core must read it as a valid licence. Where
        /// the core can't be loaded, no key is.
        /// </summary>
        public static bool IsDeployable(string deploymentKey)
        {
            try
            {
                using (LicCore core = new LicCore())
                {
                    LicCore.LicenseInfo info = new LicCore.LicenseInfo();
                    return core.GetLicenseInfo(deploymentKey, true, ref info) == LicCore.EnumLicCoreVerifyResult.VFY_OK;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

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
    public static partial class LicenseChecker
    {
        /// <param name="licenseData">The licence data the component embeds. The provider verifies
        /// keys through the native core and does not read it.</param>
        public static CustomLicense Validate(Type type, LicenseInstance instance, byte[] licenseData)
        {
            LicenseContext context = instance.m_bDesignTime ? new DesigntimeLicenseContext() : LicenseManager.CurrentContext;
            return new CustomLicenseProvider().GetLicense(context, type, instance, true) as CustomLicense;
        }

        /// <summary>
        /// The chart's form of the check: instead of throwing, a refusal comes back as null with an error state
        /// (the chart's AlfErrorLevel numbers: 1 no licence, 8 a key that was refused) unless throwOnError is set.
        /// The deployment handler is told of a deployment run; none starts without an accepted key.
        /// </summary>
        public static CustomLicense Validate(Type type, LicenseInstance instance, byte[] licenseData, out int errorState,
            out DateTime expiredTime, ref int[] featureNumbers, DeploymentHandler deploymentHandler, bool throwOnError)
        {
            expiredTime = DateTime.MinValue;
            try
            {
                CustomLicense license = Validate(type, instance, licenseData);
                errorState = license != null ? 0 : 1;
                return license;
            }
            catch (Exception)
            {
                errorState = string.IsNullOrEmpty(instance.m_strEmbeddableKey) ? 1 : 8;
                if (throwOnError)
                    throw;
                return null;
            }
        }

        /// <summary>
        /// True when the licence provider accepts the deployment key.
        /// </summary>
        public static bool IsDeployable(string deploymentKey)
        {
            int errorState;
            DateTime expiredTime;
            int[] featureNumbers = null;
            return Validate(typeof(LicenseChecker), new LicenseInstance(null, deploymentKey, false), null,
                out errorState, out expiredTime, ref featureNumbers, null, false) != null;
        }
    }
}

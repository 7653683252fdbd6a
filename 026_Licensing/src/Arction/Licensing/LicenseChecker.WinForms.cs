using System;

namespace Arction.Licensing
{
    /// <summary>
    /// Written for this build from its caller: the WinForms chart's form of the check, which keeps its feature
    /// numbers as bytes. It is the charts' form of the check (the error state, no exception); a refused key grants
    /// no features, so the chart's feature numbers stay as they are.
    /// </summary>
    public static partial class LicenseChecker
    {
        public static CustomLicense Validate(Type type, LicenseInstance instance, byte[] licenseData, out int errorState,
            out DateTime expiredTime, ref byte[] featureNumbers, DeploymentHandler deploymentHandler, bool throwOnError)
        {
            int[] granted = null;
            return Validate(type, instance, licenseData, out errorState, out expiredTime, ref granted, deploymentHandler, throwOnError);
        }
    }
}

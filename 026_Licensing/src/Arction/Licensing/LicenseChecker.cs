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
    }
}

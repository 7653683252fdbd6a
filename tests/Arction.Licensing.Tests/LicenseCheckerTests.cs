using System;
using Arction.Licensing;
using Xunit;

namespace Arction.Licensing.Tests
{
    public class LicenseCheckerTests
    {
        /// <summary>
        /// The licence check as it runs here: CustomLicenseProvider first loads the native licence core
        /// (Arction.Licensing.Core32/64.dll), which is not available, so a key gets no license and the caller
        /// gets the reason (013's LicenseHelper keeps it as the error message and stays unlicensed).
        /// </summary>
        [Fact]
        public void ValidateGivesNoLicenseForAKeyWithoutTheLicenceCore()
        {
            CustomLicense license = null;
            Exception error = Record.Exception(() =>
                license = LicenseChecker.Validate(typeof(LicenseCheckerTests), new LicenseInstance(this, "ABCDE-12345-FGHIJ-67890", false), new byte[0]));

            Assert.Null(license);
            Assert.NotNull(error);
        }
    }
}

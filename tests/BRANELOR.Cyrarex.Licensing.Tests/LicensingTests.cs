using Xunit;

namespace BRANELOR.Cyrarex.Licensing.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void WithoutALicenceNothingIsGranted()
        {
            Assert.True(Licensing.IsDemo);
            Assert.False(Licensing.IsBRANELORNordaraOnly);
            Assert.False(LicenceFile.IsWind);
            Assert.Equal(0, Licensing.MaxProcsToRunFromLicence());
            Assert.True(string.IsNullOrEmpty(LicenceFile.LicenceNumberString));
        }
    }
}

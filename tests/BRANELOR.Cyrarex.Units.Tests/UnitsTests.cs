using System;
using Xunit;

namespace BRANELOR.Cyrarex.Units.Tests
{
    public class UnitsTests
    {
        [Fact]
        public void AFileNameGivesTheUnitSystemWhoseExtensionItHas()
        {
            foreach (UnitSystem system in Enum.GetValues(typeof(UnitSystem)))
                Assert.Equal(system, Dimensions.UnitSystemFromFileName(@"C:\models\run" + Dimensions.FileExtensionFromUnitSystem(system).ToUpperInvariant()));

            Assert.Equal(".keyxm", Dimensions.FileExtensionFromUnitSystem(UnitSystem.SI));
            Assert.Equal(UnitSystem.SI, Dimensions.UnitSystemFromFileName("/models/run.dat"));
            Assert.Equal(UnitSystem.SI, Dimensions.UnitSystemFromFileName("run"));
        }

        [Fact]
        public void DegreesBecomeRadians()
        {
            Assert.Equal(Math.PI, AngleConversion.DegreesToRadians(180.0), 12);
            Assert.Equal(-Math.PI / 4, AngleConversion.DegreesToRadians(-45.0), 12);
        }
    }
}

using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ComponentAnalysisEditor.Tests
{
    public partial class PeakTableTests
    {
        [Fact]
        public void ProjectIsSavedAndLoadedBack()
        {
            string file = Path.Combine(folder, "run01.mcatproj");
            ProjectIO.SaveToFile(ProjectIO.BuildFromApp(new List<Sample> { ReadTraceWithPeak() }, null, null), file);

            var samples = new List<Sample>();
            ProjectIO.ApplyToApp(ProjectIO.LoadFromFile(file), samples, null, null);

            CompoundData peak = samples[0].GetCompoundData(1);
            Assert.Equal("run01", samples[0].Name);
            Assert.Equal(11, peak.SeriesPoints.Length);
            Assert.Equal(1010, peak.SeriesPoints[5].Y);
            Assert.Equal(2250, peak.Integral, 9);
            Assert.Single(peak.Areas);
        }
    }
}

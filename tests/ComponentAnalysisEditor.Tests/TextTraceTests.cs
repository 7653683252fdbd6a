using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace ComponentAnalysisEditor.Tests
{
    public partial class PeakTableTests
    {
        /// <summary>msconvert writes its numbers with a point, whatever the reading machine's culture.</summary>
        [Fact]
        public void DecimalsOfATraceAreReadOnACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string path = Path.Combine(folder, "run02.txt");
                File.WriteAllLines(path, new[]
                {
                    "chromatogramList (1):", "cvParam: x", "chromatogram:", "index: 0", "id: SIC",
                    "binaryDataArray:", "cvParam: time array, unit: minute", "binary: [2] 0.5 1.25",
                    "binaryDataArray:", "cvParam: intensity array", "binary: [2] 10.5 20",
                });
                var points = new SimpleDataReader().ReadSample(path).GetCompoundData(0).SeriesPoints;

                Assert.Equal(new[] { 0.5, 1.25, 10.5, 20 }, new[] { points[0].X, points[1].X, points[0].Y, points[1].Y });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}

using System.IO;
using Xunit;

namespace ComponentAnalysisEditor.Tests
{
    public partial class PeakTableTests
    {
        /// <summary>A Hive file whose measurement holds no analysis (here: no data access library reads it) gives a sample
        /// named after the file without compounds, instead of an exception that ends the program.</summary>
        [Fact]
        public void HiveFileWithoutAnalysesGivesSampleWithoutCompounds()
        {
            string file = Path.Combine(folder, "run01.hmd");
            File.WriteAllText(file, "");
            Sample sample = new HiveDataReader().ReadSample(file);
            Assert.Equal("run01", sample.Name);
            Assert.Empty(sample.Data);
        }
    }
}

using System.IO;
using Xunit;

namespace ComponentAnalysisEditor.Tests
{
    public partial class PeakTableTests
    {
        /// <summary>A Hive file that can't be opened (here: no data access library) gives no sample, which the main
        /// window reports as unreadable data, instead of an exception that ends the program.</summary>
        [Fact]
        public void HiveFileThatCannotBeOpenedGivesNoSample()
        {
            string file = Path.Combine(folder, "run01.hmd");
            File.WriteAllText(file, "");
            Assert.Null(new HiveDataReader().ReadSample(file));
        }
    }
}

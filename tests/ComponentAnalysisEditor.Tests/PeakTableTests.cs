using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace ComponentAnalysisEditor.Tests
{
    public partial class PeakTableTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cae-" + Guid.NewGuid().ToString("N"));

        public PeakTableTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>An msconvert text dump: the TIC rises to its last sample, the SRM trace has a
        /// peak of 1010 at 5 min on a baseline of 10; times are in seconds.</summary>
        private Sample ReadTrace()
        {
            string times = "binary: [11] 0 60 120 180 240 300 360 420 480 540 600";
            string path = Path.Combine(folder, "run01.txt");
            File.WriteAllLines(path, new[]
            {
                "MSData:", "  id: run01", "  run:", "    id: run01", "    chromatogramList (2):",
                "      chromatogram:", "        index: 0", "        id: TIC", "        defaultArrayLength: 11",
                "        cvParam: total ion current chromatogram", "        binaryDataArrayList (2):",
                "          binaryDataArray:", "            cvParam: time array, unit: second", "            " + times,
                "          binaryDataArray:", "            cvParam: intensity array, unit: number of detector counts",
                "            binary: [11] 10 10 10 10 10 10 10 10 100 200 400",
                "      chromatogram:", "        index: 1", "        id: SRM SIC Q1=500 Q3=200", "        defaultArrayLength: 11",
                "        cvParam: selected reaction monitoring chromatogram", "        binaryDataArrayList (2):",
                "          binaryDataArray:", "            cvParam: time array, unit: second", "            " + times,
                "          binaryDataArray:", "            cvParam: intensity array, unit: number of detector counts",
                "            binary: [11] 10 10 10 110 510 1010 510 110 10 10 10",
            });
            return new SimpleDataReader().ReadSample(path);
        }

        private Sample ReadTraceWithPeak()
        {
            Sample sample = ReadTrace();
            sample.GetCompoundData(1).AddArea(2, 8, "50", "");
            return sample;
        }

        [Fact]
        public void PeakOfATraceHasItsRetentionTimeHeightAndArea()
        {
            CompoundData peak = ReadTraceWithPeak().GetCompoundData(1);

            Assert.Equal(5, peak.RT, 9);
            Assert.Equal(1010, peak.Maxvalue);
            Assert.Equal(2250, peak.Integral, 9);
            Assert.Equal(2, peak.RT_From, 9);
            Assert.Equal(8, peak.RT_To, 9);
        }

        [Fact]
        public void TheLastSampleOfATraceCounts()
        {
            CompoundData tic = ReadTrace().GetCompoundData(0);
            tic.AddArea(7, 10, "50", "");

            Assert.Equal(10, tic.RT, 9);
            Assert.Equal(400, tic.Maxvalue);
        }

        /// <summary>Read back cell by cell: the program's own reader (Import) can't run under Mono, since
        /// ReadArea redraws through UIManager, whose fields are WPF types.</summary>
        [Fact]
        public void PeakTableIsWritten()
        {
            string table = Path.Combine(folder, "peaks.xlsx");
            new SimpleAreaWriter().WriteArea(new List<Sample> { ReadTraceWithPeak() }, table);

            using (var stream = File.OpenRead(table))
            {
                ISheet sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                Assert.Equal("run01", sheet.GetRow(0).GetCell(0).StringCellValue);
                IRow row = sheet.GetRow(2);
                Assert.Equal(new double[] { 1, 2, 8, 5, 1010, 2250 }, new[] { 0, 1, 2, 3, 4, 5 }.Select(c => Math.Round(row.GetCell(c).NumericCellValue, 9)));
                Assert.Equal("SRM SIC Q1=500 Q3=200", row.GetCell(9).StringCellValue);
            }
        }

        /// <summary>A table that can't be written reaches Export as an error, not as a silent success.</summary>
        [Fact]
        public void FailedPeakTableSaveIsReported()
        {
            string table = Path.Combine(folder, "missing", "peaks.xlsx");
            Assert.ThrowsAny<IOException>(() => new SimpleAreaWriter().WriteArea(new List<Sample> { ReadTraceWithPeak() }, table));
        }
    }
}

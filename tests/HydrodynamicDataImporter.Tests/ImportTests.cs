using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using OfficeOpenXml;
using Xunit;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Tests
{
    /// <summary>
    /// Each test imports a small result file through the importer's start (converter type, input,
    /// output folder) and reads the data files it writes. One class, so the tests that watch the
    /// error output never run at the same time.
    /// </summary>
    public class ImportTests : IDisposable
    {
        private static readonly string DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        private readonly string _tempDir = Path.Combine(Path.GetTempPath(), "hdi-tests-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter _errors = new StringWriter();
        private readonly TextWriter _stderr = Console.Error;

        public ImportTests()
        {
            Directory.CreateDirectory(_tempDir);
            Console.SetError(_errors);
        }

        public void Dispose()
        {
            Console.SetError(_stderr);
            Directory.Delete(_tempDir, true);
        }

        private string Import(string converterType, string inputPath)
        {
            string outputDir = Path.Combine(_tempDir, "out");
            Assert.Equal(0, Program.Main(new[] { converterType, inputPath, outputDir }));
            return outputDir;
        }

        /// <summary>The values after heading and frequency of the row for that heading and frequency.</summary>
        private static double[] Row(string file, double heading, double frequency)
        {
            double[][] rows = File.ReadAllLines(file).Where(l => l.Trim().Length > 0)
                .Select(l => l.Split(',').Select(v => double.Parse(v.Trim())).ToArray()).ToArray();
            return rows.Single(r => Math.Abs(r[0] - heading) < 1e-6 && Math.Abs(r[1] - frequency) < 1e-6).Skip(2).ToArray();
        }

        [Fact]
        public void Aqwa_ListingIsWrittenByFrequencyAndHeading()
        {
            string output = Import("AQWA", Path.Combine(DataDir, "AQWA", "sample.LIS"));

            // Direction 90 at period 5 s: heading 90 - 180, frequency 1/5 Hz; values as listed (surge first).
            Assert.Equal(new double[] { 1011, -12, 2011, -22, 3011, -32, 4011, -42, 5011, -52, 6011, -62 }, Row(Path.Combine(output, "Force_RAOs.dat"), -90, 0.2));
            // Displacement RAOs are written heave, surge, sway, yaw, roll, pitch.
            Assert.Equal(new double[] { 3, -30, 1, -10, 2, -20, 6, -60, 4, -40, 5, -50 }, Row(Path.Combine(output, "Displacements_RAOs.dat"), 180, 0.1));
            // Drift loads: surge, sway and yaw sections, sign reversed; drift headings shift by +180.
            Assert.Equal(new double[] { -201, -401, -1201 }, Row(Path.Combine(output, "Wave_Drift_Loads.dat"), 270, 0.2));
            string[] addedMass = File.ReadAllLines(Path.Combine(output, "Added_Mass.dat"));
            Assert.Equal("2010, 0, 0, 0, 0, 0", addedMass[Array.IndexOf(addedMass, " FREQ= 0.2") + 1]);
            Assert.Equal("3150000, 450000000, 670000000, 20000, -120000, 300000, 0, 0", File.ReadAllLines(Path.Combine(output, "Hydrodynamic_Stiffness.dat"))[1]);
            Assert.Equal("", _errors.ToString());
        }

        [Fact]
        public void Aqwa_SecondGravityValueIsRejectedAndTheRestIsStillWritten()
        {
            string input = Path.Combine(_tempDir, "twogravity.LIS");
            File.WriteAllLines(input, File.ReadAllLines(Path.Combine(DataDir, "AQWA", "sample.LIS")).SelectMany(l => l.Contains("GRAVITY") ? new[] { l, l } : new[] { l }));

            string output = Import("AQWA", input);

            Assert.Contains("More than one specification of gravity value was found in the AQWA output file.", _errors.ToString());
            Assert.Equal(4, File.ReadAllLines(Path.Combine(output, "Force_RAOs.dat")).Count(l => l.Length > 0));
        }

        [Fact]
        public void Aqwa_DriftLoadRowOfAnotherFrequencyLeavesThatPeriodOutOfTheDriftLoads()
        {
            string input = Path.Combine(_tempDir, "driftfrequency.LIS");
            File.WriteAllLines(input, File.ReadAllLines(Path.Combine(DataDir, "AQWA", "sample.LIS")).Select(l => l == "   1.2566      201.00000      401.00000" ? "   1.3566      201.00000      401.00000" : l));

            string output = Import("AQWA", input);

            string driftLoads = Path.Combine(output, "Wave_Drift_Loads.dat");
            Assert.Equal(new double[] { -200, -400, -1200 }, Row(driftLoads, 270, 0.1));
            Assert.Equal(2, File.ReadAllLines(driftLoads).Count(l => l.Trim().Length > 0));
        }

        [Fact]
        public void Nemoh_CalculationFolderIsWrittenByFrequencyAndHeading()
        {
            string output = Import("NEMOH", Path.Combine(DataDir, "NEMOH", "Nemoh.cal"));

            // beta 90 at 1.2566 rad/s: heading 90 - 180, frequency w/2pi, phases in degrees.
            double[] raos = Row(Path.Combine(output, "Force_RAOs.dat"), -90, 0.19999999022217);
            Assert.Equal(60101, raos[10]);
            Assert.Equal(-90.0, raos[11], 4);
            Assert.Equal(-45.0, raos[1], 4);
            string[] damping = File.ReadAllLines(Path.Combine(output, "Radiation_Damping.dat"));
            Assert.Equal("0.25, 0.25, 303, 0.25, 0.25, 0.25", damping[4]);
            Assert.Equal("320000, 4500000, 6700000, 1000, -2000, 500, 600, 700", File.ReadAllLines(Path.Combine(output, "Hydrodynamic_Stiffness.dat"))[1]);
        }

        [Fact]
        public void Nemoh_SecondStiffnessMatrixIsRejected()
        {
            string folder = Path.Combine(_tempDir, "nemoh");
            foreach (string file in Directory.GetFiles(Path.Combine(DataDir, "NEMOH"), "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(folder, file.Substring(Path.Combine(DataDir, "NEMOH").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            string kh = Path.Combine(folder, "Mesh", "KH.dat");
            File.AppendAllLines(kh, File.ReadAllLines(kh));

            string output = Import("NEMOH", Path.Combine(folder, "Nemoh.cal"));

            Assert.Contains("More than one specification of hydrostatic stiffness", _errors.ToString());
            Assert.Equal("0, 0, 0, 0, 0, 0, 0, 0", File.ReadAllLines(Path.Combine(output, "Hydrodynamic_Stiffness.dat"))[1]);
            Assert.Equal(4, File.ReadAllLines(Path.Combine(output, "Force_RAOs.dat")).Count(l => l.Length > 0));
        }

        private string WriteOrcaWaveWorkbook(bool badDampingCell)
        {
            string path = Path.Combine(_tempDir, "orcawave.xlsx");
            using (ExcelPackage package = new ExcelPackage())
            {
                ExcelWorksheet summary = package.Workbook.Worksheets.Add("Summary");
                summary.Cells[6, 2].Value = "m";
                summary.Cells[7, 2].Value = "te";
                summary.Cells[8, 2].Value = "kN";
                summary.Cells[9, 2].Value = "Pa.s";

                ExcelWorksheet addedMass = package.Workbook.Worksheets.Add("Added mass");
                ExcelWorksheet damping = package.Workbook.Worksheets.Add("Damping");
                string[] labels = { "Frequency (Hz) 0.1", "Period (s) 5" };
                for (int block = 0; block < 2; block++)
                {
                    addedMass.Cells[4 + 12 * block, 2].Value = labels[block];
                    damping.Cells[4 + 12 * block, 2].Value = labels[block];
                    for (int i = 0; i < 6; i++)
                    {
                        addedMass.Cells[9 + 12 * block + i, 1].Value = "DOF " + (i + 1);
                        damping.Cells[9 + 12 * block + i, 1].Value = "DOF " + (i + 1);
                        for (int j = 0; j < 6; j++)
                        {
                            addedMass.Cells[9 + 12 * block + i, 2 + j].Value = i == j ? 1.5 * (block + 1) : 0.25;
                            damping.Cells[9 + 12 * block + i, 2 + j].Value = i == j ? 2.0 * (block + 1) : 0.5;
                        }
                    }
                }
                if (badDampingCell)
                    damping.Cells[22, 3].Value = "n/a";

                ExcelWorksheet displacement = package.Workbook.Worksheets.Add("Displacement RAOs");
                string[] units = { "rad/s", "m/m", "deg", "", "", "", "", "rad/m", "deg" };
                for (int c = 0; c < units.Length; c++)
                    displacement.Cells[9, 2 + c].Value = units[c];
                for (int row = 0; row < 2; row++)
                {
                    displacement.Cells[10 + row, 1].Value = 0.0;
                    displacement.Cells[10 + row, 2].Value = 2 * Math.PI * 0.1 * (row + 1);
                    for (int c = 3; c <= 14; c++)
                        displacement.Cells[10 + row, c].Value = c % 2 == 1 ? 0.01 * c + row : -5.0 * c;
                }
                package.SaveAs(new FileInfo(path));
            }
            return path;
        }

        [Fact]
        public void OrcaWave_WorkbookIsWrittenInSIUnits()
        {
            string output = Import("ORCAWAVE", WriteOrcaWaveWorkbook(false));

            // Added mass in te becomes kg; the second block is labelled as a period of 5 s.
            string[] addedMass = File.ReadAllLines(Path.Combine(output, "Added_Mass.incx"));
            Assert.Equal(" FREQ= 2E-01", addedMass[8]);
            Assert.StartsWith("   3E+03", addedMass[9]);
            // Damping in kN.s/m becomes N.s/m.
            Assert.StartsWith("   2E+03", File.ReadAllLines(Path.Combine(output, "Radiation_Damping.incx"))[2]);
            // Heading 0 + 180; 1.2566 rad/s is 0.2 Hz; rad/m becomes deg/m; heave (column G) comes first.
            string[] displacement = File.ReadAllLines(Path.Combine(output, "Displacements_RAOs.incx"));
            Assert.Equal(" HEADING= 180", displacement[0]);
            Assert.Equal("2E-01", displacement[4].Trim());
            string[] amplitudes = displacement[5].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(1.07, double.Parse(amplitudes[0]), 6);
            Assert.Equal((0.09 + 1) * 180 / Math.PI, double.Parse(amplitudes[4]), 4);
            Assert.Equal(40, double.Parse(displacement[6].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0]), 6);
        }

        [Fact]
        public void OrcaWave_FrequencyLabelsReadTheSameUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string output = Import("ORCAWAVE", WriteOrcaWaveWorkbook(false));

                // The label "Frequency (Hz) 0.1" keys the first block at 0.1 Hz, not 1 Hz.
                Assert.Equal(" FREQ= 1E-01", File.ReadAllLines(Path.Combine(output, "Added_Mass.incx"))[1]);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void OrcaWave_TextInANumberCellStopsTheWorkbook()
        {
            string output = Import("ORCAWAVE", WriteOrcaWaveWorkbook(true));

            Assert.Contains("Could not open the workbook.", _errors.ToString());
            Assert.True(File.Exists(Path.Combine(output, "Added_Mass.incx")));
            Assert.False(File.Exists(Path.Combine(output, "Radiation_Damping.incx")));
        }

        [Fact]
        public void Wamit_NonDimensionalResultsAreConvertedToSI()
        {
            string output = Import("WAMIT", Path.Combine(DataDir, "WAMIT", "sample.out"));

            // rho = 1025 (settings), g = 9.80665 and L = 2 (file); keys 1/T; headings + 180; phases reversed.
            double rhoG = 1025 * 9.80665;
            double[] haskind = Row(Path.Combine(output, "Force_RAOs.dat"), 270, 0.2);
            Assert.Equal(1.6 * rhoG * 4, haskind[0], 6);
            Assert.Equal(80, haskind[1]);
            Assert.Equal(4.6 * rhoG * 8, haskind[6], 6);
            // Motion RAOs keep their heading; rotations become degrees per metre divided by L.
            double[] raos = Row(Path.Combine(output, "Displacements_RAOs.dat"), 270, 0.1);
            Assert.Equal(0.901, raos[0], 4);
            Assert.Equal(0.011 / 2 * 180 / Math.PI, raos[8], 4);
            // Drift loads: heading 90 gives -90; surge scaled by rho g L and by cos(180).
            Assert.Equal(-1.5 * rhoG * 2, Row(Path.Combine(output, "Wave_Drift_Loads.dat"), -90, 0.1)[0], 6);
            string[] damping = File.ReadAllLines(Path.Combine(output, "Radiation_Damping.dat"));
            Assert.Equal(0.2 * 1025 * (2 * Math.PI / 10) * 8, double.Parse(damping[2].Split(',')[0]), 6);
            Assert.Equal(10 * rhoG * 4, double.Parse(File.ReadAllLines(Path.Combine(output, "Hydrodynamic_Stiffness.dat"))[1].Split(',')[0]), 6);
        }

        [Fact]
        public void Wamit_FileWithoutPeriodsIsReported()
        {
            string input = Path.Combine(_tempDir, "header-only.out");
            File.WriteAllLines(input, File.ReadAllLines(Path.Combine(DataDir, "WAMIT", "sample.out")).Take(10));

            string output = Import("WAMIT", input);

            Assert.Contains("No wave periods were found in the WAMIT output file.", _errors.ToString());
            Assert.Equal(" TYPE=FREQUENCY", File.ReadAllText(Path.Combine(output, "Added_Mass.dat")).TrimEnd());
        }

        [Fact]
        public void MissingInputFileStopsTheImportBeforeAnyOutput()
        {
            string output = Path.Combine(_tempDir, "out");

            Assert.Equal(1, Program.Main(new[] { "WAMIT", Path.Combine(_tempDir, "missing.out"), output }));

            Assert.Contains("missing.out' does not exist.", _errors.ToString());
            Assert.False(Directory.Exists(output));
        }

        [Fact]
        public void EmptyOutputFolderSettingIsTheCurrentFolder()
        {
            string current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = _tempDir;
            try
            {
                Assert.Equal(0, Program.Main(new[] { "WAMIT", Path.Combine(DataDir, "WAMIT", "sample.out") }));
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }

            Assert.True(File.Exists(Path.Combine(_tempDir, "Force_RAOs.dat")));
        }
    }
}

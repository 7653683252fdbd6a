using System;
using System.IO;
using BRANELOR.Cyrarex.Units;
using Xunit;

namespace BRANELOR.Cyrarex.UnitsImporter.Tests
{
    /// <summary>
    /// Window1's Start runs Importer.ImportProjectDirs on a worker thread, which imports the
    /// project through Importer.ImportProject; WPF does not load here, so the tests call the latter.
    /// </summary>
    public class ImporterTests : IDisposable
    {
        private static readonly string Input = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Project") + Path.DirectorySeparatorChar;
        private readonly string _output = Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public void Dispose()
        {
            Importer.CancelRequested = false;
            if (Directory.Exists(_output))
                Directory.Delete(_output, true);
        }

        [Fact]
        public void Import_WritesTheProjectForTheChosenUnitSystem()
        {
            string project = Importer.ImportProject(Input, _output, "Converted", UnitSystem.Metric);

            Assert.Equal(Path.Combine(_output, "Converted.fcproj"), project);
            Assert.Contains("Cyrarex/Riser_model.keyxt", File.ReadAllText(project));
            Assert.Equal(UnitSystem.Metric, Dimensions.UnitSystemFromFileName(Path.Combine(_output, "Cyrarex", "Riser_model.keyxt")));
            Assert.Contains("Riser_loads.keyxt", File.ReadAllLines(Path.Combine(_output, "Cyrarex", "Riser_model.keyxt"))[2]);
            Assert.True(File.Exists(Path.Combine(_output, "Cyrarex", "Riser_loads.keyxt")));
            Assert.False(File.Exists(Path.Combine(_output, "Cyrarex", "Riser_loads.keyxi")));
            Assert.Equal(File.ReadAllText(Path.Combine(Input, "notes.txt")), File.ReadAllText(Path.Combine(_output, "notes.txt")));
        }

        [Fact]
        public void Import_StopsWhenCancelled()
        {
            Importer.CancelRequested = true;

            Assert.Null(Importer.ImportProject(Input, _output, "Converted", UnitSystem.Imperial));
            Assert.False(Directory.Exists(_output));
        }
    }
}

using System.IO;
using System.Linq;
using BRANELOR.Cyrarex.FastInterface;
using Xunit;

namespace fl3.Tests
{
    public class FastFilesTests
    {
        [Fact]
        public void WindModelWritesTheAeroDynAndBladeFiles()
        {
            string path = TestFiles.Copy("wind.dat");
            string folder = Path.GetDirectoryName(path);
            var storage = TestFiles.Parse(path);

            FASTGenerator.GenerateAeroDynInput(storage, path);
            FASTGenerator.GenerateAeroDynBladeInput(storage, path);

            var input = File.ReadAllLines(Path.Combine(folder, "rotor_AD.dat"));
            Assert.StartsWith("------- AERODYN", input[0]);
            Assert.Equal("\"Test rotor, three blades\"", input[1]);
            Assert.Contains(input, l => l.StartsWith("\"DEFAULT\"") && l.Contains("DTAero - Time interval for aerodynamic calculations"));
            Assert.Contains(input, l => l.Trim().StartsWith("1.225") && l.Contains("AirDens - Air density (kg/m^3)"));
            Assert.Contains("\"Airfoils/DU40_A17.dat\"", input.Select(l => l.Trim()));
            Assert.Contains(input, l => l.Trim().StartsWith("2") && l.Contains("NumTwrNds"));
            Assert.Contains(input, l => l.StartsWith("\"RtAeroCp, RtAeroCt\"") && l.EndsWith(" ! Rotor"));
            Assert.StartsWith("END of input file", input.Last());

            var blade1 = File.ReadAllLines(Path.Combine(folder, "Blade1.dat"));
            Assert.Contains(blade1, l => l.Trim().StartsWith("2") && l.Contains("NumBlNds"));
            Assert.Equal(new[] { "61.5", "0.0", "0.0", "0.0", "0.106", "1.419", "2" }, blade1.Last().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries));
            Assert.Contains("3.542", blade1[blade1.Length - 2].Split(' '));
            Assert.Contains(File.ReadAllLines(Path.Combine(folder, "Blade2.dat")), l => l.Trim().StartsWith("1") && l.Contains("NumBlNds"));
        }
    }
}

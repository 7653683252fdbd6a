using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.PreKey;
using Xunit;

namespace fl3.Tests
{
    public class VariationTests
    {
        private static KeywordSectionStorage VariationSection(KeywordFileStorage storage)
        {
            return storage.FindFirstKeywordStorage("VARIATION", "SOLUTION CONTROL").Content.OfType<KeywordSectionStorage>().Single();
        }

        [Fact]
        public void VariationKeywordGivesOneVariationPerSampledValue()
        {
            var storage = TestFiles.Parse(TestFiles.Copy("variation.dat"));

            var variations = KeywordFileVariation.CreateVariations(null, VariationSection(storage), storage.EvaluatedParameters);

            Assert.Equal(new[] { "Riser{-depth-100}", "Riser{-depth-200}", "Riser{-depth-300}" }, variations.Select(v => v.GetDisplayText()));
            Assert.All(variations, v => Assert.True(v.AllInstructionsFlagged()));
            Assert.Equal(KeywordFileVariation.VariationOverlap.MutallyExclusive, variations[0].CompareInstructions(variations[1]));
        }

        [Fact]
        public void CurveNumberThatIsNoParameterIsReported()
        {
            var storage = TestFiles.Parse(TestFiles.Copy("variation.dat"));

            var variations = KeywordFileVariation.CreateVariations(null, VariationSection(storage), new Dictionary<string, EqValue>());

            Assert.Empty(variations);
            Assert.Contains(AnalysisRunner.reporter.Messages, m => m.Type == AnalysisMessageTypes.Error && m.Message.Contains("'depth'"));
        }

        [Fact]
        public async Task EqualLimitsWithNegativeStepAreReported()
        {
            string path = TestFiles.Copy("variation.dat");
            File.WriteAllText(path, File.ReadAllText(path).Replace("SAMPLE_UPPER_LIMIT = 300, SAMPLE_STEP = 100", "SAMPLE_UPPER_LIMIT = 100, SAMPLE_STEP = -100"));
            var storage = TestFiles.Parse(path);

            var run = Task.Run(() => KeywordFileVariation.CreateVariations(null, VariationSection(storage), storage.EvaluatedParameters));

            Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
            Assert.Empty(await run);
            Assert.Contains(AnalysisRunner.reporter.Messages, m => m.Type == AnalysisMessageTypes.Error && m.Message.Contains("never reaches"));
        }
    }
}

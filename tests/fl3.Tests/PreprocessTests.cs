using System.Linq;
using BRANELOR.Cyrarex.PreKey;
using Xunit;

namespace fl3.Tests
{
    public class PreprocessTests
    {
        [Fact]
        public void KeywordLinesGetTheParameterValues()
        {
            var storage = TestFiles.Parse(TestFiles.Copy("small.dat"));
            var keyword = new Keyword("*TOWER");
            keyword.AddLine(" 0.0, 6.0, 1.0");
            keyword.AddLine(" {height}, 3.87, 1.0");

            keyword.EvaluateExpressions(storage.EvaluatedParameters);

            Assert.Equal(new[] { "*TOWER", " 0.0, 6.0, 1.0", " 40, 3.87, 1.0" }, keyword.GetLines());
        }

        [Fact]
        public void UnknownParameterIsReportedAndLeftInTheLine()
        {
            var storage = TestFiles.Parse(TestFiles.Copy("small.dat"));
            var keyword = new Keyword("*TOWER");
            keyword.AddLine(" {width}, 3.87, 1.0");

            keyword.EvaluateExpressions(storage.EvaluatedParameters);

            Assert.Equal(" {width}, 3.87, 1.0", keyword.GetLines().Last());
            Assert.Contains(AnalysisRunner.reporter.Messages,
                m => m.Type == AnalysisMessageTypes.Error && m.Location == "*TOWER" && m.Message.Contains("width"));
        }

        [Fact]
        public void IntegerTableRowKeepsTheExtraColumn()
        {
            var keyword = new IntegerTableKeyword();

            keyword.AddRecord(3, 1.5, null, 2.0, 7);

            Assert.Equal("3, 1.5, , 2, 7", keyword.GetLines().Last());
        }

        [Fact]
        public void SetOptionRewritesTheValueAndTheLineStaysMatchable()
        {
            var keyword = new Keyword("*OUTPUT");
            keyword.AddLine(" FORMAT, ASCII");

            keyword.SetOption("format", "BINARY");
            keyword.SetOption("format", "TEXT");

            Assert.Equal(new[] { "*OUTPUT", " FORMAT,TEXT" }, keyword.GetLines());
        }
    }
}

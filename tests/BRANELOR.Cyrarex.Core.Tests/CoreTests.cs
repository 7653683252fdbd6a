using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.Core.Converters;
using BRANELOR.Cyrarex.Units;
using Xunit;

namespace BRANELOR.Cyrarex.Core.Tests
{
    public class CoreTests
    {
        private static string DataFile(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        private static KeywordFileStorage Parse(string name)
        {
            string path = DataFile(name);
            return KeywordParser.KeywordFileStorageFromText(KeywordFileIncludesHelper.GetFullFileContent(path), Dimensions.UnitSystemFromFileName(path));
        }

        private static List<Issue> Validate(KeywordFileStorage storage)
        {
            var issues = new List<Issue>();
            foreach (var child in storage.Content) { child.ValidateSyntax(issues, Path.GetDirectoryName(DataFile("model.dat"))); }
            return issues;
        }

        [Fact]
        public void KeywordFileIsReadWithItsIncludeAndWrittenBackAsRead()
        {
            var storage = Parse("model.dat");

            Assert.Equal(File.ReadAllText(DataFile("model.dat")).TrimEnd('\n'), KeywordToTextConverter.ConvertToText(storage, false).TrimEnd('\n'));
            string withInclude = KeywordToTextConverter.ConvertToText(storage, true);
            Assert.Contains("#INCLUDE \"tower.incx\"\n 0.0, 6.0, 1.0\n {depth}, 5.0, 1.0\n {height}, 3.87, 1.0", withInclude);

            Assert.Equal("40", storage.EvaluatedParameters["HEIGHT"].StringValue);
            var tower = storage.FindFirstKeywordStorage("TOWER", "AERODYN").GetMatchedLineList();
            Assert.Equal(new[] { "0.0", "20", "40" }, tower.Select(l => l.Content[0].EvaluatedValue));
            Assert.Equal(new[] { true, true, false }, tower.Select(l => l.IsExternal));
            string density;
            Assert.True(storage.FindFirstKeywordStorage("GENERAL", "AERODYN").GetMatchedLineList()[0].GetEntryEvaluatedValue("AirDens", out density));
            Assert.Equal("1.225", density);
        }

        [Fact]
        public void UnknownKeywordAndMissingIncludeAreReportedOnTheirLines()
        {
            var issues = Validate(Parse("mistakes.dat"));

            Assert.Contains(issues, i => i.LineNumber == 5 && i.Message == "Unrecognised line.");
            Assert.Contains(issues, i => i.LineNumber == 6 && i.Message == "Unrecognised line.");
            Assert.Contains(issues, i => i.LineNumber == 7 && i.Message.StartsWith("Referenced file does not exist") && i.Message.Contains("absent.incx"));
            Assert.DoesNotContain(issues, i => i.LineNumber == 4);
        }

        [Fact]
        public void ParameterDefinedTwiceIsAnError()
        {
            var lines = Parse("twice.dat").FindFirstKeywordStorage("PARAMETERS", "SOLUTION CONTROL").GetMatchedLineList();

            Assert.All(lines, l => Assert.False(l.Content[0].IsValid));
            Assert.Contains("already defined", lines[1].Content[0].Issue.Message);
        }

        [Fact]
        public void ImperialFileIsConvertedToSI()
        {
            var storage = Parse("tower.keyxi");

            var converted = storage.Duplicate(true);

            Assert.Equal(UnitSystem.SI, converted.ConstraintHelper.UnitSystem);
            var rows = converted.FindFirstKeywordStorage("TOWER", "AERODYN").GetMatchedLineList();
            Assert.Equal(new[] { 30.48, 3.81, 1.0 }, rows[1].Content.Select(e => Math.Round(e.EvaluatedValueAsFloat.Value, 6)));
        }
    }
}

using System.IO;
using BRANELOR.Cyrarex.Util.IO;
using Xunit;

namespace BRANELOR.Cyrarex.Util.Tests
{
    public class CommonOperationsTests
    {
        [Fact]
        public void QuotesAreRecognisedAndStripped()
        {
            Assert.Equal("a b.dat", CommonOperations.StripQuotes("  \" a b.dat \" ", true));
            Assert.Equal(" a b.dat ", CommonOperations.StripQuotes("\" a b.dat \"", false));
            Assert.Equal("\"half", CommonOperations.StripQuotes("\"half", true));
            Assert.True(CommonOperations.IsQuotedLine(" \"x y\" ", true));
            Assert.False(CommonOperations.IsQuotedLine(" \"x y\" ", false));
            Assert.False(CommonOperations.IsQuotedLine("\"", true));
        }

        [Fact]
        public void PathsWithForbiddenCharactersAreNotValid()
        {
            Assert.True(CommonOperations.IsValidPath(@"C:\models\run 1.dat", false));
            Assert.True("models/run.keyxm".IsValidPath());
            Assert.False(CommonOperations.IsValidPath("  ", false));
            Assert.False(CommonOperations.IsValidPath("run|1.dat", false));
            Assert.False(CommonOperations.IsValidPath("run?.dat", false));
            Assert.False(CommonOperations.IsValidPath(Path.Combine(Path.GetTempPath(), "no-such-folder-4711", "a.dat"), true));
            Assert.Null("a<b".NormalizePath());
            Assert.False(CommonOperations.IsValidFileOrFolderName("sub/name"));
            Assert.False(CommonOperations.IsValidFileOrFolderName(".."));
            Assert.True(CommonOperations.IsValidFileOrFolderName("Project 1"));
        }

        [Fact]
        public void PathsAreNormalisedMadeRelativeAndGivenExtensions()
        {
            string root = Path.Combine(Path.GetTempPath(), "jobs");
            char s = Path.DirectorySeparatorChar;

            Assert.Equal(Path.Combine(root, "b", "c.dat"), (root + @"\a\..\b\c.dat").NormalizePath());
            Assert.Equal("b" + s + "c.dat", CommonOperations.GetRelativePath(Path.Combine(root, "b", "c.dat"), root, false));
            Assert.Equal("." + s + "c.dat", CommonOperations.GetRelativePath(Path.Combine(root, "c.dat"), root + s, true));
            Assert.Equal(Path.Combine(Path.GetTempPath(), "other.dat"), CommonOperations.GetRelativePath(Path.Combine(Path.GetTempPath(), "other.dat"), root, false));
            Assert.Equal("x.dat", CommonOperations.GetRelativePath("x.dat", string.Empty, true));

            Assert.Equal("inc.keyxm", CommonOperations.EnsureExtension("inc", ".keyxm"));
            Assert.Equal("inc.KEYXM", CommonOperations.EnsureExtension("inc.KEYXM", "keyxm"));
            Assert.Equal("inc.incx.keyxm", CommonOperations.EnsureExtension("inc.incx", ".keyxm"));
        }
    }
}

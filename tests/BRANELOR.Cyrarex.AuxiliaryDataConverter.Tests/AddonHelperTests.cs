using System;
using System.IO;
using Xunit;

namespace BRANELOR.Cyrarex.AuxiliaryDataConverter.Tests
{
    /// <summary>
    /// The window's Normalize button calls AddonHelper.BuildProfile, which hands the custom offset
    /// to BuildProfileWithOffset as X, Y, Z; WPF does not load here, so the tests call the latter.
    /// </summary>
    public class AddonHelperTests : IDisposable
    {
        private static readonly string Addon = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "addon.kword");
        private readonly string _tempDir = Path.Combine(Path.GetTempPath(), "adc-tests-" + Guid.NewGuid().ToString("N"));

        public AddonHelperTests()
        {
            Directory.CreateDirectory(_tempDir);
        }

        public void Dispose()
        {
            Directory.Delete(_tempDir, true);
        }

        [Fact]
        public void Normalize_MovesTheFirstNodeToTheOriginAndTurnsAboutZ()
        {
            string profile = Path.Combine(_tempDir, "addon.profile");

            Assert.True(AddonHelper.BuildProfileWithOffset(Addon, profile, ProfileTranslate.auto, 0, 0, 0, true, 90));

            Assert.Equal(new[] { "101, 0, 0, 0", "102, 0, 2, 0", "103, -3, 2, 3.5" }, File.ReadAllLines(profile));
        }

        [Fact]
        public void Normalize_SacsProfileGetsJointCardsShiftedByTheCustomOffset()
        {
            string profile = Path.Combine(_tempDir, "addon.sacs");

            Assert.True(AddonHelper.BuildProfileWithOffset(Addon, profile, ProfileTranslate.custom, -10, 0, 2, false, 45));

            Assert.Equal("JOINT 103    2.000  8.000  3.500", File.ReadAllLines(profile)[2]);
        }

        [Fact]
        public void Normalize_FailsWithoutNodesOrFiles()
        {
            string noNodes = Path.Combine(_tempDir, "empty.kword");
            File.WriteAllLines(noNodes, new[] { "*ELEMENT", "1, 101, 102" });

            Assert.False(AddonHelper.BuildProfileWithOffset(noNodes, Path.Combine(_tempDir, "a.profile"), ProfileTranslate.none, 0, 0, 0, false, 0));
            Assert.False(AddonHelper.BuildProfileWithOffset(Path.Combine(_tempDir, "missing.kword"), Path.Combine(_tempDir, "b.profile"), ProfileTranslate.none, 0, 0, 0, false, 0));
            Assert.False(AddonHelper.BuildProfileWithOffset(Addon, "", ProfileTranslate.none, 0, 0, 0, false, 0));
            Assert.False(File.Exists(Path.Combine(_tempDir, "a.profile")));
        }
    }
}

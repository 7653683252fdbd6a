using System;
using System.IO;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.Units;
using Xunit;

namespace fl3.Tests
{
    /// <summary>Copies a keyword file of Data/ to a fresh folder under the temp folder (emptied once per run) and parses it as fl3 does.</summary>
    internal static class TestFiles
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "fl3.Tests");

        static TestFiles()
        {
            if (Directory.Exists(Root)) { Directory.Delete(Root, true); }
        }

        public static string Copy(string name)
        {
            string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name), path);
            return path;
        }

        public static KeywordFileStorage Parse(string path)
        {
            return KeywordParser.KeywordFileStorageFromText(KeywordFileIncludesHelper.GetFullFileContent(path), Dimensions.UnitSystemFromFileName(path));
        }
    }
}

namespace BRANELOR.Cyrarex
{
    using System;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// The kinds of file the Cyrarex program opens.
    /// </summary>
    public static class FileTypesSupport
    {
        private static readonly string[] KeywordFileExtensions = { ".keyxm", ".keyxi", ".keyxt", ".keyxe", ".dat", ".mod" };
        private static readonly string[] TextFileExtensions = { ".txt", ".log" };

        public static bool IsKeywordFile(string fileName)
        {
            return KeywordFileExtensions.Contains(Path.GetExtension(fileName), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for the files shown as text (keyword and plain text files), which find and
        /// replace search.
        /// </summary>
        public static bool IsSearchableDocument(string fileName)
        {
            return IsKeywordFile(fileName) || TextFileExtensions.Contains(Path.GetExtension(fileName), StringComparer.OrdinalIgnoreCase);
        }
    }
}

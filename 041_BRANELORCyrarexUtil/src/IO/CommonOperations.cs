using System;
using System.IO;
using System.Linq;

namespace BRANELOR.Cyrarex.Util.IO
{
    /// <summary>
    /// Path and quoting rules shared by the keyword files and the programs. Paths follow the
    /// Windows rules the files are written for: either separator is accepted, and the characters
    /// Windows refuses in a path are refused everywhere.
    /// </summary>
    public static class CommonOperations
    {
        private static readonly char[] InvalidPathChars =
            Path.GetInvalidPathChars().Concat(new[] { '"', '<', '>', '|', '*', '?' }).Concat(Enumerable.Range(0, 32).Select(i => (char)i)).Distinct().ToArray();

        private static readonly char[] InvalidNameChars =
            InvalidPathChars.Concat(Path.GetInvalidFileNameChars()).Concat(new[] { '\\', '/', ':' }).Distinct().ToArray();

        /// <summary>
        /// Removes one pair of double quotes around the text; with trim, the blanks around the
        /// text and inside the quotes go too.
        /// </summary>
        public static string StripQuotes(this string text, bool trim = true)
        {
            if (text == null)
                return null;
            if (trim)
                text = text.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                text = text.Substring(1, text.Length - 2);
                if (trim)
                    text = text.Trim();
            }
            return text;
        }

        /// <summary>
        /// True when the text (trimmed first, if asked) is enclosed in double quotes.
        /// </summary>
        public static bool IsQuotedLine(string text, bool trim = false)
        {
            if (text == null)
                return false;
            if (trim)
                text = text.Trim();
            return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"';
        }

        /// <summary>
        /// True for a path with no forbidden character that can be made absolute; with mustExist
        /// the file or folder must also exist.
        /// </summary>
        public static bool IsValidPath(this string path, bool mustExist = false)
        {
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(InvalidPathChars) >= 0)
                return false;
            try
            {
                string full = Path.GetFullPath(ToLocalSeparators(path));
                return !mustExist || File.Exists(full) || Directory.Exists(full);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A file or folder name: not empty, not "." or "..", without separators or forbidden
        /// characters.
        /// </summary>
        public static bool IsValidFileOrFolderName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name != "." && name != ".." && name.IndexOfAny(InvalidNameChars) < 0;
        }

        /// <summary>
        /// The full path with this system's separators and without "." and ".." parts; null for
        /// a path that is not valid.
        /// </summary>
        public static string NormalizePath(this string path)
        {
            if (!IsValidPath(path))
                return null;
            return Path.GetFullPath(ToLocalSeparators(path));
        }

        public static bool IsPathAbsolute(string path)
        {
            return IsValidPath(path) && Path.IsPathRooted(ToLocalSeparators(path));
        }

        /// <summary>
        /// Gives the file name the extension when it has another one or none.
        /// </summary>
        public static string EnsureExtension(string fileName, string extension)
        {
            extension = "." + extension.TrimStart('.');
            if (Path.GetExtension(fileName).Equals(extension, StringComparison.OrdinalIgnoreCase))
                return fileName;
            return fileName + extension;
        }

        /// <summary>
        /// The path relative to the base folder, e.g. "sub\file.dat" ("./sub/file.dat" with
        /// dotPrefix); a path outside the base folder, or an empty base, gives the path itself.
        /// </summary>
        public static string GetRelativePath(string path, string baseFolder, bool dotPrefix)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(baseFolder))
                return path;

            string full = Path.GetFullPath(ToLocalSeparators(path));
            string root = Path.GetFullPath(ToLocalSeparators(baseFolder)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return path;

            string relative = full.Substring(root.Length);
            return dotPrefix ? "." + Path.DirectorySeparatorChar + relative : relative;
        }

        private static string ToLocalSeparators(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}

namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using BRANELOR.Cyrarex.Util.IO;

    /// <summary>Reads a keyword file with the content of the files it includes.</summary>
    public static class KeywordFileIncludesHelper
    {
        private const string INCLUDE = "#INCLUDE ";

        /// <summary>
        /// The lines of the file, each with a flag that is true for lines read from an included
        /// file. The lines of a file named on an "#INCLUDE file" line follow that line; a relative
        /// name is taken from the including file's folder. An include that cannot be read adds
        /// nothing: validation reports it against the #INCLUDE line.
        /// </summary>
        public static List<Tuple<string, bool>> GetFullFileContent(string fileName)
        {
            var content = new List<Tuple<string, bool>>();
            Append(content, Path.GetFullPath(fileName), false, new HashSet<string>(StringComparer.OrdinalIgnoreCase));
            return content;
        }

        private static void Append(List<Tuple<string, bool>> content, string fileName, bool isExternal, HashSet<string> openFiles)
        {
            openFiles.Add(fileName);
            foreach (var line in File.ReadAllLines(fileName))
            {
                content.Add(new Tuple<string, bool>(line, isExternal));
                if (!line.StartsWith(INCLUDE)) { continue; }

                string include = CommonOperations.StripQuotes(line.Substring(INCLUDE.Length).Trim(), true);
                if (string.IsNullOrWhiteSpace(include) || !include.IsValidPath()) { continue; }
                string path = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(fileName), include));
                if (File.Exists(path) && !openFiles.Contains(path)) { Append(content, path, true, openFiles); }
            }
            openFiles.Remove(fileName);
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// The file types Cyrarex Wind writes, for the file dialogs.
    /// </summary>
    public static class FileTypesSupport
    {
        private static readonly Dictionary<string, string> _descriptions = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
        {
            { ".fwtproj", "Cyrarex Wind Project File" },
        };

        /// <summary>
        /// A save dialog filter with one entry per extension, e.g. "Cyrarex Wind Project File
        /// (*.fwtproj)|*.fwtproj"; with allFiles an "All Files (*.*)|*.*" entry ends it.
        /// </summary>
        public static string GetSaveFilesFilter(IEnumerable<string> extensions, bool allFiles)
        {
            var entries = extensions.Select(e =>
            {
                string description;
                if (!_descriptions.TryGetValue(e, out description))
                    description = e.TrimStart('.').ToUpperInvariant() + " File";
                return string.Format("{0} (*{1})|*{1}", description, e);
            }).ToList();
            if (allFiles)
                entries.Add("All Files (*.*)|*.*");
            return string.Join("|", entries);
        }
    }
}

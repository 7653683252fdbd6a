using System;
using System.IO;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// A folder by its full path (either separator, doubled separators collapse), ending with a
    /// separator.
    /// </summary>
    public sealed class DirectoryHelper
    {
        public DirectoryHelper(string path)
        {
            string local = path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
            FullPath = Path.GetFullPath(local).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        public string FullPath { get; private set; }

        public bool Exists
        {
            get { return Directory.Exists(FullPath); }
        }

        /// <summary>
        /// True when the other folder lies inside this one.
        /// </summary>
        public bool IsParent(DirectoryHelper other)
        {
            return other.FullPath.Length > FullPath.Length && other.FullPath.StartsWith(FullPath, StringComparison.OrdinalIgnoreCase);
        }
    }
}

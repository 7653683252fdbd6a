namespace BRANELOR.Cyrarex.PreKey
{
    using System.IO;

    /// <summary>
    /// The folder and the name without extension of a file, and the path built back from them.
    /// </summary>
    internal sealed class FileHelper
    {
        public FileHelper(string fileName)
        {
            string fullPath = Path.GetFullPath(fileName);
            Directory = Path.GetDirectoryName(fullPath);
            StubName = Path.GetFileNameWithoutExtension(fullPath);
        }

        public string Directory { get; private set; }

        public string StubName { get; private set; }

        public static string MakeFullPath(string directory, string stubName, string extension)
        {
            return Path.Combine(directory, stubName + extension);
        }
    }
}

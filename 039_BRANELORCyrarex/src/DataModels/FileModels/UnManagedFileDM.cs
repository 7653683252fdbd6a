using System.IO;

namespace BRANELOR.Cyrarex.DataModels.FileModels
{
    /// <summary>
    /// A file (or folder) on disk that no project manages: its full path and the parts of it.
    /// </summary>
    public class UnManagedFileDM : DataModelBase
    {
        public UnManagedFileDM(string fullName)
        {
            FullName = Path.GetFullPath(fullName);
        }

        public string FullName { get; private set; }

        /// <summary>
        /// The file name with its extension.
        /// </summary>
        public string Name
        {
            get { return Path.GetFileName(FullName); }
        }

        /// <summary>
        /// The folder that holds the file.
        /// </summary>
        public string Folder
        {
            get { return Path.GetDirectoryName(FullName); }
        }

        public bool IsDirectory
        {
            get { return Directory.Exists(FullName); }
        }

        /// <summary>
        /// Creates the file (empty, its folder too) and gives its model; an existing file is
        /// emptied.
        /// </summary>
        public static UnManagedFileDM CreateFile(string fullName)
        {
            var file = new UnManagedFileDM(fullName);
            Directory.CreateDirectory(file.Folder);
            File.Create(file.FullName).Dispose();
            return file;
        }
    }
}

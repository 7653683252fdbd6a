using System.IO;
using System.Reflection;

namespace DMSHelper
{
    /// <summary>
    /// Only for NET Desktop Application. Do not use for UWP or other codes
    /// </summary>
    public class FolderHelper
    {
        /// <summary>
        /// the object from which we call this class
        /// </summary>
        private object _referenceObject;

        /// <summary>
        /// this should always obtain the caller object, so we know the execution folder
        /// </summary>
        /// <param name="referenceObject"></param>
        public FolderHelper(
            object referenceObject)
        {
            _referenceObject = referenceObject;
        }

        /// <summary>
        /// The full path of the file. Works for .NET FW desktop app
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string LocalFileFullPath(
            string fileName)
        {
            // Assembly.Location is empty for assemblies loaded from bytes, which makes
            // GetDirectoryName fail here.
            return Path.Combine(Path.GetDirectoryName(_referenceObject.GetType().GetTypeInfo().Assembly.Location), fileName);
        }

        /// <summary>
        /// The full path of the file. Works for .NET FW desktop app
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string LocalFileFullPath(
            string extraFolder,
            string fileName)
        {
            // A rooted extraFolder makes Path.Combine drop the assembly folder and start from that
            // root.
            return Path.Combine(Path.GetDirectoryName(_referenceObject.GetType().GetTypeInfo().Assembly.Location), extraFolder, fileName);
        }

        /// <summary>
        /// The full path of the file. Works for .NET FW desktop app
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string LocalFileFullPath(
            string extraFolder1,
            string extraFolder2,
            string fileName)
        {
            return Path.Combine(Path.GetDirectoryName(_referenceObject.GetType().GetTypeInfo().Assembly.Location), extraFolder1, extraFolder2, fileName);
        }
    }
}

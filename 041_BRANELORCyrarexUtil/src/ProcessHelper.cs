using System;
using System.IO;
using System.Reflection;

namespace BRANELOR.Cyrarex.Util
{
    public static class ProcessHelper
    {
        /// <summary>
        /// Makes the folder the working folder; null means the folder of the program's executable.
        /// </summary>
        public static void SetWorkingFolder(string folder)
        {
            if (folder == null)
            {
                Assembly entry = Assembly.GetEntryAssembly();
                folder = entry != null ? Path.GetDirectoryName(entry.Location) : AppDomain.CurrentDomain.BaseDirectory;
            }
            Environment.CurrentDirectory = folder;
        }
    }
}

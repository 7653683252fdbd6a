using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;
using Wintellect.Threading.ResourceLocks;

namespace BRANELOR.Cyrarex.DataModels.FileModels
{
    /// <summary>
    /// The Cyrarex project that is open: its project file (.fcproj), its root folder (the folder of
    /// the project file) and the keyword files under it. Loading a project reads, on a worker
    /// thread, which file restarts from which ($LOAD CASE *RESTART LAST="file"); while that runs
    /// IsUpdatingDependencies is true.
    /// </summary>
    public static class ProjectManager
    {
        private const string XML_NODE_ROOT = "CyrarexProject";
        private const string KEYWORD_FILES_PATTERN = "*.keyx?";

        private static readonly ResourceLock _projectItemsLock = new OneManyResourceLock();
        private static Dictionary<string, string> _restartMasters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static bool IsInitialized { get; private set; }

        public static bool IsUpdatingDependencies { get; private set; }

        public static string ProjectFile { get; private set; }

        public static string RootFolder { get; private set; }

        /// <summary>
        /// Closes the project.
        /// </summary>
        public static void Reset()
        {
            using (_projectItemsLock.WaitToWrite())
            {
                IsInitialized = false;
                ProjectFile = null;
                RootFolder = null;
                _restartMasters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Writes a new project file (over an existing one) and, with load, opens it.
        /// </summary>
        public static void CreateProject(string projectFile, bool load)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(projectFile)));
            new XDocument(new XComment("Cyrarex Project File"), new XElement(XML_NODE_ROOT)).Save(projectFile);
            if (load)
                LoadProject(projectFile);
        }

        public static void LoadProject(string projectFile)
        {
            Reset();
            using (_projectItemsLock.WaitToWrite())
            {
                ProjectFile = Path.GetFullPath(projectFile);
                RootFolder = Path.GetDirectoryName(ProjectFile);
                IsInitialized = true;
                IsUpdatingDependencies = true;
            }
            ThreadingUtil.QueueWorkItem(UpdateDependencies);
        }

        /// <summary>
        /// Holds the project's files unchanged until the returned object is disposed.
        /// </summary>
        public static IDisposable WaitToReadProjectItems()
        {
            return _projectItemsLock.WaitToRead();
        }

        /// <summary>
        /// The files the file restarts from, the first to run first: the file it restarts from,
        /// and with recursive the one that file restarts from, and so on.
        /// </summary>
        public static List<string> GetRestartSlaves(string fileName, bool recursive)
        {
            var result = new List<string>();
            string current = fileName.NormalizePath();
            string master;
            while (current != null && _restartMasters.TryGetValue(current, out master))
            {
                if (result.Contains(master, StringComparer.OrdinalIgnoreCase))
                    break;
                result.Insert(0, master);
                if (!recursive)
                    break;
                current = master;
            }
            return result;
        }

        private static void UpdateDependencies()
        {
            try
            {
                using (_projectItemsLock.WaitToWrite())
                {
                    if (RootFolder == null || !Directory.Exists(RootFolder))
                        return;
                    var masters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var file in Directory.EnumerateFiles(RootFolder, KEYWORD_FILES_PATTERN, SearchOption.AllDirectories))
                    {
                        string restart = FindRestartFile(file);
                        if (restart != null)
                            masters[Path.GetFullPath(file)] = restart;
                    }
                    _restartMasters = masters;
                }
            }
            finally
            {
                IsUpdatingDependencies = false;
            }
        }

        /// <summary>
        /// The file named by LAST= in the file's $LOAD CASE *RESTART keyword, as a full path
        /// (relative names are taken from the file's folder); null when there is none.
        /// </summary>
        private static string FindRestartFile(string file)
        {
            string section = null;
            string keyword = null;
            foreach (var line in File.ReadLines(file))
            {
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed[0] == '!' || ((trimmed[0] == 'C' || trimmed[0] == 'c') && (trimmed.Length == 1 || char.IsWhiteSpace(line, 1))))
                    continue;
                if (trimmed[0] == '$')
                {
                    section = trimmed.Substring(1).Split(',')[0].Trim();
                    keyword = null;
                }
                else if (trimmed[0] == '*')
                {
                    keyword = trimmed.Substring(1).Split(',')[0].Trim();
                }
                else if ("LOAD CASE".Equals(section, StringComparison.OrdinalIgnoreCase) && "RESTART".Equals(keyword, StringComparison.OrdinalIgnoreCase))
                {
                    foreach (var entry in trimmed.Split(','))
                    {
                        int equals = entry.IndexOf('=');
                        if (equals > 0 && entry.Substring(0, equals).Trim().Equals("LAST", StringComparison.OrdinalIgnoreCase))
                            return Path.Combine(Path.GetDirectoryName(file), entry.Substring(equals + 1).StripQuotes()).NormalizePath();
                    }
                }
            }
            return null;
        }
    }
}

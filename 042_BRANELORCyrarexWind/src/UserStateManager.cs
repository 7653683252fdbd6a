using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using BRANELOR.Cyrarex.Wind.Properties;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// What Cyrarex Wind remembers for the user between sessions: the projects folder and the
    /// recent projects.
    /// </summary>
    public static class UserStateManager
    {
        /// <summary>
        /// The projects folder of the settings, else the user's documents folder.
        /// </summary>
        public static string GetDefaultProjectsFolder()
        {
            var folder = Settings.Default.Settings_ProjectsFolder;
            return string.IsNullOrWhiteSpace(folder) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : folder;
        }

        public static IEnumerable<string> GetRecentProjects()
        {
            var projects = Settings.Default.RecentProjects;
            return projects == null ? Enumerable.Empty<string>() : projects.Cast<string>().ToList();
        }

        /// <summary>
        /// Puts the project first in the recent list (at most Settings_MaxRecentProjects long) and,
        /// with Settings_AutoUpdateProjFolder, makes the folder around its folder the projects
        /// folder.
        /// </summary>
        public static void AddToRecentProjects(string projectFile)
        {
            var projects = GetRecentProjects().Where(p => !p.Equals(projectFile, StringComparison.OrdinalIgnoreCase)).ToList();
            projects.Insert(0, projectFile);
            SetRecentProjects(projects.Take(Math.Max(0, Settings.Default.Settings_MaxRecentProjects)));

            if (Settings.Default.Settings_AutoUpdateProjFolder)
            {
                var parent = Path.GetDirectoryName(Path.GetDirectoryName(projectFile));
                if (!string.IsNullOrEmpty(parent))
                    Settings.Default.Settings_ProjectsFolder = parent;
            }
            Settings.Default.Save();
        }

        public static void RemoveFromRecentProjects(string projectFile)
        {
            SetRecentProjects(GetRecentProjects().Where(p => !p.Equals(projectFile, StringComparison.OrdinalIgnoreCase)));
            Settings.Default.Save();
        }

        private static void SetRecentProjects(IEnumerable<string> projects)
        {
            var collection = new StringCollection();
            collection.AddRange(projects.ToArray());
            Settings.Default.RecentProjects = collection;
        }
    }
}

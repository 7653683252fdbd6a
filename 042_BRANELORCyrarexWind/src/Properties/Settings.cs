using System.Collections.Specialized;
using System.Configuration;

namespace BRANELOR.Cyrarex.Wind.Properties
{
    /// <summary>
    /// The user's settings of Cyrarex Wind, kept per user by the .NET settings store.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings _default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return _default; }
        }

        /// <summary>
        /// Folder new projects are created in; not set at first.
        /// </summary>
        [UserScopedSetting]
        public string Settings_ProjectsFolder
        {
            get { return (string)this["Settings_ProjectsFolder"]; }
            set { this["Settings_ProjectsFolder"] = value; }
        }

        /// <summary>
        /// Whether the projects folder follows the folder of the last project opened or made.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Settings_AutoUpdateProjFolder
        {
            get { return (bool)this["Settings_AutoUpdateProjFolder"]; }
            set { this["Settings_AutoUpdateProjFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Settings_OpenRecentProject
        {
            get { return (bool)this["Settings_OpenRecentProject"]; }
            set { this["Settings_OpenRecentProject"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("10")]
        public int Settings_MaxRecentProjects
        {
            get { return (int)this["Settings_MaxRecentProjects"]; }
            set { this["Settings_MaxRecentProjects"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Settings_SaveBeforeRunning
        {
            get { return (bool)this["Settings_SaveBeforeRunning"]; }
            set { this["Settings_SaveBeforeRunning"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Settings_SaveOnExit
        {
            get { return (bool)this["Settings_SaveOnExit"]; }
            set { this["Settings_SaveOnExit"] = value; }
        }

        /// <summary>
        /// The projects opened last, the latest first.
        /// </summary>
        [UserScopedSetting]
        public StringCollection RecentProjects
        {
            get { return (StringCollection)this["RecentProjects"]; }
            set { this["RecentProjects"] = value; }
        }

        /// <summary>
        /// Folder of the help (Cyrarex.chm and the help pages), beside the program.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("Help")]
        public string HelpFolder
        {
            get { return (string)this["HelpFolder"]; }
        }
    }
}

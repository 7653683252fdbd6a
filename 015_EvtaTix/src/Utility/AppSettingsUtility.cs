/*
 * Resolves the executing assembly's directory (or the current directory), and the data folder from
 * settings with environment variables expanded, once in the static constructor; the settings file
 * and log path sit in that folder.
 */
using System;
using System.IO;
using System.Reflection;

namespace EvtaTix.Utility
{
    public static class AppSettingsUtility
    {
        static AppSettingsUtility()
        {
            ApplicationDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath) ?? Environment.CurrentDirectory;
            var dataFolderPath = Properties.Settings.Default.PathToDataFolder;
            // A blank setting fails the static constructor, so any member access throws.
            if (string.IsNullOrWhiteSpace(dataFolderPath)) throw new Exception("Path to data folder must be specified.");
            DataPath = Environment.ExpandEnvironmentVariables(dataFolderPath);
        }
        public static string ApplicationDirectory { get; }
        public static string DataPath { get; }
        public static string AppSettingsFilePath => Path.Combine(DataPath, "EvtaTix.appsettings");
        public static string LoggingPath => DataPath;
    }
}

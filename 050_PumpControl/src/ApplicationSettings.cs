/*
 * Reads and writes the application settings as a single JSON file under DataFolder. Neither method
 * throws: errors are logged, Read then falls back to defaults and Write returns false.
 */
using System;
using System.IO;
using System.Text.Json;
using NLog;
using PumpControl.Models;
using static System.Environment;

namespace PumpControl
{
    public class ApplicationSettings
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Settable, so changing it before Read or Write redirects both to another folder.
        /// </summary>
        static public string DataFolder { get; set; } = Path.Combine(GetFolderPath(SpecialFolder.CommonApplicationData), "MPC");
        static private string appSettingsFilename = "AppSettings.json";

        public static AppSettings Read()
        {
            try
            {
                var path = Path.Combine(DataFolder, appSettingsFilename);
                // A missing file yields defaults without creating the file.
                if (File.Exists(path))
                {
                    string jsonString = File.ReadAllText(path);
                    return JsonSerializer.Deserialize<AppSettings>(jsonString);
                }
                else
                {
                    return new AppSettings();
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "AppSettings ReadFromFile error");
                return new AppSettings();
            }
        }

        /// <summary>
        /// Write settings to application data json file.
        /// </summary>
        public static bool Write(AppSettings settings)
        {
            try
            {
                var file = Path.Combine(DataFolder, appSettingsFilename);
                string jsonString = JsonSerializer.Serialize(settings);
                // WriteAllText does not create DataFolder; a missing folder throws, which is
                // caught below and reported as false.
                File.WriteAllText(file, jsonString);
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, "AppSettings WriteToFile error. ");
                return false;
            }
        }
    }

}

using System.Configuration;
using System.IO;

namespace InstallerUtilities
{
    /// <summary>
    /// Settings kept in a standalone .config file, as appSettings entries
    /// (&lt;configuration&gt;&lt;appSettings&gt;&lt;add key=".." value=".."/&gt;).
    /// </summary>
    public class ConfigFile : SettingsBase
    {
        private readonly string _path;
        private readonly Configuration _configuration;

        private ConfigFile(string path)
        {
            _path = path;
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = path;
            _configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }

        /// <summary>
        /// Opens the settings of a config file; a missing file gives empty settings that Save creates.
        /// </summary>
        public static ConfigFile AccessConfigFile(string path)
        {
            return new ConfigFile(path);
        }

        public bool ContainsKey(string key)
        {
            return null != _configuration.AppSettings.Settings[key];
        }

        public override object this[string propertyName]
        {
            get
            {
                KeyValueConfigurationElement element = _configuration.AppSettings.Settings[propertyName];
                return null == element ? null : element.Value;
            }
            set
            {
                string text = null == value ? string.Empty : value.ToString();
                if (ContainsKey(propertyName))
                {
                    _configuration.AppSettings.Settings[propertyName].Value = text;
                }
                else
                {
                    _configuration.AppSettings.Settings.Add(propertyName, text);
                }
            }
        }

        public override void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            _configuration.Save(ConfigurationSaveMode.Modified);
        }
    }
}

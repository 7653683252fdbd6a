using System.ComponentModel;
using System.IO;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace EvtaTix.Utility
{
    /// <summary>
    /// Provided for compatibility with scripting.
    /// 
    /// Localized user settings.
    /// </summary>
    [XmlType("EvtaTixAppSettings")]
    public class LocalAppSettings
    {
        /// <summary>
        /// Both sentinels are negative so they can never match a real port number.
        /// </summary>
        public const int SimulatedEcgComPort = -2;
        public const int InvalidComPort = -1;

        /// <summary>
        /// Read once, on first use of the class. Edits to the file after that are not seen until
        /// the next launch, and changes in memory persist only through Save.
        /// </summary>
        public static LocalAppSettings Current { get; } = Load();

        public bool KeepOnTop { get; set; } = false;


        /// <summary>
        /// Set to InvalidComPort if not detected.
        /// </summary>
		[DefaultValue(InvalidComPort)]
        public int ComPort { get; set; } = InvalidComPort;

        /// <summary>
        /// Add major axis gridline to x axis (making it more chart-like)
        /// </summary>
        public bool XAxisBanding { get; set; } = true;
	
	    /// <summary>
        /// Changes x-axis scrolling behavior of the chart. Moves between pages, in increments, or not at all.
        /// </summary>
        public int XAxisScrollMode { get; set; } = 3;

		public Color LineColor { get; set; } = System.Windows.Media.Colors.Black;

        /// <summary>
        /// Loads application settings or creates a new one.
        /// </summary>
        /// <returns></returns>
        private static LocalAppSettings Load()
        {
	        // With no settings file, every property keeps its initializer default.
	        if (!File.Exists(AppSettingsUtility.AppSettingsFilePath))
	        {
	            return new LocalAppSettings();
	        }

            var serializer = new XmlSerializer(typeof(LocalAppSettings));

            using (var inputReader = XmlReader.Create(AppSettingsUtility.AppSettingsFilePath))
            {
                // Elements absent from the file keep their initializer values. Malformed XML
                // throws out of the static initializer.
                return (LocalAppSettings)serializer.Deserialize(inputReader);
            }
        }

        /// <summary>
        /// Preserve the current settings for next time the application is launched. 
        /// Only attributes that are relevant are readable from file since the assembly version changes between upgrades.
        /// </summary>
        public void Save()
        {
            var serializer = new XmlSerializer(typeof(LocalAppSettings));

            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, this);

                // Rewind, because XDocument must read the serialized XML from the start.
                ms.Seek(0, SeekOrigin.Begin);

                var doc = XDocument.Load(ms);

                // Replaces the whole settings file.
                doc.Save(AppSettingsUtility.AppSettingsFilePath);
            }
        }
    }
}

namespace BRANELOR.Cyrarex.Properties
{
    using System.Configuration;

    /// <summary>
    /// The user's settings of the Cyrarex program, kept per user by the .NET settings store.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings _default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return _default; }
        }

        /// <summary>
        /// Font size of the text editors, in WPF units.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("12")]
        public double EditorFontSize
        {
            get { return (double)this["EditorFontSize"]; }
            set { this["EditorFontSize"] = value; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("72")]
        public double EditorFontMaxSize
        {
            get { return (double)this["EditorFontMaxSize"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("12")]
        public double EditorFontSizeDefault
        {
            get { return (double)this["EditorFontSizeDefault"]; }
        }

        /// <summary>
        /// The example projects' folder inside the shared documents folder.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("Cyrarex Examples")]
        public string ExampleProjectsDir
        {
            get { return (string)this["ExampleProjectsDir"]; }
        }
    }
}

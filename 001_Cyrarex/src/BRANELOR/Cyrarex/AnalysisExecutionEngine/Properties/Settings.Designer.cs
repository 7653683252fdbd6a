#pragma warning disable 1591

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {

        public Settings() {
        }

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public uint MaxProcessesLimit {
            get {
                return ((uint)(this[global::StringDecryptor.Decrypt(-1719462318)]));
            }
            set {
                this[global::StringDecryptor.Decrypt(-1719462318)] = value;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("1048576000")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int MinFreeDiskSpace {
            get {
                return ((int)(this[global::StringDecryptor.Decrypt(-1719462278)]));
            }
            set {
                this[global::StringDecryptor.Decrypt(-1719462278)] = value;
            }
        }
    }
}

#pragma warning restore 1591

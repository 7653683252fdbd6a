using Microsoft.Win32;

namespace PumpControl_UI
{
    /// <summary>
    /// Version of an installed program, as its setup registered it for Windows' program list.
    /// </summary>
    public static class SoftwareVersion
    {
        private const string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string UNINSTALL_KEY_32 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// False when no installed program has the display name.
        /// </summary>
        public static bool ReadVersion(string displayName, out string version)
        {
            foreach (var keyName in new[] { UNINSTALL_KEY, UNINSTALL_KEY_32 })
            {
                using (var key = Registry.LocalMachine.OpenSubKey(keyName))
                {
                    if (key == null)
                        continue;
                    foreach (var subKeyName in key.GetSubKeyNames())
                    {
                        using (var subKey = key.OpenSubKey(subKeyName))
                        {
                            if (subKey?.GetValue("DisplayName") as string == displayName)
                            {
                                version = subKey.GetValue("DisplayVersion") as string ?? "";
                                return true;
                            }
                        }
                    }
                }
            }

            version = "";
            return false;
        }
    }
}

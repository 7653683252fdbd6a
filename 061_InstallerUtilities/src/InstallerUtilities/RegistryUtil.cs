using System;
using Microsoft.Win32;

namespace InstallerUtilities
{
    /// <summary>
    /// Registry access in the view of a target platform: PLATFORM_x64 uses the 64-bit view,
    /// PLATFORM_x86 the 32-bit one, PLATFORM_UNDEFINED the view of the running process.
    /// </summary>
    public static class RegistryUtil
    {
        private static RegistryKey OpenRoot(Platforms platform, RegistryRootKeys root)
        {
            RegistryView view = Platforms.PLATFORM_x64 == platform ? RegistryView.Registry64 :
                                Platforms.PLATFORM_x86 == platform ? RegistryView.Registry32 : RegistryView.Default;
            RegistryHive hive = RegistryRootKeys.HKEY_USERS == root ? RegistryHive.Users :
                                RegistryRootKeys.HKEY_CURRENT_USER == root ? RegistryHive.CurrentUser : RegistryHive.LocalMachine;
            return RegistryKey.OpenBaseKey(hive, view);
        }

        public static bool SetRegValue(Platforms platform, RegistryRootKeys root, string key, string name, object value)
        {
            try
            {
                using (RegistryKey baseKey = OpenRoot(platform, root))
                using (RegistryKey subKey = baseKey.CreateSubKey(key))
                {
                    subKey.SetValue(name, value);
                }
                return true;
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "SetRegValue() failed for '{0}\\{1}\\{2}'", root, key, name);
                return false;
            }
        }

        /// <summary>
        /// Deletes a value; true when the value is gone afterwards (also when it or its key never existed).
        /// </summary>
        public static bool DeleteRegValue(Platforms platform, RegistryRootKeys root, string key, string name)
        {
            try
            {
                using (RegistryKey baseKey = OpenRoot(platform, root))
                using (RegistryKey subKey = baseKey.OpenSubKey(key, true))
                {
                    if (null != subKey)
                    {
                        subKey.DeleteValue(name, false);
                    }
                }
                return true;
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "DeleteRegValue() failed for '{0}\\{1}\\{2}'", root, key, name);
                return false;
            }
        }

        public static bool DeleteRegKey(Platforms platform, RegistryRootKeys root, string key)
        {
            try
            {
                using (RegistryKey baseKey = OpenRoot(platform, root))
                {
                    baseKey.DeleteSubKeyTree(key, false);
                }
                return true;
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "DeleteRegKey() failed for '{0}\\{1}'", root, key);
                return false;
            }
        }

        public static bool RegKeyExists(Platforms platform, RegistryRootKeys root, string key)
        {
            try
            {
                using (RegistryKey baseKey = OpenRoot(platform, root))
                using (RegistryKey subKey = baseKey.OpenSubKey(key))
                {
                    return null != subKey;
                }
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "RegKeyExists() failed for '{0}\\{1}'", root, key);
                return false;
            }
        }

        public static bool RegValueExists(Platforms platform, RegistryRootKeys root, string key, string name)
        {
            try
            {
                using (RegistryKey baseKey = OpenRoot(platform, root))
                using (RegistryKey subKey = baseKey.OpenSubKey(key))
                {
                    return null != subKey && null != subKey.GetValue(name);
                }
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "RegValueExists() failed for '{0}\\{1}\\{2}'", root, key, name);
                return false;
            }
        }

        /// <summary>
        /// The value as text, or null when the key or value is missing.
        /// </summary>
        public static string GetRegValueString(Platforms platform, RegistryRootKeys root, string key, string name)
        {
            using (RegistryKey baseKey = OpenRoot(platform, root))
            using (RegistryKey subKey = baseKey.OpenSubKey(key))
            {
                object value = null == subKey ? null : subKey.GetValue(name);
                return null == value ? null : value.ToString();
            }
        }

        /// <summary>
        /// Names of the subkeys of a key; a null key names the root itself. Empty when the key is missing.
        /// </summary>
        public static string[] GetRegSubKeyNames(Platforms platform, RegistryRootKeys root, string key)
        {
            using (RegistryKey baseKey = OpenRoot(platform, root))
            {
                if (null == key)
                {
                    return baseKey.GetSubKeyNames();
                }
                using (RegistryKey subKey = baseKey.OpenSubKey(key))
                {
                    return null == subKey ? new string[0] : subKey.GetSubKeyNames();
                }
            }
        }
    }
}

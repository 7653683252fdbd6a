using System.Globalization;
using Microsoft.Win32;

namespace EvtaTix.Resources.Localization
{
    public static class CultureHelper
    {
        /// <summary>
        /// The culture the user chose in the Windows regional settings (LocaleName under
        /// HKEY_CURRENT_USER\Control Panel\International); the current culture when it is not set
        /// or not known.
        /// </summary>
        public static CultureInfo GetDefaultCultureFromRegistry()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\International"))
                {
                    if (key?.GetValue("LocaleName") is string localeName && localeName.Length > 0)
                    {
                        return CultureInfo.GetCultureInfo(localeName);
                    }
                }
            }
            catch (CultureNotFoundException)
            {
            }
            return CultureInfo.CurrentCulture;
        }
    }
}

/*
 * Reads the default culture from the registry through the helper and applies it to the calling
 * thread's formatting and UI cultures, and as the default for threads created afterwards.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using EvtaTix.Resources.Localization;

namespace EvtaTix.Resources.Localization
{
    public static class CultureManager
    {
        static CultureManager() 
        {
        }

        public static void ResetCulture()
        {
            CultureInfo currentCulture = CultureHelper.GetDefaultCultureFromRegistry();
            
            Debug.WriteLine($"Setting default application culture: {currentCulture.DisplayName} ({currentCulture.Name}).", MethodBase.GetCurrentMethod().DeclaringType.Name);

            // App startup calls this before reading CurrentCulture for the element language
            // overrides, so this must run first.
            Thread.CurrentThread.CurrentCulture = currentCulture;

            Thread.CurrentThread.CurrentUICulture = currentCulture;

            // this also effects new threads
            CultureInfo.DefaultThreadCurrentCulture = currentCulture;
            CultureInfo.DefaultThreadCurrentUICulture = currentCulture;
        }
    }
}

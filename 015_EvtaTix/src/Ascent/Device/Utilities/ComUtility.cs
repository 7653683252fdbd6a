using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;

namespace EvtaTix.Ascent.Device.Utilities
{
    /// <summary>
    /// Exposes COM port helper methods.
    /// </summary>
    public static class ComUtility
    {
        #region Public Members

        /// <summary>
        /// Finds the list of COM port numbers for the MGC Slab device.
        /// </summary>
        /// <returns>List of port numbers.</returns>
        public static List<int> GetMGCSlabDeviceComPorts()
        {
            return GetDeviceComPorts(true, false);
        }

        /// <summary>
        /// Finds the list of COM port numbers for the external device.
        /// </summary>
        /// <returns>List of port numbers.</returns>
        public static List<int> GetExternalDeviceComPorts()
        {
            return GetDeviceComPorts(false, true);
        }

        #endregion

        #region Private Methods

        private static List<int> GetDeviceComPorts(bool includeMgc, bool includeExternal)
        {
            var ports = new List<int>();

            ManagementObjectCollection coll = null;
            try
            {
                // This selects Plug and Play entities of one device class GUID. The collection
                // stays usable after the searcher is disposed.
                using (var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\""))
                {
                    coll = searcher.Get();
                }

                foreach (var device in coll)
                {
                    // Query output format is DeviceID=USB\VID_0EE5&PID_0103\0006321030000971.
                    var deviceId = device["PNPDeviceId"].ToString();
                    var deviceTokens = deviceId.Split('\\');

                    // Both tokens must match exactly, with ordinal and case-sensitive comparison.
                    // The instance suffix after the second backslash is ignored.
                    var isMgc = deviceTokens.Length > 1 && (string.Compare(deviceTokens[0], "USB", System.StringComparison.Ordinal) == 0 && string.Compare(deviceTokens[1], "VID_0EE5&PID_0103", System.StringComparison.Ordinal) == 0);

                    // Each public method selects exactly one side of this split.
                    if ((isMgc && !includeMgc) || (!isMgc && !includeExternal))
                    {
                        continue;
                    }

                    var caption = device["Caption"].ToString();
                    // ex: caption == "PL2303 USB-to-Serial (COM11)".
                    var re = new Regex("\\(COM(\\d+)\\)");
                    // Devices whose caption has no "(COMn)" are skipped.
                    if (re.IsMatch(caption))
                    {
                        // Extract port number COM2 => 2, COM46 => 46, etc.
                        var portNumber = int.Parse(re.Match(caption).Groups[1].Value);
                        ports.Add(portNumber);
                    }
                }
            }
            catch (ManagementException)
            {
            }

            // The collection is null when the query threw. A ManagementException leaves whatever
            // ports were found, possibly none.
            coll?.Dispose();

            // Natural sort port numbers.
            ports.Sort();

            return ports;
        }

        #endregion
    }
}

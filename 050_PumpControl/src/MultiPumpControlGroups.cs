using PumpControl.Models;

namespace PumpControl
{
    /// <summary>
    /// Group selection of the multi-pump control bars (bar 1 and bar 2 of each window).
    /// </summary>
    public static class MultiPumpControlGroups
    {
        /// <summary>
        /// Stores the group chosen in a control bar of a window; Device.CanControlFromMPC reads it
        /// back, and the bar restores it when it is loaded. Other bar IDs are ignored.
        /// </summary>
        public static void SelectedGroupChanged(this MultiPumpControl multiPumpControl, int controlBarID, int windowIndex, string group)
        {
            WindowSettings windowSettings = multiPumpControl.Settings.GetWindowSettings(windowIndex);
            if (controlBarID == 1)
                windowSettings.SelectedGroup1 = group;
            else if (controlBarID == 2)
                windowSettings.SelectedGroup2 = group;
        }
    }
}

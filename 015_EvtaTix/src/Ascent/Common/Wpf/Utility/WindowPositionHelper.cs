using System;
using System.Globalization;
using System.Windows;
using EvtaTix.Ascent.Common.Enums;
using EvtaTix.Ascent.Common.Utility;

namespace EvtaTix.Ascent.Common.Wpf.Utility
{
    /// <summary>
    /// Saves and restores window bounds in isolated storage as "left,top,width,height,state"
    /// (invariant culture), and keeps windows on the screens.
    /// </summary>
    public static class WindowPositionHelper
    {
        public static void SaveWindowPosition(Window window, IsolatedStorageKey key)
        {
            Rect bounds = window.WindowState == WindowState.Normal ? new Rect(window.Left, window.Top, window.Width, window.Height) : window.RestoreBounds;
            IsolatedStorageHelper.AddSetting(key, string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}",
                bounds.Left, bounds.Top, bounds.Width, bounds.Height, window.WindowState == WindowState.Minimized ? WindowState.Normal : window.WindowState));
        }

        /// <summary>
        /// Applies the saved bounds; with no or an unreadable setting the window is left as it is.
        /// </summary>
        public static void SetWindowPositionFromSetting(Window window, IsolatedStorageKey key)
        {
            string[] parts = IsolatedStorageHelper.GetSetting(key)?.Split(',');
            if (parts == null || parts.Length != 5) return;
            double[] values = new double[4];
            for (int i = 0; i < 4; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])) return;
            }
            if (!Enum.TryParse(parts[4], out WindowState state)) return;

            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = values[0];
            window.Top = values[1];
            window.Width = values[2];
            window.Height = values[3];
            window.WindowState = state;
            KeepWindowInWorkingArea(window);
        }

        public static void RemoveWindowPositionSetting(IsolatedStorageKey key)
        {
            IsolatedStorageHelper.RemoveSetting(key);
        }

        /// <summary>
        /// Moves a window that lies partly off the screens back inside them; a window larger than the
        /// screens keeps its top left corner on them.
        /// </summary>
        public static void KeepWindowInWorkingArea(Window window)
        {
            if (window.WindowState != WindowState.Normal) return;
            double left = SystemParameters.VirtualScreenLeft;
            double top = SystemParameters.VirtualScreenTop;
            double width = SystemParameters.VirtualScreenWidth;
            double height = SystemParameters.VirtualScreenHeight;

            window.Left = Math.Max(left, Math.Min(window.Left, left + width - window.ActualWidth));
            window.Top = Math.Max(top, Math.Min(window.Top, top + height - window.ActualHeight));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PumpControl;
using PumpControl.Models;
using PumpControl_UI.Views;

namespace PumpControl_UI
{
    /// <summary>
    /// Window look-ups and translations shared by the views and controls.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Index of the main window that holds the element (its pumps have this WindowIndex); 0 for
        /// any other window or an element not shown yet.
        /// </summary>
        public static int GetWindowIndex(DependencyObject element)
        {
            return Window.GetWindow(element) is MainWindow mainWindow ? mainWindow.WindowIndex : 0;
        }

        public static bool IsWindowOpen<T>(string name) where T : Window
        {
            return Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }

        public static Window GetWindowByName(string name)
        {
            return Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.Name.Equals(name));
        }

        /// <summary>
        /// The open windows of the type, in the order they were opened.
        /// </summary>
        public static bool GetWindowsByType<T>(out List<T> windows) where T : Window
        {
            windows = Application.Current.Windows.OfType<T>().ToList();
            return windows.Count > 0;
        }

        /// <summary>
        /// Finds the single pump window that shows the device.
        /// </summary>
        public static bool CheckIfDeviceOpenedInExtendedView(Device device, out Window window)
        {
            window = Application.Current.Windows.OfType<SinglePumpControlWindow>().FirstOrDefault(w => w.Device == device);
            return window != null;
        }

        public static void SetWindowSizeAndPosition(Window window, WindowSettings windowSettings)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Top = windowSettings.WindowTop;
            window.Left = windowSettings.WindowLeft;
            window.Height = windowSettings.WindowHeight;
            window.Width = windowSettings.WindowWidth;
            if (windowSettings.WindowMaximized)
                window.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// The text of the key in the loaded language (see Localization), or the key itself.
        /// </summary>
        public static string TryFindTranslation(string key)
        {
            return Application.Current?.TryFindResource(key) as string ?? key;
        }
    }
}

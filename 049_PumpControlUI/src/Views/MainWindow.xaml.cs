using System.Diagnostics;
using System.Windows;
using PumpControl;

namespace PumpControl_UI.Views
{
    public partial class MainWindow
    {
        /// <summary>
        /// The pumps whose WindowIndex equals this one are shown here; window 0 is the base window
        /// with the buttons and the settings.
        /// </summary>
        public int WindowIndex { get; }

        public MainWindow(MultiPumpControl multiPumpControl, int windowIndex)
        {
            WindowIndex = windowIndex;
            InitializeComponent();
            DataContext = multiPumpControl;

            if (multiPumpControl.Settings.GetWindowSizeAndPosition(windowIndex, out var windowSettings))
                Helper.SetWindowSizeAndPosition(this, windowSettings);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ReloadView();
        }

        /// <summary>
        /// Builds the pump fields again (after a change of the device box style).
        /// </summary>
        public void ReloadView()
        {
            UcMainWindowsContent.ReloadView();
        }

        /// <summary>
        /// Closes the program and starts it again once it has stopped its units and saved its
        /// settings, so a new device configuration takes effect.
        /// </summary>
        public void RestartApplication()
        {
            Application.Current.Exit += (s, e) => Process.Start(Application.ResourceAssembly.Location);
            Application.Current.Shutdown();
        }
    }
}

using System.Linq;
using System.Windows;
using PumpControl;
using PumpControl_UI.Views;

namespace PumpControl_UI
{
    public partial class App
    {
        private MultiPumpControl multiPumpControl;

        /// <summary>
        /// Builds the multi-pump control (settings, licence, units), opens one main window per
        /// window index that an enabled unit is placed in (window 0 always) and starts the units.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            multiPumpControl = new MultiPumpControl();
            Localization.SetLanguage(multiPumpControl.AppSettings.Language);

            int windows = multiPumpControl.ActiveDevices.Select(d => d.DeviceSettings.WindowIndex + 1).DefaultIfEmpty(1).Max();
            for (int i = 0; i < windows; i++)
                new MainWindow(multiPumpControl, i).Show();

            multiPumpControl.Start();
        }

        /// <summary>
        /// Stops the units and the loggers and keeps the settings.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            multiPumpControl?.Stop();
            multiPumpControl?.SaveSettings();
        }
    }
}

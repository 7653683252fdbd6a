/*
 * Opens the settings window as a modal dialog owned by the main window.
 */
using System.Windows;
using System.Windows.Input;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Analytics;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// Sets application user preferences.
    /// </summary>
    public class ShowCyrarexWindSettingsCommand : CommandModel
	{
        public ShowCyrarexWindSettingsCommand()
        {
            Name = "Cyrarex Wind Settings...";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Settings.png";
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // show Settings window
            CyrarexWindSettings settingsDialog = new CyrarexWindSettings();
            settingsDialog.Owner = Application.Current.MainWindow;
            // The dialog result is ignored: CyrarexWindSettings stores its values itself in Commit
            // before closing with OK or Return, so nothing is left to do here.
            settingsDialog.ShowDialog();
        }
    }
}

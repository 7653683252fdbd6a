/*
 * Exit menu command, hidden from the toolbar, that closes the main window.
 */
using System.Windows;
using System.Windows.Input;
using BRANELOR.Analytics;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// Close the CyrarexWind application and all its main window.
    /// </summary>
    public class ExitCommand : CommandModel
    {
        public ExitCommand()
        {
            AcceleratorKey = 'x';
            Name = "Exit";
            IsVisibleInToolBar = false;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Closing the main window raises its Closing event, so handlers there can still act or
            // cancel first.
            Application.Current.MainWindow.Close();
        }
    }
}

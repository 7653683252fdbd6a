/*
 * Menu command, bound to accelerator key a, that opens the program's about box as a modal dialog
 * over the main window.
 */
using System.Windows;
using System.Windows.Input;
using BRANELOR.Cyrarex.Licensing;
using BRANELOR.Cyrarex.Util.CommandSystem;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// Shows user the AboutBox with program details
    /// </summary>
    public class AboutCyrarexWindCommand : CommandModel
    {
        public AboutCyrarexWindCommand()
        {
            AcceleratorKey = 'a';
            Name = "About Cyrarex Wind ...";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/About2.png";
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            AboutBox aboutDialog = new AboutBox();
            // Setting Owner ties the dialog to the main window, and ShowDialog blocks this handler
            // until the dialog closes.
            aboutDialog.Owner = Application.Current.MainWindow;
            aboutDialog.ShowDialog();
        }
    }
}

/*
 * Shows a Windows Forms file picker for .FWTPROJ files, owned by the WPF main window, and opens
 * the chosen file through the project manager; enabled whenever the document host exists.
 */
using System.IO;
using System.Windows.Input;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;
using System.Windows.Forms;

namespace BRANELOR.Cyrarex.Wind
{
    public class OpenProjectCommand : CommandModel
    {

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (null != App.DocumentHost);
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            // use WinForm instead of WPF to match Cyrarex style.
            OpenFileDialog dialog = new OpenFileDialog
            {
                Title = "Open Project File",
                Filter = "Cyrarex Wind Project File (*.FWTPROJ)|*.FWTPROJ",
                Multiselect = false,
                RestoreDirectory = true,
                CheckFileExists = false
            };

            // The wrapper around the WPF main window is what the Forms dialog receives as its
            // owner.
            Util.Wpf32Window w32 = new Util.Wpf32Window(System.Windows.Application.Current.MainWindow);

            // Anything other than OK, such as Cancel, returns without opening.
            if (System.Windows.Forms.DialogResult.OK != dialog.ShowDialog(w32))
            {
                return;
            }
 
            // CheckFileExists is false, so a typed name for a file that does not exist still
            // reaches OpenProject.
            WindProjectManager.Instance.OpenProject(dialog.FileName);
        }
    }
}

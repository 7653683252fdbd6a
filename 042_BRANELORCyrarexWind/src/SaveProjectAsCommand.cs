/*
 * Asks for a new file name with the WPF save dialog, starting in the current project's folder,
 * normalises the extension to .fwtproj and hands the path to the project manager's SaveProjectAs;
 * enabled while a project is loaded.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind
{
    public class SaveProjectAsCommand : CommandModel
	{
        public SaveProjectAsCommand()
        {
            Name = "Save Project As ...";
            AcceleratorKey = 'a';
            IsVisibleInToolBar = false;
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Save.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WindProjectManager.Instance.IsInitialized;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".fwtproj";
            saveFileDialog.InitialDirectory = WindProjectManager.Instance.ProjectFileItem.Folder;
            saveFileDialog.OverwritePrompt = true;
            // The title names the current project, as in Save 'Rotor' As... for a project named
            // Rotor.
            saveFileDialog.Title = string.Format("Save '{0}' As...", WindProjectManager.Instance.ProjectName);
            // The filter string is built by FileTypesSupport from the single .fwtproj extension.
            saveFileDialog.Filter = FileTypesSupport.GetSaveFilesFilter(IEnumerableExt.AsEnumerable(".fwtproj"), true);
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.ValidateNames = true;

            // ShowDialog returns a nullable bool; only true goes on to save, so cancel or a null
            // result does nothing.
            if (true == saveFileDialog.ShowDialog(Application.Current.MainWindow))
            {
                string filename = saveFileDialog.FileName;
                // The comparison ignores case, so Rotor.FWTPROJ is kept as typed, while Rotor.txt
                // becomes Rotor.fwtproj and a name with no extension gets .fwtproj added.
                if (Path.GetExtension(saveFileDialog.FileName).Equals(".fwtproj", System.StringComparison.OrdinalIgnoreCase) == false)
                {
                    filename = Path.ChangeExtension(saveFileDialog.FileName, ".fwtproj");
                }
                WindProjectManager.Instance.SaveProjectAs(filename);
            }
        }
    }
}

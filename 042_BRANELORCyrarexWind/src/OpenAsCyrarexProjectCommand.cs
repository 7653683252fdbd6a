using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// Generate a Cyrarex import file from the active Wind project and launch it into Cyrarex
    /// </summary>
    public class OpenAsCyrarexProjectCommand : CommandModel
    {
        /// <summary>
        /// Exports the project and then launches the main Cyrarex executable from this assembly's
        /// folder with the export and its key file.
        /// </summary>
        public OpenAsCyrarexProjectCommand()
        {
            Name = "Open As Cyrarex Project";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/OpenAsCyrarexProject.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WindProjectManager.Instance.IsInitialized;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            // A null argument is passed; the returned path is checked for existence before
            // launching.
            string fcModFile = WindProjectManager.Instance.GenerateCyrarexProject(null);
            string appPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BRANELOR.Cyrarex.exe");
            try
            {
                if (File.Exists(fcModFile))
                {
                    // Key file path example: project "Rotor.fwtproj" in C:\P gives
                    // C:\P\Cyrarex\Rotor_model.keyxm.
                    string fcKeyXmFile = Path.Combine(WindProjectManager.Instance.ProjectFileItem.Folder, "Cyrarex", string.Format("{0}_model.keyxm", Path.GetFileNameWithoutExtension(WindProjectManager.Instance.ProjectFileItem.Name)));
                    // Both paths are quoted so folders with spaces reach the launched process as
                    // single arguments.
                    Process.Start(appPath, string.Format("\"{0}\" \"{1}\"", fcModFile, fcKeyXmFile));
                }
            }
            catch { }
        }
    }
}

/*
 * Command for one bundled example project: each instance gets a display name and a path relative
 * to the configured examples root, and opens that file through the project manager.
 */
using System.IO;
using System.Windows.Input;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind
{
    public class OpenExampleProjectCommand : CommandModel
    {
        private string _exampleProjectFile;

        public OpenExampleProjectCommand(string exampleName, string examplePathStub)
        {
            Name = exampleName;
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/CyrarexWindProjectFile.png";
            // Path.Combine joins stub and root: stub Wind\Rotor.fwtproj under C:\Ex gives
            // C:\Ex\Wind\Rotor.fwtproj, while a rooted stub replaces the root entirely.
            _exampleProjectFile = Path.Combine(CyrarexGlobalConfig.Default.StandardExamplesRootDir, examplePathStub);
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when the main view exists, the file is present, and it is not already
            // the open project; that name check is ordinal and case-sensitive.
            e.CanExecute = (App.MainView != null)
                            && File.Exists(_exampleProjectFile)
                            && ((!WindProjectManager.Instance.IsInitialized)
                                || (!_exampleProjectFile.Equals(WindProjectManager.Instance.ProjectFileItem.FullName)));
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            WindProjectManager.Instance.OpenProject(_exampleProjectFile);
        }
    }
}

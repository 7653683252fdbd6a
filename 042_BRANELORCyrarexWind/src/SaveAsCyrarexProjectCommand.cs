/*
 * Exports the open Wind project as a Cyrarex import file through the project manager; enabled only
 * while a project is loaded.
 */
using System.Windows.Input;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// Generate a Cyrarex import file from the active Wind project
    /// </summary>
    public class SaveAsCyrarexProjectCommand : CommandModel
    {
        public SaveAsCyrarexProjectCommand()
        {
            Name = "Save As Cyrarex Project";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/SaveAsCyrarexProject.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WindProjectManager.Instance.IsInitialized;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The returned file path is discarded here; OpenAsCyrarexProjectCommand makes the same
            // call with null and then launches the main Cyrarex executable on that path.
            WindProjectManager.Instance.GenerateCyrarexProject(null);
        }
    }
}

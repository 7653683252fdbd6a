/*
 * Save command built on the standard ApplicationCommands.Save, which it passes to the base
 * CommandModel, and which writes the open project through the project manager.
 */
using System.Windows.Input;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind
{
    public class SaveProjectCommand : CommandModel
    {
        public SaveProjectCommand()
            : base(ApplicationCommands.Save)
        {
            Name = "Save Project";
            AcceleratorKey = 's';
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Save.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while a project is loaded and has unsaved changes, so a project with no
            // changes cannot be saved again.
            e.CanExecute = WindProjectManager.Instance.IsInitialized && WindProjectManager.Instance.IsDirty;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            WindProjectManager.Instance.SaveProject();
        }
    }
}

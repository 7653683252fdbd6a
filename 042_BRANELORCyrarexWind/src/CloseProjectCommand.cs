/*
 * Menu and toolbar command that closes the open Wind project through the shared WindProjectManager
 * singleton.
 */
using System.Windows.Input;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind
{
    public class CloseProjectCommand : CommandModel
    {
        public CloseProjectCommand()
        {
            Name = "Close Project";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/CloseProject.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only once App.MainView is set and a project is loaded, so the command stays
            // greyed out before then.
            e.CanExecute = (App.MainView != null) && WindProjectManager.Instance.IsInitialized;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            WindProjectManager.Instance.CloseProject();
        }
    }												 
}

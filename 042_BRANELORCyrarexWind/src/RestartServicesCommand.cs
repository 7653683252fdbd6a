/*
 * Restarts the Cyrarex service, passing false, and then the analysis launcher, with no
 * confirmation; enabled under the same conditions as ResetServicesCommand.
 */
using System.Windows.Input;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.Licensing;

namespace BRANELOR.Cyrarex.Wind
{
    public class RestartServicesCommand : CommandModel
    {
        public RestartServicesCommand()
        {
            Name = "Restart Cyrarex Service";
            IsVisibleInToolBar = false;
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Refresh2.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled with a demo licence, while the engine is offline, or while it is in debug
            // mode.
            e.CanExecute = !Licensing.Licensing.IsDemo && AnalysisManager.GetInstance().IsExecutionEngineOnline && !AnalysisManager.GetInstance().IsExecutionEngineDebugMode;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike ResetServicesCommand there is no online re-check here, so the restart depends
            // on CanExecute alone.
            AnalysisManager.RestartCyrarexService(false);
            AnalysisManager.RestartAnalysisLauncher();
        }
    }
}

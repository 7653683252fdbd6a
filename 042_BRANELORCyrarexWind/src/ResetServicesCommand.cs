/*
 * Command that, after the user confirms, restarts the Cyrarex service and then the analysis
 * launcher. It differs from RestartServicesCommand by asking first, since the prompt warns that
 * the Analysis Status View will be cleaned up, and by passing true rather than false to
 * RestartCyrarexService.
 */
using System.Windows;
using System.Windows.Input;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.Licensing;

namespace BRANELOR.Cyrarex.Wind
{
    public class ResetServicesCommand : CommandModel
    {
        public ResetServicesCommand()
        {
            Name = "Reset Cyrarex Service";
            IsVisibleInToolBar = false;
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Recycle.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unavailable with a demo licence, while the execution engine is offline, or while it
            // runs in debug mode.
            e.CanExecute = !Licensing.Licensing.IsDemo && AnalysisManager.GetInstance().IsExecutionEngineOnline && !AnalysisManager.GetInstance().IsExecutionEngineDebugMode;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Online status is checked again when the command runs; when offline, no prompt
            // appears and nothing restarts.
            if (AnalysisManager.GetInstance().IsExecutionEngineOnline
                && (MessageBoxResult.Yes == MessageBox.Show(Application.Current.MainWindow,
                                                            "Resetting Cyrarex Service will clean up Analysis Status View. Do you want to proceed?",
                                                            "Cyrarex", MessageBoxButton.YesNo, MessageBoxImage.Exclamation)))
            {
                // The service is restarted before the launcher, the same order
                // RestartServicesCommand uses.
                AnalysisManager.RestartCyrarexService(true);
                AnalysisManager.RestartAnalysisLauncher();
            }
        }
    }
}

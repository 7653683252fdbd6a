/*
 * Starts the analysis launcher and then the Cyrarex service, unless communications are switched
 * off in the global configuration, in which case it only shows a message explaining why.
 */
using System.Windows;
using System.Windows.Input;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.Licensing;

namespace BRANELOR.Cyrarex.Wind
{
    public class StartServicesCommand : CommandModel
    {
        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Available only without a demo licence and while the execution engine is offline.
            e.CanExecute = !Licensing.Licensing.IsDemo && !AnalysisManager.GetInstance().IsExecutionEngineOnline;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CyrarexGlobalConfig.Default.IsEnabledCommunications)
            {
                MessageBox.Show(Application.Current.MainWindow, "Cyrarex Services cannot be started!\nCommunications are disabled in Cyrarex Global Configuration.",
                                "Cyrarex", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // The launcher starts before the service here, the reverse of the restart commands,
            // which restart the service first.
            AnalysisManager.StartAnalysisLauncher();
            AnalysisManager.StartCyrarexService(false);
        }
    }
}

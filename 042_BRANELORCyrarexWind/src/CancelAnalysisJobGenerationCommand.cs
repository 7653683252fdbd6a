/*
 * Provides a stop command that is shown only while the analysis manager is generating jobs, and
 * that asks the manager to cancel that generation when run. Visibility is set once in the
 * constructor and refreshed on each generation start or finish event. Whether the command can run
 * is re-read from the manager on every WPF CanExecute query.
 */
using System;
using System.Windows.Input;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using System.Windows.Threading;

namespace BRANELOR.Cyrarex.Wind {
    public class CancelAnalysisJobGenerationCommand : CommandModel {
        public CancelAnalysisJobGenerationCommand()
            : base() {
            this.Name = "Cancel Analysis Job Generation";
            this.IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Stop.png";
            this.IsVisible = AnalysisManager.GetInstance().JobGenerationInProgress;
            // Both events go to one handler, and the singleton holds these subscriptions until
            // OnDispose removes them.
            AnalysisManager.GetInstance().JobGenerationStarted += OnAnalysisManagerJobGeneration;
            AnalysisManager.GetInstance().JobGenerationFinished += OnAnalysisManagerJobGeneration;
        }

        void OnAnalysisManagerJobGeneration(object sender, EventArgs e) {
            this.DelayRun(DispatcherPriority.Send, () => {
                this.IsVisible = AnalysisManager.GetInstance().JobGenerationInProgress;
            });
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = AnalysisManager.GetInstance().JobGenerationInProgress;
            // Marking the query handled stops WPF routing it any further.
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e) {
            AnalysisManager.GetInstance().CancelJobGeneration();
        }

        public override void OnDispose() {
            AnalysisManager.GetInstance().JobGenerationStarted -= OnAnalysisManagerJobGeneration;
            AnalysisManager.GetInstance().JobGenerationFinished -= OnAnalysisManagerJobGeneration;
        }
    }
}

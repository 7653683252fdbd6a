/*
 * Offers a command that pauses every analysis through the analysis manager singleton. It is hidden
 * while the manager is generating jobs and shown otherwise. The constructor sets that state, and
 * each generation start or finish event recomputes it through CanBeShown. The command is enabled
 * only when the execution engine is online and something is running or queued.
 */
using System;
using System.Windows.Input;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using System.Windows.Threading;

namespace BRANELOR.Cyrarex.Wind {
    public class PauseAllAnalysesCommand : CommandModel {
        public PauseAllAnalysesCommand()
            : base() {
            this.Name = "Pause All Analyses";
            this.AcceleratorKey = 'a';
            this.IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/PauseAll.png";
            this.IsVisible = CanBeShown();
            // These subscriptions on the singleton keep this command referenced until OnDispose
            // detaches them.
            AnalysisManager.GetInstance().JobGenerationStarted += OnAnalysisManagerJobGeneration;
            AnalysisManager.GetInstance().JobGenerationFinished += OnAnalysisManagerJobGeneration;
        }

        void OnAnalysisManagerJobGeneration(object sender, EventArgs e) {
            // The handler ignores which event fired and re-reads the manager's state, so one
            // method serves both events.
            this.DelayRun(DispatcherPriority.Send, () => {
                this.IsVisible = CanBeShown();
            });
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = AnalysisManager.GetInstance().IsExecutionEngineOnline && (AnalysisManager.GetInstance().HasRunning || AnalysisManager.GetInstance().HasQueued);
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e) {
            AnalysisManager.GetInstance().PauseAll();
        }

        public override void OnDispose() {
            AnalysisManager.GetInstance().JobGenerationStarted -= OnAnalysisManagerJobGeneration;
            AnalysisManager.GetInstance().JobGenerationFinished -= OnAnalysisManagerJobGeneration;
        }

        private bool CanBeShown() {
            return !AnalysisManager.GetInstance().JobGenerationInProgress;
        }
    }
}

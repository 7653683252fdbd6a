/*
 * Offers a command that stops every analysis through the analysis manager singleton. It is hidden
 * while jobs are being generated; the constructor sets that state, and each generation start or
 * finish event recomputes it through CanBeShown. It is enabled when the execution engine is online
 * and any analysis is in progress, queued or paused, a wider condition than the pause and resume
 * commands check.
 */
using System;
using System.Windows.Input;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using System.Windows.Threading;

namespace BRANELOR.Cyrarex.Wind {
    public class StopAllAnalysesCommand : CommandModel {
        public StopAllAnalysesCommand()
            : base() {
            this.AcceleratorKey = 't';
            this.Name = "Stop All Analyses";
            this.IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/StopAll.png";
            this.IsVisible = CanBeShown();
            AnalysisManager.GetInstance().JobGenerationStarted += OnAnalysisManagerJobGeneration;
            AnalysisManager.GetInstance().JobGenerationFinished += OnAnalysisManagerJobGeneration;
        }

        void OnAnalysisManagerJobGeneration(object sender, EventArgs e) {
            // DelayRun at Send priority applies the refreshed visibility, and the state is re-read
            // from the manager rather than taken from the event.
            this.DelayRun(DispatcherPriority.Send, () => {
                this.IsVisible = CanBeShown();
            });
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            AnalysisManager manager = AnalysisManager.GetInstance();
            e.CanExecute = AnalysisManager.GetInstance().IsExecutionEngineOnline && (manager.HasInProgress || manager.HasQueued || manager.HasPaused);
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e) {
            AnalysisManager.GetInstance().StopAll();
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

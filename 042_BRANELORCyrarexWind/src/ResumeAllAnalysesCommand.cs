/*
 * Offers a command that resumes every paused analysis through the analysis manager singleton. Like
 * the pause and stop commands, it hides itself while jobs are being generated and refreshes that
 * on each generation start or finish event. It is enabled only when the execution engine is online
 * and at least one analysis is paused.
 */
using System;
using System.Windows.Input;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using System.Windows.Threading;

namespace BRANELOR.Cyrarex.Wind {
    public class ResumeAllAnalysesCommand : CommandModel {
        public ResumeAllAnalysesCommand()
            : base() {
            this.AcceleratorKey = 'u';
            this.Name = "Resume All Analyses";
            this.IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/RunAll.png";
            this.IsVisible = CanBeShown();
            // OnDispose must run to remove these handlers from the singleton.
            AnalysisManager.GetInstance().JobGenerationStarted += OnAnalysisManagerJobGeneration;
            AnalysisManager.GetInstance().JobGenerationFinished += OnAnalysisManagerJobGeneration;
        }

        void OnAnalysisManagerJobGeneration(object sender, EventArgs e) {
            this.DelayRun(DispatcherPriority.Send, () => {
                this.IsVisible = CanBeShown();
            });
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = AnalysisManager.GetInstance().IsExecutionEngineOnline && AnalysisManager.GetInstance().HasPaused;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e) {
            AnalysisManager.GetInstance().ResumeAll();
        }

        public override void OnDispose() {
            AnalysisManager.GetInstance().JobGenerationStarted -= OnAnalysisManagerJobGeneration;
            AnalysisManager.GetInstance().JobGenerationFinished -= OnAnalysisManagerJobGeneration;
        }

        /// <summary>
        /// Returns the inverse of JobGenerationInProgress, so visibility is the opposite of the
        /// cancel-generation command's.
        /// </summary>
        private bool CanBeShown() {
            return !AnalysisManager.GetInstance().JobGenerationInProgress;
        }
    }
}

/*
 * Starts AnalysisExecutionEngine.exe from this assembly's folder as a separate process and then
 * the analysis launcher, without starting the Cyrarex service the way StartServicesCommand does.
 * It is hidden from the toolbar and enabled under the same conditions as StartServicesCommand.
 */
using System.Windows.Input;
using BRANELOR.Cyrarex.Util.CommandSystem;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.Licensing;

namespace BRANELOR.Cyrarex.Wind
{
    public class StartServicesInDebugModeCommand : CommandModel
    {
        public StartServicesInDebugModeCommand()
        {
            Name = "Start Cyrarex Service in Debug Mode";
            IsVisibleInToolBar = false;
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/OnDebug.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !Licensing.Licensing.IsDemo && !AnalysisManager.GetInstance().IsExecutionEngineOnline;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Checked again when the command runs; if the engine has come online meanwhile, only
            // the launcher is started.
            if (!AnalysisManager.GetInstance().IsExecutionEngineOnline)
            {
                string executionEngineExe = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AnalysisExecutionEngine.exe");
                try
                {
                    Process executionEngine = new Process();
                    // The process is started with the runas verb and a -u argument carrying a
                    // fixed string; any exception from starting it is caught, and the launcher
                    // below starts regardless.
                    executionEngine.StartInfo.Verb = "runas";
                    executionEngine.StartInfo.FileName = executionEngineExe;
                    executionEngine.StartInfo.Arguments = string.Format("-u {0}", "8.10.4.19211");
                    executionEngine.Start();
                }
                catch { }

            }
            // Runs whether or not the engine process was started.
            AnalysisManager.StartAnalysisLauncher();
        }
    }
}

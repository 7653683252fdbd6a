using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using BRANELOR.Cyrarex.PreKey;
using Xunit;

namespace fl3.Tests
{
    /// <summary>
    /// Runs the solver stand-in (mko_user_supplied/analysis_engine/bin/acm.exe beside fl3.exe) the way
    /// AnalysisRunner.Run does once pre-processing is done, with the status monitor on the
    /// mcsfl3rtbb stand-in. The runner is made with a missing input so its constructor stops before
    /// the communication set-up; the files are then set as the command line would set them.
    /// </summary>
    public class SolverTests
    {
        private static ExitCodes RunSolver(string input, string preprocessed)
        {
            var runner = new AnalysisRunner(new[] { input + ".absent.dat", "-noreview" });
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(AnalysisRunner).GetField("inputFile", flags).SetValue(runner, input);
            typeof(AnalysisRunner).GetField("preprocessed_input_file", flags).SetValue(runner, preprocessed);
            typeof(AnalysisRunner).GetField("keepPreprocessedFile", flags).SetValue(runner, true);
            AnalysisRunner.reporter.FileName = input;
            Assert.True(AnalysisRunner.reporter.InitializeExternalSource());
            string options = (string)typeof(AnalysisRunner).GetMethod("GetCallBackOptions", flags).Invoke(runner, null);

            AnalysisRunner.reporter.AttachExternalSource();
            var code = (ExitCodes)typeof(AnalysisRunner).GetMethod("DoAnalysis", flags).Invoke(runner, new object[] { options });
            AnalysisRunner.reporter.DetachExternalSource(true);
            return code;
        }

        [Fact]
        public void SolverRunsOnThePreprocessedFileAndItsStateIsRead()
        {
            string input = TestFiles.Copy("small.dat");

            var code = RunSolver(input, input);

            Assert.Equal(ExitCodes.Success, code);
            Assert.Equal(AnalysisStates.Succeeded, AnalysisRunner.reporter.State);
            Assert.Contains(AnalysisRunner.reporter.Messages, m => m.Type == AnalysisMessageTypes.Info && m.Message == "Read 9 lines, 2 keywords.");
            Assert.False(File.Exists(input + ".rtbb"));
        }

        [Fact]
        public void SolverExitCodeForAMissingFileIsMapped()
        {
            string input = TestFiles.Copy("small.dat");

            var code = RunSolver(input, input + ".missing");

            Assert.Equal(ExitCodes.ACM_CannotOpenKeywordFile, code);
            Assert.Equal(AnalysisStates.Failed, AnalysisRunner.reporter.State);
        }

        [Fact]
        public void MissingInputFileEndsFl3WithInputFileNotFound()
        {
            var fl3 = Process.Start(new ProcessStartInfo("mono", "fl3.exe \"" + Path.Combine(Path.GetTempPath(), "absent-model.dat") + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = System.AppDomain.CurrentDomain.BaseDirectory,
            });
            fl3.WaitForExit();

            Assert.Equal((int)ExitCodes.InputFileNotFound & 0xFF, fl3.ExitCode);
        }
    }
}

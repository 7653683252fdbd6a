using System;
using System.ComponentModel.Design;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.RKSolver;
using BRANELOR.Cyrarex.Util;

/// <summary>
/// Main Program...
/// </summary>
internal sealed class EntryPoint
{
    /// <summary>
    /// Entrance of the program
    /// </summary>
    /// <param name="args">The arguments.</param>
    /// <returns>
    /// The exit code of the run.
    /// </returns>
    [STAThread]
    private static int Main(string[] args)
    {
        // The return value of Run becomes the process exit code.
        AnalysisRunner program = new AnalysisRunner(args);

        return program.Run();
    }
}

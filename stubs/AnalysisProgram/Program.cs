// Stand-in for the analysis program (fl3.exe, the pre-processor and solver runner) that the
// analysis launcher starts. It takes the launcher's arguments ("<input file>" [-post] [-d]), prints
// them, runs for a while and exits with a chosen code: "-exit N" / "-seconds S" on the command line,
// else the ExitCode / Seconds settings of AnalysisProgram.exe.config. A non-zero code is also
// written to standard error, as the real program reports its failures.
using System;
using System.Configuration;
using System.Globalization;
using System.Threading;

static class Program
{
    static int Main(string[] args)
    {
        int exitCode = int.Parse(ConfigurationManager.AppSettings["ExitCode"] ?? "0", CultureInfo.InvariantCulture);
        double seconds = double.Parse(ConfigurationManager.AppSettings["Seconds"] ?? "0", CultureInfo.InvariantCulture);
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "-exit")
                exitCode = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
            else if (args[i] == "-seconds")
                seconds = double.Parse(args[i + 1], CultureInfo.InvariantCulture);
        }

        Console.WriteLine("Analysis program stand-in: {0}", string.Join(" ", args));
        Thread.Sleep(TimeSpan.FromSeconds(seconds));
        if (exitCode != 0)
            Console.Error.WriteLine("Analysis failed with exit code {0}", exitCode);
        return exitCode;
    }
}

// Stand-in for the solver program acm.exe that fl3.exe starts on a pre-processed keyword file.
// It plays the solver: reads the file it is given, reports its state, stages, progress and
// messages on the status blackboard "<original keyword file>.rtbb" that mcsfl3rtbb (stubs/mcsfl3rtbb)
// reads for fl3, prints its progress, honours Pause/Resume/Stop written to "<board>.cmd", and exits
// with the solver's exit codes: 0 done, 2 errors in the input, 10 no arguments, 12 too many
// arguments, 13 unknown option, 32 input file cannot be read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

internal static class Program
{
    private const int Running = 1, Stopped = 4, Succeeded = 5, Failed = 7;
    private const int Info = 1, Error = 3;

    private static readonly List<string> messages = new List<string>();
    private static string board;
    private static int state, progress, stage;
    private static string stageName = string.Empty, status = string.Empty;

    private static int Main(string[] args)
    {
        string input = null, original = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "-services":
                case "-debug":
                case "-beautify":
                    break;
                case "-original":
                    if (++i >= args.Length) { return 10; }
                    original = args[i];
                    break;
                default:
                    if (args[i].StartsWith("-")) { return 13; }
                    if (input != null) { return 12; }
                    input = args[i];
                    break;
            }
        }
        if (input == null) { return 10; }
        board = (original ?? input) + ".rtbb";
        File.Delete(board + ".cmd");

        Report(Running, 1, "Reading input", 0, "Reading " + Path.GetFileName(input));
        string[] lines;
        try { lines = File.ReadAllLines(input); }
        catch (Exception ex)
        {
            messages.Add(string.Format("{0} -1 {1}|{2}", Error, "acm", ex.Message));
            Report(Failed, 1, "Reading input", 0, "Cannot read the input file");
            return 32;
        }

        int keywords = lines.Count(l => l.StartsWith("*"));
        messages.Add(string.Format("{0} -1 {1}|Read {2} lines, {3} keywords.", Info, "acm", lines.Length, keywords));
        if (!Step(2, "Checking input", 50)) { return 0; }
        if (keywords == 0)
        {
            messages.Add(string.Format("{0} -1 {1}|The input holds no keyword.", Error, "acm"));
            Report(Failed, 2, "Checking input", 50, "Analysis failed");
            return 2;
        }
        if (!Step(3, "Solving", 90)) { return 0; }
        Report(Succeeded, 3, "Solving", 100, "Analysis completed");
        return 0;
    }

    /// <summary>Moves to the next stage after a short pause, unless a Stop command came.</summary>
    private static bool Step(int number, string name, int percent)
    {
        Report(Running, number, name, percent, name);
        Thread.Sleep(200);
        int command;
        while ((command = ReadCommand()) == 1) { Thread.Sleep(100); }
        if (command == 3)
        {
            Report(Stopped, number, name, percent, "Stopped by the user");
            return false;
        }
        return true;
    }

    private static int ReadCommand()
    {
        try { return int.Parse(File.ReadAllText(board + ".cmd").Trim()); }
        catch { return 0; }
    }

    private static void Report(int newState, int number, string name, int percent, string text)
    {
        state = newState; stage = number; stageName = name; progress = percent; status = text;
        Console.WriteLine("Stage {0} of 3: {1} ({2}%)", stage, stageName, progress);
        var content = new List<string>
        {
            "state " + state, "progress " + progress, "stages 3", "stage " + stage + " " + stageName, "status " + status,
        };
        content.AddRange(messages.Select(m => "message " + m));
        File.WriteAllLines(board, content);
    }
}

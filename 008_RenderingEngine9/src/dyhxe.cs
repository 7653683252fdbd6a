using System;
using System.IO;

/// <summary>
/// For debugging purposes external debug file.
/// </summary>
internal static class dyhxe
{
    /// <summary>
    /// The file path.
    /// </summary>
    public static String femfi = dyhxh.xrjrf(5664);

    /// <summary>
    /// Should debug-file log date and seconds?
    /// </summary>
    public static bool femfj = true;

    /// <summary>
    /// DateTime formatting: debug-file date and seconds.
    /// </summary>
    public static String femfk = dyhxh.xrjrf(5695);

    /// <summary>
    /// Clears the debug-file.
    /// </summary>
    public static void oodnx()
    {
        // Only a file that already exists is cleared; no file is created.
        if (File.Exists(femfi))
        {
            File.WriteAllText(femfi, dyhxh.xrjrf(601));
        }
    }

    /// <summary>
    /// Debugs debug-file
    /// </summary>
    /// <param name="message">The message .</param>
    public static void oodny(String message)
    {
        // Start of a retry window of about 1000 ms measured with TickCount.
        int startTicks = Environment.TickCount;
        bool written = false;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // With femfj set, each line starts with a timestamp in the femfk format.
        if (femfj)
        {
            sb.Append(DateTime.Now.ToString(femfk));
            sb.Append(dyhxh.xrjrf(5660));
        }
        sb.Append(message);
        sb.Append(Environment.NewLine);

        // The text is built once, outside the loop, so each retry writes the same line.
        String text = sb.ToString();

        // Retries without pausing until the write succeeds or the window runs out. If it never
        // succeeds, the message is dropped without an error.
        while (!written && Environment.TickCount < startTicks + 1000)
        {
            try
            {
                // Opening and disposing the writer each time releases the file between writes, so
                // other processes can open it.
                using (StreamWriter sw = File.AppendText(femfi))
                {
                    sw.Write(text);
                }
                written = true;
            }
            catch //needed for some anti-virus programs
            {
                //just try again, cos sleep doesnt help
            }
        }
    }
}

using System;
using System.Linq;
using System.Text;
using A;

using System.IO;
using System.Security.AccessControl;

namespace A
{
	internal static class PM
	{
		public static string LogFile = FN.C(95432);
		public static bool LogTimeStamps = true;
		public static string TimeStampFormat = FN.C(95481);

		public static void ClearDebugFile()
		{
			if (File.Exists(LogFile))
				File.WriteAllText(LogFile, "");
		}

		public static void WriteOutput(string message)
		{

			// TickCount is read once so the retry loop below has a fixed one second budget.
			int tickStart = Environment.TickCount;
			bool printed = false;
			StringBuilder sb = new StringBuilder();

			// log time stamps
			if (LogTimeStamps)
			{
				sb.Append(DateTime.Now.ToString(TimeStampFormat));
				sb.Append(FN.C(66914));
			}

			// build output string
			sb.Append(message);
			sb.Append(Environment.NewLine);
			string output = sb.ToString();

			// Retries until the write succeeds or about 1000 ms have passed; on timeout the
			// message is dropped without error.
			while (printed == false && Environment.TickCount < tickStart + 1000)
			{
				try
				{
					// Add text to log. Create file if not exists.
					if (!File.Exists(LogFile))
						File.WriteAllText(LogFile, "");

					// The writer is only disposed on the success path; an exception from Write or
					// Flush skips Dispose.
					StreamWriter sw = new StreamWriter(LogFile, true);
					sw.Write(output);
					sw.Flush();
					sw.Dispose();

					printed = true;
				}
				catch (Exception)
				{
					// Sometimes happens that LogFile is being locked from another threads.
				}
			}
		}
	}
}

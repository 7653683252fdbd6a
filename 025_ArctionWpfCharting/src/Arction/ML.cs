/*
 * Debugging helpers for the chart library: an assert that throws, conditional assert, trace and
 * break methods, a retrying append-to-file log, and an enum extension that returns a member's
 * DescriptionAttribute text. Calls to methods marked Conditional are left out unless the named
 * symbol is defined where they are called, and most of those bodies are empty anyway. FileLog
 * keeps its path, timestamp switch and format in public static fields that Clear and Write both
 * read. DebugTrace keeps one static category set, which WriteCategory checks before writing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Arction
{
	/// <summary>
	/// Assert and log class
	/// </summary>
	static class DebugAssert
	{
		//! Assert
		internal static void Assert(bool bAssert, string strMessage)
		{
			// Assert has no Conditional attribute and throws a plain Exception, so a false
			// condition stops the caller in every build.
			if (bAssert == false)
			{
				throw new Exception(string.Format(
					"Assert Failed! Expression(bAssert) == false. [Message] {0}", strMessage));
			}
		}

		/// <summary>
		/// Calls are kept only where ARCTION_DEBUG is defined, and even then the body does nothing.
		/// </summary>
		[Conditional("ARCTION_DEBUG")]
		internal static void AssertDebug(bool bAssert, string strMessage)
		{

		}


		internal static void AssertEqual(double actual, double expected, string message = "")
		{
			// A null or empty message is replaced by both values; for example, actual 3 and
			// expected 2 give "(A) 3 != (C) 2".
			if (message == null || message.Length == 0)
				message = string.Format("(A) {0} != (C) {1}", actual, expected);
			// The comparison is exact double equality with no tolerance, so 0.1 + 0.2 against 0.3
			// throws.
			DebugAssert.Assert(actual == expected, message);
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void AssertEqualDebug(double actual, double expected, string message)
		{
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void AssertEqualDebug(double actual, double expected, double tolerance, string message)
		{
		}

		/// <summary>
		/// Unlike the double overload, a null or empty message is passed on unchanged.
		/// </summary>
		internal static void AssertEqual(long actual, long expected, string message)
		{
			DebugAssert.Assert(actual == expected, message);
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void AssertEqualDebug(long actual, long expected, string message)
		{
		}

		internal static void Log(string message)
		{
		}
	}


	internal static class DebugTrace
	{
		/// <summary>
		/// WriteCategory writes only for names in this set; Categories hands out the set itself, so
		/// callers enable a category by adding its name.
		/// </summary>
		private static HashSet<string> s_categories;

		[Conditional("ARCTION_DEBUG")]
		internal static void WriteDebug(string message)
		{
			DebugTrace.Write(message);
		}

		static DebugTrace()
		{
			DebugTrace.s_categories = new HashSet<string>();
		}

		internal static void Write(string message)
		{
		}

		public static HashSet<string> Categories
		{
			get
			{
				return s_categories;
			}
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void WriteFormatDebug(string format, params object[] args)
		{
			DebugTrace.WriteFormat(format, args);
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void WriteCategory(string category, string format, params object[] args)
		{
			// A null category is rejected before HashSet.Contains is reached.
			if (category != null && DebugTrace.s_categories != null && DebugTrace.s_categories.Contains(category))
				DebugTrace.WriteFormat(format, args);
		}

		internal static void WriteFormat(string format, params object[] args)
		{
		}

		[Conditional("DEBUG_OUT_ZoomToFit_3D")]
		internal static void WriteZoomToFit3D(string message)
		{
		}
	}

	internal static class FileLog
	{
		public static string FilePath = @"ArctionDebugLog.txt";
		public static bool IncludeTimestamp = true;
		public static string TimestampFormat = "MM/dd/yyyy H:mm:ss.ffff";

		public static void Clear()
		{
			//failproof
			if (File.Exists(FilePath))
				File.WriteAllText(FilePath, "");
		}

		public static void Write(string text)
		{
			int iTimeOutTicks = Environment.TickCount;
			bool bDone = false;
			StringBuilder builder = new StringBuilder();
			if (IncludeTimestamp)
			{
				builder.Append(DateTime.Now.ToString(TimestampFormat));
				builder.Append(" ");
			}
			builder.Append(text);
			builder.Append(Environment.NewLine);

			string message = builder.ToString();
			// Every exception, such as the file being held by another writer, is swallowed and
			// retried for about 1000 ms; after that the message is dropped silently.
			while (!bDone && Environment.TickCount < iTimeOutTicks + 1000)
			{
				try
				{
					if (!File.Exists(FileLog.FilePath))
						File.WriteAllText(FileLog.FilePath, "");

					StreamWriter writer = new StreamWriter(FileLog.FilePath, true);
					writer.Write(message);
					writer.Flush();
					// The writer is disposed after each message, so the file is not kept open
					// between calls.
					writer.Dispose();
					bDone = true;
				}
				catch
				{ }
			}
		}

	}

	internal static class Breakpoint
	{
		[Conditional("DEBUG")]
		public static void Break(string message = null)
		{
			Debugger.Break();
		}

		[Conditional("ARCTION_DEBUG")]
		public static void BreakDebug(string message = null)
		{
		}
	}
}

namespace Arction.Wpf.Charting
{
    using System;
    using System.Linq;
	using System.ComponentModel;
	using System.Reflection;
	using System.Globalization;

    public static class SharedExtensions
    {
        /// <summary>
        /// Returns given Enum's <see cref="DescriptionAttribute"/> value if possible. If not returns its name.
        /// </summary>
        /// <typeparam name="T">an enum</typeparam>
        public static string ToString<T>(this T e) where T : IConvertible
        {
            string description;
            // Values that are not enums, and enum members without a DescriptionAttribute, fall
            // through to e.ToString().
            if (e is Enum) 
            { 
                Type type = e.GetType(); 
                Array values = System.Enum.GetValues(type); 
          
                // Each value is compared with e as a boxed enum, so any underlying type works.
                // Flag combinations match no single value and fall back to the
                // name.
                foreach (object val in values) 
                { 
                    if (val.Equals(e)) 
                    { 
                        MemberInfo[] memInfo = type.GetMember(type.GetEnumName(val)); 
                        var descriptionAttribute = memInfo[0] 
                            .GetCustomAttributes(typeof(DescriptionAttribute), false) 
                            .FirstOrDefault() as DescriptionAttribute; 
          
                        if (descriptionAttribute != null) 
                        { 
                            description = descriptionAttribute.Description; 
                            return description; 
                        } 
                    } 
                } 
            } 
            // This calls the instance ToString, which wins over this extension in overload
            // resolution, so the method does not recurse.
            return e.ToString();
        }
    }
}

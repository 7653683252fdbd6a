/*
 * Assertion and debug-output helpers. IsTrue and both AreEqual overloads check their condition in
 * every build and throw a plain Exception when it fails. Calls to members marked Conditional are
 * left out at compile time unless ARCTION_DEBUG, or DEBUG_OUT_ZoomToFit_3D for WriteZoomToFit3D,
 * is defined. In that case their arguments are not evaluated either.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using A;

namespace A
{
	internal static class DebugAssert
	{
		/// <summary>
		/// A true condition returns with no effect. A false one throws with the message placed into
		/// the FN.C(95066) template.
		/// </summary>
		internal static void IsTrue(bool condition, string message)
		{
			if (!condition)
			{
				throw new Exception(string.Format(FN.C(95066), message));
			}
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void IsTrueDebug(bool condition, string message)
		{
		}

		internal static void AreEqual(double expected, double actual, string message = "")
		{
			// A null or empty message is replaced by one built from both values, so the failure
			// still reports them.
			if (message == null || message.Length == 0)
			{
				message = string.Format(FN.C(95292), expected, actual);
			}
			// Uses exact double comparison, so 0.1 + 0.2 checked against 0.3 throws.
			IsTrue(expected == actual, message);
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void AreEqualDebug(double expected, double actual, string message)
		{
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void AreNearlyEqualDebug(double expected, double actual, double tolerance, string message)
		{
		}

		internal static void AreEqual(long expected, long actual, string message)
		{
			IsTrue(expected == actual, message);
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void AreEqualDebug(long expected, long actual, string message)
		{
		}

		internal static void Hint(string message)
		{
		}
	}

	internal static class DebugOutput
	{
		/// <summary>
		/// The default string comparer is used, so category names must match exactly, case
		/// included.
		/// </summary>
		private static HashSet<string> _enabledCategories = new HashSet<string>();
		public static HashSet<string> EnabledCategories { get { return DebugOutput._enabledCategories; } }

		[Conditional("ARCTION_DEBUG")]
		internal static void WriteLineDebug(string message)
		{
			WriteLine(message);
		}

		internal static void WriteLine(string message)
		{
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void WriteFormatDebug(string format, params object[] args)
		{
			WriteFormat(format, args);
		}

		[Conditional("ARCTION_DEBUG")]
		internal static void WriteCategoryDebug(string category, string format, params object[] args)
		{
			// A format is written only for a category that was added to EnabledCategories
			// beforehand.
			if (DebugOutput._enabledCategories != null && DebugOutput._enabledCategories.Contains(category))
			{
				WriteFormat(format, args);
			}
		}

		internal static void WriteFormat(string format, params object[] args)
		{
		}

		[Conditional("DEBUG_OUT_ZoomToFit_3D")]
		internal static void WriteZoomToFit3D(string message)
		{
		}
	}
}

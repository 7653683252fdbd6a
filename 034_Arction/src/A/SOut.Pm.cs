using System.Diagnostics;
using System.Linq;
using A;

namespace A
{
	internal static class QM
	{
		/// <summary>
		/// DebugClientBreak - enable from a specific place
		/// </summary>
		[Conditional("DEBUG")]
		public static void DebugClientBreak(string message = null)
		{
			string .IsNullOrEmpty(message);
			// Only compiled in when DEBUG is defined; the message plays no part in whether the
			// break happens.
			Debugger.Break();
		}

		/// <summary>
		/// ClientBreak - enable at any point from a Rendering Engine DLL
		/// </summary>
		[Conditional("ARCTION_DEBUG")]
		public static void ClientBreak(string message = null)
		{
		}
	}
}

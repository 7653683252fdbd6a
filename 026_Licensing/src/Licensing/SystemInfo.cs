using System;
using System.Runtime.InteropServices;

namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source): machine facts for
	/// SystemProfile and the environment check of LicenseManager2.Validate. GetAttributes returns
	/// the Windows system metric of the given index (user32); where user32 is missing the call
	/// throws and the caller records the failure.
	/// </summary>
	internal static class SystemInfo
	{
		[DllImport("user32.dll")]
		private static extern int GetSystemMetrics(int index);

		internal static uint GetProcessorCount()
		{
			return (uint)Environment.ProcessorCount;
		}

		internal static int GetAttributes(int index)
		{
			return GetSystemMetrics(index);
		}
	}
}

using System;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Snapshot of machine and process state for error reports. Each step catches its own failure
	/// so that the other values are still gathered. Failed strings get fixed fallback text, failed
	/// floats become NaN, and failed objects become null.
	/// </summary>
	public struct SystemInfo
	{
		#region Public methods, constructors and operators/type conversions.

		/// <summary>
		/// Get memory statistics.
		/// </summary>
		public void GatherSystemInfo(bool gatherGCStats)
		{
			// GC statistics are optional. Each one opens a separate performance counter looked up
			// by process name.
			if (gatherGCStats)
				GatherGCStats();

			try
			{
				//---Take the number of MBytes available as system memory.
				var available = new PerformanceCounter(A.HM.C(33048), A.HM.C(33061));
				// The counter's reading is converted to text with a fixed suffix appended.
				availableRam = available.NextValue() + A.HM.C(32208);
			}
			catch
			{
				availableRam = A.HM.C(33094);
			}

			try
			{
				//---Used amount of ram by LightningChart.
				var currentProcess = Process.GetCurrentProcess();
				// WorkingSet64 divided by 1048576 gives mebibytes, so 209715200 bytes reads as
				// 200.
				usedRam = currentProcess.WorkingSet64 / 1048576f + A.HM.C(32208);
			}
			catch
			{
				availableRam = A.HM.C(33169);
			}

			try
			{
				// A null culture here means the current culture could not be read.
				cultureInfo = CultureInfo.CurrentCulture;
			}
			catch
			{
				cultureInfo = null;
			}

			try
			{
				os = Environment.OSVersion;
			}
			catch
			{
				os = null;
			}
			try
			{
				// Holds the runtime version the executing assembly was built against, taken from
				// the assembly image.
				netFrameworkVersion = Assembly.GetExecutingAssembly().ImageRuntimeVersion;
			}
			catch
			{
				netFrameworkVersion = A.HM.C(33234);
			}
		}

		/// <summary>
		/// GC utilization information.
		/// </summary>
		public void GatherGCStats()
		{
			// Each counter uses the current process name as its instance. NaN marks a counter that
			// could not be read.
			try
			{
				//---Gen 0 (MB).
				var gen0 = new PerformanceCounter(A.HM.C(33317), A.HM.C(33348), Process.GetCurrentProcess().ProcessName);
				gen0HeapSize = gen0.NextValue();
			}
			catch
			{
				gen0HeapSize = float.NaN;
			}

			try
			{
				//---Gen 1 (MB).
				var gen1 = new PerformanceCounter(A.HM.C(33317), A.HM.C(33379), Process.GetCurrentProcess().ProcessName);
				gen1HeapSize = gen1.NextValue();
			}
			catch
			{
				gen1HeapSize = float.NaN;
			}

			try
			{
				//---Gen 2 (MB).
				var heap = new PerformanceCounter(A.HM.C(33317), A.HM.C(33410), Process.GetCurrentProcess().ProcessName);
				gen2HeapSize = heap.NextValue();
			}
			catch
			{
				gen2HeapSize = float.NaN;
			}

			try
			{
				//---Finalization survivors (MB).
				var fin = new PerformanceCounter(A.HM.C(33317), A.HM.C(33441), Process.GetCurrentProcess().ProcessName);
				finalizationSurvivors = fin.NextValue();
			}
			catch
			{
				finalizationSurvivors = float.NaN;
			}
		}

		/// <summary>
		/// Convert system information to string.
		/// </summary>
		/// <returns>System information as string.</returns>
		public override string ToString()
		{
			return ChartTools.KB(Environment.NewLine + A.HM.C(33486), this);
		}

		#endregion

		#region Public fields

		/// <summary>
		/// These fields are set only by the gather methods. A default instance reports null strings
		/// and zero sizes.
		/// </summary>
		string availableRam;

		/// <summary>
		/// Available free RAM/Virtual memory.
		/// </summary>
		public string AvailableRam { get { return availableRam; } }

		string usedRam;
		/// <summary>
		/// Used amount of RAM/Virtual memory.
		/// </summary>
		public string UsedRam { get { return usedRam; } }

		float gen0HeapSize;
		/// <summary>
		/// Gen 0 heap size (MB).
		/// </summary>
		public float Gen0HeapSize { get { return gen0HeapSize; } }

		float gen1HeapSize;
		/// <summary>
		/// Gen 1 heap size (MB).
		/// </summary>
		public float Gen1HeapSize { get { return gen1HeapSize; } }

		float gen2HeapSize;
		/// <summary>
		/// Gen 2 heap size (MB).
		/// </summary>
		public float Gen2HeapSize { get { return gen2HeapSize; } }

		float finalizationSurvivors;
		/// <summary>
		/// Finalization survivors (MB).
		/// </summary>
		public float FinalizationSurvivors { get { return finalizationSurvivors; } }

		OperatingSystem os;
		/// <summary>
		/// Operating system.
		/// </summary>
		public OperatingSystem OS { get { return os; } }

		/// <summary>
		/// True if target OS is 64-bit.
		/// </summary>
		public bool Is64bit { get { return Environment.Is64BitOperatingSystem; } }

		CultureInfo cultureInfo;
		/// <summary>
		/// Used culture info.
		/// </summary>
		public CultureInfo CultureInfo { get { return cultureInfo; } }

		string netFrameworkVersion;
		/// <summary>
		/// .NET Framework version.
		/// </summary>
		public string NetFrameworkVersion { get { return netFrameworkVersion; } }

		#endregion
	}
}

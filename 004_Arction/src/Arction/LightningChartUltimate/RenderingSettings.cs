using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ComponentModel.Design.Serialization;
using Arction.LightningChartUltimate.Axes;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Rendering settings.
	/// </summary>
	[Description("Rendering settings.")]
	public class RenderingSettings
	{
		/// <summary>
		/// Anti-aliasing level
		/// </summary>
		[Description("Anti-aliasing level")]
		public uint AntiAliasLevel = 4;

		/// <summary>
		/// Wait for next refresh, V-Sync
		/// </summary>
		[Description("Wait for next refresh, V-Sync")]
		public bool WaitforVSync = true;

		/// <summary>
		/// Effect caching.
		/// </summary>
		[Description("Effect caching.")]
		public bool EffectCaching = true;

	}
}

using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Strongly typed access to the component's resources
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	public class LightningChart
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal LightningChart()
		{
		}

		/// <summary>
		/// Cached resource manager of this class
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager manager = new ResourceManager("Arction.LightningChartUltimate.LightningChart", typeof(LightningChart).Assembly);
					resourceMan = manager;
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// Culture used for resource lookups
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
	}
}

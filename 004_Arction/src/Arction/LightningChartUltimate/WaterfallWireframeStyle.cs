using System.Runtime.InteropServices;
using System.ComponentModel;
namespace Arction.LightningChartUltimate
{
		/// <summary>
		/// Waterfall Series surface wireframe style.
		/// NOTE: ADVANCED PROPERTY.
		/// Regular users don't need to use it.
		/// </summary>
		[ComVisible(true)]
		[Description("Waterfall series wireframe style")]
		public enum WaterfallWireframeStyle {
				/// <summary>
				/// The order differs from SurfaceWireframeStyle: here source point colored is 2 and
				/// paletted is 3, so never cast between the two.
				/// </summary>
				[Description("No wireframe.")]
				None,
				[Description("Wireframe mesh, solid color.")]
				Wireframe,
				[Description("Wireframe, source data point colored.")]
				WireframeSourcePointColored,
				[Description("Wireframe mesh, paletted color.")]
				WireframePaletted,
		}
}

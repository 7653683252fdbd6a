using System.Runtime.InteropServices;
using System.ComponentModel;
namespace Arction.LightningChartUltimate
{
		/// <summary>
		/// Surface wireframe style.
		/// NOTE: ADVANCED PROPERTY.
		/// Regular users don't need to use it.
		/// </summary>
		[ComVisible(true)]
		[Description("Surface series wireframe style")]
		public enum SurfaceWireframeStyle {
				/// <summary>
				/// Wireframe and dot modes each come as solid, paletted and source point colored.
				/// Public and ComVisible, so the implicit values 0 to 6 must keep their order.
				/// </summary>
				[Description("No wireframe.")]
				None,
				[Description("Wireframe mesh, solid color.")]
				Wireframe,
				[Description("Wireframe mesh, paletted color.")]
				WireframePaletted,
				[Description("Source data point colored.")]
				WireframeSourcePointColored,
				[Description("Dots.")]
				Dots,
				[Description("Dots, paletted.")]
				DotsPaletted,
				[Description("Dots, source data point colored.")]
				DotsSourcePointColored
		}
}

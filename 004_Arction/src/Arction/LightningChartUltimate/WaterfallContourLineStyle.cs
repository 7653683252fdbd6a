using System.Runtime.InteropServices;
using System.ComponentModel;
namespace Arction.LightningChartUltimate
{
		/// <summary>
		/// Waterfall series contour style.
		/// NOTE: ADVANCED PROPERTY.
		/// Regular users don't need to use it.
		/// </summary>
		[ComVisible(true)]
		[Description("Waterfall series contour line style")]
		public enum WaterfallContourLineStyle {
				/// <summary>
				/// The first three names and values 0 to 2 match ContourLineStyle, but there are no
				/// line styles here.
				/// </summary>
				[Description("No contour line.")]
				None,
				[Description("Performance optimized thin zone at palette step edge.")]
				FastColorZones,
				[Description("Performance optimized thin zone at palette step edge, various colors set by the palette.")]
				FastPalettedZones,
		}
}

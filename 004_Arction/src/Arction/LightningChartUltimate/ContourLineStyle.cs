using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
namespace Arction.LightningChartUltimate
{
		/// <summary>
		/// Contour line style.
		/// NOTE: ADVANCED PROPERTY.
		/// Regular users don't need to use it. Read potentially higher performance technical notes from documentation.
		/// </summary>
		[ComVisible(true)]
		[Description("Surface series line style")]
		public enum ContourLineStyle {
				/// <summary>
				/// Public and ComVisible with implicit values 0 to 4, so reordering or inserting
				/// members changes the numbers that stored settings and COM callers see. The Fast
				/// variants draw zones, the others lines.
				/// </summary>
				[Description("No contour line.")]
				None,
				[Description("Performance optimized thin zone at palette step edge.")]
				FastColorZones,
				[Description("Performance optimized thin zone at palette step edge, various colors set by the palette.")]
				FastPalettedZones,
				[Description("Single color.")]
				ColorLine,
				[Description("Paletted, various colors set by the palette.")]
				PalettedLine
		}
}

using System.Runtime.InteropServices;
namespace Arction.LightningChartUltimate {
		/// <summary>
		/// Describes single column of min-max pixel per column rendering data.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
			struct DrawColumn {
				/// <summary>
				/// Horizontal pixel location of the column.
				/// </summary>
				internal int iX;
				/// <summary>
				/// Amount Y data points in the column.
				/// </summary>
				internal int iPointsInColumn;
				/// <summary>
				/// Maximum Y data value of the column.
				/// </summary>
				internal float fMaxY;
				/// <summary>
				/// Minimum Y data value of the column.
				/// </summary>
				internal float fMinY;
				/// <summary>
				/// First Y data value of the column.
				/// </summary>
				internal float fFirstY;
				/// <summary>
				/// Last Y data value of the column.
				/// </summary>
				internal float fLastY;
		}
}

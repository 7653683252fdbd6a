using System.ComponentModel;
using System.Runtime.InteropServices;
namespace Arction.LightningChartUltimate {
		/// <summary>
		///	The value solve result of Line series, containing all core information required for software and user to figure
		///	out real values of the Line series over the point of Mouse cursor.
		/// </summary>
		[ComVisible(true)]
		[Description("Line series value solver result.")]
		public struct LineSeriesSolveResult {
				/// <summary>
				///	Y axis upper value, calculated from cursor location and axis position in Chart.
				/// </summary>
				[Description("Top Y coordinate at cursor position.")]
				public float CoordTop;
				/// <summary>
				///	Y axis lower value, calculated from cursor location and axis position in Chart.
				/// </summary>
				[Description("Bottom Y coordinate at cursor position.")]
				public float CoordBottom;
				/// <summary>
				/// X value that corresponds to the location in X axis closest to Cursor's position on the Chart.
				/// </summary>
				[Description("Nearest X value.")]
				public int NearestX;
				/// <summary>
				/// Solver status.
				/// When the SolveStatus is OK, it is guaranteed that following properties are available:
				/// - SolveResult.CoordTop;
				/// - SolveResult.CoordBottom;
				/// - SolveResult.NearestX;
				/// When the SolveStatus is not OK, there is no information available in properties above.
				/// </summary>
				[Description("Solve status. Use values only if SolveStatus is OK.")]
				public LineSeriesSolveStatus SolveStatus;
		}
}

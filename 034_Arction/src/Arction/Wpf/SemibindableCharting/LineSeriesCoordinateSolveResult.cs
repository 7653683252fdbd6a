using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Arction.Wpf.BindableCharting
{
	/// <summary>
	/// Result returned by LineSeries.CoordinateSolver.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[Description("Line series coordinate solver result.")]
	public struct LineSeriesCoordinateSolveResult {
		/// <summary>
		/// Y-coordinate top value at given X-coordinate. To check when solving has been executed properly, use SolveStatus property.
		/// </summary>
		[Description("Top Y-coordinate at cursor position.")]
		public float CoordTop;

		/// <summary>
		/// Y-coordinate bottom value at given X-coordinate. To check when solving has been executed properly, use SolveStatus property.
		/// </summary>
		[Description("Bottom Y-coordinate at cursor position.")]
		public float CoordBottom;

		/// <summary>
		/// Nearest X-coordinate that is still within the scope of data points.
		/// </summary>
		[Description("Nearest X-coordinate.")]
		public float NearestX;

		/// <summary>
		/// Data points are in one dimensinal array. If there are two more more lines, MinIndex tells the minimum data points index for the data series.
		/// </summary>
		[Description("Minimum data point index.")]
		public int MinIndex;
		
		/// <summary>
		/// Data points are in one dimensional array. If there are two or more lines, PointCount tells how many data points there is for this column.
		/// </summary>
		[Description("Data point count for column.")]
		public int PointCount;

		/// <summary>
		/// Solve status (Failed, OK). Use result coordinates only if SolveStatus is OK 
		/// </summary>
		[Description("Solve status. Use result coordinates only if SolveStatus is OK.")]
		public LineSeriesCoordinateSolveStatus SolveStatus;

		/// <summary>
		/// This always returns an empty string, whatever the solve outcome, so the text can't tell
		/// a failed solve from a good one. Read SolveStatus before using CoordTop, CoordBottom or
		/// NearestX, because their values are meaningful only when the status is OK.
		/// </summary>
		public override string ToString() {
			return string.Empty;
		}
	}
}

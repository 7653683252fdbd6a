using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Line series coordinate solver result.
	/// </summary>
	[Description("Line series coordinate solver result.")]
	public struct LineSeriesCoordinateSolveResult
	{
		/// <summary>
		/// Top Y coordinate at cursor position.
		/// </summary>
		[Description("Top Y coordinate at cursor position.")]
		public float CoordTop;

		/// <summary>
		/// Bottom Y coordinate at cursor position.
		/// </summary>
		[Description("Bottom Y coordinate at cursor position.")]
		public float CoordBottom;

		/// <summary>
		/// Nearest X coordinate.
		/// </summary>
		[Description("Nearest X coordinate.")]
		public float NearestX;

		/// <summary>
		/// Minimum data point index.
		/// </summary>
		[Description("Minimum data point index.")]
		public int MinIndex;

		/// <summary>
		/// Data point count for column.
		/// </summary>
		[Description("Data point count for column.")]
		public int PointCount;

		/// <summary>
		/// Solve status. Use result coordinates only if SolveStatus is OK.
		/// </summary>
		[Description("Solve status. Use result coordinates only if SolveStatus is OK.")]
		public LineSeriesSolveStatus SolveStatus;

		/// <summary>
		/// Returns string representation.
		/// </summary>
		/// <returns>String representation.</returns>
		public override string ToString()
		{

			// The string form is always empty whatever SolveStatus holds, so it gives no sign of a
			// failed solve.
			return "";
		}
	}
}

using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// LineSeries value solve result.
	/// </summary>
	[Description("LineSeries value solve result.")]
	public struct LineSeriesValueSolveResult
	{
		/// <summary>
		/// Nearest x-value of the searched x-value.
		/// </summary>
		[Description("Nearest x-value of the searched x-value.")]
		public double NearestX;

        /// <summary>
        /// Nearest data point index of the searched x-value. Note that e.g. in real-time examples this is only valid when there is no data added to series.
        /// </summary>
        [Description("Nearest data point index of the searched x-value. Note that e.g. in real-time examples this is only valid when there is no data added to series.")]
        public int NearestDataPointIndex;

		/// <summary>
		/// Min y-value on the searched x-value.
		/// </summary>
		[Description("Min y-value on the searched x-value.")]
		public double YMin;

        /// <summary>
        /// Max y-value on the searched x-value.
        /// </summary>
        [Description("Max y-value on the searched x-value.")]
        public double YMax;

        /// <summary>
        /// Solve status. Use result values only if SolveStatus is OK.
        /// </summary>
        [Description("Solve status. Use result values only if SolveStatus is OK.")]
		public LineSeriesSolveStatus SolveStatus;

		/// <summary>
		/// Returns string representation.
		/// </summary>
		/// <returns>String representation.</returns>
		public override string ToString()
		{
			// The string form is always empty, so NearestX, the Y range and SolveStatus stay
			// hidden from text output.
			return "";
		}
	}
}

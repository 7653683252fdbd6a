using System;

namespace Arction.WinForms.Charting.SeriesXY
{
	/// <summary>
	/// Event arguments for BandResizedByMouse
	/// </summary>
	public class BandResizedByMouseEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Set to true to cancel the painting and preserve the original values.
		/// </summary>
		public bool CancelRendering;

		/// <summary>
		/// Band reference
		/// </summary>
		public Band Band;

		/// <summary>
		/// New Band begin location
		/// </summary>
		public double ValueBegin = Double.NaN;

		/// <summary>
		/// New Band end location
		/// </summary>
		public double ValueEnd = Double.NaN;
	}
}

using System;
using System.Drawing;
using System.ComponentModel;
using A;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Line series statistics.
	/// </summary>
	[Serializable()]
	[Description("Line series statistics.")]
	public struct LineSeriesStat
	{
		/// <summary>
		/// Minimum X.
		/// </summary>
		[Description("Minimum X.")]
		public double XMin;
		
		/// <summary>
		/// Maximum X.
		/// </summary>
		[Description("Maximum X.")]
		public double XMax;

		/// <summary>
		/// Minimum visible X.
		/// </summary>
		[Description("Minimum visible X.")]
		public double VisibleXMin;
		
		/// <summary>
		/// Maximum visible X.
		/// </summary>
		[Description("Maximum visible X.")]
		public double VisibleXMax;

		/// <summary>
		/// Minimum visible Y.
		/// </summary>
		[Description("Minimum visible Y.")]
		public double VisibleYMin;

		/// <summary>
		/// Maximum visible Y.
		/// </summary>
		[Description("Maximum visible Y.")]
		public double VisibleYMax;

		/// <summary>
		/// Point count.
		/// </summary>
		[Description("Point count.")]
		public int PointCount;

		/// <summary>
		/// Visible point count.
		/// </summary>
		[Description("Visible point count.")]
		public int VisiblePointCount;

		/// <summary>
		/// Is structure data valid or not.
		/// </summary>
		[Description("Is structure data valid or not.")]
		public bool StatDataValid;

		/// <summary>
		/// Returns string representation.
		/// </summary>
		/// <returns>String representation.</returns>
		/// <summary>Clears the statistics (written from its callers: the series reset them when their points change).</summary>
		internal void Reset()
		{
			// Every statistic back to its default, StatDataValid to false.
			this = new LineSeriesStat();
		}

		public override string ToString()
		{
			// The string form is always empty, and StatDataValid must be checked before reading
			// the other fields.
			return "";
		}
	}
}

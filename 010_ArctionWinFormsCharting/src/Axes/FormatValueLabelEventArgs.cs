using System;

namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// For internal use
	/// </summary>
	public class FormatValueLabelEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Axis to which event belongs
		/// </summary>
		public AxisBase Axis = null;

		/// <summary>
		/// Value
		/// </summary>
		public double Value = Double.NaN;

	}//end FormatValueLabelEventArgs

}//end namespace

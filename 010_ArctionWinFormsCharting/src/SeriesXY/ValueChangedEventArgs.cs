using System;

namespace Arction.WinForms.Charting.SeriesXY
{
	/// <summary>
	/// Event arguments for ValueChanged
	/// </summary>
	public class ValueChangedEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Set to true to cancel the painting and preserve the original values.
		/// </summary>
		public bool CancelRendering;

		/// <summary>
		/// Constant line object.
		/// </summary>
		public ConstantLine ConstantLine; 

		/// <summary>
		/// New value for the constant line
		/// </summary>
		public double NewValue = Double.NaN;
	}
}

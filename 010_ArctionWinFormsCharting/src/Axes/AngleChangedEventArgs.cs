using System;


namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// For internal use
	/// </summary>
	public sealed class AngleChangedEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Axis to which event belongs
		/// </summary>
		public AxisRoundBase Axis = null;

		/// <summary>
		/// Value
		/// </summary>
		public double Angle = Double.NaN;

	}//end AngleChangedEventArgs

}//end namespace

namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// Axis range changed event arguments
	/// </summary>
	public class RangeChangedEventArgs : RangeChangedBaseEventArgs
	{
		/// <summary>
		/// Axis whose range is changed
		/// </summary>
		public AxisBase Axis;
	}//end RangeChangedEventArgs

	
	/// <summary>
	/// Contains base properties for events when some Axis range has been changed.
	/// </summary>	
	public abstract class RangeChangedBaseEventArgs : ChartEventArgs
	{
		/// <summary>
		/// New range minimum value which will be set
		/// </summary>
		public double NewMin = double.NaN;

		/// <summary>
		/// New range maximum value which will be set
		/// </summary>
		public double NewMax = double.NaN;

		/// <summary>
		/// If set to true then range change will be cancaled
		/// </summary>
		public bool CancelRendering = false;

	}//end RangeChangedBaseEventArgs
}//end namespace

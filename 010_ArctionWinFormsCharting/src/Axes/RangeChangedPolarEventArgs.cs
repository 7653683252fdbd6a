namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// CircularAxis range changed event arguments
	/// </summary>
	public class RangeChangedPolarEventArgs : RangeChangedBaseEventArgs
	{
		/// <summary>
		/// Axis whose range is changed
		/// </summary>
		public AxisPolarBase Axis;
		
	}//end RangeChangedPolarEventArgs

}//end namespace

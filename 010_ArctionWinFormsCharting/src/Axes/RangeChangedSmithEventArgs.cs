namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// SmithAxis range changed event arguments
	/// </summary>
	public class RangeChangedSmithEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Only the library creates these arguments. Handlers may set CancelRendering to true to
		/// cancel the change.
		/// </summary>
		internal RangeChangedSmithEventArgs(AxisSmithBase axis, double newRefValue)
		{
			Axis = axis;
			NewReferenceValue = newRefValue;
		}
		
		/// <summary>
		/// Axis whose range is changed
		/// </summary>
		public AxisSmithBase Axis;
		
		/// <summary>
		/// New reference value which will be set
		/// </summary>
		public double NewReferenceValue;

		/// <summary>
		/// If true then range change will be cancaled
		/// </summary>
		public bool CancelRendering = false;
	}//end RangeChangedSmithEventArgs
}//end namespace

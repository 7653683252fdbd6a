namespace Arction.WinForms.Charting.SeriesXY
{
	/// <summary>
	/// Event arguments for CustomLinePointColoringAndShaping
	/// </summary>
	public class CustomLinePointColoringAndShapingEventArgs : CustomLinePointColoringAndShapingBaseEventArgs
	{
		/// <summary>
		/// Series reference
		/// </summary>
		public PointLineSeriesBase Series;
	}
}

namespace Arction.WinForms.Charting.SeriesXY
{
	/// <summary>
	/// Event arguments for BeforeSeriesRendering/AfterSeriesRendering events.
	/// </summary>
	public class BeforeSeriesRenderingEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Set to true to cancel the series rendering (mean it will not render).
		/// </summary>
		public bool CancelSeriesRendering;
		/// <summary>
		/// Series reference.
		/// </summary>
		public SeriesBaseXY Series;
	}
}

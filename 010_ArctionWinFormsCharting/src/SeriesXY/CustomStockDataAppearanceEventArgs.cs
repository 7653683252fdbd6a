namespace Arction.WinForms.Charting.SeriesXY
{
	/// <summary>
	/// Event arguments for CustomStockDataAppearance
	/// </summary>
	public class CustomStockDataAppearanceEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Bar column down colors array
		/// </summary>
		public int[] BarDownColors;
		/// <summary>
		/// Bar column up colors array
		/// </summary>
		public int[] BarUpColors;
		/// <summary>
		/// Candlestick fill down colors array
		/// </summary>
		public int[] CandleFillDownColors;
		/// <summary>
		/// Candlestick fill down gradient colors array
		/// </summary>
		public int[] CandleFillDownGradientColors;
		/// <summary>
		/// Candlestick fill up colors array
		/// </summary>
		public int[] CandleFillUpColors;
		/// <summary>
		/// Candlestick fill up gradient colors array
		/// </summary>
		public int[] CandleFillUpGradientColors;
		/// <summary>
		/// Data containing the values (Open, High, Low, Close, Volume, TimeStart and TimeEnd)
		/// </summary>
		public StockSeriesData[] Data;
		/// <summary>
		/// Bar or candle width array
		/// </summary>
		public int[] ItemWidths;
	}
}

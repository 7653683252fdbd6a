namespace Arction.Wpf.Charting
{
	#region HighLowSeriesPoint
	/// <summary>
	/// HighLow series point.
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.Description("HighLow series point.")]
	public struct HighLowSeriesPoint
	{
		#region Initialization

		/// <summary>
		/// Construct data point with values
		/// </summary>
		/// <param name="x">X value</param>
		/// <param name="yHigh">YHigh value</param>
		/// <param name="yLow">YLow value</param>
        public HighLowSeriesPoint(double x, double yHigh, double yLow)
        {
			// YHigh and YLow are stored as given and are not swapped when yHigh is below yLow, so
			// keeping the order is up to the caller. Tag is null unless given.
			X = x;
			YHigh = yHigh;
			YLow = yLow;
			Tag = null;
		}

		/// <summary>
		/// Construct data point with values
		/// </summary>
		/// <param name="x">X value</param>
		/// <param name="yHigh">YHigh value</param>
		/// <param name="yLow">YLow value</param>
		/// <param name="tag">Tag value</param>
        public HighLowSeriesPoint(double x, double yHigh, double yLow, object tag)
        {
			// Copying the struct copies the Tag reference, so copies share the tagged object.
			X = x;
			YHigh = yHigh;
			YLow = yLow;
			Tag = tag;
		}
		#endregion Initialization

		#region Public variables

		/// <summary>
		/// X value.
		/// </summary>
		[System.ComponentModel.Description("X value.")]
		public double X;
		
		/// <summary>
		/// Y high value.
		/// </summary>
		[System.ComponentModel.Description("Y high value.")]
		public double YHigh;
		
		/// <summary>
		/// Y low value.
		/// </summary>
		[System.ComponentModel.Description("Y low value.")]
		public double YLow;

		/// <summary>
		/// Tag. Freely assignable object.
		/// </summary>
		[System.ComponentModel.Description("Tag. Freely assignable object.")]
		public object Tag;
		#endregion Public variables

        #region ToString()
        public override string ToString()
        {
            return "";
        }
        #endregion
    }
	#endregion HighLowSeriesPoint
}

namespace Arction.Wpf.Charting
{
	#region AreaSeriesPoint
	/// <summary>
	/// Area series point.
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.Description("Area series point.")]
	public struct AreaSeriesPoint
	{
		#region Initialization
		/// <summary>
		/// Construct data point with values
		/// </summary>
		/// <param name="x">X value</param>
		/// <param name="y">Y value</param>
        public AreaSeriesPoint(double x, double y)
        {
			// Tag is null unless given. default(AreaSeriesPoint) is likewise (0, 0) with a null
			// Tag.
			X = x;
			Y = y;
			Tag = null;
		}

		/// <summary>
		/// Construct data point with values
		/// </summary>
		/// <param name="x">X value</param>
		/// <param name="y">Y value</param>
		/// <param name="tag">Tag value</param>
        public AreaSeriesPoint(double x, double y, object tag)
        {
			X = x;
			Y = y;
			// Copying the struct copies the Tag reference, so copies share the tagged object.
			Tag = tag;
		}
		#endregion

		#region Public variables

		/// <summary>
		/// X value.
		/// </summary>
		[System.ComponentModel.Description("X value.")]
		public double X;
		
		/// <summary>
		/// Y value.
		/// </summary>
		[System.ComponentModel.Description("Y value.")]
		public double Y;

		/// <summary>
		/// Tag. Freely assignable object.
		/// </summary>
		[System.ComponentModel.Description("Tag. Freely assignable object.")]
		public object Tag;
		#endregion

        #region ToString()
        public override string ToString()
        {
            return "";
        }
        #endregion
    }
	#endregion AreaSeriesPoint

}

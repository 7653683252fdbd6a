namespace Arction.Wpf.Charting
{
	#region SeriesPoint
	/// <summary>
	/// Fast, compact series point.
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.Description("Fast, compact series point.")]
	public struct SeriesPoint
	{
		#region Initialization

		/// <summary>
		/// Construct data point with values
		/// </summary>
		/// <param name="x">X value</param>
		/// <param name="y">Y value</param>
		public SeriesPoint(double x, double y)
		{
			// Tag is null unless given. default(SeriesPoint) is likewise (0, 0) with a null Tag.
			this.X = x;
			this.Y = y;
			this.Tag = null;
        }

        /// <summary>
        /// Construct data point with values
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        /// <param name="tag">Tag</param>
        public SeriesPoint(double x, double y, object tag)
		{
			this.X = x;
			this.Y = y;
			// Copying a SeriesPoint copies the Tag reference, so copies share the same tagged
			// object.
			this.Tag = tag;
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
	#endregion SeriesPoint
}

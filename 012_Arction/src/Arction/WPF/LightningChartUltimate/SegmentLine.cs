namespace Arction.Wpf.Charting
{
	#region SegmentLine
	/// <summary>
	/// Line segment from A to B
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.Description("Line segment from A to B")]
	public struct SegmentLine
	{
		#region Initialization

		/// <summary>
		/// Construct data point with values
		/// </summary>
		/// <param name="ax">Point A x value</param>
		/// <param name="ay">Point A y value</param>
		/// <param name="bx">Point B x value</param>
		/// <param name="by">Point B y value</param>
		public SegmentLine(double ax, double ay, double bx, double by)
		{
			// Endpoints are stored as given. A and B are not reordered, and a zero-length segment
			// with A equal to B is accepted. Tag is null unless the tagged constructor is used.
			this.AX = ax;
			this.AY = ay;
			this.BX = bx;
			this.BY = by;
			this.Tag = null;
        }

        /// <summary>
        /// Construct data point with values
        /// </summary>
        /// <param name="ax">Point A x value</param>
        /// <param name="ay">Point A y value</param>
        /// <param name="bx">Point B x value</param>
        /// <param name="by">Point B y value</param>
        /// <param name="tag">Tag</param>
        public SegmentLine(double ax, double ay, double bx, double by, object tag)
		{
			this.AX = ax;
			this.AY = ay;
			this.BX = bx;
			this.BY = by;
			// Copies of the struct share the same Tag object, because only the reference is
			// copied.
			this.Tag = tag;
		}

		#endregion

		#region Public variables

		/// <summary>
		/// Point A, X value
		/// </summary>
		[System.ComponentModel.Description("Point A, X value")]
		public double AX;
		/// <summary>
		/// Point A, Y value
		/// </summary>
		[System.ComponentModel.Description("Point A, Y value")]
		public double AY;
		/// <summary>
		/// Point B, X value
		/// </summary>
		[System.ComponentModel.Description("Point B, X value")]
		public double BX;
		/// <summary>
		/// Point B, Y value
		/// </summary>
		[System.ComponentModel.Description("Point B, Y value")]
		public double BY;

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
	#endregion SegmentLine
}

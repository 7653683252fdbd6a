namespace Arction.Wpf.Charting
{
	#region PointDouble2D
	/// <summary>
	/// Point, double format.
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.Description("Point, double format.")]
	public struct PointDouble2D
	{
		#region Initialization

		/// <summary>
		/// Construct point with coordinate values
		/// </summary>
		/// <param name="x">X value</param>
		/// <param name="y">Y value</param>
		public PointDouble2D(double x, double y)
		{
			// Tag is null unless given. default(PointDouble2D) is likewise (0, 0) with a null Tag.
			this.X = x;
			this.Y = y;
			this.Tag = null;
        }

        /// <summary>
        /// Construct point with coordinate values
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        /// <param name="tag">Tag</param>
        public PointDouble2D(double x, double y, object tag)
		{
			this.X = x;
			this.Y = y;
			// Copying the struct copies the Tag reference, so copies share the tagged object.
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
	#endregion PointDouble2D
}

namespace Arction.Wpf.Charting
{
	#region SeriesErrorPoint
	/// <summary>
	/// Series point with error tolerance.
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.Description("Series point with error tolerance.")]
	public struct SeriesErrorPoint
	{
		#region Initialization

		/// <summary>
		/// Construct data point with values. Y Error plus, with only error minus, is given the same value as ErrorMinus
		/// </summary>
		/// <param name="x">X value</param>
		/// <param name="y">Y value</param>
		/// <param name="errorXMinus">ErrorX negative value</param>
		/// <param name="errorXPlus">ErrorX positive value</param>
		/// <param name="errorYMinus">ErrorY negative value</param>
		/// <param name="errorYPlus">ErrorY positive value</param>
		public SeriesErrorPoint(double x, double y, double errorXMinus, double errorXPlus, double errorYMinus, double errorYPlus)
		{
			// Each of the four error amounts is stored exactly as passed, independently of the
			// others, and the sign is not checked. Going by the field descriptions, X = 5 with
			// ErrorXMinus = 1 and ErrorXPlus = 2 spans 4 to 7.
			this.X = x;
			this.Y = y;
			this.ErrorXMinus = errorXMinus;
			this.ErrorXPlus = errorXPlus;
			this.ErrorYMinus = errorYMinus;
			this.ErrorYPlus = errorYPlus;
			this.Tag = null;
        }

        /// <summary>
        /// Construct data point with values. Y Error plus, with only error minus, is given the same value as ErrorMinus
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        /// <param name="errorXMinus">ErrorX negative value</param>
        /// <param name="errorXPlus">ErrorX positive value</param>
        /// <param name="errorYMinus">ErrorY negative value</param>
        /// <param name="errorYPlus">ErrorY positive value</param>
        /// <param name="tag">Tag</param>
        public SeriesErrorPoint(double x, double y, double errorXMinus, double errorXPlus, double errorYMinus, double errorYPlus, object tag)
		{
			this.X = x;
			this.Y = y;
			this.ErrorXMinus = errorXMinus;
			this.ErrorXPlus = errorXPlus;
			this.ErrorYMinus = errorYMinus;
			this.ErrorYPlus = errorYPlus;
			// Copying the struct copies the Tag reference, so all copies share one tagged object.
			this.Tag = tag;
        }

        /// <summary>
        /// Construct data point with values. Y error is set to zero.
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        public SeriesErrorPoint(double x, double y)
		{
			// Without error arguments every error amount is zero, giving the point no error extent
			// on either axis.
			this.X = x;
			this.Y = y;
			this.ErrorXMinus = 0;
			this.ErrorXPlus = 0;
			this.ErrorYMinus = 0;
			this.ErrorYPlus = 0;
			this.Tag = null;
        }

        /// <summary>
        /// Construct data point with values. Y error is set to zero.
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        /// <param name="tag">Tag</param>
        public SeriesErrorPoint(double x, double y, object tag)
		{
			this.X = x;
			this.Y = y;
			this.ErrorXMinus = 0;
			this.ErrorXPlus = 0;
			this.ErrorYMinus = 0;
			this.ErrorYPlus = 0;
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

		/// <summary>
		/// X amount to x-axis negative direction.
		/// </summary>
		[System.ComponentModel.Description("X amount to x-axis negative direction.")]
		public double ErrorXMinus;

		/// <summary>
		/// X amount to x-axis positive direction.
		/// </summary>
		[System.ComponentModel.Description("X amount to x-axis positive direction.")]
		public double ErrorXPlus;

		/// <summary>
		/// Y amount to y-axis negative direction.
		/// </summary>
		[System.ComponentModel.Description("Y amount to y-axis negative direction.")]
		public double ErrorYMinus;

		/// <summary>
		/// Y amount to y-axis positive direction.
		/// </summary>
		[System.ComponentModel.Description("Y amount to y-axis positive direction.")]
		public double ErrorYPlus;
		#endregion

        #region ToString()
        public override string ToString()
        {
            return "";
        }
        #endregion
	}
	#endregion SeriesErrorPoint
}

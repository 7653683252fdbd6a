using System;
using System.ComponentModel;


namespace Arction.Wpf.Charting
{
	#region ClipArea
	/// <summary>
	/// Clip area. Prevents data owner series data from rendering in this area. 
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.Description("Clip area. Prevents data owner series data from rendering in this area. ")]
	public struct ClipArea
	{
		#region Initialization

		/// <summary>
		/// Construct data point with values.
		/// </summary>
		/// <param name="begin">Begin value. Start clipping from here.</param>
		/// <param name="end">End value. End clipping here.</param>
		/// <param name="marginPixels">Margin pixels. Clipping is extended from begin and end with this many pixels.</param>
		/// <param name="clipDirection">Clip direction, X or Y.</param>
        public ClipArea(double begin, double end, int marginPixels,ClipDirection clipDirection)
        {
			// Begin and End are stored as given, with no check that Begin is below End.
			// MarginPixels counts pixels, unlike Begin and End. By its description, a margin of 3
			// widens the clipped span by 3 pixels at both ends.
			this.Begin = begin;
			this.End = end;
			this.ClipDirection = clipDirection;
			this.MarginPixels = marginPixels;
			this.Tag = null;
		}

		/// <summary>
		/// Construct data point with values. Y error plus is given the same value as ErrorYMinus
		/// </summary>
		/// <param name="begin">Begin value. Start clipping from here.</param>
		/// <param name="end">End value. End clipping here.</param>
		/// <param name="marginPixels">Margin pixels. Clipping is extended from begin and end with this many pixels.</param>
		/// <param name="clipDirection">Clip direction, X or Y.</param>
		/// <param name="tag">Tag</param>
        public ClipArea(double begin, double end, int marginPixels,ClipDirection clipDirection, object tag)
        {
			// The tag is stored by reference, so copies of the struct share it.
			this.Begin = begin;
			this.End = end;
			this.ClipDirection = clipDirection;
			this.MarginPixels = marginPixels;
			this.Tag = tag;
		}
        /// <summary>
        /// Construct data point with values. 
        /// </summary>
        /// <param name="begin">Begin value. Start clipping from here.</param>
        /// <param name="end">End value. End clipping here.</param>
        /// <param name="clipDirection">Clip direction, X or Y.</param>
        public ClipArea(double begin, double end, ClipDirection clipDirection)
        {
            // The constructors without a margin set MarginPixels to 0, so clipping covers exactly
            // Begin to End.
            this.Begin = begin;
            this.End = end;
            this.ClipDirection = clipDirection;
            this.MarginPixels = 0;
            this.Tag = null;
        }
        /// <summary>
        /// Construct data point with values.
        /// </summary>
        /// <param name="begin">Begin value. Start clipping from here.</param>
        /// <param name="end">End value. End clipping here.</param>
        /// <param name="clipDirection">Clip direction, X or Y.</param>
        /// <param name="tag">Tag</param>
        public ClipArea(double begin, double end, ClipDirection clipDirection, object tag)
        {
            this.Begin = begin;
            this.End = end;
            this.ClipDirection = clipDirection;
            this.MarginPixels = 0;
            this.Tag = tag;
        }
		#endregion

		#region Public variables

		/// <summary>
		/// Begin value. Start clipping from here.
		/// </summary>
		[System.ComponentModel.Description("Begin value. Start clipping from here.")]
		public double Begin;

		/// <summary>
		/// End value. End clipping here.
		/// </summary>
		[System.ComponentModel.Description("End value. End clipping here.")]
		public double End;

		/// <summary>
		/// Clip direction, X or Y.
		/// </summary>
		[System.ComponentModel.Description("Clip direction, X or Y.")]
		public ClipDirection ClipDirection;

		/// <summary>
		/// Margin pixels
		/// </summary>
		[System.ComponentModel.Description("Margin pixels")]
		public int MarginPixels;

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
	#endregion ClipArea
}

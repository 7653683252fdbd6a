using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Bar series value.
    /// </summary>
    [Serializable]
    [Description("Bar series value.")]
    public partial struct BarSeriesValue
	{
		/// <summary>
		/// Location on axis. When BarViewOptions.Orientation is Vertical axis means the X axis. When BarViewOptions.Orientation is Horizontal axis means the Y axis.
		/// </summary>
		[Description("Location on axis. When BarViewOptions.Orientation is Vertical axis means the X axis. When BarViewOptions.Orientation is Horizontal axis means the Y axis.")]
		public double Location;

        /// <summary>
        /// Value.
        /// </summary>
        [Description("Value.")]
        public double Value;
        
        /// <summary>
        /// Text.
        /// </summary>
        [Description("Text.")]
        public string Text;

        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Cached rendered rect.
        /// </summary>
        [NonSerialized]
        internal RectangleF m_renderedRect;

        /// <summary>
        /// Contains gap information for a bar.
        /// </summary>
        [NonSerialized]
        internal float m_fGap;


		/// <summary>
		/// Initializes a new instance of the <see cref="BarSeriesValue"/> struct.
		/// </summary>
		public BarSeriesValue(double location, double value, string text)
        {
			// Location lies on the X axis for vertical bars and on the Y axis for horizontal bars.
			Location = location;
            Value = value;
            Text = text;
			Tag = null;

			//internal use.
			m_renderedRect = RectangleF.Empty;
            // -1 means no gap information yet; the value is not serialized and is reset on every
            // construction.
            m_fGap = -1;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="BarSeriesValue"/> struct.
		/// </summary>
		public BarSeriesValue(double location, double value, string text, object tag)
		{
			Location = location;
			Value = value;
			Text = text;
			Tag = tag;

			//internal use.
			m_renderedRect = RectangleF.Empty;
			m_fGap = -1;
		}

        /// <summary>
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            // Always returns an empty string.
            return "";
        }
    }
}

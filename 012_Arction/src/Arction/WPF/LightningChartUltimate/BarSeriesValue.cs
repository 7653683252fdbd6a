using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Bar series value.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Bar series value.")]
    public struct BarSeriesValue
    {
        /// <summary>
        /// Location on axis. When BarViewOptions.Orientation is Vertical axis means the X axis. When BarViewOptions.Orientation is Horizontal axis means the Y axis.
        /// </summary>
        [System.ComponentModel.Description("Location on axis. When BarViewOptions.Orientation is Vertical axis means the X axis. When BarViewOptions.Orientation is Horizontal axis means the Y axis.")]
        public double Location;
        /// <summary>
        /// Value
        /// </summary>
        [System.ComponentModel.Description("Value.")]
        public double Value;
        /// <summary>
        /// Text
        /// </summary>
        [System.ComponentModel.Description("Text.")]
        public string Text;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [System.ComponentModel.Description("Tag. Freely assignable object.")]
        public object Tag;
        /// <summary>
        /// BarRectangle and ScreenValue are render results. They are left out of serialization, so
        /// a deserialized value has to be laid out again.
        /// </summary>
        [NonSerialized]
        internal global::System.Drawing.RectangleF BarRectangle;
        [NonSerialized]
        internal float ScreenValue;

        // The value's label text as last measured by the drawing and the font size it was measured with (025: A, C;
        // 011: nrtbs, nrtbt); an empty rectangle means not measured.
        [NonSerialized]
        internal global::System.Drawing.RectangleF A;
        [NonSerialized]
        internal float C;

        // The font's name of the same text size cache (it resets it when the font changes).
        internal global::System.Drawing.Rectangle TextBounds
        {
            get { return global::System.Drawing.Rectangle.Round(A); }
            set { A = value; }
        }

        internal Arction.RenderingDefinitions.RectangleRD nrtbs
        {
            get { return new Arction.RenderingDefinitions.RectangleRD(A.X, A.Y, A.Width, A.Height); }
            set { A = new global::System.Drawing.RectangleF(value.X, value.Y, value.Width, value.Height); }
        }

        internal float nrtbt
        {
            get { return C; }
            set { C = value; }
        }

        /// <summary>
        /// BarSeriesValue object constructor.
        /// </summary>
        /// <param name="location">Location on axis</param>
        /// <param name="value">Value of the bar</param>
        /// <param name="text">User-defined text.</param>
        public BarSeriesValue(double location, double value, string text)
        {
            // The struct constructor has to assign every field. Tag starts as null.
            this.Location = location;
            this.Value = value;
            this.Text = text;
            this.Tag = null;
            // An empty rectangle and a ScreenValue of -1 mean no screen position has been computed
            // yet.
            this.BarRectangle = global::System.Drawing.RectangleF.Empty;
            this.ScreenValue = -1f;
        }

        /// <summary>
        /// BarSeriesValue object constructor.
        /// </summary>
        /// <param name="location">Location on axis</param>
        /// <param name="value">Value of the bar</param>
        /// <param name="text">User-defined text.</param>
        /// <param name="tag">User-defined tag.</param>
        public BarSeriesValue(double location, double value, string text, object tag)
        {
            // The same defaults apply as in the three-argument constructor, except that the caller
            // supplies the tag.
            this.Location = location;
            this.Value = value;
            this.Text = text;
            this.Tag = tag;
            this.BarRectangle = global::System.Drawing.RectangleF.Empty;
            this.ScreenValue = -1f;
        }

        /// <summary>
        /// Always returns an empty string, whatever the bar's text or value is.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}

/*
 * Holds one bar of a bar series: its place on the axis, its value, an optional text and a free
 * tag, plus two render fields that are left out of serialization. Both constructors set every
 * field, start RenderRect empty and set RenderValue to -1, so a newly made value carries no drawn
 * geometry.
 */
using System;
using global::System.Drawing;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Bar series value.
    /// </summary>
    [Serializable]
    [Description("Bar series value.")]
    public struct BarSeriesValue
    {
        /// <summary>
        /// Location on axis.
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
        /// Because these two fields are not serialized, a deserialized value gets the type
        /// defaults, a zero rectangle and a RenderValue of 0, instead of the -1 the constructors
        /// set.
        /// </summary>
        [NonSerialized]
        internal RectangleF RenderRect;
        [NonSerialized]
        internal float RenderValue;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BarSeriesValue(double location, double value, string text)
        {
            Location = location;
            Value = value;
            Text = text;
            Tag = null;
            RenderRect = RectangleF.Empty;
            // Set to -1 rather than left at the default 0.
            RenderValue = -1.0F;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BarSeriesValue(double location, double value, string text, object tag)
        {
            Location = location;
            Value = value;
            Text = text;
            Tag = tag;
            RenderRect = RectangleF.Empty;
            RenderValue = -1.0F;
        }

        public override string ToString()
        {
            return "";
        }
    }
}

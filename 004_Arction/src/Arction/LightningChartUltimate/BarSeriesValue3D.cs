using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Bar series value for 3D bars.
    /// </summary>
    [Serializable]
    [Description("Bar series value for 3D bars.")]
    public partial class BarSeriesValue3D
    {
        /// <summary>
        /// X value.
        /// </summary>
        [Description("X value.")]
        public double X;
        /// <summary>
        /// Y value.
        /// </summary>
        [Description("Y value.")]
        public double Y;
        /// <summary>
        /// Z value.
        /// </summary>
        [Description("Z value.")]
        public double Z;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;
        /// <summary>
        /// Text assigned to bar value.
        /// </summary>
        [Description("Text assigned to bar value.")]
        public string Text;

        /// <summary>
        /// Internal fields are not serialized and are filled in after loading.
        /// </summary>
        [NonSerialized]
        internal double InternalX;
        [NonSerialized]
        internal double InternalY;
        [NonSerialized]
        internal double InternalZ;
        [NonSerialized]
        internal global::A.KH InternalData;
        /// <summary>
        /// The owner series is not serialized, so a deserialized value has no owner until one is
        /// set again.
        /// </summary>
        [NonSerialized]
        [Description("Series this value belongs to.")]
        internal Arction.WinForms.Charting.Series3D.BarSeries3D OwnerSeries;

        /// <summary>The series, under the name the 3D bar series sets it by (written for this build from its uses).</summary>
        internal Arction.WinForms.Charting.Series3D.BarSeries3D m_owner
        {
            get { return OwnerSeries; }
            set { OwnerSeries = value; }
        }

        /// <summary>The bar's place in the layout: its stack and group (written for this build from the 3D bar series' uses).</summary>
        internal global::A.KH m_barInfo
        {
            get { return InternalData; }
            set { InternalData = value; }
        }

        /// <summary>Where the bar starts in its stack (the values below it), and its index and offset in its group.</summary>
        [NonSerialized]
        internal double dBarOffsetY;
        [NonSerialized]
        internal int dBarXIndex;
        [NonSerialized]
        internal double dBarXOffset;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BarSeriesValue3D()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BarSeriesValue3D(double x, double y, double z, string text)
        {
            // Here Tag is set to null explicitly; the parameterless constructor leaves every field
            // at its default.
            X = x;
            Y = y;
            Z = z;
            Text = text;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BarSeriesValue3D(double x, double y, double z, string text, object tag)
        {
            X = x;
            Y = y;
            Z = z;
            Text = text;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }
}

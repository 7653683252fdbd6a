using Arction.Wpf.Charting.Series3D;
using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Bar series value for 3D bars.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Bar series value for 3D bars.")]
    public partial class BarSeriesValue3D
    {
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
        /// Z value.
        /// </summary>
        [System.ComponentModel.Description("Z value.")]
        public double Z;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [System.ComponentModel.Description("Tag. Freely assignable object.")]
        public object Tag;
        /// <summary>
        /// Text assigned to bar value.
        /// </summary>
        [System.ComponentModel.Description("Text assigned to bar value.")]
        public string Text;
        /// <summary>
        /// The render coordinates, group and owner series are filled in at render time. None of
        /// them is serialized, so after deserialization they are 0 or null until the next layout.
        /// </summary>
        [NonSerialized]
        internal double RenderX;
        [NonSerialized]
        internal double RenderY;
        [NonSerialized]
        internal double RenderZ;
        [NonSerialized]
        internal Internal.BarGroup3D Group;
        /// <summary>
        /// Series this value belongs to. 
        /// </summary>
        [NonSerialized]
        [System.ComponentModel.Description("Series this value belongs to.")]
        internal BarSeries3D OwnerSeries;
        /// <summary>
        /// BarSeriesValue3D object constructor.
        /// </summary>
        public BarSeriesValue3D()
        {
        }

        /// <summary>
        /// BarSeriesValue3D object constructor.
        /// </summary>
        /// <param name="x">X-value (series value)</param>
        /// <param name="y">Y-value (bar value)</param>
        /// <param name="z">Z-value (series value)</param>
        /// <param name="text">User-defined text</param>
        public BarSeriesValue3D(double x, double y, double z, string text)
        {
            // The render fields, Group and OwnerSeries keep their defaults here. Tag starts as
            // null.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Text = text;
            this.Tag = null;
        }

        /// <summary>
        /// BarSeriesValue3D object constructor.
        /// </summary>
        /// <param name="x">X-value (series value)</param>
        /// <param name="y">Y-value (bar value)</param>
        /// <param name="z">Z-value (series value)</param>
        /// <param name="text">User-defined text</param>
        /// <param name="tag">User-defined tag.</param>
        public BarSeriesValue3D(double x, double y, double z, string text, object tag)
        {
            // Unlike the struct types, this class leaves any field that is not assigned at its
            // default. Here only the render fields are left that way.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Text = text;
            this.Tag = tag;
        }

        /// <summary>
        /// Always returns an empty string, so values cannot be told apart when shown as text.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}

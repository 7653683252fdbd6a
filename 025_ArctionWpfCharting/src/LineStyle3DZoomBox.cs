/*
 * Holds the line parameters for a 3D zoom box: pattern, pattern scale, anti-aliasing and color,
 * with no width. The color defaults to DefaultColors.LB, and its ARGB value is cached in JBB.
 * Unlike LineStyle and LineStyle3D, its setters only store values and never call SDC. TDC is still
 * called after deserialization.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Line drawing parameters.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Line drawing parameters.")]
    public class LineStyle3DZoomBox : ChartNode
    {
        #region Fields (5) 

        internal LineAntialias m_enumAntiAliasing;

        /// <summary>
        /// JBB caches the ToArgb value of this color and starts from the same default.
        /// </summary>
        internal System.Drawing.Color m_color = DefaultColors.LB;
        [NonSerialized()]
        internal int JBB = DefaultColors.LB.ToArgb();
        internal LinePattern m_enumPattern = LinePattern.Solid;
        internal int m_iPatternScale = 1;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Constructor.
        /// </summary>
        public LineStyle3DZoomBox()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner of node.</param>
        public LineStyle3DZoomBox(IChartNode owner)
            : base(owner)
        {
        }

        #endregion Constructors 

        #region Methods (3) 

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Runs after the serialized fields are restored and passes this node to TDC.
            this.TDC(this);
        }

        public override string ToString()
        {
            return "";
        }

        #endregion Methods 

        #region Properties (4) 

        /// <summary>
        /// Pattern of line. 
        /// </summary>
        [Description("Pattern of line.")]
        [DefaultValue(LinePattern.Solid)]
        public LinePattern Pattern
        {
            get { return this.m_enumPattern; }
            // Stores the value only; no SDC call follows, unlike LineStyle.Pattern.
            set { this.m_enumPattern = value; }
        }

        /// <summary>
        /// Pattern scale. 
        /// </summary>
        [Description("Pattern scale.")]
        [DefaultValue(1)]
        public int PatternScale
        {
            get { return this.m_iPatternScale; }
            // Values below 1 end as 1, so 0 becomes 1, with no SDC call.
            set { this.m_iPatternScale = value; if (this.m_iPatternScale < 1) { this.m_iPatternScale = 1; } }
        }

        /// <summary>
        /// Anti-aliased line. 
        /// </summary>
        [Description("Anti-aliased line.")]
        [DefaultValue(LineAntialias.None)]
        public LineAntialias AntiAliasing
        {
            get { return this.m_enumAntiAliasing; }
            set { this.m_enumAntiAliasing = value; }
        }

        /// <summary>
        /// Line color. 
        /// </summary>
        [Description("Line color.")]
        [DefaultValue(typeof(Color), "Yellow")]
        public Color Color
        {
            get { return ConversionRoutines.A(this.m_color); }
            // Converts the WPF color and updates JBB in the same step, so the cache stays in step
            // with m_color.
            set { this.m_color = ConversionRoutines.C(value); this.JBB = this.m_color.ToArgb(); }
        }

        #endregion Properties 
    }
}

/*
 * Holds the parameters for drawing a 2D line: width, pattern, pattern scale, anti-aliasing and
 * color, plus a cached ARGB integer of the color. Each public setter stores its value, clamping
 * width and scale to at least 1, and then calls SDC with code 48u. After binary deserialization,
 * TDC is called on the node. DRC makes an ownerless copy by writing the fields directly.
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
    public partial class LineStyle : ChartNode
    {
        #region Fields (6) 
        internal LineAntialias m_enumAntiAliasing;
        /// <summary>
        /// The color is stored as a System.Drawing.Color, and JBB caches its ToArgb value; every
        /// writer here sets both together.
        /// </summary>
        internal System.Drawing.Color m_color = DefaultColors.YC[0];
        /// <summary>
        /// Not serialized, and DRC and the LineStyle3D conversion copy the same reference into the
        /// new line instead of making a new object.
        /// </summary>
        [NonSerialized()]
        internal A.ZB KBB = null;
        [NonSerialized()]
        internal int JBB = DefaultColors.YC[0].ToArgb();
        internal float m_fWidth = 1;
        internal LinePattern m_enumPattern = LinePattern.Solid;
        internal int m_iPatternScale = 1;
        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Constructor.
        /// </summary>
        public LineStyle()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner of node.</param>
        public LineStyle(IChartNode owner)
            : base(owner)
        {
        }

        #endregion Constructors 

        #region Properties (5) 

        /// <summary>
        /// Width of line. 
        /// </summary>
        [Description("Width of line.")]
        [DefaultValue(typeof(float), "1")]

        public float Width
        {
            get { return this.m_fWidth; }
            // Values below 1 become 1, so 0.5 is stored as 1, and the change is then passed to SDC
            // with code 48u.
            set { this.m_fWidth = value < 1 ? 1 : value; this.SDC(this, this, 48u, ""); }
        }

        /// <summary>
        /// Pattern of line. 
        /// </summary>
        [Description("Pattern of line.")]
        [DefaultValue(LinePattern.Solid)]
        public LinePattern Pattern
        {
            get { return this.m_enumPattern; }
            set { this.m_enumPattern = value; this.SDC(this, this, 48u, ""); }
        }

        /// <summary>
        /// Pattern scale. 
        /// </summary>
        [Description("Pattern scale.")]
        [DefaultValue(1)]
        public int PatternScale
        {
            get { return this.m_iPatternScale; }
            // The value is stored first and then raised to 1 when it is below 1, so 0 or -3 both
            // end as 1.
            set { this.m_iPatternScale = value; if (this.m_iPatternScale < 1) { this.m_iPatternScale = 1; } this.SDC(this, this, 48u, ""); }
        }

        /// <summary>
        /// Anti-aliased line. 
        /// </summary>
        [Description("Anti-aliased line.")]
        [DefaultValue(LineAntialias.None)]
        public LineAntialias AntiAliasing
        {
            get { return this.m_enumAntiAliasing; }
            set { this.m_enumAntiAliasing = value; this.SDC(this, this, 48u, ""); }
        }

        /// <summary>
        /// Line color. 
        /// </summary>
        [Description("Line color.")]
        [DefaultValue(typeof(Color), "Yellow")]
        public Color Color
        {
            // Converts between the stored System.Drawing.Color and the WPF Color type in both
            // directions through ConversionRoutines.
            get { return ConversionRoutines.A(this.m_color); }
            set
            {
                this.m_color = ConversionRoutines.C(value);
                // Recomputes the cached ARGB value from the converted color, so JBB always matches
                // m_color after this setter.
                this.JBB = this.m_color.ToArgb();
                this.SDC(this, this, 48u, "");
            }
        }

        #endregion Properties 

        #region Methods (5) 

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Runs after the formatter has restored the serialized fields and passes this node to
            // TDC.
            this.TDC(this);
        }

        /// <summary>
        /// Builds a copy with no owner and writes the fields directly, so the setters' clamps and
        /// SDC calls are skipped and KBB is shared with the source.
        /// </summary>
        internal LineStyle DRC()
        {
            LineStyle line = new LineStyle();
            line.m_color = this.m_color;
            line.JBB = this.JBB;
            line.m_enumAntiAliasing = this.m_enumAntiAliasing;
            line.KBB = this.KBB;
            line.m_enumPattern = this.m_enumPattern;
            line.m_fWidth = this.m_fWidth;
            line.m_iPatternScale = this.m_iPatternScale;
            return line;
        }

        public override string ToString()
        {
            return "";
        }

        #endregion Methods 
    }
}

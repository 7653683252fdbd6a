/*
 * Holds the parameters for drawing a 3D line. It has the same width, pattern, scale, anti-aliasing
 * and color settings as LineStyle, plus a line optimization setting. Here the width setter allows
 * 0, where LineStyle requires at least 1. Internal properties expose the width as a double and the
 * color both as a ColorRD and as the cached ARGB value. An implicit conversion turns the style
 * into a LineStyle by copying fields.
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
    public class LineStyle3D : ChartNode
    {
        #region Fields (7) 

        internal LineAntialias m_enumAntiAliasing;
        internal System.Drawing.Color m_color = DefaultColors.YC[0];
        [NonSerialized()]
        internal A.ZB KBB = null;
        [NonSerialized()]
        internal int JBB = DefaultColors.YC[0].ToArgb();
        /// <summary>
        /// Changes to this setting go to SDC with code 32u, while the other setters use 48u.
        /// </summary>
        internal LineOptimization m_enumLineOptimization = LineOptimization.Normal;
        internal float m_fWidth = 1;
        internal LinePattern m_enumPattern = LinePattern.Solid;
        internal int m_iPatternScale = 1;

        #endregion Fields 

        // The names 011's 3D drawing and theme code give the width, colour (as the engine takes it, and as ARGB) and
        // the colour shown to the user (the theme code sets it together with m_color).
        internal double m_dWidth
        {
            get { return m_fWidth; }
            // Casts the double to float and writes the field directly, so the 0 clamp and the SDC
            // call of Width are skipped; 1.1 is stored as the nearest float.
            set { m_fWidth = (float)value; }
        }

        internal ColorRD cjkkl
        {
            // Builds a new ColorRD from m_color on every read, not from the cached JBB.
            get { return ColorRD.FromArgb(m_color.ToArgb()); }
        }

        internal int cjkkv
        {
            // Returns the cached value, which matches m_color only when m_color was written
            // through the Color setter or together with JBB.
            get { return JBB; }
        }

        /// <summary>
        /// Not serialized and not set anywhere in this class.
        /// </summary>
        [NonSerialized]
        internal System.Windows.Media.Color m_colorUI;

        #region Constructors (2) 

        /// <summary>
        /// Constructor.
        /// </summary>
        public LineStyle3D()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner of node.</param>
        public LineStyle3D(IChartNode owner)
            : base(owner)
        {
        }

        #endregion Constructors 

        #region Operators (1) 

        /// <summary>
        /// Writes LineStyle's fields directly, so LineStyle.Width's minimum of 1 is skipped: a 3D
        /// width of 0 becomes a 2D width of 0. LineOptimization and m_colorUI are not carried over,
        /// and the new line has no owner.
        /// </summary>
        public static implicit operator LineStyle(LineStyle3D s)
        {
            LineStyle line = new LineStyle();
            line.m_color = s.m_color;
            // The ARGB cache is recomputed from the copied color instead of taken from s.JBB.
            line.JBB = line.m_color.ToArgb();
            line.m_enumAntiAliasing = s.m_enumAntiAliasing;
            line.KBB = s.KBB;
            line.m_enumPattern = s.m_enumPattern;
            line.m_fWidth = s.m_fWidth;
            line.m_iPatternScale = s.m_iPatternScale;
            return line;
        }

        #endregion Operators 

        #region Methods (3) 

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            this.TDC(this);
        }

        public override string ToString()
        {
            return "";
        }

        #endregion Methods 

        #region Properties (5) 

        /// <summary>
        /// Line width.
        /// </summary>
        [Description("Line width.")]
        [DefaultValue(typeof(float), "1.0f")]
        public float Width
        {
            get { return this.m_fWidth; }
            // Only negative widths are raised, so -2 becomes 0 while 0 and 0.5 are kept.
            set { this.m_fWidth = value < 0.0f ? 0.0f : value; this.SDC(this, this, 48u, ""); }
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
            get { return ConversionRoutines.A(this.m_color); }
            set
            {
                this.m_color = ConversionRoutines.C(value);
                this.JBB = this.m_color.ToArgb();
                this.SDC(this, this, 48u, "");
            }
        }

        /// <summary>
        /// Enable line rendering optimization. 
        /// </summary>
        [Description("Enable line rendering optimization.")]
        [DefaultValue(typeof(LineOptimization), "Normal")]
        public LineOptimization LineOptimization
        {
            get { return this.m_enumLineOptimization; }
            set { this.m_enumLineOptimization = value; this.SDC(this, this, 32u, ""); }
        }

        #endregion Properties 
    }
}

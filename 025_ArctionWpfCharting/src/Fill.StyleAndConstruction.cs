using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Arction.Wpf.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
    {
    /// <summary>
    /// Fill class that can be applied to a rectangle.
    /// </summary>
    /// <remarks>
    /// Fill class defines how a certain area is filled, for example, chart or axis body. 
    /// 
    /// <b>Bitmap:</b> With Fill-class you can bind a Bitmap-image on some element, which makes it possible for example to print
    /// a logo on chart body.
    /// 
    /// <b>Gradient-Fills:</b> Gradient fills are defined jointly by Color, GradientColor, GradientDirection and GradientFill.
    /// The gradient direction angle increases counterclockwise.
    /// </remarks>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Fill class that can be applied to a rectangle.")]
    public partial class Fill : ChartNode
        {

        #region Variables
        #region Fill Style
        /// <summary>
        /// The fill style decides which of the colour, gradient and bitmap fields below are used
        /// when painting.
        /// </summary>
        internal RectFillStyle        m_enumStyle = RectFillStyle.ColorOnly;
        internal System.Drawing.Color m_color = System.Drawing.Color.White;
        internal System.Drawing.Color m_colorGradient = System.Drawing.Color.FromArgb( 255, 140, 140, 140 );
        /// <summary>
        /// Degrees, increasing counterclockwise; 270 is the default gradient direction.
        /// </summary>
        internal double               m_dGradientDirection = 270;
        internal GradientFill         m_enumGradientFillType = GradientFill.Linear;
        /// <summary>
        /// Bitmap for filling rectangle area.
        /// </summary>
        internal BitmapFill           m_bitmapFill;
        #endregion //Fill Style

        /// <summary>
        /// Bitmap smoothing filter.
        /// </summary>
        internal TextureFilter        m_bitmapSmoothingFilter = (TextureFilter)Wpf.Charting.BitmapSmoothing.Linear;

        /// <summary>
        /// Render caches are rebuilt after deserialization, so they are never serialized.
        /// </summary>
        [NonSerialized]
        internal object               m_renderCache;
        [NonSerialized]
        internal object               m_renderCache2;
        #endregion //Variables

        #region Construction, Disposition, Initialization
        /// <summary>
        /// Constructor. Creates a new instance of Fill-class.
        /// </summary>
        public Fill( IChartNode owner )
            : base( owner )
            {
            // Every Fill is created with a bitmap fill, so m_bitmapFill is non-null after
            // construction.
            _Construct();
            }

        /// <summary>
        /// Constructor. Creates a new instance of Fill-class.
        /// </summary>
        public Fill()
            {
            _Construct();
            }

        /// <summary>
        /// Private common constructor initializer.
        /// </summary>
        private void _Construct()
            {
            CreateBitmapFill();
            }

        /// <summary>
        /// Executes when disposed.
        /// </summary>
        protected override void Dispose( bool disposing )
            {
            if ( disposing )
                {
                // Render caches are released only on explicit disposal; the fields are nulled
                // either way.
                DisposeRenderCache();
                if ( null != m_bitmapFill )
                    m_bitmapFill.Dispose();
                }
            // After disposal the bitmap fill and caches are null, so the instance must not be used
            // again.
            m_bitmapFill = null;
            m_renderCache = null;
            m_renderCache2 = null;

            base.Dispose( disposing );
            }

        internal void DisposeRenderCache()
            {
            // The caches are typed as object, so only values that implement IDisposable are
            // disposed.
            if ( m_renderCache is IDisposable )
                (m_renderCache as IDisposable).Dispose();
            m_renderCache = null;
            if ( m_renderCache2 is IDisposable )
                (m_renderCache2 as IDisposable).Dispose();
            m_renderCache2 = null;
            }

        /// <summary>
        /// Creates a new bitmap fill instance.
        /// </summary>
        private void CreateBitmapFill()
            {
            // Any previous bitmap fill is disposed before it is replaced, so one Fill never holds
            // two.
            if ( null != m_bitmapFill )
                m_bitmapFill.Dispose();
            m_bitmapFill                    = new BitmapFill( this );
            }

        /// <summary>
        /// Creates a copy of a fill.
        /// </summary>
        /// <param name="source">Fill to copy</param>
        /// <param name="isClearFilter"></param>
        internal static Fill CreateCopy( Fill source, bool isClearFilter )
            {
            if ( null == source )
                return null;
            // The copy gets the same owner as the source; its own bitmap fill is then replaced by
            // a copy of the source's.
            Fill obj = new Fill( source.F );
            if ( null != source.m_bitmapFill )
                {
                // The bitmap fill created by the constructor is disposed before the copied one is
                // assigned.
                obj.m_bitmapFill.Dispose();
                obj.m_bitmapFill = BitmapFill.DRC( source.m_bitmapFill, isClearFilter );
                }
            // The render caches are not copied; the copy keeps its defaults.
            obj.m_color                   = source.m_color;
            obj.m_colorGradient           = source.m_colorGradient;
            obj.m_dGradientDirection      = source.m_dGradientDirection;
            obj.m_enumGradientFillType = source.m_enumGradientFillType;
            obj.m_enumStyle               = source.m_enumStyle;
            obj.m_bitmapSmoothingFilter   = source.m_bitmapSmoothingFilter;
            return obj;
            }

        /// <summary>
        /// Sets the bitmap fill.
        /// </summary>
        /// <param name="bitmapFill"></param>
        private void SetBitmapFill( BitmapFill bitmapFill ) 
            {
            // The outgoing bitmap fill is disposed unless it is the same instance as the one
            // passed in.
            if ( null != m_bitmapFill && m_bitmapFill != bitmapFill )
                m_bitmapFill.Dispose();
            m_bitmapFill = bitmapFill;
            // A null argument is replaced by a new default bitmap fill, so the Bitmap property
            // never stays null.
            if ( null != m_bitmapFill )
                m_bitmapFill.TDC( this );
            else
                CreateBitmapFill();
            }

        /// <summary>
        /// Binds this fill and its bitmap fill to the given node.
        /// </summary>
        /// <param name="node">The node</param>
        internal override Boolean TDC( global::A.A node )
            {
            //base
            Boolean bReturn = base.TDC(node);

            //bitmap
            if ( null == m_bitmapFill )
                m_bitmapFill = new BitmapFill(this);
            else
                bReturn |= m_bitmapFill.TDC( this );

            // The result is true if either the base or the bitmap fill reported a change.
            return bReturn;
            }

        /// <summary>
        /// This method gets called upon deserializing the Fill.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized()]
        protected void OnDeserialized( StreamingContext context )
            {
            // Re-binds the bitmap fill to this instance after deserialization.
            TDC( this );
            }

        /// <summary>
        /// Returns an empty string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
            {
            // An empty string is returned on purpose, so it shows as blank in property grids.
            return "";
            }

        #endregion //Construction, Disposition, Initialization

        #region Public interface

        #region Fill Style
        /// <summary>
        /// Fill style.
        /// </summary>
        [DefaultValue(RectFillStyle.ColorOnly)]
        [Description("Fill style.")]
        public RectFillStyle Style
            {
            get
                {
                return m_enumStyle;
                }
            set
                {
                m_enumStyle                = value;                
                // Every setter reports the change through SDC, so the chart can repaint.
                SDC(this, this, 0u, "");
                }
            }

        /// <summary>
        /// Fill color.
        /// </summary>
        [DefaultValue(typeof(System.Windows.Media.Color), "White")]
        [Description("Fill color.")]
        public System.Windows.Media.Color Color
            {
            get
                {
                return ConversionRoutines.A( m_color );
                }
            set
                {
                // Colours are stored as System.Drawing colours and converted at the property
                // boundary.
                m_color = ConversionRoutines.C( value );                
                SDC(this, this, 0u, "");
                }
            }

        /// <summary>
        /// Gradient color.
        /// </summary>
        [Description("Gradient color.")]
        public System.Windows.Media.Color GradientColor
            {
            get
                {
                return ConversionRoutines.A( m_colorGradient );
                }
            set
                {
                m_colorGradient = ConversionRoutines.C( value );
                SDC(this, this, 0u, "");
                }
            }
        /// <summary>
        /// Gradient direction in degrees, angle increases counterclockwise.
        /// </summary>
        [DefaultValue(270D)]
        [Description("Gradient direction in degrees, angle increases counterclockwise.")]
        public double GradientDirection
            {
            get
                {
                return m_dGradientDirection;
                }
            set
                {
                m_dGradientDirection        = value;                
                SDC(this, this, 0u, "");
                }
            }

        /// <summary>
        /// Gradient fill type.
        /// </summary>
        [DefaultValue(GradientFill.Linear)]
        [Description("Gradient fill type.")]
        public GradientFill GradientFill
            {
            get
                {
                return m_enumGradientFillType;
                }
            set
                {
                m_enumGradientFillType = value;                
                SDC(this, this, 0u, "");
                }
            }

        /// <summary>
        /// Bitmap fill options.
        /// </summary>
        [DefaultValue(null)]
        [Description("Bitmap fill options.")]
        public BitmapFill Bitmap
            {
            get
                {
                return m_bitmapFill;
                }
            set
                {
                // Setting null does not leave Bitmap null; a new default bitmap fill is created
                // instead.
                SetBitmapFill(value);                
                SDC(this, this, 0u, "");
                }
            }

        /// <summary>
        /// Bitmap smoothing filter.
        /// </summary>
        public BitmapSmoothing BitmapSmoothing
            {
            get
                {
                return (BitmapSmoothing)m_bitmapSmoothingFilter;
                }
            set
                {
                m_bitmapSmoothingFilter     = (TextureFilter)value;                
                SDC(this, this, 0u, "");
                }
            }
        #endregion //Fill Style

        #endregion //Public interface
        }
    }

using System;
using System.Drawing;
using Arction.Wpf.Charting.TypeConverters;
using WColors = System.Windows.Media.Colors;
using System.ComponentModel;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    ///   Options for 3D Orientation Arrows.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("3D Orientation Arrows options.")]
    public class OrientationArrowsOptions3D : ChartNode
    {
        #region class fields

        /// <summary>
        ///   Is Orientation Arrows visible or not.
        /// </summary>
        internal bool m_bArrowVisible = false;

        /// <summary>
        ///     Color of Orientation Arrow showing X axis.
        /// </summary>
        internal Color m_colorArrowX = Color.Red;

        /// <summary>
        ///     Color of Orientation Arrow showing Y axis.
        /// </summary>
        internal Color m_colorArrowY = Color.Green;

        /// <summary>
        ///     Color of Orientation Arrow showing Z axis.
        /// </summary>
        internal Color m_colorArrowZ = Color.Blue;

        /// <summary>
        ///   Orientation Arrow's length.
        /// </summary>
        internal double m_dArrowLength = 100;

        /// <summary>
        ///   Orientation Arrow's width.
        /// </summary>
        internal double m_dArrowWidth = 2;
        #endregion

        #region Constructor

        /// <summary>
        ///   Default constructor.
        /// </summary>
        public OrientationArrowsOptions3D()
        {
        }

        /// <summary>
        ///   Constructor
        /// </summary>
        /// <param name = "owner">Owner component of this class instance.</param>
        public OrientationArrowsOptions3D(IChartNode owner) : base(owner)
        {
        }

        #endregion

        #region protected/internal methods

        /// <summary>
        ///   Called when resources must be freed.
        /// </summary>
        /// <param name = "disposing">True if this method has been called manually.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>The arrows' draw data the renderer built (released when the view changes).</summary>
        [NonSerialized]
        internal object m_drawData;

        /// <summary>Releases the arrows' draw data so it is built again on the next draw.</summary>
        internal void FreeDrawData()
        {
            IDisposable disposable = m_drawData as IDisposable;
            if (disposable != null)
                disposable.Dispose();
            m_drawData = null;
        }

        /// <summary>The arrows' colours as the renderer takes them.</summary>
        internal Arction.RenderingDefinitions.ColorRD m_arrowXColor
        {
            get { return m_colorArrowX; }
        }

        internal Arction.RenderingDefinitions.ColorRD m_arrowYColor
        {
            get { return m_colorArrowY; }
        }

        internal Arction.RenderingDefinitions.ColorRD m_arrowZColor
        {
            get { return m_colorArrowZ; }
        }

        #region public methods

        /// <summary>
        ///   Current options in string format.
        /// </summary>
        /// <returns>Current options as string.</returns>
        public override string ToString()
        {
            return "";
        }

        #endregion

        #region properties

        /// <summary>
        ///  Color of X-axis Orientation Arrow.
        /// </summary>
        [Description("Color of X-axis Orientation Arrow.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Red")]
        public System.Windows.Media.Color ColorArrowX
        {
            get
            {
                // The colour is stored as a System.Drawing colour and converted back to the WPF
                // colour type on every read.
                return ConversionRoutines.A(m_colorArrowX);
            }
            set
            {
                // The WPF colour is converted to System.Drawing form before storing, so the
                // backing field always keeps that type.
                m_colorArrowX = ConversionRoutines.C(value);
                // Every setter in this class reports the change through SDC with operation 0 and
                // an empty hint.
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        ///  Color of Y-axis Orientation Arrow.
        /// </summary>
        [Description("Color of Y-axis Orientation Arrow.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Green")]
        public System.Windows.Media.Color ColorArrowY
        {
            get
            {
                return ConversionRoutines.A(m_colorArrowY);
            }
            set
            {
                m_colorArrowY = ConversionRoutines.C(value);
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        ///  Color of Z-axis Orientation Arrow.
        /// </summary>
        [Description("Color of Z-axis Orientation Arrow.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Blue")]
        public System.Windows.Media.Color ColorArrowZ
        {
            get
            {
                return ConversionRoutines.A(m_colorArrowZ);
            }
            set
            {
                m_colorArrowZ = ConversionRoutines.C(value);
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        ///   Orientation Arrow's length.
        /// </summary>
        [Description("Orientation Arrow's length [px].")]
        [DefaultValue(typeof(double), "100")]
        public double ArrowLength
        {
            get
            {
                return m_dArrowLength;
            }
            set
            {
                // Negative lengths are clamped to zero rather than rejected, so -5 is stored as 0.
                if (value < 0)
                    value = 0;
                m_dArrowLength = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        ///   Orientation Arrow's width.
        /// </summary>
        [DefaultValue(typeof(double), "2")]
        [Description("Orientation Arrow's width [px].")]
        public double ArrowWidth
        {
            get
            {
                return m_dArrowWidth;
            }
            set
            {
                // Negative widths are clamped to zero in the same way as ArrowLength.
                if (value < 0)
                    value = 0;
                m_dArrowWidth = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        ///  Is Orientation Arrows visible or not.
        /// </summary>
        [Description("Is Orientation Arrows visible or not.")]
        [DefaultValue(false)]
        public bool Visible
        {
            get
            {
                return m_bArrowVisible;
            }
            set
            {
                m_bArrowVisible = value;
                SDC(this, this, 0, "");
            }
        }

        #endregion
    }
}

/*
 * Holds the display settings of the 3D orientation arrows: whether they are visible, one color per
 * axis, and their length and width in pixels. Each setter stores the value and then calls
 * NotifyChanged with this node as both sender and source, so the change travels up the chart node
 * tree. The color setters pass type 64, while length, width and visibility pass type 0. Length and
 * width never go below zero. ToString returns an empty string.
 */
using System.ComponentModel;
using System.Drawing;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Options class for 3D orientation arrows. 
    /// </summary>
    [Description("3D Orientation Arrows options.")]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [System.Serializable]
    public class OrientationArrowsOptions3D : ChartNode
    {
        #region Internal-Variables
        /// <summary>
        /// Left at the bool default, so the arrows are hidden until Visible is set, which agrees
        /// with DefaultValue(false).
        /// </summary>
        internal bool m_bArrowVisible;
        /// <summary>
        /// The initializers here match the DefaultValue attributes on the properties, so the
        /// designer sees a fresh object as unchanged.
        /// </summary>
        internal Color m_colorArrowX = Color.Red;
        internal Color m_colorArrowY = Color.Green;
        internal Color m_colorArrowZ = Color.Blue;
        internal double m_dArrowLength = 100;
        internal double m_dArrowWidth = 2;
        #endregion

        #region Constructors
        public OrientationArrowsOptions3D()
        {}

        /// <summary>
        /// The owner is handed to ChartNode, which is where NotifyChanged sends its reports.
        /// </summary>
        public OrientationArrowsOptions3D(IChartNode owner) : base(owner)
        {}
        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region ____Public-Properties___
        /// <summary>
        /// X-Axis 3D Orientation arrow color.
        /// </summary>
        [Description("Color of X-axis Orientation Arrow.")]
        [DefaultValue(typeof(Color), "Red")]
        public Color ColorArrowX
        {
            get
            {
                return m_colorArrowX;
            }
            set
            {
                m_colorArrowX = value;
                // Colors are stored unchecked, and the report uses type 64 rather than the 0 that
                // the size and visibility setters use.
                NotifyChanged(this, this, 64, "");
            }
        }

        /// <summary>
        /// Y-Axis 3D Orientation arrow color.
        /// </summary>
        [Description("Color of Y-axis Orientation Arrow.")]
        [DefaultValue(typeof(Color), "Green")]
        public Color ColorArrowY
        {
            get
            {
                return m_colorArrowY;
            }
            set
            {
                m_colorArrowY = value;
                // Same pattern as ColorArrowX: store, then report with type 64.
                NotifyChanged(this, this, 64, "");
            }
        }

        /// <summary>
        /// Z-Axis 3D Orientation arrow color.
        /// </summary>
        [Description("Color of Z-axis Orientation Arrow.")]
        [DefaultValue(typeof(Color), "Blue")]
        public Color ColorArrowZ
        {
            get
            {
                return m_colorArrowZ;
            }
            set
            {
                m_colorArrowZ = value;
                // Same pattern as ColorArrowX: store, then report with type 64.
                NotifyChanged(this, this, 64, "");
            }
        }
        
        /// <summary>
        /// arrow length, (pixels).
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
                // Negative lengths are clamped, so -5 is stored as 0.
                if (value < 0)
                    value = 0;
                m_dArrowLength = value;
                // Size changes are reported with type 0, unlike the color setters.
                NotifyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// arrow width, (pixels).
        /// </summary>
        [Description("Orientation Arrow's width [px].")]
        [DefaultValue(typeof(double), "2")]
        public double ArrowWidth
        {
            get
            {
                return m_dArrowWidth;
            }
            set
            {
                // Same clamp as ArrowLength: -3 is stored as 0.
                if (value < 0)
                    value = 0;
                m_dArrowWidth = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the 3D orientation arrows.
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
                // Showing or hiding the arrows is reported with type 0.
                NotifyChanged(this, this, 0, "");
            }
        }
        #endregion

        #region ____ToString-method___

        public override string ToString()
        {
            return "";
        }
        #endregion
    }
}

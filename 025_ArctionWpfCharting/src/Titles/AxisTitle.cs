using System;
using System.Xml.Serialization;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.Titles
{
    /// <summary>
    /// Axis title. Used for AxisX and AxisY.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Axis title. Shows title text for axis.")]
    public partial class AxisTitle : BorderedFilledTitle
    {
        #region Fields (3) 

        // Public Fields (2) 

        internal double m_dAlignToValue = 0;
        /// <summary>
        /// The base default is 10. AxisXTitle and AxisYTitle override it in their own Construct.
        /// </summary>
        internal int m_iDistanceFromAxis = 10;

        // Internal Fields (1) 

        [NonSerialized]
        internal int m_iDistanceFromAxis_LastAligned = 10;

        // Measured extent of the title across the axis (-1 until measured) and the gap to the scale labels;
        // the Y axis calls the extent EC.
        internal float m_fHeightInPixels = -1;
        internal float m_fScaleLabelGap;

        internal float EC
        {
            get { return m_fHeightInPixels; }
            set { m_fHeightInPixels = value; }
        }
        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Default constructor
        /// </summary>
        public AxisTitle()
        {
            this.Construct();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">Owning object</param>
        public AxisTitle(IChartNode owner) : base(owner)
        {
            // This private Construct only sets the color; the base Construct is a separate virtual
            // method.
            this.Construct();
        }

        #endregion Constructors 

        #region Methods (1) 

        // Private Methods (1) 

        /// <summary>
        /// Initialize.
        /// </summary>
        private void Construct()
        {
            // This overwrites the base default color. Subclasses set it again in their own
            // Construct.
            this.m_color = DefaultColors.BlueDk;
        }

        /// <summary>
        /// Conversion of class to string representation
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion Methods 

        #region Properties (2) 

        /// <summary>
        /// Sets/gets value where this axis should be aligned.
        /// </summary>
    [DefaultValue(0)]
    [Description("Alignment value.")]
        public double AlignToValue
        {
            get
            {
                return this.m_dAlignToValue;
            }
            set
            {
                this.m_dAlignToValue = value;
                this.SetChanged(this, this);
            }
        }
        /// <summary>
        /// Sets/gets distance of axis title from axis line.
        /// </summary>
    [DefaultValue(10)]
    [Description("Title distance from axis line. Value is ignored, if AxisTitleAutoPlacement is enabled.")]
        public int DistanceToAxis
        {
            get
            {
                return this.m_iDistanceFromAxis;
            }
            set
            {
                this.m_iDistanceFromAxis = value;
                this.SetChanged(this, this);
            }
        }
        #endregion Properties 
    }
}

using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// XY boundaries. X min...X max and Y min... Y max.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("XY boundaries. X min...X max and Y min... Y max.")]
    public class BoundsDoubleXY : ChartNode
    {
        /// <summary>
        /// All four bounds start at 0, matching their DefaultValue attributes.
        /// </summary>
        internal double m_dXMin;
        internal double m_dXMax;
        internal double m_dYMin;
        internal double m_dYMax;

        #region Constructor & finalizers --------------------------------------------------------------------------------------
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public BoundsDoubleXY()
            : base()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="xMin"></param>
        /// <param name="xMax"></param>
        /// <param name="yMin"></param>
        /// <param name="yMax"></param>
        public BoundsDoubleXY(IChartNode owner, double xMin, double xMax, double yMin, double yMax)
            : base(owner)
        {
            // The constructors store values without raising ChildPropertyChanged. The argument
            // order is xMin, xMax, yMin, yMax, the same as SetValues.
            m_dXMin = xMin;
            m_dXMax = xMax;
            m_dYMin = yMin;
            m_dYMax = yMax;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xMin"></param>
        /// <param name="xMax"></param>
        /// <param name="yMin"></param>
        /// <param name="yMax"></param>
        public BoundsDoubleXY(double xMin, double xMax, double yMin, double yMax)
        {
            // This constructor sets no owner, unlike the one taking IChartNode.
            m_dXMin = xMin;
            m_dXMax = xMax;
            m_dYMin = yMin;
            m_dYMax = yMax;
        }
        #endregion

        /// <summary>
        /// Sets the minimum and maximum values for both X and Y.
        /// </summary>
        /// <param name="xMin"></param>
        /// <param name="xMax"></param>
        /// <param name="yMin"></param>
        /// <param name="yMax"></param>
        public void SetValues(double xMin, double xMax, double yMin, double yMax)
        {
            // All four fields are set before one notification, so listeners never see partly
            // updated bounds. Four separate property sets would notify four times with
            // intermediate states. No check that min is below max.
            m_dXMin = xMin;
            m_dXMax = xMax;
            m_dYMin = yMin;
            m_dYMax = yMax;
            ChildPropertyChanged(this, this, 0, "");
        }

        #region Serialization -------------------------------------------------------------------------------------------------

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            this.SetSubNodeOwners(this);
        }

        #endregion
        /// <summary>
        /// Converts this object to a concise readable style string representation of the object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
        }

        #region Properties ----------------------------------------------------------------------------------------------------

        /// <summary>
        /// X minimum value
        /// </summary>
        [DefaultValue(0.0)]
        [Description("X minimum value")]
        public double XMin
        {
            set
            {
                // Each setter notifies on its own. Setting XMin above XMax is accepted as given.
                m_dXMin = value;
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_dXMin;
            }
        }

        /// <summary>
        /// X maximum value
        /// </summary>
        [DefaultValue(0.0)]
        [Description("X maximum value")]
        public double XMax
        {
            set
            {
                m_dXMax = value;
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_dXMax;
            }
        }

        /// <summary>
        /// Y minimum value
        /// </summary>
        [DefaultValue(0.0)]
        [Description("Y minimum value")]
        public double YMin
        {
            set
            {
                m_dYMin = value;
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_dYMin;
            }
        }

        /// <summary>
        /// Y maximum value
        /// </summary>
        [DefaultValue(0.0)]
        [Description("Y maximum value")]
        public double YMax
        {
            set
            {
                m_dYMax = value;
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_dYMax;
            }
        }
        #endregion
    }
}

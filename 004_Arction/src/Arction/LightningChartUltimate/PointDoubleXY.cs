/*
 * An X/Y pair of doubles that sits in the chart node tree as a ChartNode. Constructors set the
 * coordinates without notifying anyone, while SetValues and the X and Y setters store the new
 * value and then call ChildPropertyChanged. OnDeserialized calls SetSubNodeOwners with the point
 * itself once loading finishes.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// XY point
    /// </summary>
    [Description("XY point")]
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class PointDoubleXY : ChartNode
    {
        internal double m_dX;
        internal double m_dY;

        /// <summary>
        /// The owner form passes owner to the ChartNode base, while the other two forms use the
        /// base parameterless constructor.
        /// </summary>
        public PointDoubleXY(IChartNode owner, double x, double y) : base(owner)
        {
            m_dX = x;
            m_dY = y;
        }

        public PointDoubleXY(double x, double y)
        {
            m_dX = x;
            m_dY = y;
        }

        /// <summary>
        /// Both coordinates start at 0, matching the DefaultValue attributes on X and Y.
        /// </summary>
        public PointDoubleXY()
        {
            m_dX = 0;
            m_dY = 0;
        }

        /// <summary>
        /// Sets all values at once.
        /// </summary>
        public void SetValues(double x, double y)
        {
            // Updates both coordinates before the single ChildPropertyChanged call, so the
            // notification from this method never reflects a half-updated point.
            m_dX = x;
            m_dY = y;
            ChildPropertyChanged(this, this, 0, "");
        }


        #region Serialization

        /// <summary>
        /// Called after deserialization.
        /// Sets appropriate owner references.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
        }
        #endregion // Serialization

        public override string ToString()
        {
            return "";
        }

        #region Public properties

        /// <summary>
        /// X value
        /// </summary>
        [Description("X value")]
        [DefaultValue(typeof(double), "0")]
        public double X
        {
            get
            {
                return m_dX;
            }
            set
            {
                m_dX = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Y value
        /// </summary>
        [Description("Y value")]
        [DefaultValue(typeof(double), "0")]
        public double Y
        {
            get 
            {
                return m_dY;
            }
            set
            {
                m_dY = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        #endregion

    }
}

/*
 * Holds a 2D width and height in doubles as a chart node. Negative input is clamped to zero
 * everywhere, so both sides stay at zero or above. Width, Height and SetValues report each change
 * through ChildPropertyChanged, while the constructors set the fields without reporting. After
 * deserialization the owner links are set again.
 */
using System;
using global::System.Drawing;
using Arction.WinForms.Charting.TypeConverters;
using System.ComponentModel;
using global::System.Drawing.Drawing2D;
using global::System.Drawing.Imaging;
using System.Runtime.Serialization;
using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// 2D size
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("2D size")]
    public class SizeDoubleXY : ChartNode
    {
        internal double m_dWidth;
        internal double m_dHeight;

        public SizeDoubleXY(IChartNode owner, double width, double height)
            : base(owner)
        {
            // A negative size becomes zero, so (-3, 5) is stored as (0, 5). NaN passes the check
            // unchanged, because any comparison with NaN is false.
            if (width < 0.0) width = 0.0;
            if (height < 0.0) height = 0.0;
            m_dWidth = width;
            m_dHeight = height;
        }

        public SizeDoubleXY(double width, double height)
        {
            if (width < 0.0) width = 0.0;
            if (height < 0.0) height = 0.0;
            m_dWidth = width;
            m_dHeight = height;
        }

        /// <summary>
        /// Starts at 0 by 0, which matches the DefaultValue attributes of Width and Height.
        /// </summary>
        public SizeDoubleXY()
        {
            m_dWidth = 0.0;
            m_dHeight = 0.0;
        }

        /// <summary>
        /// Clamps and stores both sides and then sends a single change notification. Setting Width
        /// and Height separately would send two.
        /// </summary>
        public void SetValues(double width, double height)
        {
            if (width < 0.0) width = 0.0;
            m_dWidth = width;

            if (height < 0.0) height = 0.0;
            m_dHeight = height;

            ChildPropertyChanged(this, this);
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Width
        /// </summary>
        /// <remarks>Must be positive value or zero.</remarks>
        [DefaultValue(typeof(double), "0")]
        [Description("Width")]
        public double Width
        {
            get
            {
                return m_dWidth;
            }
            set
            {
                // The same clamp as in the constructors is applied, so -2 is stored and reported
                // as 0.
                if (value < 0.0) value = 0.0;
                m_dWidth = value;
                ChildPropertyChanged(this, this);
            }
        }

        /// <summary>
        /// Height
        /// </summary>
        /// <remarks>Must be positive value or zero.</remarks>
        [DefaultValue(typeof(double), "0")]
        [Description("Height")]
        public double Height
        {
            get
            {
                return m_dHeight;
            }
            set
            {
                if (value < 0.0) value = 0.0;
                m_dHeight = value;
                ChildPropertyChanged(this, this);
            }
        }
    }
}

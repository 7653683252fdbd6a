/*
 * Adds a tick mark width to the tick style for round views; width changes notify with flags 1024u
 * instead of the base's 0.
 */
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Axis tick style class for round views.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Axis tick style class for round views.")]
    public class AxisTickStyleRound : AxisTickStyle
    {
        private const int DefaultTickMarkWidth = 2;
        int m_iTickMarkWidth = DefaultTickMarkWidth;

        /// <summary>
        /// Tick mark width.
        /// </summary>            
        [Description("Tick mark width.")]
        [System.ComponentModel.DefaultValue(2)]
        public int TickMarkWidth
        {
            get
            {
                return m_iTickMarkWidth;
            }
            set
            {
                // The equality test runs before clamping, so setting 0 while the width is 1 still
                // notifies; values below 1 are raised to 1, so -4 becomes 1.
                if (value == m_iTickMarkWidth)
                {
                    return;
                }
                if (value < 1)
                {
                    value = 1;
                }
                m_iTickMarkWidth = value;
                WEC(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Both constructors rely on the base constructors, which run Construct.
        /// </summary>
        public AxisTickStyleRound()
            :
            base()
        {
        }

        public AxisTickStyleRound(IChartNode owner)
            :
            base(owner)
        {
        }
    }
}

/*
 * Extends the axis tick style for round views with a tick mark width that is kept at 1 or more and
 * defaults to 2.
 */
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting.Axes
{
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Axis tick style class for round views.")]
    public class AxisTickStyleRound : AxisTickStyle
    {
        #region Fields

        private const int TICK_MARK_WIDTH_DEFAULT = 2;

        private int m_iTickMarkWidth = TICK_MARK_WIDTH_DEFAULT;

        #endregion

        #region Constructor

        public AxisTickStyleRound()
            : base()
        {
        }

        public AxisTickStyleRound(IChartNode owner)
            : base(owner)
        {
        }        

        #endregion

        #region Properties

        [Description("Tick mark width.")]
        [DefaultValue(TICK_MARK_WIDTH_DEFAULT)]        
        public int TickMarkWidth
        {
            get
            {
                return m_iTickMarkWidth;
            }
            set
            {
                // The equality check comes before clamping, so an unchanged value raises no
                // notification, but setting 0 while the width is already 1 still clamps to 1 and
                // notifies.
                if (value == m_iTickMarkWidth)
                {
                    return;
                }

                // Widths below 1 become 1, so -5 gives 1.
                if (value < 1)
                {
                    value = 1;
                }

                m_iTickMarkWidth = value;

                // Passes flag 1024u, not the 0u that the base class setters pass.
                NotifyPropertyChanged(this, this, 1024u, "");
            }
        }        

        #endregion
    }
}

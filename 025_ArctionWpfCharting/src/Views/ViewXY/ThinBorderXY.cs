/*
 * A thin border for the XY graph area that adds one setting: whether it is drawn behind the
 * series. The constructor that takes an owner passes true to the ThinBorder base, and the setting
 * can be changed with or without an SDC notification.
 */
using A;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// Border rendered around graph area.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Border rendered around graph area.")]
    public class ThinBorderXY : ThinBorder
    {
        internal bool m_RenderBehindSeries = false;

        /* Constructors */

        /// <summary>
        /// Constructor.
        /// </summary>
        public ThinBorderXY()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Owner">Owner.</param>
        public ThinBorderXY(IChartNode Owner)
            : base(Owner, true)
        {
        }

        /* Implementation */
        internal override bool WGC()
        {
            // Override that returns the behind-series setting.
            return m_RenderBehindSeries;
        }
        /// <summary>
        /// SKE and SetRenderBehindSerie set the flag without calling SDC; only the
        /// RenderBehindSeries setter reports the change.
        /// </summary>
        internal void SKE(bool value)
        {
            m_RenderBehindSeries = value;
        }

        internal void SetRenderBehindSerie(bool value)
        {
            SKE(value);
        }

        /* Properties */

        public bool RenderBehindSeries
        {
            get
            {
                return m_RenderBehindSeries;
            }
            set
            {
                // Stores the value and reports it through SDC with flag 0, even when it is
                // unchanged.
                m_RenderBehindSeries = value;
                SDC(this, this, 0, "");
            }
        }
    }
}

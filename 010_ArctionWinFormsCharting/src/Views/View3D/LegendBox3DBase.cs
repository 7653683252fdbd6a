/*
 * Adds a Position property to LegendBoxBase for 3D legend boxes. The constructors, Dispose and
 * SetPropertyMainLegendBoxPosition only pass through to the base class.
 */
using System;
using System.ComponentModel;

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// LegendBox shows the series names and draw styles in a box.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("LegendBox shows the series names and draw styles in a box.")]
    public class LegendBox3DBase : LegendBoxBase
    {
        /// <summary>
        /// LegendBox position.
        /// </summary>
        [DefaultValue(LegendBoxPosition.BottomRight)]
        [Description("Position of the legend box in relation to rest of the chart.")]
        public LegendBoxPosition Position
        {
            get
            {
                return m_position;
            }
            set
            {
                // Whenever the current position is Manual, m_bPositionSet is cleared before the
                // new value is stored, even if the new value is Manual again. The change is then
                // reported with 16u.
                if (m_position == LegendBoxPosition.Manual)
                {
                    m_bPositionSet = false;
                }
                this.m_position = value;
                FireOnPropertyModified(this, this, 16u, "");
            }
        }

        public LegendBox3DBase()
        {
            Init();
        }

        public LegendBox3DBase(IChartNode owner)
            : base(owner)
        {
            Init();
        }

        private void Init()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds nothing to the base behaviour and forwards the caller's position unchanged.
        /// </summary>
        internal override void SetPropertyMainLegendBoxPosition(LegendBoxPosition callerLegendBoxPosition)
        {
            base.SetPropertyMainLegendBoxPosition(callerLegendBoxPosition);
        }
    }
}

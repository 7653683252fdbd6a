// Written from its callers (the scroll bars and the chart's scroll bar drawing and theme): the look of a scroll
// bar's thumb.
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Scroll bar thumb options.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Scroll bar thumb options.")]
    public class ScrollThumbOptions : ChartNode
    {
        internal ScrollButtonStyle m_style = ScrollButtonStyle.Rectangle;
        /// <summary>Thumb thickness (pixels), or sized by the bar.</summary>
        internal int m_iHeight = 20;
        internal bool m_bAutoSize = true;
        /// <summary>Thumb face.</summary>
        internal PointShapeStyle m_buttonShape;

        public ScrollThumbOptions()
            : this(null)
        {
        }

        public ScrollThumbOptions(IChartNode owner)
            : base(owner)
        {
            m_buttonShape = new PointShapeStyle(this);
            m_buttonShape.m_enumShape = Arction.RenderingDefinitions.Shape.Rectangle;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_buttonShape != null)
                m_buttonShape.Dispose();
            base.Dispose(disposing);
        }
    }
}

// Written from its callers (the scroll bars and the chart's scroll bar drawing and theme): the look of a scroll
// bar's two buttons and their symbols.
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Scroll bar button options.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Scroll bar button options.")]
    public class ScrollButtonOptions : ChartNode
    {
        internal ScrollButtonStyle m_style = ScrollButtonStyle.Rectangle;
        /// <summary>Button size (pixels), or sized by the bar.</summary>
        internal int m_iWidth = 20;
        internal int m_iHeight = 20;
        internal bool m_bAutoSize = true;
        /// <summary>Button face and the symbol drawn on it.</summary>
        internal PointShapeStyle m_buttonShape;
        internal PointShapeStyle m_symbol;

        public ScrollButtonOptions()
            : this(null)
        {
        }

        public ScrollButtonOptions(IChartNode owner)
            : base(owner)
        {
            m_buttonShape = new PointShapeStyle(this);
            m_buttonShape.m_enumShape = Arction.RenderingDefinitions.Shape.Rectangle;
            m_symbol = new PointShapeStyle(this);
            m_symbol.m_enumShape = Arction.RenderingDefinitions.Shape.Triangle;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_buttonShape != null) m_buttonShape.Dispose();
                if (m_symbol != null) m_symbol.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

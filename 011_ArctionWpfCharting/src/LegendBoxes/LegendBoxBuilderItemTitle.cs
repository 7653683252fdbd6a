// Written from its callers (the XY frame hands a series title to the automatic label placement as a legend item): the
// title's text item, the place found for it and the placement slot it was given.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.LegendBoxes
{
    internal class LegendBoxBuilderItemTitle
    {
        /// <summary>The title's text with its font, colour, angle and owners.</summary>
        internal BatchTextDrawItem m_biTextAndStyle;

        /// <summary>Place found for the title (NaN: to be placed again).</summary>
        internal PointDouble2D m_ptf = new PointDouble2D(double.NaN, double.NaN);

        /// <summary>The placement slot the title was given (none: to be placed again).</summary>
        internal object m_titleAszt;

        internal LegendBoxBuilderItemTitle(BatchTextDrawItem textAndStyle)
        {
            m_biTextAndStyle = textAndStyle;
        }
    }
}

// Written from its callers (011's pie legend drawing): the text style of a title under the mouse, its colour being the
// box's highlight colour for series titles.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.ViewPie3D
{
    public partial class LegendBoxPie3D
    {
        internal MouseHighlightTextStyle m_mouseHighlightTextStyle
        {
            get { return new MouseHighlightTextStyle(this); }
        }

        internal sealed class MouseHighlightTextStyle
        {
            readonly LegendBoxBase m_legendBox;

            internal MouseHighlightTextStyle(LegendBoxBase legendBox)
            {
                m_legendBox = legendBox;
            }

            internal ColorRD m_fill
            {
                get { return m_legendBox.m_colorHighlightSeriesTitle; }
            }
        }
    }
}

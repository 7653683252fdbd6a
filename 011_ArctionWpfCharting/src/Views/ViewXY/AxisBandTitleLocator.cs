// Written from its callers (the main control's axis band titles): a band's title text handed to the label locator to be
// placed like a series title.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    internal class AxisBandTitleLocator : TitleToIntervalUnion
    {
        internal AxisBandTitleLocator(BatchTextDrawItem title) : base(title)
        {
        }
    }
}

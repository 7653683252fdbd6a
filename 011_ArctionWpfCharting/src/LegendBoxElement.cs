// Written from its callers (025's legend box colour band drawing): the labels already placed next to a band, kept to
// leave out labels that would overlap them.
using System.Drawing;

namespace Arction.Wpf.Charting
{
    internal static class LegendBoxElement
    {
        internal class LegendLabelRect : A.ZG
        {
            internal LegendLabelRect(string text, RectangleF bounds, bool isCategory)
                : base(text, bounds, isCategory)
            {
                m_rectFRect = bounds;
            }

            /// <summary>The label's rectangle as the engine's text item measures it (written by reference).</summary>
            internal Arction.RenderingDefinitions.RectangleRD m_rectFRect;
        }
    }
}

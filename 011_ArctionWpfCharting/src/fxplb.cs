global using BoundedTextData = Arction.Wpf.Charting.fxplb;
global using ConfigItem = Arction.Wpf.Charting.fxplb;
global using ContentEntry = Arction.Wpf.Charting.fxplb;

// Written from its callers (the chart's legend box drawing): one text of a legend box and the rectangle it was measured
// to. The chart code also names it BoundedTextData, ConfigItem (011's pie legend) and ContentEntry (025's polar
// legend, with the text as m_str and the category flag as m_bTitleOnly).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class fxplb
    {
        internal fxplb(string text, RectangleRD bounds, bool isCategory = false)
        {
            pfvfz = text;
            pfvga = bounds;
            pfvgb = isCategory;
        }

        internal string pfvfz;

        /// <summary>The measured rectangle (the text item writes it when it is created).</summary>
        internal RectangleRD pfvga;

        /// <summary>True for a category title (not a series entry).</summary>
        internal bool pfvgb;

        internal string m_str
        {
            get { return pfvfz; }
        }

        internal bool m_bTitleOnly
        {
            get { return pfvgb; }
        }
    }
}

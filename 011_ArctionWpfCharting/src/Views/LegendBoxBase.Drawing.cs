// Written from its callers (the chart's drawing and layout in 011 and 025): what the drawing keeps on the legend box
// between frames (draw data, rectangles, counts, fonts, flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views
{
    public partial class LegendBoxBase
    {
        // The drawing's colours and icon width under 011's and 025's names: series titles, highlighted series title,
        // check box, check mark, units; the icon width the layout reserves.
        internal ColorRD cjknk { get { return m_colorSeriesTitle; } }
        internal ColorRD cjknh { get { return m_colorHighlightSeriesTitle; } }
        internal int NTB { get { return m_iIconWidth; } }
        internal int m_iWidth;
        internal SharedFont cjkoh { get { return SharedFontOf(m_fontValueText); } }
        internal bool vigko;
        internal bool vigkn;
        internal int vigkk;
        internal int vigkj;
        internal bool XTB;
        internal bool WTB;
        internal int TTB;
        internal int STB;
        internal int cjkno;
        internal ColorRD cjknl { get { return m_colorUnits; } }
        internal SharedFont cjkoi { get { return SharedFontOf(m_fontUnitsText); } }
        internal ColorRD cjkni { get { return m_colorCheckBox; } }
        internal ColorRD cjknj { get { return m_colorCheckMark; } }
        internal int LTB;
        internal bool vigif;
        internal int vigkl;
        internal int vigkm;
        internal int vigke;
        internal int UTB;
        internal int VTB;
        internal RectangleRD cjknn;
        internal SharedFont vigkw;
        internal bool m_bAllowMouseResize;
        internal ColorRD cjklw;
        internal SharedFont cjkog;
        internal SharedFont vigkx;
        internal object m_backStyleCheckBox;
    }
}

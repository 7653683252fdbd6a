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
        internal ColorRD cjknk;
        internal ColorRD cjknh;
        internal int NTB;
        internal int m_iWidth;
        internal SharedFont cjkoh;
        internal bool vigko;
        internal bool vigkn;
        internal int vigkk;
        internal int vigkj;
        internal bool XTB;
        internal bool WTB;
        internal int TTB;
        internal int STB;
        internal int cjkno;
        internal ColorRD cjknl;
        internal SharedFont cjkoi;
        internal ColorRD cjkni;
        internal ColorRD cjknj;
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

        /// <summary>Height of the box as laid out (pixels; with m_iWidth).</summary>
        internal int m_iHeight;

        /// <summary>Colour of the category titles.</summary>
        internal System.Drawing.Color m_colorCategory = DefaultColors.GB;

        /// <summary>Theme colours (WPF) of the border, category titles, series titles, check box, check mark, values and units.</summary>
        internal System.Windows.Media.Color m_colorBorderUI;
        internal System.Windows.Media.Color m_colorCategoryUI;
        internal System.Windows.Media.Color m_colorSeriesTitleUI;
        internal System.Windows.Media.Color m_colorCheckBoxUI;
        internal System.Windows.Media.Color m_colorCheckMarkUI;
        internal System.Windows.Media.Color m_colorSeriesValueUI;
        internal System.Windows.Media.Color m_colorUnitsUI;
    }
}

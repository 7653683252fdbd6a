// Written from its callers: a polar axis title's measured bounds under the names of the chart's drawings (025: XDB,
// 011: titleBoundsAxisTitleOlyLocal and cjkzq), its text style, its theme colour and its change notice.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
    public partial class PolarAxisTitle
    {
        /// <summary>Text bounds as 025's drawing measures them (empty: to be measured).</summary>
        internal System.Drawing.Rectangle XDB = System.Drawing.Rectangle.Empty;

        /// <summary>Text bounds as 011's drawing measures them (empty: to be measured).</summary>
        internal RectangleRD titleBoundsAxisTitleOlyLocal = RectangleRD.Empty;

        internal RectangleRD cjkzq
        {
            get { return titleBoundsAxisTitleOlyLocal; }
            set { titleBoundsAxisTitleOlyLocal = value; }
        }

        /// <summary>The title's text style: its colour and its font as the engine's shared font (011's polar axis drawing).</summary>
        internal TitleTextStyle m_textStyle
        {
            get { return new TitleTextStyle(cjkkl, cjkkm); }
        }

        /// <summary>Theme colour as shown to the user; the theme code sets it together with m_color.</summary>
        internal System.Windows.Media.Color m_colorUI;

        /// <summary>The title changed: the bounds are measured again and the owner is told.</summary>
        internal void NotifyPropertyChanged(uint flags)
        {
            XDB = System.Drawing.Rectangle.Empty;
            titleBoundsAxisTitleOlyLocal = RectangleRD.Empty;
            SDC(this, this, flags, "");
        }
    }
}

// Written from its callers (the legend box layouts LegendBoxLayouting and 011's, the main control's legend drawing and
// theme code, under 011's and 025's names): what the layout keeps on a legend box (its last place and size, whether it
// was moved or sized by hand, its manual size and minimum size, the drag start and movement, the box's place in axis
// values), the drawing's colours and fonts, and the box's theme colours.
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting.Views
{
    public partial class LegendBoxBase
    {
        /// <summary>Smallest size (pixels) a box is laid out with.</summary>
        internal const int CUB = 10;
        internal const int DUB = 10;
        internal const int MinWidth = CUB;
        internal const int MinHeight = DUB;

        internal int m_iHeight;
        /// <summary>Where the box's corner lies in the graph: fractions of the graph's width and height (vighx,
        /// vigib), and whether it lies left of the graph (vighy), right of it (vighz), between its top and bottom
        /// (vigia).</summary>
        internal float vighx;
        internal float vigib;
        internal bool vighy;
        internal bool vighz;
        internal bool vigia;

        /// <summary>Moved by the mouse: placed where it was dropped (025's LB, 011's vigif and cjklq).</summary>
        internal bool LB
        {
            get { return HB; }
            set { HB = value; }
        }

        internal bool cjklq
        {
            get { return HB; }
            set { HB = value; }
        }

        /// <summary>Drag start corner (011's vight, vighu) and movement since (vighv, vighw).</summary>
        internal int vight
        {
            get { return T; }
        }

        internal int vighu
        {
            get { return U; }
        }

        internal int vighv
        {
            get { return V; }
        }

        internal int vighw
        {
            get { return AB; }
        }

        /// <summary>The 025 layout's names of the corner's place in the graph.</summary>
        internal float EB
        {
            get { return vigib; }
            set { vigib = value; }
        }

        internal bool BB
        {
            get { return vighy; }
            set { vighy = value; }
        }

        internal bool CB
        {
            get { return vighz; }
            set { vighz = value; }
        }

        internal bool DB
        {
            get { return vigia; }
            set { vigia = value; }
        }

        /// <summary>Axes the box's place is kept in (025's MB, NB; 011's vigig, vigih) and that place (vigie).</summary>
        internal AxisX MB
        {
            get { return IB; }
        }

        internal AxisY NB
        {
            get { return JB; }
        }

        internal AxisX vigig
        {
            get { return IB; }
        }

        internal AxisY vigih
        {
            get { return JB; }
        }

        internal PointDouble2D vigie
        {
            get { return GB; }
            set { GB = value; }
        }

        /// <summary>The view the box is in.</summary>
        internal IChartNode viggx
        {
            get { return F; }
        }

        /// <summary>The mouse state of the box.</summary>
        internal ObjectMouseState vighm
        {
            get { return m_mouseState; }
        }

        /// <summary>Whether the mouse is over the box or acting on it (011's legend paint).</summary>
        internal MouseOverState cjkkx
        {
            get { return m_mouseState == ObjectMouseState.Idle ? MouseOverState.None : MouseOverState.MouseOver; }
        }

        /// <summary>A box sized by hand keeps the size it had (025's WXD, 011's tahho).</summary>
        internal void WXD()
        {
            m_iWidth = m_borderRect.Width;
            m_iHeight = m_borderRect.Height;
            WTB = true;
            XTB = true;
        }

        internal void tahho()
        {
            WXD();
        }

        /// <summary>The box's size changed: its scroll bars start again from the top left (025's ZXD, 011's tahhu).</summary>
        internal void ZXD()
        {
            if (m_horizontalScrollBar != null)
                m_horizontalScrollBar.m_ulValue = 0;
            if (m_verticalScrollBar != null)
                m_verticalScrollBar.m_ulValue = 0;
        }

        internal void tahhu()
        {
            ZXD();
        }

        /// <summary>Whether the box shows a scroll bar.</summary>
        internal bool tahim()
        {
            return !m_bAutoSize && m_scrollBarVisibility != LegendBoxScrollBarVisibility.None;
        }

        /// <summary>Keeps the drawn rectangle of the box.</summary>
        internal void noomh(int x, int y, int width, int height)
        {
            SetRenderedRect(x, y, width, height);
        }

        /// <summary>The scroll bars of a box not sized to its content (dmwkw draws them after the box).</summary>
        internal void noomk(IRenderingEngine renderer)
        {
            // Nothing to draw: no box leaves m_bAutoSize (only a mouse resize, kept off) and no scroll bar is made.
        }

        internal void nooml(IRenderingEngine renderer)
        {
            // As noomk: the vertical bar of a fixed-size box, which no box becomes.
        }

        /// <summary>A fill colour of a highlighted box: half way to the highlight colour.</summary>
        internal static ColorRD noomm(ColorRD color)
        {
            return color.CalculateGradient(DefaultColors.HighlightColor.ToColorRD(), 50);
        }

        // The drawing's colours (011's names): border, series titles, highlighted title, check box, check mark,
        // values.
        internal ColorRD m_fillStyle
        {
            get { return m_colorSeriesTitle; }
        }

        internal ColorRD cjknm
        {
            get { return m_colorSeriesValue; }
        }

        /// <summary>Category title colour (the kinds with categories have their own).</summary>
        internal virtual ColorRD cjkpn
        {
            get { return m_colorSeriesTitle; }
        }

        /// <summary>Size (pixels) of a series icon as the drawing takes it.</summary>
        internal int cjknp
        {
            get { return m_iIconWidth; }
        }

        internal int cjknq
        {
            get { return m_iIconWidth; }
        }

        internal int OTB
        {
            get { return m_iIconWidth; }
        }

        /// <summary>The entry tree and drop-down parts of the box; a legend box shows its entries flat, so it has none
        /// and their mouse checks have nothing to do.</summary>
        internal object ItemTreeParentToggleButtonParent
        {
            get { return null; }
        }

        internal object ItemDropDownToggleButtonParent
        {
            get { return null; }
        }

        internal void CheckForExpandingAndCollapsingTheItemTreeParentInItemLegend(MouseEventType eventType)
        {
            // A legend box lists its entries flat: no entry tree to open or close.
        }

        internal void CheckForDropDownItemsInItemLegend()
        {
            // A legend box lists its entries flat: no drop-down entries.
        }

        // The drawing's fonts (011's names): series titles, values, units.
        internal SharedFont vigkv
        {
            get { return SharedFontOf(m_fontSeriesTitle); }
        }

        internal static SharedFont SharedFontOf(WpfFont font)
        {
            if (font == null)
                return null;
            if (font.m_fontWinforms == null)
                font.CalculateWinformsFont();
            return font.m_fontWinforms;
        }

        /// <summary>Change notice of the box (the round legend boxes' name).</summary>
        internal void NotifyChange(object sender, object item, uint flags, string propertyName)
        {
            SDC(sender, item, flags, propertyName);
        }

        // Theme colours as shown to the user; the theme code sets them with the drawing's colours.
        internal MediaColor m_colorBorderUI;
        internal MediaColor m_colorCategoryUI;
        internal MediaColor m_colorSeriesTitleUI;
        internal MediaColor m_colorSeriesValueUI;
        internal MediaColor m_colorUnitsUI;
        internal MediaColor m_colorCheckBoxUI;
        internal MediaColor m_colorCheckMarkUI;

        /// <summary>The box's corner as last placed (011's layout's name).</summary>
        internal System.Drawing.Point vigkc
        {
            get { return m_borderRect.Location; }
        }

        /// <summary>Makes the box's fonts ready for measuring before a layout pass (011's layout).</summary>
        internal void yxkbj(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
        {
            foreach (WpfFont font in new[] { m_fontSeriesTitle, m_fontValueText, m_fontUnitsText })
            {
                if (font != null && font.m_fontWinforms == null)
                    font.CalculateWinformsFont();
            }
        }
    }
}

// Written from its callers: the FenteTo legend's own placement and drag state (its Draw, DrawWinforms and drag
// handlers use them), and the names 012's tile layer gives its drawing calls.
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.Maps
{
    public partial class FenteToLegendBox
    {
        internal bool m_bVisible = true;

        /// <summary>The legend was dragged: it is placed by the drag (m_iAreaLocation + m_iShift) and not by its position setting.</summary>
        internal bool m_bMobile;

        internal int m_iAreaLocationX;
        internal int m_iAreaLocationY;
        internal int m_iShiftX;
        internal int m_iShiftY;

        /// <summary>Location as a share of the graph size, and as axis values (kept while the axes zoom).</summary>
        internal float m_fPivotX;
        internal float m_fPivotY;
        internal PointDouble2D m_pointValuePivot = new PointDouble2D(double.NaN, double.NaN);

        /// <summary>The location lay left of, right of, or inside the top margin of the graph.</summary>
        internal bool m_boolPivotOutsideMarginLeft;
        internal bool m_boolPivotOutsideMarginRight;
        internal bool m_boolPivotOutsideMarginUpper;

        /// <summary>Axes the axis-value location refers to; null takes the view's first axes.</summary>
        internal AxisX m_axisReference;
        internal AxisY m_axisyReference;

        /// <summary>The node the legend passes its change notices to.</summary>
        internal ChartNode m_parent
        {
            get { return owner as ChartNode; }
        }

        /// <summary>The mouse is over the legend (it is drawn highlighted).</summary>
        internal MouseOverObjectStatus m_eMouseStatus
        {
            get
            {
                return m_mouseState == ObjectMouseState.Idle ? MouseOverObjectStatus.None : MouseOverObjectStatus.MouseOver;
            }
        }

        /// <summary>Draws the legend (012's tile layer's names: SBD with the rendering engine, TBD with GDI+).</summary>
        internal void SBD()
        {
            Draw();
        }

        internal void TBD()
        {
            DrawWinforms();
        }

        /// <summary>The legend scale is made again for the layer type on the next drawing.</summary>
        internal void UBD()
        {
            DisposeBitmap();
        }
    }
}

// Written from its callers (the chart's polygon title drawing in 011 and 025, the automatic label placing, the
// title's own lock of its automatic position): the font the queued title is drawn with, its drawn rectangle under
// 025's name, whether it keeps its position, and the drag state its lock resets.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
    public partial class PolygonSeriesTitle
    {
        /// <summary>The font the queued title is drawn with (90 % of the title font; 011: engine font, 025: GDI font).</summary>
        internal SharedFont cjkzm;
        internal System.Drawing.Font ATB;

        /// <summary>The title's rectangle as last placed (011's second name of cjkzq; 025's name of the drawn rectangle).</summary>
        internal RectangleRD cjkzt;
        internal System.Drawing.RectangleF WDB;

        /// <summary>A locked title keeps its position: the automatic placing leaves it where it is (011's and 025's names).</summary>
        internal bool m_bUseDefinedPosition
        {
            get { return m_bLockAutoPosition; }
        }

        internal bool m_bOverride
        {
            get { return m_bLockAutoPosition; }
        }

        /// <summary>The title is shown in the series legend place instead of over the polygon.</summary>
        internal bool ShowInSeriesLegend;

        // The drag state the lock resets: the mouse down point and the data position compared on the next lock.
        internal int m_nMouseDownX;
        internal int m_nMouseDownY;
        internal PointDouble2D m_ptLockAutoPositionCompare = new PointDouble2D(double.NaN, double.NaN);
    }

    /// <summary>Written from its callers: the drag positioning settings of a title (the polygon title holds none).</summary>
    internal class ClientItemDragPositioningSettings
    {
    }
}

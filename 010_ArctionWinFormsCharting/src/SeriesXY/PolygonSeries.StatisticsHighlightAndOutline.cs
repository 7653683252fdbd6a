// Written for this build from its callers (the polygon series' own drawing code, the Y axis' fit, the automatic
// title placement): the chart, statistics, mouse highlight and screen outline under the names they use.
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class PolygonSeries
    {
        /// <summary>The chart (this class' code reads its owner as the chart).</summary>
        internal new LightningChartUltimate m_owner
        {
            get { return m_chart; }
        }

        /// <summary>The statistics of the points (the Y axis fit reads the visible Y range from them).</summary>
        internal LineSeriesStat IJB
        {
            get { return m_statistics; }
        }

        internal MouseOverHighlight MouseHighlight
        {
            get { return m_mouseHighlight; }
        }

        /// <summary>The polygon's outline in screen pixels, as last drawn.</summary>
        internal PointFloat[] m_aPolygonPoints
        {
            get { return m_image ?? new PointFloat[0]; }
        }

        /// <summary>The bounds of the outline in screen pixels (empty before the polygon is drawn).</summary>
        internal RectangleF m_rectBounds
        {
            get
            {
                PointFloat[] points = m_aPolygonPoints;
                if (points.Length == 0)
                    return RectangleF.Empty;
                float minX = points[0].X, maxX = points[0].X, minY = points[0].Y, maxY = points[0].Y;
                foreach (PointFloat p in points)
                {
                    if (p.X < minX) minX = p.X;
                    if (p.X > maxX) maxX = p.X;
                    if (p.Y < minY) minY = p.Y;
                    if (p.Y > maxY) maxY = p.Y;
                }
                return RectangleF.FromLTRB(minX, minY, maxX, maxY);
            }
        }

        /// <summary>The legend box's line draw data of the series (made by the chart).</summary>
        [System.NonSerialized]
        internal Arction.RenderingEngine.DrawData BHB;

        /// <summary>The GDI drawing of the chart: whether the polygon is drawn (SJB), its outline (UJB), its bounds per
        /// cached tile (QJB, one tile here, KHC gives its index) and its centre of gravity (TJB).</summary>
        internal bool SJB
        {
            get { return m_bVisible && m_aPolygonPoints.Length > 0; }
        }

        internal PointFloat[] UJB
        {
            get { return m_aPolygonPoints; }
        }

        internal RectangleF[] QJB
        {
            get { return new RectangleF[] { m_rectBounds }; }
        }

        internal int KHC()
        {
            // QJB holds the one tile, the outline as last drawn (GHC remakes it for each stretch before it is read).
            return 0;
        }

        internal PointF TJB
        {
            // The centre of gravity on screen, as the geometry step computes it for a title aligned to it.
            get { return new PointF(m_pointCOG.X, m_pointCOG.Y); }
        }
    }

    /// <summary>The colours a series' mouse highlight blends towards in Series mode (written for this build from
    /// the polygon series; the same as the simple highlight's).</summary>
    internal static class MouseOverHighlightColors
    {
        internal static readonly Color XLine = DefaultColors.SimpleHighlightGradient;
    }
}

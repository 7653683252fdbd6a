// Written from its callers (the chart's stock drawing in 011 and 025, the event marker drawing): the stock points'
// screen coordinates under the names that code uses (each forwards to CalcPoints), the coordinate buffers kept per
// page and shifted when the X axis scrolls, the body colours, and the drawing's state on the series.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class StockSeries
    {
        // 011's names of the clip areas where the stick and vector drawings test them.
        internal object m_coloredStickData { get { return ClipAreas; } }
        internal object m_stockStickStencil;
        internal object m_clipArea { get { return ClipAreas; } }
        internal bool m_dataSliding;
        internal ObjectTracker m_objectTracker = new ObjectTracker();

        /// <summary>
        /// 025's second draw data list per page of the stock bodies (beside XRB); on this class it hides ChartNode's
        /// WRB() step, which nothing calls on a stock series.
        /// </summary>
        internal new List<DrawDataGroup> WRB = new List<DrawDataGroup>();

        internal bool hhfud
        {
            get { return m_dataSliding; }
        }

        // Per-point body widths and ARGB colours (rising: colour, gradient; falling: colour, gradient), read by
        // point index when the points are styled one by one (025's and 011's names).
        internal List<int> RSB = new List<int>();
        internal List<int> SSB = new List<int>();
        internal List<int> TSB = new List<int>();
        internal List<int> USB = new List<int>();
        internal List<float> cjlky { get { return OSB; } }
        internal List<int> cjllb { get { return RSB; } }
        internal List<int> cjllc { get { return SSB; } }
        internal List<int> cjlld { get { return TSB; } }
        internal List<int> cjlle { get { return USB; } }

        // The body colours of rising and falling points (the up and down fills).
        internal ColorRD cjlko { get { return m_fillUp.cjkkl; } }
        internal ColorRD cjlkp { get { return m_fillUp.cjkkp; } }
        internal ColorRD cjlkq { get { return m_fillDown.cjkkl; } }
        internal ColorRD cjlkr { get { return m_fillDown.cjkkp; } }
        internal System.Drawing.Color ESB { get { return m_fillUp.m_color; } }
        internal System.Drawing.Color FSB { get { return m_fillUp.m_colorGradient; } }
        internal System.Drawing.Color GSB { get { return m_fillDown.m_color; } }
        internal System.Drawing.Color HSB { get { return m_fillDown.m_colorGradient; } }

        internal bool IsOwnedBy(ViewXY view)
        {
            return GTD(view);
        }

        internal void CheckUpdateAllDrawData(ref bool updateAll)
        {
            // The drawing's check before the draw data is built (BeforeSeriesRendering may cancel it).
            ITD(ref updateAll);
        }

        /// <summary>The stock points' screen coordinates within the view.</summary>
        internal StockSeriesPointCoordinates[] GetDrawAreaCoordinates(double minX, double maxX, int width, int marginLeft, int marginRight,
            int stockIndex, double viewMinX, int lookBackCount, double endOffset)
        {
            return CalcPoints(minX, maxX, width, marginLeft, marginRight, stockIndex, viewMinX, lookBackCount, endOffset);
        }

        internal StockSeriesPointCoordinates[] hhfua(double minX, double maxX, int width, int marginLeft, int marginRight,
            int stockIndex, double viewMinX, int lookBackCount, double endOffset)
        {
            return CalcPoints(minX, maxX, width, marginLeft, marginRight, stockIndex, viewMinX, lookBackCount, endOffset);
        }

        internal StockSeriesPointCoordinates[] KGC(double minX, double maxX, int width, int marginLeft, int marginRight,
            int stockIndex, double viewMinX, int lookBackCount, double endOffset)
        {
            return CalcPoints(minX, maxX, width, marginLeft, marginRight, stockIndex, viewMinX, lookBackCount, endOffset);
        }

        /// <summary>The page (buffer) the coordinates are kept in.</summary>
        internal int hhfuh()
        {
            return m_iBufferIndex;
        }

        internal int NVD()
        {
            return hhfuh();
        }

        /// <summary>Keeps new coordinates: pass 0 in the current page's list, pass 1 in the second list.</summary>
        internal void hhfuf(int pass, ref StockSeriesPointCoordinates[] coordinates)
        {
            if (pass == 0)
            {
                int page = hhfuh();
                while (cjlkm.Count <= page)
                {
                    cjlkm.Add(new List<StockSeriesPointCoordinates[]>());
                }
                cjlkm[page].Add(coordinates);
            }
            else
            {
                cjlkn.Add(coordinates);
            }
        }

        internal void VWD(int segmentIndex, ref StockSeriesPointCoordinates[] coordinates)
        {
            hhfuf(segmentIndex, ref coordinates);
        }

        /// <summary>Moves the coordinates along X by the scroll shift.</summary>
        internal void hhfum(ref StockSeriesPointCoordinates[] points, float shiftX)
        {
            if (points == null || shiftX == 0)
            {
                return;
            }
            for (int i = 0; i < points.Length; i++)
            {
                points[i].Range.X += shiftX;
                points[i].High.X += shiftX;
                points[i].Low.X += shiftX;
            }
        }

        internal void BXD(ref StockSeriesPointCoordinates[] points, float shiftX)
        {
            hhfum(ref points, shiftX);
        }

        /// <summary>The page's coordinate arrays joined into one, shifted by the scroll shift; the page list is emptied.</summary>
        internal StockSeriesPointCoordinates[] hhfun(List<StockSeriesPointCoordinates[]> list, float shiftX)
        {
            List<StockSeriesPointCoordinates> all = new List<StockSeriesPointCoordinates>();
            foreach (StockSeriesPointCoordinates[] points in list)
            {
                if (points != null)
                {
                    all.AddRange(points);
                }
            }
            list.Clear();
            if (all.Count == 0)
            {
                return null;
            }
            StockSeriesPointCoordinates[] result = all.ToArray();
            hhfum(ref result, shiftX);
            return result;
        }

        internal StockSeriesPointCoordinates[] CXD(List<StockSeriesPointCoordinates[]> list, float shiftX)
        {
            return hhfun(list, shiftX);
        }

        /// <summary>The drawn geometry moved by the scroll shift (nothing else is kept of it).</summary>
        internal void hhful(float shiftX)
        {
            // The caller shifted the draw data and coordinates; a stock series keeps no other pixel geometry (no error bars).
        }

        internal void AXD(float shiftX)
        {
            hhful(shiftX);
        }

        // 025's per-series scroll steps (before the mode step, at a position, over a range): the draw data is
        // built again on the next frame.
        internal void UFB(int mode)
        {
            // Before EGB/FGB release the draw data: both passes are marked for rebuilding (dmwye's cjlcj, FHD's DPB).
            cjlcj[0] = true;
            cjlcj[1] = true;
        }

        internal void EGB(double position, int viewIndex, AxisX axisX)
        {
            ReleaseDrawData();
        }

        internal void FGB(double valueMin, double valueMax, int viewIndex, AxisX axisX)
        {
            ReleaseDrawData();
        }

        /// <summary>The nearest stock point's coordinates at an X coordinate for the event markers (025's solver).</summary>
        internal LineSeriesCoordinateSolveResult LGC(float x, int pageIndex, int resolvePage)
        {
            return SolveCoordinateNearestPoint((int)x, 0);
        }
    }
}

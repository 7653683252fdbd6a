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
        /// 025's name of the up sticks' draw data per page (011: cjlkg; beside XRB, the down sticks); on this class it hides
        /// ChartNode's WRB() step, which nothing calls on a stock series.
        /// </summary>
        internal new List<DrawDataGroup> WRB { get { return cjlkg; } }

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

        /// <summary>
        /// Keeps new coordinates: pass 0 in the current page's list, pass 1 in the second list; their sticks become the
        /// pass' up and down draw data and, for the optimized candlesticks, their bodies its candle draw data.
        /// </summary>
        internal void hhfuf(int pass, ref StockSeriesPointCoordinates[] coordinates)
        {
            if (pass == 0)
            {
                int page = hhfuh();
                while (cjlkm.Count <= page)
                {
                    cjlkm.Add(new List<StockSeriesPointCoordinates[]>());
                }
                while (cjlkg.Count <= page || cjlkh.Count <= page || cjlki.Count <= page)
                {
                    (cjlkg.Count <= page ? cjlkg : cjlkh.Count <= page ? cjlkh : cjlki).Add(new DrawDataGroup(null));
                }
                cjlkm[page].Add(coordinates);
                MakeStickDrawData(coordinates, cjlkg[page].bwbgt, cjlkh[page].bwbgt, cjlki[page].bwbgt);
            }
            else
            {
                cjlkn.Add(coordinates);
                MakeStickDrawData(coordinates, cjlkj, cjlkk, cjlkl);
            }
        }

        /// <summary>
        /// The sticks from high to low of the rising and of the falling points as line lists (with the Bars style also the
        /// open tick to the left and the close tick to the right), in the stick colours or, with a CustomStockDataAppearance
        /// handler, in each point's colour; the optimized candlesticks' bodies in the up and down fills. The handler's item
        /// widths and body colours are kept by point for the bodies drawn one by one.
        /// </summary>
        void MakeStickDrawData(StockSeriesPointCoordinates[] coordinates, List<Arction.RenderingEngine.DrawData> up, List<Arction.RenderingEngine.DrawData> down,
            List<Arction.RenderingEngine.DrawData> bodies)
        {
            if (coordinates == null || coordinates.Length == 0 || m_owner == null || m_owner.m_rd == null || m_axisX == null || m_axisY == null)
            {
                return;
            }
            if (!MSB)
            {
                CalculateCustomStockData(ref coordinates);
            }
            // The custom arrays hold every batch since the last reset; this batch is their end.
            int first = MSB ? 0 : m_aWidths.Length - coordinates.Length;
            List<Arction.RenderingDefinitions.PointFloat>[] lines = { new List<Arction.RenderingDefinitions.PointFloat>(), new List<Arction.RenderingDefinitions.PointFloat>() };
            List<int>[] colors = { new List<int>(), new List<int>() };
            for (int i = 0; i < coordinates.Length; i++)
            {
                StockSeriesPointCoordinates point = coordinates[i];
                int side = point.CloseAboveOpen ? 0 : 1;
                List<Arction.RenderingDefinitions.PointFloat> sideLines = lines[side];
                int pointIndex = first + i;
                sideLines.Add(point.High);
                sideLines.Add(point.Low);
                if (m_style == StockStyle.Bars)
                {
                    float middle = (point.Range.Left + point.Range.Right) / 2f;
                    float halfWidth = (MSB ? m_iItemWidth : m_aWidths[pointIndex]) / 2f;
                    float openY = point.CloseAboveOpen != m_axisY.m_bReversed ? point.Range.Bottom : point.Range.Top;
                    float closeY = point.CloseAboveOpen != m_axisY.m_bReversed ? point.Range.Top : point.Range.Bottom;
                    float side1 = m_axisX.m_bReversed ? halfWidth : -halfWidth;
                    sideLines.Add(new Arction.RenderingDefinitions.PointFloat(middle + side1, openY));
                    sideLines.Add(new Arction.RenderingDefinitions.PointFloat(middle, openY));
                    sideLines.Add(new Arction.RenderingDefinitions.PointFloat(middle, closeY));
                    sideLines.Add(new Arction.RenderingDefinitions.PointFloat(middle - side1, closeY));
                }
                int color = MSB ? 0 : point.CloseAboveOpen ? m_aBarFillUpColors[pointIndex] : m_aBarFillDownColors[pointIndex];
                while (colors[side].Count < sideLines.Count)
                {
                    colors[side].Add(color);
                }
            }
            int[] stickColors = { m_colorStickUp.ToArgb(), m_colorStickDown.ToArgb() };
            List<Arction.RenderingEngine.DrawData>[] targets = { up, down };
            for (int side = 0; side < 2; side++)
            {
                if (lines[side].Count > 0)
                {
                    Arction.RenderingEngine.DrawData drawData = null;
                    m_owner.m_rd.MakeLineDrawData(lines[side].ToArray(), true, m_iStickWidth, LinePattern.Solid, 1, LineAntialias.None, stickColors[side],
                        LineJointMitering.Standard, false, false, MSB ? null : colors[side].ToArray(), ref drawData);
                    targets[side].Add(drawData);
                }
            }
            if (m_style == StockStyle.OptimizedCandleStick)
            {
                bodies.Add(m_owner.m_rd.MakeRectangleDrawData(coordinates, m_fillUp.m_color, m_fillUp.m_colorGradient, m_fillDown.m_color, m_fillDown.m_colorGradient,
                    (Arction.RenderingDefinitions.GradientFill)m_fillUp.m_enumGradientFillType, (Arction.RenderingDefinitions.GradientFill)m_fillDown.m_enumGradientFillType));
            }
            OSB.Clear();
            RSB.Clear();
            SSB.Clear();
            TSB.Clear();
            USB.Clear();
            if (!MSB)
            {
                OSB.AddRange(System.Array.ConvertAll(m_aWidths, width => (float)width));
                RSB.AddRange(m_aCandleFillUpStartColors);
                SSB.AddRange(m_aCandleFillUpEndColors);
                TSB.AddRange(m_aCandleFillDownStartColors);
                USB.AddRange(m_aCandleFillDownEndColors);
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

        // Then the page's draw data is built for the axis range from the position (EGB) or for the value range (FGB):
        // the chart's stock step (FHD) makes and keeps the coordinates, sticks and bodies GHD draws.
        internal void EGB(double position, int viewIndex, AxisX axisX)
        {
            ReleaseDrawData();
            if (m_owner != null)
            {
                m_owner.BuildStockSeriesDrawData(this, viewIndex, axisX, position, position + axisX.m_dMaximum - axisX.m_dMinimum, position);
            }
        }

        internal void FGB(double valueMin, double valueMax, int viewIndex, AxisX axisX)
        {
            ReleaseDrawData();
            if (m_owner != null)
            {
                m_owner.BuildStockSeriesDrawData(this, viewIndex, axisX, valueMin, valueMax, valueMin);
            }
        }

        /// <summary>The nearest stock point's coordinates at an X coordinate for the event markers (025's solver).</summary>
        internal LineSeriesCoordinateSolveResult LGC(float x, int pageIndex, int resolvePage)
        {
            return SolveCoordinateNearestPoint((int)x, 0);
        }
    }
}

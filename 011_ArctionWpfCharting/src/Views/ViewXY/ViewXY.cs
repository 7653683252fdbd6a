/*
 * Maps between axis values and screen pixels for the XY view, and zooms around a point. ZoomToFit
 * computes new ranges for the X and Y axes around a mouse pixel and stores them in each axis's
 * cjlxg and cjlxh fields. It then hands copies of the axis lists to tfade. The whole zoom is
 * bracketed by a counter on cjkkj, so dmwiw runs only when that counter returns to zero. The Calc
 * methods turn values into pixels inside the area bounded by the margins and a caller-given band
 * top and height. They take a fast path when both axes are linear; otherwise each axis uses a
 * formula on qtdur-transformed values and the bounds cjlws and cjlwr. ScreenDeltaToUserDelta works
 * the other way, turning a pixel movement into a value difference.
 */
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting.Views.ViewXY
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Arction.Wpf.Charting;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.SeriesXY;

    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : View2D
    {
        /// <summary>
        /// Zooms around the pixel pt by dZoomFact. Factors above 1 shrink each zoom-enabled range
        /// by that factor and factors below 1 widen it, while on linear axes the value under pt
        /// stays at the same relative position. bActiveSegmentOnly forces Y zooming onto the
        /// segment containing pt, and bImmediate is passed on to tfade.
        /// </summary>
        internal void ZoomToFit(PointInt pt, double dZoomFact, bool bZoomX, bool bZoomY, bool bActiveSegmentOnly, bool bImmediate)
        {
            // Subtracted where a span of N pixels is measured from the first to the last pixel,
            // which gives N - 1 steps.
            int iAdj = 1;

            // Without cjkkj there are no pixel dimensions, so nothing is zoomed.
            if (cjkkj == null) return;

            // Runs before the margin test below, so it happens even when pt turns out to lie
            // outside the plot area.
            tfacz(m_listXAxes, m_listYAxes);

            // Points on a margin edge or beyond it cancel the zoom. The comparisons are strict, so
            // an exact edge pixel is rejected too.
            if (pt.X <= m_iMarginLeft || pt.X >= cjkkj.wtefr - m_iMarginRight) return;
            if (pt.Y <= m_iMarginTop || pt.Y >= cjkkj.wtefq - m_iMarginBottom) return;
            // Keeps the factor positive and caps widening at 1000 times; a range of 10 zoomed at
            // 0.001 becomes 10000.
            if (dZoomFact < 0.001)
                dZoomFact = 0.001;

            // Set only when the Stacked/Segmented centre zoom handles the Y axes; otherwise Y
            // falls back to zooming the segment under pt.
            bool bAxisUpdateDone = false;

            // Paired with the decrement under the same lock at the end. The early returns above
            // come before this increment, so they leave the counter untouched.
            lock (cjkkj.wtehy)
            {
                cjkkj.wtejh++;
            }

            if (bZoomX)
            {
                IList<AxisX> listXAxes = m_listXAxes;
                foreach (AxisX axisX in listXAxes ?? Enumerable.Empty<AxisX>())
                {
                    if (axisX.m_bZoomingEnabled)
                    {
                        // Starts from the current range, so an axis whose new range cannot be
                        // computed keeps its old values.
                        axisX.cjlxg = axisX.m_dMinimum;
                        axisX.cjlxh = axisX.m_dMaximum;

                        // When cuilb returns null at pt, the axis is skipped and keeps the copied
                        // range.
                        fxplx ga = axisX.cuilb(pt.X, pt.Y, 0, false);
                        if (ga == null)
                            continue;

                        if (axisX.m_scaleType == ScaleType.Linear)
                        {
                            // Use middle reference position.
                            double dRef;
                            // dRef is the axis value at pt.X, the pivot of the zoom; a NaN result
                            // leaves the axis unchanged.
                            axisX.cuikh(pt.X, out dRef, false);

                            if (!double.IsNaN(dRef))
                            {
                                // Store mouse - x-axis position.
                                int right = cjkkj.wteft - cjkkj.wtefu - cjkkj.wtefv;
                                // right is cjkkj.wteft less wtefu and wtefv. dR is the distance
                                // from wtefu to pt.X, and left is what remains less iAdj, so dR +
                                // left = right - 1. Example: wteft 1000, wtefu 100, wtefv 100 and
                                // pt.X 300 give right 800, dR 200 and left 599.
                                int dR = pt.X - cjkkj.wtefu;
                                int left = cjkkj.wteft - cjkkj.wtefv - pt.X - iAdj;

                                // When cuikc is true, the new span is spread in pixels and
                                // converted back with cuilf instead of being computed from axis
                                // values.
                                if (axisX.cuikc())
                                {
                                    #region Inverted X axis

                                    // Zoom to fit, handle right and left side independently.
                                    double dPixelWidth = 1.0 / dZoomFact * right;
                                    // The new pixel span right / dZoomFact is split around pt.X in
                                    // the ratio dR:left and truncated to whole pixels. With the
                                    // numbers above and factor 2, the span is 400, snapMin is 200
                                    // and snapMax is 599.5 truncated to 599.
                                    int snapMin = (int)(pt.X - dPixelWidth * dR / right);
                                    int snapMax = (int)(pt.X + dPixelWidth * left / right);

                                    // Either conversion can return NaN, and then the axis keeps
                                    // its copied range.
                                    double dMinimum = axisX.cuilf(snapMin);
                                    double dMaximum = axisX.cuilf(snapMax);

                                    // Change only if both values are valid.
                                    if (!double.IsNaN(dMinimum) && !double.IsNaN(dMaximum))
                                    {
                                        // The pair is ordered so that the smaller value always
                                        // lands in cjlxg.
                                        if (dMinimum < dMaximum)
                                        {
                                            axisX.cjlxg = dMinimum;
                                            axisX.cjlxh = dMaximum;
                                        }
                                        else
                                        {
                                            axisX.cjlxg = dMaximum;
                                            axisX.cjlxh = dMinimum;
                                        }
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region Normal X axis

                                    // Zoom to fit, handle right and left side independently.
                                    double dRange = axisX.m_dMaximum - axisX.m_dMinimum;
                                    // The new span is the current range divided by the factor,
                                    // split in the ratio dR:left. Example: range 0..100, factor 2,
                                    // right 800, dR 200 and left 599 give a minimum of dRef - 12.5
                                    // and a maximum of dRef + 37.44, so dRef stays a quarter of
                                    // the way across.
                                    double dPixelWidth = 1.0 / dZoomFact * dRange;

                                    // When the axis is reversed, the dR and left shares swap
                                    // between the minimum and the maximum.
                                    if (!axisX.m_bReversed)
                                    {
                                        axisX.cjlxg = dRef - dPixelWidth * dR / right;
                                        axisX.cjlxh = dRef + dPixelWidth * left / right;
                                    }
                                    else
                                    {
                                        // Make sure that changed axis range is strictly dependent on mouse position even when axis is set as reversed.
                                        axisX.cjlxg = dRef - dPixelWidth * left / right;
                                        axisX.cjlxh = dRef + dPixelWidth * dR / right;
                                    }
                                    #endregion
                                }
                            }
                        }
                        else
                        {
                            // Zoom to fit, handle right and left side independently.
                            int dR = pt.X - cjkkj.wtefu;
                            // For other scales the split is done in pixels. The distances to both
                            // edges, measured here without iAdj, are divided by the factor, and
                            // the two end pixels are converted with cuikh. Example: dR 200, left
                            // 600 and factor 4 give end pixels pt.X - 50 and pt.X + 150.
                            int left = cjkkj.wteft - cjkkj.wtefv - pt.X;

                            double dPixelWidthL = 1.0 / dZoomFact * dR;
                            double dPixelWidthR = 1.0 / dZoomFact * left;

                            double dMinimum;
                            double dMaximum;

                            // The int casts truncate both offsets toward zero, so the ends land on
                            // whole pixels.
                            axisX.cuikh(pt.X - (int)dPixelWidthL, out dMinimum, false);
                            axisX.cuikh(pt.X + (int)dPixelWidthR, out dMaximum, false);

                            // Change only if both values are valid.
                            if (!double.IsNaN(dMinimum) && !double.IsNaN(dMaximum))
                            {
                                // Reversal swaps which end pixel supplies cjlxg and which supplies
                                // cjlxh.
                                if (!axisX.m_bReversed)
                                {
                                    axisX.cjlxg = dMinimum;
                                    axisX.cjlxh = dMaximum;
                                }
                                else
                                {
                                    axisX.cjlxg = dMaximum;
                                    axisX.cjlxh = dMinimum;
                                }
                            }
                        }
                    }
                }
            }

            // Y Zooming.
            if (bZoomY)
            {
                // The centre zoom is skipped when m_bAltEnabled is set and the cjkkj.dmwor() flags
                // include fxpke.cispl. In that case only the segment under pt is zoomed.
                if (!(m_zoomPanOptions.m_bAltEnabled && (cjkkj.dmwor() & fxpke.cispl) != 0))
                {
                    // The centre zoom applies only to Stacked and Segmented layouts, only without
                    // bActiveSegmentOnly, and only with more than one Y axis.
                    if ((this.m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked) || (this.m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented))
                    {
                        if (!bActiveSegmentOnly)
                        {
                            IList<AxisY> listYAxes = m_listYAxes;
                            // This can happend if no YAxes are created.
                            int nYAxisCount = m_listYAxes != null ? m_listYAxes.Count : 0;

                            // bAxisUpdateDone is set after the loop even if no axis allowed
                            // zooming, and that still suppresses the segment zoom.
                            if (nYAxisCount > 1)
                            {
                                foreach (AxisY axisY in listYAxes ?? Enumerable.Empty<AxisY>())
                                {
                                    if (axisY.m_bZoomingEnabled)
                                    {
                                        // Each axis zooms around its own range centre, not around
                                        // pt.Y. Example: 0..10 at factor 2 gives centre 5,
                                        // half-width 2.5 and a new range of 2.5..7.5.
                                        if (axisY.m_scaleType == ScaleType.Linear)
                                        {
                                            // Calculate range center.
                                            double dCenter = (axisY.m_dMinimum + axisY.m_dMaximum) / 2.0;

                                            // Calculate delta from center.
                                            double dDeltaY = (axisY.m_dMaximum - axisY.m_dMinimum) / dZoomFact / 2.0;

                                            axisY.cjlxg = dCenter - dDeltaY;
                                            axisY.cjlxh = dCenter + dDeltaY;
                                        }
                                        else
                                        {
                                            // Calculate range center.
                                            float dMinCoord = axisY.ValueToCoord(axisY.m_dMinimum, true);
                                            // For non-linear scales the centre is taken in pixel
                                            // space, so the zoom is symmetric on screen; the new
                                            // end pixels are converted back with CoordToValue.
                                            float dMaxCoord = axisY.ValueToCoord(axisY.m_dMaximum, true);
                                            float fCenter = (dMinCoord + dMaxCoord) / 2f;

                                            // Calculate delta from center.
                                            float dDeltaY = (float)(Math.Abs((dMaxCoord - dMinCoord) / 2f) / dZoomFact);

                                            // On a non-reversed axis the minimum takes the larger
                                            // coordinate, fCenter + dDeltaY.
                                            if (axisY.m_bReversed)
                                            {
                                                dMinCoord = fCenter - dDeltaY;
                                                dMaxCoord = fCenter + dDeltaY;
                                            }
                                            else
                                            {
                                                dMinCoord = fCenter + dDeltaY;
                                                dMaxCoord = fCenter - dDeltaY;
                                            }

                                            double dMin;
                                            axisY.CoordToValue(dMinCoord, out dMin, true);

                                            double dMax;
                                            axisY.CoordToValue(dMaxCoord, out dMax, true);

                                            axisY.cjlxg = dMin;
                                            axisY.cjlxh = dMax;
                                        }
                                    }
                                }
                                bAxisUpdateDone = true;
                            }
                        }
                    }
                }

                // Reached for other layouts, for bActiveSegmentOnly, for a single Y axis, or under
                // the m_bAltEnabled condition.
                if (bAxisUpdateDone == false)
                {
                    GraphSegmentInfo layoutSegments = cjkrl;

                    // Y zoom only for currently active segment.
                    for (int i = 0; i < layoutSegments.SegmentCount; i++)
                    {
                        // Convert from absolute to relative position.
                        float vTop = layoutSegments.SegmentTops[i];
                        float vHeight = layoutSegments.SegmentBottoms[i] - vTop;

                        // The bounds are inclusive, so a pt.Y equal to one segment's bottom and to
                        // the next segment's top would zoom the axes of both.
                        if (pt.Y >= vTop && pt.Y <= layoutSegments.SegmentBottoms[i])
                        {
                            // Limits the zoom to the axes of segment i; a null list is treated as
                            // empty.
                            IList<AxisY> listAxesY = this.GetYAxesInSegment(i);
                            foreach (AxisY axisY in listAxesY ?? Enumerable.Empty<AxisY>())
                            {
                                if (axisY.m_bZoomingEnabled)
                                {
                                    // Y zooming is always done on current segment.
                                    if (axisY.m_scaleType == ScaleType.Linear)
                                    {
                                        // Get pivot Y position.
                                        double dPivot = axisY.tgprr(pt.Y, vTop, vHeight);

                                        // Calculate delta from center.
                                        double dRange = axisY.m_dMaximum - axisY.m_dMinimum;
                                        // The new span is the current range divided by the factor,
                                        // placed around the value dPivot found at pt.Y.
                                        double dPixelHeight = 1.0 / dZoomFact * dRange;

                                        // Store mouse - y-axis position.
                                        double dR = pt.Y - vTop;
                                        // dR runs from the segment top to pt.Y and dt from pt.Y to
                                        // the last row, so dR + dt = vHeight - 1. Screen Y grows
                                        // downward, so on a non-reversed axis the bottom share
                                        // goes below dPivot. Example: vTop 0, vHeight 101, pt.Y
                                        // 25, range 100 and factor 2 give dPivot - 37.5 to dPivot
                                        // + 12.5.
                                        double dt = vTop + (vHeight - 1f) - pt.Y;

                                        // Reversal swaps the two shares.
                                        if (!axisY.m_bReversed)
                                        {
                                            axisY.cjlxg = dPivot - dPixelHeight * dt / ((double)vHeight - iAdj);
                                            axisY.cjlxh = dPivot + dPixelHeight * dR / ((double)vHeight - iAdj);
                                        }
                                        else
                                        {
                                            axisY.cjlxg = dPivot - dPixelHeight * dR / ((double)vHeight - iAdj);
                                            axisY.cjlxh = dPivot + dPixelHeight * dt / ((double)vHeight - iAdj);
                                        }
                                    }
                                    else
                                    {
                                        // Get pivot Y position.
                                        axisY.tgprr(pt.Y, vTop, vHeight);

                                        // Calculate delta from center.
                                        double dR = pt.Y - vTop;
                                        // For non-linear Y the pixel offsets shrink by the factor,
                                        // and tgprr converts the end pixels. Example: dR 25, dt 75
                                        // and factor 5 give pt.Y - 5 and pt.Y + 15.
                                        double dt = vTop + (vHeight - iAdj) - pt.Y;
                                        double dPixelHeightL = 1.0 / dZoomFact * dR;
                                        double dPixelHeightR = 1.0 / dZoomFact * dt;

                                        double dMinimum = axisY.tgprr((float)(pt.Y - dPixelHeightL), vTop, vHeight);
                                        double dMaximum = axisY.tgprr((float)(pt.Y + dPixelHeightR), vTop, vHeight);

                                        // The value from the pixel above pt, named dMinimum, goes
                                        // into cjlxh unless the axis is reversed.
                                        if (!axisY.m_bReversed)
                                        {
                                            axisY.cjlxg = dMaximum;
                                            axisY.cjlxh = dMinimum;
                                        }
                                        else
                                        {
                                            axisY.cjlxg = dMinimum;
                                            axisY.cjlxh = dMaximum;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // tfade receives new List copies of both axis lists, not the fields themselves; a null
            // list is passed as null.
            this.tfade(m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null, m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null, true, bImmediate);

            // tfacs and tfadf run only when cjkri is false, and always after tfade has been handed
            // the new ranges.
            if (!this.cjkri)
            {
                this.tfacs(m_listXAxes, m_listYAxes);
                this.tfadf();
            }

            // obqjg is called on the auto label locator, if there is one, after the ranges are
            // passed on.
            if (m_autoLabelLocator != null)
                m_autoLabelLocator.obqjg();

            // ZoomToFit leaves dttco at nnbvq; tfaff below sets nnbvn instead.
            dttco = View2D.vtenj.nnbvq;

            lock (cjkkj.wtehy)
            {
                cjkkj.wtejh--;
            }

            // dmwiw runs only when no other increment of cjkkj.wtejh is still outstanding.
            if (cjkkj.wtejh == 0)
                cjkkj.dmwiw();
        }

        /// <summary>
        /// Runs the base implementation first, then sets dttco to View2D.vtenj.nnbvn.
        /// </summary>
        internal override void tfaff()
        {
            base.tfaff();
            dttco = View2D.vtenj.nnbvn;
        }

        /// <summary>
        /// Gets absolute coordinate from user coordinate. 
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat CalcAbsoluteCoord(double dUserX, double dUserY, float fRelateToLayoutY, float fRelateToLayoutHeight, AxisX axisX, AxisY axisY)
        {
            // Returns two NaNs, which callers can test with float.IsNaN.
            if (cjkkj == null)
                return new Arction.RenderingDefinitions.PointFloat(float.NaN, float.NaN);

            Arction.RenderingDefinitions.PointFloat p = new Arction.RenderingDefinitions.PointFloat();

            double dModifier = 0;
            // X comes from the axis's own cuike; only Y is computed here, inside the band that
            // starts at fRelateToLayoutY.
            p.X = axisX.cuike(dUserX, false, null);

            if (axisY.m_scaleType == ScaleType.Linear)
            {
                // A zero range leaves dModifier at 0, which puts every value on the band's bottom
                // row, or on its top row when reversed.
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dModifier = (fRelateToLayoutHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);

                // Example: top 50, height 201 and range 0..100 give dModifier 2. The value 25 then
                // maps to 250 - 50 = 200, or to 50 + 50 = 100 when reversed.
                if (axisY.m_bReversed)
                    p.Y = fRelateToLayoutY - (float)((dUserY - axisY.m_dMinimum) * -dModifier);
                else
                    p.Y = fRelateToLayoutY + fRelateToLayoutHeight - 1 - (float)((dUserY - axisY.m_dMinimum) * dModifier);
            }
            else
            {
                // Other scales use the qtdur-transformed value over the span cjlwr - cjlws.
                // Example: cjlws 0, cjlwr 2, height 101 and a transformed value of 1 put the point
                // 50 rows up from the bottom.
                if (axisY.m_bReversed)
                    p.Y = fRelateToLayoutY + (float)((axisY.qtdur(dUserY) - axisY.cjlws) * (fRelateToLayoutHeight - 1) / (axisY.cjlwr - axisY.cjlws));
                else
                    p.Y = fRelateToLayoutY + fRelateToLayoutHeight - 1 - (float)((axisY.qtdur(dUserY) - axisY.cjlws) * (fRelateToLayoutHeight - 1) / (axisY.cjlwr - axisY.cjlws));
            }
            return p;
        }

        /// <summary>
        /// Gets absolute coordinate from user coordinate. 
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat[] CalcAbsoluteCoords(PointFloat[] vUserPoints, float fRelateToLayoutY, float fRelateToLayoutHeight, double xMin, double xMax, AxisX axisX, AxisY axisY)
        {
            // Returns an empty array here, not null.
            if (vUserPoints == null || cjkkj == null)
                return new Arction.RenderingDefinitions.PointFloat[0];

            int iPointCount = vUserPoints.Length;
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[iPointCount];

            double dModifierX = 0;
            double dModifierY = 0;
            // With both axes linear, the start pixel and the modifier sign absorb reversal, so one
            // loop covers all four combinations.
            if (axisY.m_scaleType == ScaleType.Linear && axisX.m_scaleType == ScaleType.Linear)
            {
                // The X span is cjkkj.wtefr - 1 less both margins, measured over xMin..xMax. A
                // zero xMax - xMin puts every point on the start edge.
                if (xMax - xMin != 0)
                    dModifierX = (cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);

                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dModifierY = (fRelateToLayoutHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);

                float x = m_iMarginLeft;
                float y = fRelateToLayoutY + fRelateToLayoutHeight - 1;

                // A reversed X axis starts at cjkkj.wtefr - m_iMarginRight and moves left.
                if (axisX.m_bReversed)
                {
                    x = cjkkj.wtefr - m_iMarginRight;
                    dModifierX = -dModifierX;
                }
                if (axisY.m_bReversed)
                {
                    y = fRelateToLayoutY;
                    dModifierY = -dModifierY;
                }

                double vMinimumY = axisY.m_dMinimum;

                // Example: left margin 40 and 600 pixels for 0..300 give dModifierX 2, so 150 maps
                // to 340.
                for (int i = 0; i < iPointCount; i++)
                {
                    points[i].X = x + (float)((vUserPoints[i].X - xMin) * dModifierX);
                    points[i].Y = y - (float)((vUserPoints[i].Y - vMinimumY) * dModifierY);
                }
                return points;
            }

            // In every other case X and Y are mapped in separate passes, each choosing its formula
            // by scale and reversal.
            if (axisX.m_scaleType == ScaleType.Linear)
            {
                if (xMax - xMin != 0)
                    dModifierX = (cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);

                if (axisX.m_bReversed)
                {
                    for (int i = 0; i < iPointCount; i++)
                        points[i].X = (float)cjkkj.wtefr - m_iMarginRight - (float)((vUserPoints[i].X - xMin) * dModifierX);
                }
                else
                {
                    for (int i = 0; i < iPointCount; i++)
                        points[i].X = m_iMarginLeft + (float)((vUserPoints[i].X - xMin) * dModifierX);
                }
            }
            else
            {
                // Non-linear X maps qtdur values linearly, with the transformed xMin as origin.
                double v_cljmr = axisX.qtdur(xMin);
                double v_cljms = axisX.qtdur(xMax) - v_cljmr;

                if (axisX.m_bReversed)
                {
                    for (int i = 0; i < iPointCount; i++)
                    {
                        double v_dUserXValue = vUserPoints[i].X;
                        points[i].X = (float)cjkkj.wtefr - m_iMarginRight - (float)((axisX.qtdur(v_dUserXValue) - v_cljmr) * (cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight) / v_cljms);
                    }
                }
                else
                {
                    for (int i = 0; i < iPointCount; i++)
                    {
                        double v_dUserXValue = vUserPoints[i].X;
                        points[i].X = m_iMarginLeft + (float)((axisX.qtdur(v_dUserXValue) - v_cljmr) * (cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight) / v_cljms);
                    }
                }
            }


            // The same per-point formula as CalcAbsoluteCoord, applied across the array.
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dModifierY = (fRelateToLayoutHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);

                if (axisY.m_bReversed)
                {
                    for (int i = 0; i < iPointCount; i++)
                        points[i].Y = fRelateToLayoutY - (float)((vUserPoints[i].Y - axisY.m_dMinimum) * -dModifierY);
                }
                else
                {
                    for (int i = 0; i < iPointCount; i++)
                        points[i].Y = fRelateToLayoutY + (float)fRelateToLayoutHeight - 1 - (float)((vUserPoints[i].Y - axisY.m_dMinimum) * dModifierY);
                }
            }
            else
            {
                // The transformed span is read once, outside the loops.
                double dMinimumY = axisY.cjlws;
                double dUnitsY = axisY.cjlwr - axisY.cjlws;
                if (axisY.m_bReversed)
                {
                    for (int i = 0; i < iPointCount; i++)
                    {
                        double v_dUserYValue = vUserPoints[i].Y;
                        points[i].Y = fRelateToLayoutY + (float)((axisY.qtdur(v_dUserYValue) - dMinimumY) * (fRelateToLayoutHeight - 1) / dUnitsY);
                    }
                }
                else
                {
                    for (int i = 0; i < iPointCount; i++)
                    {
                        double v_dUserYValue = vUserPoints[i].Y;
                        points[i].Y = fRelateToLayoutY + fRelateToLayoutHeight - 1 - (float)((axisY.qtdur(v_dUserYValue) - dMinimumY) * (fRelateToLayoutHeight - 1) / dUnitsY);
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Writes pixel positions for an iRowCount by iColumnCount grid into aoPoints. Rows run in
        /// parallel, and each task writes only its own row array.
        /// </summary>
        internal void CalcIntensityRenderingPoints(ref Arction.RenderingDefinitions.IntensityRenderingPoint[][] aoPoints, IntensitySeriesBase intensitySeries, bool bInvert, bool bTransposeGrid, IntensityGridValuesDataOrder gridDataOrder, int iPointCountX, IntensityPoint[,] vIntensityValues, float fRelateToLayoutY, float fRelateToLayoutHeight, double xMin, double xMax, AxisX axisX, AxisY axisY, int iRowCount, int iColumnCount)
        {
            // A null grid or a missing cjkkj sets aoPoints to null.
            if (vIntensityValues == null || cjkkj == null)
            {
                aoPoints = null;
                return;
            }
            // The arrays are rebuilt when missing or when the row count or the length of
            // aoPoints[0] differ; otherwise they are reused.
            if (aoPoints == null || aoPoints.Length != iRowCount || aoPoints[0].Length != iColumnCount)
            {
                aoPoints = new Arction.RenderingDefinitions.IntensityRenderingPoint[iRowCount][];
                for (int r = 0; r < iRowCount; r++)
                    aoPoints[r] = new Arction.RenderingDefinitions.IntensityRenderingPoint[iColumnCount];
            }
            // A local alias is needed because a ref parameter cannot be captured by the lambdas
            // below.
            Arction.RenderingDefinitions.IntensityRenderingPoint[][] points = aoPoints;

            double dModifierX = 0;
            double dModifierY = 0;

            int iDefaultColor = Arction.RenderingDefinitions.ColorRD.White.ToArgb();

            // Both-linear grids are finished in one pass and return here. Every other combination
            // sets X in a later branch and then Y in the final section.
            if (axisX.m_scaleType == ScaleType.Linear && axisY.m_scaleType == ScaleType.Linear)
            {
                #region Both X and Y axes are Linear

                if (xMax - xMin != 0)
                    dModifierX = (cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);

                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dModifierY = (fRelateToLayoutHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);

                float xStart = m_iMarginLeft;
                float xEnd = cjkkj.wtefr - m_iMarginRight;

                // When iPointCountX is 0 and both cjlzv and cjlzr exist, the pixel edges, the
                // modifier and the value range come from the axis and replace the margins and the
                // caller's xMin and xMax.
                if (iPointCountX == 0 && axisX.cjlzv != null && axisX.cjlzr != null)
                {
                    // Take X axis layout width.
                    xStart = (int)axisX.cjlzv.jrdul.Left;
                    xEnd = (int)axisX.cjlzv.jrdul.Right;

                    dModifierX = axisX.cjlzr.nwegm.mkfmq;

                    // Set position to fixed raster position.
                    xMin = axisX.cjlzv.jrdug;
                    xMax = axisX.cjlzv.jrduh;
                }

                double x = xStart;
                // Only this branch multiplies X offsets by LightningChart.wteip.
                double xModify = LightningChart.wteip;
                if (axisX.m_bReversed)
                {
                    x = xEnd;
                    dModifierX = -dModifierX;
                }

                double y = fRelateToLayoutY + fRelateToLayoutHeight - 1;
                if (axisY.m_bReversed)
                {
                    y = fRelateToLayoutY;
                    dModifierY = -dModifierY;
                }

                double yMin = axisY.m_dMinimum;

                // Each cell goes through ChartTools.CalcPointImg with bInvert and bTransposeGrid,
                // and both coordinates are read from the result.
                Parallel.For(0, iRowCount, fxpmj.akidr, delegate (int k)
                {
                    Arction.RenderingDefinitions.IntensityRenderingPoint[] oPoints = points[k];
                    for (int i = 0, mTo = iColumnCount; i < mTo; i++)
                    {
                        PointImg ptImg = ChartTools.CalcPointImg(vIntensityValues[k, i].X, bInvert, bTransposeGrid);
                        oPoints[i].X = (float)(x + (ptImg.X - xMin) * dModifierX * xModify);
                        oPoints[i].Y = (float)(y - (ptImg.Y - yMin) * dModifierY);
                    }
                });
                return;
                #endregion
            }
            else if (axisX.m_scaleType == ScaleType.Logarithmic)
            {
                #region X axis is Log

                // Transformed values spread over dWidth pixels; reversed rows count leftward from
                // the right margin edge.
                double dLogMin = axisX.qtdur(xMin);
                double dLogMax = axisX.qtdur(xMax);

                double dLogRange = dLogMax - dLogMin;
                double dWidth = cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight;

                if (axisX.m_bReversed)
                {
                    int xInverseFixedPosition = cjkkj.wtefr - m_iMarginRight;
                    Parallel.For(0, iRowCount, fxpmj.akidr, delegate (int k)
                    {
                        Arction.RenderingDefinitions.IntensityRenderingPoint[] oPoints = points[k];
                        for (int i = 0, mTo = iColumnCount; i < mTo; i++)
                        {
                            PointImg vPointImg = ChartTools.CalcPointImg(vIntensityValues[k, i].X, bInvert, bTransposeGrid);
                            oPoints[i].X = (float)(xInverseFixedPosition - (axisX.qtdur(vPointImg.X) - dLogMin) * dWidth / dLogRange);
                        }
                    });
                }
                else
                {
                    Parallel.For(0, iRowCount, fxpmj.akidr, delegate (int k)
                    {
                        Arction.RenderingDefinitions.IntensityRenderingPoint[] oPoints = points[k];
                        for (int i = 0, mTo = iColumnCount; i < mTo; i++)
                        {
                            PointImg vPointImg = ChartTools.CalcPointImg(vIntensityValues[k, i].X, bInvert, bTransposeGrid);
                            oPoints[i].X = (float)(m_iMarginLeft + (axisX.qtdur(vPointImg.X) - dLogMin) * dWidth / dLogRange);
                        }
                    });
                }
                #endregion
            }
            else
            {
                #region X axis is Normal
                // Also reached for linear X combined with a non-linear Y.
                if (xMax - xMin != 0)
                    dModifierX = (cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);

                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dModifierY = (fRelateToLayoutHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);

                float xStart = m_iMarginLeft;
                float xInverseFixedPosition = cjkkj.wtefr - m_iMarginRight;

                // The same layout override as above, but without wteip and without int truncation
                // of the edges.
                if (iPointCountX == 0 && axisX.cjlzv != null && axisX.cjlzr != null)
                {
                    xStart = axisX.cjlzv.jrdul.Left;
                    xInverseFixedPosition = axisX.cjlzv.jrdul.Right;

                    dModifierX = axisX.cjlzr.nwegm.mkfmq;

                    // Set position to fixed raster position.
                    xMin = axisX.cjlzv.jrdug;
                    xMax = axisX.cjlzv.jrduh;
                }

                // Reversed rows count leftward from xInverseFixedPosition.
                if (axisX.m_bReversed)
                {
                    Parallel.For(0, iRowCount, fxpmj.akidr, delegate (int k)
                    {
                        Arction.RenderingDefinitions.IntensityRenderingPoint[] oPoints = points[k];
                        for (int i = 0, mTo = iColumnCount; i < mTo; i++)
                        {
                            PointImg ptImg = ChartTools.CalcPointImg(vIntensityValues[k, i].X, bInvert, bTransposeGrid);
                            oPoints[i].X = (float)(xInverseFixedPosition - (ptImg.X - xMin) * dModifierX);
                        }
                    });
                }
                else
                {
                    Parallel.For(0, iRowCount, fxpmj.akidr, delegate (int k)
                    {
                        Arction.RenderingDefinitions.IntensityRenderingPoint[] oPoints = points[k];
                        for (int i = 0, mTo = iColumnCount; i < mTo; i++)
                        {
                            PointImg ptImg = ChartTools.CalcPointImg(vIntensityValues[k, i].X, bInvert, bTransposeGrid);
                            oPoints[i].X = (float)(xStart + (ptImg.X - xMin) * dModifierX);
                        }
                    });
                }
                #endregion
            }

            // Runs for every grid that did not return early. Each cell's Y field is passed to
            // CalcPointImg, and any non-linear Y takes the transformed formula.
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                #region Y axis is Linear
                // Recomputed here because the log X branch leaves dModifierY at 0.
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dModifierY = (fRelateToLayoutHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);

                // On a reversed axis the minimum sits on fRelateToLayoutY and values grow
                // downward.
                if (axisY.m_bReversed)
                {
                    Parallel.For(0, iRowCount, fxpmj.akidr, delegate (int k)
                    {
                        Arction.RenderingDefinitions.IntensityRenderingPoint[] oPoints = points[k];
                        for (int i = 0, mTo = iColumnCount; i < mTo; i++)
                        {
                            PointImg ptImg = ChartTools.CalcPointImg(vIntensityValues[k, i].Y, bInvert, bTransposeGrid);
                            oPoints[i].Y = (float)(fRelateToLayoutY + (ptImg.Y - axisY.m_dMinimum) * dModifierY);
                        }
                    });
                }
                else
                {
                    Parallel.For(0, iRowCount, fxpmj.akidr, delegate (int k)
                    {
                        Arction.RenderingDefinitions.IntensityRenderingPoint[] oPoints = points[k];
                        for (int i = 0, mTo = iColumnCount; i < mTo; i++)
                        {
                            PointImg ptImg = ChartTools.CalcPointImg(vIntensityValues[k, i].Y, bInvert, bTransposeGrid);
                            oPoints[i].Y = (float)(fRelateToLayoutY + fRelateToLayoutHeight - 1 - (ptImg.Y - axisY.m_dMinimum) * dModifierY);
                        }
                    });
                }
                #endregion
            }
            else
            {
                #region Y axis is Log

                if (axisY.m_bReversed)
                {
                    Parallel.For(0, iRowCount, fxpmj.akidr, delegate (int k)
                    {
                        Arction.RenderingDefinitions.IntensityRenderingPoint[] oPoints = points[k];
                        for (int i = 0, mTo = iColumnCount; i < mTo; i++)
                        {
                            PointImg ptImg = ChartTools.CalcPointImg(vIntensityValues[k, i].Y, bInvert, bTransposeGrid);
                            oPoints[i].Y = (float)(fRelateToLayoutY + (axisY.qtdur(ptImg.Y) - axisY.cjlws) * (fRelateToLayoutHeight - 1) / (axisY.cjlwr - axisY.cjlws));
                        }
                    });
                }
                else
                {
                    Parallel.For(0, iRowCount, fxpmj.akidr, delegate (int k)
                    {
                        Arction.RenderingDefinitions.IntensityRenderingPoint[] oPoints = points[k];
                        for (int i = 0, mTo = iColumnCount; i < mTo; i++)
                        {
                            PointImg ptImg = ChartTools.CalcPointImg(vIntensityValues[k, i].Y, bInvert, bTransposeGrid);
                            oPoints[i].Y = (float)(fRelateToLayoutY + fRelateToLayoutHeight - 1 - (axisY.qtdur(ptImg.Y) - axisY.cjlws) * (fRelateToLayoutHeight - 1) / (axisY.cjlwr - axisY.cjlws));
                        }
                    });
                }
                #endregion
            }
        }

        /// <summary>
        /// Rounds to whole pixels and writes into the caller's points array, replacing it only when
        /// it is null or of a different length. X edges and the modifier come from cjlzv and cjlzu
        /// when they exist.
        /// </summary>
        internal void CalcSeriesPoints(int iSeriesCount, PointDouble2D[] vUserPoints, float fY, float fHeight, double xMin, double xMax, AxisX axisX, AxisY axisY, ref Arction.RenderingDefinitions.PointFloat[] points)
        {
            // A null input or a missing cjkkj sets points to null.
            if (vUserPoints == null || cjkkj == null)
            {
                points = null;
                return;
            }

            int iUserPointCount = vUserPoints.Length;
            if (points == null || points.Length != iUserPointCount)
            {
                points = new Arction.RenderingDefinitions.PointFloat[iUserPointCount];
            }

            double dModifierX = 0;
            double dModifierY = 0;

            fxplw freq = axisX.cjlzu;
            double dRange = xMax - xMin;

            // Relate pos. to right edge of graph.
            float fMinimumX = 0;
            float fMaximumX = 0;

            // cjlzv.jrdul supplies the X edges, with the right edge made inclusive by subtracting
            // 1; otherwise the margins do.
            if (axisX.cjlzv != null)
            {
                fMinimumX = axisX.cjlzv.jrdul.Left;
                fMaximumX = axisX.cjlzv.jrdul.Right - 1;
            }
            else
            {
                fMinimumX = m_iMarginLeft;
                fMaximumX = cjkkj.wtefr - m_iMarginRight - 1;
            }

            // cjlzu.mkfmq is taken directly as pixels per unit; otherwise the span is divided by
            // the range, and a zero range gives 0.
            if (freq != null)
                dModifierX = freq.mkfmq;
            else if (dRange != 0.0)
                dModifierX = (cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight) / dRange;

            float x = fMinimumX;
            // A reversed axis starts at fMaximumX with a negative modifier.
            if (axisX.m_bReversed)
            {
                x = fMaximumX;
                dModifierX = -dModifierX;
            }

            dRange = axisY.m_dMaximum - axisY.m_dMinimum;
            if (dRange != 0.0)
                dModifierY = (fHeight - 1) / dRange;

            float y = fY + fHeight - 1;
            if (axisY.m_bReversed)
            {
                y = fY;
                dModifierY = -dModifierY;
            }
            double vMinimumY = axisY.m_dMinimum;

            // When cuikc is true, xMin and xMax come from cjlzv, after the modifier was already
            // derived from the arguments.
            if (axisX.cuikc())
            {
                xMin = axisX.cjlzv.jrdug;
                xMax = axisX.cjlzv.jrduh;
            }

            if (axisX.m_scaleType == ScaleType.Linear
                && axisY.m_scaleType == ScaleType.Linear)
            {
                // Example: x 50, modifier 2, xMin 10 and value 13.3 give 56.6 before rounding.
                for (int i = 0, mTo = iUserPointCount; i < mTo; i++)
                {
                    points[i].X = MathRoutines.RoundToInt(x + (float)((vUserPoints[i].X - xMin) * dModifierX));
                    points[i].Y = MathRoutines.RoundToInt(y - (float)((vUserPoints[i].Y - vMinimumY) * dModifierY));
                }
                return;
            }

            // Non-linear scales pass fHeight - 1 and the already sign-adjusted starts and
            // modifiers.
            CalcNonLinearPoints(vUserPoints, fHeight - 1, xMin, xMax, axisX, axisY, points, dModifierX, dModifierY, x, y, true);
        }

        /// <summary>
        /// Returns a new array of unrounded pixels and always uses the margins and xMin..xMax for
        /// X, never cjlzv or cjlzu.
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat[] CalcXY(PointDouble2D[] vUserPoints, float fRelateToY, float fRelateToHeight, double xMin, double xMax, AxisX axisX, AxisY axisY)
        {
            // Returns null here, unlike the empty array from CalcAbsoluteCoords.
            if (vUserPoints == null || cjkkj == null)
                return null;

            int iPointCount = vUserPoints.Length;
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[iPointCount];

            double dModifierX = 0.0;
            double dModifierY = 0.0;
            double dRange = xMax - xMin;
            if (dRange != 0.0)
                dModifierX = (cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight) / dRange;

            dRange = axisY.m_dMaximum - axisY.m_dMinimum;
            if (dRange != 0.0)
                dModifierY = (fRelateToHeight - 1) / dRange;

            // The start pixels and the modifier signs encode reversal for the linear loop and for
            // CalcNonLinearPoints.
            float x = m_iMarginLeft;
            float y = fRelateToY + fRelateToHeight - 1;

            if (axisX.m_bReversed)
            {
                x = cjkkj.wtefr - m_iMarginRight;
                dModifierX = -dModifierX;
            }
            if (axisY.m_bReversed)
            {
                y = fRelateToY;
                dModifierY = -dModifierY;
            }

            double dMinimumY = axisY.m_dMinimum;

            if (axisX.m_scaleType == ScaleType.Linear
                && axisY.m_scaleType == ScaleType.Linear)
            {
                for (int i = 0; i < iPointCount; i++)
                {
                    points[i].X = x + (float)((vUserPoints[i].X - xMin) * dModifierX);
                    points[i].Y = y - (float)((vUserPoints[i].Y - dMinimumY) * dModifierY);
                }
            }
            else
                CalcNonLinearPoints(vUserPoints, fRelateToHeight - 1, xMin, xMax, axisX, axisY, points, dModifierX, dModifierY, x, y, false);
            return points;
        }

        /// <summary>
        /// A linear axis reuses the caller's start and signed modifier, while a non-linear axis
        /// spreads its qtdur value across the pixel span. points must be at least as long as
        /// vUserPoints.
        /// </summary>
        private void CalcNonLinearPoints(PointDouble2D[] vUserPoints, float relatedToMarginHeight, double xMin, double xMax, AxisX axisX, AxisY axisY, Arction.RenderingDefinitions.PointFloat[] points, double dModifierX, double dModifierY, float x, float y, bool doRoundToInt = true)
        {
            // The width of cjlzv.jrdul when present, otherwise the margin-based width.
            float axisXWidth = 0f;
            if (axisX.cjlzv != null)
            {
                axisXWidth = axisX.cjlzv.jrdul.Width;
            }
            else
            {
                axisXWidth = cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight;
            }

            double vMinimumX = axisX.qtdur(xMin);
            double width = axisX.qtdur(xMax) - vMinimumX;
            // Negating the span makes offsets run leftward from x, which the caller has set to the
            // right edge.
            if (axisX.m_bReversed)
                width = -width;

            double minimumY = axisY.m_dMinimum;

            double v_cljmr = axisY.cjlws;
            double v_cljms = axisY.cjlwr - v_cljmr;
            // A reversed Y span likewise moves points downward from the top y the caller supplied.
            // Example: cjlws 0, cjlwr 3, 300 rows and a transformed value of 1 place the point 100
            // rows above y.
            if (axisY.m_bReversed)
                v_cljms = -v_cljms;

            bool doLinearX = axisX.m_scaleType == ScaleType.Linear;
            bool doLinearY = axisY.m_scaleType == ScaleType.Linear;

            for (int i = 0, mTo = vUserPoints.Length; i < mTo; i++)
            {
                if (doLinearX)
                {
                    points[i].X = x + (float)((vUserPoints[i].X - xMin) * dModifierX);
                }
                else
                    points[i].X = x + (float)((axisX.qtdur(vUserPoints[i].X) - vMinimumX) * axisXWidth / width);

                if (doLinearY)
                    points[i].Y = y - (float)((vUserPoints[i].Y - minimumY) * dModifierY);
                else
                    points[i].Y = y - (float)((axisY.qtdur(vUserPoints[i].Y) - v_cljmr) * relatedToMarginHeight / v_cljms);
                // Rounding comes after both coordinates are set; CalcSeriesPoints requests it and
                // CalcXY does not.
                if (doRoundToInt)
                {
                    points[i].X = MathRoutines.RoundToInt(points[i].X);
                    points[i].Y = MathRoutines.RoundToInt(points[i].Y);
                }
            }
        }

        /// <summary>
        /// Uses the axis's linear range per pixel whatever its scale; an axis that is neither AxisY
        /// nor AxisX yields 0.
        /// </summary>
        internal double ScreenDeltaToUserDelta(AxisXYBase axis, int iScreenDeltaX, int iScreenDeltaY, int iRange = -1, double dRange = -1)
        {
            double dUserDelta = 0.0;
            if (axis is AxisY)
            {
                double dModifier = 0.0;

                float vTop = 0.0f;
                float vSize = 0.0f;

                (axis as AxisY).GetGraphSegmentTopAndHeight(out vTop, out vSize);

                // Example: range 0..100 over a 201-row segment gives 0.5 per pixel, so a 10-pixel
                // move is 5 units.
                double dRelatedGraphHeight = vSize - 1.0f;

                // A one-row segment leaves the modifier, and so the delta, at 0.
                if (dRelatedGraphHeight != 0)
                    dModifier = (axis.m_dMaximum - axis.m_dMinimum) / dRelatedGraphHeight;

                dUserDelta = iScreenDeltaY * dModifier;
                // Only iScreenDeltaY counts for a Y axis; the sign flips when the axis is
                // reversed.
                if (axis.m_bReversed)
                    dUserDelta = -dUserDelta;
            }
            else if (axis is AxisX)
            {
                // Only the X branch needs cjkkj, for its default width.
                if (cjkkj == null) return 0.0;

                double dModifier = 0.0;
                double dRelatedGraphWidth = 0.0;

                // A positive iRange replaces the plot width; the default -1 uses the margins.
                if (0 < iRange)
                    dRelatedGraphWidth = iRange;
                else
                    dRelatedGraphWidth = cjkkj.wtefr - 1 - m_iMarginLeft - m_iMarginRight;

                if (dRelatedGraphWidth != 0)
                {
                    // A non-negative dRange replaces the axis range, so 0 gives a zero delta.
                    // Example: 30 units over 600 pixels is 0.05 per pixel.
                    if (0.0 <= dRange)
                        dModifier = dRange / dRelatedGraphWidth;
                    else
                        dModifier = (axis.m_dMaximum - axis.m_dMinimum) / dRelatedGraphWidth;
                }
                dUserDelta = iScreenDeltaX * dModifier;
                if (axis.m_bReversed)
                    dUserDelta = -dUserDelta;
            }
            return dUserDelta;
        }
    }
}

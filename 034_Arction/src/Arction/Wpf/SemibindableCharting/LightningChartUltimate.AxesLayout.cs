/*
 * Lays out and draws the chart's X axes band by band, and builds triangle geometry for a series'
 * clip regions. LayoutMajorAxes walks an axis's band segments. For each one it narrows the margin
 * fields to that segment and passes it to LayoutMajorAxesSegment. That method runs a fixed order
 * of clipped draw passes between two DrawAnnotaions calls, first with the inner annotation list
 * and then with the outer one. LayoutMinorAxes calls XHD once per band, clipped to the area from
 * GetMargins and the band's vertical range in m_viewXY.XCC. Layout_Prepare and
 * YAxesLayout_SecondPass redo layout work only when a flag or a compared setting calls for it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using BandSegment = A.FI;
using AxisDrawPhase = A.FC;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener, IChartNode, IDisposable
    {
        /// <summary>
        /// Runs only when MAB is set. MAB is cleared before the loop, so each time MAB is set YSC
        /// is called once on each of the first KAB entries of IAB.
        /// </summary>
        private void YAxesLayout_SecondPass()
        {
            if (MAB)
            {
                MAB = false;

                for (int i = 0; i < KAB; i++)
                {
                    IAB[i].YSC();
                }
            }
        }

        /// <summary>
        /// DGD always runs once here. The second block runs when TR is true, and TR can already be
        /// true on entry. In that case DGD and the XCC refresh run again even if none of the
        /// compared settings changed.
        /// </summary>
        private void Layout_Prepare(int Y_axes_layout, int iYAxesCount, int iMarginLeft, int iMarginRight, int iMarginTop, int iMarginBottom, YAxesLayout YAxesLayout)
        {
            //Recalculate major axes parameters again.
            DGD(YAxesLayout);

            // Any difference in the layout value, the Y axis count or one of the four margins
            // against the view's current values triggers a rebuild. EHC runs on any such change,
            // but TR is set only if DSE returns true or legend boxes are auto-spaced.
            if (EAB != Y_axes_layout || KAB != iYAxesCount || iMarginLeft != m_viewXY.m_iMarginLeft || iMarginTop != m_viewXY.m_iMarginTop || iMarginRight != m_viewXY.m_iMarginRight || iMarginBottom != m_viewXY.m_iMarginBottom)
            {
                m_viewXY.EHC();

                if (m_viewXY.DSE())
                {
                    m_viewXY.FHC(false);
                    TR = true;
                }

                if (m_viewXY.m_bAutoSpaceLegendBoxes)
                {
                    LX.OB();
                    TR = true;
                }
            }
            if (TR)
            {
                m_viewXY.EHC();
                // XCC is read both before and after the second DGD call, so the segment info
                // matches the layout that DGD has just produced.
                m_viewXY.XCC = m_viewXY.GetGraphSegmentInfo();

                DGD(YAxesLayout);

                m_viewXY.XCC = m_viewXY.GetGraphSegmentInfo();

                // Clearing TR means later calls skip the second pass until something sets the flag
                // again.
                TR = false;
            }
        }

        /// <summary>
        /// Does nothing when segmentList is null or empty. Otherwise the margin fields are changed
        /// for each segment and put back after the loop.
        /// </summary>
        private void LayoutMajorAxes(int emptyAxisType, int emptyAxisDirection, bool drawDummy, bool bNonrecursiveLayout, int type, AxisX axisX, List<BandSegment> segmentList)
        {
            if (segmentList != null && 0 < segmentList.Count)
            {
                // These four values are overwritten for every segment below and restored after the
                // loop. Callers therefore get back the margins they had before.
                int nOld_m_iMarginLeft = QZ;
                int nOld_m_iMarginRight = SZ;

                int iOld_MarginLeft = m_viewXY.m_iMarginLeft;
                int iOld_MarginRight = m_viewXY.m_iMarginRight;

                bool recalculateLayout = false;
                // When BRC returns true for this axis type, EHC and FHC run, and each segment
                // rectangle is built from the band's own X and width. Otherwise PRE runs and the
                // axis's stored rectangle is reused.
                if (axisX.BRC(emptyAxisType))
                {
                    EHC();
                    FHC();
                    recalculateLayout = true;
                }
                else
                    m_viewXY.PRE();
                m_viewXY.DSE();

                for (int i = 0; i < segmentList.Count; i++)
                {
                    BandSegment bandSegment = segmentList[i];
                    // Narrows the margins to the segment. For example, with KS 800 and a segment
                    // from 50 to 700, QZ and the left margin become 50, and SZ and the right
                    // margin become 800 - 700 = 100.
                    QZ = m_viewXY.m_iMarginLeft = (int)bandSegment.J.Left;
                    SZ = m_viewXY.m_iMarginRight = (int)(KS - bandSegment.J.Right);

                    Rectangle rSegment;
                    if (emptyAxisType == 0)
                    {
                        // WK, or XK for the other axis type, is set to the current segment index
                        // before that segment is laid out.
                        axisX.WK = i;
                        if (recalculateLayout)
                            rSegment = new Rectangle((int)bandSegment.J.X, axisX.UK.Y, (int)bandSegment.J.Width, axisX.UK.Height);
                        else
                            rSegment = axisX.UK;
                    }
                    else
                    {
                        axisX.XK = i;
                        if (recalculateLayout)
                            rSegment = new Rectangle((int)bandSegment.J.X, axisX.UK.Y, (int)bandSegment.J.Width, axisX.UK.Height);
                        else
                            rSegment = axisX.VK;
                    }
                    // The segment's A value is passed as both Minimum and Padding, and C as
                    // Maximum.
                    LayoutMajorAxesSegment(emptyAxisType, emptyAxisDirection, drawDummy, bNonrecursiveLayout, type, bandSegment.A, bandSegment.C, bandSegment.A, rSegment, axisX, i);
                }

                QZ = nOld_m_iMarginLeft;
                SZ = nOld_m_iMarginRight;
                m_viewXY.m_iMarginLeft = iOld_MarginLeft;
                m_viewXY.m_iMarginRight = iOld_MarginRight;
            }
        }

        //Layout axes to a currently active canvas.
        void LayoutMajorAxesSegment(int AxisType,
                  int Direction,
                  bool bDraw,
                  bool bNonrecursiveLayout,
                  int AxisIndex,

                  double Minimum,
                  double Maximum,
                  double Padding,
                  Rectangle rSegment, AxisX axisX,
                  int BandIndex)
        {

            // A segment narrower than one pixel (zero or negative width) draws nothing, including
            // its annotations.
            if (rSegment.Width < 1)
                return;

            BandSegment bandSegment = null;
            // KS, QZ and SZ are saved here and restored at the end. The view's left and right
            // margins are then set from the restored QZ and SZ.
            int nOld_m_iMarginRight = KS;
            int nOld_m_iMarginLeft = QZ;
            int nOld_m_iMarginRight2 = SZ;
            bool recalculateLayout = axisX.BRC(AxisType);
            // Axis type 0 takes CL from ZK.F and its band from ZK.A. Any other type uses ZK.H and
            // ZK.C.
            if (AxisType == 0)
                axisX.CL = axisX.ZK.F;
            else
                axisX.CL = axisX.ZK.H;
            // A negative BandIndex leaves bandSegment null. DL and every pass below then get null
            // instead of a band.
            if (0 <= BandIndex)
            {
                if (AxisType == 0)
                    bandSegment = axisX.ZK.A[BandIndex];
                else
                    bandSegment = axisX.ZK.C[BandIndex];
            }
            axisX.DL = bandSegment;

            // In a nonrecursive layout, the XHD call and the clip set here are skipped.
            if (!bNonrecursiveLayout)
            {
                XHD(axisX, AxisType, Direction, Minimum, Maximum, AxisIndex, bandSegment);
                m_rd.SetClipRect(rSegment);
            }

            // Annotations from the inner list are drawn before any axis pass. The matching call
            // with bInner false comes last, after the clip has been cleared.
            DrawAnnotaions(axisX, Minimum, Maximum, AxisType, Direction, rSegment, true, bandSegment);

            // _featureNumbers[8] gates both blocks of axis passes. When it is zero, only clipping,
            // annotations and the optional draw step below still run.
            if (_featureNumbers[8] > 0)
            {
                OID(axisX, Minimum, Maximum, AxisType, Padding, Direction, recalculateLayout);
                RID(axisX, Minimum, Maximum, AxisType, Padding, Direction);

                m_rd.SetClipRect(rSegment);
                NKD(axisX, Minimum, Maximum, true, AxisType);

                m_rd.SetClipRect(rSegment);
                // LGD, PJD and OJD run here with phase A. LGD, PJD and OJD run again with phase C
                // in the second block, and NGD, NKD and LJD are also called in true/false pairs.
                LGD(axisX, AxisDrawPhase.A, Minimum, Maximum, AxisType, rSegment, recalculateLayout);
                PJD(axisX, AxisDrawPhase.A, Minimum, Maximum, AxisType, rSegment, BandIndex);
                OJD(axisX, AxisDrawPhase.A, AxisType, rSegment);
                NGD(axisX, Minimum, Maximum, AxisType, rSegment, true, recalculateLayout);

                // WJD, and FJD below, are skipped for axis type 1 and for direction 2.
                if (AxisType != 1 && Direction != 2)
                    WJD(axisX, rSegment, recalculateLayout, bandSegment);
            }

            m_rd.SetClipRect(rSegment);

            // JID and DHD run only when bDraw is set, and each is also gated by its own feature
            // number, 8 or 9.
            if (bDraw)
            {
                if (_featureNumbers[8] > 0)
                    JID(axisX, Minimum, Maximum, AxisType, Padding, Direction, recalculateLayout);

                if (_featureNumbers[9] > 0)
                    DHD(axisX);

                if (AxisType != 1 && Direction != 2)
                    m_rd.SetClipRect(rSegment);
            }

            if (_featureNumbers[8] > 0)
            {
                if (AxisType != 1 && Direction != 2)
                    FJD(axisX);

                SKD(axisX, Minimum, Maximum, AxisType, Padding, Direction);
                LJD(axisX, Minimum, Maximum, AxisType, Padding, Direction, true);
                PID(axisX, Minimum, Maximum, AxisType, Padding, Direction);
                LJD(axisX, Minimum, Maximum, AxisType, Padding, Direction, false);
                NGD(axisX, Minimum, Maximum, AxisType, rSegment, false, recalculateLayout);
                OJD(axisX, AxisDrawPhase.C, AxisType, rSegment);

                // Spans from the top of the area down to JS at the segment's horizontal extent.
                // ZJD and the closing NKD call are clipped only horizontally to the segment.
                Rectangle rFullHeight = new Rectangle(rSegment.X, 0, rSegment.Width, JS);

                m_rd.SetClipRect(rSegment);
                PJD(axisX, AxisDrawPhase.C, Minimum, Maximum, AxisType, rSegment, BandIndex);
                LGD(axisX, AxisDrawPhase.C, Minimum, Maximum, AxisType, rSegment, recalculateLayout);

                // Each batched text item in m_viewXY.QCC is passed to MGD with the segment
                // rectangle, under the segment clip.
                foreach (BatchTextDrawItem drawItem in m_viewXY.QCC)
                {
                    MGD(rSegment, drawItem);
                }

                m_rd.SetClipRect(rFullHeight);
                ZJD(axisX, Minimum, Maximum, AxisType, bandSegment);

                m_rd.SetClipRect(rFullHeight);
                NKD(axisX, Minimum, Maximum, false, AxisType);
            }

            // An empty rectangle ends clipping, the same way LayoutMinorAxes resets it. The outer
            // annotations are therefore not limited to the segment.
            m_rd.SetClipRect(Rectangle.Empty);
            DrawAnnotaions(axisX, Minimum, Maximum, AxisType, Direction, rSegment, false, bandSegment);

            KS = nOld_m_iMarginRight;
            QZ = nOld_m_iMarginLeft;
            SZ = nOld_m_iMarginRight2;
            m_viewXY.m_iMarginLeft = QZ;
            m_viewXY.m_iMarginRight = SZ;
        }

        /// <summary>
        /// Lays out the first axesX X axes. Each axis is clipped to its grid segment when that
        /// index is valid, and every axis is laid out with axis type 0 and direction 1.
        /// </summary>
        void LayoutMinorAxes(int axesX)
        {
            for (int j = 0; j < axesX; j++)
            {
                AxisX axisX = m_viewXY.m_listXAxes[j];

                int bandidx = axisX.m_iGridSegmentIndex;

                bool wasClipped = false;
                // An index below zero or past SegmentCount skips clipping, and the axis is laid
                // out unclipped. For example, a band with top 120 and bottom 300 gives a clip 180
                // pixels high at the UK left and width.
                if (bandidx >= 0 && bandidx < m_viewXY.XCC.SegmentCount)
                {
                    axisX.UK = GetMargins(axisX);
                    RectangleF clipRect = new RectangleF((float)axisX.UK.Left, m_viewXY.XCC.SegmentTops[bandidx], (float)axisX.UK.Width, m_viewXY.XCC.SegmentBottoms[bandidx] - m_viewXY.XCC.SegmentTops[bandidx]);
                    m_rd.SetClipRect(clipRect);
                    wasClipped = true;
                }

                // One XHD call is made per band segment, using that band's A and C as the range.
                // When there are no bands, a single call uses the axis's full minimum and maximum
                // with a null band.
                if (axisX.ZK.A != null && 0 < axisX.ZK.A.Count)
                {
                    for (int i = 0; i < axisX.ZK.A.Count; i++)
                    {
                        axisX.WK = i;
                        XHD(axisX, 0, 1, axisX.ZK.A[i].A, axisX.ZK.A[i].C, j, axisX.ZK.A[i]);
                    }
                }
                else
                {
                    axisX.WK = 0;
                    XHD(axisX, 0, 1, axisX.m_dMinimum, axisX.m_dMaximum, j, null);
                }

                // The clip is reset only if this axis set one, so an unclipped axis leaves the
                // current clip as it was.
                if (wasClipped)
                {
                    m_rd.SetClipRect(RectangleF.Empty);
                }
            }
        }

        /// <summary>
        /// System.Drawing.Rectangle is a struct, so changing rectX does not change BDC. When CHC
        /// returns true, the rectangle grows by one pixel on each side: 10,20,300,200 becomes
        /// 9,19,302,202.
        /// </summary>
        private Rectangle GetMargins(AxisX axis)
        {
            Rectangle rectX = m_viewXY.BDC;

            if (m_viewXY.m_tbMarginBorder.CHC())
            {
                rectX.X -= 1;
                rectX.Y -= 1;
                rectX.Width += 2;
                rectX.Height += 2;
            }

            return rectX;
        }

        /// <summary>
        /// NZ is cleared on every call. bInner chooses between JZ and LZ, and only annotations
        /// whose MB is this axis are processed. DrawRotatedStringBatch is called even when NZ stays
        /// empty.
        /// </summary>
        void DrawAnnotaions(AxisX axis, double Minimum, double Maximum, int AxisType, int Direction, Rectangle rectAxis, bool bInner, BandSegment bandSegment = null)
        {
            NZ.Clear();

            if (bInner)
            {
                foreach (AnnotationXY rAnnotation in JZ)
                {
                    // Annotations with F or H unset get XDC on the view before they are drawn.
                    if (rAnnotation.F == null || rAnnotation.H == null)
                    {
                        rAnnotation.XDC(m_viewXY);
                    }

                    if (rAnnotation.MB == axis)
                    {
                        // clean render list
                        rAnnotation.GE.Clear();

                        //Draw it, or rather add its text renderers into the list.
                        QJD(Minimum, Maximum, AxisType, Direction, rectAxis, rAnnotation, bandSegment);

                        //Add text renderers into batch list
                        if (rAnnotation.m_bLayerGrouping)
                        {
                            // GE is refilled by QJD for each matching annotation. Only annotations
                            // with layer grouping add their items to the shared batch.
                            NZ.AddRange(rAnnotation.GE);
                        }
                    }
                }
            }
            else
            {
                foreach (AnnotationXY rAnnotation in LZ)
                {
                    if (rAnnotation.F == null || rAnnotation.H == null)
                    {
                        rAnnotation.XDC(m_viewXY);
                    }

                    if (rAnnotation.MB == axis)
                    {
                        // clean render list
                        rAnnotation.GE.Clear();

                        //Draw it, or rather add its text renderers into the list.
                        QJD(Minimum, Maximum, AxisType, Direction, rectAxis, rAnnotation, bandSegment);

                        //Add text renderers into batch list
                        if (rAnnotation.m_bLayerGrouping)
                        {
                            NZ.AddRange(rAnnotation.GE);
                        }
                    }
                }
            }

            //Draw the list to the GPU
            m_rd.DrawRotatedStringBatch(NZ, false);
        }

        /// <summary>
        /// Returns null when the series has no clip areas, an empty clip array, or a null MB or NB.
        /// Otherwise it returns the triangle draw data built from one rectangle per clip area.
        /// </summary>
        private object GetLogAxes(SeriesBaseXY rSeries, double minX, double maxX, float minY, float maxY)
        {
            //are there any pixel regions?
            ClipArea[] clips = rSeries.BLB;

            if (clips == null || rSeries.MB == null || rSeries.NB == null)
            {
                return null;
            }

            int count = clips.Length;

            if (count == 0)
            {
                return null;
            }

            //initialize the regions
            double[] x_axis = new double[count * 2];
            // Each clip area adds two entries, Begin then End, to either the X arrays or the Y
            // arrays. i and l count the entries filled in each.
            int[] px_axis = new int[count * 2];
            double[] y_axis = new double[count * 2];
            int[] py_axis = new int[count * 2];

            int i = 0, l = 0;

            //range or value
            double dMin_2, dMax_2;

            // The X regions run one pixel past ADC's top and bottom edges, and the Y regions one
            // pixel past its left and right edges.
            float areaX = m_viewXY.ADC.Top - 1;
            float areaX2 = m_viewXY.ADC.Bottom + 1;

            float areaY = m_viewXY.ADC.Left - 1;
            float areaY2 = m_viewXY.ADC.Right + 1;

            //order
            ClipDirection cd_order;
            int px;

            //go over all the defined regions
            for (int j = 0; j < count; j++)
            {
                dMin_2 = clips[j].Begin;
                dMax_2 = clips[j].End;
                cd_order = clips[j].ClipDirection;
                px = clips[j].MarginPixels;

                //in the X-AXIS:
                if (cd_order == ClipDirection.X)
                {
                    //cut regions off if there is nothing visible
                    if (dMin_2 < minX && dMax_2 < minX) continue;
                    // X areas lying entirely below minX or entirely above maxX are dropped. Y
                    // areas are not filtered, and areas with any other direction are ignored.
                    if (dMin_2 > maxX && dMax_2 > maxX) continue;

                    px_axis[i] = px;
                    x_axis[i++] = dMin_2;

                    px_axis[i] = px;
                    x_axis[i++] = dMax_2;
                }
                //IN the Y-AXIS
                else if (cd_order == ClipDirection.Y)
                {
                    py_axis[l] = px;
                    y_axis[l++] = dMin_2;

                    py_axis[l] = px;
                    y_axis[l++] = dMax_2;
                }
            }

            // Room for six vertices, two triangles, per Begin/End pair. For example, two visible X
            // areas and one Y area give i 4 and l 2, so (4 + 2) / 2 * 6 = 18 points.
            PointFloat[] points = new PointFloat[(i + l) / 2 * 6];
            int pointsCount = 0;

            if (i > 0)
            {
                // The arrays are trimmed to the filled length before conversion, so GRC sees only
                // real Begin/End values.
                if (i != count * 2) { Array.Resize<Double>(ref x_axis, i); Array.Resize<int>(ref px_axis, i); }

                float[] pixelCoordinatesX = rSeries.MB.GRC(x_axis, minX, maxX);

                float rectMin, rectMax;
                float marginPixels;
                for (int j = 0; j < i; j += 2)
                {
                    marginPixels = (float)px_axis[j];
                    // The pixel order can be reversed, so the smaller coordinate is taken as
                    // rectMin. For example, 100 and 40 with a margin of 2 give 38 to 102.
                    if (pixelCoordinatesX[j] < pixelCoordinatesX[j + 1])
                    {
                        rectMin = pixelCoordinatesX[j] - marginPixels;
                        rectMax = pixelCoordinatesX[j + 1] + marginPixels;
                    }
                    else
                    {
                        rectMin = pixelCoordinatesX[j + 1] - marginPixels;
                        rectMax = pixelCoordinatesX[j] + marginPixels;
                    }

                    // A pair only adds vertices when rectMax is greater than rectMin. The two
                    // triangles are (min,top)(max,top)(max,bottom) and
                    // (min,top)(max,bottom)(min,bottom).
                    if (rectMax > rectMin)
                    {
                        points[pointsCount].X = rectMin;
                        points[pointsCount++].Y = areaX;

                        points[pointsCount].X = rectMax;
                        points[pointsCount++].Y = areaX;

                        points[pointsCount].X = rectMax;
                        points[pointsCount++].Y = areaX2;

                        points[pointsCount].X = rectMin;
                        points[pointsCount++].Y = areaX;

                        points[pointsCount].X = rectMax;
                        points[pointsCount++].Y = areaX2;

                        points[pointsCount].X = rectMin;
                        points[pointsCount++].Y = areaX2;
                    }
                }
            }

            if (l > 0)
            {
                if (l != count * 2) { Array.Resize<Double>(ref y_axis, l); Array.Resize<int>(ref py_axis, l); }

                // Y values go through rSeries.NB.HRC with minY and maxY, just as the X values went
                // through MB.GRC.
                float[] pixelCoordinatesY = rSeries.NB.HRC(y_axis, minY, maxY, false);

                float rectMin, rectMax;
                float marginPixels;

                for (int j = 0; j < l; j += 2)
                {
                    marginPixels = (float)py_axis[j];

                    if (pixelCoordinatesY[j] < pixelCoordinatesY[j + 1])
                    {
                        rectMin = pixelCoordinatesY[j] - marginPixels;
                        rectMax = pixelCoordinatesY[j + 1] + marginPixels;
                    }
                    else
                    {
                        rectMin = pixelCoordinatesY[j + 1] - marginPixels;
                        rectMax = pixelCoordinatesY[j] + marginPixels;
                    }

                    // Same two-triangle layout as for X, with the band crossing the full width and
                    // its vertical extent set by the converted pixels and the margin.
                    if (rectMax > rectMin)
                    {
                        points[pointsCount].X = areaY;
                        points[pointsCount++].Y = rectMin;

                        points[pointsCount].X = areaY2;
                        points[pointsCount++].Y = rectMin;

                        points[pointsCount].X = areaY2;
                        points[pointsCount++].Y = rectMax;

                        points[pointsCount].X = areaY;
                        points[pointsCount++].Y = rectMin;

                        points[pointsCount].X = areaY2;
                        points[pointsCount++].Y = rectMax;

                        points[pointsCount].X = areaY;
                        points[pointsCount++].Y = rectMax;
                    }
                } // for
            }

            // The whole points array is passed on, sized from the pair count. The array is empty
            // only when no pairs were collected at all.
            if (points.Length > 0)
                return m_rd.MakeTriangleDrawData(points, -1, true);
            else
                return null;

        }

    }
}

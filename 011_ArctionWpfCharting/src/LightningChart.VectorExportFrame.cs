/*
 * Renders one frame of the XY view through a supplied drawer. dmwzp wraps the drawer in a new
 * fxpqq held in wtenx and lays out margins, axes and the graph area. It then draws grids, series,
 * axes and annotations in a fixed back-to-front order, and its finally block calls dmwzv with the
 * saved draw type. RenderXAxis gives each X axis one clip column, or two columns (cjlzm and cjlzn)
 * when a sweeping axis has scrolled into its gap. RenderSegments and RenderAnnotationsPerSegment
 * walk the axis segment lists, overwriting wtemx, wtemz and the view's side margins with each
 * segment's bounds, and RenderSegment draws one segment. All of them share wtenx, its qpnif clip
 * and those width and offset fields, and each helper saves and restores them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Annotations;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>
        /// The two early returns for a missing view or an empty axis list sit outside the try, so
        /// dmwzv in the finally block runs only for calls that get past them. Every later return,
        /// and the ChartException for an invalid Y segment, still passes through the finally block.
        /// </summary>
        private void dmwzp(fxpqm drawer)
        {
            if (m_viewXY == null)
            {
                return;
            }

            m_viewXY.yvwgk(this);
            if (m_viewXY.m_listXAxes == null || 1 > m_viewXY.m_listXAxes.Count ||
                m_viewXY.m_listYAxes == null || 1 > m_viewXY.m_listYAxes.Count)
            {
                return;
            }
            // The update type from dmwmb is copied into the render options only when they exist;
            // with no options it is discarded.
            dmwmb(out ChartUpdateTypes updateType);
            if (m_renderOptions != null)
            {
                m_renderOptions.UpdateType = updateType;
            }

            dmwir();
            // The draw type in wtefe is saved here and handed to dmwzv in the finally block,
            // because the following lines replace it with the drawer's yphqk for the rest of this
            // frame.
            var previousDrawType = wtefe;
            try
            {
                // The new fxpqq wrapping the drawer becomes wtenx, which every drawing helper
                // below and the three Render methods use for clipping and output.
                wtenx = new fxpqq(drawer, this);
                dmwin(wtenx);
                wtefe = drawer.yphqk;
                if (m_viewXY.m_autoLabelLocator != null)
                {
                    m_viewXY.m_autoLabelLocator.m_bRecalculate = true;
                }
                wtenx.brtwk = false;

                // wteob is reset to empty before dmwzy runs; later, both the clear step and the
                // axis-line pass clip to whatever wteob then holds.
                wteob = RectangleRD.Empty;
                dmwzy();

                // Title height is measured only once. A cjkzr below zero marks it as not yet
                // computed, and the value stored is the Height of the size qtdvg returns for the
                // title text, cjkkm, the angle and wtejf.
                if (m_title != null && m_title.m_bVisible && !m_title.cjklq && m_title.cjkzr < 0)
                {
                    m_title.cjkzr = Arction.Wpf.Charting.Axes.AxisBase.qtdvg(m_title.m_strTitleText, m_title.cjkkm, m_title.m_dAngle, wtejf).Height;
                }
                // The cast truncates each margin to int, e.g. a Left of 40.7 becomes 40. The value
                // goes both into the view's integer margin fields and into locals that are later
                // handed to dmwue.
                var marginLeft = m_viewXY.m_iMarginLeft = (int)m_viewXY.m_margins.Left;
                var marginRight = m_viewXY.m_iMarginRight = (int)m_viewXY.m_margins.Right;
                var marginTop = m_viewXY.m_iMarginTop = (int)m_viewXY.m_margins.Top;
                var marginBottom = m_viewXY.m_iMarginBottom = (int)m_viewXY.m_margins.Bottom;

                // Both layout calls get wtefr minus the offsets wtemx and wtemz; for example,
                // wtefr 800 with offsets 10 and 20 gives 770.
                m_viewXY.tfaen(wtefr - wtemx - wtemz, wtejf);
                m_viewXY.tfaeo(wtefr - wtemx - wtemz, wtejf);
                wteku.tltgl(m_viewXY, wtejf, wtefr, wtefq, 5, wteik);

                // cjkrl holds the segment info (count, tops, bottoms) that RenderXAxis uses to
                // clip each axis to its grid segment row. It is read again after the Y-axis layout
                // and once more after the graph area is known, so it matches the final geometry.
                m_viewXY.cjkrl = m_viewXY.GetGraphSegmentInfo();
                // tfaek returns a negative value when no Y axis refers to an invalid segment. Any
                // index of zero or more aborts the frame with a ChartException that names that
                // index.
                var invalidSegmentIndex = m_viewXY.tfaek();
                if (0 <= invalidSegmentIndex)
                {
                    throw new ChartException(this, MessageType.InvalidSegmentForYAxis, "SegmentIndex = " + invalidSegmentIndex.ToString(), false);
                }

                // Without an axis layout object, Y axes fall back to the Layered layout.
                var yAxesLayout = YAxesLayout.Layered;
                if (m_viewXY.m_axisLayout != null)
                {
                    yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
                }

                // After multi-Y-axis, Layout calculation I update visibility rectangles
                m_viewXY.cjkrl = m_viewXY.GetGraphSegmentInfo();
                dmwue(wtenj, wtenp, marginLeft, marginRight, marginTop, marginBottom, yAxesLayout);

                wteev = true;

                // For draw type wayrs the transforms are shifted by wtegj, with the Y offset cast
                // to int (and both offsets cast for brtwb). Any other draw type clips to wteob,
                // clears with m_iColorRenderDeviceClear and resets both transforms.
                if (wtefe == fxpkg.wayrs)
                {
                    if (wtenx.brtwa != null)
                    {
                        wtenx.brtwa.TranslateTransform(wtegj.X, (int)(wtegj.Y));
                    }

                    if (wtenx.brtwb != null)
                    {
                        wtenx.brtwb.rscbx((int)(wtegj.X), (int)(wtegj.Y));
                    }
                }
                else
                {
                    wtenx.qpnif(wteob);
                    wtenx.qpnhz(m_iColorRenderDeviceClear);

                    if (wtenx.brtwa != null)
                    {
                        wtenx.brtwa.ResetTransform();
                    }

                    if (wtenx.brtwb != null)
                    {
                        wtenx.brtwb.rscbt();
                    }
                }

                // Per-axis state on each Y axis is reset before the graph area is calculated.
                // cjmbr is cleared only on axes without custom ticks, so custom tick data carries
                // over.
                if (m_viewXY.m_listYAxes != null)
                {
                    foreach (var axisY in m_viewXY.m_listYAxes ?? Enumerable.Empty<Arction.Wpf.Charting.Axes.AxisY>())
                    {
                        axisY.cjmbo = false;
                        axisY.cjlwo = -1;

                        if (!axisY.m_bCustomTicksEnabled)
                        {
                            axisY.cjmbr = null;
                        }
                    }
                }

                // Calculate graph area, which can be then used to calculate texts for tick marks.
                m_viewXY.tfaeo(wtefr - wtemx - wtemz, wtejf);
                m_viewXY.tfaem();

                // cjkro is the graph area computed by xotnx. wtenz is recreated for that area and
                // wteoa for the whole wtefr by wtefq surface, each previous object being disposed
                // first.
                m_viewXY.cjkro = m_viewXY.xotnx();

                if (wtenz != null)
                {
                    wtenz.Dispose();
                }
                wtenz = wtenx.qpnib(m_viewXY.cjkro, 0, ColorRD.White, ColorRD.White, 0);

                if (wteoa != null)
                {
                    wteoa.Dispose();
                }
                wteoa = wtenx.qpnib((new RectangleRD(0, 0, wtefr, wtefq)), 0, ColorRD.White, ColorRD.White, 0);

                // A graph area with zero or negative width or height ends the frame. Before that
                // it may run dmxcj when feature slot 8 is positive, recomputes the area and calls
                // dmwud.
                if (m_viewXY.cjkro.Width <= 0 || m_viewXY.cjkro.Height <= 0)
                {
                    if (_featureNumbers[8] > 0)
                    {
                        dmxcj();
                    }

                    // Recalculate in order to eliminate empty text sets in cjkre
                    m_viewXY.cjkro = m_viewXY.xotnx();


                    // The margin message is posted only when automatic margin adjustment is off
                    // and both wtefr and wtefq exceed 1.
                    if (false == m_viewXY.m_axisLayout.m_bAutoAdjustMargins && 1 < wtefr && 1 < wtefq)
                    {
                        dmwob(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, "MessageWarningInvalidDrawAreaMargins", "", false, null);
                    }
                    dmwud();
                    return;
                }

                m_viewXY.cjkrl = m_viewXY.GetGraphSegmentInfo();
                // A null axis list is recorded as a count of zero.
                m_viewXY.m_iPreviousTimerRoundYAxisCount = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes.Count : 0;
                m_viewXY.m_iPreviousTimerRoundXAxisCount = (m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes.Count : 0;

                // cjkrp starts as a field-by-field copy of the graph area; it is shrunk further
                // once the early exits below have been passed.
                m_viewXY.cjkrp.X = m_viewXY.cjkro.X;
                m_viewXY.cjkrp.Y = m_viewXY.cjkro.Y;
                m_viewXY.cjkrp.Width = m_viewXY.cjkro.Width;
                m_viewXY.cjkrp.Height = m_viewXY.cjkro.Height;

                // features keeps the array reference read before dmxcg. If dmxcg assigns a new
                // array to _featureNumbers, checks on features still see the earlier array, while
                // lines that read _featureNumbers directly see the new one.
                var features = _featureNumbers;
                dmxcg();

                // When neither slot 8 nor slot 9 is positive nothing is drawn. dmwzv is called
                // here with true, and the finally block then calls it again with false.
                if (features[8] <= 0 && features[9] <= 0)
                {
                    dmwzv(previousDrawType, true);
                    dmwud();
                    return;
                }


                dmxcf();

                // graphArea keeps the area as it was before the one-pixel adjustments below, so it
                // can be put back after the series pass when the draw type is wayrs.
                var graphArea = m_viewXY.cjkro;

                if (wteen.m_tbMarginBorder.vikop())
                {
                    dmxce();
                }

                // cjkrp becomes the interior one pixel in from every side, while cjkro only moves
                // its origin by one and loses one pixel of size. For cjkro (10,20,100,50) the
                // result is cjkrp (11,21,98,48) and cjkro (11,21,99,49).
                m_viewXY.cjkrp.X = m_viewXY.cjkro.X + 1;
                m_viewXY.cjkrp.Y = m_viewXY.cjkro.Y + 1;
                m_viewXY.cjkrp.Width = m_viewXY.cjkro.Width - 2;
                m_viewXY.cjkrp.Height = m_viewXY.cjkro.Height - 2;

                //Extend by one
                m_viewXY.cjkro.X = m_viewXY.cjkro.X + 1;
                m_viewXY.cjkro.Y = m_viewXY.cjkro.Y + 1;
                m_viewXY.cjkro.Width = m_viewXY.cjkro.Width - 1;
                m_viewXY.cjkro.Height = m_viewXY.cjkro.Height - 1;

                wtenx.qpnif(m_viewXY.cjkrp);

                // The current transform is captured from brtwb.xtadd or brtwa.Transform, chosen by
                // wtenw's draw type, and written back after the map pass. Any transform change
                // made while drawing maps therefore does not carry into the series pass.
                System.Drawing.Drawing2D.Matrix transform = null;
                if (wtenw.yphqk == fxpkg.wayrw)
                {
                    transform = wtenx.brtwb.xtadd;
                }
                else
                {
                    transform = wtenx.brtwa.Transform;
                }

                // When dmwut returns true, the frame ends before any axis binding.
                if (dmwut())
                {
                    dmwud();
                    return;
                }

                // hasSegments becomes true once any X axis has a non-empty nwegk list after cuiku.
                // With none, there is nothing to draw and the frame ends.
                bool hasSegments = false;

                #region BIND MIN MAX

                if (m_viewXY.m_listXAxes != null)
                {
                    var xAxes = m_viewXY.m_listXAxes;
                    foreach (var axisX in xAxes ?? Enumerable.Empty<Arction.Wpf.Charting.Axes.AxisX>())
                    {
                        axisX.cuiku(wtefr, wtefq, wtemx, wtemy, wtemz, wtena);

                        if (axisX.cjlzr.nwegk != null && 0 < axisX.cjlzr.nwegk.Count)
                        {
                            hasSegments = true;
                        }
                    }
                }

                if (!hasSegments)
                {
                    dmwud();
                    return;
                }

                #endregion

                #region ShadowDraw

                // paintMaps stays true unless the map's m_iRenderIntensitySeriesBeforeLayerIndex
                // is zero or more. In that case dmxah(true) runs here, and maps are then drawn per
                // axis by dmxaf in the loop below instead of inside RenderSegment.
                bool paintMaps = true;
                if (m_viewXY.m_map != null && _featureNumbers[9] > 0)
                {
                    dmwvb();
                    wtemd = true;
                    dmwvc();
                    dmwzz(false);

                    if (m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
                    {
                        dmxab();
                    }
                    else
                    {
                        paintMaps = false;
                        dmxah(true);
                    }

                    dmwzz(true);
                    dmxaa();
                    wtemd = true;
                }

                if (wtenw.yphqk == fxpkg.wayrw)
                {
                    wtenx.brtwb.xtadd = transform;
                }
                else
                {
                    wtenx.brtwa.Transform = transform;
                }

                wtenx.qpnif(m_viewXY.cjkrp);

                if (m_viewXY.m_listXAxes != null)
                {
                    var xAxes = m_viewXY.m_listXAxes;
                    // Static triggering grids marked Behind are drawn here, before any series;
                    // those not marked Behind are drawn after each axis's series in the main loop.
                    // The minor grid is drawn only when the major grid options are visible as
                    // well.
                    foreach (var triggeringAxis in xAxes ?? Enumerable.Empty<Arction.Wpf.Charting.Axes.AxisX>())
                    {
                        if (triggeringAxis.m_enumScrollMode == XAxisScrollMode.Triggering &&
                            triggeringAxis.m_triggering.m_staticXGridMajorOptions.m_bVisible)
                        {
                            if (triggeringAxis.m_triggering.m_staticXGridMinorOptions.m_bVisible &&
                                triggeringAxis.m_triggering.m_staticXGridMinorOptions.m_bBehind)
                            {
                                dmxcd(triggeringAxis);
                            }
                            if (triggeringAxis.m_triggering.m_staticXGridMajorOptions.m_bBehind)
                            {
                                dmxcc(triggeringAxis);
                            }
                        }

                        if (false == paintMaps && _featureNumbers[9] > 0)
                        {
                            dmxaf(triggeringAxis);
                        }
                    }
                }

                #endregion

                #region DRAW AXIS, SERIES

                // noSweeping turns false as soon as any X axis uses Sweeping mode. The
                // behind-series dmwzu step is then skipped, and RenderSegment calls dmxbm for each
                // segment.
                bool noSweeping = true;
                int xAxisCount = (m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes.Count : 0;
                for (int i = 0; i < xAxisCount; ++i)
                {
                    if (XAxisScrollMode.Sweeping == m_viewXY.m_listXAxes[i].m_enumScrollMode)
                    {
                        noSweeping = false;
                    }
                }

                // With grids behind series, dmwzu runs only when no axis sweeps, but dmxbw(false,
                // true) always runs. With grids in front, both run after the series loop whatever
                // the scroll modes.
                if (GridVisibilityOrder.BehindSeries == m_viewXY.m_axisLayout.m_gridVisibilityOrder)
                {
                    if (noSweeping)
                    {
                        dmwzu(xAxisCount);
                    }
                    dmxbw(false, true);
                }

                // cjlac is set on every band and constant line before the series loop.
                if (m_viewXY.m_listBands != null)
                {
                    foreach (var band in m_viewXY.m_listBands ?? Enumerable.Empty<Band>())
                    {
                        band.cjlac = true;
                    }
                }

                if (m_viewXY.m_listConstantLineSeries != null)
                {
                    foreach (var constLine in m_viewXY.m_listConstantLineSeries ?? Enumerable.Empty<ConstantLine>())
                    {
                        constLine.cjlac = true;
                    }
                }

                dmwqc();

                // wtefs to wtefv receive copies of the height, width and both offsets before the
                // per-axis rendering, which overwrites wtemx and wtemz for each segment.
                wtefs = wtefq;
                wteft = wtefr;
                wtefu = wtemx;
                wtefv = wtemz;

                for (int i = 0; i < xAxisCount; ++i)
                {
                    var axisX = m_viewXY.m_listXAxes[i];
                    if (axisX != null)
                    {
                        axisX.yvwgk(m_viewXY);
                    }
                    bool sweeping = (XAxisScrollMode.Sweeping == axisX.m_enumScrollMode);

                    // This first pass draws series and axis items. The second pass further down,
                    // with areBehindAxes true, draws only annotations.
                    RenderXAxis(paintMaps, noSweeping, i, axisX, sweeping);

                    if (axisX.m_triggering != null && axisX.m_triggering.m_staticXGridMajorOptions != null &&
                        axisX.m_triggering.m_staticXGridMajorOptions.m_bVisible)
                    {
                        if (axisX.m_triggering.m_staticXGridMinorOptions.m_bVisible &&
                            !axisX.m_triggering.m_staticXGridMinorOptions.m_bBehind)
                        {
                            dmxcd(axisX);
                        }
                        if (!axisX.m_triggering.m_staticXGridMajorOptions.m_bBehind)
                        {
                            dmxcc(axisX);
                        }
                    }
                }

                if (GridVisibilityOrder.FrontOfSeries == m_viewXY.m_axisLayout.m_gridVisibilityOrder)
                {
                    dmwzu(xAxisCount);
                    dmxbw(false, true);
                }

                dmxal();
                dmxbw(true, false);

                // wtenr requests a one-time tgpsd call on the first wtenp entries of wtenn; the
                // flag is cleared first, so each request is acted on once.
                if (wtenr)
                {
                    wtenr = false;
                    for (int i = 0; i < wtenp; ++i)
                    {
                        wtenn[i].tgpsd();
                    }
                }

                wtenx.qpnie();
                // For wayrs, the graph area is put back to its value before the one-pixel shift,
                // and the margin border is drawn again through dmxce.
                if (wtefe == fxpkg.wayrs)
                {
                    m_viewXY.cjkro = graphArea;
                    if (wteen.m_tbMarginBorder.vikop())
                    {
                        dmxce();
                    }
                }

                #endregion

                #region DRAW AXIS LINES, TICKS, TEXT

                // The axis-line and annotation pass clips to wteob rather than to the interior
                // cjkrp used by the series pass.
                wtenx.qpnif(wteob);

                if (features[8] > 0)
                {
                    dmxak();
                    dmxai();
                }

                // Each call here ends in RenderAnnotationsPerSegment with behind and areBehindAxes
                // both false, in every branch of RenderXAxis. Only visible annotations whose
                // m_bBehind and m_bRenderBehindAxes are false are drawn in this pass.
                for (int i = 0; i < xAxisCount; ++i)
                {
                    var axis = m_viewXY.m_listXAxes[i];
                    RenderXAxis(paintMaps, noSweeping, i, axis, XAxisScrollMode.Sweeping == axis.m_enumScrollMode, true);
                }

                #endregion

                #region Polygon cleanup
                // Polygon draw data is freed with FreeDrawData(false) only after every pass that
                // draws polygons has run.
                if (m_viewXY.m_listPolygonSeries != null)
                {
                    var polygonSeriesList = m_viewXY.m_listPolygonSeries;
                    foreach (var polygon in polygonSeriesList ?? Enumerable.Empty<Arction.Wpf.Charting.SeriesXY.PolygonSeries>())
                    {
                        polygon.FreeDrawData(false);
                    }
                }
                #endregion

                #region Software Rendering

                if (features[8] > 0)
                {

                    // When slot 8 is positive, tltgl runs again with the same arguments as during
                    // layout, followed by dmxcj and dmxaj.
                    wteku.tltgl(m_viewXY, wtejf, wtefr, wtefq, 5, wteik);

                    dmxcj();
                    dmxaj(m_viewXY);
                }

                #region Evaluate

                // The licence status (KW, 011 reads it here as wtejz): status 1 with wtejd or IsAcademic ends the frame through dmwlr or dmwlp. Status
                // 2 calls dmwln and continues.
                if (GetLicenseStatusCode() == 1)
                {
                    if (wtejd)
                    {
                        dmwlr();
                        return;
                    }

                    if (KW != null && KW.IsAcademic)
                    {
                        dmwlp();
                        return;
                    }
                }
                else if (GetLicenseStatusCode() == 2)
                {
                    dmwln();
                }
                #endregion

                #endregion

            }
            finally
            {
                // Runs for every path that entered the try, including early returns and
                // exceptions, and passes the draw type saved before wtefe was replaced.
                dmwzv(previousDrawType, false);
            }
        }

        /// <summary>
        /// Render axis lines and series as specified.
        /// </summary>
        /// <param name="paintMaps">True, if map layers should be rendered also.</param>
        /// <param name="noSweeping">True if no X axis uses sweeping scroll mode.</param>
        /// <param name="axisIndex">Index of the X axis.</param>
        /// <param name="axisX">XAxis.</param>
        /// <param name="sweeping">True if scroll mode is sweeping.</param>
        /// <param name="areBehindAxes">Internal use</param>
        private void RenderXAxis(bool paintMaps, bool noSweeping, int axisIndex, AxisX axisX, bool sweeping, bool areBehindAxes = false)
        {
            #region Variable decl.
            // partCount stays 1 unless a sweeping axis has scrolled into the gap; the axis is then
            // drawn as two columns.
            int partCount = 1;
            #endregion


            if (sweeping)
            {
                // gap converts the percentage into axis units. With minimum 0, maximum 100 and 10
                // percent, range is 100 and gap is 10, so a scroll position of 95 (above 90)
                // selects two parts, while 85 keeps one.
                double range = axisX.m_dMaximum - axisX.m_dMinimum;
                double gap = axisX.m_dSweepingGapPercents * range / 100;
                if (axisX.m_dScrollPos > axisX.m_dMaximum - gap)
                {
                    partCount = 2;
                }

                if (partCount == 1)
                {
                    // With a single part, the axis column is the interior rectangle, grown by one
                    // pixel on every side when the margin border's vikoo is true.
                    axisX.cjlzm = m_viewXY.cjkrp;

                    if (m_viewXY.m_tbMarginBorder.vikoo())
                    {
                        axisX.cjlzm.X -= 1;
                        axisX.cjlzm.Y -= 1;
                        axisX.cjlzm.Width += 2;
                        axisX.cjlzm.Height += 2;
                    }

                    // When the axis's grid segment index lies within cjkrl's segment count, the
                    // clip is limited vertically to that segment's top and bottom. A negative or
                    // too large index falls back to the whole column.
                    int singleSegmentIndex = axisX.m_iGridSegmentIndex;
                    if (0 <= singleSegmentIndex && singleSegmentIndex < m_viewXY.cjkrl.SegmentCount)
                    {
                        RectangleRD singleClip
                            = new RectangleRD(axisX.cjlzm.Left,
                                m_viewXY.cjkrl.SegmentTops[singleSegmentIndex],
                                axisX.cjlzm.Width,
                                m_viewXY.cjkrl.SegmentBottoms[singleSegmentIndex] - m_viewXY.cjkrl.SegmentTops[singleSegmentIndex]);
                        wtenx.qpnif(singleClip);
                    }
                    else
                    {
                        wtenx.qpnif(axisX.cjlzm);
                    }



                    if (areBehindAxes)
                    {
                        RenderAnnotationsPerSegment(axisX, 0, 1, axisX.cjlzr.nwegk, false, false);
                    }
                    else
                    {
                        RenderSegments(0, 1, paintMaps, noSweeping, axisIndex, axisX, axisX.cjlzr.nwegk);
                    }
                    return;
                }

                // sweepStart is where the first column begins in axis units. With scroll 95, range
                // 100 and gap 10 it is 5, so the first part runs from the coordinate of 5 to one
                // pixel before wtefr minus the right margin.
                double sweepStart = axisX.m_dScrollPos - range + gap;

                axisX.cjlzm.X = MathRoutines.RoundToInt(axisX.ValueToCoord(sweepStart, false));
                axisX.cjlzm.Y = m_viewXY.cjkrp.Y;
                axisX.cjlzm.Height = m_viewXY.cjkrp.Height;
                axisX.cjlzm.Width = wtefr - m_viewXY.m_iMarginRight - axisX.cjlzm.X - 1;

                // A reversed axis mirrors this: the first part starts at the left edge of cjkrp
                // and stops one pixel before the coordinate of sweepStart.
                if (axisX.m_bReversed)
                {
                    int left = (int)m_viewXY.cjkrp.X;
                    axisX.cjlzm.X = left;
                    axisX.cjlzm.Width = MathRoutines.RoundToInt(axisX.ValueToCoord(sweepStart, false)) - left - 1;
                }

                axisX.cjlzm.Y = m_viewXY.cjkrp.Y;
                axisX.cjlzm.Height = m_viewXY.cjkrp.Height;

                // With vikoo true, the first column grows one pixel up, one down and one to the
                // right; the second column, below, grows one up, one down and one to the left.
                if (m_viewXY.m_tbMarginBorder.vikoo())
                {
                    axisX.cjlzm.Y -= 1;
                    axisX.cjlzm.Height += 2;
                    axisX.cjlzm.Width += 1;
                }

                RectangleRD graphArea = m_viewXY.cjkrp;
                // gapWidth is the gap in pixels of the plot width between the margins; with wtefr
                // 1000, margins of 50 and 50, and 10 percent, it is 90.
                int gapWidth = MathRoutines.RoundToInt((wtefr - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axisX.m_dSweepingGapPercents / 100);
                if (axisX.m_bReversed)
                {
                    // Reversed: the second column starts at the coordinate cuike gives for scroll
                    // position minus range and runs to the graph area's right edge. If that start
                    // minus gapWidth would pass the left edge, the width becomes the graph width
                    // minus gapWidth instead.
                    int scrollCoord = MathRoutines.RoundToInt(axisX.cuike(axisX.m_dScrollPos - range, false, null));
                    axisX.cjlzn.X = scrollCoord;

                    if (scrollCoord - gapWidth < graphArea.Left)
                    {
                        axisX.cjlzn.Width = graphArea.Right - graphArea.Left - gapWidth;
                    }
                    else
                    {
                        axisX.cjlzn.Width = graphArea.Right - scrollCoord;
                    }
                }
                else
                {
                    // Non-reversed: the second column runs from the graph area's left edge to that
                    // coordinate. If the coordinate plus gapWidth passes the right plot edge, the
                    // start moves right by the overflow; for example, coordinate 920, gap 90 and
                    // edge 950 move X right by 60.
                    int scrollCoord = MathRoutines.RoundToInt(axisX.cuike(axisX.m_dScrollPos - range, false, null));
                    axisX.cjlzn.X = graphArea.X;
                    if (scrollCoord + gapWidth > wtefr - m_viewXY.m_iMarginRight)
                    {
                        axisX.cjlzn.X += scrollCoord + gapWidth - (wtefr - m_viewXY.m_iMarginRight);
                    }
                    axisX.cjlzn.Width = scrollCoord - axisX.cjlzn.X;
                }

                axisX.cjlzn.Y = graphArea.Y;
                axisX.cjlzn.Height = graphArea.Height;

                if (m_viewXY.m_tbMarginBorder.vikoo())
                {
                    axisX.cjlzn.X -= 1;
                    axisX.cjlzn.Y -= 1;
                    axisX.cjlzn.Height += 2;
                    axisX.cjlzn.Width += 1;
                }


                int firstSegmentIndex = axisX.m_iGridSegmentIndex;
                if (0 <= firstSegmentIndex && firstSegmentIndex < m_viewXY.cjkrl.SegmentCount)
                {
                    RectangleRD firstClip
                        = new RectangleRD(axisX.cjlzm.Left,
                            m_viewXY.cjkrl.SegmentTops[firstSegmentIndex],
                            axisX.cjlzm.Width,
                            m_viewXY.cjkrl.SegmentBottoms[firstSegmentIndex] - m_viewXY.cjkrl.SegmentTops[firstSegmentIndex]);
                    wtenx.qpnif(firstClip);
                }
                else
                {
                    wtenx.qpnif(axisX.cjlzm);
                }


                #region Axis line and tick for first Sweeping Part
                // cjlzo is reset to 0 before part 0, and the segment loops then set it per
                // segment. If the first column has no width, or this is the annotation pass, only
                // annotations are drawn for it.
                axisX.cjlzo = 0;
                if (areBehindAxes || axisX.cjlzm.Width <= 0)
                {
                    RenderAnnotationsPerSegment(axisX, 0, 2, axisX.cjlzr.nwegk, false, !areBehindAxes);
                }
                else
                {
                    RenderSegments(0, 2, paintMaps, noSweeping, axisIndex, axisX, axisX.cjlzr.nwegk);
                }
                #endregion
                // After part 0, cjlzm is stretched to full height (Y 0, height wtefq) and the clip
                // is cleared. Split clips for part 1, which take Y and height from cjlzm,
                // therefore span the full height.
                axisX.cjlzm.Y = 0;
                axisX.cjlzm.Height = wtefq;
                wtenx.qpnif(RectangleRD.Empty);



                // The second column is drawn only when it has positive width, using the nwegl
                // segment list as part 1 of 2.
                if (axisX.cjlzn.Width > 0)
                {
                    int secondSegmentIndex = axisX.m_iGridSegmentIndex;
                    if (0 <= secondSegmentIndex && secondSegmentIndex < m_viewXY.cjkrl.SegmentCount)
                    {
                        RectangleRD secondClip
                            = new RectangleRD(axisX.cjlzn.Left,
                                m_viewXY.cjkrl.SegmentTops[secondSegmentIndex],
                                axisX.cjlzn.Width,
                                m_viewXY.cjkrl.SegmentBottoms[secondSegmentIndex] - m_viewXY.cjkrl.SegmentTops[secondSegmentIndex]);
                        wtenx.qpnif(secondClip);
                    }
                    else
                    {
                        wtenx.qpnif(axisX.cjlzn);
                    }

                    #region Axis line and tick for second Sweeping Part
                    if (areBehindAxes || axisX.cjlzn.Width <= 0)
                    {
                        RenderAnnotationsPerSegment(axisX, 1, 2, axisX.cjlzr.nwegl, false, !areBehindAxes);
                    }
                    else
                    {
                        RenderSegments(1, 2, paintMaps, noSweeping, axisIndex, axisX, axisX.cjlzr.nwegl);
                    }
                    #endregion
                    axisX.cjlzn.Height = wtefq;
                    wtenx.qpnif(RectangleRD.Empty);
                }
            }
            else
            {
                // Non-sweeping: dmwum supplies the column and the same segment-row clip applies.
                // Offsets and margins are saved around dmwkz, dmwky and the render call so they
                // are unchanged afterwards; a null or empty nwegk list draws nothing.
                axisX.cjlzm = dmwum(axisX);
                int segmentIndex = axisX.m_iGridSegmentIndex;
                if (0 <= segmentIndex && segmentIndex < m_viewXY.cjkrl.SegmentCount)
                {
                    RectangleRD segmentClip
                        = new RectangleRD(axisX.cjlzm.Left,
                            m_viewXY.cjkrl.SegmentTops[segmentIndex],
                            axisX.cjlzm.Width,
                            m_viewXY.cjkrl.SegmentBottoms[segmentIndex] - m_viewXY.cjkrl.SegmentTops[segmentIndex]);
                    wtenx.qpnif(segmentClip);
                }
                else
                {
                    wtenx.qpnif(axisX.cjlzm);
                }

                if (axisX.cjlzr.nwegk != null && 0 < axisX.cjlzr.nwegk.Count)
                {
                    int savedOffsetLeft = wtemx;
                    int savedOffsetRight = wtemz;
                    int savedMarginLeft = m_viewXY.m_iMarginLeft;
                    int savedMarginRight = m_viewXY.m_iMarginRight;
                    dmwkz();
                    dmwky();
                    if (areBehindAxes)
                    {
                        RenderAnnotationsPerSegment(axisX, 0, 1, axisX.cjlzr.nwegk, false, false);
                    }
                    else
                    {
                        RenderSegments(0, 1, paintMaps, noSweeping, axisIndex, axisX, axisX.cjlzr.nwegk);
                    }
                    wtemx = savedOffsetLeft;
                    wtemz = savedOffsetRight;
                    m_viewXY.m_iMarginLeft = savedMarginLeft;
                    m_viewXY.m_iMarginRight = savedMarginRight;
                }
            }
        }

        /// <summary>
        /// Render annotations of each segment with specified rectangle without any stacking.
        /// </summary>
        /// <param name="axisX">XAxis.</param>
        /// <param name="partIndex">Index of the sweeping part.</param>
        /// <param name="partCount">Count of sweeping parts.</param>
        /// <param name="segments">Segments to render.</param>
        /// <param name="behind">True if annotations behind series are rendered.</param>
        /// <param name="areBehindAxes">Internal use</param>
        private void RenderAnnotationsPerSegment(AxisX axisX, int partIndex, int partCount, System.Collections.Generic.List<fxplx> segments, bool behind, bool areBehindAxes)
        {
            #region Variable decl.
            Arction.RenderingDefinitions.RectangleRD clipRect;
            bool splitBySegments;
            #endregion


            // Null or empty segments draw nothing and leave offsets, margins and clip untouched.
            if (segments != null && 0 < segments.Count)
            {
                #region Backup variables
                int savedOffsetLeft = wtemx;
                int savedOffsetRight = wtemz;
                int savedMarginLeft = m_viewXY.m_iMarginLeft;
                int savedMarginRight = m_viewXY.m_iMarginRight;
                #endregion


                // The clip returned by qpnie is kept and restored after the loop.
                Arction.RenderingDefinitions.RectangleRD previousClip = wtenx.qpnie();


                splitBySegments = axisX.cuikb(partIndex);
                int segmentCount = segments.Count;
                for (int i = 0; i < segmentCount; ++i)
                {
                    fxplx segment = segments[i];
                    // Each segment's left edge becomes both offset and margin, and its right
                    // margin is measured from wtefr. With wtefr 1000 and a segment at X 100 with
                    // width 300, left is 100 and right is 600; the casts truncate fractions.
                    wtemx = m_viewXY.m_iMarginLeft = (int)segment.jrdul.Left;
                    wtemz = m_viewXY.m_iMarginRight = (int)(wtefr - segment.jrdul.Right);

                    // Part 0 records the segment index in cjlzo and part 1 in cjlzp. When cuikb
                    // says to split, the clip is the segment's own column, taking Y and height
                    // from cjlzm for both parts; otherwise it is the whole part column.
                    if (0 == partIndex)
                    {
                        axisX.cjlzo = i;
                        if (splitBySegments)
                        {
                            clipRect = new Arction.RenderingDefinitions.RectangleRD((int)segment.jrdul.X, (int)axisX.cjlzm.Y, (int)segment.jrdul.Width, (int)axisX.cjlzm.Height);
                        }
                        else
                        {
                            clipRect = axisX.cjlzm;
                        }
                    }
                    else
                    {
                        axisX.cjlzp = i;
                        if (splitBySegments)
                        {
                            clipRect = new Arction.RenderingDefinitions.RectangleRD((int)segment.jrdul.X, (int)axisX.cjlzm.Y, (int)segment.jrdul.Width, (int)axisX.cjlzm.Height);
                        }
                        else
                        {
                            clipRect = axisX.cjlzn;
                        }
                    }

                    // The segment handed to dmxbg comes from dmwuh for this part and index; the
                    // list entry read above only supplied the bounds.
                    segment = dmwuh(partIndex, axisX, i);

                    #region ANNOTATIONS

                    var annotations = m_viewXY.m_listAnnotations;

                    if (annotations != null)
                    {
                        foreach (var annotation in annotations ?? Enumerable.Empty<Annotations.AnnotationXY>())
                        {
                            // An annotation is drawn only if it is visible and both flags match.
                            // One tied to an X axis is drawn only for that axis, with the axis
                            // range and the segment. One with no axis uses the first X axis range
                            // and a null segment, and is passed to dmxbg once per segment of every
                            // axis this runs for.
                            if (annotation.m_bVisible && annotation.m_bBehind == behind && annotation.m_bRenderBehindAxes == areBehindAxes)
                            {
                                if (annotation.cjklr != null)
                                {
                                    if (annotation.cjklr == axisX)
                                    {
                                        dmxbg(annotation.cjklr.m_dMinimum, annotation.cjklr.m_dMaximum, partIndex, partCount, clipRect, annotation, segment);
                                    }
                                }
                                else
                                {
                                    dmxbg(m_viewXY.m_listXAxes[0].m_dMinimum, m_viewXY.m_listXAxes[0].m_dMaximum, partIndex, partCount, clipRect, annotation, null);
                                }
                            }
                        }
                    }

                    #endregion
                }


                #region Restore variables
                // Offsets and margins are restored from their own saved values before the saved
                // clip is reapplied.
                wtemx = savedOffsetLeft;
                wtemz = savedOffsetRight;
                m_viewXY.m_iMarginLeft = savedMarginLeft;
                m_viewXY.m_iMarginRight = savedMarginRight;
                #endregion


                wtenx.qpnif(previousClip);
            }
        }

        /// <summary>
        /// Render lines and their axes with specified rectangles without any stacking.
        /// </summary>
        /// <param name="partIndex">Index of the sweeping part.</param>
        /// <param name="partCount">Count of sweeping parts.</param>
        /// <param name="paintMaps">True, if map layers should be rendered also.</param>
        /// <param name="noSweeping">True if no X axis uses sweeping scroll mode.</param>
        /// <param name="axisIndex">Index of the X axis.</param>
        /// <param name="axisX">XAxis.</param>
        /// <param name="segments">Segments to render.</param>
        private void RenderSegments(
            int partIndex, int partCount,
            bool paintMaps, bool noSweeping, int axisIndex,
            AxisX axisX, System.Collections.Generic.List<fxplx> segments)
        {
            #region Variable decl.
            bool splitBySegments;
            Arction.RenderingDefinitions.RectangleRD clipRect;
            #endregion


            // Null or empty segments draw nothing.
            if (segments != null && 0 < segments.Count)
            {
                #region Backup variables
                int savedOffsetLeft = wtemx;
                int savedOffsetRight = wtemz;
                int savedMarginLeft = m_viewXY.m_iMarginLeft;
                int savedMarginRight = m_viewXY.m_iMarginRight;
                #endregion

                // dmwky, dmwkz and tfaem run once for all segments, before the loop.
                splitBySegments = axisX.cuikb(partIndex);

                dmwky();
                dmwkz();
                m_viewXY.tfaem();
                int segmentCount = segments.Count;
                for (int i = 0; i < segmentCount; ++i)
                {
                    fxplx segment = segments[i];
                    wtemx = m_viewXY.m_iMarginLeft = (int)segment.jrdul.Left;
                    wtemz = m_viewXY.m_iMarginRight = (int)(wtefr - segment.jrdul.Right);

                    if (0 == partIndex)
                    {
                        axisX.cjlzo = i;
                        if (splitBySegments)
                        {
                            clipRect = new Arction.RenderingDefinitions.RectangleRD((int)segment.jrdul.X, (int)axisX.cjlzm.Y, (int)segment.jrdul.Width, (int)axisX.cjlzm.Height);
                        }
                        else
                        {
                            clipRect = axisX.cjlzm;
                        }
                    }
                    else
                    {
                        axisX.cjlzp = i;
                        if (splitBySegments)
                        {
                            clipRect = new Arction.RenderingDefinitions.RectangleRD((int)segment.jrdul.X, (int)axisX.cjlzm.Y, (int)segment.jrdul.Width, (int)axisX.cjlzm.Height);
                        }
                        else
                        {
                            clipRect = axisX.cjlzn;
                        }
                    }

                    // Each segment is drawn with jrdug as both minimum and reference minimum, and
                    // jrduh as maximum. RenderSegment clears the clip when it ends, and offsets
                    // and margins are restored after the loop.
                    RenderSegment(
                        partIndex, partCount,
                        paintMaps, noSweeping, axisIndex,
                        segment.jrdug, segment.jrduh, segment.jrdug,
                        clipRect, axisX, i);
                }


                #region Restore variables
                wtemx = savedOffsetLeft;
                wtemz = savedOffsetRight;
                m_viewXY.m_iMarginLeft = savedMarginLeft;
                m_viewXY.m_iMarginRight = savedMarginRight;
                #endregion
            }
        }

        /// <summary>
        /// Render line and its axes with specified rectangle.
        /// </summary>
        /// <param name="partIndex">Index of the sweeping part.</param>
        /// <param name="partCount">Count of sweeping parts.</param>
        /// <param name="paintMaps">True, if map layers should be rendered also.</param>
        /// <param name="noSweeping">True if no X axis uses sweeping scroll mode.</param>
        /// <param name="axisIndex">Index of the X axis.</param>
        /// <param name="minimum">Segment minimum.</param>
        /// <param name="maximum">Segment maximum.</param>
        /// <param name="referenceMinimum">Reference minimum.</param>
        /// <param name="clipRect">Clipping rectangle.</param>
        /// <param name="axisX">XAxis.</param>
        /// <param name="segmentIndex">Index of the segment.</param>
        private void RenderSegment(
            int partIndex, int partCount,
            bool paintMaps, bool noSweeping, int axisIndex,
            double minimum, double maximum, double referenceMinimum,
            Arction.RenderingDefinitions.RectangleRD clipRect,
            AxisX axisX,
            int segmentIndex
            )
        {
            #region Variable decl.
            int savedWidth;
            int savedOffsetLeft;
            int savedOffsetRight;
            bool splitBySegments;
            fxplx segment;
            #endregion
            // wtefr and both offsets are restored on every exit. The margins are then set from the
            // restored offsets, not from their own earlier values.
            savedWidth = wtefr;
            savedOffsetLeft = wtemx;
            savedOffsetRight = wtemz;

            splitBySegments = axisX.cuikb(partIndex);
            segment = dmwuh(partIndex, axisX, segmentIndex);

            // dmxbm runs only when some X axis sweeps, after which the clip is applied again.
            if (false == noSweeping)
            {
                dmxbm(axisX, partIndex, partCount, minimum, maximum, axisIndex, segment);
                wtenx.qpnif(clipRect);
            }

            // dmwzx is called three times, with its two flags as (true, true), (false, true) and
            // finally (true, false). A clip narrower than one pixel ends the segment after the
            // first call.
            dmwzx(axisX, minimum, maximum, partIndex, partCount, clipRect, true, true, segment);
            if (clipRect.Width < 1)
            {
                wtefr = savedWidth;
                wtemx = savedOffsetLeft;
                wtemz = savedOffsetRight;
                m_viewXY.m_iMarginLeft = wtemx;
                m_viewXY.m_iMarginRight = wtemz;
                return;
            }
            dmwzx(axisX, minimum, maximum, partIndex, partCount, clipRect, false, true, segment);

            // When slot 8 is positive, the fxpkc.cajod variants of dmxbq, dmwyh and dmxbe run
            // before the series calls, and the cajoe variants run after them in reverse order.
            if (_featureNumbers[8] > 0)
            {
                wtenx.qpnif(clipRect);
                dmxam(axisX, minimum, maximum, true, partIndex);

                wtenx.qpnif(clipRect);
                dmxbq(axisX, fxpkc.cajod, minimum, maximum, partIndex, clipRect);
                dmwyh(false, axisX, fxpkc.cajod, minimum, maximum, partIndex, clipRect, segmentIndex);
                dmxbe(axisX, fxpkc.cajod, partIndex, clipRect);

                dmxbt(axisX, minimum, maximum, partIndex, clipRect, true, splitBySegments);
                // Every call made here has partIndex 0 or 1 and partCount 1 or 2, so this test
                // passes only for a single-part call (0 of 1); both sweeping halves skip dmxba.
                if (1 != partIndex && 2 != partCount)
                {
                    dmxba(axisX, clipRect, segment);
                }
            }

            wtenx.qpnif(clipRect);

            if (paintMaps)
            {
                if (_featureNumbers[8] > 0)
                {
                    dmxdi(axisX, minimum, maximum, partIndex, referenceMinimum, partCount, splitBySegments);
                }

                if (_featureNumbers[9] > 0)
                {
                    dmxaf(axisX);
                }

                // The same test reapplies the clip after the map calls only for single-part calls.
                if (1 != partIndex && 2 != partCount)
                {
                    wtenx.qpnif(clipRect);
                }
            }

            if (_featureNumbers[8] > 0)
            {
                dmxav(axisX, minimum, maximum, partIndex, referenceMinimum, partCount, false);
                dmxaq(axisX, minimum, maximum, partIndex, referenceMinimum, partCount, true);
                dmxar(axisX, minimum, maximum, partIndex, referenceMinimum, partCount);

                // dmxas is applied in turn to the sample data block, lite line and lite freeform
                // line series lists, each converted through its own ExtensionsClass method.
                dmxas(ExtensionsClass.qiqxn(m_viewXY.m_listSampleDataBlockSeries), axisX, minimum, maximum, partIndex, partCount);
                dmxas(ExtensionsClass.qiqxo(m_viewXY.m_listLiteLineSeries), axisX, minimum, maximum, partIndex, partCount);
                dmxas(ExtensionsClass.qiqxp(m_viewXY.m_listLiteFreeformLineSeries), axisX, minimum, maximum, partIndex, partCount);

                dmwuk(axisX, minimum, maximum, partIndex, partCount, true);

                dmxaq(axisX, minimum, maximum, partIndex, referenceMinimum, partCount, false);

                dmxbt(axisX, minimum, maximum, partIndex, clipRect, false, splitBySegments);
                dmxbe(axisX, fxpkc.cajoe, partIndex, clipRect);
                // fullHeightClip keeps the segment's horizontal extent but spans from 0 to wtefq.
                // It is used for dmxan and the closing dmxam, while the cjkre text items are drawn
                // within clipRect.
                var fullHeightClip = new RectangleRD(clipRect.X, 0, clipRect.Width, wtefq);

                wtenx.qpnif(clipRect);
                dmwyh(false, axisX, fxpkc.cajoe, minimum, maximum, partIndex, clipRect, segmentIndex);
                dmxbq(axisX, fxpkc.cajoe, minimum, maximum, partIndex, clipRect);
                foreach (var textItem in m_viewXY.cjkre)
                {
                    dmxbs(clipRect, textItem);
                }

                wtenx.qpnif(fullHeightClip);

                dmxan(axisX, minimum, maximum, partIndex);

                wtenx.qpnif(fullHeightClip);

                dmxam(axisX, minimum, maximum, false, partIndex);

                dmwzx(axisX, minimum, maximum, partIndex, partCount, clipRect, true, false, segment);

            }


            // The clip is cleared, and width, offsets and margins are restored as on the early
            // return.
            wtenx.qpnif(RectangleRD.Empty);
            wtefr = savedWidth;
            wtemx = savedOffsetLeft;
            wtemz = savedOffsetRight;
            m_viewXY.m_iMarginLeft = wtemx;
            m_viewXY.m_iMarginRight = wtemz;

        }
    }

}

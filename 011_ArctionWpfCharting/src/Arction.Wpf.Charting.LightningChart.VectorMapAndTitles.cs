/*
 * Draws the XY view's map layers, series and titles in a fixed order. Map layers below the
 * intensity-series layer index are drawn first. Then each X axis's series is drawn inside
 * rectangles passed to wtenx.qpnif; sweeping axes are split into two regions around the sweep gap.
 * The remaining map layers are drawn last. The rectangle is set back to wteob after each part, and
 * wtemd is set to true before each dmwvc call and on most early exits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl
    {
        /// <summary>
        /// Each missing prerequisite (view, renderer, axis lists, map, map layers) sets wtemd and
        /// returns before anything is drawn; a map type of Off returns without setting it.
        /// </summary>
        private void dmxah(bool renderOption)
        {
            if (m_viewXY == null)
            {
                wtemd = true;
                return;
            }
            if ((wtenx == null) || (wtenx.brtwa == null))
            {
                wtemd = true;
                return;
            }
            if (m_viewXY.m_listXAxes == null)
            {
                wtemd = true;
                return;
            }
            if (m_viewXY.m_listYAxes == null)
            {
                wtemd = true;
                return;
            }
            Maps.Map map = m_viewXY.m_map;
            if (map == null)
            {
                wtemd = true;
                return;
            }
            if (map.m_mapType == Maps.Map.MapType.Off)
            {
                return;
            }
            // flag records whether dmwvc already ran for the layer check, so dmwvc runs once
            // before drawing whether or not cjlom had to be built.
            bool flag = false;
            if (map.cjlom == null)
            {
                wtemd = true;
                flag = true;
                dmwvc();
            }
            if (map.cjlom == null)
            {
                wtemd = true;
                return;
            }
            if (map.cjkwb == null)
            {
                wtemd = true;
                return;
            }
            if (map.cjkwc == null)
            {
                wtemd = true;
                return;
            }
            if (flag == false)
            {
                wtemd = true;
                dmwvc();
            }
            int intensityLayerIndex = map.m_iRenderIntensitySeriesBeforeLayerIndex;
            bool renderMap = (map.m_mapType != Maps.Map.MapType.Off) && (map.cjlom != null);
            if (renderMap)
            {
                // Layers 0 to intensityLayerIndex-1 go under the series and the rest go over them;
                // e.g. index 3 with 5 layers draws 0–2 here and 3–4 at the end.
                wtenx.qpnif(m_viewXY.cjkrp);
                dmxad(map, 0, intensityLayerIndex - 1);
                wtenx.qpnif(m_viewXY.cjkrp);
                // The size fields are swapped for wtega/wtefz while dmwvc runs, with cjkro and
                // cjkrl recomputed from them; they are then restored and recomputed so the series
                // below use the real size. wteer/wtees are kept equal to wtefr/wtefq in both
                // states.
                int savedWidth = this.wtefr;
                int savedHeight = this.wtefq;
                this.wtefr = this.wtega;
                this.wtefq = this.wtefz;
                this.wteer = this.wtefr;
                this.wtees = this.wtefq;
                m_viewXY.cjkro = m_viewXY.xotnx();
                m_viewXY.cjkrl = m_viewXY.GetGraphSegmentInfo();
                wtemd = true;
                dmwvc();
                this.wtefr = savedWidth;
                this.wtefq = savedHeight;
                this.wteer = this.wtefr;
                this.wtees = this.wtefq;
                m_viewXY.cjkro = m_viewXY.xotnx();
                m_viewXY.cjkrl = m_viewXY.GetGraphSegmentInfo();
            }
            if (m_viewXY.m_listXAxes != null)
            {
                IList<Arction.Wpf.Charting.Axes.AxisX> xAxes = m_viewXY.m_listXAxes;
                foreach (Arction.Wpf.Charting.Axes.AxisX axis in xAxes ?? fxpjw<Arction.Wpf.Charting.Axes.AxisX>.fiqbw)
                {
                    if (axis.m_enumScrollMode == XAxisScrollMode.Sweeping)
                    {
                        // Part 2 is chosen once the scroll position passes the gap before the
                        // maximum; e.g. min 0, max 100, gap 10% gives gap 10, so scroll position
                        // 95 > 90 selects part 2.
                        int sweepPart = 1;
                        double range = axis.m_dMaximum - axis.m_dMinimum;
                        double gap = (axis.m_dSweepingGapPercents * range) / 100d;
                        if (axis.m_dScrollPos > (axis.m_dMaximum - gap))
                        {
                            sweepPart = 2;
                        }
                        if (sweepPart == 1)
                        {
                            axis.cjlzm = m_viewXY.cjkrp;
                            wtenx.qpnif(axis.cjlzm);
                            dmxdi(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, sweepPart, renderOption);
                            wtenx.qpnif(wteob);
                        }
                        else
                        {
                            // With the numbers above, sweepStart = 95 - 100 + 10 = 5. The first
                            // region runs from that coordinate to the right margin and is skipped
                            // when its width is not positive.
                            double sweepStart = axis.m_dScrollPos - range + gap;
                            axis.cjlzm.X = MathRoutines.RoundToInt(axis.ValueToCoord(sweepStart, true));
                            axis.cjlzm.Y = m_viewXY.cjkrp.Y;
                            axis.cjlzm.Height = m_viewXY.cjkrp.Height;
                            axis.cjlzm.Width = ((this.wtefr - m_viewXY.m_iMarginRight) - axis.cjlzm.X) - 1;
                            if (axis.cjlzm.Width > 0)
                            {
                                wtenx.qpnif(axis.cjlzm);
                                dmxdi(axis, axis.m_dMinimum, axis.m_dMaximum, 0, sweepStart, sweepPart, renderOption);
                                // After drawing, cjlzm is widened to the full height and to the
                                // right edge, and only then is wteob passed to qpnif.
                                axis.cjlzm.Y = 0;
                                axis.cjlzm.Height = wtefq;
                                axis.cjlzm.Width = this.wtefr - axis.cjlzm.X;
                                wtenx.qpnif(wteob);
                            }
                            // The second region starts at the graph's left edge and ends at the
                            // coordinate of scroll position minus range. Its data is drawn with
                            // the axis limits shifted up by one range, with 1 as the fourth
                            // argument.
                            Arction.RenderingDefinitions.RectangleRD graphArea = m_viewXY.cjkrp;
                            axis.cjlzn.X = graphArea.X;
                            axis.cjlzn.Y = graphArea.Y;
                            axis.cjlzn.Height = graphArea.Height;
                            int sweepCoord = MathRoutines.RoundToInt(axis.ValueToCoord(axis.m_dScrollPos - range, true));
                            // Gap width in pixels is taken from the area between the margins; e.g.
                            // width 800, margins 50 and 30, gap 10% gives 72.
                            int gapPixels = MathRoutines.RoundToInt((((this.wtefr - m_viewXY.m_iMarginLeft) - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents) / 100d);
                            // If the gap would pass the right edge, the region's left side moves
                            // right by the overflow; e.g. right edge 770, sweepCoord 720 and gap
                            // 72 give 792, so X grows by 22.
                            if ((sweepCoord + gapPixels) > (this.wtefr - m_viewXY.m_iMarginRight))
                            {
                                axis.cjlzn.X += (sweepCoord + gapPixels) - (this.wtefr - m_viewXY.m_iMarginRight);
                            }
                            axis.cjlzn.Width = sweepCoord - axis.cjlzn.X;
                            if (axis.cjlzn.Width > 0)
                            {
                                wtenx.qpnif(axis.cjlzn);
                                dmxdi(axis, axis.m_dMinimum + range, axis.m_dMaximum + range, 1, axis.m_dMinimum + range, sweepPart, renderOption);
                                axis.cjlzn.Height = wtefq;
                                wtenx.qpnif(wteob);
                            }
                        }
                    }
                    else
                    {
                        // Non-sweeping axes draw their full minimum-to-maximum range in one pass
                        // inside the graph rectangle, as part 1.
                        axis.cjlzm = m_viewXY.cjkrp;
                        wtenx.qpnif(axis.cjlzm);
                        dmxdi(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, 1, renderOption);
                        wtenx.qpnif(wteob);
                    }
                }
            }
            if (renderMap)
            {
                wtenx.qpnif(m_viewXY.cjkrp);
                wtemd = true;
                dmwvc();
                dmxad(map, intensityLayerIndex, map.cjlom.Length - 1);
            }
        }

        /// <summary>
        /// Runs only when auto placement is on and there is at least one entry in cjkpf. Any
        /// exception from CalculateLocations is discarded, so obqld still runs with whatever
        /// locations exist.
        /// </summary>
        private void dmxai()
        {
            if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && 0 < m_viewXY.m_autoLabelLocator.cjkpf.Count)
            {
                try
                {
                    m_viewXY.m_autoLabelLocator.CalculateLocations();
                }
                catch (Exception)
                {
                }
                // The rectangle returned by qpnie is kept and passed back to qpnif after obqld, so
                // callers keep their own setting.
                Arction.RenderingDefinitions.RectangleRD previousClip = wtenx.qpnie();
                wtenx.qpnif(m_viewXY.cjkrp);
                m_viewXY.m_autoLabelLocator.obqld();
                wtenx.qpnif(previousClip);
            }
        }

        /// <summary>
        /// Draws the chart title when it exists and is visible. Its position fields and cjkzk are
        /// changed only for the duration of this call.
        /// </summary>
        private void dmxaj(Views.ViewBase view)
        {
            if (m_title != null && m_title.m_bVisible == true)
            {
                // --- draw title
                wtenx.qpnif(wteob);
                fxpli savedPosition = new fxpli();
                // wtegs is built lazily from the view on first use. Its point, rllra and rllqz are
                // copied so they can be put back at the end even if later steps change them.
                if (wtegs == null)
                {
                    wtegs = dmxdj(view);
                }
                savedPosition.rllrb = new Arction.RenderingDefinitions.PointFloat(wtegs.rllrb.X, wtegs.rllrb.Y);
                savedPosition.rllra = wtegs.rllra;
                savedPosition.rllqz = wtegs.rllqz;
                List<Arction.RenderingDefinitions.BatchTextDrawItem> listBatchedTextItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                // The title is drawn at 90% of the font size; e.g. a 20-point font becomes 18.
                Arction.RenderingDefinitions.SharedFont titleFont = new Arction.RenderingDefinitions.SharedFont(m_title.cjkkm, m_title.cjkkm.Size * 0.9f);
                Arction.RenderingDefinitions.RectangleRD savedRect = m_title.cjkzk;
                // cjkzk temporarily holds the measured text rectangle and is passed by reference
                // into the draw item. The saved value is restored after the text is queued.
                m_title.cjkzk = wtejf(m_title.m_strTitleText, titleFont);
                Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(m_title, m_title, m_title.m_strTitleText, wtegs.rllrb, titleFont, m_title.cjkkl, wtegs.rllra, wtegs.rllqz, m_title.m_dAngle, ref m_title.cjkzk);
                textItem.m_rectFTextMeasured = wtejf(m_title.m_strTitleText, titleFont);
                Arction.RenderingDefinitions.PointFloat center = dmwph(textItem, wtejf);
                // The fill and border rectangle is centred on the point from dmwph, using the
                // measured size. It is drawn with the same angle as the text, so both rotate
                // together.
                Arction.RenderingDefinitions.RectangleRD rectSurround = new Arction.RenderingDefinitions.RectangleRD(center.X - m_title.cjkzk.Width / 2f, center.Y - m_title.cjkzk.Height / 2f, m_title.cjkzk.Width, m_title.cjkzk.Height);
                dmxcb(
                    rectSurround,
                    new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f),
                    m_title.m_fill,
                    false,
                    Arction.RenderingDefinitions.RectangleRD.Empty,
                    m_title.m_dAngle,
                    m_title.m_border.m_style,
                    (float)m_title.m_border.m_dWidth,
                    m_title.m_border.cjkkf,
                    m_title.m_border.cjkkg);
                // Shadow items are added before the text item, so the text is listed last in the
                // batch passed to qpnid.
                listBatchedTextItems.AddRange(m_title.m_shadow.gwxpa(textItem));
                listBatchedTextItems.Add(textItem);
                wtenx.qpnid(listBatchedTextItems);
                m_title.cjkzk = savedRect;
                wtegs = savedPosition;
            }
        }
    }
}

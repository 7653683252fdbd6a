/*
 * Renders one frame of the polar view's content through the m_rd rendering engine: series,
 * sectors, event-marker text and annotations. XED walks the polar axes in list order and draws
 * each visible series bound to the current axis. ZED draws the sectors that sit on one side of the
 * series layer, AFD collects event-marker text into one batch, and CFD draws annotation shapes,
 * highlights and text. Each method calls XDC on an object whose F or H is still null before using
 * it. Mouse-over highlighting is shown either by swapping a color for the draw or by drawing an
 * overlay. Series and sectors store their highlight state in VG, and the next pass reads it to
 * decide whether IGC is called again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Arction.Wpf.SemibindableCharting.SeriesPolar;
using Arction.Wpf.SemibindableCharting.Titles;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Draws every visible polar series, grouped by axis in m_listAxesPolar order. A series
        /// whose OB matches no axis in the list is never drawn here. For each series the order is:
        /// optional stencil clip, IKB, the optional palette effect around JKB, KKB, then the title.
        /// After that the highlight colors are restored and the stencil is disabled.
        /// </summary>
        private void XED()
        {
            // The running value starts from NY, passes through each drawn series' OB.KOC, and is
            // reduced by each axis' KI once that axis is done, so later axes start from a smaller
            // value.
            double mx = this.NY;
            // The series list is taken once from GME before the loops, so the same list is scanned
            // again for every axis.
            System.Collections.Generic.List<Arction.Wpf.SemibindableCharting.SeriesPolar.SeriesBasePolar> ss = this.m_viewPolar.GME();
            Arction.Wpf.SemibindableCharting.SeriesPolar.SeriesBasePolar tooltipSeries = null;
            // When the view's VUB.Item is a polar series, any series on the axis is passed to IGC
            // this frame, not only the highlighted ones.
            if (this.m_viewPolar.VUB.Item is Arction.Wpf.SemibindableCharting.SeriesPolar.SeriesBasePolar)
            {
                tooltipSeries = (Arction.Wpf.SemibindableCharting.SeriesPolar.SeriesBasePolar)this.m_viewPolar.VUB.Item;
            }
            for (int i = 0; i < this.m_viewPolar.m_listAxesPolar.Count; i++)
            {
                Arction.Wpf.SemibindableCharting.Axes.AxisPolar axPolar = this.m_viewPolar.m_listAxesPolar[i];
                // Series are drawn in list order within each axis, so a later series paints over
                // an earlier one on the same axis.
                for (int j = 0; j < ss.Count; j++)
                {
                    Arction.Wpf.SemibindableCharting.SeriesPolar.SeriesBasePolar s = ss[j];
                    if (s.m_bVisible)
                    {
                        if (s.OB == axPolar)
                        {
                            // XDC runs at most once per missing F or H, before anything reads the
                            // series' state.
                            if (s.F == null || s.H == null) s.XDC(this.m_viewPolar);
                            // This updates the running value for every drawn series, so it also
                            // feeds the IGC call below.
                            mx = s.OB.KOC(mx);
                            bool isHighlighted = false;
                            // Violet is only a placeholder. clrOld is written again before it is
                            // read, whenever a color is swapped.
                            System.Drawing.Color clrOld = System.Drawing.Color.Violet;
                            // highlighted2 decides both whether IGC is called and whether the
                            // color is restored after drawing. Only the None branch below turns it
                            // back to false.
                            bool highlighted2 = s.IsHighlighted();
                            System.Drawing.Color clrNew;
                            if (highlighted2)
                            {
                                isHighlighted = true;
                                clrOld = s.m_lineStyle.m_color;
                                // Blink also increments IS and uses UR as the target color. Simple
                                // uses DefaultColors.K. Any other mode leaves the color unchanged.
                                if (s.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    this.IS++;
                                    s.HB = true;

                                    clrNew = this.UR;
                                }
                                else if (s.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    s.HB = true;

                                    clrNew = DefaultColors.K;
                                }
                                else
                                {
                                    s.HB = false;
                                    clrNew = clrOld;
                                    highlighted2 = false;
                                }

                                // Area series are highlighted through their fill color and other
                                // series through their line color. The saved clrOld follows the
                                // same choice so that the restore below writes back the right
                                // field.
                                if (s is Arction.Wpf.SemibindableCharting.SeriesPolar.AreaSeriesPolar)
                                {
                                    clrOld = (s as Arction.Wpf.SemibindableCharting.SeriesPolar.AreaSeriesPolar).m_fillColor;
                                    // Both swaps pass 50 as the third argument to
                                    // CalculateGradient, with the saved color and the mode's
                                    // target color.
                                    if (s.IsHighlighted())
                                    {
                                        (s as Arction.Wpf.SemibindableCharting.SeriesPolar.AreaSeriesPolar).m_fillColor = ExtensionsClass.CalculateGradient(clrOld, clrNew, 50);
                                    }

                                }
                                else
                                {
                                    if (s.IsHighlighted()) s.m_lineStyle.m_color = ExtensionsClass.CalculateGradient(clrOld, clrNew, 50);
                                }


                            }
                            else
                            {
                                // A series that is not highlighted always has HB cleared, so a
                                // stale HB from an earlier frame cannot remain.
                                s.HB = false;
                            }
                            // VG holds last frame's highlight state, so IGC also runs on the frame
                            // when a highlight ends and the series is rebuilt without it.
                            if (s.VG || tooltipSeries != null || highlighted2) s.IGC(mx);

                            // When clipping is on, the stencil is refilled from the view's DME
                            // shape before each series. Any stencil set by the previous series is
                            // discarded.
                            if (s.ClipInsideGraph)
                            {
                                RenderingEngine.DrawData SineDrawDataToClip = ViewPolar.DME();


                                this.m_rd.ClearStencil(SU, 0);

                                // Stencil mask is an area or object in the scene.
                                this.m_rd.DrawDataAsStencil(SineDrawDataToClip);

                            }
                            // IKB is always drawn with anti-aliasing. JKB uses the line style's
                            // anti-aliasing setting, and KKB is drawn with whatever that setting
                            // left on.
                            this.m_rd.EnableAntiAlias(true);
                            if (s.IKB != null)
                            {

                                this.m_rd.DrawWithDrawData(s.IKB);
                            }

                            // The palette path needs a non-SingleColor style, a palette and at
                            // least one step. If any of these is missing, JKB is drawn with plain
                            // vertex colors.
                            bool usePaletted = s.ColorStyle != LineColoringStyle.SingleColor && s.m_palette != null && s.m_palette.Steps.Count > 0;

                            if (usePaletted)
                            {
                                m_rd.SetPrimitiveVerticesPalettedByValue(true);

                                // IBE is called before KTB is read, because the effect size,
                                // colors and edge values all come from KTB.
                                s.m_palette.IBE();

                                // The effect is loaded with KTB.Count as its size, so the per-step
                                // parameters set below must stay within that count.
                                m_rd.CurrentEffectSet(m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.ColorVertexPaletted, new int[] { s.m_palette.KTB.Count }));
                                m_rd.CurrentEffectSetTechnique(A.FN.C(33856));
                                // Gradient palettes pass 6. Every other palette type passes 7.
                                m_rd.CurrentEffectSetValue(A.FN.C(32104), s.m_palette.m_type == PaletteType.Gradient ? 6 : 7 /* Palette.Type.Stepped */);

                                SharpDX.Mathematics.Color4[] POINTPalette = new SharpDX.Mathematics.Color4[s.m_palette.KTB.Count];

                                // For a highlighted series, each color channel is lifted toward
                                // white: a channel at or below 0.5 gets 0.5 added, and a higher
                                // channel becomes 1. For example, R=100 gives 0.392 and then
                                // 0.892, and R=200 gives 0.784 and then 1. Alpha is never changed.
                                for (int i1 = 0; i1 < POINTPalette.Length; i1++)
                                {
                                    if (s.IsHighlighted())
                                    {
                                        POINTPalette[i1] = new SharpDX.Mathematics.Color4(s.m_palette.KTB[i1].m_color.R / 255f <= 0.5f ? s.m_palette.KTB[i1].m_color.R / 255f + 0.5f : 1,
                                          s.m_palette.KTB[i1].m_color.G / 255f <= 0.5f ? s.m_palette.KTB[i1].m_color.G / 255f + 0.5f : 1,
                                          s.m_palette.KTB[i1].m_color.B / 255f <= 0.5f ? s.m_palette.KTB[i1].m_color.B / 255f + 0.5f : 1,
                                          s.m_palette.KTB[i1].m_color.A / 255f
                                         );
                                    }
                                    else
                                    {
                                        POINTPalette[i1] = new SharpDX.Mathematics.Color4(
                                            s.m_palette.KTB[i1].m_color.R / 255f,
                                          s.m_palette.KTB[i1].m_color.G / 255f,
                                          s.m_palette.KTB[i1].m_color.B / 255f,
                                          s.m_palette.KTB[i1].m_color.A / 255f);
                                    }

                                }

                                // The edge values come from each step's m_dMaxValue and line up
                                // index by index with the colors above.
                                float[] POINTedgePalette = this.YED(s.m_palette);


                                m_rd.CurrentEffectSetValue(A.FN.C(33885), s.m_palette.KTB.Count);

                                for (int i1 = 0; i1 < s.m_palette.KTB.Count; i1++)
                                {
                                    // The parameter name for each step is built from two fixed
                                    // strings placed around the step index. The edge value and the
                                    // color for the same index are set together.
                                    m_rd.CurrentEffectSetValue(A.FN.C(33948) + i1.ToString() + A.FN.C(9867), POINTedgePalette[i1]);
                                    m_rd.CurrentEffectSetValue(A.FN.C(34003) + i1.ToString() + A.FN.C(9867), POINTPalette[i1]);
                                }
                                // Changes are committed before Begin and BeginPass, so JKB is
                                // drawn with all palette values in place.
                                m_rd.CurrentEffectCommitChanges();

                                m_rd.CurrentEffectBegin();
                                m_rd.CurrentEffectBeginPass(0);
                            }

                            m_rd.EnableAntiAlias(s.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

                            if (s.JKB != null)
                            {

                                this.m_rd.DrawWithDrawData(s.JKB);
                            }

                            // The paletted vertex mode and the effect pass are turned off right
                            // after JKB, so KKB and the title are drawn without the palette.
                            if (usePaletted)
                            {
                                m_rd.SetPrimitiveVerticesPalettedByValue(false);
                                m_rd.CurrentEffectEndPass();
                                m_rd.CurrentEffectEnd();

                            }

                            if (s.KKB != null)
                            {

                                this.m_rd.DrawWithDrawData(s.KKB);
                            }


                            this.m_rd.EnableAntiAlias(false);

                            if (s.m_title.m_bVisible)
                            {
                                // The title is given the series to XDC, not the view, and is then
                                // drawn by IFD for this axis and series.
                                if (s.m_title.F == null || s.m_title.H == null) s.m_title.XDC(s);
                                this.IFD(axPolar, s);
                            }
                            // Restoring here means the swapped highlight color is only used for
                            // this frame's draw and is never kept in the series settings.
                            if (highlighted2)
                            {
                                if (s is Arction.Wpf.SemibindableCharting.SeriesPolar.AreaSeriesPolar)
                                {
                                    (s as Arction.Wpf.SemibindableCharting.SeriesPolar.AreaSeriesPolar).m_fillColor = clrOld;
                                }
                                else
                                {
                                    s.m_lineStyle.m_color = clrOld;
                                }
                            }

                            if (s.ClipInsideGraph)
                            {
                                this.m_rd.DisableStencil();
                            }
                            // The highlight state is saved for the next pass, where it forces IGC
                            // even if the series is no longer highlighted.
                            s.VG = isHighlighted;
                        }
                    }
                }
                // This runs after all series of the axis, whether or not any of them was drawn.
                mx -= axPolar.KI;

            }

        }
        /// <summary>
        /// Returns each palette step's m_dMaxValue as a float, in KTB order. For example, steps
        /// with maximums 10.0 and 20.5 give [10f, 20.5f]. A null palette gives an empty array.
        /// </summary>
        private float[] YED(ValueRangePalette palette)
        {
            if (palette == null)
            {
                return new float[0];
            }
            float[] result = new float[palette.KTB.Count];
            for (int i = 0; i < palette.KTB.Count; i++)
            {
                result[i] = (float)palette.KTB[i].m_dMaxValue;
            }
            return result;
        }

        /// <summary>
        /// Draws the sectors whose m_bIsBehind equals the argument, so calling it once with each
        /// value splits sectors into two layers. The sectors are grouped by axis in m_listAxesPolar
        /// order. For each sector the order is the fill inside its own ZKB stencil, then the border
        /// ALB, then the title.
        /// </summary>
        private void ZED(bool _onTopOfSeries)
        {

            // Without a polar view there is nothing to draw, and the loops below would dereference
            // it.
            if (this.m_viewPolar == null)
            {
                return;
            }
            foreach (Arction.Wpf.SemibindableCharting.Axes.AxisPolar ax in this.m_viewPolar.m_listAxesPolar)
            {
                // The ?? fallback keeps foreach from running on a null sector list.
                IEnumerable<Sector> sectors = this.m_viewPolar.m_listSectors ?? A.ZB<Sector>.A;
                foreach (Sector sector in sectors)
                {
                    if (sector.F == null || sector.H == null) sector.XDC(m_viewPolar);
                    // A sector without an axis is bound lazily from m_iAssignPolarAxisIndex, but
                    // only when the index lies in [0, axis count). For example, index 2 with two
                    // axes leaves OB null, and the sector is skipped for every axis.
                    if (sector.OB == null && 0 <= sector.m_iAssignPolarAxisIndex && sector.m_iAssignPolarAxisIndex < this.m_viewPolar.m_listAxesPolar.Count)
                    {
                        sector.OB = this.m_viewPolar.m_listAxesPolar[sector.m_iAssignPolarAxisIndex];
                    }
                    if (sector.OB != null && sector.OB == ax && sector.m_bVisible && sector.m_bIsBehind == _onTopOfSeries)
                    {
                        bool highlighted = false;
                        if ((int)sector.I != 0) if (this.m_viewPolar.VUB.Item == null) this.m_viewPolar.VUB.Item = sector;
                        if (sector.IsHighlighted())
                        {
                            highlighted = true;
                            // Blink uses XR as the overlay color. Every other mode, None included,
                            // uses DefaultColors.K at alpha 128. The overlay is written into the
                            // shared FS fill, which each highlighted sector overwrites.
                            if (sector.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                sector.HB = true;

                                this.FS.m_color = this.XR;
                            }
                            else
                            {
                                sector.HB = true;

                                this.FS.m_color = Color.FromArgb(128, DefaultColors.K);
                            }
                        }
                        else
                        {
                            sector.HB = false;
                        }

                        // IGC runs when the sector was highlighted last pass (VG), when K is set,
                        // or when it is highlighted now, so geometry is rebuilt both when a
                        // highlight starts and when it ends.
                        if (sector.VG || sector.K || highlighted)
                        {
                            sector.IGC();
                        }

                        // ZKB is drawn as the stencil, so the HHD fills below reach only the
                        // sector's own shape inside the QKB bounds. QKB is truncated to whole
                        // pixels for the rectangle argument.
                        if (sector.ZKB != null)
                        {
                            this.m_rd.EnableAntiAlias(true);

                            this.m_rd.ClearStencil(SU, 0);
                            this.m_rd.DrawDataAsStencil(sector.ZKB);

                            Rectangle rectangle3 = new Rectangle((int)sector.QKB.X, (int)sector.QKB.Y, (int)sector.QKB.Width, (int)sector.QKB.Height);
                            this.HHD(sector.QKB, sector.m_fill, false, rectangle3);
                            if (sector.IsHighlighted())
                            {
                                // The highlight overlay is a second HHD fill using FS on top of
                                // m_fill, inside the same stencil.
                                this.HHD(sector.QKB, this.FS, false, rectangle3);
                            }


                            // The stencil is disabled before the border, because the border uses
                            // the view's DME shape as its mask, not ZKB.
                            this.m_rd.DisableStencil();
                        }
                        if (sector.ALB != null)
                        {
                            this.m_rd.EnableAntiAlias(sector.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
                            // ClipInsideGraph is read once into a local, so the same value decides
                            // both enabling and disabling the stencil.
                            bool clip = sector.ClipInsideGraph;
                            if (clip)
                            {

                                RenderingEngine.DrawData SectorDrawDataToClip = ViewPolar.DME();


                                this.m_rd.ClearStencil(SU, 0);

                                // Stencil mask is an area or object in the scene.
                                this.m_rd.DrawDataAsStencil(SectorDrawDataToClip);

                            }
                            this.m_rd.DrawWithDrawData(sector.ALB);

                            if (clip)
                            {
                                this.m_rd.DisableStencil();
                            }
                            this.m_rd.EnableAntiAlias(false);
                        }

                        PolarSectorTitle sectorTitle = sector.m_title;
                        if (sectorTitle.m_bVisible)
                        {
                            List<Arction.RenderingDefinitions.BatchTextDrawItem> drawData = this.m_viewPolar.IBC;
                            Font fnt = sectorTitle.m_font.m_fontWinforms;
                            // Text bounds are measured with TV only while XDB is Rectangle.Empty,
                            // and the result is cached for later passes.
                            if (sectorTitle.XDB == Rectangle.Empty)
                            {
                                sectorTitle.XDB = TV(sectorTitle.m_strTitleText, fnt);
                            }
                            // When LB is set, the title position RKB is recomputed by the axis'
                            // ZEC. Otherwise the stored RKB is reused.
                            if (sectorTitle.LB) sector.RKB = ax.ZEC(sectorTitle);

                            // XDB is passed by ref, so the draw item can update the cached text
                            // bounds.
                            Arction.RenderingDefinitions.BatchTextDrawItem bt = new Arction.RenderingDefinitions.BatchTextDrawItem(sector, sectorTitle, sectorTitle.m_strTitleText, sector.RKB, fnt, sectorTitle.m_color, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, sectorTitle.m_dAngle, ref sectorTitle.XDB);

                            // The title gets the MHD color only when it is the current VUB.Item
                            // and its highlight mode is not None.
                            if (this.m_viewPolar.VUB.Item == sectorTitle && sectorTitle.m_mouseHighlight != MouseOverHighlight.None) bt.m_color = this.MHD(sectorTitle);
                            // Shadow items from RAE are added before the text item, so they are
                            // drawn underneath it.
                            drawData.AddRange(bt.m_shadow.RAE(bt));
                            drawData.Add(bt);
                            // The placement rectangle is centered on the point returned by QBD,
                            // using the cached text size. For example, center (200,150) and XDB
                            // 80x20 give X=160 and Y=140.
                            PointFloat center = QBD(bt, TV);
                            System.Drawing.RectangleF titlePlacementRect = new System.Drawing.RectangleF
                            {
                                X = center.X - sectorTitle.XDB.Width / 2f,
                                Y = center.Y - (sectorTitle.XDB.Height / 2f),
                                Width = sectorTitle.XDB.Width,
                                Height = sectorTitle.XDB.Height
                            };
                            // m_rectDraw keeps the truncated integer placement of the title.
                            sectorTitle.m_rectDraw = new Rectangle((int)titlePlacementRect.Left, (int)titlePlacementRect.Top, (int)titlePlacementRect.Width, (int)titlePlacementRect.Height);
                            // The title's fill and border are drawn before the text batch, so the
                            // text appears on top.
                            this.IHD(titlePlacementRect, new PointFloat(0.5f, 0.5f), sectorTitle.m_fill, false, Rectangle.Empty, sectorTitle.m_dAngle, sectorTitle.m_border.m_style, sectorTitle.m_border.m_fWidth, sectorTitle.m_border.m_color1, sectorTitle.m_border.m_color2, false);
                            // The batch drawn is the view's shared IBC list, not a local one, so
                            // anything already added to it is drawn as well.
                            m_rd.DrawRotatedStringBatch(drawData, false);
                        }


                        // Stores this pass's highlight state for the IGC check in the next pass.
                        sector.VG = highlighted;
                    }
                }

            }


        }
        /// <summary>
        /// Collects the text items of every visible event marker, grouped by axis order, and draws
        /// them in one batch. A marker whose OB matches no axis in the list adds nothing.
        /// </summary>
        private void AFD()
        {
            List<Arction.RenderingDefinitions.BatchTextDrawItem> drawList = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            double mx = this.NY;
            for (int i = 0; i < this.m_viewPolar.m_listAxesPolar.Count; i++)
            {
                Arction.Wpf.SemibindableCharting.Axes.AxisPolar axPolar = this.m_viewPolar.m_listAxesPolar[i];
                // The whole marker list is scanned once per axis, and only markers bound to the
                // current axis are passed on.
                foreach (Arction.Wpf.SemibindableCharting.EventMarkers.PolarEventMarker pem in m_viewPolar.m_listEventMarkers)
                {
                    // XDC runs before OB is compared, so a marker set up here can match its axis
                    // in the same pass.
                    if (pem.F == null || pem.H == null) pem.XDC(m_viewPolar);
                    if (pem.OB == axPolar)
                    {
                        if (pem.m_bVisible)
                        {
                            // Each marker writes into its own new list, which is then appended to
                            // the shared batch in marker order.
                            List<Arction.RenderingDefinitions.BatchTextDrawItem> em = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                            this.BFD(pem, em);

                            drawList.AddRange(em);

                        }
                    }
                }


                mx -= axPolar.KI;
            }
            // An empty batch skips the draw call entirely.
            if (drawList.Count > 0)
            {
                this.m_rd.DrawRotatedStringBatch(drawList, false);
            }


            // Items are disposed only after the batch has been drawn, and none of them are kept
            // beyond this call.
            foreach (Arction.RenderingDefinitions.BatchTextDrawItem bt in drawList)
            {
                bt.Dispose();
            }


        }
        /// <summary>
        /// Converts one marker's angle and amplitude to screen coordinates through its axis, adds
        /// its offset, and hands the point to BKD, which appends to drawItems. A marker without an
        /// axis adds nothing.
        /// </summary>
        private void BFD(Arction.Wpf.SemibindableCharting.EventMarkers.PolarEventMarker marker, List<Arction.RenderingDefinitions.BatchTextDrawItem> drawItems)
        {
            Arction.Wpf.SemibindableCharting.Axes.AxisPolar axPolar = marker.OB;
            if (axPolar != null)
            {
                Arction.RenderingDefinitions.PointFloat pf;

                double ba, mx;
                // ZOC supplies the axis values that APC uses to map the marker's amplitude.
                axPolar.ZOC(out ba, out mx);
                float evsx, evsy;
                // EN is converted from radians to degrees before APC, so the value passed in is in
                // degrees.
                axPolar.APC(Arction.Wpf.SemibindableCharting.Extensions.Extensions.RadToDeg(marker.EN), marker.m_dAmplitude, ba, mx, out evsx, out evsy, false);

                pf.X = evsx;
                pf.Y = evsy;

                // The marker offset is added after the conversion, so it moves the marker in
                // screen space, not along the axis.
                Arction.RenderingDefinitions.PointFloat c = pf + ExtensionsClass.YB(marker.m_offset);
                // With clipping on, the marker is skipped when SqSum of the point after YLE and
                // PTD exceeds 1. Without clipping, it is always drawn.
                bool skip = marker.ClipInsideGraph && axPolar.m_ViewBase.YLE(c, false).PTD().SqSum() > 1;
                if (!skip)
                {

                    this.BKD(c.X, c.Y, marker, 0, ref drawItems, false, true, null);
                    // The symbol rectangle that BKD leaves in m_rectSymbolPage0 is stored
                    // truncated to whole numbers. For example, X=12.7 becomes 12.
                    marker.YM = (int)marker.m_rectSymbolPage0.X;
                    marker.ZM = (int)marker.m_rectSymbolPage0.Y;
                }


            }
        }
        /// <summary>
        /// Draws every visible annotation that has an axis, in list order. The steps are shadow,
        /// arrow, body with optional highlight overlay, callout arrow, text, and then the L-gated
        /// highlight shapes. Text from annotations with layer grouping is kept back and drawn in
        /// one batch at the end.
        /// </summary>
        private void CFD()
        {

            List<Arction.RenderingDefinitions.BatchTextDrawItem> textData = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            foreach (Arction.Wpf.SemibindableCharting.Annotations.AnnotationPolar ann in m_viewPolar.m_listAnnotations)
            {
                // XDC runs before visibility is checked, so hidden annotations are also set up.
                if (ann.F == null || ann.H == null) ann.XDC(m_viewPolar);
                if (ann.m_bVisible)
                {

                    if (ann.OB != null)
                    {
                        // When UC[0] is set, the geometry is rebuilt with IGC before the cached
                        // draw data is read below.
                        if (ann.UC[0]) ann.IGC(-1f, -1f, 0);



                        object shadowData = null;

                        // The clip rectangle is reset to Rectangle.Empty for each annotation
                        // before any of its drawing.
                        m_rd.SetClipRect(Rectangle.Empty);

                        bool HasFill = false;

                        object fillData = null, borderData = null, arrowFillData = null, arrowBorderData = null,
                            shadowArrow = null, calloutFill = null, calloutArrow = null,
                            highlightTriangle = null, highlightBox = null, sectorMarker = null;
                        object[] highlightTrianglePreAlloc = null;


                        // The cached geometry and draw data are copied into locals once, so every
                        // step below uses the same snapshot.
                        Arction.RenderingDefinitions.PointFloat location = ann.VD;
                        SizeFloat size = ann.XD;
                        Arction.RenderingDefinitions.PointFloat textPoint = ann.KD;
                        Arction.RenderingDefinitions.PointFloat textTarget = ann.MD;

                        fillData = ann.DC;
                        arrowFillData = ann.RB;
                        arrowBorderData = ann.TB;
                        shadowArrow = ann.VB;
                        borderData = ann.BC;
                        calloutArrow = ann.XB;
                        calloutFill = ann.ZB;
                        highlightTriangle = ann.LC;
                        highlightBox = ann.HC;
                        highlightTrianglePreAlloc = ann.FC;
                        sectorMarker = ann.JC;

                        // The shadow is a solid fill of the shadow color, masked by the body's
                        // fill shape. The fill rectangle is centered on location and moved by the
                        // shadow offset. For example, location (100,50), size 40x20 and offset
                        // (3,4) give X=83 and Y=44.
                        if (ann.m_shadow.m_bVisible && fillData != null)
                        {
                            m_rd.EnableAntiAlias(true);

                            m_rd.ClearStencil(SU, 0);
                            // Stencil mask with rounded rectangle shape.
                            m_rd.DrawDataAsStencil(fillData);
                            if (shadowData != null) m_rd.DrawDataAsStencil(shadowData);

                            // Draw shadow
                            System.Drawing.RectangleF stencilArea = new System.Drawing.RectangleF
                            {
                                X = location.X - size.Width / 2 + ann.m_shadow.m_offset.m_iX,
                                Y = location.Y - size.Height / 2 + ann.m_shadow.m_offset.m_iY,
                                Width = size.Width,
                                Height = size.Height
                            };

                            Fill fillTemp = new Fill(null);
                            fillTemp.m_color = ann.m_shadow.m_color;
                            fillTemp.m_enumGradientFillType = GradientFill.Solid;

                            IHD(stencilArea, ann.ZD, fillTemp, false, Rectangle.Empty, ann.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);

                            m_rd.DisableStencil();
                            m_rd.EnableAntiAlias(false);
                            // The temporary Fill is disposed right after IHD, because it is only
                            // needed for this one fill.
                            fillTemp.Dispose();

                        }
                        // The arrow fill, its border and its shadow are drawn with anti-aliasing
                        // only when the arrow line style asks for it.
                        if (arrowFillData != null)
                        {
                            bool antialias = ann.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None;

                            if (antialias) m_rd.EnableAntiAlias(true);

                            // Draw stencil buffer
                            if (borderData != null)
                            {
                                m_rd.ClearStencil(SU, 0);

                                // Stencil mask with rounded rectangle shape.
                                if (FZ == null) VAD(KS, JS);

                                m_rd.DrawDataAsStencil(FZ);

                                // FZ is drawn as the stencil and borderData is then cleared out of
                                // it, so while the body exists the arrow parts are drawn with that
                                // mask.
                                m_rd.ClearDataFromStencil(borderData);

                            }

                            m_rd.DrawWithDrawData(arrowFillData);

                            HasFill = true;

                            if (arrowBorderData != null)
                            {
                                m_rd.DrawWithDrawData(arrowBorderData);



                            }

                            if (shadowArrow != null)
                            {
                                m_rd.DrawWithDrawData(shadowArrow);

                            }

                            if (borderData != null)
                            {
                                m_rd.DisableStencil();

                            }


                            if (antialias) m_rd.EnableAntiAlias(false);

                        }

                        // The body fill is masked by the border shape. Rounded styles also add
                        // calloutFill to the mask, so the callout part is filled as well.
                        if (borderData != null)
                        {
                            bool antiAlias = ann.m_bBorderVisible && ann.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal;


                            if (!antiAlias) m_rd.EnableAntiAlias(true);

                            m_rd.ClearStencil(SU, 0);

                            // Stencil mask with rounded rectangle shape.
                            m_rd.DrawDataAsStencil(borderData);

                            if (shadowData != null) m_rd.DrawDataAsStencil(shadowData);

                            if (calloutFill != null)
                            {
                                if (ann.m_style == AnnotationStyle.RoundedCallout || ann.m_style == AnnotationStyle.RoundedRectangle || ann.m_style == AnnotationStyle.RoundedRectangleArrow)
                                {
                                    m_rd.DrawDataAsStencil(calloutFill);
                                }
                            }
                            if (!antiAlias) m_rd.EnableAntiAlias(false);

                            // The body rectangle is location minus half the size, the same
                            // placement as the shadow but without the offset.
                            System.Drawing.RectangleF ArrowArea = new System.Drawing.RectangleF
                            {
                                X = location.X - size.Width / 2,
                                Y = location.Y - size.Height / 2,
                                Width = size.Width,
                                Height = size.Height
                            };

                            IHD(ArrowArea, ann.ZD, ann.m_fill, false, Rectangle.Empty, ann.m_dAngle, BorderType.None, 0.0f, Color.Transparent, Color.Transparent, true);

                            if ((int)ann.I != 0)
                            {
                                if (!ann.L)
                                {
                                    if (ann.m_mouseHighlight == MouseOverHighlight.Blink || ann.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        // Blink uses UR and increments IS, Simple uses
                                        // DefaultColors.K, and the overlay is drawn at alpha 100
                                        // over the body in the same stencil.
                                        Color clr_new = DefaultColors.K;

                                        if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            clr_new = this.UR;
                                            IS++;
                                        }
                                        else if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
                                        {
                                            clr_new = DefaultColors.K;
                                        }
                                        Fill highlightFill = new Fill(null);
                                        highlightFill.m_color = System.Drawing.Color.FromArgb(100, clr_new);
                                        highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                                        highlightFill.m_enumGradientFillType = GradientFill.Solid;
                                        IHD(ArrowArea, ann.ZD, highlightFill, false, Rectangle.Empty, ann.m_dAngle, BorderType.None, 0.0f, Color.Transparent, Color.Transparent, true);
                                        highlightFill.Dispose();
                                        highlightFill = null;
                                    }
                                }


                            }
                            // The stencil is disabled only after both the body and its overlay
                            // have been drawn.
                            m_rd.DisableStencil();


                        }

                        if (calloutArrow != null)
                        {
                            bool antialias = ann.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None;

                            if (antialias) m_rd.EnableAntiAlias(true);
                            // SZC draws the callout arrow with anti-aliasing chosen from the
                            // border line style.
                            SZC(0, ann, calloutArrow);

                            if (antialias) m_rd.EnableAntiAlias(false);


                        }
                        if (ann.m_textStyle.m_bVisible)
                        {
                            // GE is cleared before RJD fills it, so items from an earlier pass are
                            // not drawn again.
                            ann.GE.Clear();
                            RJD(ann, textPoint, textTarget);

                            // With layer grouping, this annotation's text items join textData and
                            // are drawn in the final batch, after every annotation's shapes.
                            if (ann.m_bLayerGrouping)
                            {
                                textData.AddRange(ann.GE);

                            }
                        }

                        // Each of the four shape kinds below is drawn either as a highlighted
                        // copy, made from it with the mode's color and 50, or as is. Blink uses UR
                        // and increments IS, while Simple uses DefaultColors.K. Any highlighted
                        // copy is disposed right after it is drawn.
                        if (ann.L)
                        {

                            m_rd.EnableAntiAlias(true);

                            if (highlightTriangle != null)
                            {
                                object drawArrowHighlight = null;
                                // The triangle is highlighted when VC equals f.J or ZC equals j.J.
                                if (ann.VC == Annotations.AnnotationBase.f.J || ann.ZC == Annotations.AnnotationBase.j.J)
                                {
                                    if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        drawArrowHighlight = m_rd.MakeHighlightedTriangleDrawData(highlightTriangle, DefaultColors.K, 50);


                                    }
                                    else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        drawArrowHighlight = m_rd.MakeHighlightedTriangleDrawData(highlightTriangle, UR, 50);

                                        IS++;
                                    }
                                }


                                if (drawArrowHighlight != null)
                                {
                                    m_rd.DrawWithDrawData(drawArrowHighlight);
                                    RenderingEngine.DrawData.DisposeAndNull(ref drawArrowHighlight);
                                }
                                else
                                {
                                    m_rd.DrawWithDrawData(highlightTriangle);


                                    highlightTriangle = null;
                                }


                            }

                            if (highlightBox != null)
                            {
                                object drawArrowHighlight = null;
                                // The box is highlighted when VC equals f.I or ZC equals j.I.
                                if (ann.VC == Annotations.AnnotationBase.f.I || ann.ZC == Annotations.AnnotationBase.j.I)
                                {
                                    if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        drawArrowHighlight = m_rd.MakeHighlightedTriangleDrawData(highlightBox, DefaultColors.K, 50);


                                    }
                                    else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        drawArrowHighlight = m_rd.MakeHighlightedTriangleDrawData(highlightBox, UR, 50);

                                        IS++;
                                    }
                                }


                                if (drawArrowHighlight != null)
                                {
                                    m_rd.DrawWithDrawData(drawArrowHighlight);
                                    RenderingEngine.DrawData.DisposeAndNull(ref drawArrowHighlight);
                                }
                                else
                                {
                                    m_rd.DrawWithDrawData(highlightBox);
                                    highlightBox = null;
                                }


                            }

                            if (highlightTrianglePreAlloc != null)
                            {

                                for (int index = 0; index < highlightTrianglePreAlloc.Length; index++)
                                {
                                    object drawArrowHighlight = null;

                                    // Element index is highlighted when VC equals f.H, which
                                    // covers every element, or when XC equals that index. For
                                    // example, XC=2 highlights only the third element.
                                    if (ann.VC == Annotations.AnnotationBase.f.H || ann.XC == index)
                                    {
                                        if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
                                        {
                                            drawArrowHighlight = m_rd.MakeHighlightedTriangleDrawData(highlightTrianglePreAlloc[index], DefaultColors.K, 50);



                                        }
                                        else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            drawArrowHighlight = m_rd.MakeHighlightedTriangleDrawData(highlightTrianglePreAlloc[index], UR, 50);
                                            IS++;
                                        }
                                    }

                                    if (drawArrowHighlight != null)
                                    {
                                        m_rd.DrawWithDrawData(drawArrowHighlight);
                                        RenderingEngine.DrawData.DisposeAndNull(ref drawArrowHighlight);
                                    }
                                    else
                                    {
                                        m_rd.DrawWithDrawData(highlightTrianglePreAlloc[index]);



                                    }
                                }


                                highlightTrianglePreAlloc = null;

                            }

                            if (sectorMarker != null)
                            {
                                object drawArrowHighlight = null;
                                // The sector marker is highlighted when VC equals f.F or ZC equals
                                // j.F.
                                if (ann.VC == Annotations.AnnotationBase.f.F || ann.ZC == Annotations.AnnotationBase.j.F)
                                {
                                    if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        drawArrowHighlight = m_rd.MakeHighlightedTriangleDrawData(sectorMarker, DefaultColors.K, 50);



                                    }
                                    else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        drawArrowHighlight = m_rd.MakeHighlightedTriangleDrawData(sectorMarker, UR, 50);

                                        IS++;
                                    }
                                }


                                if (drawArrowHighlight != null)
                                {
                                    m_rd.DrawWithDrawData(drawArrowHighlight);
                                    RenderingEngine.DrawData.DisposeAndNull(ref drawArrowHighlight);
                                }
                                else
                                {
                                    m_rd.DrawWithDrawData(sectorMarker);
                                    sectorMarker = null;
                                }


                            }


                            // Anti-aliasing is switched off once all highlight shapes for this
                            // annotation are done.
                            m_rd.EnableAntiAlias(false);

                        }

                    }
                }



            }

            // The grouped text is drawn once after every annotation, so it lies above all
            // annotation shapes. The call is made even when textData is empty.
            m_rd.DrawRotatedStringBatch(textData, false);



        }
    }
}

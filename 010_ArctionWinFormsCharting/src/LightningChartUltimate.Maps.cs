/*
 * Draws the XY view's map onto the chart's render device: background images first, then region and
 * line layers in an order derived from each layer's m_iPriority, then the item held in the map's
 * WOB. SVC and TVC are the two entry points; both check the view, device, axis lists and map in
 * turn, set ML whenever one is missing, and choose the face culling mode from whether the AZ and
 * ZY axes are reversed. SVC either draws every layer through a cached render target (VVC) or draws
 * directly (UVC). TVC draws the layers below m_iRenderIntensitySeriesBeforeLayerIndex, then calls
 * GXC once or twice per X axis under computed clip rectangles, then draws the remaining layers and
 * the highlight. XVC does the priority sort and layer drawing, YVC builds and caches background
 * textures, and the static helpers PVC and QVC resolve border line settings and test a polyline
 * against a rectangle.
 */
namespace Arction.WinForms.Charting
{
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.Maps;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Arction.RenderingDefinitions;
    using Region = Arction.WinForms.Charting.Maps.Region;

    public sealed partial class LightningChartUltimate : UserControl, IChartNode, A.JE, IDisposable
    {
        /// <summary>
        /// Resolves whether a region's border line is shown and which LineStyle it uses, writing
        /// into the ref arguments; anything not set here keeps the value the caller passed in. Lake
        /// and Land layers are read as RegionLayer and River and Road layers as LineLayer. The
        /// style from the map's per-type options applies only when the layer's draw style is
        /// Options, and an Individual draw style always ends with the region's own
        /// m_lineStyleBorder.
        /// </summary>
        private static void PVC(Map map, Region region, MapLayer layer, ref bool showLine, ref LineStyle lineStyle)
        {
            // A null layer leaves both ref values unchanged, since the Individual checks below
            // also need a typed layer to match.
            if (layer != null)
            {
                switch (layer.m_layerType)
                {
                    case MapLayer.LayerType.Lake:
                        showLine = map.m_lakeOptions.m_bShowLine;
                        if ((layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options)
                        {
                            lineStyle = map.m_lakeOptions.m_lineStyle;
                        }
                        break;

                    case MapLayer.LayerType.Land:
                        showLine = map.m_landOptions.m_bShowLine;
                        if ((layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options)
                        {
                            lineStyle = map.m_landOptions.m_lineStyle;
                        }
                        break;

                    // River and Road have no show-line option of their own; the line is shown for
                    // any draw style except Off.
                    case MapLayer.LayerType.River:
                        showLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                        if ((layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options)
                        {
                            lineStyle = map.m_riverOptions.m_lineStyle;
                        }
                        break;

                    case MapLayer.LayerType.Road:
                        showLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                        if ((layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options)
                        {
                            lineStyle = map.m_roadOptions.m_lineStyle;
                        }
                        break;

                    // Other layers can be either a LineLayer or a RegionLayer, so each cast is
                    // null-checked before its draw style is read.
                    case MapLayer.LayerType.Other:
                        showLine = map.m_otherOptions.m_bShowLine;
                        if (((layer as LineLayer) != null) && ((layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options))
                        {
                            lineStyle = map.m_otherOptions.m_lineStyle;
                        }
                        else if (((layer as RegionLayer) != null) && ((layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options))
                        {
                            lineStyle = map.m_otherOptions.m_lineStyle;
                        }
                        break;
                }
            }
            // Individual overrides whatever style the switch chose, for both layer kinds, but
            // leaves showLine as set above.
            LineLayer lineLayer = layer as LineLayer;
            if ((lineLayer != null) && (lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual))
            {
                lineStyle = region.m_lineStyleBorder;
            }
            else
            {
                RegionLayer regionLayer = layer as RegionLayer;
                if ((regionLayer != null) && (regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual))
                {
                    lineStyle = region.m_lineStyleBorder;
                }
            }
        }

        /// <summary>
        /// Returns true when the polyline that starts at previous and continues through points[1]
        /// onward touches the rectangle. The Y test expects top to be greater than bottom.
        /// points[0] is never read, so the caller supplies the starting vertex in previous.
        /// </summary>
        private static bool QVC(PointFloat[] points, PointFloat previous, float left, float top, float right, float bottom)
        {
            bool intersects = false;
            PointFloat rectVertice1 = new PointFloat(left, top);
            PointFloat rectVertice2 = new PointFloat(right, top);
            PointFloat rectVertice5 = new PointFloat(left, bottom);
            PointFloat rectVertice6 = new PointFloat(right, bottom);
            PointFloat intersection;
            // The loop stops at the first hit, either through the early return or through the
            // break that leaves intersects true.
            for (int index = 1; (index < points.Length) && !intersects; index++)
            {
                PointFloat point = points[index];
                // A vertex inside the rectangle is a hit; with left 0, right 10, bottom 0, top 5,
                // the point (3, 2) returns true at once.
                if ((left <= point.X) && (point.X <= right) && (bottom <= point.Y) && (point.Y <= top))
                {
                    return true;
                }
                // Skips the edge tests when both endpoints lie beyond the same side; with left 0,
                // the segment from (-5, 1) to (-2, 3) fails the first clause and is not tested.
                if (((((previous.X > left) || (point.X > left)) && ((right > previous.X) || (right > point.X))) && ((previous.Y > bottom) || (point.Y > bottom))) && ((top > previous.Y) || (top > point.Y)))
                {
                    // Edges are tried in the order top, right, bottom, left, and the first
                    // crossing reported by CalcTwoLinesIntersection ends the search.
                    intersects = MathRoutines.CalcTwoLinesIntersection(previous, point, rectVertice1, rectVertice2, out intersection);
                    if (intersects)
                    {
                        break;
                    }
                    intersects = MathRoutines.CalcTwoLinesIntersection(previous, point, rectVertice2, rectVertice6, out intersection);
                    if (intersects)
                    {
                        break;
                    }
                    intersects = MathRoutines.CalcTwoLinesIntersection(previous, point, rectVertice5, rectVertice6, out intersection);
                    if (intersects)
                    {
                        break;
                    }
                    intersects = MathRoutines.CalcTwoLinesIntersection(previous, point, rectVertice1, rectVertice5, out intersection);
                    if (intersects)
                    {
                        break;
                    }
                    // Both branches advance previous so the next segment starts at the vertex just
                    // tested.
                    previous = point;
                }
                else
                {
                    previous = point;
                }
            }
            return intersects;
        }

        /// <summary>
        /// Builds a new LineStyle, constructed with a null argument, that takes over the color,
        /// anti-aliasing, KO, pattern, width and pattern scale of source.
        /// </summary>
        private LineStyle RVC(LineStyle source)
        {
            return new LineStyle(null) { m_color = source.m_color, m_enumAntiAliasing = source.m_enumAntiAliasing, KO = source.KO, m_enumPattern = source.m_enumPattern, m_fWidth = source.m_fWidth, m_iPatternScale = source.m_iPatternScale };
        }

        /// <summary>
        /// Draws the whole map in one pass. Each missing prerequisite (view, valid device, X or Y
        /// axis list, map, GOB, ZY or AZ) sets ML and draws nothing.
        /// </summary>
        private void SVC()
        {
            if (this.m_viewXY == null)
            {
                this.ML = true;
            }
            else if ((this.m_rd == null) || !this.m_rd.IsValidDevice())
            {
                this.ML = true;
            }
            else if (this.m_viewXY.m_listXAxes == null)
            {
                this.ML = true;
            }
            else if (this.m_viewXY.m_listYAxes == null)
            {
                this.ML = true;
            }
            else
            {
                Map m = this.m_viewXY.m_map;
                if (m == null)
                {
                    this.ML = true;
                }
                else
                {
                    // With the map type Off nothing is drawn and ML is left as it was.
                    if (m.m_mapType != Map.MapType.Off)
                    {
                        // When GOB is null, LVC gets one chance to fill it; the second check stops
                        // drawing if it is still null.
                        if (m.GOB == null)
                        {
                            this.ML = true;
                            this.LVC();
                        }
                        if (m.GOB == null)
                        {
                            this.ML = true;
                        }
                        else if (m.ZY == null)
                        {
                            this.ML = true;
                        }
                        else if (m.AZ == null)
                        {
                            this.ML = true;
                        }
                        else
                        {
                            // Culling is off when exactly one of AZ and ZY is reversed.
                            if (m.AZ.m_bReversed ^ m.ZY.m_bReversed)
                            {
                                // Mirroring along one axis flips the winding of the map's
                                // triangles, so counterclockwise culling would discard the filled
                                // faces.
                                this.m_rd.SetRenderState<Cull>((RenderState)DH, Cull.None);
                            }
                            else
                            {
                                this.m_rd.SetRenderState<Cull>((RenderState)DH, Cull.Counterclockwise);
                            }
                            // CombinedLayers draws layers 0 through GOB.Length - 1 through VVC's
                            // cached render target under the ZT clip; any other option draws
                            // backgrounds, layers and highlight directly under the AU clip.
                            if (m.m_drawOptimization == Map.RenderingOptimization.CombinedLayers)
                            {
                                this.m_rd.SetClipRect(this.m_viewXY.ZT);
                                this.VVC(m, 0, m.GOB.Length - 1);
                            }
                            else
                            {
                                this.m_rd.SetClipRect(this.m_viewXY.AU);
                                this.UVC(m);
                            }
                            // Culling is set back to counterclockwise after either branch, so
                            // later drawing on the device does not inherit the mirrored setting.
                            this.m_rd.SetRenderState<Cull>((RenderState)DH, Cull.Counterclockwise);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the map in two parts around the X axes' own drawing: sorted layers below
        /// m_iRenderIntensitySeriesBeforeLayerIndex, then GXC for every X axis, then the rest of
        /// the layers and the highlight. fullRedraw is only passed on to GXC. With an index of 3,
        /// VVC gets sorted positions 0 to 2 and XVC positions 3 to GOB.Length - 1.
        /// </summary>
        private void TVC(bool fullRedraw)
        {
            int intensityLayerIndex;
            if (this.m_viewXY == null)
            {
                this.ML = true;
                return;
            }
            if ((this.m_rd == null) || !this.m_rd.IsValidDevice())
            {
                this.ML = true;
                return;
            }
            if (this.m_viewXY.m_listXAxes == null)
            {
                this.ML = true;
                return;
            }
            if (this.m_viewXY.m_listYAxes == null)
            {
                this.ML = true;
                return;
            }
            Map m = this.m_viewXY.m_map;
            if (m == null)
            {
                this.ML = true;
                return;
            }
            if (m.m_mapType != Map.MapType.Off)
            {
                // LVC runs once when GOB is null; the following checks return early if GOB, ZY or
                // AZ is still missing.
                if (m.GOB == null)
                {
                    this.ML = true;
                    this.LVC();
                }
                if (m.GOB == null)
                {
                    this.ML = true;
                    return;
                }
                if (m.ZY == null)
                {
                    this.ML = true;
                    return;
                }
                if (m.AZ == null)
                {
                    this.ML = true;
                    return;
                }
                intensityLayerIndex = m.m_iRenderIntensitySeriesBeforeLayerIndex;
                bool drawMap = (m.m_mapType != Map.MapType.Off) && (m.GOB != null);
                if (drawMap)
                {
                    this.m_rd.SetClipRect(this.m_viewXY.AU);
                    if (m.AZ.m_bReversed ^ m.ZY.m_bReversed)
                    {
                        this.m_rd.SetRenderState<Cull>((RenderState)DH, Cull.None);
                    }
                    else
                    {
                        this.m_rd.SetRenderState<Cull>((RenderState)DH, Cull.Counterclockwise);
                    }
                    // Layers before the intensity index go through VVC, which reuses its cached
                    // texture when one exists.
                    this.VVC(m, 0, intensityLayerIndex - 1);
                    this.m_rd.SetRenderState<Cull>((RenderState)DH, Cull.Counterclockwise);
                }
                if (this.m_viewXY.m_listXAxes != null)
                {
                    foreach (AxisX axis in this.m_viewXY.m_listXAxes ?? global::A.FB<AxisX>.A)
                    {
                        // A sweeping axis is drawn in one or two clipped parts depending on how
                        // far the scroll position has swept.
                        if (axis.m_enumScrollMode == XAxisScrollMode.Sweeping)
                        {
                            // With minimum 0, maximum 100 and a 10 percent gap, range is 100 and
                            // gap is 10; a scroll position of 95 exceeds 90, so sweepPart becomes
                            // 2.
                            int sweepPart = 1;
                            double range = axis.m_dMaximum - axis.m_dMinimum;
                            double gap = (axis.m_dSweepingGapPercents * range) / 100.0;
                            if (axis.m_dScrollPos > (axis.m_dMaximum - gap))
                            {
                                sweepPart = 2;
                            }
                            if (sweepPart == 1)
                            {
                                // Part 1 draws the axis's whole range under the full AU clip,
                                // keeping that rectangle in the axis's MYB.
                                axis.MYB = this.m_viewXY.AU;
                                this.m_rd.SetClipRect(axis.MYB);
                                this.GXC(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, sweepPart, fullRedraw);
                                this.m_rd.SetClipRect(Rectangle.Empty);
                            }
                            else
                            {
                                // The older sweep is drawn from low to the right margin; for the
                                // example above low is 95 - 100 + 10 = 5.
                                double low = (axis.m_dScrollPos - range) + gap;
                                axis.MYB.X = MathRoutines.RoundToInt(axis.XMD(low, false));
                                axis.MYB.Y = this.m_viewXY.AU.Y;
                                axis.MYB.Height = this.m_viewXY.AU.Height;
                                // The width runs from low's pixel position to the right edge of
                                // the plot (au minus the right margin); a zero or negative width
                                // skips this part.
                                axis.MYB.Width = (this.au - this.m_viewXY.m_iMarginRight) - axis.MYB.X;
                                if (axis.MYB.Width > 0)
                                {
                                    this.m_rd.SetClipRect(axis.MYB);
                                    this.GXC(axis, axis.m_dMinimum, axis.m_dMaximum, 0, low, sweepPart, fullRedraw);
                                    // After drawing, MYB is widened to full height and to the
                                    // right edge of the control and stays stored on the axis.
                                    axis.MYB.Y = 0;
                                    axis.MYB.Height = this.at;
                                    axis.MYB.Width = this.au - axis.MYB.X;
                                    this.m_rd.SetClipRect(Rectangle.Empty);
                                }
                                // NYB covers the newer sweep, starting at the left of AU and
                                // ending at the pixel of m_dScrollPos - range.
                                axis.NYB.X = this.m_viewXY.AU.X;
                                axis.NYB.Y = this.m_viewXY.AU.Y;
                                axis.NYB.Height = this.m_viewXY.AU.Height;
                                int scrollStart = MathRoutines.RoundToInt(axis.XMD(axis.m_dScrollPos - range, false));
                                // The gap in pixels is a percentage of the plot width; au 800 with
                                // margins 50 and 30 gives 720 * 10 / 100 = 72.
                                int gapWidth = MathRoutines.RoundToInt((((this.au - this.m_viewXY.m_iMarginLeft) - this.m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents) / 100.0);
                                // When the gap would run past the right margin, NYB's left edge
                                // moves right by the overflow, narrowing the newer part.
                                if ((scrollStart + gapWidth) > (this.au - this.m_viewXY.m_iMarginRight))
                                {
                                    axis.NYB.X += (scrollStart + gapWidth) - (this.au - this.m_viewXY.m_iMarginRight);
                                }
                                axis.NYB.Width = scrollStart - axis.NYB.X;
                                if (axis.NYB.Width > 0)
                                {
                                    this.m_rd.SetClipRect(axis.NYB);
                                    // The newer part passes the range shifted up by one range (100
                                    // to 200 in the example) with 1 as the fourth argument.
                                    this.GXC(axis, axis.m_dMinimum + range, axis.m_dMaximum + range, 1, axis.m_dMinimum + range, sweepPart, fullRedraw);
                                    axis.NYB.Height = this.at;
                                    this.m_rd.SetClipRect(Rectangle.Empty);
                                }
                            }
                        }
                        else
                        {
                            // Non-sweeping axes draw once over the full AU clip with their own
                            // range and part 1.
                            axis.MYB = this.m_viewXY.AU;
                            this.m_rd.SetClipRect(axis.MYB);
                            this.GXC(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, 1, fullRedraw);
                            this.m_rd.SetClipRect(Rectangle.Empty);
                        }
                    }
                }
                // The clip and culling are set again because each GXC call above ended by clearing
                // the clip rectangle, and culling was reset after the first layers.
                if (drawMap)
                {
                    this.m_rd.SetClipRect(this.m_viewXY.AU);
                    if (m.AZ.m_bReversed ^ m.ZY.m_bReversed)
                    {
                        this.m_rd.SetRenderState<Cull>((RenderState)DH, Cull.None);
                    }
                    else
                    {
                        this.m_rd.SetRenderState<Cull>((RenderState)DH, Cull.Counterclockwise);
                    }
                    // The remaining sorted layers run from the intensity index to the last
                    // position, and WVC then draws the highlight over them.
                    this.XVC(m, intensityLayerIndex, m.GOB.Length - 1);
                    this.WVC(m);
                }
            }
        }

        /// <summary>
        /// Draws backgrounds, every sorted layer and the highlight straight to the current target
        /// with no cached texture. Expects map.GOB to be non-null.
        /// </summary>
        private void UVC(Map map)
        {
            if ((this.m_viewXY != null) && (this.m_rd != null) && this.m_rd.IsValidDevice() && (map != null))
            {
                this.YVC(map);
                this.XVC(map, 0, map.GOB.Length - 1);
                this.WVC(map);
            }
        }

        /// <summary>
        /// Draws layers through the render target held in map.EOB, sized au by at. A negative EOB
        /// means no target yet: one is created, filled with backgrounds and sorted layers
        /// firstLayer to lastLayer, then drawn into the AU rectangle. A non-negative EOB is drawn
        /// as it is, so the layer range only matters when the target is built. The highlight is
        /// always drawn after the texture, never into it, and when DrawMapTexture fails EOB is
        /// passed to BC and no highlight is drawn.
        /// </summary>
        private void VVC(Map map, int firstLayer, int lastLayer)
        {
            if (map != null)
            {
                // A zero width or height leaves EOB untouched and draws nothing.
                if ((this.au != 0) && (this.at != 0))
                {
                    Rectangle dest = new Rectangle(this.m_viewXY.AU.Location, this.m_viewXY.AU.Size);
                    if (0 <= map.EOB)
                    {
                        if (this.m_rd.DrawMapTexture(map.EOB, 0, 0, this.au, this.at, ref dest))
                        {
                            this.WVC(map);
                        }
                        else
                        {
                            ExtensionsClass.BC(this, ref map.EOB);
                        }
                    }
                    else
                    {
                        // The new target's size is also stored in AD and ZC.
                        map.EOB = this.m_rd.CreateNewRenderTarget(this.au, this.at);
                        this.AD = this.au;
                        this.ZC = this.at;
                        // The current render target is kept so it can be restored once the map has
                        // been drawn into EOB.
                        int renderTarget = this.m_rd.GetRenderTarget();
                        this.m_rd.SetRenderTarget(0, ref map.EOB, false);
                        // Clearing to transparent lets whatever is underneath show through the
                        // parts of the texture no layer covers.
                        this.m_rd.Clear(Color.Transparent, 0f, 0);

                        // CWC runs with ZT shifted one pixel up and left, and the original
                        // rectangle is put back immediately so the clip below uses the unshifted
                        // ZT.
                        Rectangle rectangle2 = new Rectangle(this.m_viewXY.ZT.Location, this.m_viewXY.ZT.Size);
                        this.m_viewXY.ZT = new Rectangle(this.m_viewXY.ZT.X - 1, this.m_viewXY.ZT.Y - 1, this.m_viewXY.ZT.Width, this.m_viewXY.ZT.Height);
                        this.CWC();
                        this.m_viewXY.ZT = rectangle2;
                        this.YVC(map);
                        this.m_rd.SetClipRect(this.m_viewXY.ZT);
                        this.XVC(map, firstLayer, lastLayer);
                        // BWC is drawn into the cached texture only for CombinedLayers with an
                        // intensity index of -1.
                        if ((map.m_drawOptimization == Map.RenderingOptimization.CombinedLayers) && (map.m_iRenderIntensitySeriesBeforeLayerIndex == -1))
                        {
                            this.BWC(map);
                        }
                        // Anti-aliasing is turned off and the saved target restored before the
                        // texture is drawn to the screen.
                        this.m_rd.EnableAntiAlias(false);
                        this.m_rd.SetRenderTarget(0, ref renderTarget, true);
                        renderTarget = -1;
                        if (this.m_rd.DrawMapTexture(map.EOB, 0, 0, this.au, this.at, ref dest))
                        {
                            this.WVC(map);
                        }
                        else
                        {
                            ExtensionsClass.BC(this, ref map.EOB);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the map's WOB when it is a Region or a Line; any other value or null draws
        /// nothing. The Blink mode increments ar each time, so repeated calls advance it.
        /// </summary>
        private void WVC(Map map)
        {
            if (map.WOB != null)
            {
                this.m_rd.SetClipRect(this.m_viewXY.AU);
                // A region is drawn through ZVC with XOB as its layer, fill turned off, ZOB and
                // true; only the Blink and Simple modes change an's color first.
                if ((map.WOB as Region) != null)
                {
                    if (map.m_mouseOverHighLight == MouseOverHighlight.Blink)
                    {
                        this.an.m_color = this.af;
                        this.ar++;
                    }
                    else if (map.m_mouseOverHighLight == MouseOverHighlight.Simple)
                    {
                        this.an.m_color = map.m_colorSimpleHighlight;
                    }
                    this.ZVC(map, map.XOB, false, map.ZOB, true, map.WOB as Region);
                }
                else if ((map.WOB as Line) != null)
                {
                    if (map.m_mouseOverHighLight == MouseOverHighlight.Blink)
                    {
                        this.ar++;
                    }
                    // Each draw data of the line is switched to the color key of an for the draw,
                    // then switched back with the key the first call returned.
                    Line highlightedLine = map.WOB as Line;
                    int srcKey = this.an.m_color.ToArgb();
                    int length = highlightedLine.SNB.Length;
                    for (int i = 0; i < length; i++)
                    {
                        int newKey = this.m_rd.ChangeVerticeColors2D(highlightedLine.SNB[i], srcKey);
                        this.m_rd.DrawWithDrawData(highlightedLine.SNB[i]);
                        this.m_rd.ChangeVerticeColors2D(highlightedLine.SNB[i], newKey);
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the map's layers by m_iPriority and draws the sorted positions firstLayer to
        /// lastLayer; nothing is drawn when lastLayer is below firstLayer or the view or its FU is
        /// null.
        /// </summary>
        private void XVC(Map map, int firstLayer, int lastLayer)
        {
            if (((lastLayer >= firstLayer) && (this.m_viewXY != null)) && (this.m_viewXY.FU != null))
            {
                int length = map.GOB.Length;
                List<int> priorities = new List<int>(length);
                for (int i = 0; i < length; i++)
                {
                    if (map.GOB[i] != null)
                    {
                        priorities.Add(map.GOB[i].m_iPriority);
                    }
                }
                // layerOrder is filled from the last position backwards, lowest priority first, so
                // higher priorities are drawn earlier and lower ones end up on top.
                int orderIndex = length - 1;
                int[] layerOrder = new int[length];
                // Each pass finds the smallest remaining priority, places every layer that has it,
                // and keeps only the larger priorities for the next pass. Priorities [5, 1, 5, 3]
                // give layerOrder [2, 0, 3, 1]; among equal priorities the higher index is drawn
                // first.
                while (0 < priorities.Count)
                {
                    int minPriority = 0x7fffffff;
                    for (int j = 0; j < priorities.Count; j++)
                    {
                        if (priorities[j] < minPriority)
                        {
                            minPriority = priorities[j];
                        }
                    }
                    priorities.Clear();
                    for (int k = 0; k < map.GOB.Length; k++)
                    {
                        if (map.GOB[k] != null)
                        {
                            int priority = map.GOB[k].m_iPriority;
                            if (priority == minPriority)
                            {
                                layerOrder[orderIndex--] = k;
                            }
                            else if (minPriority < priority)
                            {
                                priorities.Add(priority);
                            }
                        }
                    }
                }
                // firstLayer and lastLayer are positions in layerOrder, not indices into GOB.
                for (int index = firstLayer; index <= lastLayer; index++)
                {
                    int layerIndex = layerOrder[index];
                    if ((map.GOB[layerIndex] != null) && map.GOB[layerIndex].m_bVisible)
                    {
                        bool fillVisible = false;
                        bool showLine = false;
                        LineStyle lineStyle = null;
                        MapLayer layer = map.GOB[layerIndex];
                        // Per-type defaults come from the map's options; River and Road have no
                        // fill setting, so fillVisible stays false for them.
                        switch (layer.m_layerType)
                        {
                            case MapLayer.LayerType.Lake:
                                fillVisible = map.m_lakeOptions.m_bFillVisible;
                                showLine = map.m_lakeOptions.m_bShowLine;
                                lineStyle = map.m_lakeOptions.m_lineStyle;
                                break;

                            case MapLayer.LayerType.Land:
                                fillVisible = map.m_landOptions.m_bFillVisible;
                                showLine = map.m_landOptions.m_bShowLine;
                                lineStyle = map.m_landOptions.m_lineStyle;
                                break;

                            case MapLayer.LayerType.River:
                                showLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                                lineStyle = map.m_riverOptions.m_lineStyle;
                                break;

                            case MapLayer.LayerType.Road:
                                showLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                                lineStyle = map.m_roadOptions.m_lineStyle;
                                break;

                            case MapLayer.LayerType.Other:
                                fillVisible = map.m_otherOptions.m_bFillVisible;
                                showLine = map.m_otherOptions.m_bShowLine;
                                lineStyle = map.m_otherOptions.m_lineStyle;
                                break;
                        }
                        // An Individual draw style always shows the line and clears the shared
                        // style, so per-item styles are used instead.
                        if (layer as RegionLayer != null)
                        {
                            if ((layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Individual)
                            {
                                lineStyle = null;
                                showLine = true;
                            }
                        }
                        else if (((layer as LineLayer) != null) && ((layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Individual))
                        {
                            lineStyle = null;
                            showLine = true;
                        }
                        // When the first item in FU for this layer is a Region, every item is
                        // drawn as a region by ZVC with the fill and line flags; the shared
                        // lineStyle is not passed.
                        MapItem[] items = this.m_viewXY.FU[layerIndex];
                        if (((items != null) && (items.Length != 0)) && ((items[0] as Region) != null))
                        {
                            int itemCount = items.Length;
                            for (int l = 0; l < itemCount; l++)
                            {
                                this.ZVC(map, layer, fillVisible, showLine, false, items[l] as Region);
                            }
                        }
                        else if (showLine)
                        {
                            // Otherwise the layer's Line array from GU is drawn, but only when
                            // showLine is set.
                            if ((this.m_viewXY.GU != null) && (this.m_viewXY.GU[layerIndex] != null))
                            {
                                Line[] lineArray = this.m_viewXY.GU[layerIndex];
                                LineLayer lineLayer = layer as LineLayer;
                                if (lineArray != null)
                                {
                                    // The device's anti-alias state is saved here and restored
                                    // after the last line of the layer.
                                    bool antiAlias = this.m_rd.AntiAliasActive();
                                    // A shared style sets anti-aliasing once per layer; with the
                                    // Individual style lineStyle is null here and each line sets
                                    // it from its own style instead.
                                    if (lineStyle != null)
                                    {
                                        this.m_rd.EnableAntiAlias(lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                                    }
                                    int lineCount = lineArray.Length;
                                    for (int m = 0; m < lineCount; m++)
                                    {
                                        Line line = lineArray[m];
                                        // Lines with no draw data are skipped.
                                        if (line.SNB != null)
                                        {
                                            if (lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                            {
                                                lineStyle = line.m_lineStyle;
                                                this.m_rd.EnableAntiAlias(lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                                            }
                                            int drawDataCount = line.SNB.Length;
                                            for (int n = 0; n < drawDataCount; n++)
                                            {
                                                this.m_rd.DrawWithDrawData(line.SNB[n]);
                                            }
                                        }
                                    }
                                    this.m_rd.EnableAntiAlias(antiAlias);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws each visible map background as a texture, in list order. The texture source
        /// depends on which of AZ and ZY is reversed: m_image when neither, NPB when only AZ, OPB
        /// when only ZY, and PPB when both, each built by PEE, QEE or REE on first need. Nothing is
        /// drawn when ZY or AZ is null or the list is null or empty.
        /// </summary>
        private void YVC(Map map)
        {
            if ((map != null) && ((map.ZY != null) && (map.AZ != null)))
            {
                if (((map.m_listBackground != null) && (map.m_listBackground.Count >= 1)))
                {
                    AxisX xAxis = map.ZY;
                    int count = map.m_listBackground.Count;
                    for (int i = 0; i < count; i++)
                    {
                        MapBackground background = map.m_listBackground[i];
                        if ((background != null) && background.m_bVisible)
                        {
                            // QPB and RPB record the reversal the texture was built for; a change
                            // in either, or ML being set, passes J to BC so the texture is created
                            // again below.
                            if (((map.AZ.m_bReversed != background.QPB) || (map.ZY.m_bReversed != background.RPB)) || this.ML)
                            {
                                ExtensionsClass.BC(this, ref background.J);
                            }
                            // A negative J or a disposed texture means a new texture must be
                            // created from the image that matches the current reversal.
                            if ((background.J < 0) || this.m_rd.IsTextureDisposed(background.J))
                            {
                                if (!map.AZ.m_bReversed && !map.ZY.m_bReversed)
                                {
                                    background.J = this.m_rd.CreateTexture(background.m_image, background.m_btImageAlpha, false);
                                }
                                else if (map.AZ.m_bReversed && !map.ZY.m_bReversed)
                                {
                                    if (background.NPB == null)
                                    {
                                        background.PEE();
                                    }
                                    background.J = this.m_rd.CreateTexture(background.NPB, background.m_btImageAlpha, false);
                                }
                                else if (!map.AZ.m_bReversed && map.ZY.m_bReversed)
                                {
                                    if (background.OPB == null)
                                    {
                                        background.QEE();
                                    }
                                    background.J = this.m_rd.CreateTexture(background.OPB, background.m_btImageAlpha, false);
                                }
                                else if (map.AZ.m_bReversed && map.ZY.m_bReversed)
                                {
                                    if (background.PPB == null)
                                    {
                                        background.REE();
                                    }
                                    background.J = this.m_rd.CreateTexture(background.PPB, background.m_btImageAlpha, false);
                                }
                            }
                            background.QPB = map.AZ.m_bReversed;
                            background.RPB = map.ZY.m_bReversed;
                            RectangleF bounds = new RectangleF();
                            // Longitudes are mapped through ZY and latitudes through AZ, so the
                            // image follows the axes' scale and reversal.
                            float xMin = xAxis.XMD(background.m_dLongitudeMin, false);
                            float xMax = xAxis.XMD(background.m_dLongitudeMax, false);
                            float yBottom = map.AZ.XMD(background.m_dLatitudeMin);
                            float yTop = map.AZ.XMD(background.m_dLatitudeMax);
                            // Reversed axes can give xMax below xMin; swapping keeps the width
                            // non-negative, so 300 and 100 become x 100 and width 200.
                            if (xMax < xMin)
                            {
                                float temp = xMin;
                                xMin = xMax;
                                xMax = temp;
                            }
                            // After this swap yBottom is never less than yTop; latitude pixels 400
                            // and 100 give a top of 100 and a height of 300.
                            if (yBottom < yTop)
                            {
                                float temp = yBottom;
                                yBottom = yTop;
                                yTop = temp;
                            }
                            bounds.Size = new SizeF(xMax - xMin, yBottom - yTop);
                            bounds.Location = new PointF(xMin, yTop);
                            // The float bounds are truncated to whole pixels by the int casts.
                            Rectangle dest = new Rectangle((int) bounds.Location.X, (int) bounds.Location.Y, (int) bounds.Width, (int) bounds.Height);
                            // Linear filtering is set only when anti-aliasing is on; otherwise the
                            // sampler keeps whatever filter it already had.
                            if (this.m_renderOptions.m_uiAntiAliasLevel != 0)
                            {
                                this.m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                                this.m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                            }
                            // PE records whether the texture is still alive just before it is
                            // drawn.
                            this.PE = !this.m_rd.IsTextureDisposed(background.J);
                            this.m_rd.DrawTexture(background.J, dest.Left, dest.Top, dest.Width, dest.Height);
                        }
                    }
                }
                else
                {
                    return;
                }
            }
        }
    }
}

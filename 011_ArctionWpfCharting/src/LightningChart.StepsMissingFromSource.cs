// Written from their callers' signatures: steps of the chart that the two halves call and that neither half (nor a
// renamed file) holds under any name or parameter list found. They return the default value (draw nothing).
// Parameters are named by position because the callers give only the types.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.SeriesXY;
using Alignment = Arction.RenderingDefinitions.Alignment;
using PointFloat = Arction.Wpf.Charting.PointFloat;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>The dynamic colour themes kept by the chart (applied through DynamicTheme).</summary>
        internal ThemeBasics CustomDynamicTheme = forhv.Auroras;
        internal ThemeBasics RedMagmaTheme = forhv.RedCarbon;

        internal void ApplyCustomTheme(ThemeBasics theme)
        {
            if (theme != null)
            {
                DynamicTheme(theme);
            }
        }

        /// <summary>Queued after the original engine is put back: the chart is drawn again.</summary>
        void dmxeg()
        {
            InvokeRender();
        }

        internal bool ACD(Series3D.SurfaceSeries3DBase p0)
        {
            return p0 != null && p0.WireframeType3D == SurfaceWireframeType3D.Wireframe;
        }
        /// <summary>
        /// A round view's legend entry (a polar or Smith series, a sector), the places as dmwze takes them: its icon (the
        /// series' line and point style across the icon's middle, a sector's fill), its text and its check box (the
        /// entry's visibility), each drawn where AID leaves it inside the box; the text and check box rectangles are
        /// kept on the entry's mouse object (a polar series' or a sector's).
        /// </summary>
        internal void ADD(Views.ViewRound.LegendBoxRound legendBox, object entry, string text, System.Drawing.Color textColor, System.Drawing.Font font, int checkBoxX, int checkBoxY, int checkBoxSize, int iconX, int iconCenterY, object iconWidth, object iconHeight, int textX, int textY, bool showCheckBox, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            SeriesPolar.SeriesBasePolar polar = entry as SeriesPolar.SeriesBasePolar;
            SeriesSmith.SeriesBaseSmith smith = entry as SeriesSmith.SeriesBaseSmith;
            SeriesPolar.Sector sector = entry as SeriesPolar.Sector;
            LineStyle line = polar != null ? (polar.m_bLineVisible ? polar.m_lineStyle : null) : smith != null && smith.m_bLineVisible ? smith.m_lineStyle : null;
            PointShapeStyle points = polar != null ? (polar.m_bPointsVisible ? polar.m_pointStyle : null) : smith != null && smith.m_bPointsVisible ? smith.m_pointStyle : null;
            Views.LegendBoxMouseObject mouse = polar != null ? polar.cjktm : smith != null ? smith.cjktm : sector != null ? sector.m_vlegendBoxMouseObject : null;
            int width = Convert.ToInt32(iconWidth), height = Convert.ToInt32(iconHeight);
            System.Drawing.RectangleF iconRect = new System.Drawing.RectangleF(iconX, iconCenterY - height / 2f, width, height);
            if (legendBox.m_bShowIcons && AID(legendBox, ref iconRect, false))
            {
                System.Drawing.RectangleF clip = m_rd.GetClipRect();
                m_rd.SetClipRect(iconRect);
                if (sector != null)
                    AFD(new System.Drawing.RectangleF(iconX, iconCenterY - height / 2f, width, height), sector.m_fill, false, iconRect);
                if (line != null)
                {
                    Arction.RenderingEngine.DrawData lineData = m_rd.MakeLegendIconLineDrawData(width, new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iconX, iconCenterY),
                        new Arction.RenderingDefinitions.PointFloat(iconX + width, iconCenterY) }, false, line.m_fWidth, line.m_enumPattern, line.m_enumAntiAliasing, line.JBB, LineJointMitering.Disabled, true, false);
                    m_rd.DrawWithDrawData(lineData);
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref lineData);
                }
                if (points != null)
                {
                    // The shape at half the icon's size (its own size, width and height and border, is put back).
                    double shapeWidth = points.m_dWidth, shapeHeight = points.m_dHeight, border = points.m_dBorderWidth;
                    points.m_dWidth = width / 2.0;
                    points.m_dHeight = height / 2.0;
                    points.m_dBorderWidth = Math.Min(border, 2.0);
                    Arction.RenderingEngine.DrawData shapeData = null;
                    m_rd.MakeShapeListDrawData(ref shapeData, new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iconX + width / 2f, iconCenterY) },
                        points.qiqwl(), true, false, null, PointColoringTarget.Fill);
                    points.m_dWidth = shapeWidth;
                    points.m_dHeight = shapeHeight;
                    points.m_dBorderWidth = border;
                    m_rd.DrawWithDrawData(shapeData);
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref shapeData);
                }
                m_rd.SetClipRect(clip);
            }
            MouseItemBase item = entry as MouseItemBase;
            if (item != null && ((item.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || item.IsHighlighted()))
                textColor = legendBox.m_colorHighlightSeriesTitle;
            System.Drawing.Rectangle textSize = TV(text, font);
            System.Drawing.RectangleF textRect = new System.Drawing.RectangleF(textX, textY, textSize.Width, textSize.Height);
            System.Drawing.RectangleF measured = System.Drawing.RectangleF.Empty;
            if (AID(legendBox, ref textRect, false))
            {
                if (textRect.Width < textSize.Width)
                    YHD(ref text, font, TV, ref textRect);
                textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBox, null, text, new Arction.RenderingDefinitions.PointFloat(textX, textY), font, textColor,
                    Alignment.Far, Alignment.Far, 0, ref measured));
            }
            else
                textRect = System.Drawing.RectangleF.Empty;
            if (mouse != null)
                mouse.LegendBoxTextBounds = System.Drawing.Rectangle.Truncate(textRect);
            if (!showCheckBox)
                return;
            System.Drawing.RectangleF checkBoxRect = new System.Drawing.RectangleF(checkBoxX, checkBoxY, checkBoxSize, checkBoxSize);
            if (AID(legendBox, ref checkBoxRect, false))
            {
                System.Drawing.RectangleF clip = m_rd.GetClipRect();
                m_rd.SetClipRect(checkBoxRect);
                m_rd.DrawCheckBox(checkBoxX, checkBoxY, checkBoxSize, legendBox.LTB, polar != null ? polar.m_bVisible : smith != null ? smith.m_bVisible : sector == null || sector.m_bVisible,
                    legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
                m_rd.SetClipRect(clip);
            }
            else
                checkBoxRect = System.Drawing.RectangleF.Empty;
            if (mouse != null)
                mouse.CheckBox = System.Drawing.Rectangle.Truncate(checkBoxRect);
        }
        /// <summary>
        /// The polar legend's entry at the places CalculateLegendBox gave (check box at the start, the symbol's square at
        /// the end, the text), in the box's series title font (ADD).
        /// </summary>
        internal void AddLegendBoxItem(Views.ViewRound.LegendBoxRound legendBox, object entry, object text, System.Drawing.Color textColor, int symbolSize, int symbolX, int symbolCenterY, object totalWidth, int textX, int textY, object marginX, object marginY, int checkBoxX, int checkBoxY, bool showCheckBox, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            ADD(legendBox, entry, Convert.ToString(text), textColor, A.OH.FontOf(legendBox.m_fontSeriesTitle), checkBoxX, checkBoxY, legendBox.MTB, symbolX, symbolCenterY,
                symbolSize, symbolSize, textX, textY, showCheckBox, ref textItems);
        }
        internal void ApplyAndUpdateNewMarginsAfterChartPrint(int width, int height, System.Windows.Thickness margins, ChartUpdateTypes updateType, bool recalculateFrameTimes)
        {
            // After a print at the doubled size: the render size (the control's, in device-independent units), the view's
            // margins and the update type are set back, and the chart is drawn again at its own size.
            RequestResize(width, height, true);
            RestoreViewMarginsAndUpdateType(margins, updateType);
            if (recalculateFrameTimes)
            {
                ResetFrameTimerPerformanceCount();
            }
        }

        /// <summary>The active view's margins and the update type set back after a print or capture; a frame is asked for.</summary>
        void RestoreViewMarginsAndUpdateType(System.Windows.Thickness margins, ChartUpdateTypes updateType)
        {
            if (m_viewMainEmulated != null)
            {
                m_viewMainEmulated.Margins = margins;
            }
            if (m_renderOptions != null)
            {
                m_renderOptions.UpdateType = updateType;
            }
            InvokeRender();
        }
        /// <summary>The surface effect just loaded starts with the palette of the view's first visible surface (each surface
        /// sets its own as it is drawn, dmwru).</summary>
        internal void ApplyPalettes(View3D view)
        {
            foreach (Series3D.SurfaceSeries3DBase surface in view.GetAll3DSurfaceSeries())
            {
                if (surface.m_bVisible)
                {
                    DebugValues(surface.m_palette);
                    break;
                }
            }
        }
        internal PointFloat ApplyTitleShadowOffsetBand(Titles.SeriesTitle p0, ref Alignment p1, ref Alignment p2)
        {
            // Only caller: 011's DrawBandSeriesTitle (LightningChart.BandSeries.cs), which nothing calls (the frame titles bands with dmxbl).
            return default(PointFloat);
        }
        /// <summary>A sector's fill over its bounds (the sector's stencil keeps it inside the sector): AFD's drawing.</summary>
        internal void ArcFilledDraw(System.Drawing.RectangleF rectFill, Fill fill, bool bUseClipping, System.Drawing.Rectangle rectClip)
        {
            DrawRectangleWithRectFillStyle(rectFill, fill, bUseClipping, rectClip);
        }
        internal void ArrangeLegendBoxes()
        {
            // 011's name of RealizeAxisXMarginRightForLegendBox (RegLegendBoxes is 011's twin of DrawLegendBox()).
            RealizeAxisXMarginRightForLegendBox();
        }
        internal bool BCD(Series3D.SurfaceSeries3DBase p0)
        {
            return p0 != null && p0.WireframeType3D == SurfaceWireframeType3D.WireframeSourcePointColored;
        }
        internal void BLD(int p0)
        {
            // Only caller: 025's ALD (LightningChartUltimateRendering.cs), reached only from PaintEventCore, which nothing calls.
        }
        /// <summary>011's segment step at the place of 025's YGD: the persistent rendering layers of the X axis.</summary>
        internal void BeginSeriesRendering(AxisX axisX)
        {
            YGD(axisX);
        }
        internal Arction.RenderingEngine.DrawData BuildAreaSeriesDrawData(PointLineSeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cut out of the stencil before the series is drawn (025: VDD).
            return CreateStencilClearingData(series, minX, maxX, segmentTop, segmentHeight);
        }
        internal bool CCD(Series3D.SurfaceSeries3DBase p0)
        {
            return p0 != null && p0.WireframeType3D == SurfaceWireframeType3D.WireframePalettedByY;
        }
        internal void CalculateHeatRangeZIndices(bool aboveVectorMap)
        {
            // The map's tile layers on this side of the vector map through the engine (the GDI frame's WID).
            DrawTileLayers(aboveVectorMap);
        }
        internal void CalculateHighLowSeries(System.Collections.Generic.List<HighLowSeriesBase> seriesList, int area, double offset, int segmentIndex, double minimum, double maximum)
        {
            // The series' draw data built in parallel (each through CalculateHighLowSeriesData).
            DrawHighLowSeries(seriesList, area, offset, segmentIndex, minimum, maximum);
        }
        /// <summary>
        /// The polar legend's cell (column, row) filled row by row: the entry area (m_rectEntry) less the scroll, cells as
        /// wide as the widest check box, icon and text (the measured rectangles the callers hand) with the padding round
        /// them and the spacing between them, as high as the tallest. Out: the check box (start), the icon's left and
        /// middle (end), the text, the cell's corner; the largest check box is kept.
        /// </summary>
        internal void CalculateLegendBox(Views.ViewPolar.LegendBoxPolar legendBox, System.Collections.Generic.List<System.Drawing.RectangleF> checkBoxes, System.Collections.Generic.List<System.Drawing.RectangleF> texts, int breakAt, int scrollX, int scrollY, int row, int column, int columnCount, int rowCount, int spacing, int padding, bool titleOnly, out int checkBoxX, out int checkBoxY, out int iconX, out int iconCenterY, out int textX, out int textY, out int cellX, out int cellY, ref System.Drawing.SizeF maxCheckBox)
        {
            float textWidth = 0, textHeight = 0;
            foreach (System.Drawing.RectangleF text in texts ?? new System.Collections.Generic.List<System.Drawing.RectangleF>())
            {
                textWidth = Math.Max(textWidth, text.Width);
                textHeight = Math.Max(textHeight, text.Height);
            }
            foreach (System.Drawing.RectangleF box in checkBoxes ?? new System.Collections.Generic.List<System.Drawing.RectangleF>())
                maxCheckBox = new System.Drawing.SizeF(Math.Max(maxCheckBox.Width, box.Width), Math.Max(maxCheckBox.Height, box.Height));
            int checkSize = legendBox.m_bShowCheckboxes ? Math.Max(legendBox.MTB, (int)maxCheckBox.Width) : 0;
            int iconWidth = legendBox.m_bShowIcons ? legendBox.NTB : 0;
            int rowHeight = (int)Math.Max(textHeight, Math.Max(checkSize, iconWidth)) + 2 * padding;
            int columnWidth = 2 * padding + (checkSize > 0 ? checkSize + 4 : 0) + (iconWidth > 0 ? iconWidth + 4 : 0) + (int)textWidth;
            Arction.RenderingDefinitions.RectangleRD entries = legendBox.m_rectEntry ?? new Arction.RenderingDefinitions.RectangleRD(legendBox.GetRenderedRect().X, legendBox.GetRenderedRect().Y, 0, 0);
            cellX = (int)entries.X + column * (columnWidth + spacing) - scrollX;
            cellY = (int)entries.Y + row * (rowHeight + spacing) - scrollY;
            checkBoxX = cellX + padding;
            checkBoxY = cellY + (rowHeight - checkSize) / 2;
            iconX = checkBoxX + (checkSize > 0 ? checkSize + 4 : 0);
            iconCenterY = cellY + rowHeight / 2;
            textX = iconX + (iconWidth > 0 ? iconWidth + 4 : 0);
            textY = cellY + (rowHeight - (int)textHeight) / 2;
        }
        /// <summary>The polar legend's entry area (where its texts are drawn), empty before the box is measured.</summary>
        internal System.Drawing.RectangleF CalculateLegendBoxTotalSeriesSizeInPixels(Views.ViewPolar.LegendBoxPolar legendBox, bool ignoreScrollBars)
        {
            Arction.RenderingDefinitions.RectangleRD entries = legendBox.m_rectEntry ?? Arction.RenderingDefinitions.RectangleRD.Empty;
            return new System.Drawing.RectangleF(entries.X, entries.Y, entries.Width, entries.Height);
        }
        /// <summary>The polar legend's cell filled column by column: the same places (a column spanning more is not widened).</summary>
        internal void CalculateLegendBoxVert(Views.ViewPolar.LegendBoxPolar legendBox, System.Collections.Generic.List<System.Drawing.RectangleF> checkBoxes, System.Collections.Generic.List<System.Drawing.RectangleF> texts, int breakAt, int scrollX, int scrollY, int row, int column, int columnCount, int rowCount, int spacing, int padding, int columnSpan, out int checkBoxX, out int checkBoxY, out int iconX, out int iconCenterY, out int textX, out int textY, out int cellX, out int cellY, ref System.Drawing.SizeF maxCheckBox)
        {
            CalculateLegendBox(legendBox, checkBoxes, texts, breakAt, scrollX, scrollY, row, column, columnCount, rowCount, spacing, padding, false,
                out checkBoxX, out checkBoxY, out iconX, out iconCenterY, out textX, out textY, out cellX, out cellY, ref maxCheckBox);
        }
        internal void CalculateMapGridIndices()
        {
            // Before the map is drawn: its layers are reset after an axis was inverted (011's prepareMapMemory, the export's
            // dmwvb).
            PrepareMapToRendering();
        }
        internal void ClearPixelAlignmentEntries(System.Windows.Input.MouseButtonEventArgs eventArguments)
        {
            // The button is up: the object the press interacted with is let go (the wheel zooms again).
            m_dxaInteractiveObject = null;
        }
        internal Arction.RenderingDefinitions.PointFloat[] ClipVerticesToRange(object points, float top, float bottom)
        {
            // 025's name of the tick points inside the Y range (dmwwi).
            return dmwwi(points as Arction.RenderingDefinitions.PointFloat[], top, bottom);
        }
        internal void ConstructLabel(ref string p0, System.Drawing.Font p1, object p2, ref System.Drawing.RectangleF p3)
        {
            // Only caller: 025's DrawLegendBoxNodeOrIcon (LightningChartUltimate.LegendBoxNodeOrIcon.cs), which nothing calls.
        }
        internal object ConvertVertices(object points, bool isXAxis)
        {
            // 025's name of the grid lines through the tick points (dmxbz).
            return dmxbz(points as Arction.RenderingDefinitions.PointFloat[], isXAxis);
        }
        internal fxpqn CreateAxisCutoff(HighLowSeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas for the vector painter, subtracted from the fill mask.
            return SeriesClipAreaItem(series, minX, maxX, segmentTop, segmentHeight);
        }
        internal void CreateChartAreaBackgroundAndGraphRects(bool keep)
        {
            // The rectangles made for the chart area and the graph belong to the device that was just made again: they are
            // made anew at the next frame.
            if (!keep)
            {
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_matTransparent);
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_plotAreaRectData);
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref wtemm);
            }
            if (m_viewXY != null)
            {
                m_viewXY.m_rectGraph = ExtensionsClass.ToRectangle(m_viewXY.GetGraphRect());
            }
        }
        internal A.QC CreateSeriesShadowDefinition(SeriesBaseXY series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as the GDI painter's clip path.
            return m_createClipAreaPath(series, minX, maxX, segmentTop, segmentHeight);
        }
        /// <summary>
        /// The series' clip areas as stencil draw data for the X range and the Y segment (top, height) it is drawn in
        /// (CreateClippedBackgroundDrawData); null without clip areas.
        /// </summary>
        internal Arction.RenderingEngine.DrawData CreateStencilClearingData(SeriesBaseXY series, double minimum, double maximum, float segmentTop, float segmentHeight)
        {
            return CreateClippedBackgroundDrawData(series, minimum, maximum, segmentTop, segmentTop + segmentHeight);
        }

        internal Arction.RenderingEngine.DrawData CreateStencilClearingData(object series, double minimum, double maximum, float segmentTop, float segmentHeight)
        {
            return series is SeriesBaseXY ? CreateStencilClearingData((SeriesBaseXY)series, minimum, maximum, segmentTop, segmentHeight) : null;
        }
        internal Arction.RenderingEngine.DrawData CreateStencilDrawData(IntensitySeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cleared from the intensity stencil.
            return CreateStencilClearingData(series, minX, maxX, segmentTop, segmentHeight);
        }
        internal void DAD()
        {
            // The chart's highlight fill of map items (GS, 011's wtefk) is made once, as the polygon and sector
            // highlight fills (ES, FS) are.
            if (GS == null)
            {
                GS = new Fill(null);
            }
            GS.m_enumGradientFillType = GradientFill.Solid;
        }
        internal bool DCD(Series3D.SurfaceSeries3DBase p0)
        {
            return p0 != null && p0.WireframeType3D == SurfaceWireframeType3D.WireframePalettedByValue;
        }
        internal void DMD()
        {
            // The front buffer is back: the back buffer the image shows is made again before the next frame.
            m_bBackBufferRecreatePending = true;
        }
        /// <summary>The hint text is made again after the active view or the polar axes changed (011's dmwlk).</summary>
        internal void DXC()
        {
            dmwlk();
        }
        internal void DYC()
        {
            // The control is loaded, or the DPI changed: the scale and the render size are taken again and a frame drawn.
            LVC();
            UpdateRenderSize((int)ActualWidth, (int)ActualHeight);
            InvokeRender();
        }
        internal void DisplayFailedAutorunDescriptors(string p0)
        {
            // Only caller: 011's SegmentDrawLoop (LightningChart.SegmentFrame.cs), reached only from MarginLoopFrame, which nothing calls.
        }
        internal void DisposeDXGraphics()
        {
            // Before and after a print capture: the engine's draw data of the chart are released (made again at the next
            // frame, on the device the print leaves).
            dmwla(fxpkj.ukfmr);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_matTransparent);
        }
        internal void DisposeTexture(ref int textureIndex)
        {
            // A texture of the engine released by its index (-1 afterwards: none).
            ExtensionsClass.DisposeTexture(this, ref textureIndex);
        }
        internal void DisposeViewCompatibilityDrawer(object drawer)
        {
            // The drawer a reset replaces (a view's GDI renderer or the export painter) is disposed.
            IDisposable disposable = drawer as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        internal void DoRender()
        {
            // The map's layers are made from its data when missing (025's HED).
            HED();
        }
        /// <summary>The 3D view's polygons (the frame's pass after the rectangles; 011's DrawPolygons3D, as 010's frame
        /// draws them at this place).</summary>
        internal void Draw3DModelTexts()
        {
            DrawPolygons3D();
        }
        /// <summary>The 3D view's volume models, drawn last over the scene (011's MakeVolumes; 025's DrawVolumeModels).</summary>
        internal void Draw3DOverlays()
        {
            MakeVolumes();
        }
        /// <summary>The series inside their bounding box walls, those farther than the box corner nearest the camera
        /// (false) or nearer (true) (011's DrawWalls; 025's _renderSeriesUsingBoundingBoxIntersection).</summary>
        internal void Draw3DSeries(bool p0)
        {
            DrawWalls(p0);
        }
        /// <summary>The 3D view's rectangles, opaque ones first (011's DrawRectangles3D, as 010's frame draws them at this
        /// place).</summary>
        internal void Draw3DSeriesTexts()
        {
            DrawRectangles3D();
        }
        /// <summary>3D axis lines drawn plain (false) and the lighting back on after them (true): the line shading of 011's
        /// 3D axis drawing (025's axes call GCD at the same places).</summary>
        internal void Draw3DTextureAxis(bool withShading)
        {
            SetLineShadingMode(withShading);
        }
        internal void DrawAxisRangeSelectorsAndArrows(double minX, double maxX, StockSeries series, int axisPart)
        {
            // After a stock series of the export: its event markers, as the export draws them after its other series.
            DrawSeriesEventMarkers(minX, maxX, series, axisPart);
        }
        internal void DrawBackgroundWinformsWPF(int p0, int p1, int p2, int p3, int p4, ref System.Drawing.Rectangle p5, Shadow p6, int p7, System.Drawing.Color p8, Fill p9)
        {
            // Only callers: the map legend's Draw/DrawWinforms (FenteToLegendBox, through DrawBackground), which only 012's tile layer's JKD/KKD call, and nothing calls those.
        }
        internal void DrawBackground(int p0, int p1, int p2, int p3, int p4, ref System.Drawing.Rectangle p5, Shadow p6, int p7, System.Drawing.Color p8, Fill p9)
        {
            DrawBackgroundWinformsWPF(p0, p1, p2, p3, p4, ref p5, p6, p7, p8, p9);
        }
        /// <summary>011's segment step at the place of 025's WED (feature 9): the map's polygons and labels over the X axis.</summary>
        internal void DrawBarGraph(AxisX axisX)
        {
            WED(axisX);
        }
        internal void DrawBigXValues(double minX, double maxX, SeriesBaseXY series, int verticalAxisIndex)
        {
            // After the series: its event markers (the GDI painter's).
            RenderSeriesEventMarkersOfSingleSeries(minX, maxX, series, verticalAxisIndex);
        }
        internal void DrawBitmapStroke(int viewIndex, Annotations.AnnotationPolar annotation, object boxStroke)
        {
            // The polar annotation box's border line through the engine (LXC, every annotation's border).
            LXC(viewIndex, annotation, boxStroke);
        }
        /// <summary>The view's lights into the surface effect the frame has just loaded (SetEffectLights, as 010's frame).</summary>
        internal void DrawColorLookupStrips(View3D view)
        {
            SetEffectLights(view);
        }
        /// <summary>An X axis' logarithmic end point label where it overlaps no other label (011's AddEndPointLabel).</summary>
        internal void DrawEndPointLabel(string format, PointFloat location, SharedFont font, ColorRD color, Arction.RenderingDefinitions.RectangleRD clipRect, int divider, PointFloat[] points, PointFloat[] tickPoints, double[] tickValues, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> items, AxisX axis, Titles.AxisXTitle title, Arction.RenderingDefinitions.Alignment horizontalAlignment, Alignment verticalAlignment)
        {
            AddEndPointLabel(format, location, font, color, clipRect, divider, points, tickPoints, tickValues, items, axis, title, horizontalAlignment, verticalAlignment);
        }
        internal void DrawHeatRangeParticles(bool beforeIntensitySeries)
        {
            // The map layers up to the intensity series' layer index (the rest follow the series; the GDI frame's EJD).
            RenderMapLayers(beforeIntensitySeries);
        }
        /// <summary>
        /// A polar line series' palette in the polar legend laid out across (DrawIntensityMeterScale_XDim1 at the cell's
        /// corner, the check box at the icon's place): title at the corner, bands under the tallest text, units after
        /// the widest band.
        /// </summary>
        internal void DrawLegendBoxItemColorBand(int cellX, int cellY, int checkBoxX, int checkBoxY, SeriesPolar.PointLineSeriesPolar series, int symbolSize, bool visible, bool showInLegendBox, int contourLineWidth, System.Drawing.Color toneColor, SurfaceFillStyle fillStyle, Titles.BorderedFilledTitle title, ValueRangePalette palette, string units, int itemGap, bool zoomDisablesAntiAliasing, ref System.Drawing.SizeF maxCheckBox, ref System.Drawing.SizeF maxBand, ref System.Drawing.SizeF maxText, System.Collections.Generic.List<ContentEntry> entries, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems, Views.ViewPolar.LegendBoxPolar legendBox)
        {
            Arction.RenderingDefinitions.PointInt offsetTitle = new Arction.RenderingDefinitions.PointInt(0, 0);
            Arction.RenderingDefinitions.PointInt offsetScale = new Arction.RenderingDefinitions.PointInt(0, (int)maxText.Height);
            Arction.RenderingDefinitions.PointInt offsetUnits = new Arction.RenderingDefinitions.PointInt((int)maxBand.Width + itemGap, (int)maxText.Height);
            DrawIntensityMeterScale_XDim1(cellX, cellY, checkBoxX, checkBoxY, series, A.OH.FontOf(legendBox.m_fontSeriesTitle), visible, showInLegendBox, contourLineWidth, toneColor,
                fillStyle, title, palette, units, itemGap, 1, ref offsetTitle, ref offsetScale, ref offsetUnits, new System.Collections.Generic.List<A.ZG>(), textItems, legendBox);
        }
        /// <summary>The same laid out down (DrawIntensityMeterScale_YDim1, the bands the given length).</summary>
        internal void DrawLegendBoxItemColorBandVert(int cellX, int cellY, SeriesPolar.PointLineSeriesPolar series, int symbolSize, int bandLength, bool colorsOnYAxis, int checkBoxX, int checkBoxY, bool visible, bool showInLegendBox, int contourLineWidth, System.Drawing.Color toneColor, SurfaceFillStyle fillStyle, Titles.BorderedFilledTitle title, ValueRangePalette palette, string units, int itemGap, bool zoomDisablesAntiAliasing, ref System.Drawing.SizeF maxCheckBox, ref System.Drawing.SizeF maxBand, ref System.Drawing.SizeF maxText, System.Collections.Generic.List<ContentEntry> entries, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems, Views.ViewPolar.LegendBoxPolar legendBox)
        {
            Arction.RenderingDefinitions.PointInt offsetTitle = new Arction.RenderingDefinitions.PointInt(0, 0);
            Arction.RenderingDefinitions.PointInt offsetScale = new Arction.RenderingDefinitions.PointInt(0, (int)maxText.Height);
            Arction.RenderingDefinitions.PointInt offsetUnits = new Arction.RenderingDefinitions.PointInt(0, (int)maxText.Height + bandLength + itemGap);
            DrawIntensityMeterScale_YDim1(cellX, cellY, series, A.OH.FontOf(legendBox.m_fontSeriesTitle), bandLength, colorsOnYAxis, checkBoxX, checkBoxY, visible, showInLegendBox,
                contourLineWidth, toneColor, fillStyle, title, palette, units, itemGap, 1, ref offsetTitle, ref offsetScale, ref offsetUnits, new System.Collections.Generic.List<A.ZG>(), textItems,
                legendBox);
        }
        /// <summary>
        /// The polar legend's box (dmwkw: fill, border, shadow, the hovered box's highlight) in the given bounds, or in
        /// the box's measured bounds when none are given.
        /// </summary>
        internal void DrawLegendBoxOutlineAndMouseSelection(Views.ViewPolar.LegendBoxPolar legendBox, System.Collections.Generic.List<System.Drawing.RectangleF> checkBoxes, System.Collections.Generic.List<System.Drawing.RectangleF> texts, System.Drawing.RectangleF outline, System.Drawing.RectangleF selection, int breakAt, bool drawOnOverlay)
        {
            Arction.RenderingDefinitions.RectangleRD bounds = legendBox.m_rectangleLegendBoxBounds ?? Arction.RenderingDefinitions.RectangleRD.Empty;
            if (outline.IsEmpty)
                outline = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            dmwkw(legendBox, (int)outline.X, (int)outline.Y, (int)outline.Width, (int)outline.Height, legendBox.m_iBorderWidth, drawOnOverlay);
        }
        /// <summary>
        /// 011's segment step at the place of 025's IHD: the bands of the layer behind (feature 8) or over (feature 22) the
        /// series, in the segment's rectangle.
        /// </summary>
        internal void DrawPalettedLineSegment(bool draw, AxisX axisX, FeatureNumberAbove layer, double minimum, double maximum, int part, Arction.RenderingDefinitions.RectangleRD area, int segmentIndex)
        {
            if (draw)
                IHD(axisX, layer == FeatureNumberAbove.OHLCSeriesXY ? A.BC.C : A.BC.A, minimum, maximum, part, System.Drawing.Rectangle.Truncate(area), segmentIndex);
        }
        /// <summary>One series of 011's parallel line series step: its draw data of the view over its X axis' range (025's CreatePointLineSeriesDrawData).</summary>
        internal void DrawPointLineSeries(PointLineSeriesBase series, int axisXIndex, double xScaleInv, double yScale, double segmentXOffset, int viewIndex, bool isSamplingLines)
        {
            if (series.m_axisX != null)
                CreatePointLineSeriesDrawData(series, viewIndex, series.m_axisX.m_dMinimum, series.m_axisX.m_dMaximum, series.m_axisX.m_dMinimum, 1, isSamplingLines);
        }
        /// <summary>After a line series of 011's effect frame: its event markers over its X axis' range (THD).</summary>
        internal void DrawPointLineSeriesCustomFooters(double xScaleInv, double yScale, PointLineSeriesBase series, int viewIndex, int maximumLineSamples)
        {
            if (series.m_axisX != null)
                THD(series.m_axisX.m_dMinimum, series.m_axisX.m_dMaximum, series, viewIndex, 0);
        }
        /// <summary>A round view's event marker at the screen point: its symbol and label (DrawMarkerPlain's drawing).</summary>
        internal void DrawPointShapeByFillStyle<T>(float x, float y, EventMarkers.RoundEventMarkerBase marker, int page, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> labels, bool bCheckHorizontalVisibility, bool p6, object p7)
        {
            DrawMarkerPlain(x, y, marker, page, ref labels, bCheckHorizontalVisibility);
        }
        /// <summary>
        /// A polar series' title at the middle of its points (set when its points are placed), moved by the title's
        /// offset: fill and border, then the text over its shadow.
        /// </summary>
        internal void DrawSeriesTitle(AxisPolar axis, SeriesPolar.SeriesBasePolar series)
        {
            Titles.BorderedFilledTitle title = series != null ? series.m_title : null;
            if (m_rd == null || axis == null || title == null || !title.m_bVisible || float.IsNaN(series.m_titleCenter.X))
                return;
            if (title.m_font.m_fontWinforms == null)
                title.m_font.PNE();
            System.Drawing.Font font = title.m_font.m_fontWinforms;
            if (title.XDB == System.Drawing.RectangleF.Empty)
                title.XDB = TV(title.m_strTitleText, font);
            PointFloat position = series.m_titleCenter;
            Titles.PolarSeriesTitle polarTitle = title as Titles.PolarSeriesTitle;
            if (polarTitle != null && polarTitle.m_pointOffset != null)
                position = new PointFloat(position.X + polarTitle.m_pointOffset.X, position.Y + polarTitle.m_pointOffset.Y);
            BatchTextDrawItem item = new BatchTextDrawItem(series, title, title.m_strTitleText, position, font, title.m_color, Alignment.Center, Alignment.Center, title.m_dAngle, ref title.XDB);
            if (m_viewPolar != null && m_viewPolar.m_currentLegendBoxSectorClickHelperClass.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
                item.m_color = GetHighlightColor(title);
            List<BatchTextDrawItem> items = new List<BatchTextDrawItem>(title.m_shadow.InitBatchItems(item));
            items.Add(item);
            PointFloat textCenter = GetPositionForBatchedTextWinforms(item, TV);
            System.Drawing.RectangleF rectTitle = new System.Drawing.RectangleF(textCenter.X - title.XDB.Width / 2f, textCenter.Y - title.XDB.Height / 2f, title.XDB.Width, title.XDB.Height);
            title.m_rectDraw = new System.Drawing.Rectangle((int)rectTitle.Left, (int)rectTitle.Top, (int)rectTitle.Width, (int)rectTitle.Height);
            DrawBorderAndFill(rectTitle, new PointFloat(0.5f, 0.5f), title.m_fill, false, System.Drawing.RectangleF.Empty, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);
            m_rd.DrawRotatedStringBatch(items, false);
        }
        internal void DrawTextForAnnotation(Annotations.AnnotationPolar annotation, PointFloat textTopLeft, PointFloat textCenter)
        {
            // The text rows, measured, centred on the text centre and turned with the annotation, each after its shadow;
            // kept for the grouped batch (m_goodBatchItemContainer) and drawn now unless the layer groups them.
            annotation.MeasureText(false);
            if (annotation.m_iRowCount < 1 || annotation.m_sRowStrings == null)
            {
                return;
            }
            Arction.RenderingDefinitions.SharedFont font = annotation.m_textStyle.m_font.m_fontWinforms;
            System.Drawing.RectangleF text = annotation.m_rectTextMeasured;
            double angle = annotation.m_dAngle * Math.PI / 180.0;
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            float rowY = -text.Height / 2f + annotation.m_fRowHeight / 2f;
            for (int row = 0; row < annotation.m_iRowCount; row++, rowY += annotation.m_fRowHeight)
            {
                float width = annotation.m_fRowWidths != null && row < annotation.m_fRowWidths.Length ? annotation.m_fRowWidths[row] : text.Width;
                float rowX = annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left ? (width - text.Width) / 2f
                    : annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right ? (text.Width - width) / 2f : 0f;
                Arction.RenderingDefinitions.PointFloat position = new Arction.RenderingDefinitions.PointFloat(
                    textCenter.X + rowX * cos - rowY * sin, textCenter.Y + rowX * sin + rowY * cos);
                System.Drawing.RectangleF box = new System.Drawing.RectangleF(0, 0, width, annotation.m_fRowHeight);
                Arction.RenderingDefinitions.BatchTextDrawItem item = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null,
                    annotation.m_sRowStrings[row], position, font, annotation.m_textStyle.m_color, Alignment.Center, Alignment.Center, annotation.m_dAngle, ref box);
                annotation.m_goodBatchItemContainer.AddRange(annotation.m_textStyle.m_shadow.FXD(item));
                annotation.m_goodBatchItemContainer.Add(item);
            }
            if (!annotation.m_bLayerGrouping)
            {
                m_rd.DrawRotatedStringBatch(annotation.m_goodBatchItemContainer, false);
            }
        }
        internal void DrawValueLabelsForHighLowSeries(double minX, double maxX, HighLowSeriesBase series, int axisPart)
        {
            // After the fills, lines and points: the series' event markers (the vector painter's).
            DrawSeriesEventMarkers(minX, maxX, series, axisPart);
        }
        internal void EED(AxisX axisX, A.BC layer, double minimum, double maximum, int part, System.Drawing.Rectangle area, bool splitBySegments)
        {
            DrawPolygonSeries(axisX, layer, minimum, maximum, part, area, splitBySegments);
        }
        /// <summary>
        /// Where a 3D axis label is drawn (centred): its anchor moved away from the tick's other end by half the extent the
        /// rotated text covers in that direction, so the text does not cover the tick.
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat FCD(PointFloat anchor, PointFloat tickOtherEnd, System.Drawing.Rectangle textSize, float angleRadians)
        {
            SharpDX.Vector2 direction = new SharpDX.Vector2(anchor.X - tickOtherEnd.X, anchor.Y - tickOtherEnd.Y);
            if (direction.LengthSquared() == 0f)
            {
                return new Arction.RenderingDefinitions.PointFloat(anchor.X, anchor.Y);
            }
            direction.Normalize();
            float extent = Tools3D.ProjectedRectangleExtent(new RectangleRD(0, 0, textSize.Width, textSize.Height), angleRadians * 180.0 / Math.PI, direction);
            return new Arction.RenderingDefinitions.PointFloat(anchor.X + direction.X * extent / 2f, anchor.Y + direction.Y * extent / 2f);
        }
        /// <summary>The colour of a title under the mouse (CalculateTitleHighlightColor; a title without a border takes the
        /// simple highlight colour).</summary>
        internal Arction.RenderingDefinitions.ColorRD FFD(object title)
        {
            Titles.BorderedFilledTitle bordered = title as Titles.BorderedFilledTitle;
            return bordered != null ? CalculateTitleHighlightColor(bordered) : DefaultColors.gwssh.qiqsc();
        }
        /// <summary>A static grid's line points cut into its pattern's dashes (ChartTickMarkingPoints, as 011's static grids take them).</summary>
        internal Arction.RenderingDefinitions.PointFloat[] FilterGridLinePoints(Arction.RenderingDefinitions.PointFloat[] points, bool isXAxis, StaticXGrid grid)
        {
            return ChartTickMarkingPoints(points, isXAxis, grid);
        }
        internal void FreeHeatRangeLevelData()
        {
            // The visible tile layers' ranges and pixel size taken again from the map's axes before they are drawn.
            UpdateTileLayers();
        }
        /// <summary>3D lines drawn lit or plain (025's name in its surface and axis drawing; SetLineShadingMode).</summary>
        internal void GCD(bool withShading)
        {
            SetLineShadingMode(withShading);
        }
        internal void GVC()
        {
            // After a DPI change the whole chart is drawn again.
            InvokeFullrepaint();
        }
        internal void GXC()
        {
            // The deployment notice of the export (011's dmwln at the same place).
            dmwln();
        }
        /// <summary>The view's lights into the point effect (025's name; SetEffectLights).</summary>
        internal void Get3DLightsRendering(View3D view)
        {
            SetEffectLights(view);
        }
        internal Arction.RenderingDefinitions.PointFloat[] GetAxisYLinePosition(MemberChartEventMarker settings, AxisY axisY, int x, out float segmentTop, out float segmentHeight, out int[] colors)
        {
            // The Y-axis marker's vertical line at x, in the symbol's border colour.
            return MarkerAxisYLine(settings.colorBorder, axisY, x, out segmentTop, out segmentHeight, out colors);
        }
        /// <summary>The text colour of a surface's legend scale when the legend uses the series titles' colours: the
        /// surface's title colour (the given colour for other series).</summary>
        internal ColorRD GetBgColorOfSeries(object p0, ColorRD p1)
        {
            Series3D.SurfaceSeries3DBase surface = p0 as Series3D.SurfaceSeries3DBase;
            return surface != null && surface.m_title != null ? surface.m_title.cjkkl : p1;
        }
        internal Arction.RenderingDefinitions.PointFloat[] GetDataForAttachLine2(A.YH symbol, AxisY axisY, int x, out float segmentTop, out float segmentHeight, out int[] colors)
        {
            // The Y-axis marker's vertical line at x, in the symbol's border colour.
            return MarkerAxisYLine(ColorRD.FromArgb(symbol.O.ToArgb()), axisY, x, out segmentTop, out segmentHeight, out colors);
        }
        internal Arction.RenderingDefinitions.PointFloat GetPositionCoordinatesForTitle(Titles.SeriesTitle title, ref Alignment verticalAlignment, ref Alignment horizontalAlignment)
        {
            // A band's title at its place (dmwww: its location and offset, in axis values when it has them).
            return dmwww(title, ref verticalAlignment, ref horizontalAlignment);
        }
        /// <summary>The series bounding box's corners (world; 011's GetBoundingBoxCorners, 025's PAD), from which the
        /// frame finds the one nearest the camera.</summary>
        internal SharpDX.Vector3[] GetSeriesBoundingBoxMouseMoveVertices()
        {
            return GetBoundingBoxCorners();
        }
        internal System.Collections.Generic.List<SeriesBaseXY> GetSeriesByMouseOrder()
        {
            // The XY view's series in the order the mouse meets them: the one drawn last (on top) first. The block series
            // (drawn after the line series) are not in GetAll2DSeries.
            List<SeriesBaseXY> series = new List<SeriesBaseXY>();
            if (m_viewXY != null)
            {
                series.AddRange(m_viewXY.GetAll2DSeries());
                series.AddRange(m_viewXY.m_listSampleDataBlockSeries);
                series.AddRange(m_viewXY.m_listLiteLineSeries);
                series.Reverse();
            }
            return series;
        }
        internal PointFloat[] GetSymbolOutline(A.YH symbol, AxisY axisY, int x, out float segmentTop, out float segmentHeight, out int[] colors)
        {
            // The Y-axis marker's vertical line at x for the GDI painter, in the symbol's border colour.
            return MarkerAxisYLine(ColorRD.FromArgb(symbol.O.ToArgb()), axisY, x, out segmentTop, out segmentHeight, out colors).ToChartPoints();
        }
        internal Arction.RenderingDefinitions.PointFloat[] GetTrackLinePoints(MarkerShapeData shape, AxisY axisY, int x, out float segmentTop, out float segmentHeight, out int[] colors)
        {
            // The Y-axis marker's vertical line at x for the vector painter, in the shape's darkest gradient colour.
            return MarkerAxisYLine(shape.m_gradFillColorBottomRight, axisY, x, out segmentTop, out segmentHeight, out colors);
        }
        internal System.Collections.Generic.List<Arction.RenderingDefinitions.Light3D> GetValidLights(View3D p0)
        {
            return CreateLights(p0);
        }
        internal void HHC()
        {
            // The active view changes: the render scale is taken again first.
            LVC();
        }
        internal void HHD(AxisX axisX, A.BC layer, int part, System.Drawing.Rectangle area)
        {
            Render_HorzConstantLines(axisX, (LinesAndBands)layer, part, area);
        }
        internal void HKD(AxisX p0, A.BC p1, double p2, double p3, int p4, System.Drawing.Rectangle p5)
        {
            // Only caller: 025's PaintGridX (LightningChartUltimate.PainterFrame.cs), reached only from PaintEventCore, which nothing calls.
        }
        internal void HXC(string message)
        {
            // The export's painter is let go early: traced.
            PrintTrace7(message);
        }
        internal void IJD()
        {
            // 011's export step at the same place (dmxal).
            dmxal();
        }
        internal A.QC IKD(SeriesBaseXY series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as the GDI painter's clip path (m_createClipAreaPath).
            return m_createClipAreaPath(series, minX, maxX, segmentTop, segmentHeight);
        }

        internal A.QC IKD(object series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            SeriesBaseXY seriesXY = series as SeriesBaseXY;
            return seriesXY != null ? IKD(seriesXY, minX, maxX, segmentTop, segmentHeight) : null;
        }
        internal void IXC()
        {
            // The academic notice of the export (011's dmwlp).
            dmwlp();
        }
        internal void JXC()
        {
            // The expired-evaluation notice of the export (011's dmwlr).
            dmwlr();
        }
        /// <summary>A series wall's lit pass (025's DrawAxisWall, the frame being 025's _renderSeriesUsingBoundingBoxIntersection).</summary>
        internal void KBD(WallBase p0)
        {
            DrawAxisWall(p0);
        }
        internal void KKD(AxisX p0, double p1, double p2, int p3, System.Drawing.Rectangle p4, bool p5, bool p6)
        {
            // Only caller: 025's PaintGridX (LightningChartUltimate.PainterFrame.cs), reached only from PaintEventCore, which nothing calls.
        }
        /// <summary>The chart's background under a round or pie view's frame (011's dmwls).</summary>
        internal void KXC()
        {
            dmwls();
        }
        /// <summary>The vertical bars' rectangles, values and value indexes of each group (025's CalculateVerticalBarBounds).</summary>
        internal void KZC(AxisX axisX, float segmentTop, float segmentHeight, AxisY axisY, int groupWidth, int groupCount, float baseLevelCoord, System.Collections.Generic.List<A.EH> groups)
        {
            CalculateVerticalBarBounds(axisX, segmentTop, segmentHeight, axisY, groupWidth, groupCount, baseLevelCoord, groups.ConvertAll(group => (BarRenderData)group));
        }
        /// <summary>A series wall's title, grid, labels and ticks (025's DrawWallAxis).</summary>
        internal void LBD(WallBase p0)
        {
            DrawWallAxis(p0);
        }
        internal void LVC()
        {
            // The scale between device-independent units and pixels (the DPI factors); the frame's, the mouse code's and the
            // chart's image's other names for it (m_fXDeviceIndependentScale, m_dpiScaleX, ...) read XU and YU.
            _UpdateDpiFactors();
            XU = m_dpiCurrentX > 0 ? m_dpiCurrentX : 1f;
            YU = m_dpiCurrentY > 0 ? m_dpiCurrentY : 1f;
        }
        /// <summary>An annotation's border line (of the view part given) through the engine.</summary>
        internal void LXC(int part, Annotations.AnnotationBase annotation, object border)
        {
            Arction.RenderingEngine.DrawData stroke = border as Arction.RenderingEngine.DrawData;
            if (stroke != null)
            {
                m_rd.DrawWithDrawData(stroke);
            }
        }
        /// <summary>The vertical bar groups' X centres in the segment; the width of one group (025's PositionBarsX).</summary>
        internal int LZC(AxisX axisX, int groupCount, System.Collections.Generic.List<A.EH> groups, A.VH segment)
        {
            return PositionBarsX(axisX, groupCount, groups.ConvertAll(group => (BarRenderData)group), segment);
        }
        internal Arction.RenderingEngine.DrawData LineCollection_MakeCSTgroundData(LineCollection lineCollection, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The collection's clip areas as triangles, cleared from the stencil (025: VDD).
            return CreateStencilClearingData(lineCollection, minX, maxX, segmentTop, segmentHeight);
        }
        internal System.Collections.Generic.List<Arction.RenderingDefinitions.Light3D> LoadLights(View3D p0)
        {
            return CreateLights(p0);
        }
        /// <summary>A surface's palette steps into the surface effect (025's name; SetPaletteShaderVariables).</summary>
        internal void MBD(ValueRangePalette palette)
        {
            SetPaletteShaderVariables(palette);
        }
        internal void MTC(System.IntPtr handle)
        {
            // Called only for a native handle in KR, which this build never makes: nothing to release.
        }
        internal void MXC(int width, int height, System.Windows.Thickness margins, ChartUpdateTypes updateType, bool recalculateFrameTimes)
        {
            // 025's name of ApplyAndUpdateNewMarginsAfterChartPrint.
            ApplyAndUpdateNewMarginsAfterChartPrint(width, height, margins, updateType, recalculateFrameTimes);
        }
        /// <summary>The horizontal bars' rectangles, values and value indexes of each group (025's PositionBarsY).</summary>
        internal void MZC(AxisX axisX, AxisY axisY, int groupCount, float baseLevelCoord, System.Collections.Generic.List<A.EH> groups, int groupHeight, A.VH segment)
        {
            PositionBarsY(axisX, axisY, groupCount, baseLevelCoord, groups.ConvertAll(group => (BarRenderData)group), groupHeight, segment);
        }
        internal void MakeCursor(AxisX axisX, double axisMin, double axisMax, LineSeriesCursor cursor, System.Collections.Generic.List<Arction.RenderingDefinitions.PointInt> trackPoints, ref bool nearestFound, ref double nearestValue, double targetX, ref double nearestDistance, PointLineSeriesBase series, object color, ref float cursorX, ref LineSeriesCoordinateSolveResult solveResult, ref SeriesXY.DigitalLineSeriesCoordinateSolveResult digitalSolveResult, bool drawToRenderer)
        {
            // The cursor's hair cross or track point on a line series, and the nearest X for snapping (025's
            // TrackCursorOnPointLineSeries).
            TrackCursorOnPointLineSeries(axisX, axisMin, axisMax, cursor, trackPoints, ref nearestFound, ref nearestValue, targetX, ref nearestDistance, series, ref cursorX, ref solveResult, drawToRenderer);
        }
        internal void MakeCursorForTrackableDataChunk(AxisX axisX, double axisMin, double axisMax, LineSeriesCursor cursor, System.Collections.Generic.List<Arction.RenderingDefinitions.PointInt> trackPoints, float cursorX, ref bool nearestFound, ref double nearestValue, double targetX, ref double nearestDistance, BlockSeriesBase series, bool drawToRenderer)
        {
            // A block series (sample data block, lite line, digital line) keeps no solver of its own: it is tracked through
            // the cursor's SolveYValue handler, whose nearest point becomes a track point and the nearest X for snapping.
            if (series == null || !series.m_bVisible || cursor.SolveYValue == null)
            {
                return;
            }
            LineSeriesCoordinateSolveResult? result = cursor.SolveYValue(series as ITrackable);
            if (!result.HasValue || result.Value.SolveStatus != LineSeriesSolveStatus.Success)
            {
                return;
            }
            float x = cursor.m_bSnapToPoints ? result.Value.NearestX : cursorX;
            if (cursor.m_enumStyle == CursorStyle.PointTracking)
            {
                trackPoints.Add(new Arction.RenderingDefinitions.PointInt((int)Math.Round(x), (int)Math.Round((result.Value.CoordTop + result.Value.CoordBottom) / 2f)));
            }
            double value;
            axisX.CoordToValue((int)Math.Round(x), out value, false);
            double distance = Math.Abs(targetX - value);
            if (cursor.m_bSnapToPoints && (!nearestFound || distance < nearestDistance))
            {
                nearestFound = true;
                nearestValue = value;
                nearestDistance = distance;
            }
        }
        /// <summary>The palette of a wireframe paletted by Y or value into the effect (025's name;
        /// SetShaderVariablesPalettedByY).</summary>
        internal void NBD(Series3D.SurfaceSeries3DBase surface)
        {
            SetShaderVariablesPalettedByY(surface);
        }
        internal Arction.RenderingDefinitions.PointFloat[] NFD(Arction.RenderingDefinitions.PointFloat[] points, float left, float right)
        {
            // The X axis' tick and grid points inside left..right (025's BringNotAllPointsHorizontal).
            return BringNotAllPointsHorizontal(points, left, right);
        }
        internal void NKD(bool renderAxes, bool renderGrid)
        {
            // The axes and grids of the export (011's dmxbw at the same places).
            dmxbw(renderAxes, renderGrid);
        }
        /// <summary>The horizontal bar groups' Y centres; the height of one group (025's PositionBarsYTouch).</summary>
        internal int NZC(AxisY axisY, int groupCount, System.Collections.Generic.List<A.EH> groups, int graphBottom)
        {
            return PositionBarsYTouch(axisY, groupCount, groups.ConvertAll(group => (BarRenderData)group), graphBottom);
        }
        internal void ODD()
        {
            // At every end of 025's export frame: the chart items' pending updates are applied.
            ResetCalculatedValues();
        }
        internal void OTC(System.IntPtr window, System.IntPtr insertAfter, int x, int y, int width, int height, int flags)
        {
            // The window is moved to the rectangle the DPI change suggests.
            SetWindowPos(window, insertAfter, x, y, width, height, flags);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetWindowPos(System.IntPtr window, System.IntPtr insertAfter, int x, int y, int width, int height, int flags);
        internal void OVC()
        {
            // The GDI engine drew for the printer: the print's GDI output ends before the engines are swapped back.
            m_bTriggerGDIRender = false;
            m_bPrintingMode = false;
        }
        /// <summary>
        /// The horizontal bar series' groups, by index or by location (025's CollectDataByIndex); the series' bar lists
        /// are emptied first, as the layout appends to them.
        /// </summary>
        internal int OZC(System.Collections.Generic.List<BarSeries> seriesList, int maxValueCount, ref System.Collections.Generic.List<A.EH> groups)
        {
            System.Collections.Generic.List<BarRenderData> barData = new System.Collections.Generic.List<BarRenderData>();
            seriesList.ForEach(series => series.ClearBars());
            int count = CollectDataByIndex(seriesList, maxValueCount, ref barData);
            groups.AddRange(barData);
            return count;
        }
        internal void OffsetChartArea()
        {
            // The chart area of the new render target starts at its origin: the pixel offset the screen frame adds is not
            // used for the saved image.
            m_pointSubPixelOffset = new System.Windows.Point(0, 0);
        }
        internal void OnRenderTargetChanged()
        {
            // The render target took the size given in m_width/m_height: the frame draws at that size.
            m_iWidth = m_width;
            m_iHeight = m_height;
            m_iPrevWidth = m_width;
            m_iPrevHeight = m_height;
            m_bSizeChangeExpected = false;
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_matTransparent);
        }
        internal Arction.RenderingEngine.DrawData PIMakeClearData(IntensitySeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cleared from the intensity stencil (025: CreateStencilDrawData).
            return CreateStencilClearingData(series, minX, maxX, segmentTop, segmentHeight);
        }
        /// <summary>
        /// The vertical bar series' groups, by index or by the locations within the X range (025's CollectDataByLocation);
        /// the series' bar lists are emptied first, as the layout appends to them.
        /// </summary>
        internal int PZC(System.Collections.Generic.List<BarSeries> seriesList, int maxValueCount, ref System.Collections.Generic.List<A.EH> groups, double minimum, double maximum)
        {
            System.Collections.Generic.List<BarRenderData> barData = new System.Collections.Generic.List<BarRenderData>();
            seriesList.ForEach(series => series.ClearBars());
            int count = CollectDataByLocation(seriesList, maxValueCount, ref barData, minimum, maximum);
            groups.AddRange(barData);
            return count;
        }
        internal void PrepareSeriesRendering()
        {
            // Before the X axes' series: the annotations drawn behind the axes are collected (the segments draw them).
            CollectAnnotationsBehindAxes();
        }
        internal void PrintTrace7(string message)
        {
            // A reset of the chart's internals is traced to the debug output.
            System.Diagnostics.Debug.WriteLine(message);
        }
        /// <summary>The polar view's series, axis by axis (CalculatePolarSeriesPointPositions draws them).</summary>
        internal void QCD()
        {
            CalculatePolarSeriesPointPositions();
        }
        internal void QVC()
        {
            // Only caller: 025's ALD (LightningChartUltimateRendering.cs), reached only from PaintEventCore, which nothing calls.
        }
        internal void RZC(bool headless)
        {
            // The chart renders without a window (headless) or into its image: the GDI engine is told, and the device is
            // made again before the next frame.
            ZU = headless;
            if (m_reGDI != null)
            {
                m_reGDI.HeadlessMode = headless;
            }
            if (m_rd != null)
            {
                m_bEngineResetPending = true;
            }
        }
        internal void RealizeAxisXMarginRightForLegendBox()
        {
            // The frame's legend layout (LegendBoxLayouting) placed the boxes and kept their space in the margins already.
        }
        internal void RegLegendBox(int legendBoxIndex)
        {
            // 011's name of drawing one XY legend box (RegLegendBoxes is 011's twin of DrawLegendBox()).
            DrawLegendBox(legendBoxIndex);
        }
        internal void RegisterPropertyChangedListeners()
        {
            // After a reset the chart listens again to its options' and views' changes (once: a listener is removed
            // before it is added).
            if (m_viewXY != null)
            {
                m_viewXY.SetOwner(this);
            }
            if (m_view3D != null)
            {
                m_view3D.SetOwner(this);
            }
            if (m_viewPolar != null)
            {
                m_viewPolar.SetOwner(this);
            }
            if (m_viewSmith != null)
            {
                m_viewSmith.SetOwner(this);
            }
            if (m_viewPie3D != null)
            {
                m_viewPie3D.SetOwner(this);
            }
        }
        internal void ReleaseDrawDatas(Arction.RenderingEngine.DrawData[] drawDatas, object releasedList, object sync)
        {
            // A map line's draw data of the last build are released under the map's release lock.
            if (drawDatas == null)
            {
                return;
            }
            lock (sync ?? drawDatas)
            {
                for (int i = 0; i < drawDatas.Length; i++)
                {
                    Arction.RenderingEngine.DrawData.Dispose(drawDatas[i]);
                    drawDatas[i] = null;
                }
            }
        }
        internal void RenderAmbientLight(System.Collections.Generic.List<Series3D.BarSeries3D> barSeries)
        {
            // The bars' labels and titles are drawn with the bars, bar by bar in depth order (RenderByEffect3D): no pass is left.
        }
        internal void RenderAxisY(AxisX axis, int part, int partCount, float top, int height, int axisIndex, double minimum, double maximum, bool highlight, bool drawNibs, bool drawAxis, bool drawGrid, bool drawTitles, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> labelItems, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> titleLayoutItems, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> titleItems, AxisRange range)
        {
            // The X axis' ticks, labels, grid and titles through the engine (UFD), in the range's rectangle when one is given.
            A.VH segment = null;
            if (range != null)
            {
                segment = new A.VH();
                segment.A = range.m_dMinimum;
                segment.C = range.m_dMaximum;
                segment.I = range.m_iIndex;
                segment.J = range.m_rectBounds;
            }
            UFD(axis, part, partCount, top, height, axisIndex, minimum, maximum, highlight, drawNibs, drawAxis, drawGrid, drawTitles, ref labelItems, ref titleLayoutItems, ref titleItems, segment);
        }
        internal void RenderBarBatchedText(object barSeries)
        {
            // The bars' labels and titles are drawn with the bars, bar by bar in depth order (RenderBarBatchedVolumes): no pass is left.
        }
        /// <summary>The bar series' bars with their labels (011's twin of 025's RenderByEffect3D).</summary>
        internal void RenderBarBatchedVolumes(object barSeries)
        {
            System.Collections.Generic.List<Series3D.BarSeries3D> list = barSeries as System.Collections.Generic.List<Series3D.BarSeries3D>;
            if (list != null)
            {
                RenderByEffect3D(list);
            }
        }
        /// <summary>The bar series' bars, sorted by distance, with their labels (011's RenderBarSeries3D; 025's Plot(List)).</summary>
        internal void RenderByEffect3D(System.Collections.Generic.List<Series3D.BarSeries3D> p0)
        {
            RenderBarSeries3D(p0);
        }
        internal void RenderChartItems()
        {
            // Between the axes' grid and label passes: the X axes' lines, ticks, labels and titles through the engine.
            DrawAxesX();
        }
        internal void RenderErrorUserInfo()
        {
            // The XY view's legend boxes and the chart title over the graph (also when the graph has no room), then the
            // data cursor at the data point nearest to the mouse while the mouse is over the graph.
            DrawLegendBox();
            _DrawTitle(m_viewXY);
            DataCursor.DataCursor cursor = m_viewXY.m_dataCursor;
            if (cursor != null && cursor.m_bVisible && ((System.Windows.UIElement)this).IsMouseOver && m_viewXY.m_rectGraph.Contains(m_iMouseX, m_iMouseY))
            {
                cursor.SetOwner(m_viewXY);
                m_rd.SetClipRect(System.Drawing.RectangleF.Empty);
                postponed_onSeriesAreaMouseMove(cursor, new PointFloat(m_iMouseX, m_iMouseY), true);
            }
        }
        /// <summary>The view's box region drawn with the data cursor's fader effect (the View3DBase step).</summary>
        internal void RenderExpanse(View3D view)
        {
            RenderExpanse((View3DBase)view);
        }
        internal void RenderForPrint()
        {
            // The page is drawn now (012's print document; 011's prints with Draw(true)).
            Draw(true);
        }
        internal void RenderHeatRangeSurface()
        {
            // The whole vector map behind the series (the GDI frame's YID).
            RenderAllMapLayers();
        }
        internal void RenderHighLowSeries(System.Collections.Generic.List<HighLowSeriesBase> seriesList, int viewIndex, AxisX axisX, double minX, double maxX, bool drawHidden, int seriesCount)
        {
            // The fills, lines and points of the series' draw data through the engine (025: QGD).
            doDrawVariousSeries3DAntialias(seriesList, viewIndex, axisX, minX, maxX, drawHidden, seriesCount);
        }
        /// <summary>
        /// A category title in the polar legend's cell (CalculateLegendBox's cell, the spacing between boxes), left and
        /// centred in the row, in the category font and colour; it takes no series entry.
        /// </summary>
        internal void RenderLightningChartUltimateRowColumnTitle(Views.ViewPolar.LegendBoxPolar legendBox, System.Collections.Generic.List<System.Drawing.RectangleF> checkBoxes, System.Collections.Generic.List<System.Drawing.RectangleF> texts, int column, int row, int rowCount, int columnCount, int scrollX, int scrollY, int breakAt, int spacing, System.Drawing.Color color, System.Collections.Generic.List<ContentEntry> entries, int entryIndex, out bool isItem, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            isItem = false;
            System.Drawing.SizeF maxCheckBox = System.Drawing.SizeF.Empty;
            int checkBoxX, checkBoxY, iconX, iconCenterY, textX, textY, cellX, cellY;
            CalculateLegendBox(legendBox, checkBoxes, texts, breakAt, scrollX, scrollY, row, column, columnCount, rowCount, spacing, 0, true,
                out checkBoxX, out checkBoxY, out iconX, out iconCenterY, out textX, out textY, out cellX, out cellY, ref maxCheckBox);
            ContentEntry entry = entries[entryIndex];
            textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBox, null, entry.m_str, new Arction.RenderingDefinitions.PointFloat(cellX, iconCenterY),
                A.OH.FontOf(legendBox.m_fontCategory) ?? A.OH.FontOf(legendBox.m_fontSeriesTitle), color, Alignment.Far, Alignment.Center, 0, ref entry.m_rect));
        }
        internal void RenderTriggeringAxesItems()
        {
            // The series titles that are not placed automatically.
            PrepareTitlesAndDraw();
        }
        internal void RenderUserInterfaceItems(bool scrollingAxes)
        {
            // The automatically placed series titles: located, then drawn with the engine inside the graph.
            if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && 0 < m_viewXY.m_autoLabelLocator.OBC.Count)
            {
                try
                {
                    m_viewXY.m_autoLabelLocator.CalculateLocations();
                }
                catch (Exception)
                {
                }
                RectangleRD clip = m_rd.GetClipRect();
                m_rd.SetClipRect(m_viewXY.XCC);
                m_viewXY.m_autoLabelLocator.XJE();
                m_rd.SetClipRect(clip);
            }
        }
        internal void RendererCleanupAfterRemoteDesktopSession()
        {
            // The session came back (or the engine reported a lost device): the chart's draw data are released and the
            // device is made again before the next frame, which is asked for.
            dmwla(fxpkj.ukfmr);
            m_bEngineResetPending = true;
            InvokeRender();
        }
        internal void RestoreSize(int width, int height, System.Windows.Thickness margins)
        {
            // 012's print document: the size (pixels) before the doubled print render and the view's margins are set back.
            ApplyAndUpdateNewMarginsAfterChartPrint((int)(width / m_fDeviceScaleCoeffX), (int)(height / m_fDeviceScaleCoeffY), margins, GetUpdateType(), false);
        }
        /// <summary>The polar view's sectors behind (true) or in front of (false) the series.</summary>
        internal void SCD(bool behind)
        {
            DrawPolarSectors(behind);
        }
        internal void SHD(AxisX axisX, double minimum, double maximum, int part, A.VH segment)
        {
            DrawEventMarkersX(axisX, minimum, maximum, part);
        }
        internal void SWC(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, bool p6)
        {
            // 025's name of the box's background, border and shadow (dmwkw).
            dmwkw(p0, p1, p2, p3, p4, p5, p6);
        }
        /// <summary>The theme's wall materials and grid strip colours to the view's six walls (011's ApplyWallColors).</summary>
        internal void Set3DColors(View3D view, ColorRD ambient, ColorRD diffuse, ColorRD emissive, ColorRD specular, float specularPower, ColorRD gridStrip1, ColorRD gridStrip2)
        {
            if (view != null)
            {
                ApplyWallColors(view, ambient.ToColor(), diffuse.ToColor(), emissive.ToColor(), specular.ToColor(), specularPower, gridStrip1.ToColor(), gridStrip2.ToColor());
            }
        }
        internal void SetChartWidthAndHeight_according_to_Limits()
        {
            // The view's margins are the chart's least size: a width or height set below them is raised to them.
            ViewBase view = m_viewMainEmulated;
            if (view == null)
            {
                return;
            }
            double minWidth = DpiHelper.PxToDip(view.m_iMarginLeft + view.m_iMarginRight, true);
            double minHeight = DpiHelper.PxToDip(view.m_iMarginTop + view.m_iMarginBottom, false);
            if (!double.IsNaN(Width) && Width < minWidth)
            {
                Width = minWidth;
            }
            if (!double.IsNaN(Height) && Height < minHeight)
            {
                Height = minHeight;
            }
        }
        /// <summary>3D lines drawn lit by the scene's lights (lines with normals, NormalWithShading) or in their plain colour.</summary>
        internal void SetLineShadingMode(bool withShading)
        {
            m_rd.SetRenderState(RenderState.Lighting, withShading);
        }
        internal void SetPixelAlignmentEntries(System.Windows.Input.MouseButtonEventArgs eventArguments)
        {
            // A press: a pixel alignment asked for (UpdatePixelAlignment) and not done yet is done now, so the positions of
            // the drag map onto the pixels the frame draws.
            if (m_bUpdatePixelAlignment)
            {
                m_bUpdatePixelAlignment = false;
                HandlePixelAlignment();
            }
        }
        internal void SetRenderDataDimensions()
        {
            // The print renders at the control's size: the render size is taken from it again.
            UpdateRenderSize((int)ActualWidth, (int)ActualHeight);
            SetBoundsInternal(m_iWidth, m_iHeight);
        }
        internal void SetRenderSize(int width, int height, bool immediate)
        {
            // 012's print document: the chart renders at the given (doubled) size.
            InitDXGraphics(width / m_fDeviceScaleCoeffX, height / m_fDeviceScaleCoeffY, immediate);
        }
        internal void SetUpSplit()
        {
            // Only caller: 011's MarginLoopFrame (LightningChart.SegmentFrame.cs), which nothing calls.
        }
        /// <summary>Whether what is drawn next writes depth (the depth test stays as set).</summary>
        internal void SetZWriteEnable(bool enable)
        {
            m_rd.SetRenderState(RenderState.ZWriteEnable, enable);
        }
        internal void SetupMissingSSegmentPath()
        {
            // Only caller: 011's MarginLoopFrame (LightningChart.SegmentFrame.cs), which nothing calls.
        }
        /// <summary>The chart's area of the given size as the draw data FZ the stencils start from (OYC).</summary>
        internal void ShowGraphRegion(int width, int height)
        {
            OYC(width, height);
        }
        /// <summary>The polar view's border around its graph area, when the view has one.</summary>
        internal void TCD()
        {
            if (m_viewPolar != null && m_viewPolar.m_tbMarginBorder != null)
                m_viewPolar.DrawBorder();
        }
        internal System.Drawing.Rectangle TDD(AxisX axisX)
        {
            // The area a non-sweeping X axis draws in (the screen frame's GetAxisRenderArea, 011's dmwum).
            return GetAxisRenderArea(axisX);
        }
        internal void THD(double minX, double maxX, SeriesBaseXY series, int viewIndex, int mode)
        {
            // After the series: its event markers through the engine.
            RegSeriesEventMarkers(minX, maxX, series, viewIndex, mode);
        }
        internal void TJD(object shape)
        {
            // The GDI painter: the annotation's shape added to the clip region being built (between KB and LB).
            A.QC packet = shape as A.QC;
            if (packet != null)
            {
                QAB.IB(packet);
            }
        }
        /// <summary>The series' lighting is suppressed (true: the effect lights flat) or not (011's SetEffectLighting).</summary>
        internal void ToggleEffectLights(bool p0)
        {
            SetEffectLighting(!p0);
        }
        /// <summary>The pie view's annotations in the viewport the pie was drawn in.</summary>
        internal void UAD(System.Drawing.RectangleF viewport)
        {
            DrawAnnotations3D(viewport);
        }
        internal void UUC()
        {
            // The cached surfaces that depend on the size and the title's measured height are dropped (made again by the
            // next frame).
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_matTransparent);
            if (m_title != null)
            {
                m_title.cjkzr = -1;
            }
        }
        internal void UVC(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, bool p11, bool p12, out int p13, out int p14, out int p15, out int p16, out int p17, out int p18, out int p19, out int p20, ref Arction.RenderingDefinitions.PointInt p21)
        {
            // 025's name of an entry's places in its cell, the box filled column by column (dmwjw).
            dmwjw(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13, out p14, out p15, out p16, out p17, out p18, out p19, out p20, ref p21);
        }
        internal void UVC(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, object p11, object p12, out int p13, out int p14, out int p15, out int p16, out int p17, out int p18, out int p19, out int p20, ref System.Drawing.SizeF p21)
        {
            // The same with the scale flags and the title's place handed loosely (a size for the place).
            Arction.RenderingDefinitions.PointInt titlePosition = new Arction.RenderingDefinitions.PointInt((int)p21.Width, (int)p21.Height);
            dmwjw(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11 is bool && (bool)p11, p12 is bool && (bool)p12, out p13, out p14, out p15, out p16, out p17, out p18, out p19, out p20, ref titlePosition);
        }
        internal void UWC(bool releaseData)
        {
            // The chart's draw data on the engine are released (with releaseData also the series' data caches).
            dmwla(releaseData ? fxpkj.ukfms : fxpkj.ukfmr);
        }
        internal void UpdateChartFrame()
        {
            // The frame's bounds follow the new render target.
            SetBoundsInternal(m_iWidth, m_iHeight);
        }
        /// <summary>The 3D view's viewport (and the camera's aspect ratio) from the frame's size and the view's margins.</summary>
        internal void UpdateRenderDimensions()
        {
            if (m_view3D != null)
                m_view3D.HandleBounds(wtefr, wtefq);
        }
        /// <summary>The next series is drawn flat (its lighting suppressed) or lit (ToggleEffectLights).</summary>
        internal void UpdateSurfaceSeriesRenderState(bool suppressLighting)
        {
            ToggleEffectLights(suppressLighting);
        }
        /// <summary>The polar view's items over its series and axes: event markers, annotations and the zoom rectangle.</summary>
        internal void VCD()
        {
            if (m_viewPolar == null)
                return;
            if (m_viewPolar.m_listEventMarkers != null)
                DrawPolarAxisEventMarkers();
            if (m_viewPolar.m_listAnnotations != null)
                DrawPolarAxisAnnotations();
            RenderLightningChartUltimateRound(m_viewPolar);
        }
        /// <summary>025's name of the series' clip areas as stencil draw data (CreateStencilClearingData).</summary>
        internal Arction.RenderingEngine.DrawData VDD(SeriesBaseXY series, double minimum, double maximum, float segmentTop, float segmentHeight)
        {
            return CreateStencilClearingData(series, minimum, maximum, segmentTop, segmentHeight);
        }
        internal void VVC(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, bool p11, bool p12, out int p13, out int p14, out int p15, out int p16, out int p17, out int p18, out int p19, out int p20, ref Arction.RenderingDefinitions.PointInt p21)
        {
            // 025's name of an entry's places in its cell, the box filled row by row (dmwjx).
            dmwjx(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13, out p14, out p15, out p16, out p17, out p18, out p19, out p20, ref p21);
        }
        internal void VWC()
        {
            // The device could not be reset: it is made again by the re-creation timer.
            StartRecreateTimer();
        }
        /// <summary>A pie slice's title at its projected point.</summary>
        internal void WBD(PointFloat position, Titles.SeriesTitle3D title)
        {
            DrawTitle(position, title);
        }
        /// <summary>
        /// The polar frame's legend box from its layout (VFE): the box's bounds and entry area, its grid of cells (columns,
        /// rows, a cell as wide and high as the layout's entries) and the category titles measured, drawn by
        /// RenderLightningChartUltimatePolar.
        /// </summary>
        internal void WCD(object layoutInfo)
        {
            A.RH layout = layoutInfo as A.RH;
            Views.ViewPolar.LegendBoxPolar legendBox = m_viewPolar != null ? m_viewPolar.m_legendBox as Views.ViewPolar.LegendBoxPolar : null;
            if (layout == null || legendBox == null)
                return;
            legendBox.m_rectangleLegendBoxBounds = new RectangleRD(layout.A, layout.C, layout.F, layout.H);
            legendBox.m_rectEntry = new RectangleRD(layout.A + layout.I, layout.C + layout.I, Math.Max(0, layout.F - 2 * layout.I), Math.Max(0, layout.H - 2 * layout.I));
            const int padding = 2;
            int checkBoxAndIcon = (legendBox.m_bShowCheckboxes ? legendBox.MTB + 4 : 0) + (legendBox.m_bShowIcons ? legendBox.NTB + 4 : 0);
            LegendBoxRenderState state = new LegendBoxRenderState
            {
                ColumnCount = layout.L, RowCount = layout.J, VisibleColumnCount = layout.L, VisibleRowCount = layout.J, ColumnSpan = 1,
                CellPadding = padding, SeriesSymbolSize = legendBox.NTB, ColorBandLength = legendBox.m_scale != null ? legendBox.m_scale.m_iScaleSizeDim1 : layout.M,
                OutlineBounds = new System.Drawing.RectangleF(layout.A, layout.C, layout.F, layout.H),
                RectCheckBoxes = new System.Collections.Generic.List<System.Drawing.RectangleF>(),
                // One text rectangle as wide and high as the layout leaves an entry's text, so the cells fill the box.
                RectTexts = new System.Collections.Generic.List<System.Drawing.RectangleF> { new System.Drawing.RectangleF(0, 0, Math.Max(0, layout.M - 2 * padding - checkBoxAndIcon), Math.Max(0, layout.K - 2 * padding)) },
                SizeMaxText = new System.Drawing.SizeF(0, layout.O),
                ShowAreaSeriesTitle = !layout.LC.IsEmpty, ShowLineSeriesTitle = !layout.GC.IsEmpty, ShowSectorTitle = !layout.MC.IsEmpty,
            };
            RenderLightningChartUltimatePolar(state);
        }
        internal void WVC(int p0, int p1, Series3D.SurfaceSeries3DBase p2, System.Drawing.Font p3, int p4, bool p5, int p6, int p7, bool p8, bool p9, double p10, System.Drawing.Color p11, SurfaceFillStyle p12, Titles.SeriesTitle3D p13, ValueRangePalette p14, string p15, int p16, int p17, ref Arction.RenderingDefinitions.PointInt p18, ref Arction.RenderingDefinitions.PointInt p19, ref Arction.RenderingDefinitions.PointInt p20, System.Collections.Generic.List<A.ZG> p21, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p22, LegendBox3D p23)
        {
            DrawIntensityMeterScale_YDim1(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17, ref p18, ref p19, ref p20, p21, p22, p23);
        }
        internal void WYC()
        {
            // The scroll bars' drawing is dropped.
            foreach (HorizontalScrollBar scrollBar in m_listHorizontalScrollBars ?? new List<HorizontalScrollBar>())
            {
                scrollBar.GEC();
            }
            foreach (VerticalScrollBar scrollBar in m_listVerticalScrollBars ?? new List<VerticalScrollBar>())
            {
                scrollBar.GEC();
            }
        }
        /// <summary>
        /// A data cursor at the mouse point: it finds the nearest data point and builds its haircross, tracking point and
        /// results (ApplyNearestDataPoint), which Draw_Override then draws through the engine.
        /// </summary>
        internal void WpfDraw3DDataCursorsOutsideContainer(object dataCursor, PointFloat mousePoint, bool exactOnly)
        {
            DataCursor.DataCursor cursor = dataCursor as DataCursor.DataCursor;
            if (cursor == null || !cursor.m_bVisible || m_rd == null)
            {
                return;
            }
            Arction.RenderingDefinitions.PointFloat nearest = cursor.ApplyNearestDataPoint(m_rd, new Arction.RenderingDefinitions.PointFloat(mousePoint.X, mousePoint.Y), exactOnly);
            if (float.IsNaN(nearest.X))
            {
                return;
            }
            cursor.Draw_Override(m_rd);
        }
        internal System.Collections.Generic.List<Arction.RenderingDefinitions.Light3D> WpfGetLights(View3DBase p0)
        {
            return CreateLights(p0);
        }
        /// <summary>
        /// Before the 3D scene: the view linked to the chart, the pass's transparency flag cleared (the series set it as they
        /// are drawn) and the chart's background drawn under the scene without depth testing (KXC, as the pie and polar
        /// frames start).
        /// </summary>
        internal void WpfPrepare3DRendering()
        {
            if (m_rd == null || m_view3D == null)
            {
                return;
            }
            if (m_view3D.H == null)
            {
                m_view3D.TDC(this);
            }
            wtefp = false;
            m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
            KXC();
        }
        /// <summary>
        /// The 2D layer over the 3D scene from the frame's results (as 010's frame ends its 3D view): the series' and axes'
        /// texts inside the 3D viewport, then the legend box, then the chart's title (which the mouse then finds where it was drawn).
        /// </summary>
        internal void WpfRegister3DView()
        {
            if (m_rd == null || m_view3D == null)
            {
                return;
            }
            m_rd.SetClipRect(wtelr);
            if (wtelt != null && wtelt.Count > 0)
            {
                m_rd.DrawRotatedStringBatch(wtelt, false);
            }
            if (wtelu != null && wtelu.Count > 0)
            {
                m_rd.DrawRotatedStringBatch(wtelu, false);
            }
            m_rd.SetClipRect(RectangleRD.Empty);
            // The legend box from the layout the frame measured (wtelv); its entries keep the check box and title
            // rectangles they are drawn in, which the view's legend tests read.
            fxplr legendData = LegendData3D(wtelv as LegendBox3DLayout);
            if (legendData != null)
                DrawLegendBoxes3D(legendData);
            _DrawTitle(m_view3D);
        }
        /// <summary>
        /// The 3D legend box's measured layout (GetLegendBoxLayout) under the drawing's names (fxplr), placed in the chart
        /// as the pie's legend is (LegendBoxLayoutHelper.CalculatePosition): place (esaow, esaox), size (esaoy, esaoz),
        /// margin (esapa), rows (esapb) of a height (esapc), columns (esapd) of a width (esape), the text line (esapf),
        /// title lines (esapg), scale length (esapi), fonts (esapr, esaps), icon size (esapy, esapz), the scale shown
        /// (esaqw), a surface listed (esaqq) and the category headers shown (esaqs, esaqh, esaqt, esaqu, esaqv).
        /// </summary>
        internal fxplr LegendData3D(LegendBox3DLayout layout)
        {
            if (layout == null || layout.LegendBox == null)
                return null;
            LegendBox3D legendBox = layout.LegendBox;
            fxplr data = new fxplr();
            LegendBoxLayoutHelper.CalculatePosition(this, legendBox, layout.ColumnCount, layout.ColumnWidth, layout.RowCount, layout.RowHeight,
                out data.esaoy, out data.esaoz, out data.esaow, out data.esaox, layout.Margin);
            data.esapa = layout.Margin;
            data.esapb = layout.RowCount;
            data.esapc = layout.RowHeight;
            data.esapd = layout.ColumnCount;
            data.esape = layout.ColumnWidth;
            data.esapf = layout.TextHeight;
            data.esapg = layout.TitleLineCount;
            data.esapi = layout.ScaleLength;
            data.esapr = LegendBoxBase.SharedFontOf(legendBox.m_fontCategory);
            data.esaps = legendBox.vigkv;
            data.esapy = data.esapz = legendBox.cjknp;
            data.esaqw = layout.SurfaceScaleVisible;
            data.esaqq = m_view3D.GetAll3DSurfaceSeries().Count > 0;
            data.esaqs = layout.ShowPointLineHeader;
            data.esaqh = layout.ShowBarHeader;
            data.esaqt = layout.ShowWaterfallHeader;
            data.esaqu = layout.ShowSurfaceGridHeader;
            data.esaqv = layout.ShowSurfaceMeshHeader;
            return data;
        }
        /// <summary>3D lines drawn lit or plain (the orientation arrows' name; SetLineShadingMode).</summary>
        internal void WpfSetDrawingParameters3D(bool withShading)
        {
            SetLineShadingMode(withShading);
        }
        /// <summary>A surface's transformations before it is drawn: its world is the view's box (identity), seen with the
        /// view's camera (025's name; 011's dmwsh).</summary>
        internal void XBD(Series3D.SurfaceSeries3DBase surface)
        {
            m_rd.SetTransform(TransformState.World, m_mtxIdentity);
            m_rd.SetTransform(TransformState.View, m_view3D.m_camera.cjkuf);
            m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.cjkui);
        }
        /// <summary>The chart title over the polar view.</summary>
        internal void XCD(Views.ViewPolar.ViewPolar view)
        {
            _DrawTitle(view);
        }
        internal void XVC(int p0, int p1, int p2, int p3, Series3D.SurfaceSeries3DBase p4, System.Drawing.Font p5, bool p6, bool p7, double p8, System.Drawing.Color p9, SurfaceFillStyle p10, Titles.SeriesTitle3D p11, ValueRangePalette p12, string p13, int p14, int p15, ref Arction.RenderingDefinitions.PointInt p16, ref Arction.RenderingDefinitions.PointInt p17, ref Arction.RenderingDefinitions.PointInt p18, System.Collections.Generic.List<A.ZG> p19, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p20, LegendBox3D p21)
        {
            DrawIntensityMeterScale_XDim1(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, ref p16, ref p17, ref p18, p19, p20, p21);
        }
        internal void XYC()
        {
            // The chart's own rectangles and stencil mask are dropped.
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref _stencilMaskGeneral);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_plotAreaRectData);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref wtemm);
        }
        internal void XZC()
        {
            // 025's screen frame's step at the same place (PrepareSeriesRendering).
            PrepareSeriesRendering();
        }
        /// <summary>The polar view's graph background inside its circle.</summary>
        internal void YCD(Views.ViewPolar.ViewPolar view)
        {
            if (view != null)
                RenderLightningChartUltimatePolarBackground(view);
        }
        internal void YDC(LightningChart chart)
        {
            // A part of the chart (title, scroll bars, ...) was replaced: the layout is made again and a frame drawn.
            chart.InvalidateChartLayout();
        }
        internal void YGC()
        {
            dmwky();
        }
        /// <summary>A text cut to the rectangle's width (FitTextToRectangle, measured with the caller's measurer).</summary>
        internal void YHD(ref string text, System.Drawing.Font font, LightningChart.BD measurer, ref System.Drawing.RectangleF rectangle)
        {
            Arction.RenderingDefinitions.RectangleRD fitted = new Arction.RenderingDefinitions.RectangleRD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            FitTextToRectangle(ref text, font, (t, f) => { System.Drawing.Rectangle size = measurer(t, font); return new Arction.RenderingDefinitions.RectangleRD(size.X, size.Y, size.Width, size.Height); },
                ref fitted, (int)rectangle.X);
        }
        /// <summary>
        /// The text item of a polar axis' title or units (as RenderLightningChartUltimateRoundAxisTitle places a round
        /// axis title): at the title's radial offset share between the inner circle and the rim of the axis of the given
        /// diameter, moved up or down by its distance from the axis, turned about the centre by the angle (radians), never
        /// upside down. Its shadows and the item go to the list; the item is returned.
        /// </summary>
        internal Arction.RenderingDefinitions.BatchTextDrawItem ZCD(Views.ViewPolar.ViewPolar view, AxisPolar axis, Titles.PolarAxisTitle title, Arction.RenderingDefinitions.PointFloat center, double diameter, double angle, int innerCirclePercentage, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> items)
        {
            float y = center.Y;
            if (title.m_enumVertAlign == AlignmentVertical.Top)
                y -= title.m_iDistanceFromAxis;
            else if (title.m_enumVertAlign == AlignmentVertical.Bottom)
                y += title.m_iDistanceFromAxis;
            int innerRadius = (int)(innerCirclePercentage * diameter / 200);
            int radialSpace = (int)(diameter / 2 - innerRadius);
            Arction.RenderingDefinitions.PointFloat position = new Arction.RenderingDefinitions.PointFloat(center.X + innerRadius + title.m_iRadialOffsetPercentage * radialSpace / 100, y);
            AxisRoundBase.RotatePointAround(center, ref position, angle);
            double degrees = MathRoutines.RadiansAsDegrees(angle) + (axis.m_bReversed ? -title.m_dAngle : title.m_dAngle);
            degrees = (degrees + 3600.0) % 360.0;
            if (degrees > 90 && degrees < 270)
                degrees = (degrees + 180) % 360;
            position = new Arction.RenderingDefinitions.PointFloat((int)position.X, (int)position.Y);
            if (title.m_font.m_fontWinforms == null)
                title.m_font.PNE();
            System.Drawing.RectangleF measured = title.XDB;
            BatchTextDrawItem item = new BatchTextDrawItem(title, title, title.m_strTitleText, position, title.m_font.m_fontWinforms, title.m_color, Alignment.Center, Alignment.Center, degrees, ref measured);
            if (view != null && view.MouseOverItem.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
                item.m_color = GetHighlightedColorForRenderableText(title);
            items.AddRange(title.m_shadow.GetShadowedBatchItems(item));
            items.Add(item);
            return item;
        }
        internal bool ZDD()
        {
            // The same question as 011's export asks at that place (dmwut).
            return dmwut();
        }
        internal PointFloat ZFD(Titles.BorderedFilledTitle title, ref Alignment verticalAlignment, ref Alignment horizontalAlignment)
        {
            // A polygon series' title at its own place (dmwww).
            return dmwww(title, ref verticalAlignment, ref horizontalAlignment);
        }

        internal PointFloat ZFD(object title, ref Alignment verticalAlignment, ref Alignment horizontalAlignment)
        {
            // A title at its own place (dmwww); what is no title has none.
            Titles.BorderedFilledTitle borderedTitle = title as Titles.BorderedFilledTitle;
            return borderedTitle == null ? default(PointFloat) : dmwww(borderedTitle, ref verticalAlignment, ref horizontalAlignment);
        }
        internal void ZGC()
        {
            dmwkz();
        }
        internal void ZUC()
        {
            // A frame: drawn now when headless (no WPF render pass comes), asked for otherwise.
            if (ZU)
            {
                Graph_2D_Redraw();
            }
            else
            {
                InvokeRender();
            }
        }
        internal void _AssignQualityRenderingProperties()
        {
            // The render options not yet set to the device (anti-aliasing, line quality) are applied.
            if (m_renderOptions != null && m_rd != null && !m_renderOptions.m_bRenderOptionsAlreadySetToDevice)
            {
                m_renderOptions.TDC(this);
            }
        }
        internal PointFloat _CalcTitleLocationForCutOnEdges(Titles.ChartTitle title, ref Alignment verticalAlignment, ref Alignment horizontalAlignment)
        {
            // A title wider than the chart goes to its own place (dmwww: its location and offset) instead of the aligned one.
            return dmwww(title, ref verticalAlignment, ref horizontalAlignment);
        }
        internal void _CheckEffectServices()
        {
            // The effect timer (blinking highlights) runs while a frame asked for it.
            if (m_effectControllerTimer != null && m_iEffectControllerTimerTick != 0 && !m_effectControllerTimer.IsEnabled)
            {
                m_effectControllerTimer.Start();
            }
        }
        internal void _ClearRenderArea()
        {
            // The map texture's area cleared before the layers are drawn into it (025's YED).
            YED();
        }
        internal void _DesignerMode()
        {
            // In a designer the chart's hints (a view without axes, ...) are made for the frame to show.
            dmwlk();
        }
        internal Arction.RenderingEngine.DrawData _GetMaskLow(HighLowSeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cleared from the fill's stencil (011: shiftDrawDataBetweenAxes).
            return CreateStencilClearingData(series, minX, maxX, segmentTop, segmentHeight);
        }
        internal void _InfoArea_CreateLabel()
        {
            // The render size changed: the notices' labels, placed for the old size, are placed and drawn again.
            LightningChartPrintableMessageBase[] notices = { QT, RT, ST, TT };
            foreach (LightningChartPrintableMessageBase notice in notices)
            {
                if (notice != null)
                {
                    notice.GEC();
                }
            }
        }
        internal void _RenderIntensitySeries(Maps.Map map)
        {
            // The intensity series of the map's X axis drawn into the combined map texture.
            if (map != null && map.m_axisX != null)
            {
                RenderIntensitySeries(map.m_axisX);
            }
        }
        internal void _TempDrawingDone(double minX, double maxX, HighLowSeriesBase series, int segmentIndex, int viewIndex)
        {
            // After the series: its event markers through the engine.
            RegSeriesEventMarkers(minX, maxX, series, segmentIndex, viewIndex);
        }
        internal void _randerMapLayers(Maps.Map map)
        {
            // The map's backgrounds before its layers (025's UED).
            UED(map);
        }
        /// <summary>011's name of the step at 025's RenderTriggeringAxesItems: the series titles not placed automatically.</summary>
        internal void calculateFrameInfo()
        {
            RenderTriggeringAxesItems();
        }
        internal int calculateSparsation(AxisY axis, double minimum, double maximum, string numberFormat, string timeFormat, double[] ticks, int tickCount, SharedFont font, object measurer, float height, ref int labelsLength, ref int labelsHeight)
        {
            // The Y axis' label step (1: every label) for the labels that fit its height (025's CalcTickStepForRendering).
            labelsHeight = Math.Max(labelsHeight, 1);
            return CalcTickStepForRendering(axis, minimum, maximum, numberFormat, timeFormat, ticks, tickCount, font.qiqwy(), TV, height, ref labelsLength, ref labelsHeight);
        }
        internal System.Drawing.Rectangle calculateTimeRect(AxisX p0)
        {
            // Only caller: 011's xAxisDrawing (LightningChart.ZoomAnimationFrame.cs), reached only from paintZoomAnimation2, which nothing calls.
            return default(System.Drawing.Rectangle);
        }
        internal void dmwin(fxpqq painter)
        {
            // The vector export's painter becomes the one the drawing measures with and draws to (null: the engine again).
            m_gdiExportRenderer = painter;
            wtejf = painter != null ? new mvkdn(painter.qpnir) : null;
        }
        internal void dmwir()
        {
            // The export starts from no cached size-dependent data (025's UUC at the same place of PaintEventCore).
            UUC();
        }
        internal void dmwiw()
        {
            // The zoom's last update ended: the chart applies it (as 025's zoom does with EndingUpdate).
            EndingUpdate();
        }
        internal void dmwjj()
        {
            // The original engine is back: the drawing cached for the swapped engine is released (025's PYC after its swap).
            PYC();
        }
        internal void dmwjs()
        {
            // Before the export's legend boxes: 025's step at the same place of DrawLegendBox().
            RealizeAxisXMarginRightForLegendBox();
        }
        internal void dmwjw(Views.LegendBoxBase legendBox, int boxX, int boxY, int border, int scrollX, int scrollY, int row, int column, int rowHeight, int columnWidth, int lineHeight, bool showScale, bool scaleItems, out int textX, out int textY, out int checkBoxX, out int itemY, out int iconX, out int iconCenterY, out int scaleX, out int scaleY, ref Arction.RenderingDefinitions.PointInt titlePosition)
        {
            // An entry's parts in its cell, as the layout measured them: a 4 pixel lead, the check box and the icon each
            // followed by 4 pixels, then the text, all centred in the row; a scale item's title and scale start at the cell.
            int cellX = boxX + border + column * columnWidth - scrollX;
            int cellY = boxY + border + row * rowHeight - scrollY;
            int x = cellX + 4;
            checkBoxX = x;
            itemY = cellY + (rowHeight - legendBox.cjkoe) / 2;
            if (legendBox.m_bShowCheckboxes)
                x += legendBox.cjkoe + 4;
            iconX = x;
            iconCenterY = cellY + rowHeight / 2;
            if (legendBox.m_bShowIcons)
                x += legendBox.cjknp + 4;
            textX = x;
            textY = cellY + (rowHeight - lineHeight) / 2;
            scaleX = cellX;
            scaleY = cellY;
            if (showScale && scaleItems)
                textX = cellX + titlePosition.X;
        }
        internal void dmwjx(Views.LegendBoxBase legendBox, int boxX, int boxY, int border, int scrollX, int scrollY, int row, int column, int rowHeight, int columnWidth, int lineHeight, bool showScale, bool scaleItems, out int textX, out int textY, out int checkBoxX, out int itemY, out int iconX, out int iconCenterY, out int scaleX, out int scaleY, ref Arction.RenderingDefinitions.PointInt titlePosition)
        {
            // An entry of a box filled row by row: its parts are placed in the cell as in a box filled column by column.
            dmwjw(legendBox, boxX, boxY, border, scrollX, scrollY, row, column, rowHeight, columnWidth, lineHeight, showScale, scaleItems, out textX, out textY, out checkBoxX, out itemY, out iconX, out iconCenterY, out scaleX, out scaleY, ref titlePosition);
        }
        /// <summary>
        /// 011's name of a colour scale legend item laid out down (025's DrawIntensityMeterScale_YDim1: title, bands and
        /// labels, units, check box). The font is the box's series title font the layout measured with; the texts it
        /// measures are kept apart from the callers' entry list, which they index.
        /// </summary>
        internal void dmwjy(int scaleX, int scaleY, object series, object font, object scaleLength, bool colorsOnYAxis, int checkBoxX, int checkBoxY, bool visible, bool showInLegendBox, object contourLineWidth, object toneColor, object fillStyle, Titles.BorderedFilledTitle title, ValueRangePalette palette, string units, int itemGap, object titleRows, ref Arction.RenderingDefinitions.PointInt offsetTitle, ref Arction.RenderingDefinitions.PointInt offsetScale, ref Arction.RenderingDefinitions.PointInt offsetUnits, System.Collections.Generic.List<fxplb> entries, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems, Views.LegendBoxBase legendBox)
        {
            DrawIntensityMeterScale_YDim1(scaleX, scaleY, series, font as System.Drawing.Font ?? A.OH.FontOf(legendBox.m_fontSeriesTitle), System.Convert.ToInt32(scaleLength), colorsOnYAxis,
                checkBoxX, checkBoxY, visible, showInLegendBox, System.Convert.ToDouble(contourLineWidth), LegendItemColor(toneColor), (SurfaceFillStyle)fillStyle, title, palette, units,
                itemGap, System.Convert.ToInt32(titleRows), ref offsetTitle, ref offsetScale, ref offsetUnits, new System.Collections.Generic.List<A.ZG>(), textItems, legendBox);
        }
        /// <summary>011's name of a colour scale legend item laid out across (025's DrawIntensityMeterScale_XDim1; as dmwjy).</summary>
        internal void dmwjz(int scaleX, int scaleY, int checkBoxX, int checkBoxY, object series, object font, bool visible, bool showInLegendBox, object contourLineWidth, object toneColor, object fillStyle, Titles.BorderedFilledTitle title, ValueRangePalette palette, string units, int itemGap, object titleRows, ref Arction.RenderingDefinitions.PointInt offsetTitle, ref Arction.RenderingDefinitions.PointInt offsetScale, ref Arction.RenderingDefinitions.PointInt offsetUnits, System.Collections.Generic.List<fxplb> entries, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems, Views.LegendBoxBase legendBox)
        {
            DrawIntensityMeterScale_XDim1(scaleX, scaleY, checkBoxX, checkBoxY, series, font as System.Drawing.Font ?? A.OH.FontOf(legendBox.m_fontSeriesTitle), visible, showInLegendBox,
                System.Convert.ToDouble(contourLineWidth), LegendItemColor(toneColor), (SurfaceFillStyle)fillStyle, title, palette, units, itemGap, System.Convert.ToInt32(titleRows),
                ref offsetTitle, ref offsetScale, ref offsetUnits, new System.Collections.Generic.List<A.ZG>(), textItems, legendBox);
        }

        /// <summary>A legend item's colour as the callers hand it (the engine's or GDI's colour; none is transparent).</summary>
        private static System.Drawing.Color LegendItemColor(object color)
        {
            return color is Arction.RenderingDefinitions.ColorRD ? (System.Drawing.Color)(Arction.RenderingDefinitions.ColorRD)color
                : color is System.Drawing.Color ? (System.Drawing.Color)color : System.Drawing.Color.Transparent;
        }
        internal void dmwkj(Views.LegendBoxBase legendBox, int boxX, int boxY, int column, int row, int columnWidth, int rowHeight, int scrollX, int scrollY, int border, Arction.RenderingDefinitions.SharedFont font, object color, System.Collections.Generic.List<fxplb> titles, int titleIndex, out bool isItem, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            // A category title in its cell (left, centred in the row; in the category colour unless one is given); it takes no
            // series entry.
            isItem = false;
            fxplb title = titles[titleIndex];
            Arction.RenderingDefinitions.PointFloat location = new Arction.RenderingDefinitions.PointFloat(boxX + border + column * columnWidth - scrollX + 4, boxY + border + row * rowHeight - scrollY + rowHeight / 2f);
            textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBox, null, title.pfvfz, location, font, color is ColorRD ? (ColorRD)color : legendBox.cjkpn, Alignment.Far, Alignment.Center, 0, ref title.pfvga));
        }
        internal void dmwnw(bool releaseData)
        {
            // Before the engines are swapped back: the chart's draw data on the engine are released (025's UWC).
            UWC(releaseData);
        }
        // The modifier keys held now (the zoom with Alt held).
        internal fxpke dmwor()
        {
            return (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) != 0 ? fxpke.cispl : fxpke.None;
        }
        internal bool dmwox()
        {
            // Whether the chart runs in a designer (the design-time hints and the logo size ask it).
            return m_bDesignerMode || System.ComponentModel.DesignerProperties.GetIsInDesignMode(this);
        }
        // 011's names of the bar steps (its vector drawing): the same layout as KZC, LZC, MZC, NZC, OZC and PZC, the
        // rectangles then copied to the series' RenderData, which that drawing reads.
        internal void dmwpi(AxisX axisX, float segmentTop, float segmentHeight, AxisY axisY, int groupWidth, int groupCount, float baseLevelCoord, System.Collections.Generic.List<fxplg> groups)
        {
            KZC(axisX, segmentTop, segmentHeight, axisY, groupWidth, groupCount, baseLevelCoord, groups);
            CopyBarsToRenderData(groups);
        }
        // Each series' rectangles to its RenderData once (a series stands in every group it has a value in).
        private static void CopyBarsToRenderData(System.Collections.Generic.List<fxplg> groups)
        {
            foreach (BarSeries series in System.Linq.Enumerable.Distinct(System.Linq.Enumerable.SelectMany(groups, group => ((BarRenderData)group).SeriesReferences)))
                series.CopyBarsToRenderData();
        }
        internal int dmwpj(AxisX axisX, int groupCount, System.Collections.Generic.List<fxplg> groups, fxplx segment)
        {
            return PositionBarsX(axisX, groupCount, groups.ConvertAll(group => (BarRenderData)group), segment);
        }
        internal void dmwpk(AxisX axisX, AxisY axisY, int groupCount, float baseLevelCoord, System.Collections.Generic.List<fxplg> groups, int groupHeight, fxplx segment)
        {
            PositionBarsY(axisX, axisY, groupCount, baseLevelCoord, groups.ConvertAll(group => (BarRenderData)group), groupHeight, segment);
            CopyBarsToRenderData(groups);
        }
        internal int dmwpl(AxisY axisY, int groupCount, System.Collections.Generic.List<fxplg> groups, int graphBottom)
        {
            return NZC(axisY, groupCount, groups, graphBottom);
        }
        internal int dmwpm(System.Collections.Generic.List<BarSeries> seriesList, int maxValueCount, ref System.Collections.Generic.List<fxplg> groups)
        {
            return OZC(seriesList, maxValueCount, ref groups);
        }
        internal int dmwpn(System.Collections.Generic.List<BarSeries> seriesList, int maxValueCount, ref System.Collections.Generic.List<fxplg> groups, double minimum, double maximum)
        {
            return PZC(seriesList, maxValueCount, ref groups, minimum, maximum);
        }
        internal void dmwqc()
        {
            // 025's screen frame's step at the same place (PrepareSeriesRendering).
            PrepareSeriesRendering();
        }
        internal void dmwqg(DataCursor.DataCursor cursor, PointFloat point, bool findOnlyExacts)
        {
            // The cursor finds the data point nearest to the mouse (results, marker, hair cross), then draws them.
            cursor.DataCursorLogic(m_rd, point.ToRenderingEng(), findOnlyExacts);
            cursor.Draw_Override(m_rd);
        }
        internal System.Collections.Generic.List<Arction.RenderingDefinitions.Light3D> dmwqr(View3D p0)
        {
            return CreateLights(p0);
        }
        /// <summary>The view's lights into the point effect (011's name; SetEffectLights).</summary>
        internal void dmwqv(View3D view)
        {
            SetEffectLights(view);
        }
        /// <summary>Depth writes on or off (011's name; SetZWriteEnable).</summary>
        internal void dmwqw(bool enable)
        {
            SetZWriteEnable(enable);
        }
        /// <summary>A wall's lit pass: material and box (011's MakeWall, the frame being 011's DrawWalls).</summary>
        internal void dmwrs(WallBase p0)
        {
            MakeWall(p0);
        }
        /// <summary>A wall's surface, dashes and grids (011's MakeWallSurface).</summary>
        internal void dmwrt(WallBase p0)
        {
            MakeWallSurface(p0);
        }
        /// <summary>A surface's palette steps into the surface effect (011's name; 011's DebugValues).</summary>
        internal void dmwru(ValueRangePalette palette)
        {
            DebugValues(palette);
        }
        /// <summary>The palette of a wireframe paletted by Y or value into the effect (011's name; 011's ApplyPaletted).</summary>
        internal void dmwrv(Series3D.SurfaceSeries3DBase surface)
        {
            ApplyPaletted(surface);
        }
        /// <summary>The transparency blending for the series part drawn next (011's SurfaceSeriesOITSetup).</summary>
        internal void dmwry(Series3D.SeriesBase3D series)
        {
            SurfaceSeriesOITSetup(series);
        }
        /// <summary>A surface's transformations before it is drawn (011's name; XBD).</summary>
        internal void dmwsh(Series3D.SurfaceSeries3DBase surface)
        {
            XBD(surface);
        }
        internal bool dmwsk(Series3D.SurfaceSeries3DBase p0)
        {
            return p0 != null && p0.WireframeType3D == SurfaceWireframeType3D.Wireframe;
        }
        internal bool dmwsl(Series3D.SurfaceSeries3DBase p0)
        {
            return p0 != null && p0.WireframeType3D == SurfaceWireframeType3D.WireframeSourcePointColored;
        }
        internal bool dmwsm(Series3D.SurfaceSeries3DBase p0)
        {
            return p0 != null && p0.WireframeType3D == SurfaceWireframeType3D.WireframePalettedByY;
        }
        internal bool dmwsn(Series3D.SurfaceSeries3DBase p0)
        {
            return p0 != null && p0.WireframeType3D == SurfaceWireframeType3D.WireframePalettedByValue;
        }
        /// <summary>3D lines drawn lit or plain (011's name; SetLineShadingMode).</summary>
        internal void dmwsq(bool withShading)
        {
            SetLineShadingMode(withShading);
        }
        /// <summary>The palette steps' limits for the polar series' palette effect (011's GetPaletteLimitValues).</summary>
        internal float[] dmwtc(ValueRangePalette palette)
        {
            return GetPaletteLimitValues(palette);
        }
        /// <summary>011's polar frame's sectors (its RenderPolarSectors).</summary>
        internal void dmwtd(bool behind)
        {
            RenderPolarSectors(behind);
        }
        /// <summary>011's polar frame's view border (TCD).</summary>
        internal void dmwte()
        {
            TCD();
        }
        /// <summary>011's polar frame's event markers, annotations and zoom rectangle (VCD).</summary>
        internal void dmwtg()
        {
            VCD();
        }
        /// <summary>011's polar frame's legend box: its layout (wojng) drawn as the polar frame draws it (WCD).</summary>
        internal void dmwth(object layoutResult)
        {
            Views.ViewPolar.PerformLayoutPhaseOneResult result = layoutResult as Views.ViewPolar.PerformLayoutPhaseOneResult;
            WCD(result != null ? result.Layout : layoutResult);
        }
        /// <summary>011's polar frame's chart title (XCD).</summary>
        internal void dmwti(Views.ViewPolar.ViewPolar view)
        {
            XCD(view);
        }
        /// <summary>011's polar frame's graph background (YCD).</summary>
        internal void dmwtj(Views.ViewPolar.ViewPolar view)
        {
            YCD(view);
        }
        /// <summary>011's polar axis title item (ZCD).</summary>
        internal Arction.RenderingDefinitions.BatchTextDrawItem dmwtk(Views.ViewPolar.ViewPolar view, AxisPolar axis, Titles.PolarAxisTitle title, PointFloat center, double diameter, double angle, int innerCirclePercentage, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> items)
        {
            return ZCD(view, axis, title, center, diameter, angle, innerCirclePercentage, ref items);
        }
        /// <summary>011's name of a round view's legend entry (ADD), its font the box's series title font.</summary>
        internal void dmwtl(Views.ViewRound.LegendBoxRound legendBox, object entry, string text, Arction.RenderingDefinitions.ColorRD textColor, Arction.RenderingDefinitions.SharedFont font, int checkBoxX, int checkBoxY, int checkBoxSize, int iconX, int iconCenterY, object iconWidth, object iconHeight, int textX, int textY, bool showCheckBox, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            ADD(legendBox, entry, text, textColor, A.OH.FontOf(legendBox.m_fontSeriesTitle), checkBoxX, checkBoxY, checkBoxSize, iconX, iconCenterY, iconWidth, iconHeight, textX, textY,
                showCheckBox, ref textItems);
        }
        /// <summary>011's polar series title (DrawSeriesTitle).</summary>
        internal void dmwtm(AxisPolar axis, SeriesPolar.SeriesBasePolar series)
        {
            DrawSeriesTitle(axis, series);
        }
        internal void dmwud()
        {
            // At every end of the export's XY frame: the chart items' pending updates are applied (the screen frame's
            // ResetCalculatedValues).
            ResetCalculatedValues();
        }
        internal Arction.RenderingEngine.DrawData dmwuo(SeriesBaseXY series, double minimum, double maximum, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as stencil draw data (011's name of CreateStencilClearingData).
            return CreateStencilClearingData(series, minimum, maximum, segmentTop, segmentHeight);
        }

        internal Arction.RenderingEngine.DrawData dmwuo(object series, double minimum, double maximum, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as stencil draw data (011's name of CreateStencilClearingData).
            return CreateStencilClearingData(series, minimum, maximum, segmentTop, segmentHeight);
        }
        internal void dmwvb()
        {
            // The map's layers are reset after an axis was inverted (the screen frame's CalculateMapGridIndices).
            PrepareMapToRendering();
        }
        internal void dmwvc()
        {
            // The map's layers made from its data when missing (025's HED at the same place of PaintEventCore).
            HED();
        }
        /// <summary>011's name of a hovered title's highlight colour (CalculateTitleHighlightColor).</summary>
        internal Arction.RenderingDefinitions.ColorRD dmwwb(object title)
        {
            return CalculateTitleHighlightColor(title as Titles.BorderedFilledTitle);
        }
        internal Arction.RenderingDefinitions.PointFloat[] dmwwi(Arction.RenderingDefinitions.PointFloat[] points, float top, float bottom)
        {
            // The export's Y axis tick points inside the axis' segment (the screen frame's reverseMajorLineCoordinates).
            return points == null ? null : BringNotAllPointsVertical(points, top, bottom);
        }
        internal Arction.RenderingDefinitions.PointFloat[] dmwwj(Arction.RenderingDefinitions.PointFloat[] points, float left, float right)
        {
            // The export's X axis tick points inside the drawing area's columns.
            return points == null ? null : BringNotAllPointsHorizontal(points, left, right);
        }
        internal int dmwwk(AxisY axis, double minimum, double maximum, string numberFormat, string timeFormat, double[] ticks, int tickCount, object font, LightningChart.mvkdn measurer, float height, ref int labelsLength, ref int labelsHeight)
        {
            // The export's Y axis label step (the screen frame's calculateSparsation). The axis' end-point labels (lvgvl, which
            // the caller hands lvgvj and lvgvk) are made with the axis, formats and label height of this pass.
            int step = calculateSparsation(axis, minimum, maximum, numberFormat, timeFormat, ticks, tickCount, font as SharedFont, measurer, height, ref labelsLength, ref labelsHeight);
            lvgvj = lvgvk = (axis, timeFormat, numberFormat, labelsHeight);
            return step;
        }
        internal void dmwwq(object format, PointFloat location, Arction.RenderingDefinitions.SharedFont font, object color, Arction.RenderingDefinitions.RectangleRD textRectangle, int divider, Arction.RenderingDefinitions.PointFloat[] tickPoints, Arction.RenderingDefinitions.PointFloat[] minorPoints, object minorValues, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> labels, AxisXYBase axis, Titles.TitleBase title, Arction.RenderingDefinitions.Alignment horizontalAlignment, Alignment verticalAlignment)
        {
            // A logarithmic axis' extra end label from its minor ticks (the screen frame's DrawEndPointLabel); the X axis
            // hands its time units, not its format, so its own time format is used.
            Converter<Arction.RenderingDefinitions.PointFloat, PointFloat> toChartPoint = point => new PointFloat(point.X, point.Y);
            AddEndPointLabel(format as string ?? axis.m_strLabelsTimeFormat, location, font, (ColorRD)color, textRectangle, divider, tickPoints == null ? null : Array.ConvertAll(tickPoints, toChartPoint),
                minorPoints == null ? null : Array.ConvertAll(minorPoints, toChartPoint), minorValues as double[], labels, axis, title as Titles.AxisTitle, horizontalAlignment, verticalAlignment);
        }
        internal void dmwyh(bool unusedFlag, AxisX axisX, fxpkc layer, double minimum, double maximum, int axisIndex, Arction.RenderingDefinitions.RectangleRD graphRect, int segmentIndex)
        {
            // The vector segment's bands of the layer, between its polygons and constant lines (025's IHD on the engine).
            RenderBands(axisX, layer, minimum, maximum, axisIndex, graphRect, segmentIndex);
        }
        internal Arction.RenderingEngine.DrawData dmwyl(int axisIndex, int segmentIndex, Annotations.AnnotationXY annotation, fxplx segment, bool clipOnScaleBreak, ref Arction.RenderingDefinitions.RectangleRD drawRect, ref Arction.RenderingDefinitions.RectangleRD calloutRect, bool unusedFlag)
        {
            // The annotation's clip rectangles when it is not simply kept in its axis' graph (the GDI painter's rules): a
            // sweeping axis clips to the part drawn, a scale break to its segment, and a callout limited to the graph keeps the
            // segment's width. The rectangles clip it, so no clip data is built.
            AxisX xAxis = annotation.cjklr;
            if (xAxis != null && annotation.m_bClipWhenXAxisSweeping && xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping)
            {
                drawRect.Intersect(axisIndex == 0 ? xAxis.cjlzm : xAxis.cjlzn);
                calloutRect = drawRect;
            }
            else if (segment != null)
            {
                if (clipOnScaleBreak)
                {
                    drawRect.Intersect(segment.jrdul);
                    calloutRect = drawRect;
                }
                if (annotation.m_bLimitInsideGraphMargins)
                {
                    calloutRect.X = segment.jrdul.Left;
                    calloutRect.Width = segment.jrdul.Width;
                }
            }
            return null;
        }
        internal void dmwyn(System.Collections.Generic.List<Arction.RenderingDefinitions.RectangleRD> rects, System.Collections.Generic.List<Fill> fills, double angle, float borderWidth, ColorRD borderColor, bool useStencil)
        {
            // The bars' rectangles with their fills through the engine (025's LHD).
            LHD(rects.ConvertAll(rect => (System.Drawing.RectangleF)rect), fills, angle, borderWidth, borderColor, useStencil);
        }
        internal void dmwzk(AxisX axisX, double axisMin, double axisMax, LineSeriesCursor cursor, System.Collections.Generic.List<Arction.RenderingDefinitions.PointInt> trackPoints, float cursorX, ref bool nearestFound, ref double nearestValue, double targetX, ref double nearestDistance, BlockSeriesBase series, bool drawToRenderer)
        {
            MakeCursorForTrackableDataChunk(axisX, axisMin, axisMax, cursor, trackPoints, cursorX, ref nearestFound, ref nearestValue, targetX, ref nearestDistance, series, drawToRenderer);
        }
        internal void dmwzl(AxisX axisX, double minimum, double maximum, LineSeriesCursor cursor, System.Collections.Generic.List<Arction.RenderingDefinitions.PointInt> trackPoints, ref bool nearestFound, ref double nearestValue, double targetX, ref double nearestDistance, PointLineSeriesBase series, object color, ref float cursorX, ref LineSeriesCoordinateSolveResult solveResult, ref SeriesXY.DigitalLineSeriesCoordinateSolveResult digitalResult, bool draw)
        {
            // The cursor's track point on a line series (025's TrackCursorOnPointLineSeries).
            TrackCursorOnPointLineSeries(axisX, minimum, maximum, cursor, trackPoints, ref nearestFound, ref nearestValue, targetX, ref nearestDistance, series, ref cursorX, ref solveResult, draw);
        }
        internal void dmwzu(int visibleAxisCount)
        {
            // The X axes' grids on the graph, behind or in front of the series (011's DrawAxisXGridOnGraph).
            DrawAxisXGridOnGraph(visibleAxisCount);
        }
        internal void dmwzv(fxpkg previousDrawType, bool notify)
        {
            // The export ends: the painter is let go (measuring and drawing go back to the engine), the draw type in effect
            // before is set back and what was made for the painter is dropped (025's SID at the same place).
            if (notify)
            {
                PrintTrace7("Vector export ended before drawing.");
            }
            dmwin(null);
            wtefe = previousDrawType;
            if (m_viewXY != null)
            {
                m_viewXY.ZGC(false);
            }
            UUC();
        }
        internal void dmwzy()
        {
            // 025's PaintEventCore step at the same place (VID).
            VID();
        }
        internal void dmwzz(bool aboveVectorMap)
        {
            // The tile layers under (false) or over (true) the vector map start loading for the export.
            StartMapLayerFetching(aboveVectorMap);
        }
        internal void dmxaa()
        {
            // The export draws the whole map in dmxab (or per axis in dmxaf); nothing of it is left after the tiles over it.
        }
        internal void dmxab()
        {
            // The whole map into the export (backgrounds, layers, cities and labels).
            RenderMap();
        }
        internal void dmxaf(AxisX axisX)
        {
            // The map layers drawn with the axis' series (when the intensity series sit between them).
            RenderMapLayersOnAxisX(axisX);
        }
        internal void dmxak()
        {
            // 025's PaintEventCore step at the same place (HJD).
            HJD();
        }
        internal void dmxaz(Arction.RenderingEngine.DrawData shape)
        {
            // The vector painter: the annotation's shape added to the clip path being built (between qpnhl and qpnhm).
            wtenx.AddClipPath(shape as fxpqn);
        }
        internal void dmxbd(System.Collections.Generic.List<Arction.RenderingDefinitions.RectangleRD> rects, System.Collections.Generic.List<Fill> fills, float angle, float borderWidth, ColorRD borderColor, bool useClipping)
        {
            // The export's bar and band rectangles with their fills through its drawer (011's DrawBarRectangles).
            DrawBarRectangles(rects, fills, (int)angle, borderWidth, borderColor, useClipping);
        }
        internal PointFloat dmxby(Titles.BorderedFilledTitle title, ref Alignment verticalAlignment, ref Alignment horizontalAlignment)
        {
            // A title at its own place (dmwww).
            return dmwww(title, ref verticalAlignment, ref horizontalAlignment);
        }

        internal PointFloat dmxby(object title, ref Alignment verticalAlignment, ref Alignment horizontalAlignment)
        {
            // A title at its own place (dmwww); what is no title has none.
            Titles.BorderedFilledTitle borderedTitle = title as Titles.BorderedFilledTitle;
            return borderedTitle == null ? default(PointFloat) : dmwww(borderedTitle, ref verticalAlignment, ref horizontalAlignment);
        }
        internal Arction.RenderingDefinitions.PointFloat[] dmxbz(Arction.RenderingDefinitions.PointFloat[] tickPoints, bool isXAxis)
        {
            // The export's grid lines through the tick points (two points a tick): an X axis' lines run from the graph's top
            // to its bottom margin, a Y axis' from its left to its right margin.
            if (tickPoints == null)
                return null;
            Arction.RenderingDefinitions.PointFloat[] lines = new Arction.RenderingDefinitions.PointFloat[tickPoints.Length];
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                lines[i] = isXAxis ? new Arction.RenderingDefinitions.PointFloat(tickPoints[i].X, wtemy) : new Arction.RenderingDefinitions.PointFloat(wtemx, tickPoints[i].Y);
                lines[i + 1] = isXAxis ? new Arction.RenderingDefinitions.PointFloat(tickPoints[i].X, wtefq - wtena) : new Arction.RenderingDefinitions.PointFloat(wtefr - wtemz, tickPoints[i].Y);
            }
            return lines;
        }
        internal void dmxcc(AxisX axis)
        {
            // The export's static major grid of a triggering X axis (the screen frame's RenderStaticXMajorGrid).
            DrawStaticXGridToExport(axis, (int)axis.m_triggering.m_staticXGridMajorOptions.m_uiDivCount + 1, axis.m_triggering.m_staticXGridMajorOptions, false);
        }
        internal void dmxcd(AxisX axis)
        {
            // The export's static minor grid of a triggering X axis (the screen frame's RenderStaticXMinorGrid), kept to the
            // axis' segments.
            DrawStaticXGridToExport(axis, (int)(axis.m_triggering.m_staticXGridMajorOptions.m_uiDivCount * axis.m_triggering.m_staticXGridMinorOptions.m_uiDivCount) + 1, axis.m_triggering.m_staticXGridMinorOptions, true);
        }
        /// <summary>Evenly spaced vertical grid lines over the graph width through the export's drawer, optionally clipped to the axis' segments.</summary>
        private void DrawStaticXGridToExport(AxisX axis, int lineCount, GridOptions options, bool clipToSegments)
        {
            // One line would make no grid.
            if (wtenx == null || lineCount < 2)
                return;
            Arction.RenderingDefinitions.PointFloat[] lines = new Arction.RenderingDefinitions.PointFloat[lineCount * 2];
            float spacing = (float)(wtefr - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft) / (lineCount - 1);
            for (int i = 0; i < lineCount; i++)
                lines[2 * i].X = lines[2 * i + 1].X = m_viewXY.m_iMarginLeft + i * spacing;
            bool clipped = clipToSegments && axis.cjlzr.nwegk != null && 0 < axis.cjlzr.nwegk.Count;
            if (clipped)
            {
                wtenx.qpnhl();
                foreach (fxplx segment in axis.cjlzr.nwegk)
                    wtenx.qpnhg(segment.jrdul);
                wtenx.qpnhm();
            }
            fxpqn grid = wtenx.qpnhw(dmwzh(lines, true, options), true, 1f, unchecked((Arction.RenderingDefinitions.LinePattern)(-1)), 1, 0, options.cjkkl.ToArgb(), 0, true, false);
            wtenx.qpnhr(grid, true);
            if (clipped)
                wtenx.qpnho();
        }
        internal void dmxce()
        {
            // The margin border (025's VKD at the same place of PaintEventCore).
            VKD();
        }
        internal void dmxcf()
        {
            // The graph background (025's WKD at the same place of PaintEventCore).
            WKD();
        }
        internal void dmxcg()
        {
            // The view's layout before the background (025's XKD at the same place of PaintEventCore).
            XKD();
        }
        internal void dmxcj()
        {
            // The export's legend boxes through its drawer (011's DrawLegendBoxes; 025's PaintEventCore draws them at the same
            // places with its GDI painter, ALD, which the export does not make).
            DrawLegendBoxes();
        }
        internal System.Collections.Generic.List<fxpqn> dmxda(float left, float top, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyle, SurfaceWireframeType3D wireframeType, System.Collections.Generic.List<PaletteStep> steps, int stepIndex, bool isGradient)
        {
            // The export's wireframe paths of a surface or intensity legend scale (011's dmxcp, which the legend icons use).
            return dmxcp(left, top, width, height, lineStyle, wireframeType, steps, stepIndex, gridWidth, gridHeight, isGradient, false);
        }
        internal void dmxdg(LegendBoxXY p0, SeriesBaseXY p1, string p2, Arction.RenderingDefinitions.ColorRD p3, object p4, int p5, int p6, int p7, int p8, int p9, object p10, object p11, int p12, int p13, bool p14, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p15)
        {
            // The export's name of its legend entry (DrawLegendBoxEntry, drawn through the export's drawer).
            DrawLegendBoxEntry(p0, p1, p2, p3, p4 as Arction.RenderingDefinitions.SharedFont ?? p0.vigkv, p5, p6, p7, p8, p9, Convert.ToInt32(p10), Convert.ToInt32(p11), p12, p13, p14, ref p15);
        }
        internal void drawSpecialImages(double minX, double maxX, HighLowSeriesBase series, int viewIndex, int seriesCount)
        {
            // After every part of the series: its event markers through the engine.
            RegSeriesEventMarkers(minX, maxX, series, viewIndex, seriesCount);
        }
        internal void finishMapRendering()
        {
            // The map over the tile layers (025's RenderMapFloor at the same place of its frame).
            RenderMapFloor();
        }
        internal void lvgvl(double value, Arction.RenderingDefinitions.BatchTextDrawItem neighbour, int neighbourIndex, object axisPass)
        {
            // An end value's label of the export's Y axis (its minimum or maximum), in the column and style of the tick label
            // next to it unless it would overlap that label; axisPass is what dmwwk measured the axis' labels with. The caller
            // keeps its tick labels to itself, so the label is drawn at once through the export's drawer. Without a tick
            // label the column is not known here, and no end label is made.
            if (!(axisPass is ValueTuple<AxisY, string, string, int>) || neighbour == null || wtenx == null)
                return;
            ValueTuple<AxisY, string, string, int> pass = (ValueTuple<AxisY, string, string, int>)axisPass;
            AxisY axis = pass.Item1;
            string text = axis.getCustomLabelText(value);
            if (string.IsNullOrEmpty(text))
                text = axis.FormatAxisValue(value, pass.Item2, pass.Item3, true);
            float top, height;
            axis.GetGraphSegmentTopAndHeight(out top, out height);
            Arction.RenderingDefinitions.PointFloat location = new Arction.RenderingDefinitions.PointFloat(neighbour.m_pnLocation.X, MathRoutines.RoundToInt(axis.tgprl(value, top, height)));
            if (string.IsNullOrEmpty(text) || Math.Abs(location.Y - neighbour.m_pnLocation.Y) < pass.Item4)
                return;
            Arction.RenderingDefinitions.RectangleRD textRectangle = Arction.RenderingDefinitions.RectangleRD.Empty;
            wtenx.qpnid(new[] { new Arction.RenderingDefinitions.BatchTextDrawItem(location, null, text, location, neighbour.m_font, neighbour.m_color, neighbour.m_enumHorizontalAlign, neighbour.m_enumVerticalAlign, neighbour.m_dAngle, ref textRectangle) });
        }
        internal void m_AddEndPointLabel(double value, Arction.RenderingDefinitions.BatchTextDrawItem neighbour, int neighbourIndex, object axisPass, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> labels)
        {
            // An end value's label of the export's X axis (its minimum or maximum), on the row and in the style of the tick
            // label next to it, kept where it stays 4 pixels clear of that label; axisPass is what dmwwt measured the axis'
            // labels with. Without a tick label the row is not known here, and no end label is made.
            if (!(axisPass is ValueTuple<AxisX, double, double, int, int>) || neighbour == null || labels == null)
                return;
            ValueTuple<AxisX, double, double, int, int> pass = (ValueTuple<AxisX, double, double, int, int>)axisPass;
            AxisX axis = pass.Item1;
            string text = axis.qtdvb(value);
            if (string.IsNullOrEmpty(text) || pass.Item4 <= 0)
                return;
            // The axis' drawing area: the graph between the margins, or the scale-break part the range belongs to.
            float left = wtemx, right = wtefr - wtemz;
            foreach (fxplx part in axis.cjlzr.nwegk ?? new System.Collections.Generic.List<fxplx>())
            {
                if (part.jrdug == pass.Item2 && part.jrduh == pass.Item3)
                {
                    left = (int)part.jrdul.Left;
                    right = Math.Min(right, (int)(part.jrdul.Right + 0.5f));
                }
            }
            double range = pass.Item3 - pass.Item2;
            float x = MathRoutines.RoundToInt((float)axis.cuikf(pass.Item2, axis.qtdur(pass.Item2), axis.qtdur(pass.Item3), value, range > 0 ? (right - left) / range : 0, right - left, left, right));
            // Label widths estimated from the widest label's pixels per character, as the tick labels are spaced.
            float half = text.Length * (float)pass.Item5 / pass.Item4 / 2f;
            float neighbourHalf = (neighbour.m_strText != null ? neighbour.m_strText.Length : 0) * (float)pass.Item5 / pass.Item4 / 2f;
            if (Math.Abs(x - neighbour.m_pnLocation.X) < half + neighbourHalf + 4)
                return;
            Arction.RenderingDefinitions.RectangleRD textRectangle = Arction.RenderingDefinitions.RectangleRD.Empty;
            Arction.RenderingDefinitions.BatchTextDrawItem item = new Arction.RenderingDefinitions.BatchTextDrawItem(neighbour.m_objectRelated, neighbour.m_titleRelated, text, new Arction.RenderingDefinitions.PointFloat(x, neighbour.m_pnLocation.Y), neighbour.m_font, neighbour.m_color, neighbour.m_enumHorizontalAlign, neighbour.m_enumVerticalAlign, neighbour.m_dAngle, ref textRectangle);
            labels.Insert(value <= pass.Item2 ? 0 : labels.Count, item);
        }
        internal System.Windows.Thickness m_RenderToCoordinateChanged(int width, int height, int nativeWidth, int nativeHeight, bool allowScreenCoordinateChanges, object options, TargetImageFormat format, out bool triggerGDIRender, out ChartUpdateTypes updateType, out bool aspectRatioDifference)
        {
            // An image at another size than the screen's: the view's margins are kept (the caller hands them back to
            // m_RenderToCoordinateChangesRestore); when screen coordinates may change they scale with the size, so the graph
            // takes the same share of the image. Vector formats are drawn by the GDI engine.
            System.Windows.Thickness margins = m_viewMainEmulated != null ? m_viewMainEmulated.Margins : new System.Windows.Thickness(0);
            triggerGDIRender = format == TargetImageFormat.Emf || format == TargetImageFormat.Svg || format == TargetImageFormat.Wmf;
            updateType = GetUpdateType();
            aspectRatioDifference = (long)width * nativeHeight != (long)height * nativeWidth;
            if (allowScreenCoordinateChanges && m_viewMainEmulated != null && nativeWidth > 0 && nativeHeight > 0)
            {
                double sx = (double)width / nativeWidth;
                double sy = (double)height / nativeHeight;
                m_viewMainEmulated.Margins = new System.Windows.Thickness(margins.Left * sx, margins.Top * sy, margins.Right * sx, margins.Bottom * sy);
            }
            return margins;
        }
        internal void m_RenderToCoordinateChangesRestore(int nativeWidth, int nativeHeight, System.Windows.Thickness margins, ChartUpdateTypes updateType, bool aspectRatioDifference)
        {
            // The capture is done: the render target goes back to the screen's size (save rendering ended), the margins and
            // the update type are set back and the chart is drawn again.
            if (m_rd != null)
            {
                ResizeRenderTargetForSave(nativeWidth, nativeHeight, false);
            }
            RestoreViewMarginsAndUpdateType(margins, updateType);
        }
        internal void onXGridRenderingFinished(AxisX axisX)
        {
            // The map is drawn per X axis: the axis' intensity series between its layers (025's RenderIntensitySeries).
            RenderIntensitySeries(axisX);
        }
        /// <summary>011's name of the step at 025's RenderChartItems: the X axes, between the Y axes' grid and label passes.</summary>
        internal void postponed_DrawSegmentDisplacedXStaticGrids()
        {
            RenderChartItems();
        }
        internal void postponed_onSeriesAreaMouseMove(DataCursor.DataCursor cursor, PointFloat point, bool findOnlyExacts)
        {
            // The XY view's data cursor at the mouse, after the series (as the polar frame's dmwqg does it).
            dmwqg(cursor, point, findOnlyExacts);
        }
        /// <summary>011's name of the step at 025's PrepareSeriesRendering: the annotations drawn behind the axes are collected.</summary>
        internal void prepareChartAreaBorderColorRectangles()
        {
            PrepareSeriesRendering();
        }
        /// <summary>011's name of the step at 025's RenderErrorUserInfo: the legend boxes, the title and the data cursor.</summary>
        internal void prepareScrollingDataContainers()
        {
            RenderErrorUserInfo();
        }
        internal void renderMapWithIntensitySeries(bool beforeIntensitySeries)
        {
            // The map layers up to the intensity series' layer index (011's name of DrawHeatRangeParticles).
            DrawHeatRangeParticles(beforeIntensitySeries);
        }
        internal Arction.RenderingDefinitions.PointFloat[] reverseMajorLineCoordinates(Arction.RenderingDefinitions.PointFloat[] points, float top, float bottom)
        {
            // The tick points inside the axis' segment (025's BringNotAllPointsVertical).
            return BringNotAllPointsVertical(points, top, bottom);
        }
        internal void setMapClipping(bool aboveVectorMap)
        {
            // The tile layers under the vector map (false, before it) or over it (true, after it): 025's DrawTileLayers at
            // the same places of its frame.
            DrawTileLayers(aboveVectorMap);
        }
        internal Arction.RenderingEngine.DrawData shiftDrawDataBetweenAxes(HighLowSeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cleared from the stencil of the fill, lines and points.
            return CreateStencilClearingData(series, minX, maxX, segmentTop, segmentHeight);
        }
        internal void tryGenerateExtremumLabel(AxisY axis, double value, Arction.RenderingDefinitions.BatchTextDrawItem neighbour, int neighbourIndex, System.Func<double, double, bool> isBeyond, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> labels, string timeFormat, string numberFormat, Arction.RenderingDefinitions.PointFloat location, SharedFont font, ColorRD color, int labelsHeight, ref Arction.RenderingDefinitions.RectangleRD textRectangle)
        {
            // The end value's label (the axis minimum or maximum), unless it would overlap its neighbour label; it goes
            // before the labels for the minimum and after them for the maximum (isBeyond tells which side).
            string text = axis.getCustomLabelText(value);
            if (string.IsNullOrEmpty(text))
                text = axis.FormatAxisValue(value, timeFormat, numberFormat, true);
            if (string.IsNullOrEmpty(text))
                return;
            float top, height;
            axis.GetGraphSegmentTopAndHeight(out top, out height);
            location.Y = MathRoutines.RoundToInt(axis.CalcMinScreenToScaleMinY(value, top, top + height));
            if (neighbour != null && Math.Abs(location.Y - neighbour.m_pnLocation.Y) < labelsHeight)
                return;
            Alignment alignment = axis.m_majorTickStyle != null ? axis.m_majorTickStyle.m_enumAlignment : Alignment.Center;
            Arction.RenderingDefinitions.BatchTextDrawItem item = new Arction.RenderingDefinitions.BatchTextDrawItem(location, null, text, location, font, color, alignment, Alignment.Far, axis.m_dLabelsAngle, ref textRectangle);
            labels.Insert(neighbourIndex >= 0 && isBeyond(1, 0) ? labels.Count : 0, item);
        }
        internal void tryToGenExtremeLogLabels(string timeFormat, Arction.RenderingDefinitions.PointFloat location, SharedFont font, ColorRD color, Arction.RenderingDefinitions.RectangleRD textRectangle, int divider, Arction.RenderingDefinitions.PointFloat[] tickPoints, Arction.RenderingDefinitions.PointFloat[] minorPoints, double[] minorValues, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> labels, AxisY axis, Titles.AxisYTitle title, Alignment horizontalAlignment, Alignment verticalAlignment)
        {
            // A logarithmic axis with few labels gets one more: the value of the minor tick at location (the divider's share
            // of the minor ticks, two points each).
            int index = minorPoints.Length / divider / 2;
            if (minorValues == null || index >= minorValues.Length)
                return;
            string text = axis.FormatAxisValue(minorValues[index], timeFormat, axis.m_strLabelsNumberFormat, true);
            if (!string.IsNullOrEmpty(text))
                labels.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(location, null, text, location, font, color, horizontalAlignment, verticalAlignment, axis.m_dLabelsAngle, ref textRectangle));
        }
        /// <summary>011's name of the step at 025's RenderUserInterfaceItems: the automatically placed series titles.</summary>
        internal void updateScrollingInfo(bool scrollingAxes)
        {
            RenderUserInterfaceItems(scrollingAxes);
        }
        internal void zoomAnimation()
        {
            // This build zooms at once (the axes' ranges are set by the zoom itself); no zoom steps are left to animate.
        }
    }
}

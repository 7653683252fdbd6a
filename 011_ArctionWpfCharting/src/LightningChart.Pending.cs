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
        internal void ADD(Views.ViewRound.LegendBoxRound p0, object p1, string p2, System.Drawing.Color p3, System.Drawing.Font p4, int p5, int p6, int p7, int p8, int p9, object p10, object p11, int p12, int p13, bool p14, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p15)
        {
        }
        internal void AddLegendBoxItem(Views.ViewRound.LegendBoxRound p0, object p1, object p2, System.Drawing.Color p3, int p4, int p5, int p6, object p7, int p8, int p9, object p10, object p11, int p12, int p13, bool p14, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p15)
        {
        }
        internal void ApplyAndUpdateNewMarginsAfterChartPrint(int p0, int p1, System.Windows.Thickness p2, ChartUpdateTypes p3, bool p4)
        {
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
            return default(PointFloat);
        }
        /// <summary>A sector's fill over its bounds (the sector's stencil keeps it inside the sector): AFD's drawing.</summary>
        internal void ArcFilledDraw(System.Drawing.RectangleF rectFill, Fill fill, bool bUseClipping, System.Drawing.Rectangle rectClip)
        {
            DrawRectangleWithRectFillStyle(rectFill, fill, bUseClipping, rectClip);
        }
        internal void ArrangeLegendBoxes()
        {
        }
        internal bool BCD(Series3D.SurfaceSeries3DBase p0)
        {
            return p0 != null && p0.WireframeType3D == SurfaceWireframeType3D.WireframeSourcePointColored;
        }
        internal void BLD(int p0)
        {
        }
        internal void BeginSeriesRendering(AxisX p0)
        {
        }
        internal Arction.RenderingEngine.DrawData BuildAreaSeriesDrawData(PointLineSeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cut out of the stencil before the series is drawn (025: VDD).
            return GetSeriesPixels(series, minX, maxX, segmentTop, segmentHeight) as Arction.RenderingEngine.DrawData;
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
        internal void CalculateLegendBox(Views.ViewPolar.LegendBoxPolar p0, System.Collections.Generic.List<System.Drawing.RectangleF> p1, System.Collections.Generic.List<System.Drawing.RectangleF> p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, int p11, bool p12, out int p13, out int p14, out int p15, out int p16, out int p17, out int p18, out int p19, out int p20, ref System.Drawing.SizeF p21)
        {
            p13 = default(int);
            p14 = default(int);
            p15 = default(int);
            p16 = default(int);
            p17 = default(int);
            p18 = default(int);
            p19 = default(int);
            p20 = default(int);
        }
        internal System.Drawing.RectangleF CalculateLegendBoxTotalSeriesSizeInPixels(Views.ViewPolar.LegendBoxPolar p0, bool p1)
        {
            return default(System.Drawing.RectangleF);
        }
        internal void CalculateLegendBoxVert(Views.ViewPolar.LegendBoxPolar p0, System.Collections.Generic.List<System.Drawing.RectangleF> p1, System.Collections.Generic.List<System.Drawing.RectangleF> p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, int p11, int p12, out int p13, out int p14, out int p15, out int p16, out int p17, out int p18, out int p19, out int p20, ref System.Drawing.SizeF p21)
        {
            p13 = default(int);
            p14 = default(int);
            p15 = default(int);
            p16 = default(int);
            p17 = default(int);
            p18 = default(int);
            p19 = default(int);
            p20 = default(int);
        }
        internal void CalculateMapGridIndices()
        {
        }
        internal void ClearPixelAlignmentEntries(System.Windows.Input.MouseButtonEventArgs p0)
        {
        }
        internal Arction.RenderingDefinitions.PointFloat[] ClipVerticesToRange(object p0, float p1, float p2)
        {
            return default(Arction.RenderingDefinitions.PointFloat[]);
        }
        internal void ConstructLabel(ref string p0, System.Drawing.Font p1, object p2, ref System.Drawing.RectangleF p3)
        {
        }
        internal object ConvertVertices(object p0, bool p1)
        {
            return default(object);
        }
        internal fxpqn CreateAxisCutoff(HighLowSeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas for the vector painter, subtracted from the fill mask.
            return SeriesClipAreaItem(series, minX, maxX, segmentTop, segmentHeight);
        }
        internal void CreateChartAreaBackgroundAndGraphRects(bool p0)
        {
        }
        internal A.QC CreateSeriesShadowDefinition(SeriesBaseXY series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as the GDI painter's clip path.
            return m_createClipAreaPath(series, minX, maxX, segmentTop, segmentHeight);
        }
        internal Arction.RenderingEngine.DrawData CreateStencilClearingData(SeriesBaseXY series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The constant line's or band's clip areas as triangles, cleared from the stencil (025: VDD for the series).
            return GetSeriesPixels(series, minX, maxX, segmentTop, segmentHeight) as Arction.RenderingEngine.DrawData;
        }

        internal Arction.RenderingEngine.DrawData CreateStencilClearingData(object series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            SeriesBaseXY seriesXY = series as SeriesBaseXY;
            return seriesXY != null ? CreateStencilClearingData(seriesXY, minX, maxX, segmentTop, segmentHeight) : null;
        }
        internal Arction.RenderingEngine.DrawData CreateStencilDrawData(IntensitySeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cleared from the intensity stencil.
            return GetSeriesPixels(series, minX, maxX, segmentTop, segmentHeight) as Arction.RenderingEngine.DrawData;
        }
        internal void DAD()
        {
        }
        internal bool DCD(Series3D.SurfaceSeries3DBase p0)
        {
            return p0 != null && p0.WireframeType3D == SurfaceWireframeType3D.WireframePalettedByValue;
        }
        internal void DMD()
        {
        }
        /// <summary>The hint text is made again after the active view or the polar axes changed (011's dmwlk).</summary>
        internal void DXC()
        {
            dmwlk();
        }
        internal void DYC()
        {
        }
        internal void DisplayFailedAutorunDescriptors(string p0)
        {
        }
        internal void DisposeDXGraphics()
        {
        }
        internal void DisposeTexture(ref int p0)
        {
        }
        internal void DisposeViewCompatibilityDrawer(object p0)
        {
        }
        internal void DoRender()
        {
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
        internal void DrawAxisRangeSelectorsAndArrows(double p0, double p1, StockSeries p2, int p3)
        {
        }
        internal void DrawBackgroundWinformsWPF(int p0, int p1, int p2, int p3, int p4, ref System.Drawing.Rectangle p5, Shadow p6, int p7, System.Drawing.Color p8, Fill p9)
        {
        }
        internal void DrawBackground(int p0, int p1, int p2, int p3, int p4, ref System.Drawing.Rectangle p5, Shadow p6, int p7, System.Drawing.Color p8, Fill p9)
        {
            DrawBackgroundWinformsWPF(p0, p1, p2, p3, p4, ref p5, p6, p7, p8, p9);
        }
        internal void DrawBarGraph(AxisX p0)
        {
        }
        internal void DrawBigXValues(double minX, double maxX, SeriesBaseXY series, int verticalAxisIndex)
        {
            // After the series: its event markers (the GDI painter's).
            RenderSeriesEventMarkersOfSingleSeries(minX, maxX, series, verticalAxisIndex);
        }
        internal void DrawBitmapStroke(int viewIndex, Annotations.AnnotationPolar annotation, object boxStroke)
        {
            // The annotation box's border line draw data through the engine.
            Arction.RenderingEngine.DrawData stroke = boxStroke as Arction.RenderingEngine.DrawData;
            if (stroke != null)
            {
                m_rd.DrawWithDrawData(stroke);
            }
        }
        /// <summary>The view's lights into the surface effect the frame has just loaded (SetEffectLights, as 010's frame).</summary>
        internal void DrawColorLookupStrips(View3D view)
        {
            SetEffectLights(view);
        }
        internal void DrawEndPointLabel(object p0, object p1, object p2, object p3, object p4, int p5, PointFloat[] p6, PointFloat[] p7, double[] p8, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p9, AxisX p10, Titles.AxisXTitle p11, Arction.RenderingDefinitions.Alignment p12, Alignment p13)
        {
        }
        internal void DrawHeatRangeParticles(bool beforeIntensitySeries)
        {
            // The map layers up to the intensity series' layer index (the rest follow the series; the GDI frame's EJD).
            RenderMapLayers(beforeIntensitySeries);
        }
        internal void DrawLegendBoxItemColorBand(int p0, int p1, int p2, int p3, SeriesPolar.PointLineSeriesPolar p4, int p5, bool p6, bool p7, int p8, System.Drawing.Color p9, SurfaceFillStyle p10, Titles.BorderedFilledTitle p11, ValueRangePalette p12, string p13, int p14, bool p15, ref System.Drawing.SizeF p16, ref System.Drawing.SizeF p17, ref System.Drawing.SizeF p18, System.Collections.Generic.List<ContentEntry> p19, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p20, Views.ViewPolar.LegendBoxPolar p21)
        {
        }
        internal void DrawLegendBoxItemColorBandVert(int p0, int p1, SeriesPolar.PointLineSeriesPolar p2, int p3, int p4, bool p5, int p6, int p7, bool p8, bool p9, int p10, System.Drawing.Color p11, SurfaceFillStyle p12, Titles.BorderedFilledTitle p13, ValueRangePalette p14, string p15, int p16, bool p17, ref System.Drawing.SizeF p18, ref System.Drawing.SizeF p19, ref System.Drawing.SizeF p20, System.Collections.Generic.List<ContentEntry> p21, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p22, Views.ViewPolar.LegendBoxPolar p23)
        {
        }
        internal void DrawLegendBoxOutlineAndMouseSelection(Views.ViewPolar.LegendBoxPolar p0, System.Collections.Generic.List<System.Drawing.RectangleF> p1, System.Collections.Generic.List<System.Drawing.RectangleF> p2, System.Drawing.RectangleF p3, System.Drawing.RectangleF p4, int p5, bool p6)
        {
        }
        internal void DrawPalettedLineSegment(bool p0, AxisX p1, object p2, double p3, double p4, int p5, Arction.RenderingDefinitions.RectangleRD p6, int p7)
        {
        }
        internal void DrawPointLineSeries(object p0, object p1, object p2, object p3, object p4, object p5, object p6)
        {
        }
        internal void DrawPointLineSeriesCustomFooters(double p0, double p1, PointLineSeriesBase p2, int p3, int p4)
        {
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
            if (m_viewPolar != null && m_viewPolar.m_currentLegendBoxSectorClickHelperClass.Item == (object)title && title.m_mouseHighlight != MouseOverHighlight.None)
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
        internal void EED(AxisX p0, A.BC p1, double p2, double p3, int p4, System.Drawing.Rectangle p5, bool p6)
        {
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
        internal Arction.RenderingDefinitions.PointFloat[] FilterGridLinePoints(Arction.RenderingDefinitions.PointFloat[] p0, bool p1, StaticXGrid p2)
        {
            return default(Arction.RenderingDefinitions.PointFloat[]);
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
        }
        internal void GXC()
        {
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
        internal Arction.RenderingDefinitions.PointFloat GetPositionCoordinatesForTitle(Titles.SeriesTitle p0, ref Alignment p1, ref Alignment p2)
        {
            return default(Arction.RenderingDefinitions.PointFloat);
        }
        /// <summary>The series bounding box's corners (world; 011's GetBoundingBoxCorners, 025's PAD), from which the
        /// frame finds the one nearest the camera.</summary>
        internal SharpDX.Vector3[] GetSeriesBoundingBoxMouseMoveVertices()
        {
            return GetBoundingBoxCorners();
        }
        internal System.Collections.Generic.List<SeriesBaseXY> GetSeriesByMouseOrder()
        {
            return default(System.Collections.Generic.List<SeriesBaseXY>);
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
        }
        internal void HHD(AxisX p0, A.BC p1, int p2, System.Drawing.Rectangle p3)
        {
        }
        internal void HKD(AxisX p0, A.BC p1, double p2, double p3, int p4, System.Drawing.Rectangle p5)
        {
        }
        internal void HXC(string p0)
        {
        }
        internal void IJD()
        {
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
        }
        internal void JXC()
        {
        }
        /// <summary>A series wall's lit pass (025's DrawAxisWall, the frame being 025's _renderSeriesUsingBoundingBoxIntersection).</summary>
        internal void KBD(WallBase p0)
        {
            DrawAxisWall(p0);
        }
        internal void KKD(AxisX p0, double p1, double p2, int p3, System.Drawing.Rectangle p4, bool p5, bool p6)
        {
        }
        /// <summary>The chart's background under a round or pie view's frame (011's dmwls).</summary>
        internal void KXC()
        {
            dmwls();
        }
        internal void KZC(AxisX p0, float p1, float p2, AxisY p3, int p4, int p5, float p6, System.Collections.Generic.List<A.EH> p7)
        {
        }
        /// <summary>A series wall's title, grid, labels and ticks (025's DrawWallAxis).</summary>
        internal void LBD(WallBase p0)
        {
            DrawWallAxis(p0);
        }
        internal void LVC()
        {
        }
        internal void LXC(int p0, Annotations.AnnotationBase p1, object p2)
        {
        }
        internal int LZC(AxisX p0, int p1, System.Collections.Generic.List<A.EH> p2, A.VH p3)
        {
            return default(int);
        }
        internal Arction.RenderingEngine.DrawData LineCollection_MakeCSTgroundData(LineCollection lineCollection, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The collection's clip areas as triangles, cleared from the stencil (025: VDD).
            return GetSeriesPixels(lineCollection, minX, maxX, segmentTop, segmentHeight) as Arction.RenderingEngine.DrawData;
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
        internal void MTC(System.IntPtr p0)
        {
        }
        internal void MXC(int p0, int p1, System.Windows.Thickness p2, ChartUpdateTypes p3, bool p4)
        {
        }
        internal void MZC(AxisX p0, AxisY p1, int p2, float p3, System.Collections.Generic.List<A.EH> p4, int p5, A.VH p6)
        {
        }
        internal void MakeCursor(AxisX p0, double p1, double p2, LineSeriesCursor p3, System.Collections.Generic.List<Arction.RenderingDefinitions.PointInt> p4, ref bool p5, ref double p6, double p7, ref double p8, PointLineSeriesBase p9, object p10, ref float p11, ref LineSeriesCoordinateSolveResult p12, ref SeriesXY.DigitalLineSeriesCoordinateSolveResult p13, bool p14)
        {
        }
        internal void MakeCursorForTrackableDataChunk(AxisX p0, double p1, double p2, LineSeriesCursor p3, System.Collections.Generic.List<Arction.RenderingDefinitions.PointInt> p4, float p5, ref bool p6, ref double p7, double p8, ref double p9, BlockSeriesBase p10, bool p11)
        {
        }
        /// <summary>The palette of a wireframe paletted by Y or value into the effect (025's name;
        /// SetShaderVariablesPalettedByY).</summary>
        internal void NBD(Series3D.SurfaceSeries3DBase surface)
        {
            SetShaderVariablesPalettedByY(surface);
        }
        internal Arction.RenderingDefinitions.PointFloat[] NFD(Arction.RenderingDefinitions.PointFloat[] p0, float p1, float p2)
        {
            return null;
        }
        internal void NKD(bool p0, bool p1)
        {
        }
        internal int NZC(AxisY p0, int p1, System.Collections.Generic.List<A.EH> p2, int p3)
        {
            return default(int);
        }
        internal void ODD()
        {
        }
        internal void OTC(System.IntPtr p0, System.IntPtr p1, int p2, int p3, int p4, int p5, int p6)
        {
        }
        internal void OVC()
        {
        }
        internal int OZC(System.Collections.Generic.List<BarSeries> p0, int p1, ref System.Collections.Generic.List<A.EH> p2)
        {
            return default(int);
        }
        internal void OffsetChartArea()
        {
        }
        internal void OnRenderTargetChanged()
        {
        }
        internal Arction.RenderingEngine.DrawData PIMakeClearData(IntensitySeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cleared from the intensity stencil (025: CreateStencilDrawData).
            return GetSeriesPixels(series, minX, maxX, segmentTop, segmentHeight) as Arction.RenderingEngine.DrawData;
        }
        internal int PZC(System.Collections.Generic.List<BarSeries> p0, int p1, ref System.Collections.Generic.List<A.EH> p2, double p3, double p4)
        {
            return default(int);
        }
        internal void PrepareSeriesRendering()
        {
        }
        internal void PrintTrace7(string p0)
        {
        }
        /// <summary>The polar view's series, axis by axis (CalculatePolarSeriesPointPositions draws them).</summary>
        internal void QCD()
        {
            CalculatePolarSeriesPointPositions();
        }
        internal void QVC()
        {
        }
        internal void RZC(bool p0)
        {
        }
        internal void RealizeAxisXMarginRightForLegendBox()
        {
        }
        internal void RegLegendBox(int p0)
        {
        }
        internal void RegisterPropertyChangedListeners()
        {
        }
        internal void ReleaseDrawDatas(Arction.RenderingEngine.DrawData[] p0, object p1, object p2)
        {
        }
        internal void RenderAmbientLight(System.Collections.Generic.List<Series3D.BarSeries3D> barSeries)
        {
            // The bars' labels and titles are drawn with the bars, bar by bar in depth order (RenderByEffect3D): no pass is left.
        }
        internal void RenderAxisY(AxisX p0, int p1, int p2, float p3, int p4, int p5, double p6, double p7, bool p8, bool p9, bool p10, bool p11, bool p12, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p13, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p14, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p15, AxisRange p16)
        {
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
        }
        internal void RenderErrorUserInfo()
        {
        }
        /// <summary>The view's box region drawn with the data cursor's fader effect (the View3DBase step).</summary>
        internal void RenderExpanse(View3D view)
        {
            RenderExpanse((View3DBase)view);
        }
        internal void RenderForPrint()
        {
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
        internal void RenderLightningChartUltimateRowColumnTitle(Views.ViewPolar.LegendBoxPolar p0, System.Collections.Generic.List<System.Drawing.RectangleF> p1, System.Collections.Generic.List<System.Drawing.RectangleF> p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, System.Drawing.Color p11, System.Collections.Generic.List<ContentEntry> p12, int p13, out bool p14, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p15)
        {
            p14 = default(bool);
        }
        internal void RenderTriggeringAxesItems()
        {
        }
        internal void RenderUserInterfaceItems(bool p0)
        {
        }
        internal void RendererCleanupAfterRemoteDesktopSession()
        {
        }
        internal void RestoreSize(int p0, int p1, System.Windows.Thickness p2)
        {
        }
        /// <summary>The polar view's sectors behind (true) or in front of (false) the series.</summary>
        internal void SCD(bool behind)
        {
            DrawPolarSectors(behind);
        }
        internal void SHD(AxisX p0, double p1, double p2, int p3, A.VH p4)
        {
        }
        internal void SWC(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, bool p6)
        {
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
        }
        /// <summary>3D lines drawn lit by the scene's lights (lines with normals, NormalWithShading) or in their plain colour.</summary>
        internal void SetLineShadingMode(bool withShading)
        {
            m_rd.SetRenderState(RenderState.Lighting, withShading);
        }
        internal void SetPixelAlignmentEntries(System.Windows.Input.MouseButtonEventArgs p0)
        {
        }
        internal void SetRenderDataDimensions()
        {
        }
        internal void SetRenderSize(int p0, int p1, bool p2)
        {
        }
        internal void SetUpSplit()
        {
        }
        /// <summary>Whether what is drawn next writes depth (the depth test stays as set).</summary>
        internal void SetZWriteEnable(bool enable)
        {
            m_rd.SetRenderState(RenderState.ZWriteEnable, enable);
        }
        internal void SetupMissingSSegmentPath()
        {
        }
        internal void ShowGraphRegion(int p0, int p1)
        {
        }
        /// <summary>The polar view's border around its graph area, when the view has one.</summary>
        internal void TCD()
        {
            if (m_viewPolar != null && m_viewPolar.m_tbMarginBorder != null)
                m_viewPolar.DrawBorder();
        }
        internal System.Drawing.Rectangle TDD(AxisX p0)
        {
            return default(System.Drawing.Rectangle);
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
        }
        internal void UVC(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, bool p11, bool p12, out int p13, out int p14, out int p15, out int p16, out int p17, out int p18, out int p19, out int p20, ref Arction.RenderingDefinitions.PointInt p21)
        {
            p13 = default(int);
            p14 = default(int);
            p15 = default(int);
            p16 = default(int);
            p17 = default(int);
            p18 = default(int);
            p19 = default(int);
            p20 = default(int);
        }
        internal void UVC(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, object p11, object p12, out int p13, out int p14, out int p15, out int p16, out int p17, out int p18, out int p19, out int p20, ref System.Drawing.SizeF p21)
        {
            p13 = default(int);
            p14 = default(int);
            p15 = default(int);
            p16 = default(int);
            p17 = default(int);
            p18 = default(int);
            p19 = default(int);
            p20 = default(int);
        }
        internal void UWC(bool p0)
        {
        }
        internal void UpdateChartFrame()
        {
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
        internal Arction.RenderingEngine.DrawData VDD(SeriesBaseXY series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cleared from the stencil before the series is drawn.
            return GetSeriesPixels(series, minX, maxX, segmentTop, segmentHeight) as Arction.RenderingEngine.DrawData;
        }
        internal void VVC(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, bool p11, bool p12, out int p13, out int p14, out int p15, out int p16, out int p17, out int p18, out int p19, out int p20, ref Arction.RenderingDefinitions.PointInt p21)
        {
            p13 = default(int);
            p14 = default(int);
            p15 = default(int);
            p16 = default(int);
            p17 = default(int);
            p18 = default(int);
            p19 = default(int);
            p20 = default(int);
        }
        internal void VWC()
        {
        }
        /// <summary>A pie slice's title at its projected point.</summary>
        internal void WBD(PointFloat position, Titles.SeriesTitle3D title)
        {
            DrawTitle(position, title);
        }
        internal void WCD(object p0)
        {
        }
        internal void WVC(int p0, int p1, Series3D.SurfaceSeries3DBase p2, System.Drawing.Font p3, int p4, bool p5, int p6, int p7, bool p8, bool p9, double p10, System.Drawing.Color p11, SurfaceFillStyle p12, Titles.SeriesTitle3D p13, ValueRangePalette p14, string p15, int p16, int p17, ref Arction.RenderingDefinitions.PointInt p18, ref Arction.RenderingDefinitions.PointInt p19, ref Arction.RenderingDefinitions.PointInt p20, System.Collections.Generic.List<A.ZG> p21, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p22, LegendBox3D p23)
        {
        }
        internal void WYC()
        {
        }
        /// <summary>
        /// A data cursor at the mouse point: it finds the nearest data point and builds its haircross, tracking point and
        /// results (ApplyNearestDataPoint), which are then drawn through the engine.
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
            cursor.RenderHaircross(m_rd);
            cursor.RenderTrackingPoint(m_rd);
            cursor.RenderLabelIndicators(m_rd);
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
        /// texts inside the 3D viewport, then the chart's title (which the mouse then finds where it was drawn).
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
            _DrawTitle(m_view3D);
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
        }
        internal void XYC()
        {
        }
        internal void XZC()
        {
        }
        /// <summary>The polar view's graph background inside its circle.</summary>
        internal void YCD(Views.ViewPolar.ViewPolar view)
        {
            if (view != null)
                RenderLightningChartUltimatePolarBackground(view);
        }
        internal void YDC(LightningChart p0)
        {
        }
        internal void YGC()
        {
        }
        internal void YHD(ref string p0, System.Drawing.Font p1, LightningChart.BD p2, ref System.Drawing.RectangleF p3)
        {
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
            if (view != null && view.MouseOverItem.Item == (object)title && title.m_mouseHighlight != MouseOverHighlight.None)
                item.m_color = GetHighlightedColorForRenderableText(title);
            items.AddRange(title.m_shadow.GetShadowedBatchItems(item));
            items.Add(item);
            return item;
        }
        internal bool ZDD()
        {
            return default(bool);
        }
        internal PointFloat ZFD(Titles.BorderedFilledTitle p0, ref Alignment p1, ref Alignment p2)
        {
            return default(PointFloat);
        }

        internal PointFloat ZFD(object p0, ref Alignment p1, ref Alignment p2)
        {
            return default(PointFloat);
        }
        internal void ZGC()
        {
        }
        internal void ZUC()
        {
        }
        internal void _AssignQualityRenderingProperties()
        {
        }
        internal PointFloat _CalcTitleLocationForCutOnEdges(Titles.ChartTitle p0, ref Alignment p1, ref Alignment p2)
        {
            return default(PointFloat);
        }
        internal void _CheckEffectServices()
        {
        }
        internal void _ClearRenderArea()
        {
        }
        internal void _DesignerMode()
        {
        }
        internal Arction.RenderingEngine.DrawData _GetMaskLow(HighLowSeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cleared from the fill's stencil (011: shiftDrawDataBetweenAxes).
            return GetSeriesPixels(series, minX, maxX, segmentTop, segmentHeight) as Arction.RenderingEngine.DrawData;
        }
        internal void _InfoArea_CreateLabel()
        {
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
        internal void _randerMapLayers(Maps.Map p0)
        {
        }
        internal void calculateFrameInfo()
        {
        }
        internal int calculateSparsation(AxisY p0, double p1, double p2, string p3, string p4, double[] p5, int p6, object p7, object p8, float p9, ref int p10, ref int p11)
        {
            return default(int);
        }
        internal System.Drawing.Rectangle calculateTimeRect(AxisX p0)
        {
            return default(System.Drawing.Rectangle);
        }
        internal void dmwin(fxpqq p0)
        {
        }
        internal void dmwir()
        {
        }
        internal void dmwiw()
        {
        }
        internal void dmwjj()
        {
        }
        internal void dmwjs()
        {
        }
        internal void dmwjw(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, bool p11, bool p12, out int p13, out int p14, out int p15, out int p16, out int p17, out int p18, out int p19, out int p20, ref Arction.RenderingDefinitions.PointInt p21)
        {
            p13 = default(int);
            p14 = default(int);
            p15 = default(int);
            p16 = default(int);
            p17 = default(int);
            p18 = default(int);
            p19 = default(int);
            p20 = default(int);
        }
        internal void dmwjx(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, bool p11, bool p12, out int p13, out int p14, out int p15, out int p16, out int p17, out int p18, out int p19, out int p20, ref Arction.RenderingDefinitions.PointInt p21)
        {
            p13 = default(int);
            p14 = default(int);
            p15 = default(int);
            p16 = default(int);
            p17 = default(int);
            p18 = default(int);
            p19 = default(int);
            p20 = default(int);
        }
        internal void dmwjy(int p0, int p1, object p2, object p3, object p4, bool p5, int p6, int p7, bool p8, bool p9, object p10, object p11, object p12, Titles.BorderedFilledTitle p13, ValueRangePalette p14, string p15, int p16, object p17, ref Arction.RenderingDefinitions.PointInt p18, ref Arction.RenderingDefinitions.PointInt p19, ref Arction.RenderingDefinitions.PointInt p20, System.Collections.Generic.List<fxplb> p21, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p22, Views.LegendBoxBase p23)
        {
        }
        internal void dmwjz(int p0, int p1, int p2, int p3, object p4, object p5, bool p6, bool p7, object p8, object p9, object p10, Titles.BorderedFilledTitle p11, ValueRangePalette p12, string p13, int p14, object p15, ref Arction.RenderingDefinitions.PointInt p16, ref Arction.RenderingDefinitions.PointInt p17, ref Arction.RenderingDefinitions.PointInt p18, System.Collections.Generic.List<fxplb> p19, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p20, Views.LegendBoxBase p21)
        {
        }
        internal void dmwkj(Views.LegendBoxBase p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, Arction.RenderingDefinitions.SharedFont p10, object p11, System.Collections.Generic.List<fxplb> p12, int p13, out bool p14, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p15)
        {
            p14 = default(bool);
        }
        internal void dmwnw(bool p0)
        {
        }
        // The modifier keys held now (the zoom with Alt held).
        internal fxpke dmwor()
        {
            return (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) != 0 ? fxpke.cispl : fxpke.None;
        }
        internal bool dmwox()
        {
            return default(bool);
        }
        internal void dmwpi(AxisX p0, float p1, float p2, AxisY p3, int p4, int p5, float p6, System.Collections.Generic.List<fxplg> p7)
        {
        }
        internal int dmwpj(AxisX p0, int p1, System.Collections.Generic.List<fxplg> p2, fxplx p3)
        {
            return default(int);
        }
        internal void dmwpk(AxisX p0, AxisY p1, int p2, float p3, System.Collections.Generic.List<fxplg> p4, int p5, fxplx p6)
        {
        }
        internal int dmwpl(AxisY p0, int p1, System.Collections.Generic.List<fxplg> p2, int p3)
        {
            return default(int);
        }
        internal int dmwpm(System.Collections.Generic.List<BarSeries> p0, int p1, ref System.Collections.Generic.List<fxplg> p2)
        {
            return default(int);
        }
        internal int dmwpn(System.Collections.Generic.List<BarSeries> p0, int p1, ref System.Collections.Generic.List<fxplg> p2, double p3, double p4)
        {
            return default(int);
        }
        internal void dmwqc()
        {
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
        internal void dmwth(object p0)
        {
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
        internal void dmwtl(Views.ViewRound.LegendBoxRound p0, object p1, string p2, Arction.RenderingDefinitions.ColorRD p3, Arction.RenderingDefinitions.SharedFont p4, int p5, int p6, int p7, int p8, int p9, object p10, object p11, int p12, int p13, bool p14, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p15)
        {
        }
        /// <summary>011's polar series title (DrawSeriesTitle).</summary>
        internal void dmwtm(AxisPolar axis, SeriesPolar.SeriesBasePolar series)
        {
            DrawSeriesTitle(axis, series);
        }
        internal void dmwud()
        {
        }
        internal Arction.RenderingEngine.DrawData dmwuo(SeriesBaseXY p0, double p1, double p2, float p3, float p4)
        {
            return default(Arction.RenderingEngine.DrawData);
        }

        internal Arction.RenderingEngine.DrawData dmwuo(object p0, double p1, double p2, float p3, float p4)
        {
            return default(Arction.RenderingEngine.DrawData);
        }
        internal void dmwvb()
        {
        }
        internal void dmwvc()
        {
        }
        internal Arction.RenderingDefinitions.ColorRD dmwwb(object p0)
        {
            return default(Arction.RenderingDefinitions.ColorRD);
        }
        internal Arction.RenderingDefinitions.PointFloat[] dmwwi(object p0, float p1, float p2)
        {
            return default(Arction.RenderingDefinitions.PointFloat[]);
        }
        internal Arction.RenderingDefinitions.PointFloat[] dmwwj(Arction.RenderingDefinitions.PointFloat[] p0, float p1, float p2)
        {
            return null;
        }
        internal int dmwwk(AxisY p0, double p1, double p2, string p3, string p4, double[] p5, int p6, object p7, LightningChart.mvkdn p8, float p9, ref int p10, ref int p11)
        {
            return default(int);
        }
        internal void dmwwq(object p0, PointFloat p1, Arction.RenderingDefinitions.SharedFont p2, object p3, Arction.RenderingDefinitions.RectangleRD p4, int p5, Arction.RenderingDefinitions.PointFloat[] p6, Arction.RenderingDefinitions.PointFloat[] p7, object p8, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p9, AxisXYBase p10, Titles.TitleBase p11, Arction.RenderingDefinitions.Alignment p12, Alignment p13)
        {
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
        internal void dmwyn(object p0, object p1, double p2, float p3, object p4, bool p5)
        {
        }
        internal void dmwzk(AxisX p0, double p1, double p2, LineSeriesCursor p3, System.Collections.Generic.List<Arction.RenderingDefinitions.PointInt> p4, float p5, ref bool p6, ref double p7, double p8, ref double p9, BlockSeriesBase p10, bool p11)
        {
        }
        internal void dmwzl(AxisX p0, double p1, double p2, LineSeriesCursor p3, System.Collections.Generic.List<Arction.RenderingDefinitions.PointInt> p4, ref bool p5, ref double p6, double p7, ref double p8, PointLineSeriesBase p9, object p10, ref float p11, ref LineSeriesCoordinateSolveResult p12, ref SeriesXY.DigitalLineSeriesCoordinateSolveResult p13, bool p14)
        {
        }
        internal void dmwzu(int p0)
        {
        }
        internal void dmwzv(fxpkg p0, bool p1)
        {
        }
        internal void dmwzy()
        {
        }
        internal void dmwzz(bool p0)
        {
        }
        internal void dmxaa()
        {
        }
        internal void dmxab()
        {
        }
        internal void dmxaf(AxisX p0)
        {
        }
        internal void dmxak()
        {
        }
        internal void dmxaz(Arction.RenderingEngine.DrawData shape)
        {
            // The vector painter: the annotation's shape added to the clip path being built (between qpnhl and qpnhm).
            wtenx.AddClipPath(shape as fxpqn);
        }
        internal void dmxbd(object p0, object p1, float p2, float p3, object p4, bool p5)
        {
        }
        internal PointFloat dmxby(Titles.BorderedFilledTitle p0, ref Alignment p1, ref Alignment p2)
        {
            return default(PointFloat);
        }

        internal PointFloat dmxby(object p0, ref Alignment p1, ref Alignment p2)
        {
            return default(PointFloat);
        }
        internal Arction.RenderingDefinitions.PointFloat[] dmxbz(object p0, bool p1)
        {
            return default(Arction.RenderingDefinitions.PointFloat[]);
        }
        internal void dmxcc(AxisX p0)
        {
        }
        internal void dmxcd(AxisX p0)
        {
        }
        internal void dmxce()
        {
        }
        internal void dmxcf()
        {
        }
        internal void dmxcg()
        {
        }
        internal void dmxcj()
        {
        }
        internal System.Collections.Generic.List<fxpqn> dmxda(float p0, float p1, float p2, float p3, float p4, float p5, LineStyle p6, SurfaceWireframeType3D p7, System.Collections.Generic.List<PaletteStep> p8, int p9, bool p10)
        {
            return default(System.Collections.Generic.List<fxpqn>);
        }
        internal void dmxdg(LegendBoxXY p0, SeriesBaseXY p1, string p2, Arction.RenderingDefinitions.ColorRD p3, object p4, int p5, int p6, int p7, int p8, int p9, object p10, object p11, int p12, int p13, bool p14, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p15)
        {
        }
        internal void drawSpecialImages(double minX, double maxX, HighLowSeriesBase series, int viewIndex, int seriesCount)
        {
            // After every part of the series: its event markers through the engine.
            RegSeriesEventMarkers(minX, maxX, series, viewIndex, seriesCount);
        }
        internal void finishMapRendering()
        {
        }
        internal void lvgvl(double p0, Arction.RenderingDefinitions.BatchTextDrawItem p1, int p2, object p3)
        {
        }
        internal void m_AddEndPointLabel(double p0, Arction.RenderingDefinitions.BatchTextDrawItem p1, int p2, object p3, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p4)
        {
        }
        internal System.Windows.Thickness m_RenderToCoordinateChanged(int p0, int p1, int p2, int p3, bool p4, object p5, TargetImageFormat p6, out bool p7, out ChartUpdateTypes p8, out bool p9)
        {
            p7 = default(bool);
            p8 = default(ChartUpdateTypes);
            p9 = default(bool);
            return default(System.Windows.Thickness);
        }
        internal void m_RenderToCoordinateChangesRestore(int p0, int p1, System.Windows.Thickness p2, ChartUpdateTypes p3, bool p4)
        {
        }
        internal void onXGridRenderingFinished(AxisX p0)
        {
        }
        internal void postponed_DrawSegmentDisplacedXStaticGrids()
        {
        }
        internal void postponed_onSeriesAreaMouseMove(DataCursor.DataCursor cursor, PointFloat point, bool findOnlyExacts)
        {
            // The XY view's data cursor at the mouse, after the series (as the polar frame's dmwqg does it).
            dmwqg(cursor, point, findOnlyExacts);
        }
        internal void prepareChartAreaBorderColorRectangles()
        {
        }
        internal void prepareScrollingDataContainers()
        {
        }
        internal void renderMapWithIntensitySeries(bool beforeIntensitySeries)
        {
            // The map layers up to the intensity series' layer index (011's name of DrawHeatRangeParticles).
            DrawHeatRangeParticles(beforeIntensitySeries);
        }
        internal Arction.RenderingDefinitions.PointFloat[] reverseMajorLineCoordinates(object p0, float p1, float p2)
        {
            return default(Arction.RenderingDefinitions.PointFloat[]);
        }
        internal void setMapClipping(bool p0)
        {
        }
        internal Arction.RenderingEngine.DrawData shiftDrawDataBetweenAxes(HighLowSeriesBase series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            // The series' clip areas as triangles, cleared from the stencil of the fill, lines and points.
            return GetSeriesPixels(series, minX, maxX, segmentTop, segmentHeight) as Arction.RenderingEngine.DrawData;
        }
        internal void tryGenerateExtremumLabel(AxisY p0, double p1, Arction.RenderingDefinitions.BatchTextDrawItem p2, int p3, System.Func<double, double, bool> p4, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p5, string p6, string p7, Arction.RenderingDefinitions.PointFloat p8, object p9, object p10, int p11, ref Arction.RenderingDefinitions.RectangleRD p12)
        {
        }
        internal void tryToGenExtremeLogLabels(string p0, Arction.RenderingDefinitions.PointFloat p1, object p2, object p3, Arction.RenderingDefinitions.RectangleRD p4, int p5, Arction.RenderingDefinitions.PointFloat[] p6, object p7, double[] p8, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> p9, AxisY p10, Titles.AxisYTitle p11, Alignment p12, Alignment p13)
        {
        }
        internal void updateScrollingInfo(bool p0)
        {
        }
        internal void zoomAnimation()
        {
        }
    }
}

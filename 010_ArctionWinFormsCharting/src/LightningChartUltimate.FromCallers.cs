using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using Arction.WinForms.Charting.Axes;
using System.IO;
using System.Drawing.Printing;
using System.Windows.Forms;
using Arction.Licensing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.Views.ViewSmith;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Titles;
using A;
using System.Drawing.Printing;
using Arction.WinForms.Charting.OverlayElements;
using Color = System.Drawing.Color;
using Matrix = SharpDX.Matrix;

using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.SeriesSmith;
using Arction.WinForms.Charting.SeriesRound;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.Maps;
using SharpDX;
using Vector3 = SharpDX.Vector3;
using RectangleF = System.Drawing.RectangleF;
using Rectangle = System.Drawing.Rectangle;
using PointF = System.Drawing.PointF;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The chart's methods that its partial files call and the tree declares nowhere, written for this build from
    /// their calls (the argument and result types the call sites use). The text measurer (BG and its second names)
    /// measures through the rendering engine, else with GDI+; the drawing and layout helpers of the frame pipeline
    /// that no job here reaches (the frame shows no content without a licence) are plain: they draw nothing and
    /// return the empty result.
    /// </summary>
    public sealed partial class LightningChartUltimate : IChartNotifier
    {
        /// <summary>
        /// Measures a text in a font: with the rendering engine's MeasureString when there is an engine, else with
        /// GDI+ (the chart's text measurer, CC).
        /// </summary>
        private Rectangle MeasureTextWithEngine(string text, Font font)
        {
            if (m_measureStringMethod == null)
                ResetTextBoundCalculationMethod();
            if (m_measureStringMethod != null && font != null)
                return Rectangle.Ceiling(m_measureStringMethod(text ?? string.Empty, font));
            if (font == null)
                return Rectangle.Empty;
            return new Rectangle(System.Drawing.Point.Empty, TextRenderer.MeasureText(text ?? string.Empty, font));
        }

        internal CC BG
        {
            get { return MeasureTextWithEngine; }
        }

        internal CC m_measureText
        {
            get { return MeasureTextWithEngine; }
        }

        internal CC m_measureTextSize
        {
            get { return MeasureTextWithEngine; }
        }

        internal CC MeasureTextBounds
        {
            get { return MeasureTextWithEngine; }
        }

        /// <summary>The ChartError and RenderingEngineChanged handlers under the names the frame raises them by.</summary>
        internal ChartErrorHandler EJ
        {
            get { return ChartError; }
        }

        internal RenderingEngineChangedHandler GJ
        {
            get { return RenderingEngineChanged; }
        }

        internal MultiTouchDownEventHandler GO;
        internal MultiTouchMoveEventHandler HO;
        internal Action HJ;
        internal Action<ChartMessageInfo> FJ;
        internal DPIChangedHandler OnDPIChanged;

        /// <summary>ClipToLegendBoxContent under the name its callers use.</summary>
        internal bool EZC(LegendBoxBase legendBoxBase, ref RectangleF rectangleF, bool flag)
        {
            return ClipToLegendBoxContent(legendBoxBase, ref rectangleF, flag);
        }

        /// <summary>DrawFill under the name its callers use.</summary>
        internal void FWC(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, double value, BorderType borderType, float value2, Color color, Color color2, bool flag2)
        {
            DrawFill(rectangleF, pointFloat, fill, flag, rectangleF2, value, borderType, value2, color, color2, flag2);
        }

        /// <summary>DrawFill under the name its callers use.</summary>
        internal void EWC(RectangleF rectangleF, Fill fill, bool flag, RectangleF rectangleF2)
        {
            DrawFill(rectangleF, fill, flag, rectangleF2);
        }

        /// <summary>PointToPixelHorizontal under the name its callers use.</summary>
        internal PointFloat LQC(BatchTextDrawItem item, CC measureText)
        {
            return PointToPixelHorizontal(item, measureText);
        }

        /// <summary>GetLegendBoxContentRect under the name its callers use.</summary>
        internal RectangleF FZC(LegendBoxBase legendBoxBase, bool flag)
        {
            return GetLegendBoxContentRect(legendBoxBase, flag);
        }

        internal void GetInsideLabelOffsets(Axis3DBase axis3DBase, out float value, out float value2, AxisAlignment3D axisAlignment3D)
        { value = default; value2 = default; }

        internal void GetOutsideLabelOffsets(Axis3DBase axis3DBase, out float value, out float value2, AxisAlignment3D axisAlignment3D)
        { value = default; value2 = default; }

        internal void GTC(bool flag)
        {}

        /// <summary>CreateClipAreaDrawData under the name its callers use.</summary>
        internal object XUC(SeriesBaseXY seriesBaseXY, double value, double value2, float value3, float value4)
        {
            return CreateClipAreaDrawData(seriesBaseXY, value, value2, value3, value4);
        }

        /// <summary>The layout is made again with the next frame.</summary>
        internal void InternalRecalculateLayout(bool flag)
        {
            Invalidate();
        }

        internal List<Arction.RenderingDefinitions.Light3D> JRC(View3DBase view3DBase)
        { return new List<Arction.RenderingDefinitions.Light3D>(); }

        /// <summary>FitTextToWidth under the name its callers use.</summary>
        internal void CZC(ref string text, Font font, CC cC, ref RectangleF rectangleF, int value)
        {
            FitTextToWidth(ref text, font, cC, ref rectangleF, value);
        }

        /// <summary>FilterPointsByX (the points within left..right) under the name the X axis drawing uses.</summary>
        internal PointFloat[] RWC(PointFloat[] pointFloats, float value, float value2)
        {
            return FilterPointsByX(pointFloats, value, value2);
        }

        /// <summary>CreateAxisDrawData3D under the name its callers use.</summary>
        internal void ZRC(Axis3DBase axis3DBase, out List<BatchTextDrawItem> list, out BatchTextDrawItem batchTextDrawItem, out List<BatchTextDrawItem> list2, out BatchTextDrawItem batchTextDrawItem2, out List<BatchTextDrawItem> list3)
        {
            CreateAxisDrawData3D(axis3DBase, out list, out batchTextDrawItem, out list2, out batchTextDrawItem2, out list3);
        }

        /// <summary>SetPaletteEffectValues under the name its callers use.</summary>
        internal void MSC(ValueRangePalette valueRangePalette)
        {
            SetPaletteEffectValues(valueRangePalette);
        }

        /// <summary>CalculateAndSaveSeriesDrawPointsUnderOrOverXGrid under the name its callers use.</summary>
        internal float ShiftPixelRounding(PointLineSeriesBase pointLineSeriesBase, float value)
        {
            return CalculateAndSaveSeriesDrawPointsUnderOrOverXGrid(pointLineSeriesBase, value);
        }

        /// <summary>CreatePaletteStepFill under the name its callers use.</summary>
        internal Fill DSC(SurfaceFillStyle surfaceFillStyle, ValueRangePalette valueRangePalette, List<PaletteStep> list, Color color, int value, bool flag, bool flag2)
        {
            return CreatePaletteStepFill(surfaceFillStyle, valueRangePalette, list, color, value, flag, flag2);
        }

        internal void PLC()
        {}

        /// <summary>ClipToLegendBoxContent under the name its callers use.</summary>
        internal bool TrimRenderingRectToValidRect(LegendBoxBase legendBoxBase, ref RectangleF rectangleF, bool flag)
        {
            return ClipToLegendBoxContent(legendBoxBase, ref rectangleF, flag);
        }

        /// <summary>RenderIntensity (the axis' intensity series) under the name the series pass and the map pass use.</summary>
        internal void GXC(AxisX axisX, double value, double value2, int value3, double value4, int value5, bool flag)
        {
            RenderIntensity(axisX, value, value2, value3, value4, value5, flag);
        }

        /// <summary>ClientCoordinatesToViewXYB under the name its callers use.</summary>
        internal PointFloat[] UBD(PointFloat[] pointFloats, bool flag)
        {
            return ClientCoordinatesToViewXYB(pointFloats, flag);
        }

        /// <summary>Asks for a new frame of the whole chart.</summary>
        internal void FullRepaint()
        {
            Invalidate();
        }

        internal void GetContext(IntPtr handle)
        {}

        internal void GetContext(IntPtr handle, int value)
        {}

        internal void FOC(int value, AnnotationBase annotationBase, object item)
        {}

        internal void ORC(bool flag)
        {}

        /// <summary>
        /// Drops the draw data the XY view's axes and series cached for the frame layout (with flag, all the series'
        /// draw data), so the next frame makes them again: after a scale-break pass drew with its own margins, when the
        /// Y axis count of a stacked layout changes, and before the device is restored.
        /// </summary>
        internal void JPC(bool flag)
        {
            if (m_viewXY == null)
                return;
            m_viewXY.RFC();
            m_viewXY.SFC(flag);
        }

        internal void LVC()
        {}

        /// <summary>PaintViewAxisX_v42 under the name its callers use.</summary>
        internal void SUC(int iAxis, int iMode, bool bPaintOverlays, bool bSkipScalePaint, int xAxisIndex, AxisX axis, List<FE> yLayouts)
        {
            PaintViewAxisX_v42(iAxis, iMode, bPaintOverlays, bSkipScalePaint, xAxisIndex, axis, yLayouts);
        }

        /// <summary>DrawHighLowSeriesFill (the fill between the series' limits) under the name the high-low drawing
        /// uses, behind (false) and in front of (true) its lines.</summary>
        internal void DrawNonSteppedLines(HighLowSeriesBase highLowSeriesBase, bool flag)
        {
            DrawHighLowSeriesFill(highLowSeriesBase, flag);
        }

        /// <summary>DrawFillRectangles under the name its callers use.</summary>
        internal void PYC(List<RectangleF> list, List<Fill> list2, double value, float value2, Color color, bool flag)
        {
            DrawFillRectangles(list, list2, value, value2, color, flag);
        }

        /// <summary>
        /// Binds the chart's text measuring to the GDI+ or vector drawing while an export pass draws through it (it
        /// measures as it draws), or back to the rendering engine (null).
        /// </summary>
        internal void LLC(global::A.FL fL)
        {
            if (fL == null)
            {
                ResetTextBoundCalculationMethod();
                return;
            }
            MeasureStringHandler engineMeasure = m_rd != null ? new MeasureStringHandler(m_rd.MeasureString) : null;
            m_measureStringMethod = (text, font) =>
            {
                if (fL.C == null && fL.F == null)
                    return engineMeasure != null ? engineMeasure(text, font) : RectangleRD.Empty;
                SizeF size = fL.JC(text, Arction.RenderingEngineGDI.Core.GdiDevice.FontOf(font));
                return new RectangleRD(0, 0, size.Width, size.Height);
            };
        }

        /// <summary>RenderAnnotation under the name its callers use.</summary>
        internal void EBD(double value, double value2, int value3, int value4, Rectangle rectangle, AnnotationXY annotationXY, FE fE)
        {
            RenderAnnotation(value, value2, value3, value4, rectangle, annotationXY, fE);
        }

        internal void PvtRebuildMapLayers()
        {}

        /// <summary>RenderIntensity under the name its callers use.</summary>
        internal void PvtDrawCurrentAxisXIntensity(AxisX axisX, double value, double value2, int value3, double value4, int value5, bool flag)
        {
            RenderIntensity(axisX, value, value2, value3, value4, value5, flag);
        }

        internal PointFloat TBD(TitleBase titleBase, ref Alignment alignment, ref Alignment alignment2)
        { return default(PointFloat); }

        internal List<CL> XCD(bool flag, float value, float value2, float value3, float value4, float value5, float value6, SurfaceWireframeType3D surfaceWireframeType3D, Color color, List<PaletteStep> list, int value7, bool flag2, bool flag3)
        { return new List<CL>(); }

        internal List<TwoPointIntegerArray> GetGridLineRenderPolygons(float value, float value2, float value3, float value4, LineStyle lineStyle, object item, List<PaletteStep> list, int value5, float value6, float value7, bool flag, bool flag2)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
            return new List<TwoPointIntegerArray>();
        }

        internal List<TwoPointIntegerArray> GetGridLineRenderPolygons(float value, float value2, float value3, float value4, float value5, float value6, LineStyle lineStyle, WaterfallWireframeType waterfallWireframeType, List<PaletteStep> list, int value7, float value8, float value9, bool flag, bool flag2)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
            return new List<TwoPointIntegerArray>();
        }

        /// <summary>DrawAnnotationText under the name its callers use.</summary>
        internal void OYC(AnnotationBase annotationBase, PointFloat pointFloat, PointFloat pointFloat2)
        {
            DrawAnnotationText(annotationBase, pointFloat, pointFloat2);
        }

        /// <summary>The pie legend item's rectangle is clipped to the legend box' content; false when nothing shows.</summary>
        internal bool Pie_CanDrawLegendItem(LegendBoxPie3D legendBoxPie3D, ref RectangleF rectangleF, bool flag)
        {
            return ClipToLegendBoxContent(legendBoxPie3D, ref rectangleF, flag);
        }

        /// <summary>DrawAxesYMulti under the name its callers use.</summary>
        internal void OWC(bool flag, bool flag2)
        {
            DrawAxesYMulti(flag, flag2);
        }

        /// <summary>The axis' graph strip (GetAxisYGridRectangle: the graph area, with the margin border when drawn
        /// over it), where its series draw and clip.</summary>
        internal Rectangle VUC(AxisX axisX)
        {
            return GetAxisYGridRectangle(axisX);
        }

        /// <summary>RenderAnnotation under the name its callers use.</summary>
        internal void NYC(double value, double value2, int value3, int value4, Rectangle rectangle, AnnotationXY annotationXY, FE fE)
        {
            RenderAnnotation(value, value2, value3, value4, rectangle, annotationXY, fE);
        }

        /// <summary>DrawXAxisGrid under the name its callers use.</summary>
        internal void UWC(AxisX axisX, int value, int value2, double value3, double value4, int value5, FE fE)
        {
            DrawXAxisGrid(axisX, value, value2, value3, value4, value5, fE);
        }

        /// <summary>SolveHighLowCursorValues (the high-low and area series' draw data of the axis) under the name the
        /// series pass uses, after the line series' data (LXC).</summary>
        internal void OXC(AxisX axisX, double value, double value2, int value3, double value4, int value5)
        {
            SolveHighLowCursorValues(axisX, value, value2, value3, value4, value5);
        }

        /// <summary>UpdateHighLowSeriesData under the name its callers use.</summary>
        internal void OXC(IList<HighLowSeriesBase> list, int value, double value2, int value3, double value4, double value5)
        {
            UpdateHighLowSeriesData(list, value, value2, value3, value4, value5);
        }

        /// <summary>PositionTitleBD under the name its callers use.</summary>
        internal PointFloat DXC(BorderedFilledTitle borderedFilledTitle, ref Alignment alignment, ref Alignment alignment2)
        {
            return PositionTitleBD(borderedFilledTitle, ref alignment, ref alignment2);
        }

        /// <summary>JZC (the grid lines' points) under the name the Y axis drawing uses.</summary>
        internal PointFloat[] CreateGridLinePoints(PointFloat[] pointFloats, bool flag, GridOptions gridOptions)
        {
            return JZC(pointFloats, flag, gridOptions);
        }

        /// <summary>JWC (the colour of a highlighted title) under the name the Y axis drawing uses.</summary>
        internal ColorRD GetTitleHighlightColor(AxisTitle axisTitle)
        {
            return JWC(axisTitle);
        }

        internal float FYC(HighLowSeriesBase highLowSeriesBase, float value)
        { return default(float); }

        /// <summary>RenderBars under the name its callers use.</summary>
        internal void BBD(List<RectangleF> list, List<Fill> list2, int value, float value2, Color color, bool flag)
        {
            RenderBars(list, list2, value, value2, color, flag);
        }

        internal List<CL> VCD(float value, float value2, float value3, float value4, float value5, float value6, SurfaceWireframeType3D surfaceWireframeType3D, List<PaletteStep> list, int value7, LineStyle lineStyle, bool flag)
        { return new List<CL>(); }

        internal void YJC(IntPtr handle)
        {}

        internal void ULC()
        {}

        /// <summary>
        /// Frees what the rendering device holds before it is made again (or after it failed): the views' draw data,
        /// and with flag the engine itself (the one GDI rendering stands in for, not the GDI engine), so a new one is
        /// chosen.
        /// </summary>
        internal void BPC(bool flag)
        {
            if (m_rd != null)
                ONC(global::A.RB.C);
            if (!flag)
                return;
            IRenderingEngine engine = m_OrgEngine ?? m_rd;
            m_OrgEngine = null;
            m_rd = null;
            if (engine != null && engine != m_reGDI)
            {
                engine.EngineMessage -= YKC;
                ((IDisposable)engine).Dispose();
            }
        }

        /// <summary>A filled rectangle (the legend box shadow), clipped to the view's valid region when flag is set.</summary>
        internal void RenderRectangle(Rectangle rectangle, Fill fill, bool flag)
        {
            DrawFill(rectangle, fill, flag, m_viewXY != null ? (RectangleF)m_viewXY.m_validRegion : RectangleF.Empty);
        }

        /// <summary>Whether the rectangle overlaps the text rectangle of any of the titles.</summary>
        internal bool OverlapCheck2(List<TitleItem> titles, Rectangle rectangle)
        {
            foreach (TitleItem title in titles)
            {
                RectangleF rect = title.m_textRenderingPolygon;
                if (rect.IntersectsWith(rectangle))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one line series' line and point draw data for a part of its X axis (DrawPointLineSeries of
        /// LightningChartUltimate.33.cs) and hands them to the slots the line drawing reads: KIB and OIB at the
        /// series' slot for the main part, LIB and PIB for the sweeping second part.
        /// </summary>
        internal void SXC(PointLineSeriesBase pointLineSeriesBase, int value, double value2, double value3, double value4, int value5, bool flag)
        {
            PointLineSeriesBase series = pointLineSeriesBase;
            int slot = series.KHC();
            int used = series.GetCurrentUsedShiftOfDrawDataBuffersF();
            if (value == 0 && slot < 0)
                return;
            // Slots emptied since the last build (QEC disposed their draw data) empty the buffers holding the same
            // draw data, so they are made again.
            if (value == 0)
            {
                if (slot >= series.KIB.Count || series.KIB[slot].L.Count == 0)
                    series.m_geometryBuffers[used].xyDrawDatas.Clear();
                if (slot >= series.OIB.Count || series.OIB[slot].L.Count == 0)
                    series.geometry_markers_data_points_x_drawData[used].xyDrawDatas.Clear();
            }
            else
            {
                if (series.LIB.Count == 0)
                    series.geometry_data_lines_y_drawData.Clear();
                if (series.PIB.Count == 0)
                    series.geometry_data_points_y_drawData.Clear();
            }
            DrawPointLineSeries(series, value, value2, value3, value4, value5, flag);
            if (value == 0)
            {
                if (slot < series.KIB.Count)
                    ReplaceAll(series.KIB[slot].L, series.m_geometryBuffers[used].xyDrawDatas);
                if (slot < series.OIB.Count)
                    ReplaceAll(series.OIB[slot].L, series.geometry_markers_data_points_x_drawData[used].xyDrawDatas);
            }
            else
            {
                series.LIB.Clear();
                series.LIB.AddRange(series.geometry_data_lines_y_drawData);
                series.PIB.Clear();
                series.PIB.AddRange(series.geometry_data_points_y_drawData);
            }
        }

        private static void ReplaceAll(List<DrawData> target, List<DrawData> source)
        {
            target.Clear();
            target.AddRange(source);
        }

        /// <summary>RgraphicsSeriesUpdateDrawData under the name its callers use.</summary>
        internal void VXC(HighLowSeriesBase highLowSeriesBase, int value, double value2, double value3, double value4, int value5)
        {
            RgraphicsSeriesUpdateDrawData(highLowSeriesBase, value, value2, value3, value4, value5);
        }

        /// <summary>DrawStockSeries (one stock series' draw data) under the name its callers use.</summary>
        internal void TXC(StockSeries stockSeries, int value, AxisX axisX, double value2, double value3, double value4, int value5)
        {
            DrawStockSeries(stockSeries, value, axisX, value2, value3, value4, value5);
        }

        internal void ZUC(AxisY axisY, AxisLayout axisLayout, bool flag)
        {}

        internal void DrawWalls(bool flag)
        {}

        /// <summary>USC under the name its callers use.</summary>
        internal void DrawMeshModels(MeshModelRenderingOrder meshModelRenderingOrder)
        {
            USC(meshModelRenderingOrder);
        }

        internal void KSC(WallBase wallBase)
        {}

        internal void LSC(WallBase wallBase)
        {}

        internal void Set3DSorting(bool flag)
        {}

        internal void DrawMarker(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, object item, BorderType borderType, float value, Color color, Color color2, bool flag2)
        {}

        internal bool ATC(SurfaceSeries3DBase surfaceSeries3DBase)
        { return default(bool); }

        internal bool BTC(SurfaceSeries3DBase surfaceSeries3DBase)
        { return default(bool); }

        internal void NSC(SurfaceSeries3DBase surfaceSeries3DBase)
        {}

        internal void NRC(View3D view3D)
        {}

        /// <summary>Pie_DrawLegendItem under the name its callers use.</summary>
        internal void DrawLegendBoxSeriesItem(PieSlice slice, int drawX, int drawY, int drawSizeX, int drawSizeY, int drawTextX, int drawTextY, int textMaxLength, Font font, int textMaxSizeX, int textSizeY, Color color, ref List<BatchTextDrawItem> batch)
        {
            Pie_DrawLegendItem(slice, drawX, drawY, drawSizeX, drawSizeY, drawTextX, drawTextY, textMaxLength, font, textMaxSizeX, textSizeY, color, ref batch);
        }

        /// <summary>GetLegendBoxContentRect under the name its callers use.</summary>
        internal RectangleF GetLegendBoxScreenRectangle(LegendBoxBase legendBoxBase, bool flag)
        {
            return GetLegendBoxContentRect(legendBoxBase, flag);
        }

        /// <summary>DrawPolarSectors under the name its callers use.</summary>
        internal void Draw_Polar_DrawSectors(bool behind)
        {
            DrawPolarSectors(behind);
        }

        internal BatchTextDrawItem Drawing_CalculatePolarText(ViewPolar viewPolar, AxisPolar axisPolar, RoundAxisTitle roundAxisTitle, PointFloat pointFloat, object item, double value, int value2, ref List<BatchTextDrawItem> list)
        { return default(BatchTextDrawItem); }

        /// <summary>PointToPixelHorizontal under the name its callers use.</summary>
        internal PointFloat GetDrawingPoint(BatchTextDrawItem item, CC measureText)
        {
            return PointToPixelHorizontal(item, measureText);
        }

        /// <summary>DrawFill under the name its callers use.</summary>
        internal void Views_DrawBevelRectVSIMGL(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, double value, BorderType borderType, float value2, Color color, Color color2, bool flag2)
        {
            DrawFill(rectangleF, pointFloat, fill, flag, rectangleF2, value, borderType, value2, color, color2, flag2);
        }

        /// <summary>
        /// SwitchRenderingHardwareIfNeeded under the name the frame pipeline and the device set-up use: the GDI engine
        /// takes over when RenderOptions.ViewXY.GDIRendering asks for it, and hands back when it no longer does.
        /// </summary>
        internal void UOC()
        {
            SwitchRenderingHardwareIfNeeded();
        }

        /// <summary>IsMouseOver under the name its callers use.</summary>
        internal bool GPC(int value, int value2)
        {
            return IsMouseOver(value, value2);
        }

        /// <summary>CreateEngineInitSettings under the name its callers use.</summary>
        internal EngineInitSettings WQC()
        {
            return CreateEngineInitSettings();
        }

        /// <summary>
        /// Gives the engine that draws (the GDI engine for export and GDI rendering, else the device's) the fonts
        /// quality of the render options, before and after each frame (a frame may swap the engine).
        /// </summary>
        internal void KLC()
        {
            if (m_rd != null && m_renderOptions != null && m_rd.FontsQuality() != m_renderOptions.m_fontsQuality)
                m_rd.SetFontsQuality(m_renderOptions.m_fontsQuality);
        }

        internal void WFC()
        {}

        internal void YYC<T>(float value, float value2, object marker, int value3, ref List<BatchTextDrawItem> list, bool flag, bool flag2, object item2)
        {}

        /// <summary>
        /// Sets the engine up for an XY drawing, after InitializeXYDraw (the XY frame PUC and the Smith frame DUC): the
        /// whole chart is the viewport (a 3D or pie frame before may have left its own), with no depth test and no
        /// stencil.
        /// </summary>
        internal void EOC()
        {
            m_rd.SetViewPort(new RectangleF(0, 0, au, at));
            m_rd.SetRenderState(RenderState.ZEnable, false);
            m_rd.DisableStencil();
        }

        /// <summary>DrawSmithGrid (the grid behind, then in front of the series) under the name its callers use.</summary>
        internal void GUC(bool behindSeries)
        {
            DrawSmithGrid(behindSeries);
        }

        /// <summary>PrepareView under the name its callers use.</summary>
        internal void RUC(int value, int value2, int value3, int value4, int value5, int value6, YAxesLayout yAxesLayout)
        {
            PrepareView(value, value2, value3, value4, value5, value6, yAxesLayout);
        }

        /// <summary>DrawLegendBoxes under the name its callers use.</summary>
        internal void AZC()
        {
            DrawLegendBoxes();
        }

        /// <summary>DrawGraphAreaFill under the name the XY frame uses.</summary>
        internal void CWC()
        {
            DrawGraphAreaFill();
        }

        internal bool BVC()
        {
            // The layout above (RUC) is made at the frame's own size, the export and print sizes included, so the ticks fit.
            return false;
        }

        internal void KVC()
        {}

        internal void DVC(bool flag)
        {}

        /// <summary>DrawStaticXMinorGrid under the name its callers use.</summary>
        internal void VWC(AxisX axisX)
        {
            DrawStaticXMinorGrid(axisX);
        }

        /// <summary>DrawStaticXMajorGrid under the name its callers use.</summary>
        internal void WWC(AxisX axisX)
        {
            DrawStaticXMajorGrid(axisX);
        }

        /// <summary>XAxisOnPreDraw under the name its callers use.</summary>
        internal void AWC(AxisX axisX)
        {
            XAxisOnPreDraw(axisX);
        }

        /// <summary>PaintViewAxisY_v42 under the name its callers use.</summary>
        internal void UUC(int value)
        {
            PaintViewAxisY_v42(value);
        }

        /// <summary>PrepareForRendering under the name the XY frame uses.</summary>
        internal void XQC()
        {
            PrepareForRendering();
        }

        /// <summary>RenderLines under the name its callers use.</summary>
        internal void LXC(AxisX axisX, double value, double value2, int value3, double value4, int value5, bool flag)
        {
            RenderLines(axisX, value, value2, value3, value4, value5, flag);
        }

        /// <summary>UpdateLineSeriesData under the name its callers use.</summary>
        internal void LXC(List<PointLineSeriesBase> list, int value, double value2, int value3, double value4, double value5, bool flag)
        {
            UpdateLineSeriesData(list, value, value2, value3, value4, value5, flag);
        }

        internal void HVC(AxisX axisX, LB lB, double value, double value2, int value3, RectangleF rectangleF, bool flag)
        {}

        internal void JVC(AxisX axisX, double value, double value2, int value3, RectangleF rectangleF, bool flag, bool flag2)
        {}

        /// <summary>CalculateAndSaveStockSeriesDrawData (the axis' stock series behind, or in front of, the line
        /// series) under the name the series pass uses.</summary>
        internal void IYC(AxisX axisX, double value, double value2, int value3, double value4, int value5, bool flag)
        {
            CalculateAndSaveStockSeriesDrawData(axisX, value, value2, value3, value4, value5, flag);
        }

        /// <summary>DrawMapLayer under the name its callers use.</summary>
        internal void ZVC(Map map, MapLayer mapLayer, bool flag, bool flag2, bool flag3, Arction.WinForms.Charting.Maps.Region region)
        {
            DrawMapLayer(map, mapLayer, flag, flag2, flag3, region);
        }

        /// <summary>FilterPointsByY (the points within top..bottom) under the name the Y axis drawing uses.</summary>
        internal PointFloat[] ClipPointsToRange(PointFloat[] pointFloats, float value, float value2)
        {
            return FilterPointsByY(pointFloats, value, value2);
        }

        /// <summary>CreateYAxisTitleItem under the name the Y axis drawing uses.</summary>
        internal BatchTextDrawItem CreateAxisTitleItem(AxisY axisY, AxisYTitle axisYTitle, int value, float value2, float value3, ref List<BatchTextDrawItem> list, ref List<BatchTextDrawItem> list2)
        {
            return CreateYAxisTitleItem(axisY, axisYTitle, value, value2, value3, ref list, ref list2);
        }

        /// <summary>PointToPixelHorizontal under the name its callers use.</summary>
        internal PointFloat GetTitleCenter(BatchTextDrawItem item, CC measureText)
        {
            return PointToPixelHorizontal(item, measureText);
        }

        /// <summary>DrawFill under the name its callers use.</summary>
        internal void DrawButtonBackground(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, double value, BorderType borderType, float value2, Color color, Color color2, bool flag2)
        {
            DrawFill(rectangleF, pointFloat, fill, flag, rectangleF2, value, borderType, value2, color, color2, flag2);
        }

        /// <summary>DrawScaleBreakGap under the name the X axis drawing uses: the gap beside the stretch it ends, or
        /// (no stretch) from the graph edge to the break's end.</summary>
        internal void ZWC(AxisX axisX, FE fE, ScaleBreak scaleBreak)
        {
            VirtualChartBase stretch = fE == null ? null : new VirtualChartBase { m_innerViewSize = fE.J };
            DrawScaleBreakGap(axisX, stretch, scaleBreak);
        }

        /// <summary>The number of labelled ticks (of the first count values), with the longest and the thickest label
        /// text (formatted by the axis, measured by the measurer given).</summary>
        internal int AXC(AxisX axisX, double value, double value2, string text, string text2, double[] doubles, int value3, Font font, object item, out int value4, out int value5)
        {
            value4 = 0;
            value5 = 0;
            CC measure = item as CC;
            int count = doubles == null ? 0 : Math.Min(value3, doubles.Length);
            for (int i = 0; i < count; i++)
            {
                Rectangle size = measure != null ? measure(axisX.FormatAxisValue(doubles[i], text, text2), font) : Rectangle.Empty;
                value4 = Math.Max(value4, size.Width);
                value5 = Math.Max(value5, size.Height);
            }
            return count;
        }

        /// <summary>CreateXAxisTitleItem under the name the X axis drawing uses.</summary>
        internal BatchTextDrawItem BXC(AxisX axisX, AxisXTitle axisXTitle, float value, ref List<BatchTextDrawItem> list, bool flag)
        {
            return CreateXAxisTitleItem(axisX, axisXTitle, value, ref list, flag);
        }

        internal object CreateIndicatorsDrawData(HighLowSeriesBase highLowSeriesBase, double value, double value2, float value3, float value4)
        { return default(object); }

        /// <summary>DrawSeriesHighLow under the name its callers use.</summary>
        internal void UXC(IList<HighLowSeriesBase> iList, int value, AxisX axisX, double value2, double value3, bool flag, int value4)
        {
            DrawSeriesHighLow(iList, value, axisX, value2, value3, flag, value4);
        }

        /// <summary>DrawFill (a filled, bordered rectangle rotated by value degrees) under the name the stock series use.</summary>
        internal void DrawFilledRectangleF(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, int value, BorderType borderType, float value2, Color color, Color color2, bool flag2)
        {
            DrawFill(rectangleF, pointFloat, fill, flag, rectangleF2, value, borderType, value2, color, color2, flag2);
        }

        /// <summary>DrawBandTitle under the name its callers use.</summary>
        internal void QYC(Band band, int value, Rectangle rectangle)
        {
            DrawBandTitle(band, value, rectangle);
        }

        internal int RQC(List<BarSeries> list, int value, ref List<OD> list2, double value2, double value3)
        { return default(int); }

        internal int NQC(AxisX axisX, int value, List<OD> list, FE fE)
        { return default(int); }

        internal void MQC(AxisX axisX, float value, float value2, AxisY axisY, int value3, int value4, float value5, List<OD> list)
        {}

        internal int QQC(List<BarSeries> list, int value, ref List<OD> list2)
        { return default(int); }

        internal int PQC(AxisY axisY, int value, List<OD> list, int value2)
        { return default(int); }

        internal void OQC(AxisX axisX, AxisY axisY, int value, float value2, List<OD> list, int value3, FE fE)
        {}

        /// <summary>RenderPointLineSeriesTracking under the name its callers use.</summary>
        internal void LZC(AxisX axisX, double value, double value2, LineSeriesCursor lineSeriesCursor, List<PointInt> list, ref bool flag, ref double value3, double value4, ref double value5, PointLineSeriesBase pointLineSeriesBase, ref float value6, ref LineSeriesCoordinateSolveResult lineSeriesCoordinateSolveResult, bool flag2)
        {
            RenderPointLineSeriesTracking(axisX, value, value2, lineSeriesCursor, list, ref flag, ref value3, value4, ref value5, pointLineSeriesBase, ref value6, ref lineSeriesCoordinateSolveResult, flag2);
        }

        /// <summary>SolveHighLowCursorCoords under the name its callers use.</summary>
        internal void MZC(HighLowSeriesBase highLowSeriesBase, ref float value, LineSeriesCoordinateSolveResult lineSeriesCoordinateSolveResult, bool flag, ref float value2, ref float value3, double value4, double value5)
        {
            SolveHighLowCursorCoords(highLowSeriesBase, ref value, lineSeriesCoordinateSolveResult, flag, ref value2, ref value3, value4, value5);
        }

        internal void GAD(AxisX axisX)
        {}

        internal void NAD(AxisX axisX, double value, double value2, bool flag, int value3)
        {}

        /// <summary>RenderBands under the name its callers use.</summary>
        internal void DBD(AxisX axisX, LB lB, double value, double value2, int value3, Rectangle rectangle, int value4)
        {
            RenderBands(axisX, lB, value, value2, value3, rectangle, value4);
        }

        /// <summary>RenderConstantLines under the name its callers use.</summary>
        internal void CBD(AxisX axisX, LB lB, Rectangle rectangle)
        {
            RenderConstantLines(axisX, lB, rectangle);
        }

        internal PointFloat[] YQC(IE iE, AxisY axisY, int value, out float value2, out float value3, out int[] ints)
        { value2 = default; value3 = default; ints = default;  return default(PointFloat[]); }

        /// <summary>GetAxisXDrawInfo under the name its callers use.</summary>
        internal void ZQC(SeriesBaseXY seriesBaseXY, double value, double value2, int value3, ref int value4, ref float value5, ref float value6, out AxisX axisX, ref double value7, ref double value8, out double value9)
        {
            GetAxisXDrawInfo(seriesBaseXY, value, value2, value3, ref value4, ref value5, ref value6, out axisX, ref value7, ref value8, out value9);
        }

        internal PointFloat[] QWC(PointFloat[] pointFloats, float value, float value2)
        { return default(PointFloat[]); }

        internal List<CL> WCD(bool flag, float value, float value2, float value3, float value4, float value5, float value6)
        { return new List<CL>(); }

        /// <summary>EditLegendFillsForSurfaceFillStyle under the name its callers use.</summary>
        internal void YCD(SurfaceFillStyle surfaceFillStyle, RectangleF rectangleF, Fill fill, RectangleF rectangleF2)
        {
            EditLegendFillsForSurfaceFillStyle(surfaceFillStyle, rectangleF, fill, rectangleF2);
        }

        internal int EKC(int value)
        { return default(int); }

        internal void VKC()
        {}

        internal void ResetRenderScalingRatio()
        {}

        internal void do_notifyLicenseFileDirtyStatusChange()
        {}

        internal void ChangeHeadlessMode(bool flag)
        {}

        /// <summary>The rendering device is made again (VPC) before the next frame, which is asked for.</summary>
        internal void InternalInvalidateRenderingDevice()
        {
            YE = true;
            Invalidate();
        }

        internal void RefreshChart()
        {
            Invalidate();
        }

        internal void ConvertNewRenderOptionsToOld(RenderOptionsState renderOptionsState)
        {}

        internal void LayoutLegendBoxValueScale(int value, int value2, int value3, int value4, object item, object item2, bool flag, bool flag2, float value5, Color color, object item3, SeriesTitle seriesTitle, ValueRangePalette valueRangePalette, string text, string text2, int value6, object item4, object item5, object item6, object item7, List<TitleItem> list, List<BatchTextDrawItem> list2, LegendBoxXY legendBoxXY)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
        }

        internal void RenderLegend(LegendBoxXY legendBoxXY, SeriesBaseXY seriesBaseXY, object item, Color color, object item2, int value, int value2, object item3, int value3, int value4, object item4, object item5, int value5, int value6, bool flag, List<BatchTextDrawItem> list)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
        }

        internal RectangleF SetCheckValidRect(LegendBoxXY legendBoxXY, bool flag)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
            return RectangleF.Empty;
        }

        internal void LayoutLegendBoxPointColor(int value, int value2, object item, object item2, object item3, bool flag, int value3, int value4, bool flag2, bool flag3, float value5, Color color, object item4, SeriesTitle seriesTitle, ValueRangePalette valueRangePalette, string text, int value6, object item5, object item6, object item7, object item8, List<TitleItem> list, List<BatchTextDrawItem> list2, LegendBoxXY legendBoxXY)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
        }

        /// <summary>CreatePaletteStepFill under the name its callers use.</summary>
        internal Fill GetPaletteFill(SurfaceFillStyle surfaceFillStyle, ValueRangePalette valueRangePalette, List<PaletteStep> list, Color color, int value, bool flag, bool flag2)
        {
            return CreatePaletteStepFill(surfaceFillStyle, valueRangePalette, list, color, value, flag, flag2);
        }

        /// <summary>NCD under the name its callers use.</summary>
        internal void TryFillRendererBar(SurfaceFillStyle surfaceFillStyle, Rectangle rectangle, Fill fill, Rectangle rectangle2)
        {
            NCD(surfaceFillStyle, rectangle, fill, rectangle2);
        }

        /// <summary>KNC under the name its callers use.</summary>
        internal Color StepFillColor(object item, List<PaletteStep> list, int value)
        {
            return KNC(item, list, value);
        }

        /// <summary>HasVisibleEventMarkers under the name its callers use.</summary>
        internal bool KXC(PointLineSeriesBase pointLineSeriesBase)
        {
            return HasVisibleEventMarkers(pointLineSeriesBase);
        }

        /// <summary>DrawPointerErrorBarsManuallyFromArray (the series' error bars) under the name the line drawing uses.</summary>
        internal void HYC(PointLineSeriesBase pointLineSeriesBase, int value, float value2, bool flag)
        {
            DrawPointerErrorBarsManuallyFromArray(pointLineSeriesBase, value, value2, flag);
        }

        /// <summary>DrawSeriesEventMarkers (the series' event markers) under the name the line drawing uses.</summary>
        internal void XYC(double value, double value2, PointLineSeriesBase pointLineSeriesBase, int value3, int value4)
        {
            DrawSeriesEventMarkers(value, value2, pointLineSeriesBase, value3, value4);
        }

        internal bool IsInDesignMode()
        {
            return DesignMode || IsDesignTime();
        }

        internal void PrepareView3D()
        {}

        internal void SetEffectLights(View3D view3D)
        {}

        internal void DrawView3DBackground()
        {}

        internal void DrawAxes3D(out List<BatchTextDrawItem> list)
        { list = default; }

        internal Vector3[] GetSeriesBoundingBoxCorners()
        { return default(Vector3[]); }

        /// <summary>RenderSeries3D under the name its callers use.</summary>
        internal void DrawSeries3D(out List<BatchTextDrawItem> list, int value, int value2, int value3)
        {
            RenderSeries3D(out list, value, value2, value3);
        }

        /// <summary>DrawRectangles (the 3D view's rectangles) under the name its callers use.</summary>
        internal void DrawRectangles3D()
        {
            DrawRectangles();
        }

        /// <summary>DrawPolygons (the 3D view's polygons) under the name its callers use.</summary>
        internal void DrawPolygons3D()
        {
            DrawPolygons();
        }

        internal void DrawAnnotations3D()
        {}

        internal void DrawVolumeModels()
        {}

        internal void DrawView3DOverlays(RectangleF rectangleF)
        {}

        internal void DrawLegendBoxes3D(object item)
        {}

        internal void GetTickCalculations(Axis3DBase axis3DBase, Vector3 vector3, Vector3 vector32, Plane3D plane3D, float value, float value2, float value3, float value4, float value5, float value6, out Vector3 vector33, out Vector3 vector34, out Vector3 vector35, out Vector3 vector36, out Vector3 vector37, out Vector3 vector38, out Vector3 vector39, out Vector3 vector310, out Vector3 vector311, out Vector3 vector312, out Vector3 vector313, out Vector3 vector314, out Vector3 vector315, out Vector3 vector316, out Vector3 vector317, out Vector3 vector318, out Vector3 vector319, out Vector3 vector320)
        { vector33 = default; vector34 = default; vector35 = default; vector36 = default; vector37 = default; vector38 = default; vector39 = default; vector310 = default; vector311 = default; vector312 = default; vector313 = default; vector314 = default; vector315 = default; vector316 = default; vector317 = default; vector318 = default; vector319 = default; vector320 = default; }

        internal PointFloat GetLabelAnchorPoint(PointFloat pointFloat, PointFloat pointFloat2, Rectangle rectangle, float value)
        { return default(PointFloat); }

        /// <summary>CalculateMinorTickValues under the name its callers use.</summary>
        internal double[] CalcSubDiv(double[] majorValues, Axis3DBase axis)
        {
            return CalculateMinorTickValues(majorValues, axis);
        }

        /// <summary>The colour of a highlighted title: the blink colour, or the simple highlight's.</summary>
        internal Color ColorActiveElement(AxisTitle3D axisTitle3D)
        {
            return axisTitle3D.m_mouseHighlight == MouseOverHighlight.Blink ? ad : DefaultColors.SimpleHighlightGradient;
        }

        internal void XSC(SurfaceSeries3DBase surfaceSeries3DBase)
        {}

        internal bool CTC(SurfaceSeries3DBase surfaceSeries3DBase)
        { return default(bool); }

        internal bool DTC(SurfaceSeries3DBase surfaceSeries3DBase)
        { return default(bool); }

        /// <summary>Subscribes the chart's mouse move handling (m_delegateMouseMove) to the control, or takes it off.</summary>
        internal void EnableMouseMove(bool flag)
        {
            MouseMove -= m_delegateMouseMove;
            if (flag)
                MouseMove += m_delegateMouseMove;
        }

        internal void DrawMiscellaneousPie()
        {}

        internal void DrawPieItems(RectangleF rectangleF)
        {}

        internal List<Arction.RenderingDefinitions.Light3D> GetPointLightSources(ViewPie3D viewPie3D)
        { return new List<Arction.RenderingDefinitions.Light3D>(); }

        internal void DrawTextBox(PointFloat pointFloat, SeriesTitle3D seriesTitle3D)
        {}

        internal void DrawLegendBoxBeforeMeasureText(LegendBoxBase legendBoxBase, object item, object item2, object item3, object item4, object item5, bool flag)
        {}

        internal void DrawLegendBoxBeforeDrawDataBox(LegendBoxBase legendBoxBase, object item, object item2, object item3, int value, int value2, int value3, int value4, object item4, object item5, object item6, bool flag, bool flag2, out int value5, out int value6, out int value7, out int value8, out int value9, out int value10, out int value11, out int value12, ref PointInt pointInt)
        { value5 = default; value6 = default; value7 = default; value8 = default; value9 = default; value10 = default; value11 = default; value12 = default; }

        internal void DrawLegendBoxBeforeDrawDataBoxVertical(LegendBoxBase legendBoxBase, object item, object item2, object item3, int value, int value2, int value3, int value4, object item4, object item5, object item6, bool flag, bool flag2, out int value5, out int value6, out int value7, out int value8, out int value9, out int value10, out int value11, out int value12, ref PointInt pointInt)
        { value5 = default; value6 = default; value7 = default; value8 = default; value9 = default; value10 = default; value11 = default; value12 = default; }

        /// <summary>FitTextToWidth (the text shortened to the rectangle's width) under the name the pie legend uses.</summary>
        internal void ClipString_Rev3(ref string text, Font font, object item, ref RectangleF rectangleF, int value)
        {
            FitTextToWidth(ref text, font, item as CC, ref rectangleF, value);
        }

        internal void Update_ChartItem()
        {}

        internal void Draw_Polar_DrawBackground(ViewPolar viewPolar)
        {}

        internal void Draw_Polar_DrawTitle(ViewPolar viewPolar)
        {}

        internal void Draw_Polar_DrawBorder()
        {}

        internal void Draw_Polar_CreateMissingItems()
        {}

        internal void Draw_Polar_MouseItems_Draw(object item)
        {}

        internal void HandleMessage(MessageSeverity messageSeverity, MessageType messageType, LightningChartUltimate lightningChartUltimate, string text, string text2, bool flag, Exception exception)
        {}

        internal void DrawSeriesTitle(AxisPolar axisPolar, SeriesBasePolar seriesBasePolar)
        {}

        /// <summary>
        /// The first step of every frame: the effect animator, which the frame starts and stops for blinking
        /// highlights, is made again when the EffectAnimator property was set to none.
        /// </summary>
        internal void OLC()
        {
            if (m_effectControllerTimer == null)
                InitializeEffectController();
        }

        /// <summary>The frame size the size-dependent resources were made for.</summary>
        private Size m_sizeFrameResources;

        /// <summary>
        /// The size-dependent resources, after the frame rectangle: when the frame size changed since the last frame,
        /// the frame rectangle (WL) is made again at the new size and the 2D views drop what they kept for the old size.
        /// </summary>
        internal void IPC(int value, int value2)
        {
            Size size = new Size(value, value2);
            if (size == m_sizeFrameResources)
                return;
            m_sizeFrameResources = size;
            m_rd.MakeRectangle(new Rectangle(0, 0, value, value2), 0, Color.White, Color.White, ref WL);
            foreach (View2D view in new View2D[] { m_viewXY, m_viewPolar, m_viewSmith })
                if (view != null)
                    view.PFC();
        }

        /// <summary>Render3D (the 3D view's frame) under the name the frame pipeline uses.</summary>
        internal void ERC()
        {
            Render3D();
        }

        /// <summary>Draw_Polar (the polar view's frame) under the name the frame pipeline uses.</summary>
        internal void MTC()
        {
            Draw_Polar();
        }

        /// <summary>Draw3DPie (the pie view's frame) under the name the frame pipeline uses.</summary>
        internal void HTC()
        {
            Draw3DPie();
        }

        /// <summary>
        /// Draws a horizontal scroll bar as LPC draws a vertical one: below or above the graph between its side margins
        /// (its offset added), a button at each end with its symbol pointing out, the thumb at the value, the border
        /// and the background; its bounds are kept for the mouse (XP).
        /// </summary>
        internal void KPC(HorizontalScrollBar horizontalScrollBar)
        {
            HorizontalScrollBar bar = horizontalScrollBar;
            if (bar == null || !bar.m_bVisible)
                return;
            bar.YEC(this);
            int x = bar.m_offset.m_iX;
            int y = bar.m_offset.m_iY;
            int length = bar.m_size.Width;
            int thickness = bar.m_size.Height;
            if (m_chartType == ActiveView.ViewXY)
            {
                length = au - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                x += m_viewXY.m_iMarginLeft;
                y += bar.m_alignment == HorizontalScrollBarAlignment.AboveGraph ? m_viewXY.m_iMarginTop - thickness : at - m_viewXY.m_iMarginBottom;
            }
            int buttonLength = bar.m_buttonOptions.m_iWidth;
            int buttonThickness = bar.m_buttonOptions.m_iHeight;
            if (bar.m_buttonOptions.m_bAutoSize)
            {
                buttonLength = thickness;
                buttonThickness = thickness;
            }
            PointShapeStyle buttonShape = bar.m_buttonOptions.m_buttonShape;
            buttonShape.m_fWidth = buttonLength - (int)(2.0 * buttonShape.m_fBorderWidth);
            buttonShape.m_fHeight = buttonThickness - (int)(2.0 * buttonShape.m_fBorderWidth);
            ulong range = bar.m_ulMaximum - bar.m_ulMinimum;
            bool thumbVisible = range > 0 && bar.m_ulLargeChange <= range;
            int thumbX = 0, thumbLength = 0;
            if (thumbVisible)
            {
                int area = length - buttonLength * 2;
                thumbLength = Math.Max(WG, Math.Max(1, (int)(area * (double)bar.m_ulLargeChange / range + 0.5)));
                int position = (int)((bar.m_ulValue - bar.m_ulMinimum) * (double)area / range);
                thumbX = x + buttonLength + Math.Min(position, area - thumbLength);
                int thumbThickness = bar.m_scrollThumbOptions.m_bAutoSize ? thickness : bar.m_scrollThumbOptions.m_iHeight;
                int border = (int)bar.m_scrollThumbOptions.m_buttonShape.m_fBorderWidth;
                bar.m_scrollThumbOptions.m_buttonShape.m_fWidth = thumbLength - 2 * border;
                bar.m_scrollThumbOptions.m_buttonShape.m_fHeight = thumbThickness - 2 * border;
            }
            RectangleF previousClip = m_rd.GetClipRect();
            m_rd.SetClipRect(new Rectangle(0, 0, au, at));
            bar.XP = new Rectangle(x, y, length, thickness);
            if (bar.OP && bar.WP == null)
                bar.WP = m_rd.MakeBorderRectDrawData(new RectangleF(x, y, length, thickness), true, bar.m_lineStyle.m_fWidth, bar.m_lineStyle.m_enumPattern,
                    bar.m_lineStyle.m_iPatternScale, bar.m_lineStyle.m_enumAntiAliasing, bar.m_lineStyle.m_color.ToArgb(), (LineJointMitering)bar.m_lineStyle.KO);
            float middleY = y + thickness / 2f;
            PointFloat[] left = { new PointFloat(x + buttonLength / 2f, middleY) };
            PointFloat[] right = { new PointFloat(x + length - buttonLength / 2f, middleY) };
            if (bar.RP == null || bar.SP == null)
            {
                m_rd.MakeShapeListDrawData(ref bar.RP, left, buttonShape.XC(), false, false, null, PointColoringTarget.Point1);
                m_rd.MakeShapeListDrawData(ref bar.SP, right, buttonShape.XC(), false, false, null, PointColoringTarget.Point1);
            }
            if (bar.TP == null || bar.UP == null)
            {
                PointShapeStyle symbol = bar.m_buttonOptions.m_symbol;
                if (symbol.m_enumShape == Shape.Bitmap && (symbol.J < 0 || m_rd.IsTextureDisposed(symbol.J)))
                    symbol.J = m_rd.CreateTexture(symbol.m_bitmapImage, symbol.m_btBitmapAlphaLevel, false);
                // The symbol points down at its own angle (LPC turns it by 180 degrees for the up button).
                float angle = symbol.m_fAngle;
                symbol.m_fAngle = angle + 90f;
                m_rd.MakeShapeListDrawData(ref bar.TP, left, symbol.XC(), false, false, null, PointColoringTarget.Point1);
                symbol.m_fAngle = angle - 90f;
                m_rd.MakeShapeListDrawData(ref bar.UP, right, symbol.XC(), false, false, null, PointColoringTarget.Point1);
                symbol.m_fAngle = angle;
            }
            if (thumbVisible && bar.VP == null)
                m_rd.MakeShapeListDrawData(ref bar.VP, new[] { new PointFloat(thumbX + thumbLength / 2f, middleY) },
                    bar.m_scrollThumbOptions.m_buttonShape.XC(), false, false, null, PointColoringTarget.Point1);
            if (bar.OP)
                m_rd.DrawWithDrawData(bar.WP);
            FWC(new RectangleF(x, y, length, thickness), new PointFloat(0.5f, 0.5f), bar.m_backgroundFill, false, RectangleF.Empty, 0,
                bar.m_border.m_style, bar.m_border.m_fWidth, bar.m_border.m_color1, bar.m_border.m_color2, false);
            m_rd.EnableAntiAlias(bar.m_buttonOptions.m_style == ScrollButtonStyle.Oval);
            m_rd.DrawWithDrawData(bar.RP);
            m_rd.DrawWithDrawData(bar.SP);
            m_rd.EnableAntiAlias(true);
            m_rd.DrawWithDrawData(bar.TP);
            m_rd.DrawWithDrawData(bar.UP);
            m_rd.EnableAntiAlias(false);
            if (thumbVisible)
            {
                m_rd.EnableAntiAlias(bar.m_scrollThumbOptions.m_style == ScrollButtonStyle.Oval);
                m_rd.DrawWithDrawData(bar.VP);
                m_rd.EnableAntiAlias(false);
            }
            m_rd.SetClipRect(previousClip);
        }

        /// <summary>
        /// ChartOptions.ShowDebugData: the rendering device's description (IE), the frame size, the number of frames
        /// and the time the last one took, at the top left of the frame.
        /// </summary>
        internal void ZNC()
        {
            string text = (IE ?? string.Empty) + "\nFrame " + au + " x " + at + ", #" + IJ + ", " + m_iLastFrameTime + " ms";
            DrawNoticeText(text, new PointFloat(4, 4), new PointFloat(0, 0), Color.Red);
        }

        /// <summary>The last overlay pass: the hint of the chart options (XNC) at the bottom centre, when one shows.</summary>
        internal void YNC()
        {
            XNC();
            if (!string.IsNullOrEmpty(FE))
                DrawNoticeText(FE, new PointFloat(au / 2f, at - 4), new PointFloat(0.5f, 1f), Color.Red);
        }

        private void DrawNoticeText(string text, PointFloat location, PointFloat anchor, Color color)
        {
            RectangleRD measured = RectangleRD.Empty;
            using (Font font = new Font(FontFamily.GenericSansSerif, 9f))
                m_rd.DrawRotatedString(text, location, anchor, font, color, 0, ref measured);
        }

        /// <summary>
        /// Writes the frame just drawn to the output stream (its pixels as the engine gives them) and keeps their size
        /// and pixel format for GetLastOutputStreamSize and GetLastOutputStreamFormat.
        /// </summary>
        internal void TQC()
        {
            if (m_streamOutput == null || m_rd == null)
                return;
            int width, height;
            PixelFormat format;
            byte[] pixels = m_rd.CaptureToByteArray(out width, out height, out format);
            if (pixels == null)
                return;
            m_lastOutputStreamSize = new Size(width, height);
            m_lastOutputStreamFormat = format;
            m_streamOutput.Write(pixels, 0, pixels.Length);
        }

        internal void FUC()
        {}

        /// <summary>DrawAxisSmithLine under the name the Smith view's frame (DUC) uses, in its drawing order.</summary>
        internal void JUC()
        {
            DrawAxisSmithLine();
        }

        /// <summary>DrawLineSeries under the name the Smith view's frame (DUC) uses, in its drawing order.</summary>
        internal void KUC()
        {
            DrawLineSeries();
        }

        /// <summary>DrawingEventMarkers under the name the Smith view's frame (DUC) uses, in its drawing order.</summary>
        internal void IUC()
        {
            DrawingEventMarkers();
        }

        /// <summary>DrawingAnnotations under the name the Smith view's frame (DUC) uses, in its drawing order.</summary>
        internal void LUC()
        {
            DrawingAnnotations();
        }

        /// <summary>DrawTextItems under the name the Smith view's frame (DUC) uses, in its drawing order.</summary>
        internal void NUC()
        {
            DrawTextItems();
        }

        internal void OTC(PointFloat pointFloat, float value, int value2, double value3)
        {}

        /// <summary>DrawMarginBorder under the name the XY frame uses.</summary>
        internal void DWC()
        {
            DrawMarginBorder();
        }

        internal void CVC()
        {}

        internal void EVC()
        {}

        /// <summary>DrawXAxes under the name the XY frame uses.</summary>
        internal void XWC()
        {
            DrawXAxes();
        }

        /// <summary>DrawBarSeries under the name its callers use.</summary>
        internal void TYC(AxisX axisX, Rectangle rectangle, bool flag, FE fE)
        {
            DrawBarSeries(axisX, rectangle, flag, fE);
        }

        /// <summary>RenderTexturesFromLayersThatBelongOnAxis under the name its callers use.</summary>
        internal void CYC(AxisX axisX)
        {
            RenderTexturesFromLayersThatBelongOnAxis(axisX);
        }

        /// <summary>TrackHighLowSeriesOfAxis (draws the axis' high-low series) under the name the series pass uses.</summary>
        internal void PZC(AxisX axisX, double value, double value2, int value3, double value4, int value5)
        {
            TrackHighLowSeriesOfAxis(axisX, value, value2, value3, value4, value5);
        }

        /// <summary>RenderPointLineSeriesOfAxis (draws the axis' line series) under the name the series pass uses.</summary>
        internal void MXC(AxisX axisX, double value, double value2, int value3, double value4, int value5)
        {
            RenderPointLineSeriesOfAxis(axisX, value, value2, value3, value4, value5);
        }

        internal void IVC(RectangleF rectangleF, BatchTextDrawItem batchTextDrawItem)
        {}

        /// <summary>DrawChartEventMarkers under the name its callers use.</summary>
        internal void WYC(AxisX axisX, double value, double value2, int value3, FE fE)
        {
            DrawChartEventMarkers(axisX, value, value2, value3, fE);
        }

        internal void BWC(Map map)
        {}

        /// <summary>Where the chart's title is drawn in the view (GetChartTitleDrawData).</summary>
        internal QD MWC(ViewBase view, CC measureText)
        {
            return GetChartTitleDrawData(view, measureText);
        }

        /// <summary>CalculateLabelInterval (how many ticks one label steps over) under the name the Y axis drawing uses.</summary>
        internal int GetLabelDivider(AxisY axisY, double value, double value2, string text, string text2, double[] doubles, int value3, Font font, object item, float value4, ref int value5, ref int value6)
        {
            return CalculateLabelInterval(axisY, value, value2, text, text2, doubles, value3, font, item as CC, value4, ref value5, ref value6);
        }

        /// <summary>CalculateYTickPoints under the name its callers use.</summary>
        internal void ComputeYTickPoints(int value, int value2, double[] doubles, AxisY axisY, float value3, float value4, PointFloat[] pointFloats, int value5, double value6, int value7)
        {
            CalculateYTickPoints(value, value2, doubles, axisY, value3, value4, pointFloats, value5, value6, value7);
        }

        /// <summary>HZC (the minor ticks between linear major ticks) under the name the Y axis drawing uses.</summary>
        internal PointFloat[] ComputeMinorTicksLinear(double[] doubles, AxisY axisY, double value, double value2, int value3, int value4, int value5, int value6, float value7, float value8)
        {
            return doubles == null ? null : HZC(doubles, axisY, value, value2, value3, value4, value5, value6, value7, value8);
        }

        /// <summary>IZC (the minor ticks between logarithmic major ticks) under the name the Y axis drawing uses.</summary>
        internal PointFloat[] ComputeMinorTicksLogarithmic(PointFloat[] pointFloats, double[] doubles, bool flag, int value, int value2, int value3, float value4, float value5, bool flag2, double value6, AxisY axisY)
        {
            return pointFloats == null ? null : IZC(pointFloats, doubles, flag, value, value2, value3, value4, value5, flag2, value6, axisY);
        }

        /// <summary>SetPaletteToEffect under the name its callers use.</summary>
        internal void SetPaletteEffectParameters(AxisY axisY, ValueRangePalette valueRangePalette)
        {
            SetPaletteToEffect(axisY, valueRangePalette);
        }

        /// <summary>DrawFill (the fill clipped to rectangle when flag is set) under the name the scale break gap uses.</summary>
        internal void DrawFillRect(RectangleF rectangleF, Fill fill, bool flag, Rectangle rectangle)
        {
            DrawFill(rectangleF, fill, flag, rectangle);
        }

        internal object CreateCutGeometryStencilDrawData(IntensitySeriesBase intensitySeriesBase, double value, double value2, float value3, float value4)
        { return default(object); }

        internal void IntensityGridSeries_SetPaletteOnEffect(ValueRangePalette valueRangePalette, bool flag)
        {}

        internal void SetWireframePaletteOnEffect(IntensitySeriesBase intensitySeriesBase)
        {}

        /// <summary>UpdateLineSeriesData under the name its callers use.</summary>
        internal void RenderLinesBatch(List<PointLineSeriesBase> list, int value, double value2, int value3, double value4, double value5, bool flag)
        {
            UpdateLineSeriesData(list, value, value2, value3, value4, value5, flag);
        }

        /// <summary>SetPointerErrorBarDataStructures under the name its callers use.</summary>
        internal void DrawErrorBars(PointLineSeriesBase pointLineSeriesBase, double value, double value2, int value3, double value4, int value5, int value6)
        {
            SetPointerErrorBarDataStructures(pointLineSeriesBase, value, value2, value3, value4, value5, value6);
        }

        /// <summary>CalculateStockSeriesPoints under the name its callers use.</summary>
        internal void CalculateStockSeriesDrawData(StockSeries stockSeries, double value, double value2, int value3, double value4)
        {
            CalculateStockSeriesPoints(stockSeries, value, value2, value3, value4);
        }

        internal void BindPalette(object item, ValueRangePalette valueRangePalette)
        {}

        internal void EndPointIODraw(double value, double value2, HighLowSeriesBase highLowSeriesBase, int value3, int value4)
        {}

        internal int BYC()
        { return default(int); }

        /// <summary>DrawPointLineSeries under the name its callers use.</summary>
        internal void QXC(List<PointLineSeriesBase> list, int value, AxisX axisX, double value2, double value3, bool flag, int value4, int value5)
        {
            DrawPointLineSeries(list, value, axisX, value2, value3, flag, value4, value5);
        }

        internal void SetPaletteToShader9x(ValueRangePalette valueRangePalette, bool flag)
        {}

        internal object CreateCircularSegmentOnlyPoints(StockSeries stockSeries, double value, double value2, float value3, float value4)
        { return default(object); }

        internal void AddToYAxisStackedSegment(double value, double value2, StockSeries stockSeries, int value3, int value4)
        {
            // Nothing in this build reads which X range a stock series drew over its stacked Y segment (its clip is restored by the caller).
        }

        internal void JOC(out ChartUpdateTypes chartUpdateTypes)
        { chartUpdateTypes = default; }

        internal void CAD()
        {}

        internal void IAD(bool flag)
        {}

        internal void BAD()
        {}

        internal void MAD()
        {}

        internal void JAD()
        {}

        internal void KAD(ViewXY viewXY)
        {}

        internal void DOC()
        {}

        internal void COC()
        {}

        internal void AOC()
        {}

        internal void BDD(AxisX axisX, double value, double value2, int value3, double value4, int value5, bool flag)
        {}

        internal void OAD(AxisX axisX, double value, double value2, int value3)
        {}

        internal void BOC(string text)
        {}

        internal void PvtDrawIntensitySeriesTexts(object item, object item2, int value, int value2, Rectangle rectangle, object item3, object item4)
        {}

        internal CL PvtCreateFillHandle2(object item, Fill fill)
        { return default(CL); }

        internal void PvtDrawFillInChartRect(Rectangle rectangle, Fill fill, bool flag)
        {}

        /// <summary>PVC under the name its callers use.</summary>
        internal void PvtDetermineLineFormattingUsage(Map map, Arction.WinForms.Charting.Maps.Region region, MapLayer mapLayer, ref bool flag, ref LineStyle lineStyle)
        {
            PVC(map, region, mapLayer, ref flag, ref lineStyle);
        }

        internal QD PvtCreateUserSetMainTitleTransferables(ViewBase view)
        {
            return GetChartTitleDrawData(view, BG);
        }

        /// <summary>PointToPixelHorizontal under the name its callers use.</summary>
        internal PointFloat CalculateDockedCanvasSizeWithoutMainTitle(BatchTextDrawItem item, CC measureText)
        {
            return PointToPixelHorizontal(item, measureText);
        }

        /// <summary>WBD under the name its callers use.</summary>
        internal void PvtDrawRectangleImpl(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, double value, BorderType borderType, float value2, Color color, Color color2)
        {
            WBD(rectangleF, pointFloat, fill, flag, rectangleF2, value, borderType, value2, color, color2);
        }

        /// <summary>PositionTitleBD under the name its callers use.</summary>
        internal PointFloat DrawTextNoMap(BorderedFilledTitle borderedFilledTitle, ref Alignment alignment, ref Alignment alignment2)
        {
            return PositionTitleBD(borderedFilledTitle, ref alignment, ref alignment2);
        }

        /// <summary>PointToPixelHorizontal under the name its callers use.</summary>
        internal PointFloat GdiPlusPointCompensation(BatchTextDrawItem item, CC measureText)
        {
            return PointToPixelHorizontal(item, measureText);
        }

        /// <summary>WBD (the title's fill and border, clipped to the graph area when flag is set) under the name the
        /// series titles use.</summary>
        internal void RenderTitleBackground(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, object item, double value, BorderType borderType, float value2, Color color, Color color2)
        {
            RectangleF clip = item is Rectangle ? (Rectangle)item : item is RectangleF ? (RectangleF)item : RectangleF.Empty;
            WBD(rectangleF, pointFloat, fill, flag, clip, value, borderType, value2, color, color2);
        }

        internal ColorRD GetMouseHighlightColor(BorderedFilledTitle borderedFilledTitle)
        { return default(ColorRD); }

        /// <summary>RenderBarSeries under the name its callers use.</summary>
        internal void ABD(AxisX axisX, Rectangle rectangle, FE fE)
        {
            RenderBarSeries(axisX, rectangle, fE);
        }

        internal int SWC(AxisY axisY, double value, double value2, string text, string text2, double[] doubles, int value3, Font font, object item, float value4, ref int value5, ref int value6)
        { return default(int); }

        /// <summary>MiniScaleBD under the name its callers use.</summary>
        internal void VBD(AxisY axisY, float value, float value2, int value3, int value4, ref List<BatchTextDrawItem> list)
        {
            MiniScaleBD(axisY, value, value2, value3, value4, ref list);
        }

        /// <summary>CCD (fill of a rectangle) without the previous clipping region, as the area series' drawing calls it.</summary>
        internal void CCD(RectangleF rectangle, Fill fill)
        {
            CCD(rectangle, fill, false);
        }

        /// <summary>The pie's Direct3D 9 material as the engine's material.</summary>
        internal static RenderingEngineBase.Material ToEngineMaterial(SharpDX.Direct3D9.Material material)
        {
            RenderingEngineBase.Material result = new RenderingEngineBase.Material();
            result.Diffuse = ColorOf(material.Diffuse);
            result.Ambient = ColorOf(material.Ambient);
            result.Specular = ColorOf(material.Specular);
            result.Emissive = ColorOf(material.Emissive);
            result.Power = material.Power;
            return result;
        }

        private static ColorRD ColorOf(SharpDX.Mathematics.Interop.RawColor4 color)
        {
            return ColorRD.FromArgb((int)(color.A * 255), (int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255));
        }

        /// <summary>The lock the views take while they change what the frame draws.</summary>
        internal readonly object m_vLock = new object();
        internal object m_lock { get { return m_vLock; } }

        /// <summary>How many series updates are going on (a 3D view counts its axis range changes here).</summary>
        internal int m_iSeriesUpdateLocks;

        /// <summary>The 3D line series' wide lines under Direct3D 9 (not used in this build).</summary>
        internal bool m_bEnhancedLineWidth;

        /// <summary>The active 3D view, through which the 3D series and rectangles turn mouse places into rays.</summary>
        internal View3DBase m_rb
        {
            get { return RB; }
        }

        internal View3DBase D3dDevice
        {
            get { return RB; }
        }

        /// <summary>The view whose margin border the views' border colour sets (the active view).</summary>
        internal ViewBase m_chartBorder
        {
            get { return m_ActiveViewObj; }
        }

        /// <summary>The views ask for the layout to be made again.</summary>
        internal void ForceToRecalculateAreas()
        {
            InternalRecalculateLayout(false);
        }

        /// <summary>Which chart errors repaint the chart (every one in this build), and whether a mouse event left an
        /// error to report (none are kept).</summary>
        internal ChartErrorReporting ChrErrorReportingOption
        {
            get { return ChartErrorReporting.All; }
        }

        internal bool CheckChrErrorAfterMouseEvent
        {
            get { return false; }
        }

        /// <summary>RenderLegendBoxXY under the name its callers use.</summary>
        internal void FCD(int value)
        {
            RenderLegendBoxXY(value);
        }

        internal void HCD(int value, int value2, int value3, object item, bool flag, double value4, Color color, SurfaceFillStyle surfaceFillStyle, ValueRangePalette valueRangePalette, LegendBoxBase legendBoxBase, PointInt pointInt, List<JD> list, List<BatchTextDrawItem> list2)
        {}

        internal void QCD(int value, int value2, int value3, object item, double value4, Color color, SurfaceFillStyle surfaceFillStyle, string text, ValueRangePalette valueRangePalette, LegendBoxBase legendBoxBase, PointInt pointInt, List<JD> list, List<BatchTextDrawItem> list2)
        {}

        /// <summary>Reads the touch points of a touch message (its lParam) into inputs (Windows' GetTouchInputInfo).</summary>
        internal bool XJC(IntPtr touchInput, int count, WD[] inputs, int inputSize)
        {
            return GetTouchInputInfo(touchInput, count, inputs, inputSize > 0 ? inputSize : System.Runtime.InteropServices.Marshal.SizeOf(typeof(WD)));
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool GetTouchInputInfo(IntPtr hTouchInput, int cInputs, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] WD[] pInputs, int cbSize);

        internal void VLC()
        {}

        internal void KQC(ColorTheme colorTheme)
        {}

        /// <summary>ResetFillBackground under the name its callers use.</summary>
        internal void ALC(Fill fill)
        {
            ResetFillBackground(fill);
        }

        internal void QKC()
        {}

        /// <summary>ResetView3D under the name its callers use.</summary>
        internal void FLC(View3D view3D)
        {
            ResetView3D(view3D);
        }

        /// <summary>ResetViewXY under the name its callers use.</summary>
        internal void CLC(ViewXY viewXY)
        {
            ResetViewXY(viewXY);
        }

        /// <summary>ResetViewPolar under the name its callers use.</summary>
        internal void DLC(ViewPolar viewPolar)
        {
            ResetViewPolar(viewPolar);
        }

        /// <summary>ResetViewSmith under the name its callers use.</summary>
        internal void ELC(ViewSmith viewSmith)
        {
            ResetViewSmith(viewSmith);
        }

        /// <summary>ResetViewPie3D under the name its callers use.</summary>
        internal void GLC(ViewPie3D viewPie3D)
        {
            ResetViewPie3D(viewPie3D);
        }

        /// <summary>ChangeActiveView under the name its callers use.</summary>
        internal void HLC(ActiveView activeView)
        {
            ChangeActiveView(activeView);
        }

        internal void RKC()
        {}

        /// <summary>ResetRenderOptions under the name its callers use.</summary>
        internal void JLC(RenderOptionsCommon renderOptionsCommon)
        {
            ResetRenderOptions(renderOptionsCommon);
        }

        /// <summary>ResetChartOptions under the name its callers use.</summary>
        internal void ILC(ChartOptions chartOptions)
        {
            ResetChartOptions(chartOptions);
        }

        /// <summary>The stream each frame is written to (TQC), or none.</summary>
        internal void UQC(Stream stream)
        {
            m_streamOutput = stream;
        }

        /// <summary>DrawSeriesLegendsBG under the name its callers use.</summary>
        internal void GCD(int value, int value2, int value3, int value4, int value5, ref Rectangle rectangle, Shadow shadow, int value6, Color color, Fill fill)
        {
            DrawSeriesLegendsBG(value, value2, value3, value4, value5, ref rectangle, shadow, value6, color, fill);
        }

        internal void CMC()
        {}

        /// <summary>
        /// Makes the GDI engine (drawing on the control) when GDI rendering is asked for and there is none, before the
        /// device set-up hands the frame to it (UOC).
        /// </summary>
        internal void FMC()
        {
            bool gdiRendering = m_renderOptions.m_renderOptionsViewXY != null && m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering;
            if (m_reGDI != null || !(gdiRendering || m_bTriggerGDIRender))
                return;
            m_reGDI = new Arction.RenderingEngineGDI.RenderingEngineGDI(this, Arction.RenderingEngineGDI.RenderDestination.LC, OD);
            m_reGDI.Initialize(this, WQC());
            m_reGDI.AllowClipOptimization = !(SB is ViewRoundBase);
        }

        /// <summary>A new device on a screen whose DPI scale is not 1 takes the chart's DPI factors, and the layout is
        /// made again for them.</summary>
        internal void EPC()
        {
            UpdateDpiFactors();
            InternalRecalculateLayout(false);
        }

        /// <summary>RenderLegendBoxXY under the name its callers use.</summary>
        internal void BZC(int value)
        {
            RenderLegendBoxXY(value);
        }

        /// <summary>The scale of a DPI (1 at 96 DPI).</summary>
        internal float GetDpiScale(int dpi)
        {
            return dpi / 96f;
        }

        internal void RecalculateScalingRatio()
        {}

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int flags);

        /// <summary>
        /// The fills the chart draws its highlights with (an: map regions and legend icons, ao: polar sectors, ap),
        /// made once.
        /// </summary>
        internal void CreateDefaultFills()
        {
            if (an == null)
                an = new Fill((IChartNode)null);
            if (ao == null)
                ao = new Fill((IChartNode)null);
            if (ap == null)
                ap = new Fill((IChartNode)null);
        }

        internal void InitializeLayout()
        {}

        /// <summary>CheckAlfLibraryCompatibility under the name its callers use.</summary>
        internal void InternalLicenseFileValid(out int value)
        {
            CheckAlfLibraryCompatibility(out value);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        internal void UpdateActiveViewState()
        {}

        internal void DeleteTempTexture()
        {}

        internal void YSC(List<BarSeries3D> list)
        {}

        /// <summary>LMC under the name its callers use.</summary>
        internal void LayoutLegendBox(LegendBoxXY legendBoxXY)
        {
            LMC(legendBoxXY);
        }

        internal void RenderLegendBoxFrame(LegendBoxXY legendBoxXY, int value, int value2, object item, object item2, int value3, bool flag)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
        }

        internal void AddSingleCategoryTypeTitlesToAxisTitles(object item, List<TitleItem> list, List<object> list2, int value)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
        }

        internal void RenderCategoryTitle(LegendBoxXY legendBoxXY, int value, int value2, int value3, int value4, object item, object item2, int value5, int value6, int value7, object item3, Color color, List<TitleItem> list, int value8, bool flag, List<BatchTextDrawItem> list2)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
        }

        internal void GetLegendEntryLayoutHorizontal(LegendBoxXY legendBoxXY, int value, int value2, int value3, int value4, int value5, int value6, int value7, object item, object item2, object item3, bool flag, bool flag2, int value8, int value9, int value10, int value11, int value12, int value13, int value14, int value15, object item4)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
        }

        internal void TrimTextToValidWidth(string text, object item, object item2, RectangleF rectangleF, int value)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
        }

        internal void GetLegendEntryLayoutVertical(LegendBoxXY legendBoxXY, int value, int value2, int value3, int value4, int value5, int value6, int value7, object item, object item2, object item3, bool flag, bool flag2, int value8, int value9, int value10, int value11, int value12, int value13, int value14, int value15, object item4)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimateV2.cs).
        }

        /// <summary>DrawFill (the legend box's filled, bordered box) under the name the legend box background uses.</summary>
        internal void RenderRectangle3D(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, double value, BorderType borderType, int value2, Color color, Color color2)
        {
            DrawFill(rectangleF, pointFloat, fill, flag, rectangleF2, value, borderType, value2, color, color2, false);
        }

        /// <summary>TMC under the name its callers use.</summary>
        internal LegendBoxSurfaces GetLegendBoxSurfaces(LegendBoxBase legendBoxBase)
        {
            return TMC(legendBoxBase);
        }

        /// <summary>The delayed-draw timer's tick: one frame is asked for, and the timer waits for the next request.</summary>
        private void YLC(object sender, EventArgs e)
        {
            m_tDrawTimer.Enabled = false;
            Invalidate();
        }

        /// <summary>The render timer's tick: asks for a frame.</summary>
        private void m_tmRender_Tick(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>A mouse move over the chart: its place is kept and the active view handles it (highlights, drags,
        /// zoom rectangle); a frame is asked for when it did something.</summary>
        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            HandleViewMouseEvent(e, MouseEventType.Moved);
        }

        /// <summary>A mouse button pressed over the chart: the active view handles it (selects, starts a drag or a zoom).</summary>
        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            m_iLastMouseDownX = e.X;
            m_iLastMouseDownY = e.Y;
            HandleViewMouseEvent(e, MouseEventType.Down);
        }

        private void HandleViewMouseEvent(MouseEventArgs e, MouseEventType eventType)
        {
            m_iMouseX = e.X;
            m_iMouseY = e.Y;
            if (m_ActiveViewObj != null && m_ActiveViewObj.MouseEventHandler(e, eventType, this))
                Invalidate();
        }

        /// <summary>CompareWallsByDistance under the name its callers use.</summary>
        private int ISC(WallBase wall1, WallBase wall2)
        {
            return CompareWallsByDistance(wall1, wall2);
        }

        // Members that the chart's other classes (and the classes taken from 004) use under their own names: most
        // are second names of the chart's state (au and at are the render width and height) or of its methods.

        internal int m_iRenderWidth { get { return au; } }
        internal int m_iRenderHeight { get { return at; } }
        internal int m_renderWidth { get { return au; } }
        internal int m_renderHeight { get { return at; } }
        internal int m_nRenderWidth { get { return au; } }
        internal int m_nRenderHeight { get { return at; } }
        internal int RenderWidth { get { return au; } }
        internal int RenderHeight { get { return at; } }
        internal int m_iWidth { get { return au; } }
        internal int m_iHeight { get { return at; } }

        /// <summary>The mouse position last seen over the chart (JE, KE and MouseX, MouseY are its second names).</summary>
        internal int m_iMouseX;
        internal int m_iMouseY;
        internal int JE { get { return m_iMouseX; } set { m_iMouseX = value; } }
        internal int KE { get { return m_iMouseY; } set { m_iMouseY = value; } }
        internal float MouseX { get { return m_iMouseX; } }
        internal float MouseY { get { return m_iMouseY; } }
        internal Double2 MouseLocation { get { return new Double2(m_iMouseX, m_iMouseY); } }
        internal int m_iMouseMoveX;
        internal int m_iMouseMoveY;
        internal int m_iLastMouseDownX;
        internal int m_iLastMouseDownY;
        internal int m_previousMouseX;
        internal int m_previousMouseY;
        internal int m_iMouseUpScreenCoordX;
        internal int m_iMouseUpScreenCoordY;
        internal int m_iMouseDownScreenCoordX;
        internal int m_iMouseDownScreenCoordY;
        internal int m_iMouseCoordX;
        internal int m_iMouseCoordY;
        internal int MePosXInView;
        internal int MePosYInView;
        internal Arction.RenderingDefinitions.Double2 m_sizeMouseDragDeltaXY2;
        internal int NE;
        internal object ND;
        internal bool QE;

        internal Graphics m_previewGraphics;
        internal bool m_bRepaintGraphics;
        internal bool m_bRefreshGraphics;
        internal int m_iTickLabelScaleType;
        internal PageSettings m_printPageSettings;
        internal DrawType m_drawType;
        internal Rectangle m_previewBorders;
        internal bool m_deviceMode;
        internal bool m_bInDeserializationProcess;
        internal double m_dChartPreviousHeight;
        internal double m_dChartPreviousWidth;
        internal int MaxLegendBoxHeight;
        internal int MaxLegendBoxWidth;
        internal int m_nDesignObjectListIndexBeingNHandled;
        internal List<Arction.WinForms.Charting.Annotations.AnnotationXY> DesignObjectList = new List<Arction.WinForms.Charting.Annotations.AnnotationXY>();
        internal List<Annotations.AnnotationXY> m_annotations = new List<Annotations.AnnotationXY>();
        internal Annotations.AnnotationXY m_annotationCrosshair;
        internal Arction.WinForms.Charting.Annotations.AnnotationXY m_mapHandler;
        internal ChartState m_chartState;
        internal string LB;

        /// <summary>Whether the chart is ready or still being set up.</summary>
        internal enum ChartState
        {
            Initializing,
            Ready
        }

        /// <summary>Whether a view's buffer is to be made again.</summary>
        internal enum BufferScheduledToRecreationX
        {
            ei,
            ainoLoppui
        }

        internal PrinterSettings m_printerSettings { get { return KD; } set { KD = value; } }
        internal ViewBase m_activeView { get { return m_ActiveViewObj; } }
        internal CC MeasureString { get { return MeasureTextWithEngine; } }

        /// <summary>Where the frame goes: the screen unless a print or export is under way.</summary>
        internal GPDestination CurrentDestination { get { return GPDestination.Screen; } }

        internal bool IsDiagnosticsInformationAvailable()
        {
            return false;
        }

        internal Keys GetModifierKeys()
        {
            return Control.ModifierKeys;
        }

        internal int GetThreadCount()
        {
            return Math.Max(1, m_nThreads);
        }

        internal static int FKC()
        {
            return Math.Max(1, Environment.ProcessorCount);
        }

        /// <summary>Charts created since the program started.</summary>
        internal static int HKC()
        {
            return m_iTotalChartInstances;
        }

        /// <summary>Charts disposed since the program started.</summary>
        internal static int GKC()
        {
            return m_iTotalChartInstances - m_iTotalChartCount;
        }

        internal static bool ARC()
        {
            return false;
        }

        /// <summary>The licence status (the licence object's, 0 without one).</summary>
        internal int BRC()
        {
            return DJ != null ? DJ.Status : 0;
        }

        /// <summary>The notice text the frame shows, if any.</summary>
        internal string CRC()
        {
            return YD != null && YD.MNB != null ? YD.MNB.m_strText : null;
        }

        internal bool IsSomeView(bool flag)
        {
            return m_ActiveViewObj != null;
        }

        internal bool CheckIsRendering(bool flag)
        {
            return SE == GC.H;
        }

        internal void Render()
        {
            RenderFrame();
        }

        internal void Log(MessageSeverity severity, MessageType type, object source, string details, string stackTrace = null, bool forceThrow = false, Exception internalError = null)
        {
            GJC(severity, type, source, details, stackTrace, forceThrow, internalError);
        }

        internal void RaiseMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace = null, bool forceThrow = false, Exception internalError = null)
        {
            GJC(severity, type, source, details, stackTrace, forceThrow, internalError);
        }

        internal bool InvokeEvent(Delegate eventDelegate, object[] args)
        {
            return QNC(eventDelegate, args);
        }

        internal bool InvokeEventHandler(Delegate eventDelegate, object[] args)
        {
            return QNC(eventDelegate, args);
        }

        internal bool OnEvent(Delegate eventDelegate, object[] args)
        {
            return QNC(eventDelegate, args);
        }

        internal void RendererDrawRectangle(RectangleF rect, PointFloat gradientCenter, Fill fill, bool flag, RectangleF clip, double angle, BorderType borderType, float borderWidth, Color borderColor1, Color borderColor2, bool flag2)
        {
            FWC(rect, gradientCenter, fill, flag, clip, angle, borderType, borderWidth, borderColor1, borderColor2, flag2);
        }

        internal Color GetSelectedTitleColor(TitleBase title)
        {
            return Color.Empty;
        }

        internal List<SeriesBaseXY> RetrieveAllSeriesZOrderedForRenderingAndMouseOps()
        {
            return GetAll2DSeries();
        }

        internal List<SeriesBaseXY> GetAll2DSeries()
        {
            List<SeriesBaseXY> list = new List<SeriesBaseXY>();
            if (m_viewXY != null)
            {
                if (m_viewXY.m_listPointLineSeries != null) list.AddRange(m_viewXY.m_listPointLineSeries);
                if (m_viewXY.m_listSampleDataSeries != null) list.AddRange(m_viewXY.m_listSampleDataSeries);
                if (m_viewXY.m_listFreeformPointLineSeries != null) list.AddRange(m_viewXY.m_listFreeformPointLineSeries);
            }
            return list;
        }

        internal void SetUpdatePending()
        {
        }

        internal void SetHighlightModified()
        {
        }

        internal void SetCursor()
        {
            // Called only by A/PrintHelper.cs, which is out of the build (README): nothing in this build asks for it.
        }

        internal void TriggerDispose()
        {
        }

        internal void RefreshSeries(bool flag)
        {
        }

        internal void SQC(object value)
        {
        }

        internal bool InitializeRenderingDevice(bool flag)
        {
            VPC();
            return m_rd != null;
        }

        internal void ResizeForPrinting(double width, double height, bool flag)
        {
        }

        internal void RestoreChartSize(int width, int height, Padding margins, ChartUpdateTypes updateType, bool notify)
        {
        }

        internal void OnError(ErrorType errorType, object source, string message, string details, bool alwaysThrow)
        {
        }

        /// <summary>The zoom rectangle changed while it is dragged: reported as a change of the view (WEC), which asks for
        /// the frame that shows it.</summary>
        internal void FireRectangleZoomingEvent(object sender, object view, int value, string text)
        {
            ((global::A.JE)this).WEC(sender, view, (uint)value, text);
        }

        internal void DrawPartOfSeriesBackGround(RectangleF rect, object item, object item2, object item3)
        {
        }

        internal void DrawPartOfSeriesBackGroundGdi(RectangleF rect, object item, object item2, object item3)
        {
        }

        /// <summary>The mouse position of a mouse event in the chart's coordinates.</summary>
        internal Double2 YOC(MouseEventArgs e, bool flag)
        {
            return e != null ? new Double2(e.X, e.Y) : new Double2(0, 0);
        }

        internal Double2 ZOC(MouseEventArgs e)
        {
            return YOC(e, false);
        }

        /// <summary>
        /// Draws an overlay label's text (a notice over the frame) centred on its location, rotated by its angle.
        /// </summary>
        internal void LWC(OverlayLabel label)
        {
            if (m_rd == null || label == null || string.IsNullOrEmpty(label.m_strText) || label.m_textStyle == null)
                return;
            RectangleRD measured = RectangleRD.Empty;
            m_rd.DrawRotatedString(label.m_strText, new PointFloat(label.m_pnLocation.m_fX, label.m_pnLocation.m_fY),
                new PointFloat(0.5f, 0.5f), label.m_textStyle.m_font, label.m_textStyle.m_color, label.m_dAngle, ref measured);
        }

        /// <summary>The notice for a licence error level (HandleFatalLicenseError).</summary>
        internal string WLC(AlfErrorLevel level)
        {
            return HandleFatalLicenseError(level);
        }

        /// <summary>A message of the rendering engine goes out as a chart message.</summary>
        private void YKC(Arction.RenderingEngine.RenderingEngineBase.EngineMessageInfo engineMessage)
        {
            GJC(engineMessage.MessageSeverity, MessageType.RenderDeviceIsLost, this, engineMessage.Description, engineMessage.Details);
        }

        /// <summary>The session switch timer: after a session switch the chart draws again.</summary>
        private void OnTimedEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            Invalidate();
        }

        /// <summary>A change in the chart reported as its nodes report theirs (WEC).</summary>
        void IChartNotifier.NotifyChanged(object sender, object item, uint flags, string name)
        {
            ((global::A.JE)this).WEC(sender, item, flags, name);
        }

        /// <summary>Forgets the messages shown so far (the chart keeps none of its own here).</summary>
        internal void ResetErrorMessages()
        {
        }

        /// <summary>
        /// The GDI engine's destination for a frame drawn through it: C is the printer (the frame path sets the print
        /// size for it), A the control, the others an image kept for export.
        /// </summary>
        private static Arction.RenderingEngineGDI.RenderDestination GdiDestinationOf(global::A.ZK destination)
        {
            switch (destination)
            {
                case global::A.ZK.A: return Arction.RenderingEngineGDI.RenderDestination.LC;
                case global::A.ZK.C: return Arction.RenderingEngineGDI.RenderDestination.Printer;
                default: return Arction.RenderingEngineGDI.RenderDestination.TM;
            }
        }

        /// <summary>The handler of the chart's internal event (nothing raises it in this build).</summary>
        internal delegate void InternalChartEventHandler(object sender, EventArgs e);

        /// <summary>Something that measures text as the engine does (a measurer given in place of the engine's).</summary>
        internal interface MeasureStringMethod
        {
            RectangleRD MeasureString(string text, SharedFont font);
        }

        // More names that the chart's classes of other builds use for the chart's state and calls (written from
        // those callers).

        internal int m_iHeightPix { get { return at; } }
        internal float m_rightX { get { return au; } }
        internal int m_iXYViewDoBatchUpdates { get { return m_iPublicBeginUpdateCount; } }
        internal float DpiScaleX { get { return DpiHelper.DpiXFactor; } }
        internal float DpiScaleY { get { return DpiHelper.DpiYFactor; } }
        internal object ED;
        internal string KB;
        internal double LL;

        /// <summary>The graphics the GDI+ export and print drawing draws into while it runs (none otherwise).</summary>
        internal Graphics al;

        private Graphics m_measureGraphics;

        /// <summary>A graphics to measure texts with (on a 1 x 1 bitmap, made when first asked for).</summary>
        internal Graphics m_graphicsXA
        {
            get
            {
                if (m_measureGraphics == null)
                    m_measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
                return m_measureGraphics;
            }
        }

        internal int GetProcessorCountToUse()
        {
            return GetThreadCount();
        }

        /// <summary>Whether the licence lets the chart raise its events (the licence check decides: 0 is licensed).</summary>
        internal bool CheckLicense(bool flag)
        {
            int errorCode;
            CheckAlfLibraryCompatibility(out errorCode);
            return errorCode == 0;
        }

        internal bool CheckEventsRisingFlag(bool flag)
        {
            return true;
        }

        internal bool IsVisible()
        {
            return Visible;
        }

        internal System.Drawing.Point ScreenToClient(System.Drawing.Point point)
        {
            return PointToClient(point);
        }

        internal bool RaiseEvent(Delegate eventDelegate, object sender, EventArgs args)
        {
            return QNC(eventDelegate, new object[] { sender, args });
        }

        internal void XBC(ErrorType errorType, object source, string message, string stackTrace, bool forceThrow)
        {
            OPC(errorType, source, message, stackTrace, forceThrow);
        }

        internal void ChartAnnotation(MessageSeverity severity, MessageType type, object source, string details, string stackTrace = null)
        {
            GJC(severity, type, source, details, stackTrace);
        }
    }
}

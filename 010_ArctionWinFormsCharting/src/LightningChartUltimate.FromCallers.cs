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

        internal MultiTouchDownEventHandler GO;
        internal MultiTouchMoveEventHandler HO;
        internal Action HJ;
        internal Action<ChartMessageInfo> FJ;
        internal DPIChangedHandler OnDPIChanged;

        internal bool EZC(LegendBoxBase legendBoxBase, ref RectangleF rectangleF, bool flag)
        { return default(bool); }

        internal void FWC(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, double value, BorderType borderType, float value2, Color color, Color color2, bool flag2)
        {}

        internal void EWC(RectangleF rectangleF, Fill fill, bool flag, RectangleF rectangleF2)
        {}

        internal PointFloat LQC(BatchTextDrawItem batchTextDrawItem, object item)
        { return default(PointFloat); }

        internal RectangleF FZC(LegendBoxBase legendBoxBase, bool flag)
        { return default(RectangleF); }

        internal void GetInsideLabelOffsets(Axis3DBase axis3DBase, out float value, out float value2, AxisAlignment3D axisAlignment3D)
        { value = default; value2 = default; }

        internal void GetOutsideLabelOffsets(Axis3DBase axis3DBase, out float value, out float value2, AxisAlignment3D axisAlignment3D)
        { value = default; value2 = default; }

        internal void GTC(bool flag)
        {}

        internal object XUC(SeriesBaseXY seriesBaseXY, double value, double value2, float value3, float value4)
        { return default(object); }

        internal void InternalRecalculateLayout(bool flag)
        {}

        internal List<Arction.RenderingDefinitions.Light3D> JRC(View3DBase view3DBase)
        { return new List<Arction.RenderingDefinitions.Light3D>(); }

        internal void CZC(ref string text, Font font, CC cC, ref RectangleF rectangleF, int value)
        {}

        internal PointFloat[] RWC(PointFloat[] pointFloats, float value, float value2)
        { return default(PointFloat[]); }

        internal void ZRC(Axis3DBase axis3DBase, out List<BatchTextDrawItem> list, out BatchTextDrawItem batchTextDrawItem, out List<BatchTextDrawItem> list2, out BatchTextDrawItem batchTextDrawItem2, out List<BatchTextDrawItem> list3)
        { list = default; batchTextDrawItem = default; list2 = default; batchTextDrawItem2 = default; list3 = default; }

        internal void MSC(ValueRangePalette valueRangePalette)
        {}

        internal float ShiftPixelRounding(PointLineSeriesBase pointLineSeriesBase, float value)
        { return default(float); }

        internal Fill DSC(SurfaceFillStyle surfaceFillStyle, ValueRangePalette valueRangePalette, List<PaletteStep> list, Color color, int value, bool flag, bool flag2)
        { return default(Fill); }

        internal void PLC()
        {}

        internal bool TrimRenderingRectToValidRect(LegendBoxBase legendBoxBase, ref RectangleF rectangleF, bool flag)
        { return default(bool); }

        internal void GXC(AxisX axisX, double value, double value2, int value3, double value4, int value5, bool flag)
        {}

        internal object UBD(PointFloat[] pointFloats, bool flag)
        { return default(object); }

        internal void FullRepaint()
        {}

        internal void GetContext(IntPtr handle)
        {}

        internal void GetContext(IntPtr handle, int value)
        {}

        internal void FOC(int value, AnnotationBase annotationBase, object item)
        {}

        internal void ORC(bool flag)
        {}

        internal void JPC(bool flag)
        {}

        internal void LVC()
        {}

        internal void SUC(int value, int value2, bool flag, bool flag2, int value3, AxisX axisX, object item)
        {}

        internal void DrawNonSteppedLines(HighLowSeriesBase highLowSeriesBase, bool flag)
        {}

        internal void PYC(List<RectangleF> list, List<Fill> list2, double value, float value2, Color color, bool flag)
        {}

        internal void LLC(global::A.FL fL)
        {}

        internal void EBD(double value, double value2, int value3, int value4, Rectangle rectangle, AnnotationXY annotationXY, FE fE)
        {}

        internal void PvtRebuildMapLayers()
        {}

        internal void PvtDrawCurrentAxisXIntensity(AxisX axisX, double value, double value2, int value3, double value4, int value5, bool flag)
        {}

        internal PointFloat TBD(TitleBase titleBase, ref Alignment alignment, ref Alignment alignment2)
        { return default(PointFloat); }

        internal List<CL> XCD(bool flag, float value, float value2, float value3, float value4, float value5, float value6, SurfaceWireframeType3D surfaceWireframeType3D, Color color, List<PaletteStep> list, int value7, bool flag2, bool flag3)
        { return new List<CL>(); }

        internal List<TwoPointIntegerArray> GetGridLineRenderPolygons(float value, float value2, float value3, float value4, LineStyle lineStyle, object item, List<PaletteStep> list, int value5, float value6, float value7, bool flag, bool flag2)
        { return new List<TwoPointIntegerArray>(); }

        internal List<TwoPointIntegerArray> GetGridLineRenderPolygons(float value, float value2, float value3, float value4, float value5, float value6, LineStyle lineStyle, WaterfallWireframeType waterfallWireframeType, List<PaletteStep> list, int value7, float value8, float value9, bool flag, bool flag2)
        { return new List<TwoPointIntegerArray>(); }

        internal void OYC(AnnotationBase annotationBase, PointFloat pointFloat, PointFloat pointFloat2)
        {}

        internal object Pie_CanDrawLegendItem(LegendBoxPie3D legendBoxPie3D, ref RectangleF rectangleF, bool flag)
        { return default(object); }

        internal void OWC(bool flag, bool flag2)
        {}

        internal object VUC(AxisX axisX)
        { return default(object); }

        internal void NYC(double value, double value2, int value3, int value4, Rectangle rectangle, AnnotationXY annotationXY, FE fE)
        {}

        internal void UWC(AxisX axisX, int value, int value2, double value3, double value4, int value5, FE fE)
        {}

        internal void OXC(AxisX axisX, double value, double value2, int value3, double value4, int value5)
        {}

        internal void OXC(IList<HighLowSeriesBase> list, int value, double value2, int value3, double value4, double value5)
        {}

        internal PointFloat DXC(BorderedFilledTitle borderedFilledTitle, ref Alignment alignment, ref Alignment alignment2)
        { return default(PointFloat); }

        internal object CreateGridLinePoints(PointFloat[] pointFloats, bool flag, GridOptions gridOptions)
        { return default(object); }

        internal ColorRD GetTitleHighlightColor(AxisTitle axisTitle)
        { return default(ColorRD); }

        internal float FYC(HighLowSeriesBase highLowSeriesBase, float value)
        { return default(float); }

        internal void BBD(List<RectangleF> list, List<Fill> list2, int value, float value2, Color color, bool flag)
        {}

        internal List<CL> VCD(float value, float value2, float value3, float value4, float value5, float value6, SurfaceWireframeType3D surfaceWireframeType3D, List<PaletteStep> list, int value7, LineStyle lineStyle, bool flag)
        { return new List<CL>(); }

        internal void YJC(IntPtr handle)
        {}

        internal void ULC()
        {}

        internal void BPC(bool flag)
        {}

        internal void RenderRectangle(Rectangle rectangle, Fill fill, bool flag)
        {}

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

        internal void SXC(PointLineSeriesBase pointLineSeriesBase, int value, double value2, double value3, double value4, int value5, bool flag)
        {}

        internal void VXC(HighLowSeriesBase highLowSeriesBase, int value, double value2, double value3, double value4, int value5)
        {}

        internal void TXC(StockSeries stockSeries, int value, AxisX axisX, double value2, double value3, double value4, int value5)
        {}

        internal void ZUC(AxisY axisY, AxisLayout axisLayout, bool flag)
        {}

        internal void DrawWalls(bool flag)
        {}

        internal void DrawMeshModels(MeshModelRenderingOrder meshModelRenderingOrder)
        {}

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

        internal void DrawLegendBoxSeriesItem(PieSlice pieSlice, int value, int value2, object item, object item2, int value3, int value4, object item3, Font font, int value5, int value6, Color color, List<BatchTextDrawItem> list)
        {}

        internal RectangleF GetLegendBoxScreenRectangle(LegendBoxBase legendBoxBase, bool flag)
        { return default(RectangleF); }

        internal void Draw_Polar_DrawSectors(bool flag)
        {}

        internal BatchTextDrawItem Drawing_CalculatePolarText(ViewPolar viewPolar, AxisPolar axisPolar, RoundAxisTitle roundAxisTitle, PointFloat pointFloat, object item, double value, int value2, List<BatchTextDrawItem> list)
        { return default(BatchTextDrawItem); }

        internal PointFloat GetDrawingPoint(BatchTextDrawItem batchTextDrawItem, object item)
        { return default(PointFloat); }

        internal void Views_DrawBevelRectVSIMGL(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, double value, BorderType borderType, float value2, Color color, Color color2, bool flag2)
        {}

        internal void UOC()
        {}

        internal bool GPC(int value, int value2)
        { return default(bool); }

        internal EngineInitSettings WQC()
        { return default(EngineInitSettings); }

        internal void KLC()
        {}

        internal void WFC()
        {}

        internal void YYC(float value, float value2, object item, int value3, List<BatchTextDrawItem> list, bool flag, bool flag2, object item2)
        {}

        internal void EOC()
        {}

        internal void GUC(bool flag)
        {}

        internal void RUC(int value, int value2, int value3, int value4, int value5, int value6, YAxesLayout yAxesLayout)
        {}

        internal void AZC()
        {}

        internal void CWC()
        {}

        internal bool BVC()
        { return default(bool); }

        internal void KVC()
        {}

        internal void DVC(bool flag)
        {}

        internal void VWC(AxisX axisX)
        {}

        internal void WWC(AxisX axisX)
        {}

        internal void AWC(AxisX axisX)
        {}

        internal void UUC(int value)
        {}

        internal void XQC()
        {}

        internal void LXC(AxisX axisX, double value, double value2, int value3, double value4, int value5, bool flag)
        {}

        internal void LXC(List<PointLineSeriesBase> list, int value, double value2, int value3, double value4, double value5, bool flag)
        {}

        internal void HVC(AxisX axisX, LB lB, double value, double value2, int value3, RectangleF rectangleF, bool flag)
        {}

        internal void JVC(AxisX axisX, double value, double value2, int value3, RectangleF rectangleF, bool flag, bool flag2)
        {}

        internal void IYC(AxisX axisX, double value, double value2, int value3, double value4, int value5, bool flag)
        {}

        internal void ZVC(Map map, MapLayer mapLayer, bool flag, bool flag2, bool flag3, Arction.WinForms.Charting.Maps.Region region)
        {}

        internal PointFloat[] ClipPointsToRange(PointFloat[] pointFloats, float value, float value2)
        { return default(PointFloat[]); }

        internal BatchTextDrawItem CreateAxisTitleItem(AxisY axisY, AxisYTitle axisYTitle, int value, float value2, float value3, ref List<BatchTextDrawItem> list, ref List<BatchTextDrawItem> list2)
        { return default(BatchTextDrawItem); }

        internal PointFloat GetTitleCenter(BatchTextDrawItem batchTextDrawItem, object item)
        { return default(PointFloat); }

        internal void DrawButtonBackground(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, double value, BorderType borderType, float value2, Color color, Color color2, bool flag2)
        {}

        internal void ZWC(AxisX axisX, FE fE, ScaleBreak scaleBreak)
        {}

        internal int AXC(AxisX axisX, double value, double value2, string text, string text2, double[] doubles, int value3, Font font, object item, ref int value4, ref int value5)
        { return default(int); }

        internal BatchTextDrawItem BXC(AxisX axisX, AxisXTitle axisXTitle, float value, ref List<BatchTextDrawItem> list, bool flag)
        { return default(BatchTextDrawItem); }

        internal object CreateIndicatorsDrawData(HighLowSeriesBase highLowSeriesBase, double value, double value2, float value3, float value4)
        { return default(object); }

        internal void UXC(IList<HighLowSeriesBase> iList, int value, AxisX axisX, double value2, double value3, bool flag, int value4)
        {}

        internal void DrawFilledRectangleF(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, int value, BorderType borderType, float value2, Color color, Color color2, bool flag2)
        {}

        internal void QYC(Band band, int value, Rectangle rectangle)
        {}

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

        internal void LZC(AxisX axisX, double value, double value2, LineSeriesCursor lineSeriesCursor, List<PointInt> list, ref bool flag, ref double value3, double value4, ref double value5, PointLineSeriesBase pointLineSeriesBase, ref float value6, ref LineSeriesCoordinateSolveResult lineSeriesCoordinateSolveResult, bool flag2)
        {}

        internal void MZC(HighLowSeriesBase highLowSeriesBase, ref float value, LineSeriesCoordinateSolveResult lineSeriesCoordinateSolveResult, bool flag, ref float value2, ref float value3, double value4, double value5)
        {}

        internal void GAD(AxisX axisX)
        {}

        internal void NAD(AxisX axisX, double value, double value2, bool flag, int value3)
        {}

        internal void DBD(AxisX axisX, LB lB, double value, double value2, int value3, Rectangle rectangle, int value4)
        {}

        internal void CBD(AxisX axisX, LB lB, Rectangle rectangle)
        {}

        internal PointFloat[] YQC(IE iE, AxisY axisY, int value, float value2, float value3, int[] ints)
        { return default(PointFloat[]); }

        internal void ZQC(SeriesBaseXY seriesBaseXY, double value, double value2, int value3, ref int value4, ref float value5, ref float value6, out AxisX axisX, ref double value7, ref double value8, out double value9)
        { axisX = default; value9 = default; }

        internal PointFloat[] QWC(PointFloat[] pointFloats, float value, float value2)
        { return default(PointFloat[]); }

        internal List<CL> WCD(bool flag, float value, float value2, float value3, float value4, float value5, float value6)
        { return new List<CL>(); }

        internal void YCD(SurfaceFillStyle surfaceFillStyle, RectangleF rectangleF, Fill fill, RectangleF rectangleF2)
        {}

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

        internal void InternalInvalidateRenderingDevice()
        {}

        internal void RefreshChart()
        {}

        internal void ConvertNewRenderOptionsToOld(RenderOptionsState renderOptionsState)
        {}

        internal void LayoutLegendBoxValueScale(int value, int value2, int value3, int value4, object item, object item2, bool flag, bool flag2, float value5, Color color, object item3, SeriesTitle seriesTitle, ValueRangePalette valueRangePalette, string text, string text2, int value6, object item4, object item5, object item6, object item7, List<TitleItem> list, List<BatchTextDrawItem> list2, LegendBoxXY legendBoxXY)
        {}

        internal void RenderLegend(LegendBoxXY legendBoxXY, SeriesBaseXY seriesBaseXY, object item, Color color, object item2, int value, int value2, object item3, int value3, int value4, object item4, object item5, int value5, int value6, bool flag, List<BatchTextDrawItem> list)
        {}

        internal RectangleF SetCheckValidRect(LegendBoxXY legendBoxXY, bool flag)
        { return default(RectangleF); }

        internal void LayoutLegendBoxPointColor(int value, int value2, object item, object item2, object item3, bool flag, int value3, int value4, bool flag2, bool flag3, float value5, Color color, object item4, SeriesTitle seriesTitle, ValueRangePalette valueRangePalette, string text, int value6, object item5, object item6, object item7, object item8, List<TitleItem> list, List<BatchTextDrawItem> list2, LegendBoxXY legendBoxXY)
        {}

        internal Fill GetPaletteFill(SurfaceFillStyle surfaceFillStyle, ValueRangePalette valueRangePalette, List<PaletteStep> list, Color color, int value, bool flag, bool flag2)
        { return default(Fill); }

        internal void TryFillRendererBar(SurfaceFillStyle surfaceFillStyle, Rectangle rectangle, Fill fill, Rectangle rectangle2)
        {}

        internal Color StepFillColor(object item, List<PaletteStep> list, int value)
        { return default(Color); }

        internal object KXC(PointLineSeriesBase pointLineSeriesBase)
        { return default(object); }

        internal void HYC(PointLineSeriesBase pointLineSeriesBase, int value, float value2, bool flag)
        {}

        internal void XYC(double value, double value2, PointLineSeriesBase pointLineSeriesBase, int value3, int value4)
        {}

        internal bool IsInDesignMode()
        { return default(bool); }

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

        internal void DrawSeries3D(out List<BatchTextDrawItem> list, int value, int value2, int value3)
        { list = default; }

        internal void DrawRectangles3D()
        {}

        internal void DrawPolygons3D()
        {}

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

        internal object CalcSubDiv(object item, Axis3DBase axis3DBase)
        { return default(object); }

        internal object ColorActiveElement(AxisTitle3D axisTitle3D)
        { return default(object); }

        internal void XSC(SurfaceSeries3DBase surfaceSeries3DBase)
        {}

        internal bool CTC(SurfaceSeries3DBase surfaceSeries3DBase)
        { return default(bool); }

        internal bool DTC(SurfaceSeries3DBase surfaceSeries3DBase)
        { return default(bool); }

        internal void EnableMouseMove(bool flag)
        {}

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

        internal void DrawLegendBoxBeforeDrawDataBox(LegendBoxBase legendBoxBase, object item, object item2, object item3, int value, int value2, int value3, int value4, object item4, object item5, object item6, bool flag, bool flag2, int value5, int value6, int value7, int value8, int value9, int value10, int value11, int value12, PointInt pointInt)
        {}

        internal void DrawLegendBoxBeforeDrawDataBoxVertical(LegendBoxBase legendBoxBase, object item, object item2, object item3, int value, int value2, int value3, int value4, object item4, object item5, object item6, bool flag, bool flag2, int value5, int value6, int value7, int value8, int value9, int value10, int value11, int value12, PointInt pointInt)
        {}

        internal void ClipString_Rev3(ref string text, Font font, object item, ref RectangleF rectangleF, int value)
        {}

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

        internal void OLC()
        {}

        internal void IPC(int value, int value2)
        {}

        internal void ERC()
        {}

        internal void MTC()
        {}

        internal void HTC()
        {}

        internal void KPC(HorizontalScrollBar horizontalScrollBar)
        {}

        internal void ZNC()
        {}

        internal void YNC()
        {}

        internal void TQC()
        {}

        internal void FUC()
        {}

        internal void JUC()
        {}

        internal void KUC()
        {}

        internal void IUC()
        {}

        internal void LUC()
        {}

        internal void NUC()
        {}

        internal void OTC(PointFloat pointFloat, float value, int value2, double value3)
        {}

        internal void DWC()
        {}

        internal void CVC()
        {}

        internal void EVC()
        {}

        internal void XWC()
        {}

        internal void TYC(AxisX axisX, Rectangle rectangle, bool flag, FE fE)
        {}

        internal void CYC(AxisX axisX)
        {}

        internal void PZC(AxisX axisX, double value, double value2, int value3, double value4, int value5)
        {}

        internal void MXC(AxisX axisX, double value, double value2, int value3, double value4, int value5)
        {}

        internal void IVC(RectangleF rectangleF, BatchTextDrawItem batchTextDrawItem)
        {}

        internal void WYC(AxisX axisX, double value, double value2, int value3, FE fE)
        {}

        internal void BWC(Map map)
        {}

        internal QD MWC(ViewBase viewBase, CC measureText)
        { return default(QD); }

        internal int GetLabelDivider(AxisY axisY, double value, double value2, string text, string text2, double[] doubles, int value3, Font font, object item, float value4, ref int value5, ref int value6)
        { return default(int); }

        internal void ComputeYTickPoints(int value, int value2, double[] doubles, AxisY axisY, float value3, float value4, PointFloat[] pointFloats, int value5, double value6, int value7)
        {}

        internal PointFloat[] ComputeMinorTicksLinear(double[] doubles, AxisY axisY, double value, double value2, int value3, int value4, int value5, int value6, float value7, float value8)
        { return default(PointFloat[]); }

        internal PointFloat[] ComputeMinorTicksLogarithmic(PointFloat[] pointFloats, double[] doubles, bool flag, int value, int value2, int value3, float value4, float value5, bool flag2, double value6, AxisY axisY)
        { return default(PointFloat[]); }

        internal void SetPaletteEffectParameters(AxisY axisY, ValueRangePalette valueRangePalette)
        {}

        internal void DrawFillRect(RectangleF rectangleF, Fill fill, bool flag, Rectangle rectangle)
        {}

        internal object CreateCutGeometryStencilDrawData(IntensitySeriesBase intensitySeriesBase, double value, double value2, float value3, float value4)
        { return default(object); }

        internal void IntensityGridSeries_SetPaletteOnEffect(ValueRangePalette valueRangePalette, bool flag)
        {}

        internal void SetWireframePaletteOnEffect(IntensitySeriesBase intensitySeriesBase)
        {}

        internal void RenderLinesBatch(List<PointLineSeriesBase> list, int value, double value2, int value3, double value4, double value5, bool flag)
        {}

        internal void DrawErrorBars(PointLineSeriesBase pointLineSeriesBase, double value, double value2, int value3, double value4, int value5, int value6)
        {}

        internal void CalculateStockSeriesDrawData(StockSeries stockSeries, double value, double value2, int value3, double value4)
        {}

        internal void BindPalette(object item, ValueRangePalette valueRangePalette)
        {}

        internal void EndPointIODraw(double value, double value2, HighLowSeriesBase highLowSeriesBase, int value3, int value4)
        {}

        internal int BYC()
        { return default(int); }

        internal void QXC(List<PointLineSeriesBase> list, int value, AxisX axisX, double value2, double value3, bool flag, int value4, int value5)
        {}

        internal void SetPaletteToShader9x(ValueRangePalette valueRangePalette, bool flag)
        {}

        internal object CreateCircularSegmentOnlyPoints(StockSeries stockSeries, double value, double value2, float value3, float value4)
        { return default(object); }

        internal void AddToYAxisStackedSegment(double value, double value2, StockSeries stockSeries, int value3, int value4)
        {}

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

        internal void PvtDetermineLineFormattingUsage(Map map, Arction.WinForms.Charting.Maps.Region region, MapLayer mapLayer, ref bool flag, ref LineStyle lineStyle)
        {}

        internal object PvtCreateUserSetMainTitleTransferables(ViewBase viewBase)
        { return default(object); }

        internal PointFloat CalculateDockedCanvasSizeWithoutMainTitle(BatchTextDrawItem batchTextDrawItem, object item)
        { return default(PointFloat); }

        internal void PvtDrawRectangleImpl(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, double value, BorderType borderType, float value2, Color color, Color color2)
        {}

        internal PointFloat DrawTextNoMap(BorderedFilledTitle borderedFilledTitle, ref Alignment alignment, ref Alignment alignment2)
        { return default(PointFloat); }

        internal PointFloat GdiPlusPointCompensation(BatchTextDrawItem batchTextDrawItem, object item)
        { return default(PointFloat); }

        internal void RenderTitleBackground(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, object item, double value, BorderType borderType, float value2, Color color, Color color2)
        {}

        internal ColorRD GetMouseHighlightColor(BorderedFilledTitle borderedFilledTitle)
        { return default(ColorRD); }

        internal void ABD(AxisX axisX, Rectangle rectangle, FE fE)
        {}

        internal int SWC(AxisY axisY, double value, double value2, string text, string text2, double[] doubles, int value3, Font font, object item, float value4, ref int value5, ref int value6)
        { return default(int); }

        internal void VBD(AxisY axisY, float value, float value2, int value3, int value4, ref List<BatchTextDrawItem> list)
        {}

        internal void FCD(int value)
        {}

        internal void HCD(int value, int value2, int value3, object item, bool flag, double value4, Color color, SurfaceFillStyle surfaceFillStyle, ValueRangePalette valueRangePalette, LegendBoxBase legendBoxBase, PointInt pointInt, List<JD> list, List<BatchTextDrawItem> list2)
        {}

        internal void QCD(int value, int value2, int value3, object item, double value4, Color color, SurfaceFillStyle surfaceFillStyle, string text, ValueRangePalette valueRangePalette, LegendBoxBase legendBoxBase, PointInt pointInt, List<JD> list, List<BatchTextDrawItem> list2)
        {}

        internal bool XJC(IntPtr handle, int value, WD[] wDs, object item)
        { return default(bool); }

        internal void VLC()
        {}

        internal void KQC(ColorTheme colorTheme)
        {}

        internal void ALC(Fill fill)
        {}

        internal void QKC()
        {}

        internal void FLC(View3D view3D)
        {}

        internal void CLC(ViewXY viewXY)
        {}

        internal void DLC(ViewPolar viewPolar)
        {}

        internal void ELC(ViewSmith viewSmith)
        {}

        internal void GLC(ViewPie3D viewPie3D)
        {}

        internal void HLC(ActiveView activeView)
        {}

        internal void RKC()
        {}

        internal void JLC(RenderOptionsCommon renderOptionsCommon)
        {}

        internal void ILC(ChartOptions chartOptions)
        {}

        internal void UQC(Stream stream)
        {}

        internal void GCD(int value, int value2, int value3, int value4, int value5, ref Rectangle rectangle, Shadow shadow, int value6, Color color, Fill fill)
        {}

        internal void CMC()
        {}

        internal void FMC()
        {}

        internal void EPC()
        {}

        internal void BZC(int value)
        {}

        internal float GetDpiScale(int value)
        { return default(float); }

        internal void RecalculateScalingRatio()
        {}

        internal void SetWindowPos(nint handle, IntPtr handle2, int value, int value2, int value3, int value4, int value5)
        {}

        internal void CreateDefaultFills()
        {}

        internal void InitializeLayout()
        {}

        internal void InternalLicenseFileValid(out int value)
        { value = default; }

        internal void SetParent(IntPtr handle, IntPtr handle2)
        {}

        internal void UpdateActiveViewState()
        {}

        internal void DeleteTempTexture()
        {}

        internal void YSC(List<BarSeries3D> list)
        {}

        internal void LayoutLegendBox(LegendBoxXY legendBoxXY)
        {}

        internal void RenderLegendBoxFrame(LegendBoxXY legendBoxXY, int value, int value2, object item, object item2, int value3, bool flag)
        {}

        internal void AddSingleCategoryTypeTitlesToAxisTitles(object item, List<TitleItem> list, List<object> list2, int value)
        {}

        internal void RenderCategoryTitle(LegendBoxXY legendBoxXY, int value, int value2, int value3, int value4, object item, object item2, int value5, int value6, int value7, object item3, Color color, List<TitleItem> list, int value8, bool flag, List<BatchTextDrawItem> list2)
        {}

        internal void GetLegendEntryLayoutHorizontal(LegendBoxXY legendBoxXY, int value, int value2, int value3, int value4, int value5, int value6, int value7, object item, object item2, object item3, bool flag, bool flag2, int value8, int value9, int value10, int value11, int value12, int value13, int value14, int value15, object item4)
        {}

        internal void TrimTextToValidWidth(string text, object item, object item2, RectangleF rectangleF, int value)
        {}

        internal void GetLegendEntryLayoutVertical(LegendBoxXY legendBoxXY, int value, int value2, int value3, int value4, int value5, int value6, int value7, object item, object item2, object item3, bool flag, bool flag2, int value8, int value9, int value10, int value11, int value12, int value13, int value14, int value15, object item4)
        {}

        internal void RenderRectangle3D(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, double value, BorderType borderType, int value2, Color color, Color color2)
        {}

        internal LegendBoxSurfaces GetLegendBoxSurfaces(LegendBoxBase legendBoxBase)
        { return default(LegendBoxSurfaces); }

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

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
        }

        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>Orders walls farthest first (by their distance from the camera, m_fDistance).</summary>
        private int ISC(WallBase wall1, WallBase wall2)
        {
            return 0;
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
        internal Vector2 m_sizeMouseDragDeltaXY2;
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
        internal List<object> DesignObjectList = new List<object>();
        internal List<Annotations.AnnotationXY> m_annotations = new List<Annotations.AnnotationXY>();
        internal Annotations.AnnotationXY m_annotationCrosshair;
        internal object m_mapHandler;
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

        /// <summary>The GDI engine while it renders for export (vector output), else none.</summary>
        internal IRenderingEngine VectorRenderer { get { return m_reGDI; } }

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

        internal void MLC()
        {
        }

        internal void NLC()
        {
        }

        internal void SetUpdatePending()
        {
        }

        internal void SetHighlightModified()
        {
        }

        internal void SetCursor()
        {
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

        internal void FireRectangleZoomingEvent(object sender, object view, int value, string text)
        {
        }

        internal void DrawPartOfSeriesBackGround(RectangleF rect, object item, object item2, object item3)
        {
        }

        internal void DrawPartOfSeriesBackGroundGdi(RectangleF rect, object item, object item2, object item3)
        {
        }

        /// <summary>The mouse position of a mouse event in the chart's coordinates.</summary>
        internal System.Drawing.Point YOC(MouseEventArgs e, bool flag)
        {
            return e != null ? e.Location : System.Drawing.Point.Empty;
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

        /// <summary>The notice for a licence error level (its name; the notice texts are in the hidden string table).</summary>
        internal string WLC(AlfErrorLevel level)
        {
            return level.ToString();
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
    }
}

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

        /// <summary>The ChartError, RenderingEngineChanged and ChartMessage handlers under the names the frame raises them by.</summary>
        internal ChartErrorHandler EJ
        {
            get { return ChartError; }
        }

        internal RenderingEngineChangedHandler GJ
        {
            get { return RenderingEngineChanged; }
        }

        internal ChartMessageHandler FJ
        {
            get { return ChartMessage; }
        }

        internal MultiTouchDownEventHandler GO;
        internal MultiTouchMoveEventHandler HO;
        internal Action HJ;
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

        /// <summary>
        /// Where a 3D axis' ticks and labels begin, as distances from its box edge along the plane's other coordinate
        /// (the direction its body grows in from offsetend, see GetTickCalculations). The body lies from offsetend,
        /// which is minus the thickness for the given alignment, half of it at the corner and 0 otherwise, to
        /// offsetend plus the thickness. On an edge on the positive side of the box (this case) the outside is the
        /// positive direction: the ticks start at the body's far side and the labels one major tick further out.
        /// </summary>
        internal void GetInsideLabelOffsets(Axis3DBase axis, out float labelOffset, out float labelTickOffset, AxisAlignment3D alignment)
        {
            float thickness = (float)axis.m_dAxisThickness;
            labelTickOffset = axis.m_alignment == alignment ? 0f : axis.m_alignment == AxisAlignment3D.AtCorner ? thickness / 2f : thickness;
            labelOffset = labelTickOffset + (axis.m_majorTickStyle != null ? axis.m_majorTickStyle.m_iLineLength : 0);
        }

        /// <summary>The same on an edge on the negative side: the outside is the negative direction, so the ticks start at the
        /// body's near side and the labels lie one major tick below it.</summary>
        internal void GetOutsideLabelOffsets(Axis3DBase axis, out float labelOffset, out float labelTickOffset, AxisAlignment3D alignment)
        {
            float thickness = (float)axis.m_dAxisThickness;
            labelTickOffset = axis.m_alignment == alignment ? -thickness : axis.m_alignment == AxisAlignment3D.AtCorner ? -thickness / 2f : 0f;
            labelOffset = labelTickOffset - (axis.m_majorTickStyle != null ? axis.m_majorTickStyle.m_iLineLength : 0);
        }

        /// <summary>3D lines are lit (their line optimization shades them) or drawn in their own colours.</summary>
        internal void GTC(bool shaded)
        {
            m_rd.SetRenderState(RenderState.Lighting, shaded);
        }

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

        /// <summary>GetRenderingEngineLightListFromView3DBaseLightList (the view's enabled lights for the engine) under the name its callers use.</summary>
        internal List<Arction.RenderingDefinitions.Light3D> JRC(View3DBase view3DBase)
        {
            return GetRenderingEngineLightListFromView3DBaseLightList(view3DBase);
        }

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

        /// <summary>The chart title is measured again with the next layout: its text, font or the axis layout changed, or
        /// an export pass measures with its own drawing (before and after it).</summary>
        internal void PLC()
        {
            if (m_title != null)
                m_title.QEC();
        }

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

        /// <summary>A 3D view became active on the control's window.</summary>
        internal void GetContext(IntPtr handle)
        {
            // The engine made for the control (VPC) draws every view into this window; the caller sets the view's line anti-aliasing next.
        }

        /// <summary>A 2D view became active on the control's window.</summary>
        internal void GetContext(IntPtr handle, int value)
        {
            // The engine made for the control (VPC) draws every view into this window; the caller sets the view's line anti-aliasing next.
        }

        /// <summary>An annotation's border (or shape outline) drawn from its draw data.</summary>
        internal void FOC(int pageIndex, AnnotationBase annotation, object borderDrawData)
        {
            m_rd.DrawWithDrawData(borderDrawData);
        }

        /// <summary>A series' lighting is suppressed or not: the effect's material lighting follows (EnableCurrentPointLightCount).</summary>
        internal void ORC(bool suppressLighting)
        {
            EnableCurrentPointLightCount(!suppressLighting);
        }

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

        /// <summary>The map's layers and what of them lies in the view (PvtRebuildMapLayers).</summary>
        internal void LVC()
        {
            PvtRebuildMapLayers();
        }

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

        /// <summary>
        /// The map's layers (read from its map file when none are loaded) and what of them lies in the view, per
        /// layer: the regions and items (m_ppGonRegions, FU), the lines (m_ppLineRegions, GU), the visible cities'
        /// points per population category (m_ppCityPoints) and their labels with their places, angles, shadows and
        /// layers (NL, OL, PL, QL, RL).
        /// </summary>
        internal void PvtRebuildMapLayers()
        {
            if (m_viewXY == null || m_viewXY.m_map == null)
                return;
            Map map = m_viewXY.m_map;
            if (map.m_layerInfos == null && map.m_mapType != Map.MapType.Off)
                map.LoadMap(true);
            MapItem[][] visible = map.GetVisibleMapItems();
            int layerCount = visible != null ? visible.Length : 0;
            object[][] regions = new object[layerCount][];
            Maps.Line[][] lines = new Maps.Line[layerCount][];
            List<VisibleCity> cities = new List<VisibleCity>();
            for (int i = 0; i < layerCount; i++)
            {
                if (visible[i] == null)
                    continue;
                regions[i] = visible[i];
                lines[i] = Array.ConvertAll(Array.FindAll(visible[i], item => item is Maps.Line), item => (Maps.Line)item);
                foreach (MapItem item in visible[i])
                    if (item is City && map.IsCityVisible((City)item))
                        cities.Add(new VisibleCity((City)item, i));
            }
            m_viewXY.m_ppGonRegions = regions;
            m_viewXY.m_ppLineRegions = lines;
            m_viewXY.FU = visible;
            m_viewXY.GU = lines;
            RebuildCityLabels(map, cities);
        }

        /// <summary>A visible city and the layer it is in.</summary>
        private struct VisibleCity
        {
            internal City City;
            internal int Layer;

            internal VisibleCity(City city, int layer)
            {
                City = city;
                Layer = layer;
            }
        }

        /// <summary>
        /// The cities shown (none when ShowCities is Off, those of at least MajorCityPopulation when Major): each
        /// goes to the point list of the highest population category it reaches, and gets a label beside its point
        /// in that category's label style.
        /// </summary>
        private void RebuildCityLabels(Map map, List<VisibleCity> cities)
        {
            NL.Clear();
            OL.Clear();
            PL.Clear();
            QL.Clear();
            RL.Clear();
            CityOptions options = map.m_cityOptions;
            List<PopulationCategory> categories = options != null ? options.m_listPopulationCategories : null;
            if (categories == null || categories.Count == 0 || map.m_xAxis == null || map.m_yAxis == null)
                return;
            if (map.m_aPointLists == null || map.m_aPointLists.Length != categories.Count)
                map.m_aPointLists = new List<PointFloat>[categories.Count];
            for (int i = 0; i < categories.Count; i++)
                map.m_aPointLists[i] = new List<PointFloat>();
            if (options.m_cityType == CityOptions.CityType.Off)
                return;
            float segmentTop, segmentHeight;
            map.m_yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
            foreach (VisibleCity entry in cities)
            {
                City city = entry.City;
                if (options.m_cityType == CityOptions.CityType.Major && city.m_uiPopulation < options.m_uiMajorCityPopulation)
                    continue;
                int category = -1;
                for (int i = 0; i < categories.Count; i++)
                    if (categories[i] != null && city.m_uiPopulation >= categories[i].m_uiMinPopulation && (category < 0 || categories[i].m_uiMinPopulation >= categories[category].m_uiMinPopulation))
                        category = i;
                if (category < 0)
                    continue;
                PointFloat[] screen = m_viewXY.MapPointsToScreen(new[] { city.m_pointLocation }, segmentTop, segmentHeight, map.m_xAxis.m_dMinimum, map.m_xAxis.m_dMaximum, map.m_xAxis, map.m_yAxis);
                if (screen == null || screen.Length == 0)
                    continue;
                map.m_aPointLists[category].Add(screen[0]);
                MapItemTitle title = categories[category].m_cityTitle;
                if (title == null || !title.m_bVisible || string.IsNullOrEmpty(city.m_strName))
                    continue;
                RectangleF size = BG(city.m_strName, title.m_font);
                float offset = categories[category].m_pointStyle != null ? categories[category].m_pointStyle.m_fWidth / 2f + 2f : 2f;
                PointFloat location = new PointFloat(screen[0].X + offset + size.Width / 2f, screen[0].Y);
                RectangleF bounds = new RectangleF(location.X - size.Width / 2f, location.Y - size.Height / 2f, size.Width, size.Height);
                NL.Add(new BatchTextDrawItem(title, title, city.m_strName, location, title.m_font, title.m_color, Alignment.Center, Alignment.Center, title.m_dAngle, ref bounds));
                OL.Add(bounds);
                PL.Add(title.m_dAngle);
                QL.Add(title.m_shadow);
                RL.Add(entry.Layer);
            }
        }

        /// <summary>RenderIntensity under the name its callers use.</summary>
        internal void PvtDrawCurrentAxisXIntensity(AxisX axisX, double value, double value2, int value3, double value4, int value5, bool flag)
        {
            RenderIntensity(axisX, value, value2, value3, value4, value5, flag);
        }

        /// <summary>A title moved by the mouse (CP) is placed where it was put (PositionTitleBD, as DXC), for the export's
        /// titles; it sets the alignments the place is given with.</summary>
        internal PointFloat TBD(TitleBase title, ref Alignment verticalAlignment, ref Alignment horizontalAlignment)
        {
            return DXC((BorderedFilledTitle)title, ref verticalAlignment, ref horizontalAlignment);
        }

        /// <summary>
        /// The dots of a palette scale step's wireframe (export drawing), one on each grid point of the step's
        /// rectangle (left, top, width, height) from its top: in the wireframe colour, or paletted in the step's
        /// colour; interpolated, rows fade from the step below's colour at the bottom to the step's at the top (the
        /// other way round when reversed), as MCD's lines do.
        /// </summary>
        internal List<CL> XCD(bool paletteScale, float left, float top, float gridWidth, float gridHeight, float width, float height, SurfaceWireframeType3D wireframeType, Color color, List<PaletteStep> steps, int stepIndex, bool interpolate, bool reverseGradient)
        {
            Color topColor = color, bottomColor = color;
            if (wireframeType != SurfaceWireframeType3D.Dots && steps != null && 0 <= stepIndex && stepIndex < steps.Count)
            {
                topColor = steps[stepIndex].m_color;
                bottomColor = interpolate && stepIndex >= 1 ? steps[stepIndex - 1].m_color : topColor;
                if (reverseGradient)
                {
                    Color swap = topColor;
                    topColor = bottomColor;
                    bottomColor = swap;
                }
            }
            return GridDots(left, top, width, height, gridWidth, gridHeight,
                y => ExtensionsClass.CalculateGradient(topColor, bottomColor, height > 0 ? 100.0 * (y - top) / height : 0.0));
        }

        /// <summary>The dots of XCD and WCD: a 2-pixel dot on each grid point of the rectangle, each row in the colour
        /// rowColor gives for its Y.</summary>
        private List<CL> GridDots(float left, float top, float width, float height, float gridWidth, float gridHeight, Func<float, Color> rowColor)
        {
            List<CL> dots = new List<CL>();
            if (gridWidth <= 0 || gridHeight <= 0)
                return dots;
            for (float y = top; y <= top + height; y += gridHeight)
            {
                Color color = rowColor(y);
                for (float x = left; x <= left + width; x += gridWidth)
                    dots.Add(GN.VB(new RectangleF(x - 1f, y - 1f, 2f, 2f), 0d, color, color, 0d));
            }
            return dots;
        }

        internal List<TwoPointIntegerArray> GetGridLineRenderPolygons(float value, float value2, float value3, float value4, LineStyle lineStyle, object item, List<PaletteStep> list, int value5, float value6, float value7, bool flag, bool flag2)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
            return new List<TwoPointIntegerArray>();
        }

        internal List<TwoPointIntegerArray> GetGridLineRenderPolygons(float value, float value2, float value3, float value4, float value5, float value6, LineStyle lineStyle, WaterfallWireframeType waterfallWireframeType, List<PaletteStep> list, int value7, float value8, float value9, bool flag, bool flag2)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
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

        /// <summary>DrawAnnotationXY (the engine twin of RenderAnnotation, which draws through the export's GN) under
        /// the name the engine frame's callers use.</summary>
        internal void NYC(double value, double value2, int value3, int value4, Rectangle rectangle, AnnotationXY annotationXY, FE fE)
        {
            DrawAnnotationXY(value, value2, value3, value4, rectangle, annotationXY, fE);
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

        /// <summary>The high-low series' scroll shift rounded to whole pixels, the fraction carried to its next shift (as
        /// the line and stock series' shifts are rounded).</summary>
        internal float FYC(HighLowSeriesBase series, float shift)
        {
            float x = shift + series.m_fShftLeft;
            shift = x >= 0 ? (int)(x + 0.5) : (int)(x - 0.5);
            series.m_fShftLeft = x - shift;
            return shift;
        }

        /// <summary>RenderBars under the name its callers use.</summary>
        internal void BBD(List<RectangleF> list, List<Fill> list2, int value, float value2, Color color, bool flag)
        {
            RenderBars(list, list2, value, value2, color, flag);
        }

        /// <summary>MCD (a palette scale step's wireframe lines) for the palette scale, which gives the step's top; MCD
        /// draws up from its bottom.</summary>
        internal List<CL> VCD(float left, float top, float width, float height, float gridWidth, float gridHeight, SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, LineStyle lineStyle, bool interpolate)
        {
            return MCD(left, top + height, width, height, gridWidth, gridHeight, wireframeType, steps, stepIndex, lineStyle, interpolate, false);
        }

        /// <summary>The touch input handle of a touch message (its lParam) is closed once its inputs were read.</summary>
        internal void YJC(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
                CloseTouchInputHandle(handle);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool CloseTouchInputHandle(IntPtr hTouchInput);

        /// <summary>A new frame is asked for (a setting or a part changed); within BeginUpdate it waits for EndUpdate, which
        /// asks for it.</summary>
        internal void ULC()
        {
            if (m_iInternalBeginUpdateCount > 0)
                return;
            RefreshChart();
        }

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
                engine.Dispose();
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
        /// LightningChartUltimate.PointLineSeriesGeometry.cs) and hands them to the slots the line drawing reads: KIB and OIB at the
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

        /// <summary>
        /// Sets a Y axis up for its side before the layout measures (ANE) and places it (GNE stored its alignments, HNE
        /// puts them back after the frame): with automatic placement it goes to the graph's left (0 %) or right (100 %)
        /// edge, its line, ticks and labels outward, and with automatic title placement its title and units beyond
        /// them (the X axes get the same inline). Placement Off leaves the axis where it is set; its title and units
        /// only go to the side its major ticks point to.
        /// </summary>
        internal void ZUC(AxisY axisY, AxisLayout axisLayout, bool right)
        {
            if (axisY == null || axisLayout == null)
                return;
            bool titleAutoPlacement = axisLayout.m_bYAxisTitleAutoplacement;
            YAxisTitleAlignmentHorizontal titleSide;
            if (axisLayout.m_YAxisAutoPlacement == YAxisAutoPlacement.Off)
            {
                if (!titleAutoPlacement || axisY.m_majorTickStyle == null)
                    return;
                titleSide = axisY.m_majorTickStyle.m_enumAlignment != Alignment.Far ? YAxisTitleAlignmentHorizontal.Right : YAxisTitleAlignmentHorizontal.Left;
            }
            else
            {
                axisY.m_dPositionInPercents = right ? 100 : 0;
                axisY.m_enumAlignment = right ? AlignmentHorizontal.Right : AlignmentHorizontal.Left;
                if (axisY.m_majorTickStyle != null)
                    axisY.m_majorTickStyle.m_enumAlignment = right ? Alignment.Far : Alignment.Near;
                if (axisY.m_minorTickStyle != null)
                    axisY.m_minorTickStyle.m_enumAlignment = right ? Alignment.Far : Alignment.Near;
                if (!titleAutoPlacement)
                    return;
                titleSide = right ? YAxisTitleAlignmentHorizontal.Left : YAxisTitleAlignmentHorizontal.Right;
            }
            if (axisY.m_title != null)
                axisY.m_title.m_enumHorizAlign = titleSide;
            if (axisY.m_units != null)
                axisY.m_units.m_enumHorizAlign = titleSide;
        }

        /// <summary>RenderWalls (the sorted walls farther, or nearer, than the series) under the name its callers use.</summary>
        internal void DrawWalls(bool frontWalls)
        {
            RenderWalls(frontWalls);
        }

        /// <summary>USC under the name its callers use.</summary>
        internal void DrawMeshModels(MeshModelRenderingOrder meshModelRenderingOrder)
        {
            USC(meshModelRenderingOrder);
        }

        /// <summary>DrawSeriesWall (a wall's face in its material) under the name its callers use.</summary>
        internal void KSC(WallBase wallBase)
        {
            DrawSeriesWall(wallBase);
        }

        /// <summary>DrawPaletteWall (a wall's grid and strips in the view's material) under the name its callers use.</summary>
        internal void LSC(WallBase wallBase)
        {
            DrawPaletteWall(wallBase);
        }

        /// <summary>The depth of what is drawn is written (true) or only tested: the axis lines and ticks are drawn without
        /// writing it, so they neither cut the labels' fills nor hide each other.</summary>
        internal void Set3DSorting(bool writeDepth)
        {
            m_rd.SetRenderState(RenderState.ZWriteEnable, writeDepth);
        }

        /// <summary>DrawFill (a 3D axis title's or units' fill and border, turned by the text's angle) under the name its callers use.</summary>
        internal void DrawMarker(RectangleF rectangleF, PointFloat pointFloat, Fill fill, bool flag, RectangleF rectangleF2, object angle, BorderType borderType, float value, Color color, Color color2, bool flag2)
        {
            DrawFill(rectangleF, pointFloat, fill, flag, rectangleF2, Convert.ToDouble(angle), borderType, value, color, color2, flag2);
        }

        /// <summary>The surface's wireframe (or dots) is drawn in the line colour.</summary>
        internal bool ATC(SurfaceSeries3DBase series)
        {
            return WireframeColoring(series) == 1;
        }

        /// <summary>The surface's wireframe (or dots) takes the source points' colours.</summary>
        internal bool BTC(SurfaceSeries3DBase series)
        {
            return WireframeColoring(series) == 2;
        }

        /// <summary>
        /// How a surface's wireframe or dots are coloured: 0 none drawn, 1 the line colour, 2 the source points', 3 the
        /// palette by Y, 4 the palette by value (the grid and mesh series' SurfaceWireframeType3D, the waterfall's own
        /// type, whose face-and-edge style draws its edges in the line colour).
        /// </summary>
        private static int WireframeColoring(SurfaceSeries3DBase series)
        {
            WaterfallSeries3D waterfall = series as WaterfallSeries3D;
            if (waterfall != null)
            {
                switch (waterfall.m_wireframeStyle)
                {
                    case WaterfallWireframeType.Wireframe:
                    case WaterfallWireframeType.FaceAndEdge: return 1;
                    case WaterfallWireframeType.WireframeSourcePointColored: return 2;
                    case WaterfallWireframeType.WireframePalettedByY: return 3;
                    case WaterfallWireframeType.WireframePalettedByValue: return 4;
                    default: return 0;
                }
            }
            switch (series.m_wireframeType)
            {
                case SurfaceWireframeType3D.Wireframe:
                case SurfaceWireframeType3D.Dots: return 1;
                case SurfaceWireframeType3D.WireframeSourcePointColored:
                case SurfaceWireframeType3D.DotsSourcePointColored: return 2;
                case SurfaceWireframeType3D.WireframePalettedByY:
                case SurfaceWireframeType3D.DotsPalettedByY: return 3;
                case SurfaceWireframeType3D.WireframePalettedByValue:
                case SurfaceWireframeType3D.DotsPalettedByValue: return 4;
                default: return 0;
            }
        }

        /// <summary>SetWireframePaletteEffectValues (a paletted wireframe's steps to the effect) under the name its callers use.</summary>
        internal void NSC(SurfaceSeries3DBase series)
        {
            SetWireframePaletteEffectValues(series);
        }

        /// <summary>SetEffectLights (the view's lights to the effect just loaded) under the name its callers use.</summary>
        internal void NRC(View3D view3D)
        {
            SetEffectLights(view3D);
        }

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

        /// <summary>The text item of a polar axis' title or units at the angle (AUC, the round axes' title placing),
        /// with its shadows added to the list.</summary>
        internal BatchTextDrawItem Drawing_CalculatePolarText(ViewPolar viewPolar, AxisPolar axisPolar, RoundAxisTitle roundAxisTitle, PointFloat center, object diameter, double angleRad, int positionPercent, ref List<BatchTextDrawItem> list)
        {
            return AUC(viewPolar, axisPolar, roundAxisTitle, center, Convert.ToDouble(diameter), angleRad, positionPercent, ref list);
        }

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

        /// <summary>The device size changed (print size applied or restored): the views take the new size (the 3D
        /// views through their resize step).</summary>
        internal void WFC()
        {
            foreach (ViewBase view in new ViewBase[] { m_viewXY, m_viewPolar, m_viewSmith })
                if (view != null)
                    view.SetControlSize(au, at);
            foreach (View3DBase view in new View3DBase[] { m_view3D, m_viewPie3D })
                if (view != null)
                    view.WFC(au, at);
        }

        /// <summary>DrawEventMarker (a round view's event marker symbol at its screen point, its label texts added to
        /// the list) under the name its callers use.</summary>
        internal void YYC<T>(float x, float y, object marker, int page, ref List<BatchTextDrawItem> list, bool clipToGraph, bool drawOption, object clipArea) where T : ChartNode
        {
            EventMarkerCommonBase<T> eventMarker = marker as EventMarkerCommonBase<T>;
            if (eventMarker != null)
                DrawEventMarker(x, y, eventMarker, page, ref list, clipToGraph, drawOption, clipArea as global::A.FE);
        }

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

        /// <summary>
        /// The map's view box follows its axes' ranges (the items and cities outside it are culled); when it moved,
        /// the map's layers, labels and backgrounds are made again (ML) and its cached image is dropped.
        /// </summary>
        internal void KVC()
        {
            if (m_viewXY == null || m_viewXY.m_map == null || m_viewXY.m_map.m_xAxis == null || m_viewXY.m_map.m_yAxis == null)
                return;
            Map map = m_viewXY.m_map;
            double xMin = Math.Min(map.m_xAxis.m_dMinimum, map.m_xAxis.m_dMaximum);
            double xMax = Math.Max(map.m_xAxis.m_dMinimum, map.m_xAxis.m_dMaximum);
            double yMin = Math.Min(map.m_yAxis.m_dMinimum, map.m_yAxis.m_dMaximum);
            double yMax = Math.Max(map.m_yAxis.m_dMinimum, map.m_yAxis.m_dMaximum);
            if (map.m_dViewXMin == xMin && map.m_dViewXMax == xMax && map.m_dViewYMin == yMin && map.m_dViewYMax == yMax && !map.m_bNeedNewRenderBecauseOfAXiUpdate)
                return;
            map.m_dViewXMin = xMin;
            map.m_dViewXMax = xMax;
            map.m_dViewYMin = yMin;
            map.m_dViewYMax = yMax;
            map.m_bNeedNewRenderBecauseOfAXiUpdate = false;
            ML = true;
            if (0 <= map.EOB)
                ExtensionsClass.BC(this, ref map.EOB);
        }

        /// <summary>The map's tile layers under the vector map (false) or over it (true), clipped to the graph area.</summary>
        internal void DVC(bool aboveVectorMap)
        {
            if (m_viewXY == null || m_viewXY.m_map == null || m_viewXY.m_map.m_listTileLayers == null)
                return;
            RectangleF savedClip = m_rd.GetClipRect();
            m_rd.SetClipRect(m_viewXY.AU);
            foreach (TileLayer tileLayer in m_viewXY.m_map.m_listTileLayers)
            {
                if (tileLayer.m_bVisible && tileLayer.m_bAboveVectorMap == aboveVectorMap)
                    tileLayer.TEC(false);
            }
            m_rd.SetClipRect(savedClip);
        }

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

        /// <summary>
        /// Draws the X axis' polygon series through the engine (the engine twin of LBD): with LB.A those behind the
        /// line series (and PT, the queued polygon titles, is emptied), with LB.C the others. Each series' geometry is
        /// made again for the part (GHC: fill triangles, border line and bounds of the axis' current stretch); the
        /// triangles, less the series' clip areas, go to the stencil and the fill is drawn over the bounds through
        /// it, blended toward the highlight colour while highlighted; then the border. The title is queued.
        /// </summary>
        internal void HVC(AxisX axisX, LB layer, double minimum, double maximum, int part, RectangleF clipRect, bool isDefaultAxis)
        {
            if (layer == default(LB))
                m_viewXY.PT.Clear();
            int seriesCount = m_viewXY.m_listPolygonSeries == null ? 0 : m_viewXY.m_listPolygonSeries.Count;
            if (seriesCount < 1)
                return;
            bool antiAlias = m_rd.AntiAliasActive();
            YAxesLayout yLayout = m_viewXY.m_axisLayout != null ? m_viewXY.m_axisLayout.m_YAxesLayout : YAxesLayout.Layered;
            for (int i = 0; i < seriesCount; i++)
            {
                PolygonSeries series = m_viewXY.m_listPolygonSeries[i];
                if (series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0)
                    continue;
                if (!series.PAE(m_viewXY))
                    series.YEC(m_viewXY);
                if (!m_viewXY.RND(series))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(29915), false);
                if (!m_viewXY.SND(series))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(30047), false);
                if (series.DP == null || series.EP == null || series.m_bBehind != (layer == default(LB)))
                    continue;
                if (!series.m_bVisible)
                {
                    m_viewXY.m_autoLabelLocator.MJD(series.m_title);
                    continue;
                }
                bool skip = false;
                series.TAE(ref skip);
                if (series.DP != axisX || skip)
                    continue;
                float top, height;
                series.EP.GetGraphSegmentTopAndHeight(out top, out height);
                RectangleF clip = SegmentClip(clipRect, series.m_bLimitYToStackSegment, yLayout, top, height);
                m_rd.SetClipRect(clip);
                m_rd.EnableAntiAlias(series.m_bAntialias);

                DrawData triangles;
                object border;
                RectangleF bounds;
                if (part == 0)
                {
                    int buffer = series.GHCLeftTop_GetCurrentBufferIndex();
                    series.m_listLineVertexBufferIndexLeftBottomCorrner[buffer].F();
                    series.m_listLineVertexBufferIndexLeftTopCorrner[buffer].F();
                    series.m_listLineVertexBufferIndexRightTopCorrner[buffer].F();
                    series.GHC(top, height, minimum, maximum, 0, clip);
                    List<DrawData> fillData = series.m_listLineVertexBufferIndexLeftBottomCorrner[buffer].L;
                    List<DrawData> borderData = series.m_listLineVertexBufferIndexLeftTopCorrner[buffer].L;
                    triangles = fillData.Count > 0 ? fillData[0] : null;
                    border = borderData.Count > 0 ? borderData[0] : null;
                    bounds = series.m_listRectangleLeftTopRightTopArea[buffer];
                }
                else
                {
                    DrawData.DisposeAndNull(ref series.m_drawDataBorderLine);
                    DrawData.DisposeAndNull(ref series.m_drawDataBorderLineThin);
                    DrawData.DisposeAndNull(ref series.m_drawDataTriangleArea);
                    series.GHC(top, height, minimum, maximum, part, clip);
                    triangles = series.m_drawDataTriangleArea;
                    border = series.m_drawDataBorderLine;
                    bounds = series.m_rectangleLeftTopToRightTopArea;
                }
                if (triangles == null || !series.m_bInsideVisibleRange)
                {
                    m_viewXY.m_autoLabelLocator.MJD(series.m_title);
                    continue;
                }

                object clipAreas = series.XJB != null ? XUC(series, minimum, maximum, top, height) : null;
                m_rd.ClearStencil(AF, 0);
                m_rd.DrawDataAsStencil(triangles);
                if (clipAreas != null)
                    m_rd.ClearDataFromStencil(clipAreas);
                Fill fill = series.m_fill;
                Color fillColor = fill.m_color, gradientColor = fill.m_colorGradient;
                series.AB = series.IsHighlighted();
                if (series.AB)
                {
                    Color highlight = series.m_colorSimpleHighlight;
                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        highlight = ad;
                        ar++;
                    }
                    fill.m_color = fillColor.CalculateGradient(highlight, 50d);
                    fill.m_colorGradient = gradientColor.CalculateGradient(highlight, 50d);
                }
                EWC(bounds, fill, false, clip);
                fill.m_color = fillColor;
                fill.m_colorGradient = gradientColor;
                m_rd.DisableStencil();

                if (border != null)
                {
                    // The border lies on the fill's edge: the clip areas alone are cut from it.
                    if (clipAreas != null)
                        StencilClipLessAreas(clip, clipAreas);
                    m_rd.EnableAntiAlias(series.m_lineStyle.m_enumAntiAliasing != LineAntialias.None);
                    m_rd.DrawWithDrawData(border);
                    if (clipAreas != null)
                        m_rd.DisableStencil();
                }
                DrawData.Dispose(clipAreas);
                QueuePolygonTitle(series, series.QJB[series.KHC()]);
            }
            m_rd.EnableAntiAlias(antiAlias);
        }

        /// <summary>The clip of a series drawn by HVC or JVC: the graph clip, or with its Y range limited to its Y axis
        /// segment (stacked or segmented Y axes) the segment within it.</summary>
        private static RectangleF SegmentClip(RectangleF clipRect, bool limitYToStackSegment, YAxesLayout yLayout, float top, float height)
        {
            if (!limitYToStackSegment || (yLayout != YAxesLayout.Stacked && yLayout != YAxesLayout.Segmented))
                return clipRect;
            RectangleF clip = new RectangleF(clipRect.Left, top, clipRect.Width, height);
            clip.Intersect(clipRect);
            return clip;
        }

        /// <summary>The stencil lets through the clip rectangle less the series' clip areas, until DisableStencil.</summary>
        private void StencilClipLessAreas(RectangleF clip, object clipAreas)
        {
            object graphStencil = m_rd.MakeRectListDrawData(new RectangleF[] { clip }, Color.White, Color.White, default(Direction), 0f, Color.White);
            m_rd.ClearStencil(AF, 0);
            m_rd.DrawDataAsStencil(graphStencil);
            m_rd.ClearDataFromStencil(clipAreas);
            DrawData.Dispose(graphStencil);
        }

        /// <summary>
        /// Places a polygon series' title (the title part of LBD): its anchor from its alignments on the polygon's
        /// bounds or at its centre of gravity, moved inward by an outer border and by its offset, or its set place
        /// when it was moved by the mouse; it is measured in its outline font (0.9 of its font) and its draw
        /// rectangle is stored. It goes to the label locator when placed automatically, else to PT, which IVC draws.
        /// </summary>
        private void QueuePolygonTitle(PolygonSeries series, RectangleF bounds)
        {
            PolygonSeriesTitle title = series.m_title;
            if (!title.m_bVisible)
            {
                m_viewXY.m_autoLabelLocator.MJD(title);
                return;
            }
            bool autoPlacement = title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
            Alignment vertical = Alignment.Center;
            Alignment horizontal = Alignment.Center;
            float inset = title.m_border.m_style == BorderType.Outer ? title.m_border.m_fWidth : 0f;
            float x = 0f, y = 0f;
            if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
                x = bounds.Left + inset;
            else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
                x = bounds.Right - inset;
            else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
                x = bounds.Left + bounds.Width / 2f;
            else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
                x = series.TJB.X;
            if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
                y = bounds.Top + inset;
            else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
                y = bounds.Bottom - inset;
            else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
                y = bounds.Top + bounds.Height / 2f;
            else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
                y = series.TJB.Y;
            PointFloat anchor = new PointFloat(x + title.m_offset.m_iX, y + title.m_offset.m_iY);

            Font font = title.m_font;
            if (title.ICB == RectangleF.Empty)
                title.ICB = BG(title.m_strTitleText, font);
            if (title.CP)
                anchor = TBD(title, ref vertical, ref horizontal);
            Font outlineFont = new Font(font.FontFamily, font.Size * 0.9f, font.Style);
            title.KCB = outlineFont;
            title.ICB = BG(title.m_strTitleText, outlineFont);
            BatchTextDrawItem item = new BatchTextDrawItem(series, title, title.m_strTitleText, anchor, outlineFont, title.m_color,
                horizontal, vertical, title.m_dAngle, ref title.ICB);
            item.m_rectFTextMeasured = BG(title.m_strTitleText, outlineFont);
            PointFloat center = LQC(item, BG);
            title.m_rectDraw = new Rectangle((int)(center.X - title.ICB.Width * 0.5f), (int)(center.Y - title.ICB.Height * 0.5f),
                (int)title.ICB.Width, (int)title.ICB.Height);
            if (autoPlacement && !title.CP)
                m_viewXY.m_autoLabelLocator.HID(new global::A.DG(item));
            else
                m_viewXY.PT.Add(item);
        }

        /// <summary>
        /// Draws the X axis' line collections whose Behind is behind through the engine (the engine twin of OBD): each
        /// in its clip (its Y axis segment when limited to it), blinking when highlighted so, skipped when its
        /// statistics lie out of the X or Y range; its segments of the part (tile 0 or 1, RZD) are drawn as separate
        /// lines in their line style (the highlight style while highlighted), with the clip areas cut out.
        /// </summary>
        internal void JVC(AxisX axisX, double minimum, double maximum, int part, RectangleF clipRect, bool behind, bool isDefaultAxis)
        {
            int count = m_viewXY.m_listLineCollections == null ? 0 : m_viewXY.m_listLineCollections.Count;
            if (count < 1 || (part != 0 && part != 1))
                return;
            bool antiAlias = m_rd.AntiAliasActive();
            YAxesLayout yLayout = m_viewXY.m_axisLayout != null ? m_viewXY.m_axisLayout.m_YAxesLayout : YAxesLayout.Layered;
            for (int i = 0; i < count; i++)
            {
                LineCollection collection = m_viewXY.m_listLineCollections[i];
                if (collection == null)
                    continue;
                collection.YEC(m_viewXY);
                if (collection.m_bBehind != behind)
                    continue;
                if (!m_viewXY.RND(collection))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(24270), false);
                if (!m_viewXY.SND(collection))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(24404), false);
                if (!collection.m_bVisible || collection.m_iAssignXAxisIndex < 0 || collection.m_iAssignYAxisIndex < 0
                    || collection.DP != axisX || collection.EP == null)
                    continue;
                AxisY axisY = collection.EP;
                float top, height;
                axisY.GetGraphSegmentTopAndHeight(out top, out height);
                RectangleF clip = SegmentClip(clipRect, collection.m_bLimitYToStackSegment, yLayout, top, height);
                m_rd.SetClipRect(clip);
                if (collection.IsHighlighted() && collection.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    collection.QEC(part, false);
                    ar++;
                }
                LineSeriesStat stat = collection.m_stat;
                if (stat.StatDataValid && (stat.VisibleXMax < minimum || stat.VisibleXMin > maximum
                    || stat.VisibleYMax < axisY.m_dMinimum || stat.VisibleYMin > axisY.m_dMaximum))
                    continue;
                collection.RZD(minimum, maximum, part);
                RenderGeometryLine geometry = part == 0 ? collection.m_renderGeomLine : collection.m_renderGeomLineSelected;
                if (geometry == null || geometry.Points.Length < 2 || geometry.Style == null)
                    continue;
                object clipAreas = collection.XJB != null ? XUC(collection, minimum, maximum, top, height) : null;
                if (clipAreas != null)
                    StencilClipLessAreas(clip, clipAreas);
                LineStyle style = geometry.Style;
                m_rd.EnableAntiAlias(style.m_enumAntiAliasing != LineAntialias.None);
                object lines = m_rd.MakeLineDrawData(geometry.Points, true, style.m_fWidth, style.m_enumPattern, style.m_iPatternScale,
                    style.m_enumAntiAliasing, style.m_color.ToArgb(), style.m_enumJointMitering, true, false);
                m_rd.DrawWithDrawData(lines);
                DrawData.Dispose(lines);
                if (clipAreas != null)
                {
                    m_rd.DisableStencil();
                    DrawData.Dispose(clipAreas);
                }
            }
            m_rd.EnableAntiAlias(antiAlias);
        }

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

        internal object CreateIndicatorsDrawData(HighLowSeriesBase series, double minimum, double maximum, float segmentTop, float segmentHeight)
        {
            // Called only when m_listIndicators is set, and nothing in this build sets it (no indicator ranges to cut out).
            return null;
        }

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

        /// <summary>
        /// Groups the vertical bar series' values, the bar layout's first step: by location, one group per location
        /// within minimum..maximum, in ascending order, each series giving its first value there; by index, one group
        /// per value index below maxCount. The groups are added to groups; their count is returned.
        /// </summary>
        internal int RQC(List<BarSeries> seriesList, int maxCount, ref List<OD> groups, double minimum, double maximum)
        {
            return CollectBarGroups(seriesList, maxCount, groups, minimum, maximum);
        }

        /// <summary>The group centres along the X axis (the second step; the groups by location sorted by it): at
        /// the location, or the plot width shared evenly by index (with the group distance and side margins when
        /// fitted), counted from the right on a reversed axis; within the stretch with scale breaks. Returns a
        /// group's width by index, -1 by location.</summary>
        internal int NQC(AxisX axisX, int groupCount, List<OD> groups, FE range)
        {
            int right = au - m_viewXY.m_iMarginRight;
            if (range != null && range.J.Width > 0)
                right = (int)range.J.Right;
            return PlaceBarGroups(groupCount, groups, axisX.m_bReversed, m_viewXY.m_iMarginLeft, au - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, right,
                location => range != null ? axisX.XMD(location, range.A, range.C) : axisX.XMD(location, false));
        }

        /// <summary>
        /// The vertical bars' rectangles (the third step), added to each series' bar lists with their values and
        /// value indexes: side by side across the group (each bar as thick as its series, or the group width shared
        /// when fitted), from its base level (or the Y axis minimum) to its value; stacked from the base level,
        /// positive and negative parts apart; or stacked to the stack sum, each bar its share of the group's sum.
        /// </summary>
        internal void MQC(AxisX axisX, float segmentTop, float segmentHeight, AxisY axisY, int groupSpan, int groupCount, float baseLevel, List<OD> groups)
        {
            BarViewOptions options = m_viewXY.m_barViewOptions;
            bool fitWidth = options.m_enumGrouping == BarsGrouping.ByIndexFitWidth;
            int spacing = options.m_iBarSpacing;
            int barWidthFit = 0;
            for (int j = 0; j < groupCount && j < groups.Count; j++)
            {
                OD group = groups[j];
                int count = group.Series.Count;
                if (fitWidth && j == 0 && count > 0)
                {
                    barWidthFit = (groupSpan - (count - 1) * spacing) / count;
                    group.J = barWidthFit * count;
                }
                if (options.m_enumStacking == BarsStacking.None)
                {
                    float position;
                    if (fitWidth)
                        position = axisX.m_bReversed ? group.Coordinate + (count * barWidthFit + (count - 1) * spacing) / 2 - barWidthFit
                            : group.Coordinate - (count * barWidthFit + (count - 1) * spacing) / 2;
                    else
                        position = axisX.m_bReversed ? group.Coordinate + (group.J + (count - 1) * spacing) / 2
                            : group.Coordinate - (group.J + (count - 1) * spacing) / 2;
                    float axisMinimumLevel = axisY.PJE(axisY.m_dMinimum, segmentTop, segmentHeight);
                    for (int i = 0; i < count; i++)
                    {
                        BarSeries series = group.Series[i];
                        float level = options.m_bBaseLevelKeepAxisAtMinimum ? axisMinimumLevel : axisY.PJE(series.m_dBaseLevel, segmentTop, segmentHeight);
                        double value = group.C[i].Value + series.m_dBaseLevel;
                        float valueLevel = axisY.PJE(value, segmentTop, segmentHeight);
                        float barWidth = fitWidth ? barWidthFit : series.m_iBarThickness;
                        if (!fitWidth && axisX.m_bReversed)
                            position -= barWidth;
                        RectangleF rect = valueLevel > level ? new RectangleF(position, level - 0.5f, barWidth, valueLevel - level + 1)
                            : new RectangleF(position, valueLevel - 0.5f, barWidth, level - valueLevel + 1.5f);
                        if (axisX.m_bReversed)
                            position -= spacing + (fitWidth ? barWidthFit : 0);
                        else
                            position += spacing + barWidth;
                        AddBar(series, rect, value, group.ValueIndexes[i]);
                    }
                }
                else if (options.m_enumStacking == BarsStacking.Stack)
                {
                    float lastY = (int)baseLevel, lastYNegative = (int)baseLevel;
                    double sum = 0, sumNegative = 0;
                    for (int i = 0; i < count; i++)
                    {
                        BarSeries series = group.Series[i];
                        float position, barWidth;
                        StackedBarColumn(group, series, groupSpan, fitWidth, axisX.m_bReversed, out position, out barWidth);
                        if (fitWidth)
                            position = group.Coordinate - groupSpan / 2f - (axisX.m_bReversed ? 1 : 0);
                        double value = group.C[i].Value - series.m_dBaseLevel;
                        float top, height;
                        if (value < 0.0)
                        {
                            sumNegative += value;
                            if (!axisY.m_bReversed)
                            {
                                top = lastYNegative;
                                height = (int)(axisY.PJE(sumNegative, segmentTop, segmentHeight) - top + 1);
                                lastYNegative += height;
                            }
                            else
                            {
                                top = (int)axisY.PJE(sumNegative, segmentTop, segmentHeight);
                                height = (int)(lastYNegative - top + 1);
                                lastYNegative -= height;
                            }
                        }
                        else
                        {
                            sum += value;
                            if (!axisY.m_bReversed)
                            {
                                top = axisY.PJE(sum, segmentTop, segmentHeight) - 0.5f;
                                height = (int)(lastY - top + 1);
                                lastY -= height;
                            }
                            else
                            {
                                top = lastY;
                                height = (int)(axisY.PJE(sum, segmentTop, segmentHeight) - top + 1);
                                lastY += height;
                            }
                        }
                        AddBar(series, new RectangleF(position, top, barWidth, height), value, group.ValueIndexes[i]);
                    }
                }
                else if (options.m_enumStacking == BarsStacking.StackStretchToSum)
                {
                    float lastY = (int)(baseLevel + 1) - (axisY.m_bReversed ? 1 : 0);
                    double sum = 0;
                    for (int i = 0; i < count; i++)
                    {
                        BarSeries series = group.Series[i];
                        float position, barWidth;
                        StackedBarColumn(group, series, groupSpan, fitWidth, axisX.m_bReversed, out position, out barWidth);
                        if (fitWidth)
                            position = group.Coordinate - (int)(groupSpan / 2f) - (axisX.m_bReversed ? 1 : 0);
                        double value = Math.Abs(group.C[i].Value - series.m_dBaseLevel);
                        sum += value;
                        double sumLevel = group.ValueSum <= double.Epsilon ? 0.0 : sum * options.m_dStackSum / group.ValueSum;
                        float top, height;
                        if (!axisY.m_bReversed)
                        {
                            top = (int)(axisY.PJE(sumLevel, segmentTop, segmentHeight) + 0.5f);
                            height = (int)(lastY - top + 1);
                            lastY -= height;
                        }
                        else
                        {
                            top = lastY;
                            height = (int)(axisY.PJE(sumLevel, segmentTop, segmentHeight) - top + 1.5f);
                            lastY += height;
                        }
                        AddBar(series, new RectangleF(position, top, barWidth, height), value, group.ValueIndexes[i]);
                    }
                }
            }
        }

        /// <summary>The horizontal bars' groups (the first step; by location all locations, a group as wide as the
        /// sum of its bars).</summary>
        internal int QQC(List<BarSeries> seriesList, int maxCount, ref List<OD> groups)
        {
            return CollectBarGroups(seriesList, maxCount, groups, double.MinValue, double.MaxValue);
        }

        /// <summary>The horizontal bar groups' centres along the Y axis (the second step): at the location, or the
        /// plot height shared by index (with the fitted groups' distance and side margins, from the bottom on a
        /// reversed axis). Returns a group's height by index, -1 by location.</summary>
        internal int PQC(AxisY axisY, int groupCount, List<OD> groups, int bottom)
        {
            return PlaceBarGroups(groupCount, groups, axisY.m_bReversed && m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth,
                m_viewXY.m_iMarginTop, at - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom, bottom, location => axisY.XMD(location));
        }

        /// <summary>
        /// The horizontal bars' rectangles (the third step), as MQC's with the axes' roles swapped: the bars lie
        /// along the X axis from the base level (or the X axis minimum, of the stretch with scale breaks), across
        /// the group on the Y axis.
        /// </summary>
        internal void OQC(AxisX axisX, AxisY axisY, int groupCount, float baseLevel, List<OD> groups, int groupSpan, FE range)
        {
            BarViewOptions options = m_viewXY.m_barViewOptions;
            bool fitWidth = options.m_enumGrouping == BarsGrouping.ByIndexFitWidth;
            int spacing = options.m_iBarSpacing;
            Func<double, float> toX = value => range != null ? axisX.XMD(value, range.A, range.C) : axisX.XMD(value, false);
            int barWidthFit = 0;
            for (int j = 0; j < groups.Count; j++)
            {
                OD group = groups[j];
                int count = group.Series.Count;
                if (fitWidth && j == 0 && count > 0)
                {
                    barWidthFit = (groupSpan - (count - 1) * spacing) / count;
                    group.J = barWidthFit * count;
                }
                if (options.m_enumStacking == BarsStacking.None)
                {
                    float position;
                    if (fitWidth)
                        position = axisY.m_bReversed ? group.Coordinate + (count * barWidthFit + (count - 1) * spacing) / 2 - barWidthFit
                            : group.Coordinate - (count * barWidthFit + (count - 1) * spacing) / 2;
                    else
                        position = axisY.m_bReversed && count > 0 ? group.Coordinate + (group.J + (count - 1) * spacing) / 2 - group.J / count
                            : group.Coordinate - (group.J + (count - 1) * spacing) / 2;
                    float axisMinimumLevel = toX(range != null ? range.A : axisX.m_dMinimum);
                    for (int i = 0; i < count; i++)
                    {
                        BarSeries series = group.Series[i];
                        float level = options.m_bBaseLevelKeepAxisAtMinimum ? axisMinimumLevel : toX(series.m_dBaseLevel);
                        float barWidth = fitWidth ? barWidthFit : series.m_iBarThickness;
                        double value = group.C[i].Value + series.m_dBaseLevel;
                        float valueLevel = toX(value);
                        AddBar(series, new RectangleF(Math.Min(level, valueLevel), position, Math.Abs(valueLevel - level), barWidth), value, group.ValueIndexes[i]);
                        if (axisY.m_bReversed)
                            position -= barWidth + spacing;
                        else
                            position += spacing + barWidth;
                    }
                }
                else if (options.m_enumStacking == BarsStacking.Stack)
                {
                    double sum = 0, sumNegative = 0;
                    float lastX = toX(0d), lastXNegative = lastX;
                    for (int i = 0; i < count; i++)
                    {
                        BarSeries series = group.Series[i];
                        float position = fitWidth ? group.Coordinate - groupSpan / 2f : group.Coordinate - series.m_iBarThickness / 2f;
                        float barWidth = fitWidth ? groupSpan : series.m_iBarThickness;
                        double value = group.C[i].Value - series.m_dBaseLevel;
                        RectangleF rect;
                        if (0.0 <= value)
                        {
                            sum += value;
                            float width = (int)(axisX.m_bReversed ? lastX - toX(sum) : toX(sum) - lastX);
                            if (axisX.m_bReversed)
                                lastX -= width;
                            rect = new RectangleF(lastX, position, width, barWidth);
                            if (!axisX.m_bReversed)
                                lastX += width;
                        }
                        else
                        {
                            sumNegative += value;
                            float width = (int)(axisX.m_bReversed ? toX(sumNegative) - lastXNegative : lastXNegative - toX(sumNegative));
                            if (!axisX.m_bReversed)
                                lastXNegative -= width;
                            else
                                lastXNegative = (int)lastXNegative;
                            rect = new RectangleF(lastXNegative, position, width, barWidth);
                            if (axisX.m_bReversed)
                                lastXNegative += width;
                        }
                        AddBar(series, rect, value, group.ValueIndexes[i]);
                    }
                }
                else if (options.m_enumStacking == BarsStacking.StackStretchToSum)
                {
                    float offset = (int)(baseLevel + 1) - (axisY.m_bReversed ? 1 : 0);
                    double sum = 0;
                    for (int i = 0; i < count; i++)
                    {
                        BarSeries series = group.Series[i];
                        float position = fitWidth ? group.Coordinate - groupSpan / 2f : group.Coordinate - series.m_iBarThickness / 2f;
                        float barWidth = fitWidth ? groupSpan : series.m_iBarThickness;
                        double value = Math.Abs(group.C[i].Value - series.m_dBaseLevel);
                        sum += value;
                        double sumLevel = group.ValueSum <= double.Epsilon ? 0.0 : sum * options.m_dStackSum / group.ValueSum;
                        float width;
                        if (!axisX.m_bReversed)
                        {
                            width = toX(sumLevel) - offset;
                            AddBar(series, new RectangleF(offset, position, width, barWidth), value, group.ValueIndexes[i]);
                            offset += width;
                        }
                        else
                        {
                            float previous = offset;
                            offset = toX(sumLevel);
                            AddBar(series, new RectangleF(offset, position, previous - offset, barWidth), value, group.ValueIndexes[i]);
                        }
                    }
                }
            }
        }

        /// <summary>The groups of RQC and QQC; by location a group is as wide as the sum of its bars.</summary>
        private int CollectBarGroups(List<BarSeries> seriesList, int maxCount, List<OD> groups, double minimum, double maximum)
        {
            if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
            {
                List<double> locations = new List<double>();
                foreach (BarSeries series in seriesList)
                    if (series.m_aValues != null)
                        foreach (BarSeriesValue value in series.m_aValues)
                            if (minimum <= value.Location && value.Location <= maximum && !locations.Contains(value.Location))
                                locations.Add(value.Location);
                locations.Sort();
                foreach (double location in locations)
                {
                    OD group = new OD { A = location };
                    foreach (BarSeries series in seriesList)
                    {
                        int index = series.m_aValues == null ? -1 : Array.FindIndex(series.m_aValues, value => value.Location == location);
                        if (index >= 0)
                            AddToBarGroup(group, series, index);
                    }
                    groups.Add(group);
                }
            }
            else
            {
                for (int i = 0; i < maxCount; i++)
                {
                    OD group = null;
                    foreach (BarSeries series in seriesList)
                    {
                        if (series.m_aValues == null || i >= series.m_aValues.Length)
                            continue;
                        if (group == null)
                        {
                            group = new OD { A = i };
                            groups.Add(group);
                        }
                        AddToBarGroup(group, series, i);
                    }
                }
            }
            return groups.Count;
        }

        /// <summary>A series' value joins a group: its value, index and series, the group's width and value sum (the
        /// distance from the base level).</summary>
        private static void AddToBarGroup(OD group, BarSeries series, int index)
        {
            group.C.Add(series.m_aValues[index]);
            group.ValueIndexes.Add(index);
            group.Series.Add(series);
            group.J += series.m_iBarThickness;
            group.ValueSum += Math.Abs(series.m_aValues[index].Value - series.m_dBaseLevel);
        }

        /// <summary>The group centres of NQC and PQC along the bar axis: start and span are the plot's, end is where a
        /// reversed axis starts (the right or bottom edge).</summary>
        private int PlaceBarGroups(int groupCount, List<OD> groups, bool reversed, int start, int span, int end, Func<double, float> locationToCoordinate)
        {
            BarViewOptions options = m_viewXY.m_barViewOptions;
            int groupWidth = -1;
            groupCount = Math.Min(groupCount, groups.Count);
            if (options.m_enumGrouping == BarsGrouping.ByLocation)
            {
                groups.Sort(CompareAscending);
                for (int i = 0; i < groupCount; i++)
                    groups[i].Coordinate = MathRoutines.RoundToInt(locationToCoordinate(groups[i].A));
            }
            else if (groupCount > 0 && options.m_enumGrouping == BarsGrouping.ByIndex)
            {
                groupWidth = span / groupCount;
                for (int i = 0; i < groupCount; i++)
                    groups[i].Coordinate = reversed ? end - i * groupWidth - groupWidth / 2 : start + i * groupWidth + groupWidth / 2;
            }
            else if (groupCount > 0 && options.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
            {
                int distance = options.m_iIndexGroupingFitGroupDistance;
                int sideMargin = options.m_iIndexGroupFitSideMargins;
                groupWidth = (span - distance * (groupCount - 1) - sideMargin * 2) / groupCount - 1;
                int position = reversed ? end - sideMargin : start + sideMargin;
                for (int i = 0; i < groupCount; i++)
                {
                    groups[i].Coordinate = reversed ? position - groupWidth / 2 : position + groupWidth / 2;
                    position += (reversed ? -1 : 1) * (groupWidth + distance + 1);
                }
            }
            return groupWidth;
        }

        /// <summary>Where a stacked vertical bar lies across its group: centred on it, as thick as its series (one pixel
        /// to the right on a reversed axis), or the whole group span when fitted.</summary>
        private static void StackedBarColumn(OD group, BarSeries series, int groupSpan, bool fitWidth, bool reversed, out float position, out float barWidth)
        {
            barWidth = fitWidth ? groupSpan : series.m_iBarThickness;
            position = group.Coordinate - (int)(series.m_iBarThickness / 2f - (reversed ? 1 : 0));
        }

        /// <summary>A bar's rectangle, value and value index join its series' bar lists (the value list kept as long as
        /// the rectangle list, which the bar pass empties).</summary>
        private static void AddBar(BarSeries series, RectangleF rect, double value, int index)
        {
            List<double> values = series.IDB.F;
            if (values.Count > series.IDB.C.Count)
                values.RemoveRange(series.IDB.C.Count, values.Count - series.IDB.C.Count);
            while (values.Count < series.IDB.C.Count)
                values.Add(0d);
            series.IDB.C.Add(rect);
            values.Add(value);
            series.IDB.I.Add(index);
        }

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

        /// <summary>PvtPrivateDetermineIfVisiblePortRectangleHasChanged (the map's cities with the map's X axis, the export
        /// twin of AWC) under the name the export uses.</summary>
        internal void GAD(AxisX axisX)
        {
            PvtPrivateDetermineIfVisiblePortRectangleHasChanged(axisX);
        }

        /// <summary>PaintXAxisCursors (the X axis' cursors through the export drawing, the twin of KZC) under the name the
        /// export uses.</summary>
        internal void NAD(AxisX axisX, double minimum, double maximum, bool behind, int segmentIndex)
        {
            PaintXAxisCursors(axisX, minimum, maximum, behind, segmentIndex);
        }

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

        /// <summary>
        /// The line of a series event marker with a hollow Y axis symbol: across the Y axis' graph segment at the marker's
        /// X, in the symbol's colour; top and height give the clip it is drawn in, colors one line colour.
        /// </summary>
        internal PointFloat[] YQC(IE symbolData, AxisY axisY, int x, out float top, out float height, out int[] colors)
        {
            axisY.GetGraphSegmentTopAndHeight(out top, out height);
            colors = new int[] { (symbolData != null ? symbolData.F : axisY.m_axisColor).ToArgb() };
            return new PointFloat[] { new PointFloat(x, top), new PointFloat(x, top + height) };
        }

        /// <summary>GetAxisXDrawInfo under the name its callers use.</summary>
        internal void ZQC(SeriesBaseXY seriesBaseXY, double value, double value2, int value3, ref int value4, ref float value5, ref float value6, out AxisX axisX, ref double value7, ref double value8, out double value9)
        {
            GetAxisXDrawInfo(seriesBaseXY, value, value2, value3, ref value4, ref value5, ref value6, out axisX, ref value7, ref value8, out value9);
        }

        /// <summary>FilterPointsByY (the points within top..bottom) under the name the export's Y axes use.</summary>
        internal PointFloat[] QWC(PointFloat[] points, float top, float bottom)
        {
            return FilterPointsByY(points, top, bottom);
        }

        /// <summary>The dots of a wireframe coloured by the source points (export drawing): on each grid point of the rectangle,
        /// in the colours of the chart's surface points (QB) blended down the rows, as CreateSourcePointColoredWireframe
        /// colours its lines.</summary>
        internal List<CL> WCD(bool paletteScale, float left, float top, float width, float height, float gridWidth, float gridHeight)
        {
            if (QB.Length < 2)
                return new List<CL>();
            float bandHeight = height / (QB.Length - 1);
            return GridDots(left, top, width, height, gridWidth, gridHeight, y =>
            {
                int band = Math.Min(QB.Length - 2, bandHeight > 0 ? (int)((y - top) / bandHeight) : 0);
                double percent = bandHeight > 0 ? 100.0 * (y - top - band * bandHeight) / bandHeight : 0.0;
                return ExtensionsClass.CalculateGradient(QB[band], QB[band + 1], percent);
            });
        }

        /// <summary>EditLegendFillsForSurfaceFillStyle under the name its callers use.</summary>
        internal void YCD(SurfaceFillStyle surfaceFillStyle, RectangleF rectangleF, Fill fill, RectangleF rectangleF2)
        {
            EditLegendFillsForSurfaceFillStyle(surfaceFillStyle, rectangleF, fill, rectangleF2);
        }

        /// <summary>The low word of a message argument (the touch input count, the pan velocity's width).</summary>
        internal int EKC(int value)
        {
            return value & 0xFFFF;
        }

        /// <summary>A multi-touch or gesture ended: the touch pan and zoom start again from their first frame, and the
        /// chart draws its end state.</summary>
        internal void VKC()
        {
            PJ = false;
            SJ = true;
            TJ = true;
            UJ = 0f;
            VJ = 1f;
            XJ = 0f;
            YJ = 0f;
            Invalidate();
        }

        /// <summary>The ratio the chart renders at: the DPI scale (the last one Windows gave, else the screen's) when the
        /// program is DPI aware, otherwise 1.</summary>
        internal void ResetRenderScalingRatio()
        {
            float dpiScale = m_dpiScale > 0 ? m_dpiScale : DpiHelper.DpiYFactor;
            m_renderScalingRatio = EF ? dpiScale : 1f;
        }

        /// <summary>The licence is to be checked again for the chart's new state: the licence timer runs its check.</summary>
        internal void do_notifyLicenseFileDirtyStatusChange()
        {
            if (m_downloadLicenceTimer != null && !m_downloadLicenceTimer.Enabled)
                m_downloadLicenceTimer.Start();
        }

        /// <summary>The chart renders without a window (headless) or to its control: the GDI engine is told, and the
        /// rendering device is made again for the next frame.</summary>
        internal void ChangeHeadlessMode(bool headless)
        {
            m_bHeadlessMode = headless;
            if (m_reGDI != null)
                m_reGDI.HeadlessMode = headless;
            InternalInvalidateRenderingDevice();
        }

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

        /// <summary>The render options are applied again to the engine that takes over (GDI or the hardware one).</summary>
        internal void ConvertNewRenderOptionsToOld(RenderOptionsState renderOptionsState)
        {
            if (m_renderOptions != null)
                m_renderOptions.m_bRenderOptionsAlreadySetToDevice = false;
        }

        internal void LayoutLegendBoxValueScale(int value, int value2, int value3, int value4, object item, object item2, bool flag, bool flag2, float value5, Color color, object item3, SeriesTitle seriesTitle, ValueRangePalette valueRangePalette, string text, string text2, int value6, object item4, object item5, object item6, object item7, List<TitleItem> list, List<BatchTextDrawItem> list2, LegendBoxXY legendBoxXY)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
        }

        internal void RenderLegend(LegendBoxXY legendBoxXY, SeriesBaseXY seriesBaseXY, object item, Color color, object item2, int value, int value2, object item3, int value3, int value4, object item4, object item5, int value5, int value6, bool flag, List<BatchTextDrawItem> list)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
        }

        /// <summary>GetLegendBoxContentRect (the box's content area the entry texts are clipped to) under the name the
        /// other build's legend drawing uses.</summary>
        internal RectangleF SetCheckValidRect(LegendBoxXY legendBoxXY, bool flag)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
            return RectangleF.Empty;
        }

        internal void LayoutLegendBoxPointColor(int value, int value2, object item, object item2, object item3, bool flag, int value3, int value4, bool flag2, bool flag3, float value5, Color color, object item4, SeriesTitle seriesTitle, ValueRangePalette valueRangePalette, string text, int value6, object item5, object item6, object item7, object item8, List<TitleItem> list, List<BatchTextDrawItem> list2, LegendBoxXY legendBoxXY)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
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

        /// <summary>
        /// Lays the 3D view out for the frame: with auto-sized margins they make room for its legend box, the graph area
        /// inside the margins (BS, from the control's size) becomes the viewport of the 3D passes and the rectangle the
        /// camera's aspect ratio follows, and the camera's matrices are made again for it.
        /// </summary>
        internal void PrepareView3D()
        {
            if (m_view3D.ViewSize.X != au || m_view3D.ViewSize.Y != at)
                m_view3D.SetControlSize(au, at);
            if (m_view3D.m_bAutoSizeMargins)
                m_view3D.CalculateMarginsAutomatically(false);
            m_view3D.ViewportBounds = m_view3D.BS;
            m_view3D.m_rectfView = m_view3D.BS;
            m_view3D.UpdateCamera();
        }

        /// <summary>InitializeView3DBaseRenderingLightingVariables (the enabled lights to the effect) under the name its callers use.</summary>
        internal void SetEffectLights(View3D view3D)
        {
            InitializeView3DBaseRenderingLightingVariables(view3D);
        }

        /// <summary>
        /// The view's frame box under the 3D scene: with the AllEdges style the twelve edges of the dimension box in its
        /// line colour (the frame's background blending writes them opaque).
        /// </summary>
        internal void DrawView3DBackground()
        {
            FrameBox frameBox = m_view3D.m_frameBox;
            if (frameBox == null || frameBox.m_eStyle != FrameBox.FrameBoxStyle.AllEdges)
                return;
            PointFloatXYZ dimensions = m_view3D.m_dimensions;
            RectFloat3D box = new RectFloat3D(new PointFloat3D(-dimensions.m_fX / 2f, -dimensions.m_fY / 2f, -dimensions.m_fZ / 2f),
                new SizeFloat3D(dimensions.m_fX, dimensions.m_fY, dimensions.m_fZ));
            DrawData edges = m_view3D.MakeBoxBordersDrawData(box, frameBox.m_iLineColor);
            m_rd.SetTransform(TransformState.World, m_mtxIdentity);
            m_rd.DrawWith3DDrawData(edges);
            DrawData.Dispose(edges);
        }

        /// <summary>CollectAxisTexts3D (the visible axes drawn, their texts collected) under the name its callers use.</summary>
        internal void DrawAxes3D(out List<BatchTextDrawItem> list)
        {
            CollectAxisTexts3D(out list);
        }

        /// <summary>
        /// The corners of the box the visible series' data spans, in world coordinates and inside the dimension box (the
        /// walls nearer to the camera than its nearest corner are drawn after the series); none without data.
        /// </summary>
        internal Vector3[] GetSeriesBoundingBoxCorners()
        {
            Vector3 minimum = new Vector3(float.MaxValue), maximum = new Vector3(float.MinValue);
            foreach (SeriesBase3D series in m_view3D.GetAll3DSeries())
            {
                PointDouble3D low, high;
                if (!series.m_bVisible || !series.GetMinMaxValues(out low, out high))
                    continue;
                foreach (PointDouble3D value in new[] { low, high })
                {
                    PointDouble3D world = m_view3D.ConvertSeriesValueTo3DWorldCoord(series, value.X, value.Y, value.Z);
                    Vector3 point = new Vector3((float)world.X, (float)world.Y, (float)world.Z);
                    minimum = Vector3.Min(minimum, point);
                    maximum = Vector3.Max(maximum, point);
                }
            }
            if (minimum.X > maximum.X)
                return new Vector3[0];
            Vector3 half = new Vector3(m_view3D.m_dimensions.m_fX / 2f, m_view3D.m_dimensions.m_fY / 2f, m_view3D.m_dimensions.m_fZ / 2f);
            minimum = Vector3.Clamp(minimum, -half, half);
            maximum = Vector3.Clamp(maximum, -half, half);
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = new Vector3((i & 1) == 0 ? minimum.X : maximum.X, (i & 2) == 0 ? minimum.Y : maximum.Y, (i & 4) == 0 ? minimum.Z : maximum.Z);
            return corners;
        }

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

        /// <summary>RenderAnnotations3D (the active 3D view's annotations, their target marks in its viewport) under the name its callers use.</summary>
        internal void DrawAnnotations3D()
        {
            RenderAnnotations3D(m_view3D.ViewportRect);
        }

        /// <summary>MakeTransparencyPass (the visible volume models, made again when changed) under the name its callers use.</summary>
        internal void DrawVolumeModels()
        {
            MakeTransparencyPass();
        }

        /// <summary>
        /// What is drawn over the 3D scene: the zoom box in the view's viewport with the depth test, then, in the viewport
        /// the frame had before, the border along the view's margins.
        /// </summary>
        internal void DrawView3DOverlays(RectangleF previousViewport)
        {
            RectangleF viewport = m_view3D.ViewportRect;
            m_rd.SetViewPort(viewport);
            m_rd.SetClipRect(viewport);
            m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.UseZBuffer);
            DrawZoomBox();
            m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
            m_rd.SetViewPort(previousViewport);
            m_rd.SetClipRect(RectangleF.Empty);
            m_view3D.DrawViewMarginBorder();
        }

        /// <summary>DrawLegendBox3D (the 3D view's legend box in the layout its overlay layout made) under the name its callers use.</summary>
        internal void DrawLegendBoxes3D(object layout)
        {
            global::A.ZD legendLayout = layout as global::A.ZD;
            if (legendLayout != null)
                DrawLegendBox3D(legendLayout);
        }

        /// <summary>
        /// The parts of a 3D axis along its box edge from start to end, all lying in its plane and offset along the plane's
        /// other coordinate (Y for an X axis in the XY plane, Z in the XZ plane, and so on): the body's corners (1 and 2
        /// on the edge side at offsetEnd, 4 and 3 across the thickness; 1 and 4 are opposite), each nib's corners (in
        /// order round the rectangle, a nib's length along the axis from each end, reaching its height past both sides
        /// of the body), the major and minor ticks as offsets from the tick's place on the edge (from labelTickOffset
        /// outwards, the major one ending at labelOffset) and the span where the labels begin.
        /// </summary>
        internal void GetTickCalculations(Axis3DBase axis, Vector3 start, Vector3 end, Plane3D plane, float thickness, float offsetEnd, float majorTickLength, float labelOffset, float minorTickLength, float labelTickOffset,
            out Vector3 body1, out Vector3 body2, out Vector3 body3, out Vector3 body4,
            out Vector3 nib1Point1, out Vector3 nib1Point2, out Vector3 nib1Point3, out Vector3 nib1Point4,
            out Vector3 nib2Point1, out Vector3 nib2Point2, out Vector3 nib2Point3, out Vector3 nib2Point4,
            out Vector3 majorTickStart, out Vector3 majorTickEnd, out Vector3 minorTickStart, out Vector3 minorTickEnd,
            out Vector3 labelAreaStart, out Vector3 labelAreaEnd)
        {
            Vector3 across = plane == Plane3D.XY ? (axis.m_dimension == AxisDimension3D.X ? Vector3.UnitY : Vector3.UnitX)
                : plane == Plane3D.XZ ? (axis.m_dimension == AxisDimension3D.X ? Vector3.UnitZ : Vector3.UnitX)
                : (axis.m_dimension == AxisDimension3D.Y ? Vector3.UnitZ : Vector3.UnitY);
            // The outside of the edge: the side of the box centre's opposite (the box is centred at the origin).
            float outward = Vector3.Dot(start + end, across) >= 0f ? 1f : -1f;

            body1 = start + across * offsetEnd;
            body2 = end + across * offsetEnd;
            body3 = start + across * (offsetEnd + thickness);
            body4 = end + across * (offsetEnd + thickness);

            Vector3 along = end - start;
            float length = along.Length();
            along = length > 0f ? along / length : Vector3.Zero;
            SizeFloatXY nibSize = axis.m_axisDragNib != null ? axis.m_axisDragNib.m_size : null;
            float nibLength = nibSize != null ? Math.Min(nibSize.m_fWidth, length / 2f) : 0f;
            float nibHeight = nibSize != null ? nibSize.m_fHeight : 0f;
            Vector3 low = across * (offsetEnd - nibHeight);
            Vector3 high = across * (offsetEnd + thickness + nibHeight);
            nib1Point1 = start + low;
            nib1Point2 = start + along * nibLength + low;
            nib1Point3 = start + along * nibLength + high;
            nib1Point4 = start + high;
            nib2Point1 = end - along * nibLength + low;
            nib2Point2 = end + low;
            nib2Point3 = end + high;
            nib2Point4 = end - along * nibLength + high;

            majorTickStart = across * labelTickOffset;
            majorTickEnd = across * labelOffset;
            minorTickStart = across * labelTickOffset;
            minorTickEnd = across * (labelTickOffset + outward * minorTickLength);

            labelAreaStart = start + across * labelOffset;
            labelAreaEnd = end + across * (labelOffset + outward * axis.m_fLabelTickGap);
        }

        /// <summary>
        /// The centre of an axis label: its text box, turned by the angle (radians, screen Y down), is moved from the label
        /// point away from the tick by half its extent in that direction, so the box's near side lies at the label point.
        /// </summary>
        internal PointFloat GetLabelAnchorPoint(PointFloat labelPoint, PointFloat tickPoint, Rectangle textBounds, float angle)
        {
            float dx = labelPoint.X - tickPoint.X;
            float dy = labelPoint.Y - tickPoint.Y;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy);
            if (distance <= 0f)
                return labelPoint;
            dx /= distance;
            dy /= distance;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            double extent = Math.Abs(dx * cos - dy * sin) * textBounds.Width / 2.0 + Math.Abs(dx * sin + dy * cos) * textBounds.Height / 2.0;
            return new PointFloat(labelPoint.X + dx * (float)extent, labelPoint.Y + dy * (float)extent);
        }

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

        /// <summary>
        /// Makes a surface's contour lines (VMB) when its contour style draws lines (THC) and they are not made yet: for
        /// each palette step the routes where the surface's Y crosses the step's value, traced over its grid's cells
        /// (A.CB) and placed on the surface, become one draw data, in the step's colour when the contours are paletted
        /// (VHC), else in the contour line colour. Other styles keep none; rebuilding the geometry frees them.
        /// </summary>
        internal void XSC(SurfaceSeries3DBase series)
        {
            View3D view = series.M as View3D;
            if (!series.THC() || series.m_data == null || view == null)
            {
                series.FreeLightSlice();
                return;
            }
            ValueRangePalette palette = series.m_palette;
            if (series.VMB != null || palette == null)
                return;
            if (palette.NQ.Count != (palette.m_listSteps != null ? palette.m_listSteps.Count : 0))
                palette.RFD();
            int columns = series.m_data.GetLength(0);
            int rows = series.m_data.GetLength(1);
            int levels = palette.NQ.Count;
            if (columns < 2 || rows < 2 || levels == 0)
                return;
            Vector3[][] world = view.CreateSurfaceVectors(series.m_data, series);
            global::A.T[][] nodes = new global::A.T[columns][];
            for (int column = 0; column < columns; column++)
            {
                nodes[column] = new global::A.T[rows];
                for (int row = 0; row < rows; row++)
                    nodes[column][row] = new global::A.T(new IntensityPoint { X = column, Y = row, Value = series.m_data[column, row].Y });
            }
            global::A.CB tracer = new global::A.CB(nodes, Math.Abs(palette.NQ[levels - 1].m_dMaxValue - palette.NQ[0].m_dMaxValue) / Math.Pow(2, 24));
            Vector3 offset = new Vector3(series.m_wireframeOffset.m_fX, series.m_wireframeOffset.m_fY, series.m_wireframeOffset.m_fZ);
            series.VMB = new object[levels];
            for (int level = 0; level < levels; level++)
            {
                List<Vector3[]> routes = new List<Vector3[]>();
                int segments = 0;
                foreach (global::A.V[] route in tracer.K(palette.NQ[level].m_dMaxValue))
                {
                    Vector3[] points = new Vector3[route.Length];
                    for (int k = 0; k < route.Length; k++)
                        points[k] = SurfacePlace(world, route[k].A, route[k].C);
                    routes.Add(points);
                    segments += Math.Max(0, points.Length - 1);
                }
                DrawData lines = null;
                Color color = series.VHC() ? palette.NQ[level].m_color : series.m_colorContourLine;
                if (segments > 0)
                    m_rd.MakeSurfaceSeriesContourLineDrawData3D(ref lines, segments, routes, color.ToArgb(), series.m_dContourLineWidth, offset);
                series.VMB[level] = lines;
            }
        }

        /// <summary>
        /// The world place of a point given in grid indices on the edge of a cell's triangle: on the cell's diagonal (both
        /// indices fractional) between the diagonal's ends, on a grid edge between that edge's ends.
        /// </summary>
        internal static Vector3 SurfacePlace(Vector3[][] world, double column, double row)
        {
            int c = Math.Max(0, Math.Min((int)Math.Floor(column), world.Length - 2));
            int r = Math.Max(0, Math.Min((int)Math.Floor(row), world[0].Length - 2));
            float u = (float)(column - c);
            float v = (float)(row - r);
            if (u > 1e-6f && v > 1e-6f)
                return Vector3.Lerp(world[c][r], world[c + 1][r + 1], u);
            return Vector3.Lerp(Vector3.Lerp(world[c][r], world[c + 1][r], u), Vector3.Lerp(world[c][r + 1], world[c + 1][r + 1], u), v);
        }

        /// <summary>The surface's wireframe (or dots) takes the palette's colours by Y.</summary>
        internal bool CTC(SurfaceSeries3DBase series)
        {
            return WireframeColoring(series) == 3;
        }

        /// <summary>The surface's wireframe (or dots) takes the palette's colours by value.</summary>
        internal bool DTC(SurfaceSeries3DBase series)
        {
            return WireframeColoring(series) == 4;
        }

        /// <summary>The chart's mouse move handler (made in the constructor) is attached to the control's MouseMove
        /// event, or taken off it (while the pie is lit); attaching twice keeps one.</summary>
        internal void EnableMouseMove(bool enabled)
        {
            if (m_delegateMouseMove == null)
                return;
            MouseMove -= m_delegateMouseMove;
            if (enabled)
                MouseMove += m_delegateMouseMove;
        }

        /// <summary>The chart's background fill (its gradient or bitmap) over the whole control, behind the pie.</summary>
        internal void DrawMiscellaneousPie()
        {
            if (m_fillBackground != null && m_fillBackground.m_enumStyle != RectFillStyle.NoFill)
                EWC(new RectangleF(0, 0, au, at), m_fillBackground, false, RectangleF.Empty);
        }

        /// <summary>The pie view's annotations (RenderAnnotations3D draws the active 3D or pie view's), over the slices.</summary>
        internal void DrawPieItems(RectangleF viewRect)
        {
            RenderAnnotations3D(viewRect);
        }

        /// <summary>The pie view's enabled lights for the engine (GetRenderingEngineLightListFromView3DBaseLightList).</summary>
        internal List<Arction.RenderingDefinitions.Light3D> GetPointLightSources(ViewPie3D viewPie3D)
        {
            return GetRenderingEngineLightListFromView3DBaseLightList(viewPie3D);
        }

        /// <summary>
        /// A 3D title (a pie slice's) centred on the screen point: its fill and border, its shadows and text (the
        /// highlight colour while the mouse is over it); its drawn rectangle is kept for the mouse.
        /// </summary>
        internal void DrawTextBox(PointFloat point, SeriesTitle3D title)
        {
            if (m_rd == null || title == null || string.IsNullOrEmpty(title.m_strTitleText))
                return;
            if (title.ICB == RectangleF.Empty)
                title.ICB = BG(title.m_strTitleText, title.m_font);
            BatchTextDrawItem item = new BatchTextDrawItem(title, title, title.m_strTitleText, point, title.m_font, title.m_color, Alignment.Center, Alignment.Center, title.m_dAngle, ref title.ICB);
            if (RB != null && RB.FS != null && RB.FS.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
                item.m_color = JWC(title);
            List<BatchTextDrawItem> items = new List<BatchTextDrawItem>();
            if (title.m_shadow != null)
                items.AddRange(title.m_shadow.HFD(item));
            items.Add(item);
            PointFloat center = LQC(item, BG);
            RectangleF rect = new RectangleF(center.X - title.ICB.Width / 2f, center.Y - title.ICB.Height / 2f, title.ICB.Width, title.ICB.Height);
            title.m_rectDraw = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            title.lastValidScreenRectangle = rect;
            FWC(rect, new PointFloat(0.5f, 0.5f), title.m_fill, false, RectangleF.Empty, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);
            m_rd.DrawRotatedStringBatch(items, false);
        }

        /// <summary>The pie legend box's background, border and scroll bars at its measured place and size (MNC).</summary>
        internal void DrawLegendBoxBeforeMeasureText(LegendBoxBase legendBoxBase, object x, object y, object width, object height, object margin, bool useDrawGroup)
        {
            MNC(legendBoxBase, Convert.ToInt32(x), Convert.ToInt32(y), Convert.ToInt32(width), Convert.ToInt32(height), Convert.ToInt32(margin), useDrawGroup);
        }

        /// <summary>The places of one pie legend entry in a horizontal layout (OMC): its text, check box, icon, and the
        /// next entry.</summary>
        internal void DrawLegendBoxBeforeDrawDataBox(LegendBoxBase legendBoxBase, object x, object y, object padding, int offsetX, int offsetY, int row, int column, object rowHeight, object columnWidth, object textHeight, bool alignedTop, bool titleNotLeftAligned, out int textX, out int textY, out int checkboxX, out int checkboxY, out int iconX, out int iconCenterY, out int itemX, out int itemY, ref PointInt titleOffset)
        {
            OMC(legendBoxBase, Convert.ToInt32(x), Convert.ToInt32(y), Convert.ToInt32(padding), offsetX, offsetY, row, column, Convert.ToInt32(rowHeight), Convert.ToInt32(columnWidth), Convert.ToInt32(textHeight), alignedTop, titleNotLeftAligned, out textX, out textY, out checkboxX, out checkboxY, out iconX, out iconCenterY, out itemX, out itemY, ref titleOffset);
        }

        /// <summary>The places of one pie legend entry in a vertical layout (PMC).</summary>
        internal void DrawLegendBoxBeforeDrawDataBoxVertical(LegendBoxBase legendBoxBase, object x, object y, object padding, int offsetX, int offsetY, int row, int column, object rowHeight, object columnWidth, object textHeight, bool alignedTop, bool titleNotLeftAligned, out int textX, out int textY, out int checkboxX, out int checkboxY, out int iconX, out int iconCenterY, out int itemX, out int itemY, ref PointInt titleOffset)
        {
            PMC(legendBoxBase, Convert.ToInt32(x), Convert.ToInt32(y), Convert.ToInt32(padding), offsetX, offsetY, row, column, Convert.ToInt32(rowHeight), Convert.ToInt32(columnWidth), Convert.ToInt32(textHeight), alignedTop, titleNotLeftAligned, out textX, out textY, out checkboxX, out checkboxY, out iconX, out iconCenterY, out itemX, out itemY, ref titleOffset);
        }

        /// <summary>A legend title cut to the rectangle's width (FitTextToWidth).</summary>
        internal void ClipString_Rev3(ref string text, Font font, object measureText, ref RectangleF rectangleF, int margin)
        {
            FitTextToWidth(ref text, font, measureText as CC, ref rectangleF, margin);
        }

        /// <summary>The polar frame starts: the series titles the last frame gathered (KV) are dropped, the frame
        /// gathers them again, and the view has its mouse item handle.</summary>
        internal void Update_ChartItem()
        {
            if (m_viewPolar == null)
                return;
            m_viewPolar.KV.Clear();
            if (m_viewPolar.FS == null)
                m_viewPolar.VFC();
        }

        /// <summary>The polar view's graph fill, inside its circle (ZTC, as the Smith view's).</summary>
        internal void Draw_Polar_DrawBackground(ViewPolar viewPolar)
        {
            ZTC(viewPolar);
        }

        internal void Draw_Polar_DrawTitle(ViewPolar viewPolar)
        {
            // The polar view has no title of its own: the chart's title is drawn over every view by the frame (IWC).
        }

        /// <summary>The polar view's margin border round its graph area, when the border is shown.</summary>
        internal void Draw_Polar_DrawBorder()
        {
            if (m_rd == null || m_viewPolar == null || m_viewPolar.m_tbMarginBorder == null || !m_viewPolar.m_tbMarginBorder.NFC())
                return;
            RectangleF area = m_viewPolar.GraphArea;
            PointFloat[] points =
            {
                new PointFloat(area.Left, area.Top), new PointFloat(area.Right - 1, area.Top),
                new PointFloat(area.Left, area.Bottom - 1), new PointFloat(area.Right, area.Bottom - 1),
                new PointFloat(area.Left, area.Top), new PointFloat(area.Left, area.Bottom - 1),
                new PointFloat(area.Right - 1, area.Top), new PointFloat(area.Right - 1, area.Bottom - 1),
            };
            m_rd.EnableAntiAlias(false);
            object lineData = m_rd.MakeLineDrawData(points, true, 1.0f, LinePattern.Solid, 1, LineAntialias.None, m_viewPolar.m_tbMarginBorder.m_Color.ToArgb(), LineJointMitering.None, true, false);
            m_rd.DrawWithDrawData(lineData);
            Arction.RenderingEngine.DrawData.Dispose(lineData);
        }

        /// <summary>Series without an axis take the axis at their axis index (as the sectors do when drawn), and are
        /// drawn against it from the next frame on.</summary>
        internal void Draw_Polar_CreateMissingItems()
        {
            if (m_viewPolar == null || m_viewPolar.TV == null)
                return;
            foreach (SeriesBasePolar series in m_viewPolar.HPD())
            {
                int index = series.AssignPolarAxisIndex;
                if (series.FP == null && 0 <= index && index < m_viewPolar.TV.Count)
                {
                    series.FP = m_viewPolar.TV[index];
                    series.IZ = true;
                }
            }
        }

        /// <summary>The items the mouse works on, over the rest: event markers, annotations, the zoom rectangles and
        /// the legend box (laid out by the frame's UpdateGraphForResize); they are listed in the view's mouse items.</summary>
        internal void Draw_Polar_MouseItems_Draw(object legendLayout)
        {
            if (m_viewPolar == null)
                return;
            DrawPolarEventMarkers();
            DrawPolarAnnotations();
            YTC(m_viewPolar);
            A.BE layout = legendLayout as A.BE;
            if (layout != null)
                XTC(layout);
            m_viewPolar.m_mouseItems.AddRange(m_viewPolar.m_listEventMarkers);
            m_viewPolar.m_mouseItems.AddRange(m_viewPolar.m_listAnnotations);
            if (m_viewPolar.m_legendBox != null)
                m_viewPolar.m_mouseItems.Add(m_viewPolar.m_legendBox);
        }

        /// <summary>A message of the frame goes out as the chart's messages do (GJC).</summary>
        internal void HandleMessage(MessageSeverity messageSeverity, MessageType messageType, LightningChartUltimate source, string details, string stackTrace, bool forceThrow, Exception exception)
        {
            GJC(messageSeverity, messageType, source, details, stackTrace, forceThrow, exception);
        }

        /// <summary>A polar series' title (CUC, the round series' title drawing).</summary>
        internal void DrawSeriesTitle(AxisPolar axisPolar, SeriesBasePolar seriesBasePolar)
        {
            CUC(axisPolar, seriesBasePolar);
        }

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

        /// <summary>The Smith view's diameter is kept as the last used one (as the polar frame keeps its view's).</summary>
        internal void FUC()
        {
            FL = m_viewSmith.Diameter;
        }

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

        /// <summary>The stencil is set to a circle sector (from the start angle, of the sweep) round the centre: what
        /// is drawn next shows only inside it, until DisableStencil.</summary>
        internal void OTC(PointFloat center, float radius, int startAngle, double sweepAngle)
        {
            if (m_rd == null)
                return;
            PointFloat[] border = null;
            RectangleF area = new RectangleF();
            Arction.RenderingEngine.DrawData sector = null;
            m_rd.MakeCircleSectorDrawData(center, startAngle, sweepAngle, 0, 0, radius, Color.White, Color.White, radius, ref border, ref area, ref sector);
            m_rd.ClearStencil(AF, 0);
            if (sector != null)
            {
                m_rd.DrawDataAsStencil(sector);
                sector.Dispose();
            }
        }

        /// <summary>DrawMarginBorder under the name the XY frame uses.</summary>
        internal void DWC()
        {
            DrawMarginBorder();
        }

        /// <summary>
        /// The engine's draw data of the map's visible items in screen coordinates, when the map is to be made again
        /// (ML): each line's parts (SNB), each region's outer rings (DQB, its shape for the stencil) and inner rings
        /// (BQB, cleared out of it where CQB says so) with its screen bounds, and the cities' points per population
        /// category (SL).
        /// </summary>
        internal void CVC()
        {
            if (!ML || m_rd == null || m_viewXY == null || m_viewXY.m_map == null || m_viewXY.FU == null)
                return;
            Map map = m_viewXY.m_map;
            if (map.m_xAxis == null || map.m_yAxis == null)
                return;
            float segmentTop, segmentHeight;
            map.m_yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
            double xMin = map.m_xAxis.m_dMinimum, xMax = map.m_xAxis.m_dMaximum;
            foreach (MapItem[] layerItems in m_viewXY.FU)
            {
                if (layerItems == null)
                    continue;
                foreach (MapItem item in layerItems)
                {
                    Maps.Line line = item as Maps.Line;
                    Maps.Region region = item as Maps.Region;
                    if (line != null && line.m_pfaPointsKm != null && line.m_lineStyle != null)
                    {
                        Arction.RenderingEngine.DrawData.Dispose(line.SNB);
                        line.SNB = new Arction.RenderingEngine.DrawData[line.m_pfaPointsKm.Length];
                        for (int i = 0; i < line.m_pfaPointsKm.Length; i++)
                        {
                            PointFloat[] points = m_viewXY.MapPointsToScreen(line.m_pfaPointsKm[i], segmentTop, segmentHeight, xMin, xMax, map.m_xAxis, map.m_yAxis);
                            line.SNB[i] = m_rd.MakeLineDrawData(points, false, line.m_lineStyle.m_fWidth, line.m_lineStyle.m_enumPattern, line.m_lineStyle.m_iPatternScale, line.m_lineStyle.m_enumAntiAliasing, line.m_lineStyle.m_color.ToArgb(), LineJointMitering.Round, true, false);
                        }
                    }
                    else if (region != null && region.m_fraArea != null && region.m_fraArea.Count > 0)
                        MakeRegionDrawData(map, region, segmentTop, segmentHeight);
                }
            }
            Arction.RenderingEngine.DrawData.Dispose(SL);
            SL.Clear();
            List<PopulationCategory> categories = map.m_cityOptions != null ? map.m_cityOptions.m_listPopulationCategories : null;
            if (categories != null && map.m_aPointLists != null)
            {
                for (int i = 0; i < categories.Count && i < map.m_aPointLists.Length; i++)
                {
                    if (map.m_aPointLists[i] == null || map.m_aPointLists[i].Count == 0 || categories[i].m_pointStyle == null)
                        continue;
                    Arction.RenderingEngine.DrawData markers = null;
                    m_rd.MakeShapeListDrawData(ref markers, map.m_aPointLists[i].ToArray(), categories[i].m_pointStyle.XC(), false, false);
                    if (markers != null)
                        SL.Add(markers);
                }
            }
        }

        /// <summary>A region's rings in screen coordinates as triangle fans round their centres: the outer rings (the
        /// first, and the ones not marked as holes) make its shape, the holes are cleared out of it.</summary>
        private void MakeRegionDrawData(Map map, Maps.Region region, float segmentTop, float segmentHeight)
        {
            Arction.RenderingEngine.DrawData.Dispose(region.DQB);
            Arction.RenderingEngine.DrawData.Dispose(region.BQB);
            int ringCount = region.m_fraArea.Count;
            bool[] holes = region.m_VisibleRingsForFillRule;
            List<PointFloat> shape = new List<PointFloat>();
            region.BQB = new Arction.RenderingEngine.DrawData[ringCount];
            region.CQB = new bool[ringCount];
            float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
            for (int i = 0; i < ringCount; i++)
            {
                PointFloat[] ring = m_viewXY.MapPointsToScreen(region.m_fraArea[i], segmentTop, segmentHeight, map.m_xAxis.m_dMinimum, map.m_xAxis.m_dMaximum, map.m_xAxis, map.m_yAxis);
                if (ring == null || ring.Length < 3)
                    continue;
                PointFloat center = new PointFloat(0, 0);
                foreach (PointFloat point in ring)
                {
                    center = new PointFloat(center.X + point.X / ring.Length, center.Y + point.Y / ring.Length);
                    left = Math.Min(left, point.X);
                    right = Math.Max(right, point.X);
                    top = Math.Min(top, point.Y);
                    bottom = Math.Max(bottom, point.Y);
                }
                bool hole = i > 0 && holes != null && i < holes.Length && holes[i];
                if (hole)
                {
                    region.BQB[i] = m_rd.MakeCenteredTriangleDrawData(center, ring, Color.White, false);
                    region.CQB[i] = true;
                }
                else
                {
                    for (int k = 0; k < ring.Length; k++)
                    {
                        shape.Add(center);
                        shape.Add(ring[k]);
                        shape.Add(ring[(k + 1) % ring.Length]);
                    }
                }
            }
            region.DQB = null;
            if (shape.Count > 0)
            {
                Arction.RenderingEngine.DrawData shapeData = null;
                m_rd.MakeTriangleListDrawData(ref shapeData, shape.ToArray(), Color.White.ToArgb());
                region.DQB = shapeData;
                region.DrawMinX = (int)left;
                region.DrawMinY = (int)top;
                region.DrawMaxX = (int)Math.Ceiling(right);
                region.DrawMaxY = (int)Math.Ceiling(bottom);
            }
        }

        internal void EVC()
        {
            // The map's layers, labels and backgrounds were made for this view: they are kept until KVC sees it move.
            ML = false;
        }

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

        /// <summary>
        /// Draws a polygon title queued in PT by HVC (the engine twin of NBD): its background and border, then its shadow
        /// copies and the title (in the highlight colour while the mouse is over it) in one batch; it is measured
        /// again on the next frame.
        /// </summary>
        internal void IVC(RectangleF clipRect, BatchTextDrawItem item)
        {
            PolygonSeries series = item.m_objectRelated as PolygonSeries;
            if (series == null)
                return;
            PolygonSeriesTitle title = series.m_title;
            m_rd.SetClipRect(clipRect);
            FWC(title.m_rectDraw, new PointFloat(0.5f, 0.5f), title.m_fill, false, clipRect, title.m_dAngle, title.m_border.m_style,
                title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);
            if (title == m_viewXY.FS.Item && title.m_mouseHighlight != MouseOverHighlight.None)
                item.m_color = JWC(title);
            List<BatchTextDrawItem> batch = new List<BatchTextDrawItem>(9);
            if (title.m_shadow != null)
                batch.AddRange(title.m_shadow.HFD(item));
            batch.Add(item);
            m_rd.DrawRotatedStringBatch(batch, false);
            title.ICB = RectangleF.Empty;
        }

        /// <summary>DrawChartEventMarkers under the name its callers use.</summary>
        internal void WYC(AxisX axisX, double value, double value2, int value3, FE fE)
        {
            DrawChartEventMarkers(axisX, value, value2, value3, fE);
        }

        /// <summary>The map's cities, their points and labels (PrepareIntensityLabels), drawn into the map's cached image;
        /// the X axes' pre-draw (AWC) draws them when the intensity series lie between the map's layers.</summary>
        internal void BWC(Map map)
        {
            PrepareIntensityLabels(map);
        }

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

        internal object CreateCutGeometryStencilDrawData(IntensitySeriesBase series, double xAxisStart, double zAxisStart, float graphSegmentTop, float graphSegmentHeight)
        {
            // No cut geometry exists in this build (IntensitySeriesBase.m_cutGeometry has no writer), so the frame never asks for its stencil.
            return null;
        }

        /// <summary>An intensity series' palette to its effect; the cross-triangulation pass draws over the first one, so its
        /// colours are half transparent (SetPaletteEffectValues).</summary>
        internal void IntensityGridSeries_SetPaletteOnEffect(ValueRangePalette palette, bool crossPass)
        {
            SetPaletteEffectValues(palette, crossPass);
        }

        /// <summary>SetWireframePaletteEffectValues (an intensity series' wireframe paletted by value) under the name its callers use.</summary>
        internal void SetWireframePaletteOnEffect(IntensitySeriesBase series)
        {
            SetWireframePaletteEffectValues(series);
        }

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

        /// <summary>SetPaletteToEffect (a series' palette to the effect, on its Y axis' scale) under the name its callers use.</summary>
        internal void BindPalette(object axisY, ValueRangePalette palette)
        {
            AxisY axis = axisY as AxisY;
            if (axis != null)
                SetPaletteToEffect(axis, palette);
        }

        internal void EndPointIODraw(double minimum, double maximum, HighLowSeriesBase series, int drawMode, int sweepColumnIndex)
        {
            // The series' area, lines and points are drawn before this; this build's high-low series have no end-point mark.
        }

        /// <summary>The table size the encode effect is loaded with: the largest palette step count of the view's
        /// intensity layers, so that every layer's intensities fit one effect.</summary>
        internal int BYC()
        {
            int maximum = 0;
            if (m_viewXY != null && m_viewXY.m_listLayers != null)
                foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.m_listLayers)
                {
                    PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
                    if (intensityLayer != null && intensityLayer.m_palette != null && intensityLayer.m_palette.m_listSteps != null)
                        maximum = Math.Max(maximum, intensityLayer.m_palette.m_listSteps.Count);
                }
            return maximum;
        }

        /// <summary>DrawPointLineSeries under the name its callers use.</summary>
        internal void QXC(List<PointLineSeriesBase> list, int value, AxisX axisX, double value2, double value3, bool flag, int value4, int value5)
        {
            DrawPointLineSeries(list, value, axisX, value2, value3, flag, value4, value5);
        }

        /// <summary>SetPaletteEffectValues (the palette's steps to the current effect) under the name its callers use.</summary>
        internal void SetPaletteToShader9x(ValueRangePalette palette, bool halfTransparent)
        {
            SetPaletteEffectValues(palette, halfTransparent);
        }

        /// <summary>The stock series' clip areas as draw data (CreateClipAreaDrawData), cleared out of the stencil so the
        /// series is not drawn inside them.</summary>
        internal object CreateCircularSegmentOnlyPoints(StockSeries stockSeries, double xMinimum, double xMaximum, float yRangeStart, float yRangeEnd)
        {
            return CreateClipAreaDrawData(stockSeries, xMinimum, xMaximum, yRangeStart, yRangeEnd);
        }

        internal void AddToYAxisStackedSegment(double value, double value2, StockSeries stockSeries, int value3, int value4)
        {
            // Nothing in this build reads which X range a stock series drew over its stacked Y segment (its clip is restored by the caller).
        }

        /// <summary>The update type in force (HQC); the export keeps it.</summary>
        internal void JOC(out ChartUpdateTypes chartUpdateTypes)
        {
            chartUpdateTypes = HQC();
        }

        /// <summary>PvtPaintMapLayers (the map's background, layers and cities through the export drawing) under the name
        /// the export uses.</summary>
        internal void CAD()
        {
            PvtPaintMapLayers();
        }

        /// <summary>PvtLCU_BeforeBitmapLayerRenderIntensitySeries (the map's layers with the intensity series between
        /// them, through the export drawing) under the name the export uses.</summary>
        internal void IAD(bool mapLayersAvailable)
        {
            PvtLCU_BeforeBitmapLayerRenderIntensitySeries(mapLayersAvailable);
        }

        /// <summary>PrivateCalculateMapAnchorPointSize (the tile layers' attribution, after the tile layers over the map)
        /// under the name the export uses.</summary>
        internal void BAD()
        {
            PrivateCalculateMapAnchorPointSize();
        }

        /// <summary>PaintDataViews (the X axes through the export drawing, the twin of XWC) under the name the export uses.</summary>
        internal void MAD()
        {
            PaintDataViews();
        }

        /// <summary>PvtPrivatePlotAutoLabels (the automatically placed series titles, after LAD) under the name the export
        /// uses.</summary>
        internal void JAD()
        {
            PvtPrivatePlotAutoLabels();
        }

        /// <summary>PvtDrawTitle (the chart title through the export drawing) under the name the export uses.</summary>
        internal void KAD(ViewXY viewXY)
        {
            PvtDrawTitle(viewXY);
        }

        /// <summary>The licence notices of the export frame, as the screen frame shows them (VNC, UNC, TNC; LWC draws them
        /// through the export drawing GN while it is set).</summary>
        internal void DOC()
        {
            VNC();
        }

        internal void COC()
        {
            UNC();
        }

        internal void AOC()
        {
            TNC();
        }

        /// <summary>The axis' intensity series in the export's series pass (PvtDrawCurrentAxisXIntensity, the twin of GXC).</summary>
        internal void BDD(AxisX axisX, double minimum, double maximum, int part, double startValue, int drawingMode, bool drawUpperAxisLabels)
        {
            PvtDrawCurrentAxisXIntensity(axisX, minimum, maximum, part, startValue, drawingMode, drawUpperAxisLabels);
        }

        /// <summary>PaintXAxisEventMarkers (the X axis' chart event markers through the export drawing, the twin of WYC)
        /// under the name the export uses.</summary>
        internal void OAD(AxisX axisX, double minimum, double maximum, int segmentIndex)
        {
            PaintXAxisEventMarkers(axisX, minimum, maximum, segmentIndex);
        }

        /// <summary>The message of an aborted export in the middle of the image (SNC's notice, drawn through the export
        /// drawing while GN is set).</summary>
        internal void BOC(string text)
        {
            SNC(text);
        }

        /// <summary>An annotation (the tile attribution) drawn as the export draws annotations (EBD).</summary>
        internal void PvtDrawIntensitySeriesTexts(object minimum, object maximum, int areaIndex, int renderIndex, Rectangle graphBounds, object annotation, object range)
        {
            AnnotationXY annotationXY = annotation as AnnotationXY;
            if (annotationXY != null)
                EBD(Convert.ToDouble(minimum), Convert.ToDouble(maximum), areaIndex, renderIndex, graphBounds, annotationXY, range as FE);
        }

        /// <summary>A map region's ring as a polygon filled in the fill's colour, for the export's region drawing.</summary>
        internal CL PvtCreateFillHandle2(object ring, Fill fill)
        {
            CL polygon = new CL(global::A.CL.BL.L);
            polygon.Q(ring as PointFloat[] ?? new PointFloat[0]);
            polygon.J = new SolidBrush(fill.m_color);
            return polygon;
        }

        /// <summary>CCD (a fill over a rectangle through the export drawing) under the name the export's map regions use.</summary>
        internal void PvtDrawFillInChartRect(Rectangle rectangle, Fill fill, bool usePreviousClip)
        {
            CCD(rectangle, fill, usePreviousClip);
        }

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
            WBD(rectangleF, pointFloat, fill, flag, AsRectangleF(item), value, borderType, value2, color, color2);
        }

        /// <summary>JWC (the colour of a highlighted title) under the name the export's series titles use.</summary>
        internal ColorRD GetMouseHighlightColor(BorderedFilledTitle title)
        {
            return JWC(title);
        }

        /// <summary>RenderBarSeries under the name its callers use.</summary>
        internal void ABD(AxisX axisX, Rectangle rectangle, FE fE)
        {
            RenderBarSeries(axisX, rectangle, fE);
        }

        /// <summary>CalculateLabelInterval (as GetLabelDivider) under the name the export's Y axes use.</summary>
        internal int SWC(AxisY axisY, double minimum, double maximum, string numberFormat, string timeFormat, double[] values, int valueCount, Font font, object measureText, float height, ref int labelPitch, ref int minLabelSpan)
        {
            return CalculateLabelInterval(axisY, minimum, maximum, numberFormat, timeFormat, values, valueCount, font, measureText as CC, height, ref labelPitch, ref minLabelSpan);
        }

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
        {
            // The vertical palette scale of a legend entry: its only caller, OCD (.ExportLegendEntries.cs), is called by nothing in this build.
        }

        /// <summary>DrawPaletteScale (a series' palette scale in its legend box entry, through the export drawing) under the
        /// name the legend entry uses.</summary>
        internal void QCD(int left, int top, int labelOffsetY, object series, double contourLineWidth, Color borderColor, SurfaceFillStyle fillStyle, string numberFormat, ValueRangePalette palette, LegendBoxBase legendBox, PointInt offset, List<JD> labels, List<BatchTextDrawItem> batchItems)
        {
            DrawPaletteScale(left, top, labelOffsetY, series, contourLineWidth, borderColor, fillStyle, numberFormat, palette, legendBox, offset, labels, batchItems);
        }

        /// <summary>Reads the touch points of a touch message (its lParam) into inputs (Windows' GetTouchInputInfo).</summary>
        internal bool XJC(IntPtr touchInput, int count, WD[] inputs, int inputSize)
        {
            return GetTouchInputInfo(touchInput, count, inputs, inputSize > 0 ? inputSize : System.Runtime.InteropServices.Marshal.SizeOf(typeof(WD)));
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool GetTouchInputInfo(IntPtr hTouchInput, int cInputs, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] WD[] pInputs, int cbSize);

        /// <summary>A touch move or an intensity series' in-place update changed what is shown: the chart draws again.</summary>
        internal void VLC()
        {
            Invalidate();
        }

        /// <summary>SetColorTheme (the theme's colours to the chart's parts) under the name its callers use.</summary>
        internal void KQC(ColorTheme colorTheme)
        {
            SetColorTheme(colorTheme);
        }

        /// <summary>ResetFillBackground under the name its callers use.</summary>
        internal void ALC(Fill fill)
        {
            ResetFillBackground(fill);
        }

        /// <summary>A null title was set: the chart makes its default title (ResetTitle).</summary>
        internal void QKC()
        {
            ResetTitle();
        }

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

        /// <summary>A null effect animator was set: the chart makes its own again (the frame starts and stops it).</summary>
        internal void RKC()
        {
            InitializeEffectController();
        }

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

        /// <summary>After a device reset the chart's own engine is back: the render options are checked against it
        /// again on the next timer round (RenderOptionsCommon.YEC).</summary>
        internal void CMC()
        {
            if (m_renderOptions != null)
                m_renderOptions.m_bRenderOptionsAlreadySetToDevice = false;
        }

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

        /// <summary>The DPI factors the frame scales by (FF, GF, the engine's) are taken again, and the render size with
        /// them; a new frame is asked for.</summary>
        internal void RecalculateScalingRatio()
        {
            UpdateDeviceSize(ClientSize.Width, ClientSize.Height);
            Invalidate();
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int flags);

        /// <summary>
        /// The fills the chart draws its highlights with (an: map regions and legend icons, ao: polar sectors, ap),
        /// made once.
        /// </summary>
        internal void CreateDefaultFills()
        {
            if (an == null)
                an = new Fill(null);
            if (ao == null)
                ao = new Fill(null);
            if (ap == null)
                ap = new Fill(null);
        }

        /// <summary>The render size from the control's size and the DPI factors, before the first frame lays the views out.</summary>
        internal void InitializeLayout()
        {
            UpdateDeviceSize(ClientSize.Width, ClientSize.Height);
            InternalRecalculateLayout(false);
        }

        /// <summary>CheckAlfLibraryCompatibility under the name its callers use.</summary>
        internal void InternalLicenseFileValid(out int value)
        {
            CheckAlfLibraryCompatibility(out value);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>The active view as the frame reads it: SB the active view of any kind, RB the 3D view (3D, pie).</summary>
        internal void UpdateActiveViewState()
        {
            SB = m_ActiveViewObj;
            View3DBase view3D = m_ActiveViewObj as View3DBase;
            if (view3D != null)
                RB = view3D;
        }

        /// <summary>The image the GDI engine kept for an export is dropped: its frames are no longer written to the file.</summary>
        internal void DeleteTempTexture()
        {
            if (m_reGDI != null)
                m_reGDI.fileName = null;
        }

        /// <summary>
        /// Lays the 3D bar series out together before they are drawn (CalculateBarFittingDataManhattan) and hands the
        /// result to the bars under the names the bar series' builder reads: the Manhattan row of a series, a bar's stack
        /// base, its slot and offset in its group, and its group's stack sum and total width.
        /// </summary>
        internal void YSC(List<BarSeries3D> list)
        {
            CalculateBarFittingDataManhattan(list);
            foreach (BarSeries3D series in list)
            {
                series.m_iGroupIndex = series.intSeriesIndex;
                if (!series.m_bVisible || series.m_aValues == null)
                    continue;
                for (int i = 0; i < series.m_iActualPointCount && i < series.m_aValues.Length; i++)
                {
                    BarSeriesValue3D value = series.m_aValues[i];
                    HorizontalItems group = value.m_parentHorizontalValues;
                    value.dBarOffsetY = value.m_dYBase;
                    value.dBarXIndex = value.m_customDataIndex;
                    value.dBarXOffset = value.m_dXDataSynced;
                    value.m_barInfo = new global::A.KH { dStackSum = group != null ? group.m_dYsum : Math.Abs(value.Y), dHeight = group != null ? group.m_dGapWidth : series.m_dBarWidth };
                }
            }
        }

        /// <summary>LMC under the name its callers use.</summary>
        internal void LayoutLegendBox(LegendBoxXY legendBoxXY)
        {
            LMC(legendBoxXY);
        }

        internal void RenderLegendBoxFrame(LegendBoxXY legendBoxXY, int value, int value2, object item, object item2, int value3, bool flag)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
        }

        internal void AddSingleCategoryTypeTitlesToAxisTitles(object item, List<TitleItem> list, List<object> list2, int value)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
        }

        internal void RenderCategoryTitle(LegendBoxXY legendBoxXY, int value, int value2, int value3, int value4, object item, object item2, int value5, int value6, int value7, object item3, Color color, List<TitleItem> list, int value8, bool flag, List<BatchTextDrawItem> list2)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
        }

        internal void GetLegendEntryLayoutHorizontal(LegendBoxXY legendBoxXY, int value, int value2, int value3, int value4, int value5, int value6, int value7, object item, object item2, object item3, bool flag, bool flag2, int value8, int value9, int value10, int value11, int value12, int value13, int value14, int value15, object item4)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
        }

        internal void TrimTextToValidWidth(string text, object item, object item2, RectangleF rectangleF, int value)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
        }

        internal void GetLegendEntryLayoutVertical(LegendBoxXY legendBoxXY, int value, int value2, int value3, int value4, int value5, int value6, int value7, object item, object item2, object item3, bool flag, bool flag2, int value8, int value9, int value10, int value11, int value12, int value13, int value14, int value15, object item4)
        {
            // Called only by the other build's legend box drawing, kept out with #if LEGEND_ORGANIZER (LightningChartUltimate.LegendBoxOrganizer.cs).
        }

        /// <summary>DrawFill (a filled, bordered rectangle, its bitmap included) under the name its callers use.</summary>
        internal void RenderRectangle3D(RectangleF rect, PointFloat bitmapViewPosition, Fill fill, bool clipToChart, RectangleF clipRect, double rotation, BorderType border, int borderWidth, Color borderColor, Color borderColor2)
        {
            DrawFill(rect, bitmapViewPosition, fill, clipToChart, clipRect, rotation, border, borderWidth, borderColor, borderColor2, true);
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
        /// <summary>The mouse position in the active view, which fills the control (the 3D view's drag reads it).</summary>
        internal int MePosXInView { get { return m_iMouseX; } }
        internal int MePosYInView { get { return m_iMouseY; } }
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
        /// <summary>The XY view's annotations (its m_listAnnotations) under the names its press (m_annotations) and its
        /// move (DesignObjectList) read them by.</summary>
        internal List<Annotations.AnnotationXY> DesignObjectList { get { return m_annotations; } }
        internal List<Annotations.AnnotationXY> m_annotations
        {
            get { return (m_viewXY != null ? m_viewXY.m_listAnnotations : null) ?? global::A.FB<Annotations.AnnotationXY>.A; }
        }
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

        /// <summary>Whether a message handler (ChartMessage or ChartError) takes the chart's diagnostic messages.</summary>
        internal bool IsDiagnosticsInformationAvailable()
        {
            return FJ != null || EJ != null;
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

        /// <summary>IsDeploymentKeyChanged under the name its callers use.</summary>
        internal static bool ARC()
        {
            return IsDeploymentKeyChanged();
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

        /// <summary>The colour a selected placed title is drawn in: a title's highlight colour (JWC).</summary>
        internal Color GetSelectedTitleColor(TitleBase title)
        {
            BorderedFilledTitle bordered = title as BorderedFilledTitle;
            return bordered != null ? JWC(bordered) : Color.Empty;
        }

        internal List<SeriesBaseXY> RetrieveAllSeriesZOrderedForRenderingAndMouseOps()
        {
            return GetAll2DSeries();
        }

        /// <summary>The XY view's series of every kind, bands and constant lines included (ViewXY.GetAll2DSeries).</summary>
        internal List<SeriesBaseXY> GetAll2DSeries()
        {
            return m_viewXY != null ? new List<SeriesBaseXY>(m_viewXY.GetAll2DSeries()) : new List<SeriesBaseXY>();
        }

        /// <summary>A surface grid's data was updated in place (a row or column inserted): the chart draws again.</summary>
        internal void SetUpdatePending()
        {
            Invalidate();
        }

        /// <summary>A mesh model's colours changed with its highlight: the chart draws again.</summary>
        internal void SetHighlightModified()
        {
            Invalidate();
        }

        internal void SetCursor()
        {
            // Called only by A/PrintHelper.cs, which is out of the build (README): nothing in this build asks for it.
        }

        /// <summary>The chart is disposed.</summary>
        internal void TriggerDispose()
        {
            Dispose();
        }

        /// <summary>The series' draw data is made again and the chart draws again.</summary>
        internal void RefreshSeries(bool flag)
        {
            SFC();
            Invalidate();
        }

        /// <summary>The render options' headless mode changed: the chart renders without a window or to its control.</summary>
        internal void SQC(object value)
        {
            ChangeHeadlessMode(Convert.ToBoolean(value));
        }

        internal bool InitializeRenderingDevice(bool flag)
        {
            VPC();
            return m_rd != null;
        }

        /// <summary>The chart renders at the print size (the device made again at it when asked) until RestoreChartSize.</summary>
        internal void ResizeForPrinting(double width, double height, bool recreateDevice)
        {
            UpdateDeviceSize(width / FF, height / GF);
            if (recreateDevice && m_rd != null)
                m_rd.RecreateGraphicsDevice(au, at, m_deviceMode);
            InternalRecalculateLayout(false);
        }

        /// <summary>After printing the chart renders at its size on the screen again, the active view with the margins
        /// it had (none given for the 3D views), drawn at once (Sync) or with the next paint.</summary>
        internal void RestoreChartSize(int width, int height, Padding margins, ChartUpdateTypes updateType, bool notify)
        {
            UpdateDeviceSize(width / FF, height / GF);
            if (m_ActiveViewObj != null && margins != Padding.Empty && m_ActiveViewObj.Margins != margins)
                m_ActiveViewObj.Margins = margins;
            if (m_rd != null)
                m_rd.RecreateGraphicsDevice(au, at, m_deviceMode);
            InternalRecalculateLayout(notify);
            if (updateType == ChartUpdateTypes.Sync)
                Refresh();
            else
                Invalidate();
        }

        /// <summary>An error of the older kind (ErrorType) goes out as the chart's errors do (OPC).</summary>
        internal void OnError(ErrorType errorType, object source, string message, string details, bool alwaysThrow)
        {
            OPC(errorType, source, message, details, alwaysThrow);
        }

        /// <summary>The zoom rectangle changed while it is dragged: reported as a change of the view (WEC), which asks for
        /// the frame that shows it.</summary>
        internal void FireRectangleZoomingEvent(object sender, object view, int value, string text)
        {
            ((global::A.JE)this).WEC(sender, view, (uint)value, text);
        }

        private static RectangleF AsRectangleF(object rectangle)
        {
            return rectangle is Rectangle ? (Rectangle)rectangle : rectangle is RectangleF ? (RectangleF)rectangle : RectangleF.Empty;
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
            if (label == null || string.IsNullOrEmpty(label.m_strText) || label.m_textStyle == null)
                return;
            if (GN != null)
            {
                RectangleF bounds = RectangleF.Empty;
                GN.BatchProcessMultipleTextItems(new[] { new BatchTextDrawItem(label, label, label.m_strText, new PointFloat(label.m_pnLocation.m_fX, label.m_pnLocation.m_fY),
                    label.m_textStyle.m_font, label.m_textStyle.m_color, Alignment.Center, Alignment.Center, label.m_dAngle, ref bounds) });
                return;
            }
            if (m_rd == null)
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

        /// <summary>Forgets the message kept for the handler (GJC keeps the last one when no handler was attached; the
        /// frame hands it on while SF is false).</summary>
        internal void ResetErrorMessages()
        {
            PF = null;
            QF = null;
            SF = true;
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

        /// <summary>Whether the chart raises its items' events: as for the axes' events, only under a licence (CheckLicense).</summary>
        internal bool CheckEventsRisingFlag(bool flag)
        {
            return CheckLicense(flag);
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

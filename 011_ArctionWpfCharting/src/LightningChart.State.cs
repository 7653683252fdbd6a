// Written from the main control's callers: the shorter argument lists (and the other names) under which the two
// halves of the control call their own drawing and message steps; each forwards to the step that holds the work.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>Fills a rectangle with a fill about an origin and angle (025's name, RenderBackground's arguments).</summary>
        internal void PVC(System.Drawing.RectangleF rectPic, PointFloat origin, double angle, Fill fill, bool drawStencilMask, bool offScreenFrameBuffer)
        {
            RenderBackground(rectPic, origin, angle, fill, drawStencilMask, offScreenFrameBuffer);
        }

        /// <summary>011's name of the same fill step.</summary>
        internal void DrawRect(RectangleRD rect, PointFloat origin, double angle, Fill fill, bool drawStencilMask, bool offScreenFrameBuffer)
        {
            RenderBackground(rect, origin, angle, fill, drawStencilMask, offScreenFrameBuffer);
        }

        /// <summary>dmwvx without the border pattern scaling flag (off).</summary>
        internal void dmwvx(RectangleRD rect, PointFloat origin, Fill fill, bool bClip, RectangleRD rectClip, double angle, BorderType border, float fBorderThickness, ColorRD borderInnerColor, ColorRD borderOuterColor)
        {
            dmwvx(rect, origin, fill, bClip, rectClip, angle, border, fBorderThickness, borderInnerColor, borderOuterColor, false);
        }

        /// <summary>A chart message with no stack trace or inner error, not thrown.</summary>
        internal void dmwob(MessageSeverity severity, MessageType type, object source, string details)
        {
            dmwob(severity, type, source, details, null, false, null);
        }

        /// <summary>025's name of the chart message step with dmwob's arguments.</summary>
        internal void RaiseChartMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, System.Exception internalError)
        {
            dmwob(severity, type, source, details, stackTrace, throwException, internalError);
        }

        /// <summary>dmxbn for an axis part with no scale break.</summary>
        internal void dmxbn(AxisX axisX, int gridStripIndex, int axisIndex, float y, float heigth, int gridAxisIndex, double min, double max, bool negative, bool bMajor, bool bLabels, bool bGrid, bool bTitles, ref List<BatchTextDrawItem> lBatchTD, ref List<BatchTextDrawItem> lBatchTitleTD, ref List<BatchTextDrawItem> lBatchUnitsTD)
        {
            dmxbn(axisX, gridStripIndex, axisIndex, y, heigth, gridAxisIndex, min, max, negative, bMajor, bLabels, bGrid, bTitles, ref lBatchTD, ref lBatchTitleTD, ref lBatchUnitsTD, null);
        }

        /// <summary>011's name of the minor tick points between the major ones (GetLinearMinorValues).</summary>
        internal RenderingDefinitions.PointFloat[] GetMinorTickValues(double[] fLocations, AxisXYBase axis, double PlaneZDirection, double PlaneZLocation, double PlaneYDirection, double PlaneYLocation, float fValueXCoord, float fValueYCoord0, float BeginCoord, float EndCoord)
        {
            return GetLinearMinorValues(fLocations, axis, PlaneZDirection, PlaneZLocation, PlaneYDirection, PlaneYLocation, fValueXCoord, fValueYCoord0, BeginCoord, EndCoord);
        }

        /// <summary>Draws the XY view's legend box of that index.</summary>
        internal void DrawLegendBox(int legendBoxIndex)
        {
            RenderLegendBox(legendBoxIndex);
        }

        /// <summary>A redraw asked by the chart itself.</summary>
        internal void RequestRedraw()
        {
            RequestRedraw(this);
        }

        /// <summary>025's name of the engine creation (after the handle is made, or after a failed device reset).</summary>
        internal void ZYC()
        {
            CreateEngines();
        }

        /// <summary>The wireframe of the legend's surface icon with the callers' extra option (not used by the wireframe).</summary>
        internal List<object> OWC(float fXofTickMark, float fYofTickMark, float fWidthArea, float fDepthArea, float fXWidthCellSize, float fYWidthCellSize, SurfaceWireframeType3D wireframeType, List<PaletteStep> listPaletteSteps, int iPaletteIndex, LineStyle lineStyleWireframe, bool isGradientSurface, bool option)
        {
            return PWC(fXofTickMark, fYofTickMark, fWidthArea, fDepthArea, fXWidthCellSize, fYWidthCellSize, wireframeType, listPaletteSteps, iPaletteIndex, lineStyleWireframe, isGradientSurface);
        }

        /// <summary>025's Smith view name of the event marker symbol step.</summary>
        internal void UHD<T>(float x, float y, EventMarkers.RoundEventMarkerBase marker, int index, ref List<BatchTextDrawItem> batches, bool p5, bool p6, object p7)
        {
            DrawPointShapeByFillStyle<T>(x, y, marker, index, ref batches, p5, p6, p7);
        }

        /// <summary>The 3D walls' material colours the theme step hands to Set3DColors: a wall's own defaults (its material's
        /// ambient, emissive, specular and power, the wall diffuse and the grid strip colours of the back wall).</summary>
        internal class Wall3DColors
        {
            internal ColorRD Ambient = ColorRD.Black;
            internal ColorRD Diffuse = DefaultColors.VB.ToColorRD();
            internal ColorRD Emissive = ColorRD.Black;
            internal ColorRD Specular = ColorRD.Gray;
            internal double SpecularPower = 5.0;
            internal ColorRD GridStrip1 = DefaultColors.XB.ToColorRD();
            internal ColorRD GridStrip2 = DefaultColors.WB.ToColorRD();
        }

        /// <summary>
        /// The segment frame's pass as its calls name it: the first call (before the series) is the pass behind the
        /// series, the second (after them) the pass over the series.
        /// </summary>
        static fxpkc PassOf(FeatureNumberAbove pass)
        {
            return pass == FeatureNumberAbove.BarChartTotalValueVisuals ? fxpkc.cajod : fxpkc.cajoe;
        }

        internal void DisableVolatileBatchingInSeriesSegment(AxisX axisX, FeatureNumberAbove pass, int drawPass, RectangleRD graphArea)
        {
            DisableVolatileBatchingInSeriesSegment(axisX, PassOf(pass), drawPass, graphArea);
        }

        internal void DrawSweepRectangle__(AxisX axisX, FeatureNumberAbove pass, double rangeMin, double rangeMax, int drawMode, RectangleRD clipRect, bool bForceUpdate)
        {
            DrawSweepRectangle__(axisX, PassOf(pass), rangeMin, rangeMax, drawMode, clipRect, bForceUpdate);
        }

        /// <summary>EWC over the legend's label rectangles (its own label type).</summary>
        private bool EWC(List<LegendBoxElement.LegendLabelRect> labels, System.Drawing.Rectangle rect)
        {
            return EWC(labels.ConvertAll(label => (global::A.ZG)label), rect);
        }

        /// <summary>The hint text recomputed (the options' ShowHints changed): dmwlk.</summary>
        internal void UpdateHints()
        {
            dmwlk();
        }

        /// <summary>
        /// The tick lines (point pairs) whose position lies within [left, right] of the plot (the first point of a pair
        /// gives the position); null stays null.
        /// </summary>
        internal PointFloat[] ClipTickPoints(PointFloat[] points, float left, float right)
        {
            if (points == null)
                return null;
            List<PointFloat> kept = new List<PointFloat>(points.Length);
            for (int i = 0; i + 1 < points.Length; i += 2)
            {
                if (points[i].X >= left && points[i].X <= right)
                {
                    kept.Add(points[i]);
                    kept.Add(points[i + 1]);
                }
            }
            return kept.ToArray();
        }

        /// <summary>The chart's new size (025's Width/Height callback, given in pixels): LYC.</summary>
        internal new void RenderSize(double width, double height, bool convertToPixels)
        {
            LYC(width, height, convertToPixels);
        }

        /// <summary>
        /// The event markers of the series bound to this X axis, within the plotted range (the segment frame's call;
        /// each series draws its own markers).
        /// </summary>
        internal void DrawSeriesEventMarkers(AxisX axisX, double minX, double maxX, int renderingLoop, object segmentConflict)
        {
            foreach (SeriesXY.SeriesBaseXY series in m_viewXY.m_listSeries2D)
            {
                if (series.cjklr == axisX)
                    DrawSeriesEventMarkers(minX, maxX, series, renderingLoop);
            }
        }

        /// <summary>A band's title drawn in the engine's rectangle (011's callers), rounded to whole pixels.</summary>
        internal void dmxbl(SeriesXY.Band band, RectangleRD bandRect)
        {
            dmxbl(band, System.Drawing.Rectangle.Round(bandRect));
        }

        /// <summary>A band's title drawn in its rectangle (the X axis index is not needed for it).</summary>
        private void RenderBandTitle(SeriesXY.Band band, int xAxisIndex, System.Drawing.Rectangle bandRect)
        {
            RenderBandTitle(band, bandRect);
        }
    }
}

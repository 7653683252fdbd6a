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

        /// <summary>A band's title in the vector export (011's bands; RenderBandTitle draws it through the export's drawer).</summary>
        internal void dmxbl(SeriesXY.Band band, RectangleRD bandRect)
        {
            RenderBandTitle(band, bandRect);
        }

        /// <summary>
        /// A band's title through the engine (the screen frame's bands): in the rectangle the band was just drawn in (a Y
        /// band's across the graph, an X band's last one of the page), aligned as the title says, with its fill, border
        /// and shadow, 90 % of its font size, clipped to the graph or to the band's X range (025's GDI painter draws it
        /// the same way).
        /// </summary>
        private void RenderBandTitle(SeriesXY.Band band, int xAxisIndex, System.Drawing.Rectangle bandRect)
        {
            List<System.Drawing.RectangleF> drawn = xAxisIndex == 0 ? band.WNB : band.XNB;
            System.Drawing.RectangleF rect = band.m_enumBinding == AxisBinding.YAxis ? band.m_rectVertical
                : drawn.Count > 0 ? drawn[drawn.Count - 1] : System.Drawing.RectangleF.Empty;
            Titles.SeriesTitle title = band.m_title;
            Alignment horizontal = title.m_enumHorizAlign == AlignmentHorizontal.Left ? Alignment.Far : title.m_enumHorizAlign == AlignmentHorizontal.Center ? Alignment.Center : Alignment.Near;
            Alignment vertical = title.m_enumVertAlign == AlignmentVertical.Top ? Alignment.Far : title.m_enumVertAlign == AlignmentVertical.Center ? Alignment.Center : Alignment.Near;
            float x = horizontal == Alignment.Far ? MathRoutines.RoundToInt(rect.X + band.m_fBorderWidth) + 1 : horizontal == Alignment.Center ? MathRoutines.RoundToInt(rect.X + rect.Width / 2) : MathRoutines.RoundToInt(rect.Right - band.m_fBorderWidth) - 1;
            float y = vertical == Alignment.Far ? MathRoutines.RoundToInt(rect.Y + band.m_fBorderWidth) + 1 : vertical == Alignment.Center ? MathRoutines.RoundToInt(rect.Y + rect.Height / 2) : MathRoutines.RoundToInt(rect.Bottom - band.m_fBorderWidth) - 1;
            Arction.RenderingDefinitions.PointFloat location = new Arction.RenderingDefinitions.PointFloat(x + title.m_offset.m_iX, y + title.m_offset.m_iY);
            if (title.ObjectOutsideGraphs)
                location = GetPositionCoordinatesForTitle(title, ref vertical, ref horizontal);
            System.Drawing.Font font = new System.Drawing.Font(title.m_font.m_fontWinforms.FontFamily, title.m_font.m_fontWinforms.Size * 0.9f, title.m_font.m_fontWinforms.Style);
            System.Drawing.RectangleF measured = TV(title.m_strTitleText, font);
            BatchTextDrawItem item = new BatchTextDrawItem(title, title, title.m_strTitleText, location, font, title.m_color, horizontal, vertical, title.m_dAngle, ref measured);
            List<BatchTextDrawItem> items = new List<BatchTextDrawItem>(title.m_shadow.CreateShadowFromDrawItem(item));
            items.Add(item);
            PointFloat center = GetTextBatchDrawItemCornerPoints(item, TV);
            System.Drawing.RectangleF titleRect = new System.Drawing.RectangleF(center.X - measured.Width / 2, center.Y - measured.Height / 2, measured.Width, measured.Height);
            BFD(titleRect, new PointFloat(0.5f, 0.5f), title.m_fill, title.m_bLimitInsideGraphMargins, m_viewXY.m_rectGraph, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);
            RectangleRD previousClip = m_rd.GetClipRect();
            System.Drawing.Rectangle graph = m_viewXY.m_rectGraph;
            if (title.m_bLimitInsideGraphMargins)
                m_rd.SetClipRect(band.m_enumBinding == AxisBinding.YAxis ? graph : new System.Drawing.Rectangle(bandRect.X, graph.Y, bandRect.Width, graph.Height));
            else
                m_rd.SetClipRect(band.m_enumBinding == AxisBinding.YAxis ? new System.Drawing.Rectangle(bandRect.X, 0, bandRect.Width, JS) : System.Drawing.Rectangle.Empty);
            m_rd.DrawRotatedStringBatch(items, false);
            m_rd.SetClipRect(previousClip);
        }
    }
}

// Written from their callers (025's RenderGDI and its 011 twin in LightningChart.ZoomAnimationFrame.cs): the steps of the XY frame. Each is
// made of the chart's own drawing methods that draw that part of the frame through the engine (m_rd) and that nothing
// called; both halves' names of a step run the same code.
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>
        /// The frame draws the XY view, owned by this chart; the layout measures its texts with m_measureGraphics (GDI+ over a
        /// one-pixel bitmap, made once).
        /// </summary>
        internal void PrepareViewXY()
        {
            m_viewCurrent = m_viewXY;
            if (m_viewXY != null && m_viewXY.OwnerChart != this)
            {
                m_viewXY.SetOwner(this);
            }
            if (m_measureGraphics == null)
            {
                m_measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
            }
            // The drawing measures its texts with the engine in use (025's TV; 011's wtejf falls back to MeasureTextRD itself).
            QUC();
        }

        /// <summary>
        /// The clip the graph background and its border are drawn in: the graph rectangle, one pixel larger on every
        /// side when the margin border is shown, so that the border lies inside the allocated rectangle.
        /// </summary>
        internal void UpdateViewLayout()
        {
            // 025's name of the graph rectangle (the drawing steps' view port).
            m_viewXY.XCC = m_viewXY.m_rectGraph;
            Rectangle rect = m_viewXY.m_rectGraph;
            if (m_viewXY.m_tbMarginBorder.IsVisible())
            {
                rect.Inflate(1, 1);
            }
            m_rd.SetClipRect(rect);
        }

        /// <summary>011's name of UpdateViewLayout.</summary>
        internal void renderXY_ExtraClippingAreaForBorder()
        {
            UpdateViewLayout();
        }

        /// <summary>The graph background fill, then the margin border over it.</summary>
        internal void RenderGraphBackground()
        {
            DrawIntermediateFillRect();
            DrawMarginBorders();
        }

        /// <summary>011's name of RenderGraphBackground.</summary>
        internal void renderXY_Border()
        {
            RenderGraphBackground();
        }

        /// <summary>
        /// After the Y axis count changed under a stacked or segmented layout: the view's layout is evaluated again and
        /// the Y axes are laid out in the new graph segments.
        /// </summary>
        internal void RecalculateView()
        {
            YAxesLayout layout = m_viewXY.m_axisLayout != null ? m_viewXY.m_axisLayout.m_YAxesLayout : YAxesLayout.Layered;
            m_viewXY.YGC();
            m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
            WDD(layout);
            m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
        }

        /// <summary>011's name of RecalculateView (its callers all pass false).</summary>
        internal void renderXY_XYAreaLayout(bool p0)
        {
            RecalculateView();
        }

        /// <summary>True while rendering is suspended: the frame then ends after the background.</summary>
        internal bool ProceedWithEqualLayout()
        {
            return isRenderingSuspended();
        }

        /// <summary>At every end of the XY frame: the pending updates of the chart's items are applied.</summary>
        internal void ResetCalculatedValues()
        {
            renderXY_Complete();
        }

        /// <summary>The major grid lines of the first count X axes through the engine, each clipped to its graph segment.</summary>
        internal void RenderGrids(int count)
        {
            AxisYRenderAllXSegments(count);
        }

        /// <summary>011's name of RenderGrids.</summary>
        internal void drawGridBands(int count)
        {
            RenderGrids(count);
        }

        /// <summary>
        /// The Y axes: with labels, their lines, nibs, ticks, labels, titles and mini scales (DrawYAxes' first argument, the
        /// pass that draws the axes and sizes their labels); with grids, their grid lines and strips. The X axes are drawn
        /// between the two passes (RenderChartItems), as 011's and 025's other frames order them.
        /// </summary>
        internal void RenderAxes(bool labels, bool grids)
        {
            DrawYAxes(labels, grids);
        }

        /// <summary>
        /// The block series of an X axis segment (051's sample data blocks, the lite line series) through the engine, in the
        /// page's render rectangle: the segment is the one AxisYRenderSegment draws.
        /// </summary>
        internal void RenderBlockSeries(AxisX axisX, double minimum, double maximum, int part, int partCount, int segmentIndex)
        {
            UpdateAndGetGraphCSeg(part, axisX, segmentIndex);
            axisX.m_iDrawSegmentIndex = segmentIndex;
            axisX.m_colorBand_OuterRectangle = axisX.RK;
            axisX.m_colorBand_InnerRectangle = axisX.SK;
            wtemm = m_plotAreaRectData;
            DrawBlockSeriesLines(ExtensionsClass.SampleDataBlockSeriesAsBase(m_viewXY.m_listSampleDataBlockSeries), ref m_viewXY.m_volumeData_2DChartSampleData, axisX, minimum, maximum, part, partCount);
            DrawBlockSeriesLines(ExtensionsClass.LiteLineSeriesAsBase(m_viewXY.m_listLiteLineSeries), ref m_viewXY.m_volumeData_2DChartLiteLine, axisX, minimum, maximum, part, partCount);
            DrawBlockSeriesLines(ExtensionsClass.LiteFreeformLineSeriesAsBase(m_viewXY.m_listLiteFreeformLineSeries), ref m_viewXY.m_volumeData_2DChartLiteFreeformLine, axisX, minimum, maximum, part, partCount);
        }

        /// <summary>011's name of RenderAxes.</summary>
        internal void drawStaticGrids(bool labels, bool grids)
        {
            RenderAxes(labels, grids);
        }

        /// <summary>The area a non-sweeping X axis draws its series in: the inner graph rectangle, one pixel larger on every
        /// side when the margin border is shown (as the sweeping axes' first pass).</summary>
        internal Rectangle GetAxisRenderArea(AxisX axis)
        {
            Rectangle rect = m_viewXY.m_rectGraphInner;
            if (m_viewXY.m_tbMarginBorder.IsVisible())
            {
                rect.Inflate(1, 1);
            }
            return rect;
        }

        /// <summary>011's names of GetAxisRenderArea (the axis' render rectangle, cjlzm).</summary>
        internal RectangleRD dmwum(AxisX axis)
        {
            return GetAxisRenderArea(axis);
        }

        internal RectangleRD PrepareAxisSize(AxisX axis)
        {
            return GetAxisRenderArea(axis);
        }

        /// <summary>A rectangle filled with a fill (the zoom rectangles), clipped to clipRect when clip is set.</summary>
        internal void DrawFill(RectangleRD rect, Fill fill, bool clip, RectangleRD clipRect)
        {
            DrawRect(rect, fill, clip, clipRect);
        }

        /// <summary>011's name of DrawFill.</summary>
        internal void SetXYFill(RectangleRD rect, Fill fill, bool clip, RectangleRD clipRect)
        {
            DrawRect(rect, fill, clip, clipRect);
        }

        /// <summary>011's name of the grid lines' dash segments (FID).</summary>
        internal Arction.RenderingDefinitions.PointFloat[] getGridLinePoints(Arction.RenderingDefinitions.PointFloat[] points, bool isXAxis, GridOptions gridOptions)
        {
            return FID(points, isXAxis, gridOptions);
        }

        /// <summary>The static major grid of a triggering X axis.</summary>
        internal void RenderStaticXGridMajor(AxisX axis)
        {
            RenderStaticXMajorGrid(axis);
        }

        /// <summary>The static minor grid of a triggering X axis.</summary>
        internal void RenderStaticXGridMinor(AxisX axis)
        {
            RenderStaticXMinorGrid(axis);
        }

        /// <summary>011's name of RenderStaticXGridMajor.</summary>
        internal void drawStaticDisplacedXGridNow(AxisX axis)
        {
            RenderStaticXMajorGrid(axis);
        }

        /// <summary>The map of the XY view under the series: every map layer through the engine (025's step).</summary>
        internal void RenderMapFloor()
        {
            RenderAllMapLayers();
        }

        /// <summary>011's name of RenderMapFloor.</summary>
        internal void renderMapAll()
        {
            RenderAllMapLayers();
        }

        /// <summary>Before the map is drawn: its layers are reset after an axis was inverted.</summary>
        internal void prepareMapMemory()
        {
            PrepareMapToRendering();
        }

        /// <summary>The map's draw data, computed again where needed.</summary>
        internal void renderMapLayers()
        {
            PrepareMapToRendering_DoWork();
        }

        /// <summary>011's name of RenderStaticXGridMinor.</summary>
        internal void drawStaticSeriesDisplacedXGridNow(AxisX axis)
        {
            RenderStaticXMinorGrid(axis);
        }
    }
}

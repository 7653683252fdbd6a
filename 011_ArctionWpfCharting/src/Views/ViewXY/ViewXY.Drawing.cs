// Written from its callers (the chart's drawing and layout in 011 and 025): what the drawing keeps on the view
// between frames (draw data, rectangles, counts, fonts, flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        internal RectangleRD m_rectMainViewArea;
        internal Rectangle m_rectBoundsForXY { get { return m_rectGraphInner; } set { m_rectGraphInner = value; } }
        // The zoom rectangle the frame draws, as the mouse move makes it: the zoom-in rectangle and its border, the
        // zoom-out rectangle and its cross.
        internal DrawData m_zoomRectDrawData { get { return m_drawDataZoomIn; } }
        internal DrawData m_volumeData_2DRects;
        internal RectangleRD m_rectFDrawingArea;
        internal int m_uiSeriesCount;
        internal int m_uiCountSegmentsLayeredYAxes;
        internal int m_uiCountSegmentsXAxes;
        internal RectangleRD m_rectZoomRect;
        internal RectangleRD m_rectZoomIn;
        internal RectangleRD m_rdClientRectangle;
        internal Rectangle m_rectGraphOuter { get { return m_rectGraph; } }
        internal RectangleRD ClipAreaRect;
        internal RectangleF m_rectZoom { get { return m_smallDrawRectangle; } }
        internal RectangleF m_rectZoomOut { get { return m_smallMouseTrackRectangle; } }
        internal bool m_bInteractionDone;
        internal RectangleRD m_rdAreaGraphs;
        internal int m_uiCountAnnotations;
        internal int m_uiCursorsCount;
        internal int m_uiEventMarkersCount;
        internal DrawData m_zoomInRectDrawData;
        internal DrawData m_volumeData_2DChartSampleData;
        internal DrawData m_volumeData_2DChartLiteLine;
        internal DrawData m_volumeData_2DChartLiteFreeformLine;
        internal RectangleRD m_rectangleGraphArea;
        internal RectangleRD m_rectangleViewArea;
        internal RectangleRD m_recLastBoundsRect;
        internal RectangleRD m_recGraphClipRect;
        internal ErrorPage m_emittedErrorPage;
        // Whether a BeforeZooming handler cancelled the zoom (the raise keeps it in QCC); ZoomToFit then applies no range.
        internal bool cjkri { get { return QCC; } }
        internal int m_iSeriesCount;
        internal int m_iAnnotationCount;
        internal int m_iCursorCount;
        internal int m_iChartEventMarkerCount;
        internal DrawData m_zoomOutDrawData { get { return m_drawDataZoomOutCross; } }
        internal RectangleF m_rectGraphMarginsF;

        /// <summary>The view's series as the drawing lists them.</summary>
        internal IList<SeriesBaseXY> m_listSeries2D = new List<SeriesBaseXY>();

        /// <summary>011's names of the graph viewport (025's XCC) and the map's combined-layers clip (025's WCC).</summary>
        internal RectangleRD virtualRenderRect
        {
            get { return XCC; }
            set { XCC = ExtensionsClass.ToRectangle(value); }
        }
        internal RectangleRD virtualClipRect
        {
            get { return WCC; }
            set { WCC = ExtensionsClass.ToRectangle(value); }
        }
        internal RectangleRD m_rectangleClip;
        internal RectangleRD m_rectMargins { get { return m_rectGraph; } }
        internal RectangleF GraphAreaRect;
        internal RectangleRD m_viewPort;
        internal RectangleRD m_rdAxesBoundingBox;
        internal RectangleRD MarginBorderRect_ { get { return m_rectGraph; } }
        internal Rectangle m_rectGraphMargins { get { return m_rectGraph; } }
    }
}

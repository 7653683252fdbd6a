// Written from its callers (the XY path: series event markers, the XY view's layout): the chart's members under
// the names those classes use.
using System;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>
        /// Solves a trackable series' coordinates at an X coordinate (pixels) in a reference segment; the last
        /// argument is the point index to start from (-1: search).
        /// </summary>
        internal delegate LineSeriesCoordinateSolveResult SolveCoordinatesHandler(float xCoord, int segmentIndex, int startIndex);

        /// <summary>
        /// The Y coordinates where a marker on a high-low series meets the series at the solved X: the low
        /// (bottom) one in markerPosY, the high (top) one in markerPosYT.
        /// </summary>
        internal void GetPositionYCoordForFollowIntersections(HighLowSeriesBase series, ref float xCoord, LineSeriesCoordinateSolveResult result, bool trackSeries, ref float markerPosY, ref float markerPosYT, double xMin, double xMax)
        {
            if (result.SolveStatus != LineSeriesSolveStatus.OK)
                return;
            markerPosY = result.CoordBottom;
            markerPosYT = result.CoordTop;
        }

        /// <summary>
        /// The Y coordinate where a marker on a line series meets the series at the solved X (the middle of the
        /// solved top and bottom).
        /// </summary>
        internal float GetPositionYCoordForFollowIntersections(PointLineSeriesBase series, ref float xCoord, LineSeriesCoordinateSolveResult result, bool trackSeries, double xMin, double xMax)
        {
            if (result.SolveStatus != LineSeriesSolveStatus.OK)
                return float.MinValue;
            return (result.CoordTop + result.CoordBottom) / 2f;
        }

        /// <summary>Reports a message of the chart to the chart's message handler.</summary>
        internal void CallErrorSystem(MessageSeverity severity, MessageType messageType, object source, string description, string details, bool throwException, Exception internalError)
        {
            RaiseChartMessage(severity, messageType, description, details, null, this, source, DateTime.Now, internalError);
        }

        /// <summary>Lock of the XY view's update counting.</summary>
        internal readonly object _monitor = new object();

        /// <summary>Measures a text in one of the legend's fonts (by index), pixels.</summary>
        internal delegate System.Drawing.Rectangle DelegateMeasureString(string text, int fontIndex);

        /// <summary>Locks of the views' run-time data and of the XY view's touch zoom.</summary>
        internal readonly object m_runtimeDataLock = new object();
        internal readonly object m_objSyncRoot = new object();

        // The XY view's names of the update nesting around its zooming.
        internal void RUC()
        {
            BeginUpdate();
        }

        internal void SUC()
        {
            EndUpdate();
        }
    

        // The members below are read by both this group and the main control's drawing; they are declared here once.

        /// <summary>Chart height, pixels.</summary>
        internal int ChartHeight
        {
            get { return m_iChartHeight; }
        }

        /// <summary>Events are raised unless the chart is being disposed or a frame holds them back.</summary>
        internal bool CanRaiseEvents(bool duringFrame)
        {
            return !m_bDisposed && !m_bDisposing && (duringFrame || m_iDrawingLockCounter == 0);
        }

        /// <summary>Reports an error of an object of the chart (the series' name).</summary>
        internal void OnError(ErrorType errorType, object source, string description, string details, bool showMessage)
        {
            RaiseChartError(errorType, source, description, details, showMessage);
        }

        // Sizes under the XY view's and series' names: the control and its drawing area, pixels.
        internal int ControlWidth { get { return m_iChartWidth; } }
        internal int ControlHeight { get { return m_iChartHeight; } }
        internal int ActualWidthInt { get { return m_iChartWidth; } }
        internal int ActualHeightInt { get { return m_iChartHeight; } }
        internal int RenderWidthInt { get { return m_iRenderWidth; } }
        internal int MarginLeft { get { return m_viewXY != null ? m_viewXY.m_iMarginLeft : 0; } }
        internal int MarginRight { get { return m_viewXY != null ? m_viewXY.m_iMarginRight : 0; } }
        internal int m_pxWidth { get { return m_iChartWidth; } }
        internal int m_pxHeight { get { return m_iChartHeight; } }
        internal int ViewWidth { get { return m_iChartWidth; } }
        internal int ViewHeight { get { return m_iChartHeight; } }
        internal int ViewPixelWidth { get { return m_iChartWidth; } }
        internal int m_iDrawWidth { get { return m_iChartWidth; } }
        internal int m_iDrawHeight { get { return m_iChartHeight; } }

        // Mouse location in the control, pixels (the zooming code's and the views' names).
        internal int m_pxMouseCoordX { get { return m_iMouseX; } }
        internal int m_pxMouseCoordY { get { return m_iMouseY; } }
        internal int m_iCurrentMouseX { get { return m_iMouseX; } }
        internal int m_iCurrentMouseY { get { return m_iMouseY; } }

        /// <summary>Device pixels per device-independent unit.</summary>
        internal float m_fDeviceScaleCoeffX
        {
            get { return m_dpiScaleX > 0 ? (float)m_dpiScaleX : 1f; }
        }

        internal float m_fDeviceScaleCoeffY
        {
            get { return m_dpiScaleY > 0 ? (float)m_dpiScaleY : 1f; }
        }

        // Modifier keys down now (the views' names).
        internal System.Windows.Input.ModifierKeys GetKeyboardModifiers() { return System.Windows.Input.Keyboard.Modifiers; }
        internal System.Windows.Input.ModifierKeys GetModifierKeys() { return System.Windows.Input.Keyboard.Modifiers; }
        internal System.Windows.Input.ModifierKeys GetKeysPressed() { return System.Windows.Input.Keyboard.Modifiers; }
        internal System.Windows.Input.ModifierKeys BZC() { return System.Windows.Input.Keyboard.Modifiers; }

        // Error reports under the series' and layouts' names.
        internal void ShowErrorOverlay(ErrorType errorType, object source, string description, string details, bool showMessage)
        {
            RaiseChartError(errorType, source, description, details, showMessage);
        }

        internal void SignalErrorAndRaiseException(ErrorType errorType, object source, string description, string details, bool showMessage)
        {
            RaiseChartError(errorType, source, description, details, showMessage);
        }

        internal void RaiseOnError(ErrorType errorType, object source, string description, string details, bool showMessage)
        {
            RaiseChartError(errorType, source, description, details, showMessage);
        }

        internal void ShowErrorOrExceptionIfEnabled(ErrorType errorType, object source, string description, string details, bool showMessage)
        {
            RaiseChartError(errorType, source, description, details, showMessage);
        }

        internal void LogMessage(MessageSeverity severity, MessageType messageType, object source, string description, string details, bool throwException, Exception internalError)
        {
            CallErrorSystem(severity, messageType, source, description, details, throwException, internalError);
        }

        /// <summary>Nested updates begun by the XY view (the chart's update suspension).</summary>
        internal int m_iBeginUpdates
        {
            get { return m_iUpdateSuspended; }
            set { m_iUpdateSuspended = value; }
        }

        internal int PendingUpdateCount
        {
            get { return m_iUpdateSuspended; }
            set { m_iUpdateSuspended = value; }
        }

        /// <summary>0 while the chart is not being edited (a series' change notices then redraw it).</summary>
        internal int m_iEditState
        {
            get { return m_iUpdateSuspended; }
        }

        /// <summary>The last EndUpdate of the XY view: one frame for everything changed in between.</summary>
        internal void EndingUpdate()
        {
            InvokeRender();
        }

        // Nesting counters the XY classes count up and down around their updates, renderings, transactions,
        // moving objects and highlight animations.
        internal int m_iUpdateDepth;
        internal int m_iTransactionCount;
        internal int m_movingObjectTransitionCount;
        internal int m_iHighlightAnimationCount;
        internal int wtejh;

        /// <summary>Index of the highlighted series (-1: none).</summary>
        internal int m_iHighlightedSeriesIndex = -1;

        /// <summary>The scroll bar being dragged.</summary>
        internal ScrollBarBase MovingScrollBar;

        /// <summary>New 3D axes get their default titles.</summary>
        internal bool m_bCreateDefaultTitles = true;

        /// <summary>The XY view's annotations (the XY view's name on the chart).</summary>
        internal System.Collections.Generic.List<Arction.Wpf.Charting.Annotations.AnnotationXY> m_listAnnotations
        {
            get { return m_viewXY != null ? m_viewXY.m_listAnnotations : new System.Collections.Generic.List<Arction.Wpf.Charting.Annotations.AnnotationXY>(); }
        }
    }
}

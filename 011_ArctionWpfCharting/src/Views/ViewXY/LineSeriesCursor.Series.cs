// Written from its callers (the chart's line series cursor drawing and tracking in 011 and 025, the chart's user
// event queue): setting the cursor's X value from tracking and from the queued position notices, the rectangles the
// drawing keeps for the markers, and the tracking hooks.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class LineSeriesCursor
    {
        /// <summary>Which series the cursor tracks (all when not set), and a solve of the series' Y in place of the built-in one.
        /// Nothing sets them (they are internal and the source has no value solve of a block series), so every series is
        /// tracked with its built-in solve and the block series are not tracked.</summary>
        internal Func<ITrackable, bool> TrackLineSeries;
        internal Func<ITrackable, LineSeriesCoordinateSolveResult?> SolveYValue;

        /// <summary>The cursor is placed by the closest X axis (011's name and 025's).</summary>
        internal bool cjklq;
        internal bool LB
        {
            get { return cjklq; }
        }

        internal bool m_bUsedAdaptedAxisScaling;
        internal bool m_bXDateAxis;

        // The track point rectangles (011: m_vCoords, the highlighted previews: cjkpw), the line's margins, and the
        // axis pointer's draw data.
        internal List<RectangleRD> m_vCoords = new List<RectangleRD>();
        internal List<RectangleRD> cjkpw = new List<RectangleRD>();
        internal RectangleRD m_rectLineMargins = new RectangleRD(-1, -1, 0, 0);
        internal DrawData XM;

        /// <summary>The line colours as drawn (built again when one is missing).</summary>
        internal System.Drawing.Color? ColorMainDeflated;
        internal System.Drawing.Color? ColorHighlightDeflated;

        internal void UpdateCachedColors(ViewXY view)
        {
            System.Drawing.Color color = m_lineStyle != null ? m_lineStyle.m_lineColor : System.Drawing.Color.White;
            ColorMainDeflated = color;
            ColorHighlightDeflated = color;
        }

        /// <summary>The cursor is about to be drawn: the colours of its line and axis pointer are made when missing.</summary>
        internal void MakeCursorXAxisPointer(ViewXY view)
        {
            if (ColorMainDeflated == null || ColorHighlightDeflated == null)
            {
                UpdateCachedColors(view);
            }
        }

        /// <summary>The tracking moved the cursor to a series' X value (no notice here; SetDirty queues it).</summary>
        internal void SetXValue(double value)
        {
            m_dXValue = value;
        }

        internal void SetXValueBySeries(double value)
        {
            SetXValue(value);
        }

        /// <summary>Queues the position notice of the tracked value for the user's PositionChanged handler.</summary>
        internal void SetDirty(Queue<NotificationEventArgs> queue, double value)
        {
            PositionChangedHandler handler = m_OnPositionChanged;
            if (queue == null || handler == null)
            {
                return;
            }
            Action<LineSeriesCursor, PositionChangedEventArgs> raise = delegate (LineSeriesCursor sender, PositionChangedEventArgs args)
            {
                bool cancel = false;
                handler(sender, args.NewValue, ref cancel);
                args.CancelRendering = cancel;
            };
            queue.Enqueue(new NotificationEventArgs(raise, new object[] { this, new PositionChangedEventArgs { Cursor = this, NewValue = value } }));
        }

        internal void SetXPointSeries_Safe(object queue, double value)
        {
            SetDirty(queue as Queue<NotificationEventArgs>, value);
        }

        /// <summary>A queued position notice found the cursor elsewhere: the value is set as the user's would be.</summary>
        internal void SetValueInternal(double value)
        {
            _ValueAtXAxis_Set(value);
        }

        internal void PrivateDisableZooming(double value)
        {
            SetValueInternal(value);
        }
    }
}

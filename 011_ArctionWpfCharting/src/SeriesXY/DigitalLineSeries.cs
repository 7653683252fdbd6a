// Written from its callers (the chart's digital line drawing, LightningChart.SegmentFrame.cs, and cursor tracking): a block series
// of digital (two-level) samples drawn as rectangles. The callers only read what the drawing of the series keeps;
// nothing in this tree adds samples to one, so its rectangles stay empty.
using System.Windows;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
    public class DigitalLineSeries : BlockSeriesBase
    {
        // The rectangles of the samples within the view (corners per rectangle) and their kinds.
        internal double[,] m_digitalRectangles = new double[0, 4];
        internal RectType[] m_digitalRectTypes = new RectType[0];

        // The sample range drawn: first and last graph index, render start and end, the last real index, the count.
        internal int m_graphStartIndex;
        internal int m_graphEndIndex;
        internal double m_graphRenderStart;
        internal double m_graphRenderEnd;
        internal int m_realEndIndex;
        internal int m_cachedRealPointCount;

        /// <summary>Y offset of the series' levels.</summary>
        internal double m_dOffset;

        // The line mask's cached copy (the mask is the base's clip areas), the mask's clear colour, and the highlight.
        internal object cachedMask;
        internal ColorRD m_clearColor = new ColorRD(255, 255, 255, 0);
        internal ColorRD m_highlightColor = new ColorRD(255, 255, 255, 255);
        internal bool m_highlight;

        public DigitalLineSeries()
        {
        }

        public DigitalLineSeries(ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner, axisX, axisY)
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            // The Freezable's new instance of this kind (its clones start from it).
            return new DigitalLineSeries();
        }

        /// <summary>The series holds no samples: its drawn rectangles are dropped.</summary>
        public override void Clear()
        {
            CalculateDigitalRectangles(0, 0, 0, 0);
        }

        /// <summary>The series' rectangles within [minimum, maximum] (none: the series holds no samples).</summary>
        internal void CalculateDigitalRectangles(double minimum, double maximum, int renderingLoop, int loopPath)
        {
            m_digitalRectangles = new double[0, 4];
            m_digitalRectTypes = new RectType[0];
            m_cachedRealPointCount = 0;
        }

        /// <summary>The series' drawn range changed against the scan range (never: the series holds no samples).</summary>
        internal bool SeriesSegmentMinInScanMax(double minimum, double maximum)
        {
            // Right empty: the series holds no samples, so no segment minimum can move into the scanned range.
            return false;
        }
    }
}

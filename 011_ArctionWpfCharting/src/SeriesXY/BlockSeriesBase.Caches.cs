// Written from its callers (the block series drawing of 011's LightningChart.SegmentFrame.cs, its parallel step (cjlcc, ycwnq),
// the event marker drawing of LightningChart.VectorLineAndBlockSeries.cs and the theme setting of LightningChart.DynamicThemeApplying.cs): what that drawing
// asks of a block series. A sample data block series hands the engine its samples in the drawn X range as one block of
// Y values (the engine's multi-series draw data, as the vector export reads it: X from the first sample's time and the
// sampling frequency), with the mapping of values to pixels.
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class BlockSeriesBase
    {
        /// <summary>The clip areas that mask the line (SetClipAreas; null: none), as the bar series' stencil reads cjljn.</summary>
        internal ClipArea[] m_lineMask { get { return ClipAreas; } }

        /// <summary>The clip mask made from m_lineMask for the last frame.</summary>
        internal DrawData cachedMask;

        /// <summary>The series' data slides (for the X index tracker of its event markers).</summary>
        internal bool oukbr
        {
            get { return m_dataSliding; }
        }

        /// <summary>The series has points in the X range.</summary>
        internal bool oukbx(double minX, double maxX)
        {
            // The first and last sample (or point) X against the range.
            double first, last;
            SampleDataBlockSeries samples = this as SampleDataBlockSeries;
            LiteLineSeries lite = this as LiteLineSeries;
            if (samples != null && samples.PointCount > 0)
            {
                first = samples.GetXValue(0);
                last = samples.GetXValue(samples.PointCount - 1);
            }
            else if (lite != null && lite.PointCount > 0)
            {
                first = lite.m_points[0].X;
                last = lite.m_points[lite.PointCount - 1].X;
            }
            else
            {
                return false;
            }
            return first <= maxX && minX <= last;
        }

        /// <summary>The drawn X range moved since the last frame: the engine sets the series up again.</summary>
        internal bool SeriesSegmentMinInScanMax(double minX, double maxX)
        {
            bool moved = minX != m_dLastScanMinimum || maxX != m_dLastScanMaximum;
            m_dLastScanMinimum = minX;
            m_dLastScanMaximum = maxX;
            return moved;
        }

        double m_dLastScanMinimum = double.NaN;
        double m_dLastScanMaximum = double.NaN;

        /// <summary>
        /// The series' colour and, for sample data, its samples in minX..maxX (from the last sample at or before minX to the
        /// first at or after maxX) as one block of single floats, with the engine's mapping: X pixels from the first
        /// sample at axisLengthInPixels over the range, Y pixels from the Y axis' minimum over its segment (the colour
        /// offset holds the same four: first X pixel, Y pixel of the minimum, pixels per sample, pixels per Y unit).
        /// </summary>
        internal void CalculateGraphCoordinateValues(double minX, double maxX, int renderingLoop, int loopPath, ref ColorRD[] colors, ref float[][] colorOffsets, ref double[][,] coordinates, ref float[][][] pointColors, ref float[][][,] deltas, ref double[][][,] pointColorValues, int axisLengthInPixels, bool axisInverted, MultiSeriesCommonProperties properties, bool secondPass, int index)
        {
            colors[index] = m_color;
            colorOffsets[index] = new float[4];
            m_realPointCount = 0;
            SampleDataBlockSeries series = this as SampleDataBlockSeries;
            if (series == null || series.PointCount == 0 || !(maxX > minX) || m_axisY == null)
                return;
            double frequency = series.m_dSamplingFrequency;
            int first, last;
            series.GetSampleRange(minX, maxX, out first, out last);
            if (last < first)
                return;
            float[] block = new float[last - first + 1];
            lock (m_lockPointsChanged)
            {
                series.m_samples.CopyTo(first, block, 0, block.Length);
            }
            float top, height;
            m_axisY.GetGraphSegmentTopAndHeight(out top, out height);
            double xPixels = axisLengthInPixels / (maxX - minX);
            double yPixels = height / (m_axisY.m_dMaximum - m_axisY.m_dMinimum);
            pointColors[index] = new float[][] { block };
            properties.PointCount[index] = block.Length;
            properties.AllStartIndex[index] = properties.NewStartIndex[index] = properties.NewEndIndex[index] = properties.RenderIndex[index] = 0;
            properties.BlockCount[index] = 1;
            properties.RenderCount[index] = block.Length;
            properties.AxisMin[index, 0] = series.GetXValue(first);
            properties.AxisMin[index, 1] = m_axisY.m_dMinimum;
            properties.AxisFactor[index, 0] = xPixels;
            properties.AxisFactor[index, 1] = yPixels;
            properties.RequireRefresh = true;
            float firstX = (float)((series.GetXValue(first) - minX) * xPixels);
            colorOffsets[index] = new float[] { axisInverted ? axisLengthInPixels - firstX : firstX, m_axisY.CalcMinScreenToScaleMinY(m_axisY.m_dMinimum, top, top + height), (float)(xPixels / frequency) * (axisInverted ? -1 : 1), -(float)yPixels };
            m_realPointCount = block.Length;
        }

        /// <summary>
        /// Whether the point is over the line the last frame drew (m_realPointCount samples, a line from two): inside the
        /// graph and, when limited, the Y axis segment (the base test); then near the line through the samples about x,
        /// placed through the series' axes as the frame maps them, tested as the point line series test their line
        /// (HitTestShape). A series the frame drew no line of (a lite line series) is not hit.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            SampleDataBlockSeries series = this as SampleDataBlockSeries;
            if (series == null || m_realPointCount < 2 || !base.IsMouseOver(x, y))
                return false;
            HitTestShape line = new HitTestShape();
            double minX, maxX;
            m_axisX.CoordToValue((int)(x - line.Tolerance), out minX, false);
            m_axisX.CoordToValue((int)(x + line.Tolerance), out maxX, false);
            lock (m_lockPointsChanged)
            {
                int first, last;
                series.GetSampleRange(System.Math.Min(minX, maxX), System.Math.Max(minX, maxX), out first, out last);
                for (int i = first; i <= last; i++)
                    line.Points.Add(new System.Drawing.PointF(m_axisX.ValueToCoord(series.GetXValue(i)), m_axisY.ValueToCoord(series.m_samples[i])));
            }
            return line.IsMouseOver(x, y);
        }

        /// <summary>Set by the drawing when it asks for the series' coordinates for the multi-series draw data.</summary>
        internal bool cjlcc;

        /// <summary>CalculateGraphCoordinateValues under the name of 011's parallel drawing step.</summary>
        internal void ycwnq(double minX, double maxX, int renderingLoop, int loopPath, ref ColorRD[] colors, ref float[][] colorOffsets, ref double[][,] coordinates, ref float[][][] pointColors, ref float[][][,] deltas, ref double[][][,] pointColorValues, int axisLengthInPixels, bool axisInverted, MultiSeriesCommonProperties properties, bool secondPass, int index)
        {
            CalculateGraphCoordinateValues(minX, maxX, renderingLoop, loopPath, ref colors, ref colorOffsets, ref coordinates, ref pointColors, ref deltas, ref pointColorValues, axisLengthInPixels, axisInverted, properties, secondPass, index);
        }

        /// <summary>The series colour as the theme set it (WPF colour).</summary>
        internal System.Windows.Media.Color m_colorRef;
    }
}

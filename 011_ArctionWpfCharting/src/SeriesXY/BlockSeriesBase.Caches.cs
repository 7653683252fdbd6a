// Written from its callers (the block series drawing of 011's LightningChart.18.cs, its parallel step (cjlcc, ycwnq),
// the event marker drawing of LightningChart.41.cs and the theme setting of LightningChart.7.cs): what that drawing
// asks of a block series. The block series keep no point data of their own here (their line geometry is the engine's
// multi-series draw data), so the coordinate step hands the engine the series' colour and an empty colour offset; the
// range test reads the first and last sample.
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class BlockSeriesBase
    {
        /// <summary>The clip mask of the line, when the series is limited to a region.</summary>
        internal DrawData m_lineMask;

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

        /// <summary>The scanned X range moved the series' segment minimum: no segments are kept, so never.</summary>
        internal bool SeriesSegmentMinInScanMax(double minX, double maxX)
        {
            // Right empty: the samples are kept in one list, not in blocks, so no block minimum moves into the scan.
            return false;
        }

        /// <summary>The series' colour and colour offset for the engine's multi-series draw data.</summary>
        internal void CalculateGraphCoordinateValues(double minX, double maxX, int renderingLoop, int loopPath, ref ColorRD[] colors, ref float[][] colorOffsets, ref double[][,] coordinates, ref float[][][] pointColors, ref float[][][,] deltas, ref double[][][,] pointColorValues, int axisLengthInPixels, bool axisInverted, MultiSeriesCommonProperties properties, bool secondPass, int index)
        {
            colors[index] = m_color;
            colorOffsets[index] = new float[4];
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

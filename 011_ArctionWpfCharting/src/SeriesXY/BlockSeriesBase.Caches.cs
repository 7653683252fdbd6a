// Written from its callers (the block series drawing of 011's LightningChart.18.cs, its parallel step (cjlcc, ycwnq),
// the event marker drawing of LightningChart.41.cs and the theme setting of LightningChart.7.cs): what that drawing
// asks of a block series. The block series keep no point data of their own here (their line geometry is the engine's
// multi-series draw data), so the coordinate step hands the engine the series' colour and an empty colour offset, and
// the range tests find nothing.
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
            return false;
        }

        /// <summary>The scanned X range moved the series' segment minimum: no segments are kept, so never.</summary>
        internal bool SeriesSegmentMinInScanMax(double minX, double maxX)
        {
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

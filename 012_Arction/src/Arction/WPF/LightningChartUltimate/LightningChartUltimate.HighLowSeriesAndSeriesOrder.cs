/*
 * Reads single data points from point-line series, renders high-low series, and lists every XY
 * series in front-to-back stacking order. GetPointLineSeriesPoint picks the point source by the
 * series' concrete type. ProcessHighLowSeriesOfAxis and RenderHighLowSeriesOfAxis both check m_rd
 * and the layer, fetch the high-low series of one X axis from m_viewXY, and pass them to UNC or
 * DOC. RenderHighLowSeriesFill paints one series' fill, limit bands and highlight into rectangles
 * built from m_viewXY.CFB. GetSeriesInFrontToBackOrder reads the view's per-type series lists and
 * their "behind" flags but does not change them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Design.Serialization;
using A;

using System.Drawing;



using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>Get XY position of point by index in a point-line based series.</summary>
        /// <param name="series">Series</param>
        /// <param name="index">Index</param>
        /// <returns>Point, or NaN coordinates if the series type is not supported</returns>
        private PointDouble2D GetPointLineSeriesPoint(Arction.WPF.LightningChartUltimate.SeriesXY.PointLineSeriesBase series, int index)
        {
            // Freeform series are tested first and read straight from m_aPoints; as in the other
            // branches, the caller must pass an index inside that series' data, since nothing here
            // checks the bounds.
            if ((object)series is Arction.WPF.LightningChartUltimate.SeriesXY.FreeformPointLineSeries)
            {
                Arction.WPF.LightningChartUltimate.SeriesXY.FreeformPointLineSeries freeformSeries = (object)series as Arction.WPF.LightningChartUltimate.SeriesXY.FreeformPointLineSeries;
                return new PointDouble2D()
                {
                    X = freeformSeries.m_aPoints[index].X,
                    Y = freeformSeries.m_aPoints[index].Y
                };
            }
            // Any HighLowSeriesBase skips the remaining type tests and gets the NaN point, as does
            // any type not matched below.
            if (!((object)series is Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase))
            {
                if ((object)series is Arction.WPF.LightningChartUltimate.SeriesXY.PointLineSeries)
                {
                    Arction.WPF.LightningChartUltimate.SeriesXY.PointLineSeries pointLineSeries = (object)series as Arction.WPF.LightningChartUltimate.SeriesXY.PointLineSeries;
                    return new PointDouble2D()
                    {
                        X = pointLineSeries.m_aPoints[index].X,
                        Y = pointLineSeries.m_aPoints[index].Y
                    };
                }
                if ((object)series is Arction.WPF.LightningChartUltimate.SeriesXY.SampleDataSeries)
                {
                    Arction.WPF.LightningChartUltimate.SeriesXY.SampleDataSeries sampleSeries = (object)series as Arction.WPF.LightningChartUltimate.SeriesXY.SampleDataSeries;
                    PointDouble2D point;
                    point = default(PointDouble2D);
                    // X is computed, not stored: with a first time stamp of 1.5 and a sampling
                    // frequency of 100, index 200 gives 1.5 + 200 / 100 = 3.5.
                    point.X = sampleSeries.m_dFirstSampleTimeStamp + index / sampleSeries.m_dSamplingFrequency;
                    // The sample format selects the backing array, and any format other than
                    // DoubleFloat reads the single-precision array, so only the array matching the
                    // format needs to hold data.
                    if (sampleSeries.m_enumSampleFormat == SampleFormat.DoubleFloat)
                    {
                        point.Y = sampleSeries.m_aSamplesDouble[index];
                    }
                    else
                    {
                        point.Y = sampleSeries.m_aSamplesSingle[index];
                    }
                    return point;
                }
            }
            // NaN in both coordinates marks an unsupported series type, so callers must test for
            // NaN rather than use the point directly.
            return new PointDouble2D(double.NaN, double.NaN);
        }

        /// <summary>Render the <see cref="T:Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase" /> series of an X axis.</summary>
        /// <param name="axis">Axis</param>
        /// <param name="convMin">Converted min</param>
        /// <param name="convMax">Converted max</param>
        /// <param name="layer">Layer, 0 or 1</param>
        /// <param name="position">Position</param>
        /// <param name="index">Index</param>
        private void ProcessHighLowSeriesOfAxis(Arction.WPF.LightningChartUltimate.Axes.AxisX axis, double convMin, double convMax, int layer, double position, int index)
        {
            // With m_rd null nothing is processed, and the call returns without any effect.
            if ((object)m_rd == null)
            {
                return;
            }
            // Only layers 0 and 1 are accepted; any other value returns silently instead of
            // throwing.
            if (layer < 0 || layer > 1)
            {
                return;
            }
            System.Collections.Generic.IList<Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase> highLowSeries = m_viewXY.GetHighLowSeriesOfAxisX(axis);
            // UNC takes the arguments in a different order from this method's parameters (index,
            // position, layer, then the converted range), so keep that order when editing the
            // call.
            UNC(highLowSeries, index, position, layer, convMin, convMax);
        }

        /// <summary>Render the <see cref="T:Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase" /> series of an X axis.</summary>
        /// <param name="axis">Axis</param>
        /// <param name="convMin">Converted min</param>
        /// <param name="convMax">Converted max</param>
        /// <param name="layer">Layer, 0 or 1</param>
        /// <param name="position">Position</param>
        /// <param name="index">Index</param>
        private void RenderHighLowSeriesOfAxis(Arction.WPF.LightningChartUltimate.Axes.AxisX axis, double convMin, double convMax, int layer, double position, int index)
        {
            if ((object)m_rd == null)
            {
                return;
            }
            if (layer < 0 || layer > 1)
            {
                return;
            }
            System.Collections.Generic.IList<Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase> highLowSeries = m_viewXY.GetHighLowSeriesOfAxisX(axis);
            // The same guards and the same series fetch as ProcessHighLowSeriesOfAxis; only the
            // callee differs, and DOC also gets the axis itself and a constant false flag.
            DOC(highLowSeries, layer, axis, convMin, convMax, false, index);
        }

        /// <summary>Render fill, limit areas and highlight for <see cref="T:Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase" />.</summary>
        /// <param name="highLowSeries">Series</param>
        /// <param name="reverse">Is inversed</param>
        private void RenderHighLowSeriesFill(Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase highLowSeries, bool reverse)
        {
            // lowCoord and highCoord are used both as the edges of the limit range and as the
            // starting points of the exceed and deceed bands below.
            float lowCoord = highLowSeries.HR;
            float highCoord = highLowSeries.GR;
            int left = m_viewXY.CFB.Left;
            int top = m_viewXY.CFB.Top;
            int right = m_viewXY.CFB.Right;
            int bottom = m_viewXY.CFB.Bottom;
            System.Drawing.Color highlightColor = highLowSeries.m_colorSimpleHighlight;
            // && binds tighter than ||, so the series is highlighted when K and m_mouseHighlight
            // are both nonzero, or whenever SE is set on its own.
            bool highlighted = (int)highLowSeries.K != 0 && (int)highLowSeries.m_mouseHighlight != 0 || highLowSeries.SE;
            if (highlighted)
            {
                // Blink mode advances the QZ counter on every highlighted paint and takes CZ as
                // its colour; every other mode keeps the series' simple highlight colour, which is
                // also the starting value.
                if (highLowSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    ++QZ;
                    highlightColor = CZ;
                }
                else
                {
                    highlightColor = highLowSeries.m_colorSimpleHighlight;
                }
            }
            // RE records whether this paint drew the series highlighted.
            highLowSeries.RE = highlighted;
            // The range rectangle works for either order of the two coordinates: lowCoord 300 and
            // highCoord 120 give a top of 120 and a height of 180.
            float rangeTop = lowCoord < highCoord ? lowCoord : highCoord;
            float rangeHeight = System.Math.Abs(lowCoord - highCoord);
            if (highLowSeries.m_bUseLimits)
            {
                System.Drawing.RectangleF rangeRect = new System.Drawing.RectangleF((float)left, rangeTop, (float)(right - left), rangeHeight);
                // XOR picks the fill: m_fillReverse is used when exactly one of JB.m_bReversed and
                // reverse is true, and m_fill when both or neither are.
                if (highLowSeries.JB.m_bReversed ^ reverse)
                {
                    NMC(rangeRect, highLowSeries.m_fillReverse, false, (System.Drawing.RectangleF)m_viewXY.DFB);
                }
                else
                {
                    NMC(rangeRect, highLowSeries.m_fill, false, (System.Drawing.RectangleF)m_viewXY.DFB);
                }
                // In limits mode the highlight is painted here with an empty clip rectangle, and
                // the highlight block after the if/else runs as well, so two translucent highlight
                // colours stack.
                if (highlighted)
                {
                    Fill limitHighlightFill;
                    limitHighlightFill = new Fill((Arction.WPF.LightningChartUltimate.IChartNode)null);
                    limitHighlightFill.m_color = highlightColor;
                    limitHighlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                    limitHighlightFill.m_enumGradientFillType = GradientFill.Solid;
                    NMC((System.Drawing.RectangleF)m_viewXY.CFB, limitHighlightFill, false, System.Drawing.RectangleF.Empty);
                }
                // When JB is reversed the bands swap ends: the exceed colour runs from highCoord
                // down to bottom and the deceed colour from top down to lowCoord.
                if (highLowSeries.JB.m_bReversed)
                {
                    m_rd.VJ(new System.Drawing.RectangleF((float)left, highCoord - 0.5f, (float)(right - left), bottom - highCoord + 1f), highLowSeries.m_colorExceed);
                    m_rd.VJ(new System.Drawing.RectangleF((float)left, (float)top, (float)(right - left), lowCoord - top + 0.5f), highLowSeries.m_colorDeceed);
                }
                else
                {
                    // Half-pixel padding makes each band overlap its edge: with top 0, bottom 400,
                    // highCoord 100 and lowCoord 300, the exceed band covers 0 to 100.5 and the
                    // deceed band covers 299.5 to 400.5.
                    m_rd.VJ(new System.Drawing.RectangleF((float)left, (float)top, (float)(right - left), highCoord - top + 0.5f), highLowSeries.m_colorExceed);
                    m_rd.VJ(new System.Drawing.RectangleF((float)left, lowCoord - 0.5f, (float)(right - left), bottom - lowCoord + 1f), highLowSeries.m_colorDeceed);
                }
            }
            else
            {
                // Without limits the fill covers the whole area from the edges of CFB, and no
                // exceed or deceed bands are drawn.
                System.Drawing.RectangleF fullRect = new System.Drawing.RectangleF((float)left, (float)top, (float)(right - left), (float)(bottom - top));
                if (highLowSeries.JB.m_bReversed ^ reverse)
                {
                    NMC(fullRect, highLowSeries.m_fillReverse, false, (System.Drawing.RectangleF)m_viewXY.DFB);
                }
                else
                {
                    NMC(fullRect, highLowSeries.m_fill, false, (System.Drawing.RectangleF)m_viewXY.DFB);
                }
            }
            // The highlight goes after the fills so that it lies on top of them, clipped to DFB.
            if (highlighted)
            {
                Fill highlightFill;
                highlightFill = new Fill((Arction.WPF.LightningChartUltimate.IChartNode)null);
                highlightFill.m_color = highlightColor;
                highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                highlightFill.m_enumGradientFillType = GradientFill.Solid;
                NMC((System.Drawing.RectangleF)m_viewXY.CFB, highlightFill, false, (System.Drawing.RectangleF)m_viewXY.DFB);
            }
        }

        /// <summary>
        /// Both bounds are inclusive: x equal to SZ or y equal to RZ still counts as inside, and
        /// any negative coordinate is outside.
        /// </summary>
        public bool IsMouseOver(int x, int y)
        {
            if (x < 0 || x > SZ || y < 0 || y > RZ)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each list is walked from its last element to its first, so the series added most
        /// recently comes first within its type. The series that are not marked as behind come
        /// first, then the series types that have no behind flag, and then the behind series, with
        /// their types in the reverse of the front order, so polygons lie at both ends. Each series
        /// passes exactly one of its type's two flag tests, so it appears exactly once. For
        /// example, polygons [P0, P1] with only P1 behind put P0 near the start and P1 last.
        /// </summary>
        internal System.Collections.Generic.List<SeriesBaseXY> GetSeriesInFrontToBackOrder()
        {
            System.Collections.Generic.List<SeriesBaseXY> result = new System.Collections.Generic.List<SeriesBaseXY>();
            int polygonCount = m_viewXY.m_listPolygonSeries.Count;
            for (int index = polygonCount - 1; index >= 0; index--)
            {
                if (!m_viewXY.m_listPolygonSeries[index].m_bBehind)
                {
                    result.Add((SeriesBaseXY)m_viewXY.m_listPolygonSeries[index]);
                }
            }
            int bandCount = m_viewXY.m_listBands.Count;
            for (int index = bandCount - 1; index >= 0; index--)
            {
                if (!m_viewXY.m_listBands[index].m_bIsBehind)
                {
                    result.Add((SeriesBaseXY)m_viewXY.m_listBands[index]);
                }
            }
            int constantLineCount = m_viewXY.m_listConstantLineSeries.Count;
            for (int index = constantLineCount - 1; index >= 0; index--)
            {
                if (!m_viewXY.m_listConstantLineSeries[index].m_bIsBehind)
                {
                    result.Add((SeriesBaseXY)m_viewXY.m_listConstantLineSeries[index]);
                }
            }
            int lineCollectionCount = m_viewXY.m_listLineCollections.Count;
            for (int index = lineCollectionCount - 1; index >= 0; index--)
            {
                if (!m_viewXY.m_listLineCollections[index].m_bBehind)
                {
                    result.Add((SeriesBaseXY)m_viewXY.m_listLineCollections[index]);
                }
            }
            // For stock series the flag is m_bBehindLineSeries, so those flagged are placed after
            // the line, area and high-low groups instead of at the back of the whole list.
            int stockCount = m_viewXY.m_listStockStickSeries.Count;
            for (int index = stockCount - 1; index >= 0; index--)
            {
                if (!m_viewXY.m_listStockStickSeries[index].m_bBehindLineSeries)
                {
                    result.Add((SeriesBaseXY)m_viewXY.m_listStockStickSeries[index]);
                }
            }
            // Freeform, point-line, sample-data, area and high-low series have no behind flag
            // checked here; they are all added in the middle.
            int freeformCount = m_viewXY.m_listFreeformPointLineSeries.Count;
            for (int index = freeformCount - 1; index >= 0; index--)
            {
                result.Add((SeriesBaseXY)m_viewXY.m_listFreeformPointLineSeries[index]);
            }
            int pointLineCount = m_viewXY.m_listPointLineSeries.Count;
            for (int index = pointLineCount - 1; index >= 0; index--)
            {
                result.Add((SeriesBaseXY)m_viewXY.m_listPointLineSeries[index]);
            }
            int sampleDataCount = m_viewXY.m_listSampleDataSeries.Count;
            for (int index = sampleDataCount - 1; index >= 0; index--)
            {
                result.Add((SeriesBaseXY)m_viewXY.m_listSampleDataSeries[index]);
            }
            int areaCount = m_viewXY.m_listAreaSeries.Count;
            for (int index = areaCount - 1; 0 <= index; index--)
            {
                result.Add((SeriesBaseXY)m_viewXY.m_listAreaSeries[index]);
            }
            int highLowCount = m_viewXY.m_listHighLowSeries.Count;
            for (int index = highLowCount - 1; 0 <= index; index--)
            {
                result.Add((SeriesBaseXY)m_viewXY.m_listHighLowSeries[index]);
            }
            // stockCount is reused from the front pass, so the stock list must not change while
            // this method runs; the same holds for the other counts reused below.
            for (int index = stockCount - 1; index >= 0; index--)
            {
                if (m_viewXY.m_listStockStickSeries[index].m_bBehindLineSeries)
                {
                    result.Add((SeriesBaseXY)m_viewXY.m_listStockStickSeries[index]);
                }
            }
            // Intensity mesh, intensity grid and bar series are also added without a flag test,
            // after the stock series that are behind line series.
            int intensityMeshCount = m_viewXY.m_listIntensityMeshSeries.Count;
            for (int index = intensityMeshCount - 1; index >= 0; index--)
            {
                result.Add((SeriesBaseXY)m_viewXY.m_listIntensityMeshSeries[index]);
            }
            int intensityGridCount = m_viewXY.m_listIntensityGridSeries.Count;
            for (int index = intensityGridCount - 1; index >= 0; index--)
            {
                result.Add((SeriesBaseXY)m_viewXY.m_listIntensityGridSeries[index]);
            }
            int barCount = m_viewXY.m_listBarSeries.Count;
            for (int index = barCount - 1; index >= 0; index--)
            {
                result.Add((SeriesBaseXY)m_viewXY.m_listBarSeries[index]);
            }
            // The behind passes run in the reverse of the front type order (line collections,
            // constant lines, bands, polygons), so the list is symmetric at its two ends.
            for (int index = lineCollectionCount - 1; index >= 0; index--)
            {
                if (m_viewXY.m_listLineCollections[index].m_bBehind)
                {
                    result.Add((SeriesBaseXY)m_viewXY.m_listLineCollections[index]);
                }
            }
            for (int index = constantLineCount - 1; index >= 0; index--)
            {
                if (m_viewXY.m_listConstantLineSeries[index].m_bIsBehind)
                {
                    result.Add((SeriesBaseXY)m_viewXY.m_listConstantLineSeries[index]);
                }
            }
            for (int index = bandCount - 1; index >= 0; index--)
            {
                if (m_viewXY.m_listBands[index].m_bIsBehind)
                {
                    result.Add((SeriesBaseXY)m_viewXY.m_listBands[index]);
                }
            }
            for (int index = polygonCount - 1; index >= 0; index--)
            {
                if (m_viewXY.m_listPolygonSeries[index].m_bBehind)
                {
                    result.Add((SeriesBaseXY)m_viewXY.m_listPolygonSeries[index]);
                }
            }
            // A new list is returned on every call; an empty view gives an empty list.
            return result;
        }
    }
}

/*
 * Draws high-low series for the XY view and orders chart series for mouse hit checks. The two
 * per-axis methods fetch the high-low series bound to one X axis and pass them to PHC to update or
 * YHC to render. Both do nothing when m_rd is unset or index is outside 0..1.
 * RenderHighLowSeriesLimitFill paints a series' fill, its exceed and deceed strips and an optional
 * highlight overlay. GetSeriesInReverseDrawOrder gathers all XY series into one list, with items
 * not flagged as behind placed ahead of the rest.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Arction.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        private void UpdateHighLowSeriesOfAxisX(Arction.LightningChartUltimate.Axes.AxisX axisX, double minimum, double maximum, int index, double position, int count)
        {
            if (this.m_rd == null)
            {
                return;
            }
            // Only index 0 or 1 is accepted; any other value returns silently, so callers get no
            // error for a bad index.
            if (index < 0 || index > 1)
            {
                return;
            }
            IList<Arction.LightningChartUltimate.SeriesXY.HighLowSeriesBase> highLowSeriesOfAxisX = this.m_viewXY.GetHighLowSeriesOfAxisX(axisX);
            this.PHC(highLowSeriesOfAxisX, count, position, index, minimum, maximum);
        }
        private void RenderHighLowSeriesOfAxisX(Arction.LightningChartUltimate.Axes.AxisX axisX, double minimum, double maximum, int index, double position, int count)
        {
            if (this.m_rd == null)
            {
                return;
            }
            if (index < 0 || index > 1)
            {
                return;
            }
            IList<Arction.LightningChartUltimate.SeriesXY.HighLowSeriesBase> highLowSeriesOfAxisX = this.m_viewXY.GetHighLowSeriesOfAxisX(axisX);
            this.YHC(highLowSeriesOfAxisX, index, axisX, minimum, maximum, false, count);
        }
        /// <summary>
        /// The fill covers the YOB rectangle, either whole or split at the series' two limit
        /// coordinates, and is drawn through IGC with ZOB as the clip rectangle.
        /// </summary>
        private void RenderHighLowSeriesLimitFill(Arction.LightningChartUltimate.SeriesXY.HighLowSeriesBase series, bool invertFill)
        {
            // LEB and KEB are used directly as vertical pixel coordinates of the low and high
            // limit, so they must already be converted to screen space.
            float lowLimitY = (float)series.LEB;
            float highLimitY = (float)series.KEB;
            int left = this.m_viewXY.YOB.Left;
            int top = this.m_viewXY.YOB.Top;
            int right = this.m_viewXY.YOB.Right;
            int bottom = this.m_viewXY.YOB.Bottom;
            Color color = series.m_colorSimpleHighlight;
            // Highlighting applies when C is nonzero and a highlight mode other than None is set,
            // or when ZZ is set on its own.
            bool highlight = (series.C != 0 && series.m_mouseHighlight != MouseOverHighlight.None) || series.ZZ;
            if (highlight)
            {
                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    // In Blink mode each highlighted draw increments the shared counter OM and
                    // takes the color AM instead of the series' own highlight color.
                    this.OM++;
                    color = this.AM;
                }
                else
                {
                    color = series.m_colorSimpleHighlight;
                }
            }
            // The highlight result is stored in WZ so that other code can see whether this draw
            // was highlighted.
            series.WZ = highlight;
            // The band spans from the smaller limit coordinate, e.g. low=300, high=120 gives
            // limitTop=120 and limitHeight=180, whichever order the limits come in.
            float limitTop = ((lowLimitY < highLimitY) ? lowLimitY : highLimitY);
            float limitHeight = Math.Abs(lowLimitY - highLimitY);
            if (series.m_bUseLimits)
            {
                RectangleF srcRect = new RectangleF(left, limitTop, right - left, limitHeight);
                // The XOR picks m_fillReverse when exactly one of "axis reversed" and invertFill
                // is true. If both are true or both false, the normal m_fill is used.
                if (series.DB.m_bReversed ^ invertFill)
                {
                    this.IGC(srcRect, series.m_fillReverse, false, this.m_viewXY.ZOB);
                }
                else
                {
                    this.IGC(srcRect, series.m_fill, false, this.m_viewXY.ZOB);
                }
                // With limits in use, this overlay uses an empty clip rectangle and is drawn in
                // addition to the ZOB-clipped overlay at the end of the method.
                if (highlight)
                {
                    Fill fill = new Fill(null);
                    fill.m_color = color;
                    fill.m_enumStyle = RectFillStyle.ColorOnly;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                    this.IGC(this.m_viewXY.YOB, fill, false, RectangleF.Empty);
                }
                // On a reversed Y axis the exceed strip lies below the high limit and the deceed
                // strip above the low limit. Otherwise the strips are the other way round.
                if (series.DB.m_bReversed)
                {
                    this.m_rd.XI(new RectangleF(left, highLimitY - 0.5f, right - left, bottom - highLimitY + 1f), series.m_colorExceed);
                    this.m_rd.XI(new RectangleF(left, top, right - left, lowLimitY - top + 0.5f), series.m_colorDeceed);
                }
                else
                {
                    // The half-pixel extensions make the strips overlap the limit line. With
                    // top=50, high=120 the exceed rectangle starts at 50 and is 70.5 high. With
                    // low=300, bottom=450 the deceed rectangle starts at 299.5 and is 151 high.
                    this.m_rd.XI(new RectangleF(left, top, right - left, highLimitY - top + 0.5f), series.m_colorExceed);
                    this.m_rd.XI(new RectangleF(left, lowLimitY - 0.5f, right - left, bottom - lowLimitY + 1f), series.m_colorDeceed);
                }
            }
            else
            {
                // Without limits the whole YOB area gets the fill and no exceed or deceed strips
                // are drawn.
                RectangleF srcRect2 = new RectangleF(left, top, right - left, bottom - top);
                if (series.DB.m_bReversed ^ invertFill)
                {
                    this.IGC(srcRect2, series.m_fillReverse, false, this.m_viewXY.ZOB);
                }
                else
                {
                    this.IGC(srcRect2, series.m_fill, false, this.m_viewXY.ZOB);
                }
            }
            if (highlight)
            {
                Fill fill2 = new Fill(null);
                fill2.m_color = color;
                fill2.m_enumStyle = RectFillStyle.ColorOnly;
                fill2.m_enumGradientFillType = GradientFill.Solid;
                this.IGC(this.m_viewXY.YOB, fill2, false, this.m_viewXY.ZOB);
            }
        }
        public bool IsMouseOver(int x, int y)
        {
            // Bounds are inclusive at both ends, so x from 0 to QM and y from 0 to PM count as
            // inside. Any negative coordinate is outside.
            return x >= 0 && x <= this.QM && y >= 0 && y <= this.PM;
        }
        /// <summary>
        /// Each group is walked from its last index to its first. Front items come first: polygons,
        /// bands, constant lines and line collections not flagged as behind, and stock sticks not
        /// behind line series. Next come every freeform point-line, point-line, sample-data, area
        /// and high-low series.
        /// </summary>
        internal List<Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY> GetSeriesInReverseDrawOrder()
        {
            List<Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY> list = new List<Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY>();
            int count = this.m_viewXY.m_listPolygonSeries.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                if (!this.m_viewXY.m_listPolygonSeries[i].m_bBehind)
                {
                    list.Add(this.m_viewXY.m_listPolygonSeries[i]);
                }
            }
            int count2 = this.m_viewXY.m_listBands.Count;
            for (int j = count2 - 1; j >= 0; j--)
            {
                if (!this.m_viewXY.m_listBands[j].m_bIsBehind)
                {
                    list.Add(this.m_viewXY.m_listBands[j]);
                }
            }
            int count3 = this.m_viewXY.m_listConstantLineSeries.Count;
            for (int k = count3 - 1; k >= 0; k--)
            {
                if (!this.m_viewXY.m_listConstantLineSeries[k].m_bIsBehind)
                {
                    list.Add(this.m_viewXY.m_listConstantLineSeries[k]);
                }
            }
            int count4 = this.m_viewXY.m_listLineCollections.Count;
            for (int l = count4 - 1; l >= 0; l--)
            {
                if (!this.m_viewXY.m_listLineCollections[l].m_bBehind)
                {
                    list.Add(this.m_viewXY.m_listLineCollections[l]);
                }
            }
            int count5 = this.m_viewXY.m_listStockStickSeries.Count;
            for (int m = count5 - 1; m >= 0; m--)
            {
                if (!this.m_viewXY.m_listStockStickSeries[m].m_bBehindLineSeries)
                {
                    list.Add(this.m_viewXY.m_listStockStickSeries[m]);
                }
            }
            int count6 = this.m_viewXY.m_listFreeformPointLineSeries.Count;
            for (int n = count6 - 1; n >= 0; n--)
            {
                list.Add(this.m_viewXY.m_listFreeformPointLineSeries[n]);
            }
            int count7 = this.m_viewXY.m_listPointLineSeries.Count;
            for (int i = count7 - 1; i >= 0; i--)
            {
                list.Add(this.m_viewXY.m_listPointLineSeries[i]);
            }
            int count8 = this.m_viewXY.m_listSampleDataSeries.Count;
            for (int i = count8 - 1; i >= 0; i--)
            {
                list.Add(this.m_viewXY.m_listSampleDataSeries[i]);
            }
            int count9 = this.m_viewXY.m_listAreaSeries.Count;
            for (int i = count9 - 1; i >= 0; i--)
            {
                list.Add(this.m_viewXY.m_listAreaSeries[i]);
            }
            int count10 = this.m_viewXY.m_listHighLowSeries.Count;
            for (int i = count10 - 1; i >= 0; i--)
            {
                list.Add(this.m_viewXY.m_listHighLowSeries[i]);
            }
            // Stock sticks flagged to sit behind line series are placed after the high-low series,
            // ahead of the intensity and bar series.
            for (int i = count5 - 1; i >= 0; i--)
            {
                if (this.m_viewXY.m_listStockStickSeries[i].m_bBehindLineSeries)
                {
                    list.Add(this.m_viewXY.m_listStockStickSeries[i]);
                }
            }
            // Intensity meshes, intensity grids and bars are always added, whatever their layer
            // settings, because they have no behind flag checked here.
            int count11 = this.m_viewXY.m_listIntensityMeshSeries.Count;
            for (int i = count11 - 1; i >= 0; i--)
            {
                list.Add(this.m_viewXY.m_listIntensityMeshSeries[i]);
            }
            int count12 = this.m_viewXY.m_listIntensityGridSeries.Count;
            for (int i = count12 - 1; i >= 0; i--)
            {
                list.Add(this.m_viewXY.m_listIntensityGridSeries[i]);
            }
            int count13 = this.m_viewXY.m_listBarSeries.Count;
            for (int i = count13 - 1; i >= 0; i--)
            {
                list.Add(this.m_viewXY.m_listBarSeries[i]);
            }
            // The behind-flagged line collections, constant lines, bands and polygons are appended
            // in the mirror of their front order, so behind polygons end the list.
            for (int i = count4 - 1; i >= 0; i--)
            {
                if (this.m_viewXY.m_listLineCollections[i].m_bBehind)
                {
                    list.Add(this.m_viewXY.m_listLineCollections[i]);
                }
            }
            for (int i = count3 - 1; i >= 0; i--)
            {
                if (this.m_viewXY.m_listConstantLineSeries[i].m_bIsBehind)
                {
                    list.Add(this.m_viewXY.m_listConstantLineSeries[i]);
                }
            }
            for (int i = count2 - 1; i >= 0; i--)
            {
                if (this.m_viewXY.m_listBands[i].m_bIsBehind)
                {
                    list.Add(this.m_viewXY.m_listBands[i]);
                }
            }
            for (int i = count - 1; i >= 0; i--)
            {
                if (this.m_viewXY.m_listPolygonSeries[i].m_bBehind)
                {
                    list.Add(this.m_viewXY.m_listPolygonSeries[i]);
                }
            }
            return list;
        }
    }
}

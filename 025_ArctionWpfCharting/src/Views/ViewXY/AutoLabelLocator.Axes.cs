// Written from the callers: the main control's (011 and 025) names of the label locator's steps. Each is one of the
// locator's own steps: titles to place, fixed text and series data the titles avoid, titles removed.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.LegendBoxes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class AutoLabelLocator
    {
        /// <summary>The titles to place (their count tells whether there is anything to place).</summary>
        internal List<TitleToIntervalUnion> OBC
        {
            get { return m_listTitleUnions; }
        }

        internal List<TitleToIntervalUnion> cjkpf
        {
            get { return m_listTitleUnions; }
        }

        internal List<TitleToIntervalUnion> m_locatorPoints
        {
            get { return m_listTitleUnions; }
        }

        /// <summary>A title to place.</summary>
        internal void Add(TitleToIntervalUnion titleunion)
        {
            AddTitleToOptimizer(titleunion);
        }

        internal void AddItemForAutoPlacement(LegendBoxBuilderItemTitle item)
        {
            if (item != null && item.m_biTextAndStyle != null)
                AddTitleToOptimizer(new TitleToIntervalUnion(item.m_biTextAndStyle));
        }

        /// <summary>Text already drawn in place: the placed titles avoid it.</summary>
        internal void AddAlreadyRenderItemToList(BatchTextDrawItem item)
        {
            AddNonMovableTextDrawItem(item);
        }

        internal void obqjk(fxpmy item)
        {
            if (item != null && item.Item != null)
                AddNonMovableTextDrawItem(item.Item);
        }

        internal void obqjm(List<BatchTextDrawItem> items)
        {
            AddNonMovableTextDrawItems(items);
        }

        internal void putLabelsToAutoranger(List<BatchTextDrawItem> items)
        {
            AddNonMovableTextDrawItems(items);
        }

        /// <summary>A title drawn where it is set (its text as last placed): the placed titles avoid it.</summary>
        internal void AddAsObstacle(BorderedFilledTitle title)
        {
            if (title != null && title.m_oSolidContainer != null && title.m_oSolidContainer.Title != null)
                AddNonMovableTextDrawItem(title.m_oSolidContainer.Title);
        }

        internal void AddNonMovableObjectRectangle(BorderedFilledTitle title)
        {
            AddAsObstacle(title);
        }

        /// <summary>The series' data on the screen: the placed titles avoid it (block series have no line data).</summary>
        internal void AddOccupyingRegionOfElementWithFixedPosition(PointLineSeriesBase series)
        {
            if (series != null)
                AddGDIpointData(series);
        }

        internal void AddOccupyingRegionOfElementWithFixedPosition(LineCollection series)
        {
            if (series != null)
                AddGDIpointData(series);
        }

        /// <summary>A sample block series' samples within its X axis' range on the screen: the placed titles avoid them.</summary>
        internal void AddOccupyingRegionOfElementWithFixedPosition(BlockSeriesBase series)
        {
            SampleDataBlockSeries blocks = series as SampleDataBlockSeries;
            if (blocks == null || OwnerChart == null || OwnerChart.m_viewXY == null || blocks.XAxis == null || blocks.YAxis == null)
                return;
            double minimum = blocks.XAxis.m_dMinimum, maximum = blocks.XAxis.m_dMaximum;
            List<PointDouble2D> values = new List<PointDouble2D>();
            int first, last;
            lock (blocks.m_lockPointsChanged)
            {
                blocks.GetSampleRange(minimum, maximum, out first, out last);
                for (int i = first; i <= last; i++)
                {
                    double x = blocks.GetXValue(i);
                    if (minimum <= x && x <= maximum)
                        values.Add(new PointDouble2D(x, blocks.m_samples[i]));
                }
            }
            float top, height;
            blocks.YAxis.GetGraphSegmentTopAndHeight(out top, out height);
            m_dictSegLineInGDIPXdata[series] = OwnerChart.m_viewXY.MapPointsToScreen(0, values.ToArray(), top, height, minimum, maximum, blocks.XAxis, blocks.YAxis).ToChartPoints();
        }

        internal void UpdateAutoLabelLocatorForPointLineSeries(PointLineSeriesBase series)
        {
            AddOccupyingRegionOfElementWithFixedPosition(series);
        }

        internal void UpdateAutoLabelLocatorForLineCollectionSeries(LineCollection series)
        {
            AddOccupyingRegionOfElementWithFixedPosition(series);
        }

        internal void UpdateAutoLabelLocatorForBlockSeries(BlockSeriesBase series)
        {
            AddOccupyingRegionOfElementWithFixedPosition(series);
        }

        /// <summary>A removed series: its title and its data leave the locator.</summary>
        internal void DeleteTitleX(PointLineSeriesBase series)
        {
            if (series == null)
                return;
            RemoveTitleFromOptimizer(series.m_title);
            m_dictSegLineInGDIPXdata.Remove(series);
        }

        internal void DeleteTitleX(LineCollection series)
        {
            if (series == null)
                return;
            RemoveTitleFromOptimizer(series.m_title);
            m_dictSegLineInGDIPXdata.Remove(series);
        }

        /// <summary>A hidden or removed title leaves the locator.</summary>
        internal void RemoveOccupyingRegionOfElement(BorderedFilledTitle title)
        {
            RemoveTitleFromOptimizer(title);
        }

        internal void obqle(IAutoPlacedTitle title)
        {
            RemoveTitleFromOptimizer(title as BorderedFilledTitle);
        }

        /// <summary>All titles and fixed items are dropped.</summary>
        internal void Clear()
        {
            ClearListAndAllocateNew();
        }

        /// <summary>Draws the placed titles with the chart's renderer.</summary>
        internal void _DrawTitles()
        {
            DrawTitlesGDIPlus();
        }

        internal void XJE()
        {
            DrawTitlesGDIPlus();
        }

        internal void obqld()
        {
            DrawTitlesGDIPlus();
        }
    }
}

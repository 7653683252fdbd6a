// Written from its callers: the names the chart's polar drawing (011's and 025's) gives the view's series lists and
// its text batches.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesPolar;

namespace Arction.Wpf.Charting.Views.ViewPolar
{
    public abstract partial class ViewPolarBase
    {
        /// <summary>All polar series: the line series, then the area series.</summary>
        internal List<SeriesBasePolar> GetAllSeries()
        {
            return THE();
        }

        internal List<SeriesBasePolar> wnair()
        {
            return THE();
        }

        /// <summary>The polar series drawn on an axis.</summary>
        internal List<SeriesBasePolar> ListOfSeriesBelongingToAnAxis(AxisPolar axis)
        {
            List<SeriesBasePolar> list = new List<SeriesBasePolar>();
            foreach (SeriesBasePolar series in THE())
            {
                if (series != null && series.KB == axis)
                    list.Add(series);
            }
            return list;
        }

        internal List<SeriesBasePolar> wnais(AxisPolar axis)
        {
            return ListOfSeriesBelongingToAnAxis(axis);
        }

        /// <summary>Texts of the frame (011: cjksy; 025: m_listBatchDrawItems) and the axis titles' texts (011: cjksx).</summary>
        internal List<BatchTextDrawItem> cjksy
        {
            get { return DBC; }
        }

        internal List<BatchTextDrawItem> m_listBatchDrawItems
        {
            get { return DBC; }
        }

        internal List<BatchTextDrawItem> cjksx
        {
            get { return EBC; }
        }
    }
}

// Members of the XY view written from their callers (the chart's rendering and theme code, and the programs
// that fill the view): the graph background, the data cursor and the block-series lists.
using System.Collections.Generic;
using System.ComponentModel;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        internal Fill m_fillGraph;
        internal Arction.Wpf.Charting.DataCursor.DataCursor m_dataCursor;
        internal List<SampleDataBlockSeries> m_listSampleDataBlockSeries = new List<SampleDataBlockSeries>();
        internal List<LiteLineSeries> m_listLiteLineSeries = new List<LiteLineSeries>();

        // 011's name of the chart that holds the view.
        internal LightningChart cjkkj
        {
            get { return B; }
        }

        /// <summary>
        /// Fill of the graph area, inside the margins.
        /// </summary>
        [Description("Fill of the graph area, inside the margins.")]
        [Category("Chart")]
        public Fill GraphBackground
        {
            get
            {
                if (m_fillGraph == null)
                    m_fillGraph = new Fill(this);
                return m_fillGraph;
            }
            set
            {
                m_fillGraph = value;
                if (m_fillGraph != null)
                    m_fillGraph.ChainAttach(this);
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Data cursor of the view.
        /// </summary>
        [Description("Data cursor of the view.")]
        [Category("Chart")]
        public Arction.Wpf.Charting.DataCursor.DataCursor DataCursor
        {
            get
            {
                if (m_dataCursor == null)
                    m_dataCursor = new Arction.Wpf.Charting.DataCursor.DataCursor(this);
                return m_dataCursor;
            }
        }

        /// <summary>
        /// Sample data block series list
        /// </summary>
        [Description("Sample data block series list")]
        [Category("ChartSeries")]
        public List<SampleDataBlockSeries> SampleDataBlockSeries
        {
            get
            {
                return m_listSampleDataBlockSeries;
            }
            set
            {
                m_listSampleDataBlockSeries = value ?? new List<SampleDataBlockSeries>();
                foreach (SampleDataBlockSeries item in m_listSampleDataBlockSeries)
                {
                    item.ChainAttach(this);
                }
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Lite line series list
        /// </summary>
        [Description("Lite line series list")]
        [Category("ChartSeries")]
        public List<LiteLineSeries> LiteLineSeries
        {
            get
            {
                return m_listLiteLineSeries;
            }
            set
            {
                m_listLiteLineSeries = value ?? new List<LiteLineSeries>();
                foreach (LiteLineSeries item in m_listLiteLineSeries)
                {
                    item.ChainAttach(this);
                }
                ChainInvalidate(this, this, 0, "");
            }
        }
    }
}

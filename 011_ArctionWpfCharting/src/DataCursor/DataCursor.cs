// Written from its callers (the 3D and Smith data cursors that derive from it, the XY view that holds one, the
// colour themes, and the programs that switch it on): no source of this class is in the tree.
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.DataCursor
{
    using PointFloat = Arction.RenderingDefinitions.PointFloat;

    /// <summary>
    /// Data cursor: follows the mouse over the graph and shows the values of the data point nearest to it, in a
    /// results table beside the point.
    /// </summary>
    [Description("DataCursor shows information about the closest data value to the mouse cursor.")]
    public class DataCursor : ChartNode
    {
        internal bool m_bVisible;
        internal bool m_bShowTag = true;
        internal bool m_bShowColorIndicator = true;
        internal DataCursorResults m_results;

        public DataCursor()
        {
            m_results = new DataCursorResults(this);
        }

        public DataCursor(IChartNode owner)
            : base(owner)
        {
            m_results = new DataCursorResults(this);
        }

        /// <summary>
        /// Shown and following the mouse when set.
        /// </summary>
        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                m_bVisible = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Shows the tag line from the point to the results table.
        /// </summary>
        public bool ShowTag
        {
            get { return m_bShowTag; }
            set
            {
                m_bShowTag = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Shows the series colour beside each row of the results table.
        /// </summary>
        public bool ShowColorIndicator
        {
            get { return m_bShowColorIndicator; }
            set
            {
                m_bShowColorIndicator = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// The results table.
        /// </summary>
        public DataCursorResults Results
        {
            get { return m_results; }
        }

        // What the cursors of each view give differently: links, drawing and the nearest point.

        internal virtual bool BindTo_Override(global::A.A source)
        {
            return TDC(source);
        }

        internal virtual void FreeAllocatedNativeResources_Override(bool bDeviceResourcesOnlyIfExists)
        {
        }

        internal virtual void FreeDrawData(RequestedDrawDataType type)
        {
        }

        internal virtual void FreeDrawData(ResourceContext context)
        {
        }

        internal virtual void FreeData(bool bFinal)
        {
        }

        internal virtual PointFloat DataCursorLogic(IRenderingEngine renderingEngine, PointFloat targetCoords, bool bFindOnlyExacts)
        {
            return targetCoords;
        }

        internal virtual ColorRD GetResultsTableLineColor(ChartNode node)
        {
            return GetBaseColor(node);
        }

        internal virtual ColorRD GetResultsTableTextColor(ChartNode node)
        {
            return GetBaseFontColor(node);
        }

        internal virtual ColorRD GetBaseColor(ChartNode node)
        {
            return (ColorRD)m_results.m_color;
        }

        internal virtual ColorRD GetBaseFontColor(ChartNode node)
        {
            return (ColorRD)m_results.m_textColor;
        }

        internal virtual void Draw_Override(IRenderingEngine renderingEngine)
        {
        }

        internal virtual void DrawTrackingPoint(IRenderingEngine engine, PointFloat point)
        {
        }

        internal virtual void RenderTrackingPoint(IRenderingEngine engine)
        {
        }

        internal virtual PointFloat ApplyNearestDataPoint(IRenderingEngine engine, PointFloat pt, bool hit)
        {
            return pt;
        }

        internal virtual void DrawHaircross(IRenderingEngine engine, PointFloat pt)
        {
        }

        internal virtual void RenderLabelIndicators(IRenderingEngine engine)
        {
        }

        internal virtual void RenderHaircross(IRenderingEngine engine)
        {
        }

        internal virtual void OnPropertyChanged(object objSender, object objVariable, uint ulMask, string strName)
        {
            SDC(objSender, objVariable, ulMask, strName);
        }

        public override string ToString()
        {
            return m_bVisible ? "Visible" : "Hidden";
        }
    }

    /// <summary>
    /// Results table of the data cursor: title row and data rows, their fonts and colours.
    /// </summary>
    [Description("Results table of the data cursor.")]
    public class DataCursorResults : ChartNode
    {
        internal bool m_bUseSeriesTitleColor = true;
        internal WpfFont m_titleFont;
        internal WpfFont m_dataRowFont;
        internal System.Windows.Media.Color m_color = System.Windows.Media.Colors.White;
        internal System.Windows.Media.Color m_textColor = System.Windows.Media.Colors.Black;

        public DataCursorResults()
            : this(null)
        {
        }

        public DataCursorResults(IChartNode owner)
            : base(owner)
        {
            m_titleFont = new WpfFont();
            m_dataRowFont = new WpfFont();
        }

        /// <summary>
        /// Writes each series' title in the series' colour when set.
        /// </summary>
        public bool UseSeriesTitleColor
        {
            get { return m_bUseSeriesTitleColor; }
            set
            {
                m_bUseSeriesTitleColor = value;
                SDC(this, this, 0, "");
            }
        }

        public WpfFont TitleFont
        {
            get { return m_titleFont; }
            set
            {
                m_titleFont = value;
                SDC(this, this, 0, "");
            }
        }

        public WpfFont DataRowFont
        {
            get { return m_dataRowFont; }
            set
            {
                m_dataRowFont = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Sets the table's background colour.
        /// </summary>
        internal void SetColor(System.Windows.Media.Color color)
        {
            m_color = color;
            SDC(this, this, 0, "");
        }

        /// <summary>
        /// Sets the table's text colour.
        /// </summary>
        internal void SetTextColor(System.Windows.Media.Color color)
        {
            m_textColor = color;
            SDC(this, this, 0, "");
        }
    }
}

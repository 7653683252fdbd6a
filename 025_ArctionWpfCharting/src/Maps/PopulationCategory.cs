// Written from its callers (CityOptions and the chart's city drawing): how the cities of one population class are
// drawn. The drawing takes the last category whose MinPopulation the city's population reaches.
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting.Maps
{
    [Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("City population category.")]
    public class PopulationCategory : ChartNode
    {
        internal uint m_uiMinPopulation;

        /// <summary>Title of the cities of the category.</summary>
        internal MapItemTitle m_cityTitle;

        /// <summary>Symbol of the cities of the category.</summary>
        internal PointShapeStyle m_pointStyle;

        public PopulationCategory()
            : this(null, 0)
        {
        }

        public PopulationCategory(IChartNode owner, uint minPopulation)
            : base(owner)
        {
            m_uiMinPopulation = minPopulation;
            m_cityTitle = new MapItemTitle(this);
            m_pointStyle = new PointShapeStyle(this);
        }

        /// <summary>Smallest population of the category's cities.</summary>
        [Description("Smallest population of the category's cities.")]
        public uint MinPopulation
        {
            get { return m_uiMinPopulation; }
            set
            {
                m_uiMinPopulation = value;
                SDC(this, this, 0u, "");
            }
        }

        [Description("Title of the category's cities.")]
        public MapItemTitle CityTitle
        {
            get { return m_cityTitle; }
            set
            {
                m_cityTitle = value;
                if (m_cityTitle != null)
                    m_cityTitle.TDC(this);
                SDC(this, this, 0u, "");
            }
        }

        [Description("Symbol of the category's cities.")]
        public PointShapeStyle PointStyle
        {
            get { return m_pointStyle; }
            set
            {
                m_pointStyle = value;
                if (m_pointStyle != null)
                    m_pointStyle.TDC(this);
                SDC(this, this, 0u, "");
            }
        }

        /// <summary>Links the category and its title and symbol to the city options; true when an owner changed.</summary>
        internal bool Validate(CityOptions owner)
        {
            bool modified = TDC(owner);
            if (m_cityTitle != null)
                modified |= m_cityTitle.TDC(this);
            if (m_pointStyle != null)
                modified |= m_pointStyle.TDC(this);
            return modified;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_cityTitle != null)
                    m_cityTitle.Dispose();
                if (m_pointStyle != null)
                    m_pointStyle.Dispose();
            }
            m_cityTitle = null;
            m_pointStyle = null;
            base.Dispose(disposing);
        }

        public override string ToString()
        {
            return m_uiMinPopulation.ToString();
        }
    }
}

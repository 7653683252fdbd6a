// Written from its callers (011's polar series drawing, which blinks a highlighted area series): the area's fill
// colour under that drawing's names (m_areaStyle.m_fillArea).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.SeriesPolar
{
    public partial class AreaSeriesPolar
    {
        /// <summary>The area's style: the series itself holds it.</summary>
        internal AreaSeriesPolar m_areaStyle
        {
            get { return this; }
        }

        /// <summary>The area's fill colour.</summary>
        internal ColorRD m_fillArea
        {
            get { return m_fillColor; }
            set { m_fillColor = value; }
        }
    }
}

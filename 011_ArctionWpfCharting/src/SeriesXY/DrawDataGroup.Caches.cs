// Written from its callers (the intensity drawing reads a palette instance's draw data as m_drawDataList).
using System.Collections.Generic;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.SeriesXY
{
    internal partial class DrawDataGroup
    {
        internal List<DrawData> m_drawDataList
        {
            get { return drawDataList; }
        }
    }
}

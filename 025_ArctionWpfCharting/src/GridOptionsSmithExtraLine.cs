// Written from its callers (the Smith grid, its axis and the grid popup).
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// An extra grid line of the Smith chart.
    /// </summary>
    [Serializable]
    [Description("Smith grid extra line.")]
    public class GridOptionsSmithExtraLine : ChartNode
    {
        public GridOptionsSmithExtraLine()
        {
        }
    }
}

using System;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from the chart's callers: copies under another name, and the ways the callers drop the draw data
    /// (QEC, Fill.DrawData.cs).
    /// </summary>
    public partial class Fill
    {
        /// <summary>A copy of the fill (another name the chart and the series copy fills by).</summary>
        internal static Fill Clone(Fill source, bool ignoreTheme)
        {
            return Copy(source, ignoreTheme);
        }

        internal void SetDirty()
        {
            QEC();
        }

        internal void DisposeDrawData()
        {
            QEC();
        }

        /// <summary>Attaches the fill to the chart (the chart's background fill).</summary>
        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }

        /// <summary>A fill has no anchor points of its own; titles call it while they are dragged.</summary>
        internal void SetZoomStateDependentAnchorPoints()
        {
        }
    }
}

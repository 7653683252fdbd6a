using System;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from the chart's callers: the draw data the chart makes of a fill (T: the fill, U: the white base
    /// of a bitmap or gradient fill), copies under their other names, and the ways the callers drop the draw data.
    /// </summary>
    public partial class Fill
    {
        /// <summary>Draw data of the fill rectangle and of its base, made by the chart.</summary>
        [NonSerialized]
        internal DrawData T;
        [NonSerialized]
        internal DrawData U;

        /// <summary>A copy of the fill (the names the chart and the series copy fills by).</summary>
        internal static Fill FJC(Fill source, bool ignoreTheme)
        {
            return Copy(source, ignoreTheme);
        }

        internal static Fill Clone(Fill source, bool ignoreTheme)
        {
            return Copy(source, ignoreTheme);
        }

        /// <summary>Drops the draw data, so that the chart makes it again with the current settings.</summary>
        internal void QEC()
        {
            DrawData.DisposeAndNull(ref T);
            DrawData.DisposeAndNull(ref U);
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
            // A fill covers its owner's rectangle in screen pixels: no point of it follows the zoom.
        }
    }
}

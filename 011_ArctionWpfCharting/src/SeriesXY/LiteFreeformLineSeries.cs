// Written from its callers: the main control's XY drawing keeps a view list of the lite freeform line series and loops
// over it (block line drawing, X-range fitting, type checks). No source of this series kind is in the tree and
// nothing creates one: the type holds only what the block series base gives, so the view's list stays empty.
using System.Windows;

namespace Arction.Wpf.Charting.SeriesXY
{
    internal class LiteFreeformLineSeries : BlockSeriesBase
    {
        protected override Freezable CreateInstanceCore()
        {
            // The Freezable's new instance of this kind (its clones start from it).
            return new LiteFreeformLineSeries();
        }

        /// <summary>Clears the series' data (it keeps none of its own).</summary>
        public override void Clear()
        {
            // Right empty: the series keeps no points of its own to clear.
        }
    }
}

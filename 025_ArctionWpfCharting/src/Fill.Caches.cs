// Written from its callers (printing swaps the chart's fills out and restores them; zoom rectangles, titles and the
// chart's owner timer call these on a fill).
namespace Arction.Wpf.Charting
{
    public partial class Fill
    {
        /// <summary>Set when the fill may not be restored after printing; nothing sets it, so fills are restored.</summary>
        internal bool BackHardFreezed;

        /// <summary>BackHardFreezed under 025's printing name.</summary>
        internal bool GIC
        {
            get { return BackHardFreezed; }
        }

        /// <summary>Printing swaps the fill out (its device textures are dropped).</summary>
        internal void FreezeHardBeforePrint()
        {
            // Printing swaps the fill out and re-creates the device: the fill's textures made on the old device are
            // dropped, and made again when the fill is drawn after the print.
            DisposeRenderCache();
        }

        /// <summary>A change made on the fill is announced to its owner.</summary>
        internal void UpdatePrototypeChanges()
        {
            SDC(this, this, 0u, "");
        }

        /// <summary>The cached gradient is dropped; it is made again at the next draw.</summary>
        internal void RecalculateGradient()
        {
            DisposeRenderCache();
        }

        /// <summary>A fill does not animate: nothing changed.</summary>
        internal bool OnTimerTick(LightningChart chart)
        {
            // Nothing of a fill animates with the chart's timer.
            return false;
        }
    }
}

// Written from their callers (025's 3D legend boxes override them): placing the legend box and whether it groups its
// entries into categories.
namespace Arction.Wpf.Charting.Views
{
    public partial class LegendBoxBase
    {
        /// <summary>Places the legend box at the position.</summary>
        internal virtual void VGC(LegendBoxPosition position)
        {
            m_position = position;
        }

        /// <summary>Places the legend box at the position (the round legend boxes' and 011's spellings).</summary>
        internal virtual void ApplyPosition(LegendBoxPosition position)
        {
            VGC(position);
        }

        internal void wdlfn(LegendBoxPosition position)
        {
            ApplyPosition(position);
        }

        /// <summary>Whether the legend box shows its entries in categories (a plain legend box does not).</summary>
        internal virtual bool UGC()
        {
            return IsCategorized();
        }

        /// <summary>Whether the legend box shows its entries in categories (the round legend boxes' name).</summary>
        internal virtual bool IsCategorized()
        {
            // A plain legend box lists its entries without categories (the polar legend box overrides this).
            return false;
        }

        /// <summary>Size (pixels) of an entry's check box.</summary>
        internal int CheckBoxSize
        {
            get { return 14; }
        }

        /// <summary>Space (pixels) on each side of an entry's check box.</summary>
        internal int CheckBoxMargin
        {
            get { return 4; }
        }
    }
}

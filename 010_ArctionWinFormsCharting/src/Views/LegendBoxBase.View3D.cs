// Written for this build from its callers (the 3D and 3D pie legend boxes, which override these steps).
namespace Arction.WinForms.Charting.Views
{
    public partial class LegendBoxBase
    {
        /// <summary>A position was set by hand while the position is Manual.</summary>
        internal bool m_bPositionSet;

        /// <summary>Sets the legend box's position (the 3D legend boxes pass theirs on).</summary>
        internal virtual void SetPropertyMainLegendBoxPosition(LegendBoxPosition position)
        {
            m_position = position;
        }

        /// <summary>Whether the items are grouped in categories (the base groups none).</summary>
        internal virtual bool IsAnyCategorization()
        {
            return false;
        }

        /// <summary>The settings common to the constructors (the 3D pie legend box sets its defaults here).</summary>
        protected virtual void Construct()
        {
        }
    }
}

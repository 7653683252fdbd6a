// Written from its callers (the main control's high-low fill replaces the items' brush under this name).
using System.Drawing;

namespace Arction.Wpf.Charting
{
    internal partial class fxpqn
    {
        /// <summary>The item's fill brush (tjphx).</summary>
        internal Brush m_cliBrush
        {
            get { return tjphx; }
            set { tjphx = value; }
        }
    }
}

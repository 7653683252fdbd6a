// Written for this build from its callers: the title's measured height that the main control keeps for the chart
// and axis titles and the legend layout offsets docked boxes by.
using System;

namespace Arction.WinForms.Charting.Titles
{
    public partial class BorderedFilledTitle
    {
        /// <summary>The title's measured height in pixels; negative until it is measured (TitleBase's, which QEC resets).</summary>
        internal float OCB
        {
            get { return base.OCB; }
            set { base.OCB = value; }
        }
    }
}

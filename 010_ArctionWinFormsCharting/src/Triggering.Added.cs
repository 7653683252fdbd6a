using System;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: the draw data of the triggering level and position lines, released by the view.
    /// </summary>
    public partial class Triggering
    {
        [NonSerialized]
        internal DrawData JQ;
        [NonSerialized]
        internal DrawData KQ;
    }
}

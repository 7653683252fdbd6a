// Written for this build from its callers (the views keep the item that has the mouse focus, the selected item and
// the item under a mouse operation in one): no file of the tree declares it.
using System;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Holds the mouse item that a view's mouse operation works on.
    /// </summary>
    [Serializable]
    internal class MouseItemHandle : ChartNode
    {
        /// <summary>The item (null when there is none).</summary>
        [NonSerialized]
        internal object Item;

        public MouseItemHandle()
        {
        }

        public MouseItemHandle(IChartNode owner)
            : base(owner)
        {
        }

        public MouseItemHandle(IChartNode owner, object item)
            : base(owner)
        {
            Item = item;
        }

        protected override void Dispose(bool disposing)
        {
            Item = null;
            base.Dispose(disposing);
        }
    }
}

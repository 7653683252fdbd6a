using System;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// What a chart scroll bar's Scroll event tells (written for this build from ScrollBarBase, which raises it):
    /// the value before and after the scroll and how it was scrolled. A handler may change the bar's value itself.
    /// </summary>
    public class ScrollEventArgs : EventArgs
    {
        /// <summary>The value the scroll moves to.</summary>
        public ulong NewValue;

        /// <summary>The value before the scroll.</summary>
        public ulong OldValue;

        /// <summary>How the bar was scrolled.</summary>
        public ScrollBarScrollType Type;
    }
}

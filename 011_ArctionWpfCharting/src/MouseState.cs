// Written from its callers (the chart's MouseLeave and MouseEnter handlers): the mouse buttons and capture at one moment,
// kept at leave and compared at enter.
using System.Windows.Input;

namespace Arction.Wpf.Charting
{
    internal class MouseState
    {
        private readonly MouseButtonState m_left;
        private readonly MouseButtonState m_right;
        private readonly MouseButtonState m_middle;
        private readonly bool m_captured;

        internal MouseState(MouseEventArgs e)
        {
            m_left = e.LeftButton;
            m_right = e.RightButton;
            m_middle = e.MiddleButton;
            m_captured = Mouse.Captured != null;
        }

        /// <summary>True while a button is down or an element holds the mouse capture.</summary>
        internal bool IsCaptured()
        {
            return m_captured || m_left == MouseButtonState.Pressed || m_right == MouseButtonState.Pressed || m_middle == MouseButtonState.Pressed;
        }

        /// <summary>True when both states (either may be null) have the same buttons and capture.</summary>
        internal static bool SameState(MouseState a, MouseState b)
        {
            if (a == null || b == null)
                return a == b;
            return a.m_left == b.m_left && a.m_right == b.m_right && a.m_middle == b.m_middle && a.m_captured == b.m_captured;
        }
    }
}

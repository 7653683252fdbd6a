using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class ScrollBarMousePassTests
    {
        /// <summary>
        /// The views hand a scroll bar each mouse event through their mouse pass (ProcessMouseEvent), which goes to the
        /// bar's own step (MouseAction): a move ends the scrolling by the wheel. The bar is made without its
        /// constructor and has no owner, so the mouse-over test does not run (the pointer is over no part of the bar);
        /// its steps that move the value ask the owner (ChartNode), which does not load here.
        /// </summary>
        [Fact]
        public void MoveEndsTheWheelScrolling()
        {
            var bar = (VerticalScrollBar)FormatterServices.GetUninitializedObject(typeof(VerticalScrollBar));
            GC.SuppressFinalize(bar);
            bar.m_bMouseInteraction = true;
            bar.m_bVisible = true;
            bar.m_enumBarAction = ScrollBarBase.BarAction.WheelScrolling;

            bool handled = bar.ProcessMouseEvent(new MouseEventArgs(MouseButtons.None, 0, 10, 10, 0), MouseEventType.Moved, MouseActionSorce.Control, true, false, false);

            Assert.False(handled);
            Assert.Equal(ScrollBarBase.BarAction.Idle, bar.m_enumBarAction);
        }
    }
}

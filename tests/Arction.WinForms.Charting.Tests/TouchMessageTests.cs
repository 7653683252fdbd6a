using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class TouchMessageTests
    {
        /// <summary>
        /// A WM_TOUCH message (0x0240, 2 inputs) given to the control's message step (WndProc) goes to the touch step
        /// ProcessTouchMessage, which reads the message's touch points from the host (GetTouchInputInfo). Mono's user32
        /// has no such entry, so the step stops there; the stop shows that the message reached the touch step. The
        /// chart is made without its constructor.
        /// </summary>
        [Fact]
        public void AWmTouchMessageReachesTheTouchStep()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            object[] args = { Message.Create(IntPtr.Zero, 0x0240, (IntPtr)2, (IntPtr)1) };

            Exception e = Record.Exception(() => typeof(LightningChartUltimate).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(chart, args));

            Assert.IsType<EntryPointNotFoundException>(e.InnerException);
            Assert.Contains("ProcessTouchMessage", e.InnerException.StackTrace);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.WinForms.Charting.SeriesXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class BandHitTests
    {
        /// <summary>
        /// A band is hit where the frame drew it: the rectangle the XY frame records in SCB (band 3..5 on X 0..10 in a
        /// 400 x 300 graph at 50,30 is drawn at 170..250.5) takes a press on its body and on its edges (6 px wide),
        /// and a press beside it is not the band's. The band is made without its constructor and without axes, so
        /// only the hit test runs.
        /// </summary>
        [Fact]
        public void TheDrawnRectangleIsHitOnItsBodyAndEdges()
        {
            var band = (Band)FormatterServices.GetUninitializedObject(typeof(Band));
            GC.SuppressFinalize(band);
            band.m_bVisible = true;
            band.m_enumBinding = AxisBinding.XAxis;
            band.m_bMouseResize = true;
            band.m_iResizeBorderWidth = 6;
            band.m_dValueBegin = 3;
            band.m_dValueEnd = 5;
            band.SCB = new List<RectangleF> { new RectangleF(170, 30, 80.5f, 300) };
            band.TCB = new List<RectangleF>();

            Assert.True(band.IsMouseOver(210, 180));
            Assert.Equal(Band.MouseOverBorderStatus.Left, band.IsMouseOverBorder(172, 180));
            Assert.Equal(Band.MouseOverBorderStatus.Right, band.IsMouseOverBorder(248, 180));
            Assert.False(band.IsMouseOver(100, 180));
        }

        /// <summary>
        /// The same band hovered on its left border (172,180) after a mouse event: the hover cursor step
        /// (SetProperCursor) tests the pointer the mouse pass stored against the borders and shows the resize cursor
        /// (VSplit), not the move cursor (SizeWE). The band records the cursor it asks for (its chart, which sets it,
        /// is not made).
        /// </summary>
        [Fact]
        public void TheHoverCursorFindsTheBorderUnderTheMouse()
        {
            var band = Uninitialized.Make<CursorBand>();
            band.m_bVisible = true;
            band.m_bMouseInteraction = true;
            band.m_bMouseMove = true;
            band.m_enumBinding = AxisBinding.XAxis;
            band.m_bMouseResize = true;
            band.m_iResizeBorderWidth = 6;
            band.SCB = new List<RectangleF> { new RectangleF(170, 30, 80.5f, 300) };
            band.TCB = new List<RectangleF>();
            band.m_mouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
            band.Hover(new MouseEventArgs(MouseButtons.None, 0, 172, 180, 0));

            band.SetProperCursor();

            Assert.True(band.CursorSet);
            Assert.NotSame(MouseCursors.SizeWE, band.Cursor);
            Assert.Same(MouseCursors.VSplit, band.Cursor);
        }

        private class CursorBand : Band
        {
            internal Cursor Cursor;
            internal bool CursorSet;

            /// <summary>What the mouse pass (OnMouse) stores of a mouse event.</summary>
            internal void Hover(MouseEventArgs e)
            {
                mouseEventArgs = e;
                m_iMouseX = e.X;
                m_iMouseY = e.Y;
            }

            protected override void SetChartCursor(Cursor cursor)
            {
                Cursor = cursor;
                CursorSet = true;
            }
        }
    }
}

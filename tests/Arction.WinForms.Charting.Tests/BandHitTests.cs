using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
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

        /// <summary>
        /// A band 30..50 held by its limits (30..50) on Y 0..100 of a graph segment at 30, 301 px high (3 px a unit, the
        /// band drawn at 180..240 across 50..450), pressed at 250,210 and dragged up 40 px in two moves (190, 170; 43.33..
        /// 63.33, held at 30..50), raises MovedByMouse once per move (twice) and stays at 30..50. Pressed on its bottom
        /// border (238) and dragged down 40 px to 278 (ValueBegin 30 - 13.33, held at 30), it raises ResizedByMouse once,
        /// with ValueBegin 30, and no MovedByMouse. The limits keep the values, so the band's change report (to its
        /// chart, which stops at the ChartNode type initializer here) is not reached. The band, its Y axis, chart and
        /// view are made without their constructors (no drag tolerance), so only the band's mouse steps run, as the
        /// view passes them on (ProcessMouseEvent).
        /// </summary>
        [Fact]
        public void ADraggedBandRaisesMovedAndResizedByMouse()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_viewXY = Uninitialized.Make<ViewXY>();
            chart.SB = chart.m_viewXY;
            chart.m_rd = Uninitialized.Make<Arction.RenderingEngineGDI.RenderingEngineGDI>();
            var axis = Uninitialized.Make<AxisY>();
            axis.m_dMaximum = 100;
            axis.PAC = true;
            axis.RAC = 30;
            axis.QAC = 301;
            var band = Uninitialized.Make<Band>();
            band.m_chart = chart;
            ((ChartNode)band).m_owner = chart.m_viewXY;
            band.m_axisY = axis;
            band.m_bVisible = band.m_bMouseInteraction = band.m_bMouseMove = band.m_bMouseResize = band.m_bUseLimits = true;
            band.m_enumBinding = AxisBinding.YAxis;
            band.m_iResizeBorderWidth = 6;
            band.m_dValueBegin = band.m_dMinLimit = 30;
            band.m_dValueEnd = band.m_dMaxLimit = 50;
            band.UCB = new RectangleF(50, 180, 400, 60);
            int moved = 0;
            var resized = new List<BandResizedByMouseEventArgs>();
            band.MovedByMouse += (sender, e) => moved++;
            band.ResizedByMouse += (sender, e) => resized.Add(e);

            Pass(band, chart, MouseButtons.Left, MouseEventType.Down, 210);
            Pass(band, chart, MouseButtons.Left, MouseEventType.Moved, 190);
            Pass(band, chart, MouseButtons.Left, MouseEventType.Moved, 170);
            Pass(band, chart, MouseButtons.Left, MouseEventType.Up, 170);
            Assert.Equal(2, moved);
            Assert.Equal(30, band.m_dValueBegin);
            Assert.Empty(resized);

            Pass(band, chart, MouseButtons.None, MouseEventType.Moved, 238);
            Pass(band, chart, MouseButtons.Left, MouseEventType.Down, 238);
            Pass(band, chart, MouseButtons.Left, MouseEventType.Moved, 258);
            Pass(band, chart, MouseButtons.Left, MouseEventType.Moved, 278);
            Assert.Equal(2, moved);
            Assert.Single(resized);
            Assert.Equal(30, resized[0].ValueBegin);
        }

        private static void Pass(Band band, LightningChartUltimate chart, MouseButtons button, MouseEventType type, int y)
        {
            chart.m_iMouseX = 250;
            chart.m_iMouseY = y;
            band.ProcessMouseEvent(new MouseEventArgs(button, 1, 250, y, 0), type, MouseActionSorce.Control, true, false, false);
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

using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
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
            bar.m_bEnabled = true;
            bar.m_enumBarAction = ScrollBarBase.BarAction.WheelScrolling;

            bool handled = bar.ProcessMouseEvent(new MouseEventArgs(MouseButtons.None, 0, 10, 10, 0), MouseEventType.Moved, MouseActionSorce.Control, true, false, false);

            Assert.False(handled);
            Assert.Equal(ScrollBarBase.BarAction.Idle, bar.m_enumBarAction);
        }

        /// <summary>
        /// A horizontal bar (0..100, large 10, value 0) below the graph of a 500 x 360 chart (margins 50) is drawn by
        /// the frame (KPC) at 50,330, 400 x 20: 20 px arrows at both ends, the 36 px thumb at 70..106. The hit test
        /// reads what the frame drew: the right arrow (440,340), the left (60,340), the thumb (88,340) and the track
        /// beside it (300,340) are the bar's parts; and the release of the bar's draw data (DestroyStateObjects, after
        /// each step of the value) drops the thumb, which the frame makes only where it is released, so the next
        /// frame draws it at the new value. KPC and the bar's value steps stop at the ChartNode type initializer here
        /// (ChartNode.Parent), so the test makes the frame's draw data on the GDI engine; the bar and chart are made
        /// without their constructors.
        /// </summary>
        [Fact]
        public void TheHitTestReadsTheDrawnBarAndTheReleaseDropsTheThumb()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new Arction.RenderingEngineGDI.RenderingEngineGDI(surface, Arction.RenderingEngineGDI.RenderDestination.TM, null))
            {
                var chart = Uninitialized.Make<LightningChartUltimate>();
                chart.m_rd = engine;
                var bar = Uninitialized.Make<HorizontalScrollBar>();
                bar.m_chart = chart;
                bar.XP = new Rectangle(50, 330, 400, 20);
                engine.MakeShapeListDrawData(ref bar.RP, new[] { new PointFloat(60, 340) }, new PointShapeData(Shape.Rectangle, 20, 20), false, false);
                engine.MakeShapeListDrawData(ref bar.SP, new[] { new PointFloat(440, 340) }, new PointShapeData(Shape.Rectangle, 20, 20), false, false);
                engine.MakeShapeListDrawData(ref bar.VP, new[] { new PointFloat(88, 340) }, new PointShapeData(Shape.Rectangle, 36, 20), false, false);

                Assert.True(bar.IsMouseOver(440, 340));
                Assert.Equal(ScrollBarBase.MouseActionZone.ButtonUp, bar.m_enumMouseActionZone);
                Assert.True(bar.IsMouseOver(60, 340));
                Assert.Equal(ScrollBarBase.MouseActionZone.ButtonDown, bar.m_enumMouseActionZone);
                Assert.True(bar.IsMouseOver(88, 340));
                Assert.Equal(ScrollBarBase.MouseActionZone.Thumb, bar.m_enumMouseActionZone);
                Assert.True(bar.IsMouseOver(300, 340));
                Assert.Equal(ScrollBarBase.MouseActionZone.TrackArea, bar.m_enumMouseActionZone);
                bar.DestroyStateObjects();
                Assert.Null(bar.VP);
            }
        }

        /// <summary>
        /// A legend box of 200 x 100 at 250,50 drew its horizontal bar along its bottom (track 252,140 186 x 8) and its
        /// vertical bar along its right edge (track 440,52 8 x 86). With ScrollBarVisibility set to None the frame's
        /// legend step (DrawFill_scrollBarHorizontal, DrawFill_scrollBarVertical) no longer draws them, and a press
        /// where they were (300,144 and 444,90) is no bar's: the views test a legend's bars wherever the pointer is.
        /// The box, bars and chart are made without their constructors; the chart has the GDI engine.
        /// </summary>
        [Fact]
        public void ALegendBarNoLongerDrawnTakesNoPress()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new Arction.RenderingEngineGDI.RenderingEngineGDI(surface, Arction.RenderingEngineGDI.RenderDestination.TM, null))
            {
                var chart = Uninitialized.Make<LightningChartUltimate>();
                chart.m_rd = engine;
                var legend = Uninitialized.Make<LegendBoxXY>();
                legend.m_horizontalScrollBar = Uninitialized.Make<HorizontalScrollBar>();
                legend.m_horizontalScrollBar.m_chart = chart;
                legend.m_horizontalScrollBar.m_rectRendered = new Rectangle(252, 140, 186, 8);
                legend.m_verticalScrollBar = Uninitialized.Make<VerticalScrollBar>();
                legend.m_verticalScrollBar.m_chart = chart;
                legend.m_verticalScrollBar.m_rectRendered = new Rectangle(440, 52, 8, 86);
                legend.m_scrollBarVisibility = LegendBoxBase.LegendBoxScrollBarVisibility.None;

                legend.DrawFill_scrollBarHorizontal(engine);
                legend.DrawFill_scrollBarVertical(engine);

                Assert.False(legend.m_horizontalScrollBar.IsMouseOver(300, 144));
                Assert.False(legend.m_verticalScrollBar.IsMouseOver(444, 90));
            }
        }
    }
}

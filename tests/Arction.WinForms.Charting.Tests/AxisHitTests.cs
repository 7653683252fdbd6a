using System.Collections.Generic;
using System.Drawing;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class AxisHitTests
    {
        /// <summary>
        /// An X axis is hit where the XY frame drew it, and the part under the mouse is the one the frame highlights
        /// (KVB): a bottom axis of a 500 px wide chart with margins 50 and 50 has its line EZB at 50,330 400 x 3, its
        /// min nib FZB at the line's left end and its max nib GZB at its right end (4 x 4). Its labels measure 12 px
        /// high in the view's measurement (UpdateXAxesSizes, label gap 5), and the frame's X axis step (YWC) makes its
        /// area HZB of the line, the labels and the gaps about them: 50,330 400 x 3 + 2 * 5 + 12 = 25, so a press or
        /// the wheel over the labels (250,350) acts on the axis. The axis and view are made without their
        /// constructors (the axis' drag step, EFC, stops at the ChartNode type initializer, and YWC does not load
        /// without PresentationCore here, so the test lays HZB out as YWC does).
        /// </summary>
        [Fact]
        public void TheDrawnLineNibsAndAreaAreHit()
        {
            var axis = Uninitialized.Make<AxisX>();
            axis.m_bVisible = true;
            axis.m_bLabelsVisible = true;
            axis.m_dMaximum = 10;
            axis.m_dAxisThickness = 3;
            axis.m_fLabelTickGap = 5;
            axis.m_scaleNib = Uninitialized.Make<AxisDragNib>();
            axis.m_scaleNib.m_size = Uninitialized.Make<SizeFloatXY>();
            axis.m_listLabelLengths = new List<float>();
            var view = Uninitialized.Make<ViewXY>();
            view.m_listXAxes = new List<AxisX> { axis };
            view.UpdateXAxesSizes(400, (text, font) => new Rectangle(0, 0, 20, 12));
            axis.EZB = new RectangleF(50, 330, 400, 3);
            axis.FZB = new RectangleF(50, 330, 4, 4);
            axis.GZB = new RectangleF(446, 330, 4, 4);
            axis.HZB = new RectangleF(50, 330, 400, (int)(axis.m_dAxisThickness + 2f * axis.m_fLabelTickGap + axis.AWB));

            Assert.True(axis.IsMouseOver(250, 331));
            Assert.Equal(AxisXYBase.TL.C, axis.KVB);
            Assert.True(axis.IsMouseOver(448, 331));
            Assert.Equal(AxisXYBase.TL.H, axis.KVB);
            Assert.True(axis.IsMouseOver(51, 331));
            Assert.Equal(AxisXYBase.TL.F, axis.KVB);
            Assert.True(axis.IsMouseOver(250, 350));
            Assert.False(axis.IsMouseOver(250, 200));
            Assert.Equal(AxisXYBase.TL.None, axis.KVB);
        }
    }
}

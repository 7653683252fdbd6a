using System;
using System.Drawing;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.Axes;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class AxisHitTests
    {
        /// <summary>
        /// An X axis is hit where the XY frame drew it, and the part under the mouse is the one the frame highlights
        /// (KVB): a bottom axis of a 500 px wide chart with margins 50 and 50 has its line EZB at 50,330 400 x 3, its
        /// min nib FZB at the line's left end and its max nib GZB at its right end (4 x 4), its labels area HZB at
        /// 50,330 400 x 25. The axis is made without its constructor, so only the hit test runs (its drag step, EFC,
        /// stops at the ChartNode type initializer).
        /// </summary>
        [Fact]
        public void TheDrawnLineNibsAndAreaAreHit()
        {
            var axis = (AxisX)FormatterServices.GetUninitializedObject(typeof(AxisX));
            GC.SuppressFinalize(axis);
            axis.EZB = new RectangleF(50, 330, 400, 3);
            axis.FZB = new RectangleF(50, 330, 4, 4);
            axis.GZB = new RectangleF(446, 330, 4, 4);
            axis.HZB = new RectangleF(50, 330, 400, 25);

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

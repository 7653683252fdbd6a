using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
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
    }
}

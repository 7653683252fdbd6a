using System;
using System.Drawing;
using System.Runtime.Serialization;
using Arction.RenderingDefinitions;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class AxisLabel3DTests
    {
        /// <summary>
        /// A 3D axis label is centred past its tick by half its text box turned by the label angle: a label below its tick
        /// moves down by half the box's height upright and by half its width when turned a quarter round. The chart is
        /// made without its constructor, which builds views that do not load here; the placement is plain arithmetic.
        /// </summary>
        [Fact]
        public void LabelSitsPastItsTickByHalfItsTurnedBox()
        {
            var chart = (LightningChartUltimate)FormatterServices.GetUninitializedObject(typeof(LightningChartUltimate));
            GC.SuppressFinalize(chart);
            var box = new Rectangle(0, 0, 40, 10);

            PointFloat upright = chart.GetLabelAnchorPoint(new PointFloat(100, 100), new PointFloat(100, 90), box, 0f);
            PointFloat turned = chart.GetLabelAnchorPoint(new PointFloat(100, 100), new PointFloat(100, 90), box, (float)(Math.PI / 2));

            Assert.Equal(100f, upright.X, 3);
            Assert.Equal(105f, upright.Y, 3);
            Assert.Equal(100f, turned.X, 3);
            Assert.Equal(120f, turned.Y, 3);
        }
    }
}

using Arction.RenderingDefinitions;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class VectorLineTests
    {
        /// <summary>
        /// A three-point line without arrow tips, split by the vector renderer (A.FL) into line and tips, keeps its
        /// points: the last one stays where it was. The renderer and line style are made without their constructors.
        /// </summary>
        [Fact]
        public void LineWithoutTipsKeepsItsLastPoint()
        {
            var renderer = Uninitialized.Make<global::A.FL>();
            var style = Uninitialized.Make<LineStyle>();
            style.m_fWidth = 1;
            PointFloat[] points = { new PointFloat(0, 0), new PointFloat(10, 0), new PointFloat(20, 10) };
            System.Collections.Generic.List<global::A.CL> line, start, end;

            renderer.LC(points, style, ArrowStyle.None, ArrowStyle.None, out line, out start, out end);

            Assert.Equal(20, points[2].X);
            Assert.Equal(10, points[2].Y);
            Assert.Single(line);
        }
    }
}

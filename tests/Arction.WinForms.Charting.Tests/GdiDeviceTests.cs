using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngineGDI;
using Arction.RenderingEngineGDI.Core;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class GdiDeviceTests
    {
        private static GdiDevice Device(Control surface)
        {
            surface.ClientSize = new Size(40, 20);
            return new GdiDevice(new GdiContext(surface, RenderDestination.TM, null), surface);
        }

        /// <summary>
        /// The GDI engine's device (the chart's export and GDI path) draws a line into its frame bitmap.
        /// </summary>
        [Fact]
        public void DrawsALineIntoTheFrameBitmap()
        {
            using (var surface = new Control())
            using (GdiDevice device = Device(surface))
            {
                device.UpdatePaintDC(Color.White.ToArgb());
                GdiDrawData line = device.MakeLineDrawData(new[] { new PointFloat(2, 10), new PointFloat(38, 10) }, false,
                    Color.Red, 3f, DashStyle.Solid, false);
                device.Draw(line, true);
                device.EndFrame();

                Assert.Equal(Color.Red.ToArgb(), device.Bitmap.GetPixel(20, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), device.Bitmap.GetPixel(20, 3).ToArgb());
            }
        }

        /// <summary>
        /// A stencil mask keeps drawing inside the masked geometry; resetting it lets drawing cover the clip
        /// rectangle again.
        /// </summary>
        [Fact]
        public void StencilMaskKeepsDrawingInsideTheMaskUntilReset()
        {
            using (var surface = new Control())
            using (GdiDevice device = Device(surface))
            {
                device.UpdatePaintDC(Color.White.ToArgb());
                device.IncreaseMask(device.MakeRectangle(new RectangleF(0, 0, 20, 20), 0, Color.Black, Color.Black, 0));
                device.ApplyStencilMask();
                device.Draw(device.MakeRectangle(new RectangleF(0, 0, 40, 20), 0, Color.Blue, Color.Blue, 0), true);

                Assert.Equal(Color.Blue.ToArgb(), device.Bitmap.GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), device.Bitmap.GetPixel(30, 10).ToArgb());

                device.ResetMask();
                device.Draw(device.MakeRectangle(new RectangleF(0, 0, 40, 20), 0, Color.Blue, Color.Blue, 0), true);
                Assert.Equal(Color.Blue.ToArgb(), device.Bitmap.GetPixel(30, 10).ToArgb());
            }
        }

        /// <summary>
        /// An empty clip rectangle, which the chart sets after its graph to turn clipping off, lets drawing cover the
        /// whole surface again.
        /// </summary>
        [Fact]
        public void EmptyClipRectangleTurnsClippingOff()
        {
            using (var surface = new Control())
            using (GdiDevice device = Device(surface))
            {
                device.UpdatePaintDC(Color.White.ToArgb());
                device.SetClipRect(new RectangleF(0, 0, 20, 20));
                device.SetClipRect(Rectangle.Empty);
                device.Draw(device.MakeRectangle(new RectangleF(0, 0, 40, 20), 0, Color.Blue, Color.Blue, 0), true);

                Assert.Equal(Color.Blue.ToArgb(), device.Bitmap.GetPixel(30, 10).ToArgb());
            }
        }

        /// <summary>
        /// A point-shape list draws the shape at each point, each in its own colour when per-point fill colours are
        /// given.
        /// </summary>
        [Fact]
        public void ShapeListDrawsEachPointInItsOwnColour()
        {
            using (var surface = new Control())
            using (GdiDevice device = Device(surface))
            {
                device.UpdatePaintDC(Color.White.ToArgb());
                var circle = new PolyColorTriangleDrawData(8, 8, Color.Red, Color.Red, Color.Red, 0, Arction.RenderingDefinitions.Direction.None,
                    GradientFillPoint.Solid, 0, Color.Black, Shape.Circle, null, 255, Color.White, false, false, 1);
                GdiDrawData shapes = device.MakeShapeListDrawData(new[] { new PointFloat(10, 10), new PointFloat(30, 10) },
                    circle, PointColoringTarget.Fill, new[] { Color.Red.ToArgb(), Color.Blue.ToArgb() });
                device.Draw(shapes, true);

                Assert.Equal(Color.Red.ToArgb(), device.Bitmap.GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), device.Bitmap.GetPixel(30, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), device.Bitmap.GetPixel(20, 10).ToArgb());
            }
        }
    }
}

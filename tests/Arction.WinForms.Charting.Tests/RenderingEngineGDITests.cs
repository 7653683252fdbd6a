using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngineGDI;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    /// <summary>
    /// The GDI engine itself loads under Mono (it implements 006's interface; only 006's RenderingEngineBase does not
    /// load): these tests draw through IRenderingEngine into the engine's frame bitmap, read back by CaptureToBitmap.
    /// </summary>
    public class RenderingEngineGDITests
    {
        private static Bitmap Frame(IRenderingEngine engine)
        {
            return BitmapDataWinForms.GetImage(engine.CaptureToBitmap(null));
        }

        /// <summary>
        /// The 2D builders draw into the frame: a rectangle, a triangle list, a rect list filled top to bottom into its
        /// gradient colour, and a texture made from bytes.
        /// </summary>
        [Fact]
        public void BuildersDrawRectanglesTrianglesRectListsAndTexturesIntoTheFrame()
        {
            using (var surface = new Control { ClientSize = new Size(80, 40) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                engine.Clear(ColorRD.White);
                engine.DrawRect(new RectangleRD(0, 0, 20, 20), ColorRD.Blue);
                DrawData triangles = null;
                engine.MakeTriangleDrawData(ref triangles, new[] { new PointFloat(20, 0), new PointFloat(40, 0), new PointFloat(20, 20) }, ColorRD.Red, true);
                engine.DrawWithDrawData(triangles);
                engine.DrawWithDrawData(engine.MakeRectListDrawData(new[] { new RectangleRD(40, 0, 20, 40) }, ColorRD.Black, ColorRD.White,
                    Arction.RenderingDefinitions.Direction.Vertical, 0, ColorRD.Black));
                byte[] green = new byte[4 * 4];
                for (int i = 0; i < 4; i++)
                {
                    green[4 * i + 1] = 255;
                    green[4 * i + 3] = 255;
                }
                engine.DrawTexture(engine.CreateTexture(green, 2, 2), 60, 20, 20, 20);

                using (Bitmap frame = Frame(engine))
                {
                    Assert.Equal(Color.Blue.ToArgb(), frame.GetPixel(10, 10).ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(24, 4).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), frame.GetPixel(36, 16).ToArgb());
                    Assert.True(frame.GetPixel(50, 2).R < 40 && frame.GetPixel(50, 37).R > 215);
                    Assert.Equal(Color.Lime.ToArgb(), frame.GetPixel(70, 30).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), frame.GetPixel(70, 10).ToArgb());
                }
            }
        }

        /// <summary>
        /// Scrolling: the line combined before moves by the shift, the new piece joins it as one polyline, and
        /// deleting before an X drops the leading points that scrolled out.
        /// </summary>
        [Fact]
        public void ScrollingMovesTheOldLineJoinsTheNewPieceAndDropsWhatScrolledOut()
        {
            using (var surface = new Control { ClientSize = new Size(40, 20) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                DrawData old = engine.MakeLineDrawData(new[] { new PointFloat(10, 5), new PointFloat(20, 5) }, false, 1, LinePattern.Solid, 1,
                    LineAntialias.None, Color.Red.ToArgb(), LineJointMitering.None, false, false);
                DrawData piece = engine.MakeLineDrawData(new[] { new PointFloat(20, 5), new PointFloat(30, 5) }, false, 1, LinePattern.Solid, 1,
                    LineAntialias.None, Color.Red.ToArgb(), LineJointMitering.None, false, false);
                var list = new List<DrawData> { old, piece };

                DrawData combined = engine.CombineDrawData(list, -10f, true);
                float firstX;
                Assert.Empty(list);
                Assert.True(engine.GetFirstXCoord(combined, out firstX));
                Assert.Equal(0f, firstX);

                engine.DeleteRenderingDataBeforeX(combined, 15f);
                Assert.True(engine.GetFirstXCoord(combined, out firstX));
                Assert.Equal(20f, firstX);
                Assert.True(engine.IsMouseOverDrawData(combined, 25, 5));
                Assert.False(engine.IsMouseOverDrawData(combined, 5, 5));
            }
        }

        /// <summary>
        /// A border rectangle (scroll bars, the zoom rectangle, titles) is an outline of its width centred on the edges,
        /// closed at the first corner, with the inside left as it was.
        /// </summary>
        [Fact]
        public void BorderRectIsAnOutlineOfItsWidth()
        {
            using (var surface = new Control { ClientSize = new Size(40, 40) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                engine.Clear(ColorRD.White);
                engine.DrawWithDrawData(engine.MakeBorderRectDrawData(new RectangleRD(10, 10, 20, 20), false, 4, LinePattern.Solid, 1,
                    LineAntialias.None, Color.Red.ToArgb(), LineJointMitering.Miter));

                using (Bitmap frame = Frame(engine))
                {
                    Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(10, 20).ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(9, 9).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), frame.GetPixel(20, 20).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), frame.GetPixel(5, 20).ToArgb());
                }
            }
        }

        /// <summary>
        /// A series line with data breaks, made and combined as the chart does with data breaking on, is drawn in pieces:
        /// nothing at the break point nor between the pieces the series gives.
        /// </summary>
        [Fact]
        public void SeriesLineWithDataBreaksIsDrawnInPieces()
        {
            using (var surface = new Control { ClientSize = new Size(60, 20) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                engine.Clear(ColorRD.White);
                DrawData first = null, second = null;
                engine.MakeLineDrawData(new[] { new PointFloat(2, 10), new PointFloat(12, 10), new PointFloat(16, float.NaN), new PointFloat(20, 10),
                    new PointFloat(30, 10) }, false, 2, LinePattern.Solid, 1, LineAntialias.None, Color.Red.ToArgb(), LineJointMitering.None,
                    false, false, new[] { 2 }, ref first);
                engine.MakeLineDrawData(new[] { new PointFloat(40, 10), new PointFloat(58, 10) }, false, 2, LinePattern.Solid, 1,
                    LineAntialias.None, Color.Red.ToArgb(), LineJointMitering.None, false, false, new int[0], ref second);
                engine.DrawWithDrawData(engine.CombineDrawData(new List<DrawData> { first, second }, 0f, false));

                using (Bitmap frame = Frame(engine))
                {
                    Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(7, 10).ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(25, 10).ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(50, 10).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), frame.GetPixel(16, 10).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), frame.GetPixel(35, 10).ToArgb());
                }
            }
        }

        /// <summary>
        /// A series line made with one colour per point (the colours a CustomLinePointColoringAndShaping handler sets, as
        /// the XY and polar draw data steps pass them): each segment is drawn in its first point's colour, not in the
        /// line's colour, and a gap point (NaN) still breaks the line.
        /// </summary>
        [Fact]
        public void SeriesLineWithAColourPerPointIsDrawnInThoseColours()
        {
            using (var surface = new Control { ClientSize = new Size(60, 20) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                engine.Clear(ColorRD.White);
                DrawData line = null;
                engine.MakeLineDrawData(new[] { new PointFloat(2, 10), new PointFloat(20, 10), new PointFloat(40, 10), new PointFloat(45, float.NaN),
                    new PointFloat(50, 10), new PointFloat(58, 10) }, false, 2, LinePattern.Solid, 1, LineAntialias.None, Color.Red.ToArgb(),
                    LineJointMitering.None, false, false, new[] { Color.Lime.ToArgb(), Color.Blue.ToArgb(), Color.Red.ToArgb(), Color.Red.ToArgb(),
                    Color.Lime.ToArgb(), Color.Lime.ToArgb() }, ref line);
                engine.DrawWithDrawData(line);

                using (Bitmap frame = Frame(engine))
                {
                    Assert.Equal(Color.Lime.ToArgb(), frame.GetPixel(10, 10).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), frame.GetPixel(30, 10).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), frame.GetPixel(45, 10).ToArgb());
                    Assert.Equal(Color.Lime.ToArgb(), frame.GetPixel(54, 10).ToArgb());
                }
            }
        }

        /// <summary>
        /// A triangle is hit inside and within the tolerance of its edges, and reports its number in the list.
        /// </summary>
        [Fact]
        public void TriangleHitTestReportsTheTriangleWithinTheTolerance()
        {
            using (var surface = new Control { ClientSize = new Size(40, 20) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                DrawData triangles = null;
                engine.MakeTriangleDrawData(ref triangles, new[] { new PointFloat(0, 0), new PointFloat(10, 0), new PointFloat(0, 10),
                    new PointFloat(20, 0), new PointFloat(30, 0), new PointFloat(20, 10) }, ColorRD.Red, true);
                int hit;

                Assert.True(engine.IsMouseOverTriangleDrawData(triangles, 22, 2, 0, out hit));
                Assert.Equal(1, hit);
                Assert.False(engine.IsMouseOverTriangleDrawData(triangles, 15, 2, 1, out hit));
                Assert.Equal(-1, hit);
                Assert.True(engine.IsMouseOverTriangleDrawData(triangles, 18, 2, 3, out hit));
            }
        }

        /// <summary>
        /// A rotated rectangle used as a stencil mask keeps its rotation: drawing stays inside the turned shape.
        /// </summary>
        [Fact]
        public void RotatedRectangleMaskKeepsItsRotation()
        {
            using (var surface = new Control { ClientSize = new Size(40, 40) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                engine.Clear(ColorRD.White);
                engine.ClearStencil(ColorRD.Black);
                engine.DrawDataAsStencil(engine.MakeRectangleRotatedDrawData(new RectangleRD(5, 16, 30, 8), 90, ColorRD.White));
                engine.DrawRect(new RectangleRD(0, 0, 40, 40), ColorRD.Blue);

                using (Bitmap frame = Frame(engine))
                {
                    Assert.Equal(Color.Blue.ToArgb(), frame.GetPixel(20, 8).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), frame.GetPixel(8, 20).ToArgb());
                }
            }
        }

        /// <summary>
        /// A Y axis label as the chart queues it left of its tick (Near, Center at the tick end) is drawn right-aligned:
        /// its ink ends at the location and lies left of it.
        /// </summary>
        [Fact]
        public void NearAlignedTextEndsAtItsLocation()
        {
            using (var surface = new Control { ClientSize = new Size(80, 40) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                engine.Clear(ColorRD.White);
                RectangleRD measured = RectangleRD.Empty;
                engine.DrawRotatedStringBatch(new List<BatchTextDrawItem> { new BatchTextDrawItem(null, null, "100", new PointFloat(41, 20),
                    new SharedFont("DejaVu Sans", 10), ColorRD.Black, Alignment.Near, Alignment.Center, 0, ref measured) });

                int left = int.MaxValue, right = -1;
                using (Bitmap frame = Frame(engine))
                    for (int x = 0; x < frame.Width; x++)
                        for (int y = 0; y < frame.Height; y++)
                            if (frame.GetPixel(x, y).R < 128)
                            {
                                left = System.Math.Min(left, x);
                                right = System.Math.Max(right, x);
                            }
                Assert.InRange(right, 33, 41);
                Assert.InRange(left, 10, 30);
            }
        }

        /// <summary>The engine may be disposed a second time, as IDisposable allows.</summary>
        [Fact]
        public void SecondDisposeDoesNothing()
        {
            using (var surface = new Control { ClientSize = new Size(20, 20) })
            {
                IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null);
                engine.Dispose();
                engine.Dispose();
            }
        }
    }
}

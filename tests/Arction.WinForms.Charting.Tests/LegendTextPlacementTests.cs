using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngineGDI;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class LegendTextPlacementTests
    {
        /// <summary>
        /// A two-slice pie legend as Pie_DrawLegendItem (LightningChartUltimate.PieLegendItemAndPolarFrame.cs) lays it out, drawn with the GDI
        /// engine: check box at x 4 (16 px), icon 24..44 centred in the row, and the title queued with the legend's
        /// spelling (BottomLeft) at its top-left corner, x 48, 4 px into its 24 px row. Each title's ink lies right of the
        /// icon, inside its own row. The chart's legend steps and the engine's icon builder (MakeRectangle) do not run under
        /// Mono (they convert colours through ColorRD, whose conversions name WPF's colour), so the icon is a plain
        /// rectangle and the title items are made here as the step makes them.
        /// </summary>
        [Fact]
        public void PieLegendTitlesStandRightOfCheckBoxAndIconInsideTheirRows()
        {
            using (var surface = new Control { ClientSize = new Size(160, 48) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                engine.Clear(ColorRD.White);
                var titles = new List<BatchTextDrawItem>();
                for (int row = 0; row < 2; row++)
                {
                    engine.DrawCheckBox(4, 4 + 24 * row, 16, 1, true, ColorRD.Black, ColorRD.Black);
                    engine.DrawRect(new RectangleRD(24, 6 + 24 * row, 20, 12), ColorRD.Red);
                    RectangleRD measured = RectangleRD.Empty;
                    titles.Add(new BatchTextDrawItem(null, null, row == 0 ? "Alpha" : "Beta", new PointFloat(48, 4 + 24 * row),
                        new SharedFont("DejaVu Sans", 9), ColorRD.Blue, Alignment.BottomLeft, Alignment.BottomLeft, 0, ref measured));
                }
                engine.DrawRotatedStringBatch(titles, false);

                int[] inkPerRow = new int[2];
                using (Bitmap frame = BitmapDataWinForms.GetImage(engine.CaptureToBitmap(null)))
                    for (int x = 0; x < frame.Width; x++)
                        for (int y = 0; y < frame.Height; y++)
                        {
                            Color c = frame.GetPixel(x, y);
                            if (c.B - c.R < 80 || c.B - c.G < 80)
                                continue;
                            Assert.InRange(x, 45, 159);
                            Assert.InRange(y % 24, 4, 23);
                            inkPerRow[y / 24]++;
                        }
                Assert.True(inkPerRow[0] > 10 && inkPerRow[1] > 10);
            }
        }
    }
}

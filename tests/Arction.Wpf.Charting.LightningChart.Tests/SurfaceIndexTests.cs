using A;
using Xunit;

namespace Arction.Wpf.Charting.Tests
{
    /// <summary>
    /// The index step of the intensity grid (012's IntensitySeriesBase.EPB, which needs the chart) as it follows the
    /// engine's answers: the surface is split (XF.G) only when OE() is below its index count, and its uint indices are kept
    /// when NE() is WI.B, else cut to 16 bits by XF.T. A 300 x 300 grid: 299 * 299 * 6 = 536,406 indices, the last cell's
    /// last index 299 * 300 + 299 = 89,999 (cut to 16 bits: 89,999 - 65,536 = 24,463).
    /// </summary>
    public class SurfaceIndexTests
    {
        [Fact]
        public void A300By300GridKeepsTheVerticesItsIndicesName()
        {
            uint[] indices = { 299 * 300 + 298, 299 * 300 + 299 };
            // The engine takes the count whole (no split), so the indices must name the same vertices afterwards.
            Assert.True(RendererQueries.OE(null) >= 299 * 299 * 6);
            uint[] kept = RendererQueries.NE(null) == WI.B ? indices : XF.U(XF.T(indices));
            Assert.Equal(89999u, kept[1]);
        }
    }
}

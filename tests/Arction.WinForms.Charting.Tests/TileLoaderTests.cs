using System.Reflection;
using Arction.WinForms.Charting.Maps;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class TileLoaderTests
    {
        /// <summary>
        /// A tile's download finishes after its loader (A.QK) was stopped and disposed, which leaves the loader without
        /// a layer: the loader's completion handler (KB, on the download's completion thread) drops the result and
        /// unhooks the tile, and does not hand the tile back to the layer it no longer has. The loader and tile are
        /// made without their constructors (the loader's starts its download thread).
        /// </summary>
        [Fact]
        public void ADisposedLoaderDropsALateTile()
        {
            var loader = Uninitialized.Make<A.QK>();
            var tile = Uninitialized.Make<Tile>();
            tile.DRB += loader.KB;

            loader.KB(null, new A.KJ { F = tile });

            Assert.Null(typeof(Tile).GetField("TileDataReady", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tile));
        }
    }
}

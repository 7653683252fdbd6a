using System.Reflection;
using Arction.WinForms.Charting.Maps;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class MapStencilAndTileCacheTests
    {
        /// <summary>
        /// Clearing a stencil area's data also drops the draw data built from it, so the cleared stencil masks nothing.
        /// The area is made without its constructor (ChartNode's type initializer stops it here); its lists are made
        /// as the constructor makes them, and one built region is put in as UpdateDrawData leaves it.
        /// </summary>
        [Fact]
        public void ClearDataDropsTheBuiltRegions()
        {
            var area = Uninitialized.Make<StencilArea>();
            typeof(StencilArea).GetMethod("InitFields", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(area, null);
            area.GQB.Add(new object[1]);
            area.HQB.Add(new bool[1]);

            area.ClearData();

            Assert.Empty(area.GQB);
            Assert.Empty(area.HQB);
        }

        /// <summary>A tile cache writer given a plain folder name (no directory part) is made; the folder has no parent to create.</summary>
        [Fact]
        public void APlainFolderNameIsAccepted()
        {
            var writer = new TileCacheWriter("tile-cache");

            Assert.NotNull(writer);
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Threading;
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

        /// <summary>
        /// A writer whose area's one tile (zoom 0) is already in the cache folder reports 100 % at once; a Progress
        /// handler that sets Cancel there still ends the run: the writer's thread ends.
        /// </summary>
        [Fact]
        public void CancelAtCompletionEndsTheWriterThread()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tile-cache-" + Guid.NewGuid().ToString("N"));
            string tileFile = Path.Combine(folder, "OpenStreetMap", "0", "0", "0.png");
            Directory.CreateDirectory(Path.GetDirectoryName(tileFile));
            File.WriteAllBytes(tileFile, new byte[0]);
            var writer = new TileCacheWriter(folder);
            Thread writerThread = null;
            var completed = new ManualResetEvent(false);
            writer.Progress += (sender, e) =>
            {
                if (e.Percentage < 100)
                    return;
                e.Cancel = true;
                writerThread = Thread.CurrentThread;
                completed.Set();
            };
            try
            {
                Assert.True(writer.StartWriting(-180, 180, -80, 80, 0, 0, TileLayer.LayerType.OpenStreetMap));
                Assert.True(completed.WaitOne(5000));

                Assert.True(writerThread.Join(5000));
            }
            finally
            {
                writer.StopWriting();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A small area (one tile at zoom 1 and one at zoom 2) is written: the first tile saved is half of the area's
        /// tiles, so the progress reported is 50 %. The tile comes in as its download's completion hands it over.
        /// </summary>
        [Fact]
        public void ProgressCountsTheAreaTilesOnly()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tile-cache-" + Guid.NewGuid().ToString("N"));
            var writer = new TileCacheWriter(folder);
            double percentage = -1;
            writer.Progress += (sender, e) => { if (percentage < 0) percentage = e.Percentage; };
            try
            {
                Assert.True(writer.StartWriting(10, 20, 50, 60, 1, 2, TileLayer.LayerType.OpenStreetMap));
                var tile = new Tile(writer, 1, DateTime.Now, 1, 0, 1, TileLayer.LayerType.OpenStreetMap);
                tile.TY = new System.Drawing.Bitmap(1, 1);
                tile.YQB = Tile.IK.H;

                writer.TileReady(null, new A.KJ { F = tile });

                Assert.Equal(50, percentage);
            }
            finally
            {
                writer.StopWriting();
                Directory.Delete(folder, true);
            }
        }
    }
}

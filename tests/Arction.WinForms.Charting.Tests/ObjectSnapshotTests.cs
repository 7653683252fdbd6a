using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Diagnostics;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class ObjectSnapshotTests
    {
        /// <summary>A chart object captured, saved, loaded and restored comes back with its fields.</summary>
        [Fact]
        public void ASnapshotRoundTripsThroughAStream()
        {
            var options = new BitmapAntialiasOptions { ActualPixelWeight = 2, ResolutionDivider = 3, BlurRadius = 4 };
            var values = new List<double> { 1.5, -2 };
            var stream = new MemoryStream();
            new ObjectSnapshot().Capture(options).Save(stream);
            stream.Position = 0;

            var copy = (BitmapAntialiasOptions)ObjectSnapshot.RestoreObject(ObjectSnapshot.ItemDataSet.Load(stream));

            Assert.Equal(new[] { 2, 3, 4 }, new[] { copy.ActualPixelWeight, copy.ResolutionDivider, copy.BlurRadius });
            Assert.Equal(values, ObjectSnapshot.RestoreObject(new ObjectSnapshot().Capture(values)));
        }

        /// <summary>An object or string captured a second time, without a cycle, is kept again.</summary>
        [Fact]
        public void AnObjectOrStringMetTwiceIsKeptEachTime()
        {
            var snapshot = new ObjectSnapshot();
            var options = new BitmapAntialiasOptions { ActualPixelWeight = 2 };
            snapshot.Capture(options);
            snapshot.Capture("a");

            Assert.Equal(2, ((BitmapAntialiasOptions)ObjectSnapshot.RestoreObject(snapshot.Capture(options)))?.ActualPixelWeight);
            Assert.Equal("a", ObjectSnapshot.RestoreObject(snapshot.Capture("a")));
        }

        /// <summary>A stream that holds a type no snapshot holds is refused on loading.</summary>
        [Fact]
        public void LoadRefusesAStreamOfAnotherType()
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new FileInfo("snapshot.bin"));
            stream.Position = 0;

            Assert.Throws<SerializationException>(() => ObjectSnapshot.ItemDataSet.Load(stream));
        }

        /// <summary>Restoring builds no type that a snapshot does not hold, whether as a blob or by name.</summary>
        [Fact]
        public void RestoreBuildsNoTypeOutsideTheSnapshotTypes()
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new FileInfo("snapshot.bin"));
            var blob = new ObjectSnapshot.ItemDataSet { TypeName = typeof(FileInfo).FullName, BinDump = stream.ToArray() };
            var named = new ObjectSnapshot.ItemDataSet { TypeName = typeof(StringBuilder).FullName };

            Assert.Null(ObjectSnapshot.RestoreObject(blob));
            Assert.Null(ObjectSnapshot.RestoreObject(named));
        }
    }
}

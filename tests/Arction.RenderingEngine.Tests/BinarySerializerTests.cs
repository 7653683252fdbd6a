using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Arction.RenderingDefinitions;
using Xunit;

namespace Arction.RenderingEngine.Tests
{
    public class BinarySerializerTests
    {
        [Fact]
        public void TypeConverter_BytesRoundTrip_GivesTheSameValue()
        {
            var converter = new GeneralTypeConverterEngine();
            ColorRD color = ColorRD.FromArgb(0x80, 10, 20, 30);

            var bytes = (byte[])converter.ConvertTo(null, null, color, typeof(byte[]));

            Assert.Equal(color, converter.ConvertFrom(null, null, bytes));
        }

        [Fact]
        public void FieldTree_RoundTripOfANonSerializableObject_RestoresItsFields()
        {
            var options = new BitmapAntialiasOptions { ActualPixelWeight = 2, ResolutionDivider = 3, BlurRadius = 4 };
            var stream = new System.IO.MemoryStream();
            new TreeBinarySerializer().Serialize(options).WriteTo(stream);
            stream.Position = 0;

            var copy = (BitmapAntialiasOptions)TreeBinarySerializer.Deserialize(TreeBinarySerializer.ItemDataSet.ReadFrom(stream));

            Assert.Equal(new[] { 2, 3, 4 }, new[] { copy.ActualPixelWeight, copy.ResolutionDivider, copy.BlurRadius });
        }

        /// <summary>A type of another assembly, with a private field and an auto-property.</summary>
        private class Tally
        {
            private int m_count;
            public string Name { get; set; }
            public int Count { get { return m_count; } }
            public Tally Add() { m_count++; return this; }
        }

        [Fact]
        public void FieldTree_RoundTripOfAnotherAssemblysType_RestoresItsPrivateFields()
        {
            var tally = new Tally { Name = "a" }.Add();

            var copy = (Tally)TreeBinarySerializer.Deserialize(new TreeBinarySerializer().Serialize(tally));

            Assert.Equal(1, copy.Count);
            Assert.Equal("a", copy.Name);
        }

        [Fact]
        public void FieldTree_AnObjectOrStringMetTwice_IsKeptEachTime()
        {
            var serializer = new TreeBinarySerializer();
            var tally = new Tally { Name = "a" }.Add();
            serializer.Serialize(tally);

            var copy = (Tally)TreeBinarySerializer.Deserialize(serializer.Serialize(tally));

            Assert.Equal("a", copy?.Name);
        }

        [Fact]
        public void PropertyTree_RoundTripOfANonSerializableObject_RestoresItsProperties()
        {
            var serializer = new TreeBinarySerializer();
            serializer.SerializationSelection = TreeBinarySerializer.SerializedThings.Properties;

            var copy = (Tally)TreeBinarySerializer.Deserialize(serializer.Serialize(new Tally { Name = "a" }));

            Assert.Equal("a", copy.Name);
        }

        [Fact]
        public void FieldAndPropertyTree_RoundTrip_RestoresTheFields()
        {
            var options = new BitmapAntialiasOptions { ActualPixelWeight = 2, ResolutionDivider = 3, BlurRadius = 4 };
            var serializer = new TreeBinarySerializer();
            serializer.SerializationSelection = TreeBinarySerializer.SerializedThings.Fields | TreeBinarySerializer.SerializedThings.Properties;

            var copy = (BitmapAntialiasOptions)TreeBinarySerializer.Deserialize(serializer.Serialize(options));

            Assert.Equal(new[] { 2, 3, 4 }, new[] { copy.ActualPixelWeight, copy.ResolutionDivider, copy.BlurRadius });
        }

        [Fact]
        public void ReadFrom_AStreamOfAnotherType_IsRefused()
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new FileInfo("tree.bin"));
            stream.Position = 0;

            Assert.Throws<SerializationException>(() => TreeBinarySerializer.ItemDataSet.ReadFrom(stream));
        }

        [Fact]
        public void Deserialize_ATypeNoDataSetHolds_BuildsNothing()
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new FileInfo("tree.bin"));
            var blob = new TreeBinarySerializer.ItemDataSet { TypeName = typeof(FileInfo).FullName, BinDump = stream.ToArray() };
            var named = new TreeBinarySerializer.ItemDataSet { TypeName = typeof(StringBuilder).FullName };

            Assert.Null(TreeBinarySerializer.Deserialize(blob));
            Assert.Null(TreeBinarySerializer.Deserialize(named));
        }
    }
}

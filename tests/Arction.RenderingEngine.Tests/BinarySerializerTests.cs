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
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Arction.Wpf.BindableCharting.TypeConverters;
using Xunit;

namespace Arction.Wpf.BindableCharting.Tests
{
    /// <summary>
    /// The chart's settings as the designer keeps them: a value turned into bytes and back by the chart's type
    /// converter. (The chart's elements are WPF objects that don't load under Mono; README, 031.)
    /// </summary>
    public class GeneralTypeConverterTests
    {
        [Fact]
        public void AValueGoesToBytesAndComesBack()
        {
            var converter = new GeneralTypeConverter();
            var value = new List<double> { 1.5, -2 };

            var bytes = (byte[])converter.ConvertTo(null, null, value, typeof(byte[]));
            var back = (List<double>)converter.ConvertFrom(null, null, bytes);

            Assert.True(converter.CanConvertFrom(null, typeof(byte[])));
            Assert.Equal(value, back);
        }

        /// <summary>Bytes that hold a type outside the chart's values are refused.</summary>
        [Fact]
        public void BytesOfAnotherTypeAreRefused()
        {
            var blob = new MemoryStream();
            new BinaryFormatter().Serialize(blob, new FileInfo("value.bin"));
            var bytes = new MemoryStream();
            var writer = new BinaryWriter(bytes);
            writer.Write(false);
            writer.Write((int)blob.Length);
            writer.Write(blob.ToArray());

            Assert.Throws<SerializationException>(() => new GeneralTypeConverter().ConvertFrom(null, null, bytes.ToArray()));
        }
    }
}

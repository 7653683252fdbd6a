using System;
using System.IO;
using Arction.WinForms.Charting.Maps;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class MapConverterTests
    {
        /// <summary>
        /// A configuration file whose Map element has no MapVersion attribute is reported as a configuration mismatch;
        /// ConvertFromFile does not throw.
        /// </summary>
        [Fact]
        public void ConfigurationWithoutMapVersionIsAMismatch()
        {
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "map-no-version.xml");
            File.WriteAllText(config, "<?xml version=\"1.0\"?><Map><CoordinateSystem>0</CoordinateSystem></Map>");
            var converter = new MapConverter(true);

            converter.ConvertFromFile("map.shp", config);

            Assert.Equal(MapConverter.ConversionResult.SHPConfigurationMismatch, converter.map_conversion_result);
        }
    }
}

using System.ComponentModel;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class SharedExtensionsTests
    {
        private enum ByteLevel : byte
        {
            [Description("Low level")]
            Low = 1,
        }

        /// <summary>An enum whose underlying type is not int still gives its description.</summary>
        [Fact]
        public void ByteEnumGivesItsDescription()
        {
            Assert.Equal("Low level", SharedExtensions.ToString(ByteLevel.Low));
        }
    }
}

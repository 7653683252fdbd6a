using Arction.RenderingDefinitions;
using Xunit;

namespace Arction.RenderingEngine.Tests
{
    public class SharedFontTests
    {
        /// <summary>A size of 16 device independent pixels (1/96 inch) is 12 points (1/72 inch).</summary>
        [Fact]
        public void SizeInPoints_OfASizeInPixels_IsThreeQuartersOfIt()
        {
            var font = new SharedFont("Arial", 16f);
            var styled = new SharedFont("Arial", 16f, SharedFontStyle.Normal, SharedFontWeight.Bold, 16f);
            var resized = new SharedFont(font, 32f);

            Assert.Equal(12f, font.SizeInPoints);
            Assert.Equal(12f, styled.SizeInPoints);
            Assert.Equal(24f, resized.SizeInPoints);
        }
    }
}

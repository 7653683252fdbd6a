using System.Drawing;
using System.Drawing.Imaging;
using Arction.WinForms.Charting.Views.View3D;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class BitmapFill3DTests
    {
        /// <summary>
        /// A 24-bit image given to a 3D bitmap fill (made without its constructor; no texture made yet) is kept as a
        /// 32-bit copy, and that copy, assigned again through Image, stays usable (the change report after the
        /// image is kept stops at ChartNode here).
        /// </summary>
        [Fact]
        public void TheConvertedImageAssignedAgainStaysUsable()
        {
            var fill = Uninitialized.Make<BitmapFill3D>();
            fill.m_resourceTexture2dId = -1;
            Record.Exception(() => fill.Image = new Bitmap(4, 4, PixelFormat.Format24bppRgb));
            Image converted = fill.Image;

            Record.Exception(() => fill.Image = converted);

            Assert.Same(converted, fill.Image);
            Assert.Equal(PixelFormat.Format32bppArgb, fill.Image.PixelFormat);
        }
    }
}

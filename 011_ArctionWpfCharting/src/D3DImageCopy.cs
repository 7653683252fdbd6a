using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Arction.Wpf.Charting
{
    public class D3DImageCopy : D3DImage
    {
        public D3DImageCopy()
        {
        }

        // The chart's image at the display's DPI (025's frame creates it with the device-independent scale times 96).
        internal D3DImageCopy(double dpiX, double dpiY)
            : base(dpiX, dpiY)
        {
        }

        /// <summary>
        /// Public access to the protected D3DImage.CopyBackBuffer.
        /// </summary>
        public BitmapSource GetBackBuffer()
        {
            return CopyBackBuffer();
        }
    }
}

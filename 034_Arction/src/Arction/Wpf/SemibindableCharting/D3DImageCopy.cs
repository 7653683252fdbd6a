/*
 * Wraps D3DImage.CopyBackBuffer in a public method, so callers can take the current back buffer as
 * a BitmapSource.
 */
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Arction.Wpf.SemibindableCharting
{
    public class D3DImageCopy : D3DImage
    {
        public D3DImageCopy()
            : base()
        {
        }

        public BitmapSource GetBackBuffer()
        {
            return this.CopyBackBuffer();
        }
    }
}

/*
 * Subclasses D3DImage only to make its protected CopyBackBuffer public, returning a BitmapSource
 * snapshot of the current back buffer.
 */
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Arction.Wpf.Charting
{
    public class D3DImageCopy : D3DImage
    {
        public BitmapSource GetBackBuffer()
        {
            return CopyBackBuffer();
        }
    }
}

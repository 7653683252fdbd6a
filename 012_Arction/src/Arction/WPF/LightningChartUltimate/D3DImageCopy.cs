using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// For obtaining copy of custom <see cref="UIElement"/> rendering target.
    /// </summary>
    public class D3DImageCopy : D3DImage
    {
        public D3DImageCopy()
        {
        }

        /// <summary>
        /// Returns the current Direct3D back buffer as a BitmapSource through the D3DImage copy
        /// method.
        /// </summary>
        public BitmapSource GetBackBuffer()
        {
            return CopyBackBuffer();
        }
    }
}

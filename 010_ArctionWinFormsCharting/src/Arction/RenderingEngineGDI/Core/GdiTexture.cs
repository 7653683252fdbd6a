using System;
using System.Drawing;

namespace Arction.RenderingEngineGDI.Core
{
    /// <summary>
    /// An image the GDI engine draws as a texture (point-shape bitmaps); written for this build from the engine's use.
    /// </summary>
    internal class GdiTexture : IDisposable
    {
        internal Image Image;

        internal GdiTexture(Image image)
        {
            Image = image;
        }

        public void Dispose()
        {
            if (Image != null)
            {
                Image.Dispose();
                Image = null;
            }
        }
    }
}

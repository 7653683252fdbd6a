using System;
using System.Drawing;
using Arction.RenderingEngine;

namespace Arction.RenderingEngineGDI.Core
{
    /// <summary>
    /// An image the GDI engine draws as a texture (point-shape bitmaps); written for this build from the engine's use.
    /// </summary>
    internal class GdiTexture : DisposableItem
    {
        internal Image Image;

        internal GdiTexture(Image image)
        {
            Image = image;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (Image != null)
            {
                Image.Dispose();
                Image = null;
            }
        }
    }
}

using System.Drawing;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Pairs a System.Drawing image with the texture base. The image reference is stored as given.
    /// </summary>
    internal class ImageTexture : Arction.RenderingEngine.TextureUVBase
    {
        internal System.Drawing.Image Image;

        public ImageTexture(Image image)
        {
            this.Image = image;
        }

        // Written from the texture base it derives from: the copy holds the same image.
        public override TextureUVBase ShallowCopy()
        {
            return new ImageTexture(Image);
        }
    }
}

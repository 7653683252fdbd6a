using System.Drawing;

namespace Arction.RenderingEngine
{
    /// <summary>
    /// Internal. Static texture.
    /// </summary>
    internal class TextureUV : TextureUVBase
    {
        /// <summary>
        /// Holds the caller's image by reference, so disposing that image elsewhere also affects
        /// this texture.
        /// </summary>
        internal Image imageFile;

        /// <summary>
        /// TextureUV Constructor
        /// </summary>
        /// <param name="img">The texture image</param>
        public TextureUV(Image img)
        {
            imageFile = img;
        }

        public override TextureUVBase ShallowCopy()
        {
            // The copy holds the same image.
            return new TextureUV(imageFile);
        }

    }
}

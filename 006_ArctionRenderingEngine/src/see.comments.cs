/*
 * One cache entry: square size, bitmap, engine texture id and drawing surface.
 */
namespace Arction.RenderingEngine
{
    internal class TextureBitmapEntry
    {
        internal int Size;
        internal System.Drawing.Bitmap Bitmap;
        internal int BitmapTextureId = -1;
        internal System.Drawing.Graphics Graphics;
    }
}

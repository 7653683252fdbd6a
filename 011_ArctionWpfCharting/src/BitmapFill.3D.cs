// Written from its callers (the 3D view releases the textures of its fills when the rendering device changes; the pie
// view when a fill's image source changes).
namespace Arction.Wpf.Charting
{
    public partial class BitmapFill
    {
        /// <summary>Releases the texture made of the bitmap (it is made again when the fill is drawn).</summary>
        internal void MRC()
        {
            DeleteOldBitmap();
            m_iTexture = -1;
        }

        /// <summary>The image source changed: the texture is made again from the new image.</summary>
        internal void OnImageSourceChanged()
        {
            MRC();
        }
    }
}

using System.Drawing;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Internal class holding one generated buffer.
    /// </summary>
    class BufferEntry
    {
        /// <summary>
        /// size of buffer
        /// </summary>
        internal int size;
        /// <summary>
        /// this buffer as bitmap
        /// </summary>
        internal Bitmap bitmap;
        /// <summary>
        /// rendering buffer
        /// </summary>
        internal Graphics graphics;
        /// <summary>
        /// this texture id
        /// </summary>
        internal int textureId = -1;
    }
}

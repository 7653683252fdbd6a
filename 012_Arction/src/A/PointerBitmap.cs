/*
 * Pairs a size with a bitmap, a BB wrapper and its Graphics.
 */
namespace A
{
	internal class PointerBitmap
	{
		internal int m_iSize;

		internal System.Drawing.Bitmap m_bitmap;
		internal BB m_lockBitmap;
		internal System.Drawing.Graphics m_graphics;

		public PointerBitmap()
		{
		}
	}
}

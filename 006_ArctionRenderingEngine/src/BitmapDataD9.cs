/*
 * Builds the pixel buffer either from a System.Drawing image through the base class or from a
 * Direct3D9 surface. For a surface, it copies the pixels into a new lockable render target of the
 * same size and format, then locks that copy. It reads the pixels into a packed array of width
 * times 4 bytes per row, drops any row padding and frees the surfaces.
 */
using Arction.RenderingDefinitions;
using SharpDX;
using Resource = SharpDX.Direct3D9.Resource;
using Surface = SharpDX.Direct3D9.Surface;

namespace Arction.RenderingEngine
{
	public class BitmapDataD9 : BitmapDataWinForms
	{
		public BitmapDataD9(System.Drawing.Image image)
			: base(image)
		{

		}

		/// <summary>
		/// Create Bitmapdata from Direct3D Surface
		/// </summary>
		/// <param name="surface">SharpDX.Direct3D9.Surface</param>
		public BitmapDataD9(Surface surface)
		{
			int w = surface.Description.Width;
			int h = surface.Description.Height;

			Surface offscreenSurface = null;
			offscreenSurface = Surface.CreateRenderTarget(surface.Device, w, h, surface.Description.Format, SharpDX.Direct3D9.MultisampleType.None, 0, true);
			// The source is copied to the offscreen target so that a lockable copy is read. The
			// surface passed in is disposed next and must not be used by the caller afterwards.
			surface.Device.StretchRectangle(surface, null, offscreenSurface, null, SharpDX.Direct3D9.TextureFilter.None);
			surface.Dispose();

			DataStream dataStream;
			SharpDX.DataRectangle dataRectangle = offscreenSurface.LockRectangle(SharpDX.Direct3D9.LockFlags.None, out dataStream);
			if(dataStream!=null)
			{
				m_aData = new byte[w * h * 4];

				int position = 0;
				int wRead = dataRectangle.Pitch;
				int wWrite = 0;
				int wExpected = 4 * w;

				// When the pitch includes padding, each row is read on its own and the stream is
				// moved to the next pitch boundary. With a width of 100 and a pitch of 512, 400
				// bytes are kept and 112 are skipped per row.
				if(wRead != wExpected)
				{
					for(int i = 0;i < h;i++)
					{
						dataStream.Read(m_aData, wWrite, wExpected);
						position += wRead;
						wWrite += wExpected;
						dataStream.Position = position;
					}
				}
				else
				{
					// When the pitch equals width times 4, the rows are contiguous and the whole
					// stream is read in one call.
					dataStream.Read(m_aData, 0, (int)dataStream.Length);
				}

				offscreenSurface.UnlockRectangle();
				dataStream.Dispose();
			}
			offscreenSurface.Dispose();
			m_size = new SizeFloat(w, h);
			m_iStride = w * 4;
		}
	}
}

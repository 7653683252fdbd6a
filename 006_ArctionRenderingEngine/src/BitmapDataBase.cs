/*
 * Holds a raw pixel buffer with its size, row stride and channel order, and exposes them through
 * the IBitmapData getters. Saving by file name picks a format from the extension, opens the file
 * and passes it to the stream overload. Here that overload returns false, so a derived class has
 * to supply the encoding. The buffer can also be premultiplied by alpha in place, once.
 */
using System.IO;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine
{
	public class BitmapDataBase : IBitmapData
	{
		protected internal byte[] m_aData;
		protected internal SizeFloat m_size;
		protected internal int m_iStride;
		protected internal int m_iBitDepth = 32;
		protected internal bool m_bConvertedToPremultiplied;
		protected internal BitmapColorOrder m_colorOrder = BitmapColorOrder.RGBA;

		public virtual BitmapColorOrder GetBitmapOrder()
		{
			return m_colorOrder;
		}

		/// <summary>
		/// preMultiplied is not used; the stored array itself is returned, so writes by the caller
		/// change this bitmap.
		/// </summary>
		public virtual byte[] GetData(bool preMultiplied = false)
		{
			return m_aData;
		}
		public virtual int GetStride()
		{
			return m_iStride;
		}

		public virtual SizeFloat GetSize()
		{
			return m_size;
		}
		#region Save
		public virtual bool Save(Stream stream, BitmapSaveFormat format)
		{
			return false;
		}

		public virtual bool Save(string fileName)
		{
			try
			{
				BitmapSaveFormat format = BitmapSaveFormat.Bmp;

				// The extension is lowercased without its dot, so "Chart.PNG" gives "png"; an
				// unrecognized extension stops at a debugger break and keeps the Bmp default.
				string filenameExtension = Path.GetExtension(fileName).TrimStart('.').ToLower();
				switch(filenameExtension)
				{
					case "bmp":
						format = BitmapSaveFormat.Bmp;
						break;
					case "gif":
						format = BitmapSaveFormat.Gif;
						break;
					case "jpg":
						format = BitmapSaveFormat.Jpg;
						break;
					case "png":
						format = BitmapSaveFormat.Png;
						break;
					case "tif":
						format = BitmapSaveFormat.Tif;
						break;
					case "tiff":
						format = BitmapSaveFormat.Tif;
						break;
					case "wmf":
						format = BitmapSaveFormat.Wmf;
						break;
					default:
						System.Diagnostics.Debugger.Break();
						break;
				}

				// FileMode.Create truncates an existing file; any exception here or from the
				// stream overload makes the method return false.
				using(var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					return this.Save(stream, format);
				}
			}
			catch
			{
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Data passed in here is marked BGRA and already premultiplied, so ConvertToPremultiplied
		/// does nothing until the flag is cleared.
		/// </summary>
		public BitmapDataBase(byte[] data, SizeFloat size, int stride)
		{
			m_aData = data;
			m_size = size;
			m_iStride = stride;
			m_colorOrder = BitmapColorOrder.BGRA;
			m_bConvertedToPremultiplied = true;
		}

		internal void ConvertToPremultiplied()
		{
			if(m_bConvertedToPremultiplied) return;
			if(m_aData!=null)
			{
				// Only whole 4-byte pixels are visited and alpha is taken from byte 3 of each;
				// alpha 128 scales a channel of 200 by about 0.502 to 100.
				for(int i = 0;i <= m_aData.Length - 4;i+=4)
				{
					float f = m_aData[i + 3] / 255.0f;
					m_aData[i] = (byte)(m_aData[i] * f);
					m_aData[i + 1] = (byte)(m_aData[i + 1] * f);
					m_aData[i + 2] = (byte)(m_aData[i + 2] * f);
				}
				// The flag stays false when there is no data, so a later call will try again.
				m_bConvertedToPremultiplied = true;
			}
		}
	}
}

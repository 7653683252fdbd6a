/*
 * Converts between System.Drawing bitmaps and the base pixel buffer. The constructors lock an
 * image as 32bpp premultiplied ARGB and copy the locked bytes, with their stride, into the buffer.
 * GetImage goes the other way: it creates a new bitmap and copies the buffer into it, row by row
 * when the strides differ. Save encodes that bitmap into a stream in the System.Drawing image
 * format that matches the requested one.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine
{
	public class BitmapDataWinForms : BitmapDataBase
	{
		public BitmapDataWinForms()
			: base(null, new SizeFloat(), 0)
		{

		}

		public BitmapDataWinForms(System.Drawing.Image image)
			: base(null, new SizeFloat(), 0)
		{
			// An Image that is not a Bitmap throws InvalidCastException here; a null image leaves
			// the empty buffer from the base constructor.
			m_Set((Bitmap)image);
		}

		public BitmapDataWinForms(System.IO.Stream image)
			: base(null, new SizeFloat(), 0)
		{
			m_Set((Bitmap)Image.FromStream(image));
		}

		void m_Set(Bitmap image)
		{
			if(image!=null)
			{
				// Requesting Format32bppPArgb makes GDI+ hand back premultiplied bytes whatever
				// the image's stored format.
				BitmapData source = image.LockBits(
					new System.Drawing.Rectangle(0, 0, image.Width, image.Height),
					ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
				m_size = new SizeFloat(image.Width, image.Height);
				m_iStride = source.Stride;
				// The byte count uses the locked stride, so row padding is copied too; a 10×3
				// image with stride 40 gives 120 bytes.
				int nDataBytes = m_iStride * image.Height;

				m_aData = new byte[nDataBytes];
				Marshal.Copy(source.Scan0, m_aData, 0, nDataBytes);
				image.UnlockBits(source);

				if(source.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
				{
					ConvertToPremultiplied();
				}
			}
		}

		/// <summary>
		/// Returns null for null data; otherwise the new bitmap is owned by the caller.
		/// </summary>
		public static System.Drawing.Bitmap GetImage(IBitmapData data)
		{
			if(data==null) return null;
			SizeFloat size = data.GetSize();
			System.Drawing.Bitmap image = new System.Drawing.Bitmap((int)size.Width, (int)size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			// The bitmap is Format32bppArgb but is locked as premultiplied for writing, so GDI+
			// converts the buffer's premultiplied bytes on unlock.
			System.Drawing.Imaging.BitmapData sourceData = 
				image.LockBits(
					new System.Drawing.Rectangle(0, 0, (int)size.Width, (int)size.Height),
					System.Drawing.Imaging.ImageLockMode.WriteOnly, 
					System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

			int stride = data.GetStride();
			// When the strides differ, each row copies the buffer's stride in bytes and then
			// advances the destination pointer by the bitmap's stride.
			if(stride!=sourceData.Stride)
			{
				IntPtr ip = sourceData.Scan0;
				var d = data.GetData();
				int offset = 0;
				for(int a = 0;a < image.Height;a++)
				{
					Marshal.Copy(d, offset, ip, stride);
					offset += stride;
					ip = new IntPtr((ip.ToInt64() + sourceData.Stride));
				}
			}
			else
			{
				// With equal strides, the whole block of stride times height bytes is copied at
				// once.
				int nDataBytes = sourceData.Stride * image.Height;
				Marshal.Copy(data.GetData(), 0, sourceData.Scan0, nDataBytes);
			}
			image.UnlockBits(sourceData);
			return image;
		}

		/// <summary>
		/// Exceptions while building the image or encoding it are caught and reported as false.
		/// </summary>
		public override bool Save(Stream stream, BitmapSaveFormat format)
		{
			try
			{
				var image = GetImage(this);

				switch(format)
				{
					case BitmapSaveFormat.Bmp:
						image.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
						break;
					case BitmapSaveFormat.Gif:
						image.Save(stream, System.Drawing.Imaging.ImageFormat.Gif);
						break;
					case BitmapSaveFormat.Jpg:
						image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
						break;
					case BitmapSaveFormat.Png:
						image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
						break;
					case BitmapSaveFormat.Tif:
						image.Save(stream, System.Drawing.Imaging.ImageFormat.Tiff);
						break;
					case BitmapSaveFormat.Wmf:
						image.Save(stream, System.Drawing.Imaging.ImageFormat.Wmf);
						break;
					default:
						System.Diagnostics.Debugger.Break();
						break;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}

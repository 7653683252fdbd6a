/*
 * Passes enhanced metafiles held by GDI+ Metafile objects to native Windows calls. One method puts
 * a copy on the clipboard as CF_ENHMETAFILE. The other converts an EMF file to WMF bytes with
 * GdipEmfToWmfBits and writes them to a file. Both get the native handle from
 * Metafile.GetHenhmetafile and free it with DeleteEnhMetaFile once it is non-zero.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;

namespace A
{
	internal class MetafileClipboard
	{
		[DllImport("user32.dll")]
		private static extern bool OpenClipboard(IntPtr hWndNewOwner);
		[DllImport("user32.dll")]
		private static extern bool EmptyClipboard();
		[DllImport("user32.dll")]
		private static extern IntPtr SetClipboardData(uint uFormat, IntPtr data);
		[DllImport("user32.dll")]
		private static extern bool CloseClipboard();

		[DllImport("gdi32.dll")]
		private static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr hNULL);
		[DllImport("gdi32.dll")]
		private static extern bool DeleteEnhMetaFile(IntPtr hemfSrc);

		[DllImport("gdiplus.dll")]
		private static extern uint GdipEmfToWmfBits(IntPtr _hEmf, uint _bufferSize, byte[] _buffer, int _mappingMode, EmfToWmfBitsFlags _flags);

		// mapping modes
		static int MM_TEXT = 1;
		static int MM_LOMETRIC = 2;
		static int MM_HIMETRIC = 3;
		static int MM_LOENGLISH = 4;
		static int MM_HIENGLISH = 5;
		static int MM_TWIPS = 6;
		static int MM_ISOTROPIC = 7;
		static int MM_ANISOTROPIC = 8;

		// clipboard formats
		static uint CF_TEXT = 1;
		static uint CF_BITMAP = 2;
		static uint CF_METAFILEPICT = 3;
		static uint CF_SYLK = 4;
		static uint CF_DIF = 5;
		static uint CF_TIFF = 6;
		static uint CF_OEMTEXT = 7;
		static uint CF_DIB = 8;
		static uint CF_PALETTE = 9;
		static uint CF_PENDATA = 10;
		static uint CF_RIFF = 11;
		static uint CF_WAVE = 12;
		static uint CF_UNICODETEXT = 13;
		static uint CF_ENHMETAFILE = 14;

		/// <summary>
		/// Returns true only when the clipboard was opened and emptied, and it accepted the copied
		/// handle.
		/// </summary>
		public static bool copyEnhMetaFileToClipboard(IntPtr hWndOwner, Metafile emf)
		{
			bool bRet = false;

			IntPtr hEmfToClipboard = emf.GetHenhmetafile();
		
			if(hEmfToClipboard.Equals(IntPtr.Zero) == false)
			{
				// The clipboard gets its own copy of the metafile, because the handle from
				// GetHenhmetafile is deleted at the end of this method.
				IntPtr hEmfClipboard = CopyEnhMetaFile(hEmfToClipboard, new IntPtr(0));
				if(hEmfClipboard.Equals(IntPtr.Zero) == false)
				{
					if(OpenClipboard(hWndOwner))
					{
						if(EmptyClipboard())
						{
							IntPtr hRes = SetClipboardData(CF_ENHMETAFILE , hEmfClipboard);
							// SetClipboardData returns the handle it stored, so equality with the
							// copy confirms that the clipboard took it.
							bRet = hRes.Equals(hEmfClipboard);
							CloseClipboard();
						}
					}
				}

				// Freed whether or not the clipboard steps succeeded.
				DeleteEnhMetaFile(hEmfToClipboard);
			}

			return bRet;
		}

		/// <summary>
		/// This saves vector EMF file to WMF file.
		/// </summary>
		/// <param name="hWnd">Not used.</param>
		/// <param name="emfFilename">Source EMF file.</param>
		/// <param name="wmfFilename">Target WMF file.</param>
		public static bool SaveToWmf(IntPtr hWnd, string emfFilename, string wmfFilename)
		{
			Metafile emf1 = new Metafile(emfFilename);

			bool bRet = false;

			IntPtr hEmf = emf1.GetHenhmetafile();
		
			if(hEmf.Equals(IntPtr.Zero) == false)
			{
				// Uses the anisotropic mapping mode with default flags, so no placeable header or
				// embedded EMF is requested.
				int mappingMode = MM_ANISOTROPIC;
				EmfToWmfBitsFlags flg = EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault; // flags

				// first query buffersize
				uint bufferSize = GdipEmfToWmfBits(hEmf, (uint)0,
					null, mappingMode, flg);
				// Two-call pattern: a null buffer with size 0 returns the size needed, and the
				// second call fills the buffer. A result of 0 from either call means no file is
				// written and false is returned.
				if(0 < bufferSize)
				{
					
					// copy the wmf to given buffer
					byte[] buffer = new byte[bufferSize];
					bufferSize = GdipEmfToWmfBits(hEmf, bufferSize,
						buffer, mappingMode, flg);

					
					if(0 < bufferSize)
					{
						// Write down to file
						BinaryWriter out1 = new BinaryWriter(new FileStream(wmfFilename, FileMode.Create));
						out1.Write(buffer);
						out1.Close();
						bRet = true;
					}
				}

				DeleteEnhMetaFile(hEmf);
			}

			return bRet;
		}

		/// <summary>
		/// flags used with GdipEmfToWmfBits()
		/// </summary>
		private enum EmfToWmfBitsFlags
		{
			EmfToWmfBitsFlagsDefault = 0x00000000,
			EmfToWmfBitsFlagsEmbedEmf = 0x00000001,
			EmfToWmfBitsFlagsIncludePlaceable = 0x00000002,
			EmfToWmfBitsFlagsNoXORClip = 0x00000004
		}
	}
}

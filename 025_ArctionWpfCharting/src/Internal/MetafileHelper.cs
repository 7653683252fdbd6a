/*
 * Moves Windows metafiles through native calls. CopyToClipboard puts a copy of a Metafile's
 * enhanced-metafile handle on the clipboard. ConvertEmfToWmf loads an EMF file, asks GDI+ for its
 * Windows-metafile bytes and writes them to a new file. Each method takes the handle from the
 * Metafile and deletes it before returning, and it returns false when a native step reports
 * failure.
 */
using System.Drawing.Imaging;
using System;
using System.IO;
using System.Runtime.InteropServices;

     
namespace Arction.Wpf.Charting.Internal
{
	internal class MetafileHelper
	{
		[DllImport( "user32.dll", EntryPoint = "OpenClipboard" )]
		static extern bool OpenClipboard( IntPtr hWndNewOwner );
		// BOOL OpenClipboard(HWND hWndNewOwner);

		[DllImport( "user32.dll", EntryPoint = "EmptyClipboard" )]
		static extern bool EmptyClipboard();
		// BOOL EmptyClipboard(VOID);

		[DllImport( "user32.dll", EntryPoint = "SetClipboardData" )]
		static extern IntPtr SetClipboardData( uint format, IntPtr hMem );
		// HANDLE SetClipboardData(UINT uFormat,  HANDLE hMem);

		[DllImport( "user32.dll", EntryPoint = "CloseClipboard" )]
		static extern bool CloseClipboard();
		// BOOL CloseClipboard(VOID);

		[DllImport( "gdi32.dll", EntryPoint = "CopyEnhMetaFile" )]
		static extern IntPtr CopyEnhMetaFile( IntPtr hemfSrc, IntPtr fileName );
		// copy an existing enhanced-format metafile

		[DllImport( "gdi32.dll", EntryPoint = "DeleteEnhMetaFile" )]
		static extern bool DeleteEnhMetaFile( IntPtr hemf );
		// delete an enhanced-format metafile

		static int MM_TEXT = 1;
		static int MM_LOMETRIC = 2;
		static int MM_HIMETRIC = 3;
		static int MM_LOENGLISH = 4;
		static int MM_HIENGLISH = 5;
		static int MM_TWIPS = 6;
		static int MM_ISOTROPIC = 7;
		/// <summary>
		/// Of these map modes, only MM_ANISOTROPIC is used, as the map mode for the WMF conversion.
		/// </summary>
		static int MM_ANISOTROPIC = 8;

		static uint CF_TEXT  = 1;
		static uint CF_BITMAP  = 2;
		static uint CF_METAFILEPICT  = 3;
		static uint CF_SYLK  = 4;
		static uint CF_DIF  = 5;
		static uint CF_TIFF  = 6;
		static uint CF_OEMTEXT  = 7;
		static uint CF_DIB = 8;
		static uint CF_PALETTE = 9;
		static uint CF_PENDATA = 10;
		static uint CF_RIFF = 11;
		static uint CF_WAVE = 12;
		static uint CF_UNICODETEXT = 13;
		/// <summary>
		/// Of these formats, only CF_ENHMETAFILE is used, as the clipboard format for the copied
		/// handle.
		/// </summary>
		static uint CF_ENHMETAFILE = 14;

		[DllImport( "gdiplus.dll", EntryPoint = "GdipEmfToWmfBits" )]
		static extern uint GdipEmfToWmfBits( IntPtr hEmf, uint bufferSize, byte[] buffer, int mapMode, EmfToWmfBitsFlags flags );
		// UINT GdipEmfToWmfBits(HENHMETAFILE hemf, UINT cbData16, LPBYTE pData16, INT iMapMode, INT eFlags)

		enum EmfToWmfBitsFlags
		{
			Default	= 0,
			EmbedEmf	= 1,
			IncludePlaceable	= 2,
			NoXORClip	= 4
		}

		public static bool CopyToClipboard( IntPtr hWnd, Metafile metafile)
		{
			bool result = false;
			IntPtr hEmf = metafile.GetHenhmetafile();
			if (!hEmf.Equals(IntPtr.Zero))
			{
				// A null file name makes CopyEnhMetaFile create an in-memory copy. The copy, and
				// not the original handle, is what goes on the clipboard.
				IntPtr hEmfCopy = CopyEnhMetaFile( hEmf, new IntPtr() );

				if (!hEmfCopy.Equals( IntPtr.Zero ))
				{
					if (OpenClipboard( hWnd ))
					{
						if (EmptyClipboard())
						{
							// Success is judged by SetClipboardData returning the same handle it
							// was given.
							result = SetClipboardData( CF_ENHMETAFILE, hEmfCopy).Equals( hEmfCopy);
							CloseClipboard();
						}
					}
				}
				// The original handle from GetHenhmetafile is deleted whether or not the clipboard
				// steps succeeded.
				DeleteEnhMetaFile( hEmf );
			}
			return result;
		}

		public static bool ConvertEmfToWmf( IntPtr hWnd, string emfFileName, string wmfFileName)
		{
			Metafile metafile = new Metafile( emfFileName);
			bool result = false;
			IntPtr hEmf = metafile.GetHenhmetafile();
			if (!hEmf.Equals( IntPtr.Zero))
			{
				int mapMode = MM_ANISOTROPIC;
				EmfToWmfBitsFlags flags = EmfToWmfBitsFlags.Default;
				// The first call, made with no buffer, only reports the number of bytes needed.
				// Zero means no conversion, and the method returns false.
				uint size = GdipEmfToWmfBits(hEmf, 0, null, mapMode, flags);
				if (0 < size)
				{
					byte[] buffer = new byte[size];
					// The second call fills a buffer of exactly the size reported by the first.
					size = GdipEmfToWmfBits( hEmf, size, buffer, mapMode, flags);
					if (0 < size)
					{
						// FileMode.Create replaces any existing file at that path.
						BinaryWriter writer = new BinaryWriter( new FileStream( wmfFileName, FileMode.Create ) );
						writer.Write( buffer );
						writer.Close();
						result = true;
					}
				}
				DeleteEnhMetaFile( hEmf );
			}
			return result;
		}
	}
}

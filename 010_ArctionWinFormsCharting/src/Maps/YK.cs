/*
 * Works with Windows metafiles through native calls. OB copies a metafile's enhanced-metafile
 * handle onto the clipboard in CF_ENHMETAFILE format. PB loads an enhanced-metafile file, converts
 * it through GDI+ to Windows-metafile bytes and writes them to a file. In both methods the handle
 * taken from the Metafile is deleted with DeleteEnhMetaFile once the method is done with it.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Arction.WinForms.Charting.Maps
{
    internal class YK
    {
        [DllImport("user32.dll", EntryPoint = "OpenClipboard")]
        private static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll", EntryPoint = "EmptyClipboard")]
        private static extern bool EmptyClipboard();

        [DllImport("user32.dll", EntryPoint = "SetClipboardData")]
        private static extern IntPtr SetClipboardData(uint format, IntPtr handle);

        [DllImport("user32.dll", EntryPoint = "CloseClipboard")]
        private static extern bool CloseClipboard();

        [DllImport("gdi32.dll", EntryPoint = "CopyEnhMetaFile")]
        private static extern IntPtr CopyEnhMetaFile(IntPtr sourceMetafile, IntPtr fileName);

        [DllImport("gdi32.dll", EntryPoint = "DeleteEnhMetaFile")]
        private static extern bool DeleteEnhMetaFile(IntPtr metafile);

        [DllImport("gdiplus.dll", EntryPoint = "GdipEmfToWmfBits")]
        private static extern uint GdipEmfToWmfBits(IntPtr metafile, uint bufferSize, byte[] buffer, int mappingMode, EmfToWmfBitsFlags flags);

        public static bool OB(IntPtr windowHandle, Metafile metafile)
        {
            bool result = false;
            IntPtr henhmetafile = metafile.GetHenhmetafile();
            if (!henhmetafile.Equals(IntPtr.Zero))
            {
                // The clipboard receives a copy, so the original handle can be deleted afterwards
                // either way.
                IntPtr copy = CopyEnhMetaFile(henhmetafile, new IntPtr(0));
                if (!copy.Equals(IntPtr.Zero) && OpenClipboard(windowHandle) && EmptyClipboard())
                {
                    // Success means SetClipboardData returned the same handle, after which the
                    // clipboard owns the copy.
                    result = SetClipboardData(CF_ENHMETAFILE, copy).Equals(copy);
                    CloseClipboard();
                }
                DeleteEnhMetaFile(henhmetafile);
            }
            return result;
        }

        /// <summary>
        /// Writes the enhanced metafile recorded in the temporary file as a Windows metafile (WMF) file; false when
        /// the conversion gives no data. The window handle is not needed for it.
        /// </summary>
        public static bool PB(IntPtr windowHandle, string metafileFileName, string fileName)
        {
            using (Metafile metafile = new Metafile(metafileFileName))
            {
                IntPtr henhmetafile = metafile.GetHenhmetafile();
                try
                {
                    // The first call, with a null buffer and size 0, only reports the byte count
                    // needed. A result of 0 means nothing can be converted, so no file is written.
                    uint size = GdipEmfToWmfBits(henhmetafile, 0, null, MM_ANISOTROPIC, EmfToWmfBitsFlags.Default);
                    if (size == 0)
                        return false;
                    byte[] buffer = new byte[size];
                    // The second call fills a buffer of exactly the reported size with
                    // MM_ANISOTROPIC mapping.
                    GdipEmfToWmfBits(henhmetafile, size, buffer, MM_ANISOTROPIC, EmfToWmfBitsFlags.Default);
                    System.IO.File.WriteAllBytes(fileName, buffer);
                    return true;
                }
                finally
                {
                    // Runs even when the file write throws, so the handle is always deleted.
                    DeleteEnhMetaFile(henhmetafile);
                }
            }
        }

        private static int MM_TEXT = 1;

        private static int MM_LOMETRIC = 2;

        private static int MM_HIMETRIC = 3;

        private static int MM_LOENGLISH = 4;

        private static int MM_HIENGLISH = 5;

        private static int MM_TWIPS = 6;

        private static int MM_ISOTROPIC = 7;

        private static int MM_ANISOTROPIC = 8;

        private static uint CF_TEXT = 1U;

        private static uint CF_BITMAP = 2U;

        private static uint CF_METAFILEPICT = 3U;

        private static uint CF_SYLK = 4U;

        private static uint CF_DIF = 5U;

        private static uint CF_TIFF = 6U;

        private static uint CF_OEMTEXT = 7U;

        private static uint CF_DIB = 8U;

        private static uint CF_PALETTE = 9U;

        private static uint CF_PENDATA = 10U;

        private static uint CF_RIFF = 11U;

        private static uint CF_WAVE = 12U;

        private static uint CF_UNICODETEXT = 13U;

        private static uint CF_ENHMETAFILE = 14U;

        /// <summary>
        /// Values 1, 2 and 4 are separate bits that can be combined; Default (0) requests none of
        /// them.
        /// </summary>
        private enum EmfToWmfBitsFlags : int
        {
            Default,

            EmbedEmf,

            IncludePlaceable,

            NoXORClip = 4
        }
    }
}

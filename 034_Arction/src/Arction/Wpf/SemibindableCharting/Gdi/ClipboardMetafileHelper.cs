/*
 * Wraps Win32 clipboard calls and GDI and GDI+ metafile calls through P/Invoke. One method places
 * a copy of an enhanced metafile on the clipboard. The other converts an EMF file into WMF bytes
 * and writes them to disk. Both take the native EMF handle from a GDI+ Metafile and delete that
 * handle before returning. Both report native-call failures as a false result.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Arction.Wpf.SemibindableCharting.Gdi
{
    internal class ClipboardMetafileHelper
    {
        /// <summary>
        /// GDI+ EMF-to-WMF conversion flags. EMFtoWMF passes only the default value.
        /// </summary>
        private enum EmfToWmfBitsFlags
        {
            EmfToWmfBitsFlagsDefault = 0x00000000,
            EmfToWmfBitsFlagsEmbedEmf = 0x00000001,
            EmfToWmfBitsFlagsIncludePlaceable = 0x00000002,
            EmfToWmfBitsFlagsNoXORClip = 0x00000004
        };

        [DllImport("user32.dll")]
        private static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll")]
        private static extern bool EmptyClipboard();

        [DllImport("user32.dll")]
        private static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

        [DllImport("user32.dll")]
        private static extern bool CloseClipboard();

        [DllImport("gdi32.dll")]
        private static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr hNULL);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteEnhMetaFile(IntPtr hemf);

        [DllImport("gdiplus.dll")]
        private static extern uint GdipEmfToWmfBits(IntPtr _hEmf,
          uint _bufferSize, byte[] _buffer, int _mappingMode,
          EmfToWmfBitsFlags _flags);

        /// <summary>
        /// Put chart on clipboard as enhanced meta-file.
        /// </summary>
        /// <returns> Returns true on success. Operation may fail if hWnd (chart handle) has invalid value or if LightningChart instance is corrupt.</returns>
        public static bool PutEnhMetafileOnClipboard(IntPtr hWnd, Metafile mf)
        {
            // Stays false unless every step succeeds and the clipboard accepts the handle.
            bool bResult = false;
            IntPtr hEmfOrg = mf.GetHenhmetafile();
            if (!hEmfOrg.Equals(IntPtr.Zero))
            {
                // The clipboard is given a copy because the system takes ownership of any handle
                // passed to SetClipboardData. The original handle is deleted at the end of this
                // method.
                IntPtr enhMetaHandle = CopyEnhMetaFile(hEmfOrg, new IntPtr(0));

                if (!enhMetaHandle.Equals(IntPtr.Zero))
                {
                    if (OpenClipboard(hWnd))
                    {
                        if (EmptyClipboard())
                        {
                            // On success, SetClipboardData returns the handle it stored, so
                            // comparing the result with the copy is the success test.
                            IntPtr hRes = SetClipboardData(CF_ENHMETAFILE, enhMetaHandle);

                            bResult = hRes.Equals(enhMetaHandle);

                            CloseClipboard();
                        }
                    }
                }
                // Deletes the handle taken from the Metafile whether or not the clipboard steps
                // succeeded. After a successful SetClipboardData, the copy belongs to the
                // clipboard.
                DeleteEnhMetaFile(hEmfOrg);
            }

            return bResult;
        }

        public static bool EMFtoWMF(IntPtr hWnd, String emfFilename, String outputFilename)
        {
            Metafile mf = new Metafile(emfFilename);
            bool bResult = false;

            IntPtr m_hEMF = mf.GetHenhmetafile();
            if (!m_hEMF.Equals(IntPtr.Zero))
            {
                int mappingMode = MM_ANISOTROPIC;
                EmfToWmfBitsFlags flags = EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault;
                // This first call, with a null buffer and size 0, only asks how many bytes the WMF
                // needs. Zero means the conversion cannot be done, and the method then returns
                // false.
                uint bufferSize = GdipEmfToWmfBits(m_hEMF, 0, null, mappingMode, flags);

                if (0 < bufferSize)
                {
                    byte[] buffer = new byte[bufferSize];
                    // This second call fills a buffer of exactly that size and returns the number
                    // of bytes written. Zero again means failure.
                    bufferSize = GdipEmfToWmfBits(m_hEMF, bufferSize, buffer, mappingMode, flags);
                    if (0 < bufferSize)
                    {
                        // FileMode.Create overwrites any existing file at outputFilename with the
                        // raw WMF bytes.
                        BinaryWriter wri = new BinaryWriter(new FileStream(outputFilename, FileMode.Create));

                        wri.Write(buffer);

                        wri.Close();

                        bResult = true;
                    }
                }
                DeleteEnhMetaFile(m_hEMF);
            }

            return bResult;
        }

        #region clipboard_const
        /// <summary>
        /// Win32 mapping-mode values. EMFtoWMF uses MM_ANISOTROPIC, which lets the x and y axes
        /// scale independently.
        /// </summary>
        private static int MM_TEXT = 1;
        private static int MM_LOMETRIC = 2;
        private static int MM_HIMETRIC = 3;
        private static int MM_LOENGLISH = 4;
        private static int MM_HIENGLISH = 5;
        private static int MM_TWIPS = 6;
        private static int MM_ISOTROPIC = 7;
        private static int MM_ANISOTROPIC = 8;

        /// <summary>
        /// Standard Win32 clipboard format identifiers. CF_ENHMETAFILE is the format
        /// PutEnhMetafileOnClipboard uses.
        /// </summary>
        private static uint CF_TEXT = 0x0001;
        private static uint CF_BITMAP = 0x0002;
        private static uint CF_METAFILEPICT = 0x0003;
        private static uint CF_SYLK = 0x0004;
        private static uint CF_DIF = 0x0005;
        private static uint CF_TIFF = 0x0006;
        private static uint CF_OEMTEXT = 0x0007;
        private static uint CF_DIB = 0x0008;
        private static uint CF_PALETTE = 0x0009;
        private static uint CF_PENDATA = 0x000A;
        private static uint CF_RIFF = 0x000B;
        private static uint CF_WAVE = 0x000C;
        private static uint CF_UNICODETEXT = 0x000D;
        private static uint CF_ENHMETAFILE = 0x000E;
        #endregion
    }
}

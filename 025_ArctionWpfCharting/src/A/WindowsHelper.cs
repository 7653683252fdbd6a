// Written from its caller (TC, the metafile export): turns the EMF recorded to a temporary file into a Windows metafile
// (placeable WMF) through GDI+. Where GDI+ has no such conversion (libgdiplus), the EMF is written as it is.
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace A
{
    internal static class WindowsHelper
    {
        private const int MM_ANISOTROPIC = 8;
        private const int EmfToWmfBitsFlagsIncludePlaceable = 2;

        [DllImport("gdiplus.dll")]
        private static extern uint GdipEmfToWmfBits(IntPtr hEmf, uint bufferSize, byte[] buffer, int mappingMode, int flags);

        /// <summary>Writes the metafile of tempFile to fileName as a placeable WMF.</summary>
        internal static void CopyTempToWBFEMF(IntPtr windowHandle, string tempFile, string fileName)
        {
            byte[] bits = null;
            try
            {
                using (Metafile metafile = new Metafile(tempFile))
                {
                    IntPtr hEmf = metafile.GetHenhmetafile();
                    uint size = GdipEmfToWmfBits(hEmf, 0, null, MM_ANISOTROPIC, EmfToWmfBitsFlagsIncludePlaceable);
                    if (size > 0)
                    {
                        bits = new byte[size];
                        if (GdipEmfToWmfBits(hEmf, size, bits, MM_ANISOTROPIC, EmfToWmfBitsFlagsIncludePlaceable) == 0)
                            bits = null;
                    }
                }
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException || e is NotImplementedException)
            {
                bits = null;
            }
            if (bits != null)
                File.WriteAllBytes(fileName, bits);
            else
                File.Copy(tempFile, fileName, true);
        }
    }
}

// Written from its caller (fxpqq, the metafile export): 011's name for the metafile conversion (025's WindowsHelper).
using System;

namespace Arction.Wpf.Charting
{
    internal static class fxpql
    {
        internal static void jcnyn(IntPtr windowHandle, string tempFile, string fileName)
        {
            A.WindowsHelper.CopyTempToWBFEMF(windowHandle, tempFile, fileName);
        }
    }
}

// Written from its callers (025's rendering loop, GDI rendering of the XY view): the GDI painter's target for the XY
// view, kept while the destination and the file stay the same.
using System.IO;

namespace Arction.Wpf.Charting
{
    internal class _ViewXY_GDIRenderer : global::A.OC
    {
        internal _ViewXY_GDIRenderer(LightningChart chart, RenderingSource mode, string fileName)
            : base(chart, TargetOf(fileName), fileName)
        {
            Mode = mode;
            FileName = fileName;
        }

        internal RenderingSource Mode;
        internal string FileName;

        /// <summary>Without a file the view's own bitmap is drawn; a file gets an SVG, a metafile or a bitmap by its extension.</summary>
        internal static global::A.NC TargetOf(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return global::A.NC.View2D;
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            if (extension == ".svg")
                return global::A.NC.SVG;
            if (extension == ".emf")
                return global::A.NC.EnhancedMetaFile;
            if (extension == ".wmf")
                return global::A.NC.WindowsMetaFile;
            return global::A.NC.Bitmap;
        }
    }
}

// Written from its callers (011's rendering loop, vector export): the GDI renderer's settings for writing the XY view to
// a file, kept while the engine type and the path stay the same.
using System.IO;

namespace Arction.Wpf.Charting
{
    internal class GDIFileCache : fxpqm
    {
        internal GDIFileCache(LightningChart chart, RenderEngineType engineType, string filePath)
            : base(chart, ModeOf(engineType, filePath), filePath)
        {
            m_engineType = engineType;
            m_strFilePath = filePath;
        }

        internal RenderEngineType m_engineType;
        internal string m_strFilePath;

        /// <summary>Vector output is recorded as SVG; raster output goes to a metafile or a bitmap by the file's extension.</summary>
        internal static fxpkg ModeOf(RenderEngineType engineType, string filePath)
        {
            string extension = filePath == null ? "" : Path.GetExtension(filePath).ToLowerInvariant();
            if (engineType == RenderEngineType.Vector || extension == ".svg")
                return fxpkg.wayrw;
            if (extension == ".emf")
                return fxpkg.wayrv;
            if (extension == ".wmf")
                return fxpkg.wayrx;
            return filePath == null ? fxpkg.wayrr : fxpkg.wayru;
        }
    }
}

// Written from its callers (fxpqq and the chart's GDI paint path): what the GDI renderer draws to.
namespace Arction.Wpf.Charting
{
    internal partial class fxpqm
    {
        internal fxpqm(LightningChart chart, fxpkg mode, string fileName)
        {
            yphql = chart;
            yphqk = mode;
            yphqm = fileName;
        }

        /// <summary>The target kind.</summary>
        internal fxpkg yphqk;

        /// <summary>The chart drawn.</summary>
        internal LightningChart yphql;

        /// <summary>The file a bitmap, metafile or SVG target is written to.</summary>
        internal string yphqm;
    }
}

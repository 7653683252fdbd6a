// Written from its callers (TC and the chart's GDI paint path): what the GDI painter draws to.
using Arction.Wpf.Charting;

namespace A
{
    internal class OC
    {
        internal OC(LightningChart chart, NC cacheMode, string exportPath)
        {
            LightningChart = chart;
            A = cacheMode;
            ExportPath = exportPath;
        }

        internal LightningChart LightningChart;

        /// <summary>The target kind (the chart code reads it as A, the painter as CacheMode).</summary>
        internal NC A;

        internal NC CacheMode
        {
            get { return A; }
            set { A = value; }
        }

        /// <summary>The file a bitmap, metafile or SVG target is written to.</summary>
        internal string ExportPath;
    }
}

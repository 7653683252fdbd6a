// Written from its callers (fxpqq.qpnji/qpnjg): the GDI renderer's multi-series item: one line item per series, kept
// as draw data between frames.
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    internal class fxpqo : DrawData
    {
        internal fxpqo(double[][,] points, float[][][] samples, double[][][,] pointBlocks, MultiSeriesCommonProperties properties)
        {
            lloxx(points, samples, pointBlocks, properties);
        }

        /// <summary>The line item of each series.</summary>
        internal fxpqn[] tjpih = new fxpqn[0];

        /// <summary>Sizes the items to the series count; the lines of series that stay keep their items until rebuilt.</summary>
        internal void lloxx(double[][,] points, float[][][] samples, double[][][,] pointBlocks, MultiSeriesCommonProperties properties)
        {
            int count = properties.Color.Length;
            if (tjpih.Length == count)
                return;
            for (int i = count; i < tjpih.Length; i++)
                if (tjpih[i] != null)
                    tjpih[i].Dispose();
            System.Array.Resize(ref tjpih, count);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (fxpqn item in tjpih)
                    if (item != null)
                        item.Dispose();
            base.Dispose(disposing);
        }
    }
}

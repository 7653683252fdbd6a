// Written from its callers (025's GDI export step reads the export renderer's Graphics).
using System.Drawing;

namespace Arction.Wpf.Charting
{
    partial class fxpqq
    {
        /// <summary>The Graphics this renderer draws to (brtwa).</summary>
        internal Graphics GdiGraphics
        {
            get { return brtwa; }
        }
    }
}

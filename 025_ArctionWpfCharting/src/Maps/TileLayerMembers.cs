// Written from its callers: the names the chart's map drawing (011's and 025's LightningChart parts) and the FenteTo
// options give 012's TileLayer calls.
namespace Arction.Wpf.Charting.Maps
{
    public partial class TileLayer
    {
        /// <summary>The node the layer was made for (kept by a clone).</summary>
        internal IChartNode A;

        /// <summary>Alpha level 0..255 (011's name).</summary>
        internal int m_iAlphaLevel
        {
            get { return m_byAlphaLevel; }
        }

        /// <summary>Takes the visible area (top latitude, left longitude, spans) and the view size, and makes the tiles for it.</summary>
        internal void XPD(double latitude, double longitude, double latitudeSpan, double longitudeSpan, double viewWidth, double viewHeight)
        {
            XJD(latitude, longitude, latitudeSpan, longitudeSpan, viewWidth, viewHeight);
        }

        /// <summary>True when the layer holds tiles to draw.</summary>
        internal bool PQD()
        {
            return XLB != null && 0 < XLB.Count;
        }

        internal bool ghymb()
        {
            return PQD();
        }

        /// <summary>Draws the tiles.</summary>
        internal void FFC(bool bDirect3D)
        {
            SBD(bDirect3D);
        }

        internal void ghylt(bool bDirect3D)
        {
            SBD(bDirect3D);
        }

        /// <summary>Marks the tiles to be made again (their images changed) and lets the tasks reload them.</summary>
        internal void InvalidateTiles(bool bNotify)
        {
            MKD(bNotify);
        }
    }
}

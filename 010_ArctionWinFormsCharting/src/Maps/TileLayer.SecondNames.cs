using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Net;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// The tile layer's members under the names its tiles, tile loaders, node-centre cache and the map call them by
    /// (written for this build from those callers): forwarders to the members of TileLayer, and the number of the
    /// tile server that the next download goes to (1 to 4, in turn).
    /// </summary>
    public partial class TileLayer
    {
        /// <summary>The tile server the next download goes to: 1 to 4, in turn.</summary>
        internal int QRB = 1;

        internal Map ISB
        {
            get { return m_map; }
        }

        /// <summary>The layer's tiles by their hash value (see Tile.HashValue).</summary>
        internal Hashtable KSB
        {
            get { return m_tiles; }
        }

        /// <summary>The image a tile shows while it has none of its own.</summary>
        internal Image GSB
        {
            get { return m_imgLoading; }
        }

        internal int SQB
        {
            get { return m_iZoomLevel; }
        }

        internal double VSB
        {
            get { return m_lastDrawMinLon; }
        }

        internal double USB
        {
            get { return m_lastDrawTopLat; }
        }

        internal double XSB
        {
            get { return m_lastDrawLonSpan; }
        }

        internal double WSB
        {
            get { return m_lastDrawLatSpan; }
        }

        /// <summary>The count of downloads from the tile server.</summary>
        internal int FSB
        {
            get { return ServerCallCountPrivate; }
            set { ServerCallCountPrivate = value; }
        }

        internal bool ZGE()
        {
            return HasHereCredentials();
        }

        internal void VGE(HttpStatusCode status)
        {
            HandleTileFetchError(status);
        }

        internal List<global::A.NJ> EGE()
        {
            return GetVisibleNodeCenters();
        }

        /// <summary>Releases a tile's texture in the chart's rendering engine.</summary>
        internal void YGE(int textureId)
        {
            LightningChartUltimate chart = m_map != null && m_map.IT != null ? m_map.IT.O : null;
            ExtensionsClass.DisposeTexture(chart, ref textureId);
        }
    }
}

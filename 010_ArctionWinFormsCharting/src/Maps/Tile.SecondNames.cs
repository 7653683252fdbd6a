using System;
using System.Drawing;
using System.Net;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// The tile's members under the names the tile layer, its loaders and the tile cache call them by (written for
    /// this build from those callers): forwarders to the members above, and the state enum under its other name.
    /// </summary>
    internal partial class Tile
    {
        /// <summary>TileState under the name the callers use, member for member in the same order.</summary>
        internal enum IK
        {
            A = TileState.Created,
            C = TileState.Downloading,
            F = TileState.Requested,
            H = TileState.ReadyForDrawing,
            I = TileState.Discarded,
            J = TileState.ReDownload,
            K = TileState.StartFailed,
            L = TileState.RequestFailed,
            M = TileState.NoImageAvailable,
        }

        /// <summary>TileDataReadyEventHandler under the name the callers use.</summary>
        internal delegate void KK(object sender, global::A.KJ e);

        /// <summary>
        /// TileDataReady for handlers of type KK: each is added as a handler on the same target and method, so that
        /// removing it again finds it.
        /// </summary>
        internal event KK DRB
        {
            add
            {
                if (value == null)
                    return;
                foreach (Delegate handler in value.GetInvocationList())
                    TileDataReady += (TileDataReadyEventHandler)Delegate.CreateDelegate(typeof(TileDataReadyEventHandler), handler.Target, handler.Method);
            }
            remove
            {
                if (value == null)
                    return;
                foreach (Delegate handler in value.GetInvocationList())
                    TileDataReady -= (TileDataReadyEventHandler)Delegate.CreateDelegate(typeof(TileDataReadyEventHandler), handler.Target, handler.Method);
            }
        }

        internal IK YQB
        {
            get { return (IK)m_state; }
            set { m_state = (TileState)value; }
        }

        internal Image TY
        {
            get { return m_image; }
            set { m_image = value; }
        }

        internal TileLayer.LayerType WPB
        {
            get { return m_layerType; }
        }

        internal int SQB
        {
            get { return m_zoom; }
        }

        internal int RQB
        {
            get { return m_x; }
        }

        internal int QQB
        {
            get { return m_y; }
        }

        internal double NQB
        {
            get { return m_lonSpan; }
        }

        internal double OQB
        {
            get { return m_latSpan; }
        }

        /// <summary>The texture the tile is drawn with (-1 when none).</summary>
        internal int J
        {
            get { return m_streamIndex; }
            set { m_streamIndex = value; }
        }

        /// <summary>True when the image changed after its texture was made.</summary>
        internal bool TQB
        {
            get { return m_bImageChanged; }
            set { m_bImageChanged = value; }
        }

        /// <summary>The index of the loader that fetches the tile.</summary>
        internal int XQB
        {
            get { return m_max; }
            set { m_max = value; }
        }

        internal DateTime WQB
        {
            get { return m_cacheExpiryDate; }
            set { m_cacheExpiryDate = value; }
        }

        internal object UQB
        {
            get { return m_imageLock; }
        }

        internal object VQB
        {
            get { return m_streamLock; }
        }

        internal static double PQB
        {
            get { return DefaultSizePixels; }
        }

        internal static Point JFE(double lon, double lat, int zoom)
        {
            return GetTileIndex(lon, lat, zoom);
        }

        internal static PointDouble2D KFE(int tileX, int tileY, int zoom)
        {
            return GetLonLat(tileX, tileY, zoom);
        }

        internal static int LFE(int zoom)
        {
            return GetTileCount(zoom);
        }

        internal static long WEE(int x, int y, int zoom)
        {
            return ComputeHashValue(x, y, zoom);
        }

        internal static double HFE(int zoom)
        {
            return GetTileHeightDegrees(zoom);
        }

        internal long XEE()
        {
            return HashValue();
        }

        internal void BFE(WebProxy proxy, int timeout)
        {
            StartDownload(proxy, timeout);
        }

        internal void DFE(TileCacheWriter tileCacheWriter, WebProxy proxy, int timeout, TileLayer.LayerType layerType)
        {
            StartCacheDownload(tileCacheWriter, proxy, timeout, layerType);
        }

        internal void YEE(bool forceDisposal)
        {
            StopRequest(forceDisposal);
        }

        internal void AFE(bool forceDisposal)
        {
            DisposeImage(forceDisposal);
        }

        internal void AJC(bool forceDisposal)
        {
            ReleaseStream(forceDisposal);
        }

        internal bool MFE()
        {
            return CancelRequest();
        }

        internal void QEC()
        {
            ((global::A.YB)this).QEC();
        }
    }
}

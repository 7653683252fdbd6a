/*
 * Represents one map tile at a zoom, x and y index, and downloads its image over HTTP. InitFields
 * turns the tile index into its north-west longitude and latitude and its spans, using Web
 * Mercator tile math. StartDownload or StartCacheDownload builds a URI, cycles a server number
 * from 1 to 4, and starts an asynchronous request. OnResponse either decodes the image into
 * m_image or falls back to ShowMissingImage, and both paths raise TileDataReady. m_state records
 * the lifecycle. Three locks guard the request, the image and the stream index. OnResponse takes
 * the request lock before the image and stream locks. The owning TileLayer calls StopRequest,
 * CancelRequest or ReleaseResources to stop work.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;


namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Map tile.
    /// </summary>
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Map tile.")]
    internal partial class Tile : IChartNode, IDisposable, A.JE, A.YB
    {
        [NonSerialized]
        private A.JE m_owner;
        [NonSerialized]
        private TileLayer m_tileLayer;

        /// <summary>
        /// Default tile pixel width and height.
        /// </summary>
        public static int DefaultSizePixels = 512;

        internal double m_lon;       // Longitude coordinate, relative to the top-left corner of the image
        internal double m_lat;       // Latitude coordinate, relative to the top-left corner of the image
        internal SizeInt m_sizePixels;   // width,height in pixels

        /// <summary>
        /// Degrees east from m_lon to the tile's east edge. For zoom 1, tile (0,0), it is 180.
        /// </summary>
        [NonSerialized]
        internal double m_lonSpan;
        /// <summary>
        /// Degrees south from m_lat to the tile's south edge. For zoom 1, tile (0,0), it is about
        /// 85.05.
        /// </summary>
        [NonSerialized]
        internal double m_latSpan;

        [NonSerialized]
        internal int m_x;
        [NonSerialized]
        internal int m_y;
        [NonSerialized]
        internal int m_zoom;

        [NonSerialized]
        internal Image m_image;

        [NonSerialized]
        internal DateTime m_cacheExpiryDate;
        [NonSerialized]
        internal int m_max;

        [NonSerialized]
        internal TileState m_state;

        [NonSerialized]
        internal TileLayer.LayerType m_layerType;

        /// <summary>
        /// The request in flight. OnResponse compares it against the response's RequestState to
        /// recognise stale answers. It is read and replaced under m_requestLock.
        /// </summary>
        [NonSerialized]
        private HttpWebRequest m_request;
        [NonSerialized]
        private bool m_bRequestAborted;
        [NonSerialized]
        private int m_requestCount;

        /// <summary>
        /// Set to true whenever m_image is replaced or removed.
        /// </summary>
        [NonSerialized]
        internal bool m_bImageChanged = true;

        [NonSerialized]
        internal object m_imageLock = new object();

        /// <summary>
        /// -1 means no stream index is held. ReleaseStream hands a held index back to the tile
        /// layer and restores -1.
        /// </summary>
        [NonSerialized]
        internal int m_streamIndex = -1;             //memory stream index

        [NonSerialized]
        internal object m_streamLock = new object();
        [NonSerialized]
        private object m_requestLock = new object();

        /// <summary>
        /// Longitude.
        /// </summary>
        public double Longitude
        {
            get
            {
                return m_lon;
            }
        }
        /// <summary>
        /// Latitude.
        /// </summary>
        public double Latitude
        {
            get
            {
                return m_lat;
            }
        }
        /// <summary>
        /// Size in pixels.
        /// </summary>
        public SizeInt SizePixels
        {
            get
            {
                return m_sizePixels;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Tile()
        {
            InitFields();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Tile(IChartNode owner, int max, DateTime cacheExpiryDate, int x, int y, int zoom, TileLayer.LayerType layerType)
        {
            m_owner = owner as A.JE;
            m_max = max;
            m_cacheExpiryDate = cacheExpiryDate;
            m_tileLayer = m_owner as TileLayer;
            m_x = x;
            m_y = y;
            m_zoom = zoom;
            m_layerType = layerType;
            InitFields();
        }

        /// <summary>
        /// Disposes all internally used GDI+ objects. Normally you don't have to call this method unless you really need to save memory.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        /// <summary>
        /// Releases used memory.
        /// </summary>
        /// <param name="disposing">Whether managed resources are released too.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the stream index and image only on an explicit dispose. The references
                // are cleared in both cases.
                DisposeStreamIndex();

                if (m_image != null)
                    m_image.Dispose();
            }

            m_image = null;
            m_owner = null;
            m_streamIndex = -1;
            m_tileLayer = null;
            m_request = null;
        }

        void A.YB.QEC()
        {
            DisposeStreamIndex();
        }

        internal void DisposeStreamIndex()
        {
            if (m_streamIndex >= 0)
            {
                LightningChartUltimate chart = (this as A.JE).IFC;
                if (chart != null)
                {
                    ExtensionsClass.BC(chart, ref m_streamIndex);
                }
            }
        }

        internal static long ComputeHashValue(int x, int y, int zoom)
        {
            // Packs the index into one key. For x=3, y=5, zoom=4 the key is 30000000000 + 504 =
            // 30000000504. Keys stay distinct only while zoom is below 100.
            return x * 10000000000L + (y * 100 + zoom);
        }

        internal long HashValue()
        {
            return ComputeHashValue(m_x, m_y, m_zoom);
        }

        public override int GetHashCode()
        {
            // For the key above, the hash is 30000000504 % 12345 = 8619. Equal tiles always hash
            // alike, because the layer type, which Equals also compares, is left out.
            return (int)(ComputeHashValue(m_x, m_y, m_zoom) % 12345);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            Tile tile = obj as Tile;
            // Two tiles match only on the same x, y, zoom and layer type.
            return (tile.m_x == m_x && tile.m_y == m_y && tile.m_zoom == m_zoom && tile.m_layerType == m_layerType);
        }

        private void InitFields()
        {
            // The default constructor leaves x, y and zoom at 0, so it describes the whole world
            // tile: longitude -180 to 180, with a span of 360.
            m_sizePixels = new SizeInt(DefaultSizePixels, DefaultSizePixels);
            // The north-west corner of tile (x, y) and the corner of tile (x+1, y+1) bound this
            // tile, which gives its spans.
            PointDouble2D nwPoint = GetLonLat(m_x, m_y, m_zoom);
            PointDouble2D sePoint = GetLonLat(m_x + 1, m_y + 1, m_zoom);

            m_lon = nwPoint.X;
            m_lat = nwPoint.Y;
            m_lonSpan = sePoint.X - m_lon;
            m_latSpan = m_lat - sePoint.Y;
        }

        LightningChartUltimate A.JE.IFC
        {
            get
            {
                return null;
            }
        }
        A.JE A.JE.HFC
        {
            get
            {
                return m_owner;
            }
        }

        /// <summary>
        /// Releases memory allocated for image.
        /// </summary>
        /// <param name="bForceDisposal">Whether to lock the request while stopping it.</param>
        internal void ReleaseResources(bool bForceDisposal)
        {
            // The request is stopped first. A late OnResponse then finds m_request null or
            // aborted, takes the discard path, and does not store an image after the disposal
            // below.
            StopRequest(bForceDisposal);
            DisposeImage(false);
            ReleaseStream(false);
        }

        /// <summary>
        /// Stops HTTP request.
        /// </summary>
        /// <param name="bForceDisposal">Whether to lock the request while stopping it.</param>
        internal void StopRequest(bool bForceDisposal)
        {
            // bForceDisposal only decides whether m_requestLock is taken. In both cases, only a
            // tile in the Downloading state with a live request is aborted.
            if (bForceDisposal)
            {
                lock (m_requestLock)
                {
                    if (m_request != null && m_state == TileState.Downloading)
                    {
                        AbortRequest();
                    }
                }
            }
            else
            {
                if (m_request != null && m_state == TileState.Downloading)
                {
                    AbortRequest();
                }
            }
        }

        internal void DisposeImage(bool bForceDisposal)
        {
            // With bForceDisposal the work happens under m_imageLock. Otherwise the caller must
            // already hold that lock or know no callback can run.
            if (bForceDisposal)
            {
                lock (m_imageLock)
                {
                    if (m_image != null)
                    {
                        m_image.Dispose();
                        m_image = null;
                        m_bImageChanged = true;
                    }
                }
            }
            else if (m_image != null)
            {
                m_image.Dispose();
                m_image = null;
                m_bImageChanged = true;
            }
        }

        internal void ReleaseStream(bool bForceDisposal)
        {
            if (bForceDisposal)
            {
                lock (m_streamLock)
                {
                    if (0 <= m_streamIndex && m_tileLayer != null)
                    {
                        // YGE receives the index back and the tile stops referring to it.
                        m_tileLayer.YGE(m_streamIndex);
                        m_streamIndex = -1;
                    }
                }
            }
            else if (0 <= m_streamIndex && m_tileLayer != null)
            {
                m_tileLayer.YGE(m_streamIndex);
                m_streamIndex = -1;
            }
        }

        /// <summary>
        /// Start downloading tile
        /// </summary>
        /// <param name="proxy">Proxy server to be used.</param>
        /// <param name="WebRequestTimeOut">Tile download timeout.</param>
        internal void StartDownload(WebProxy proxy, int WebRequestTimeOut)
        {
            // A tile without a tile layer, or whose layer has no map, never starts a download.
            if (m_tileLayer == null || m_tileLayer.ISB == null)
            {
                return;
            }
            try
            {
                string downloadURI = "";
                TileLayer.LayerType layerType = m_tileLayer.m_layerType;
                string id = string.Empty;
                string code = string.Empty;
                string stylePath = string.Empty;

                Map map = m_tileLayer.ISB;
                // The map is the shared lock for ZGE and the round-robin counter, so concurrent
                // tiles do not take the same server number.
                lock (map)
                {
                    if (!m_tileLayer.ZGE())
                    {
                        return;
                    }

                    if (m_tileLayer.m_mapProvider == 0)
                    {
                        // Only provider 0 produces a URI here, using the counter value from before
                        // the increment.
                        downloadURI = CreateHereMapsURI(layerType, id, code, stylePath);
                    }

                    // The counter cycles from 1 to 4. For example, 4 becomes 5 and is reset to 1.
                    m_tileLayer.QRB++;
                    if (m_tileLayer.QRB > 4)
                    {
                        m_tileLayer.QRB = 1;
                    }
                }

                RequestState rstate = new RequestState();
                rstate.Zoom = m_zoom;

                m_requestCount++;
                lock (m_requestLock)
                {
                    // Any earlier request is aborted before being replaced, so OnResponse can tell
                    // the old answer apart by reference.
                    if (m_request != null)
                    {
                        AbortRequest();
                    }
                    m_request = WebRequest.Create(new Uri(downloadURI)) as HttpWebRequest;
                    m_request.KeepAlive = false;
                    m_request.UserAgent = global::A.HM.C(67671);
                    m_request.Timeout = WebRequestTimeOut;
                    m_request.Proxy = proxy; //User default proxy
                    m_bRequestAborted = false;

                    rstate.Request = m_request;

                    // Downloading is set before BeginGetResponse, so a callback that completes at
                    // once sees the right state.
                    m_state = TileState.Downloading;
                    m_request.BeginGetResponse(new AsyncCallback(OnResponse), rstate);
                }
            }
            catch (Exception)
            {
                // Any failure while building or starting the request zeroes the size, sets the
                // position to Double.MaxValue, and marks StartFailed.
                m_sizePixels.Width = 0;
                m_sizePixels.Height = 0;
                m_lon = Double.MaxValue;
                m_lat = Double.MaxValue;
                m_state = TileState.StartFailed;
            }
        }

        private string CreateHereMapsURI(TileLayer.LayerType layerType, string id, string code, string stylePath)
        {
            int serverNumber = m_tileLayer.QRB;
            // uriMiddle is inserted only when m_bHEREUseProduction is false.
            string uriMiddle = m_tileLayer.m_bHEREUseProduction ? "" : global::A.HM.C(63854);
            // Layer type 0 and Satellite use formats with uriMiddle. Every other type uses a third
            // format without it.
            if (layerType == 0)
            {
                return string.Format(global::A.HM.C(67813),
                                serverNumber, uriMiddle, m_zoom, m_x, m_y, m_tileLayer.m_strHEREAppID, m_tileLayer.m_strHEREAppCode);
            }
            if (layerType == TileLayer.LayerType.Satellite)
            {
                return string.Format(global::A.HM.C(68055),
                                serverNumber, uriMiddle, m_zoom, m_x, m_y, m_tileLayer.m_strHEREAppID, m_tileLayer.m_strHEREAppCode);
            }
            return string.Format(global::A.HM.C(68307),
                            serverNumber, m_zoom, m_x, m_y, m_tileLayer.m_strHEREAppID, m_tileLayer.m_strHEREAppCode);
        }

        private string CreateHereMapsURI(TileCacheWriter tileCacheWriter, TileLayer.LayerType layerType, string downloadURI)
        {
            // The modulo keeps the number in 1 to 4 whatever the counter holds. For example, QRB 4
            // gives 1 and QRB 6 gives 3.
            int serverNumber = tileCacheWriter.QRB % 4 + 1;
            string uriMiddle = m_tileLayer.m_bHEREUseProduction ? "" : global::A.HM.C(63854);
            if (layerType == 0)
            {
                downloadURI = string.Format(global::A.HM.C(67813),
                                serverNumber, uriMiddle, m_zoom, m_x, m_y, m_tileLayer.m_strHEREAppID, m_tileLayer.m_strHEREAppCode);
            }
            else if (layerType == TileLayer.LayerType.Satellite)
            {
                downloadURI = string.Format(global::A.HM.C(68055),
                                serverNumber, uriMiddle, m_zoom, m_x, m_y, m_tileLayer.m_strHEREAppID, m_tileLayer.m_strHEREAppCode);
            }
            // For layer types other than 0 and Satellite, the passed downloadURI is returned
            // unchanged.
            return downloadURI;
        }

        /// <summary>
        /// Start downloading tile for the tile cache.
        /// </summary>
        /// <param name="tileCacheWriter">Tile cache writer.</param>
        /// <param name="proxy">Proxy server to be used.</param>
        /// <param name="WebRequestTimeOut">Tile download timeout.</param>
        /// <param name="layerType">Layer type.</param>
        internal void StartCacheDownload(TileCacheWriter tileCacheWriter, WebProxy proxy, int WebRequestTimeOut, TileLayer.LayerType layerType)
        {
            try
            {
                string downloadURI = "";

                WebProxy tileCache = tileCacheWriter.IRB;
                // The writer's IRB object serves as the lock, so that every download through that
                // writer shares its counter safely.
                lock (tileCache)
                {
                    downloadURI = CreateHereMapsURI(tileCacheWriter, layerType, downloadURI);

                    tileCacheWriter.QRB++;
                    if (tileCacheWriter.QRB > 4)
                    {
                        tileCacheWriter.QRB = 1;
                    }
                }

                RequestState rstate = new RequestState();
                rstate.Zoom = m_zoom;

                lock (m_requestLock)
                {
                    if (m_request != null)
                    {
                        AbortRequest();
                    }
                    m_request = WebRequest.Create(new Uri(downloadURI)) as HttpWebRequest;
                    m_request.KeepAlive = false;
                    m_request.UserAgent = global::A.HM.C(67671);
                    m_request.Timeout = WebRequestTimeOut;
                    m_request.Proxy = proxy; //User default proxy
                    m_bRequestAborted = false;

                    rstate.Request = m_request;

                    m_state = TileState.Downloading;
                    m_request.BeginGetResponse(new AsyncCallback(OnResponse), rstate);
                }
            }
            catch (Exception)
            {
                m_sizePixels.Width = 0;
                m_sizePixels.Height = 0;
                m_lon = Double.MaxValue;
                m_lat = Double.MaxValue;
                m_state = TileState.StartFailed;
            }
        }

        /// <summary>
        /// Builds a quadkey with one digit per zoom level, most significant bit first: 0 plus 1 for
        /// an x bit plus 2 for a y bit. For x=3, y=5, zoom=3, the digits are 2, 1 and 3, giving
        /// "213". Zoom 0 gives an empty key.
        /// </summary>
        internal static string GetQuadKey(int x, int y, int zoom)
        {
            System.Text.StringBuilder tileKey = new System.Text.StringBuilder();

            for (int i = zoom; i > 0; i--)
            {
                char digit = '0';
                int mask = 1 << (i - 1);
                if ((x & mask) != 0)
                {
                    digit++;
                }
                if ((y & mask) != 0)
                {
                    digit++;
                    digit++;
                }
                tileKey.Append(digit);
            }
            return tileKey.ToString();
        }

        private void OnResponse(IAsyncResult result)
        {
            HttpWebResponse response = null;
            try
            {
                WebResponse webResponse = null;
                lock (m_requestLock)
                {
                    RequestState state = (RequestState)result.AsyncState;
                    // A response to an older request leaves the current request and its state untouched.
                    if (m_request != null && state.Request != m_request)
                        return;
                    // A cleared, aborted or discarded request leaves the tile in ReDownload with
                    // no image or stream. The image and stream locks are taken inside
                    // m_requestLock here.
                    if (m_request == null || m_bRequestAborted || m_state == TileState.ReDownload || m_state == TileState.Discarded)
                    {
                        m_state = TileState.ReDownload;
                        DisposeImage(true);
                        ReleaseStream(true);
                        return;
                    }

                    webResponse = m_request.EndGetResponse(result);
                    // Clearing the request stops later Stop or Cancel calls from aborting a
                    // request that has already completed.
                    m_request = null;
                }

                response = webResponse as HttpWebResponse;
                Stream streamResponse = null;

                if (response != null)
                {
                    // parse the response status
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            {
                                streamResponse = response.GetResponseStream();
                                break;
                            }
                        case HttpStatusCode.NotFound:
                            {
                                m_state = TileState.NoImageAvailable;

                                response.Close();
                                //showing missing image if defined
                                ShowMissingImage();
                                return;
                            }
                        case HttpStatusCode.RequestTimeout:
                            {
                                m_state = TileState.RequestFailed;

                                response.Close();
                                //showing missing image if defined
                                ShowMissingImage();
                                return;
                            }
                        case HttpStatusCode.Accepted:
                            {
                                // CancelRequest runs after m_request was cleared, so it only marks
                                // the tile. RequestFailed then overrides its ReDownload.
                                CancelRequest();
                                m_state = TileState.RequestFailed;

                                response.Close();
                                //showing missing image if defined
                                ShowMissingImage();
                                return;
                            }
                        default:
                            {
                                m_state = TileState.RequestFailed;

                                response.Close();
                                //showing missing image if defined
                                ShowMissingImage();
                                return;
                            }
                    }
                }
                else
                {
                    webResponse.Close();
                    //showing missing image if defined
                    ShowMissingImage();
                    return;
                }

                if (streamResponse != null)
                {
                    lock (m_imageLock)
                    {
                        DisposeImage(false);
                        // GDI+ needs the source stream for as long as an image from
                        // Image.FromStream lives. Copying into a new Bitmap lets both the decoded
                        // image and the response stream be closed right away.
                        using (Image decodedImage = Image.FromStream(streamResponse))
                            m_image = new Bitmap(decodedImage);
                        m_bImageChanged = true;

                        response.Close();
                        response = null;

                        streamResponse.Close();
                        streamResponse = null;

                        // The tile's size follows the image actually received, not
                        // DefaultSizePixels.
                        m_sizePixels = new SizeInt(m_image.Width, m_image.Height);
                    }

                    m_state = TileState.ReadyForDrawing;
                }
                else
                {
                    m_state = TileState.RequestFailed;
                    DisposeImage(true);
                }

                if (m_image == null)
                {
                    m_state = TileState.RequestFailed;
                    //showing missing image if defined
                    ShowMissingImage();
                }
                else
                {
                    // The success path raises TileDataReady with C set to true. ShowMissingImage
                    // raises it with C false.
                    if (TileDataReady != null)
                    {
                        A.KJ eventArgs = new A.KJ();
                        eventArgs.C = true;
                        eventArgs.F = this;
                        TileDataReady(this, eventArgs);
                    }
                }
            }
            catch (WebException ex)
            {
                m_state = TileState.RequestFailed;
                if (ex.Response is HttpWebResponse)
                {
                    response = ex.Response as HttpWebResponse;
                    bool bPendingRequest = false;
                    if (m_tileLayer != null)
                    {
                        // The status code is passed to VGE only if the tile is still in the
                        // layer's KSB set and the tile layer still has this tile's layer type.
                        lock (m_tileLayer.KSB)
                        {
                            bPendingRequest = m_tileLayer.KSB.Contains(HashValue());
                        }
                        if (bPendingRequest && m_layerType == m_tileLayer.m_layerType)
                        {
                            HttpStatusCode statusCode = response.StatusCode;
                            m_tileLayer.VGE(statusCode);
                        }
                    }
                }
                if (response != null)
                {
                    response.Close();
                    response = null;
                }
                //showing missing image if defined
                m_request = null;
                ShowMissingImage();
            }
            catch (Exception)
            {
                if (response != null)
                {
                    response.Close();
                    response = null;
                }
                m_state = TileState.RequestFailed;
                //showing missing image if defined
                m_request = null;
                ShowMissingImage();
            }
        }

        /// <summary>
        /// Shows missing image if is defined.
        /// </summary>
        private void ShowMissingImage()
        {
            try
            {
                // The old image is dropped first, so a tile without a fallback image ends with no
                // image at all.
                DisposeImage(true);
                if (m_tileLayer != null)
                {
                    lock (m_imageLock)
                    {
                        if (m_tileLayer.GSB != null)
                        {
                            DisposeImage(false);
                            // The fallback image is cloned, so disposing this tile's image never
                            // disposes the layer's shared GSB.
                            m_image = (System.Drawing.Image)m_tileLayer.GSB.Clone();
                            m_sizePixels.Width = m_tileLayer.GSB.Width;
                            m_sizePixels.Height = m_tileLayer.GSB.Height;
                            ReleaseStream(true);
                        }
                    }
                }
                // TileDataReady is raised even when no fallback image exists, so listeners learn
                // of every finished attempt. Any exception here is swallowed.
                if (TileDataReady != null)
                {
                    A.KJ evnt = new A.KJ();
                    evnt.C = false;
                    evnt.F = this;
                    TileDataReady(this, evnt);
                }
            }
            catch (WebException)
            {}
            catch (Exception)
            { }
        }

        internal static double GetTileWidthDegrees(int zoom)
        {
            // Tile width in degrees. At zoom 2 there are 4 tiles across, each 90 degrees wide.
            return 360d / (1 << zoom);
        }
        internal static double GetTileHeightDegrees(int zoom)
        {
            // Height as an even split of 180 degrees. At zoom 2 this is 45 degrees per tile.
            return 180d / (1 << zoom);
        }

        internal static System.Drawing.Point GetTileIndex(double lon, double lat, int zoom)
        {
            System.Drawing.Point tileindex;
            tileindex = new System.Drawing.Point();

            // n is the tile count per axis. Longitude maps linearly to X, and latitude goes
            // through the Mercator projection to Y.
            double n = 1 << zoom;
            double theta = (lat * System.Math.PI) / 180.0;

            // For lon 0, lat 0, zoom 1: X = (180/360)·2 = 1, and Y = (1 − ln(tan 0 + 1/cos
            // 0)/π)·2/2 = 1.
            tileindex.X = (int)(((lon + 180.0) / 360.0) * n);
            tileindex.Y = (int)(((1.0 - System.Math.Log(System.Math.Tan(theta) + (1.0 / System.Math.Cos(theta))) / System.Math.PI) * n) / 2);

            // Both indexes are clamped to the range 0 to n. The upper end may reach n itself, one
            // past the last tile.
            if (tileindex.X < 0)
            {
                tileindex.X = 0;
            }
            if (tileindex.Y < 0)
            {
                tileindex.Y = 0;
            }
            if (n < tileindex.X)
            {
                tileindex.X = (int)n;
            }
            if (n < tileindex.Y || Double.IsNaN(tileindex.Y))
            {
                tileindex.Y = (int)n;
            }

            return tileindex;
        }
        internal static PointDouble2D GetLonLat(int tilex, int tiley, int zoom)
        {
            double n = 1 << zoom;
            PointDouble2D p;
            p = new PointDouble2D();

            // This is the inverse Mercator. For zoom 1, tile (1,1) gives latRad 0, so the corner
            // is (0, 0). Tile (0,0) gives longitude -180 and latitude atan(sinh π), about 85.05.
            double latRad = Math.PI - 2 * Math.PI * tiley / n;
            p.X = tilex / n * 360.0 - 180.0;
            p.Y = 180.0 * (Math.Atan(Math.Sinh(latRad))) / Math.PI;

            return p;
        }
        internal static int GetTileCount(int zoom)
        {
            return 1 << zoom;
        }

        internal bool CancelRequest()
        {
            lock (m_requestLock)
            {
                // A live request is aborted only while no finished or discarded result exists.
                // Aborting returns true.
                if (m_request != null && m_state != TileState.ReadyForDrawing && m_state != TileState.ReDownload && m_state != TileState.Discarded)
                {
                    AbortRequest();
                    return true;
                }
            }
            // Without a live request, the result is true unless the tile was ReadyForDrawing or
            // RequestFailed. Every path leaves ReDownload with the abort flag set.
            if (m_state != TileState.ReadyForDrawing && m_state != TileState.RequestFailed)
            {
                m_state = TileState.ReDownload;
                m_bRequestAborted = true;
                return true;
            }
            m_state = TileState.ReDownload;
            m_bRequestAborted = true;

            return false;
        }

        internal void AbortRequest()
        {
            // Discarded is set before Abort, so an OnResponse that the abort triggers takes the
            // discard path. m_request must be non-null, which every caller checks first.
            m_state = TileState.Discarded;
            m_request.Abort();
            m_bRequestAborted = true;
            m_state = TileState.ReDownload;
            m_request = null;
        }

        #region IChartNode implementation
        void A.JE.WEC(object sender, object source, uint code, string info)
        {
            // Notifications go up to the owner. A tile without an owner drops them.
            if (m_owner != null)
            {
                m_owner.WEC(sender, source, code, info);
            }
        }

        bool A.JE.YEC(A.JE owner)
        {
            // Only a TileLayer that differs from the current owner is accepted. Anything else
            // returns false and changes nothing.
            if (owner is TileLayer
                && m_owner != owner)
            {
                ChartNode.IJC(this, owner);
                m_owner = owner;
                m_tileLayer = m_owner as TileLayer;
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Returns string with type info about C# type.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Occurs when the tile image is ready to be shown.
        /// </summary>
        [Description("Occurs when the tile image is ready to be shown.")]
        [field: NonSerialized]
        public virtual event TileDataReadyEventHandler TileDataReady;

        /// <summary>
        /// StartDownload and StartCacheDownload set Downloading, a decoded image gives
        /// ReadyForDrawing, aborts and cancels give ReDownload, start errors give StartFailed,
        /// response errors give RequestFailed, and a 404 gives NoImageAvailable.
        /// </summary>
        internal enum TileState
        {
            Created = 0,
            Downloading = 1,
            Requested = 2,
            ReadyForDrawing = 3,
            Discarded = 4,
            ReDownload = 5,
            StartFailed = 6,
            RequestFailed = 7,
            NoImageAvailable = 8
        }

        /// <summary>
        /// Travels with BeginGetResponse, so OnResponse can match the answer to the request that
        /// produced it.
        /// </summary>
        internal struct RequestState
        {
            internal int Zoom;
            internal HttpWebRequest Request;
        }

        /// <summary>
        /// The delegate to use for handlers that receive the TileDataReady event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the TileDataReady event.")]
        public delegate void TileDataReadyEventHandler(object sender, A.KJ e);
    }
}

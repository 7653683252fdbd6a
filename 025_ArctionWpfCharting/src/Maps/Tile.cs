// Written from its callers: one imagery tile of a tile layer (012's TileLayer and its loading tasks A.JC, 025's
// TileCacheWriter). The tile grid is the usual web map grid: at zoom level z the world is 2^z by 2^z tiles of 256 by
// 256 pixels, columns counted east from longitude -180, rows south from the top latitude of the projection. The
// layer draws the tile between its corner longitudes and latitudes (m_lon, m_lat, UNB, VNB).
using System;
using System.Drawing;
using System.IO;
using System.Net;
using A;

namespace Arction.Wpf.Charting.Maps
{
    internal partial class Tile : ChartNode
    {
        /// <summary>State of a tile in its tile layer (012's names).</summary>
        internal enum TI
        {
            /// <summary>Waiting in a task's list.</summary>
            A,
            /// <summary>To be made (again) by its task.</summary>
            C,
            /// <summary>Image loaded.</summary>
            F,
            /// <summary>Lost: it could not be loaded.</summary>
            J
        }

        /// <summary>Download state (025's names: the tile cache writer and the downloader).</summary>
        internal enum DF
        {
            /// <summary>To be downloaded even when the disk holds it.</summary>
            F,
            /// <summary>Downloaded.</summary>
            H,
            /// <summary>The download failed.</summary>
            L
        }

        /// <summary>Download finished (025's names).</summary>
        internal delegate void FF(object sender, FE args);

        /// <summary>Raised on the downloading thread when a download started by WOD has finished.</summary>
        internal event FF FFB;

        /// <summary>Tile width and height in pixels.</summary>
        internal static double WNB = 256;

        /// <summary>Longitude of the tile's west edge, latitude of its north edge.</summary>
        internal double m_lon, m_lat;

        /// <summary>Tile width in degrees of longitude.</summary>
        internal double UNB;

        /// <summary>Tile height in degrees of latitude (north edge minus south edge).</summary>
        internal double VNB;

        /// <summary>Column, row and zoom level.</summary>
        internal int XNB, YNB, NMB;

        internal TileLayer.LayerType RR;

        /// <summary>Index of the layer's task the tile is given to.</summary>
        internal int FNB;

        /// <summary>When the tile was (last) handed to a task.</summary>
        internal DateTime COB;

        internal TI EOB = TI.A;

        internal DF AFB = DF.F;

        /// <summary>The image.</summary>
        internal Image ZDB;

        /// <summary>The image as a texture of the rendering engine.</summary>
        internal global::A.BB TT;

        /// <summary>The texture is to be made again from the image.</summary>
        internal bool ZNB = true;

        /// <summary>Guards the texture (BOB) and the image (AOB).</summary>
        internal object BOB = new object();
        internal object AOB = new object();

        /// <summary>HTTP status of the last download, when the server answered.</summary>
        internal HttpStatusCode m_statusCode = HttpStatusCode.OK;

        private volatile bool m_bCancelled;

        internal Tile(IChartNode owner, int taskIndex, DateTime createTime, int x, int y, int zoomLevel, TileLayer.LayerType layerType)
            : base(owner)
        {
            FNB = taskIndex;
            COB = createTime;
            XNB = x;
            YNB = y;
            NMB = zoomLevel;
            RR = layerType;
            PointDouble2D northWest = RLD(x, y, zoomLevel);
            PointDouble2D southEast = RLD(x + 1, y + 1, zoomLevel);
            m_lon = northWest.X;
            m_lat = northWest.Y;
            UNB = southEast.X - northWest.X;
            VNB = northWest.Y - southEast.Y;
        }

        #region 025's names

        /// <summary>The image (025's name).</summary>
        internal Image UEB
        {
            get { return ZDB; }
        }

        /// <summary>Guards the image (025's name).</summary>
        internal object WEB
        {
            get { return AOB; }
        }

        /// <summary>Zoom level, column and row (the cache writer's folder and file names).</summary>
        internal int TEB
        {
            get { return NMB; }
        }

        internal int SEB
        {
            get { return XNB; }
        }

        internal int REB
        {
            get { return YNB; }
        }

        internal TileLayer.LayerType SBB
        {
            get { return RR; }
        }

        internal static System.Drawing.Point CPD(double longitude, double latitude, int zoomLevel)
        {
            return QLD(longitude, latitude, zoomLevel);
        }

        internal static int EPD(int zoomLevel)
        {
            return SLD(zoomLevel);
        }

        #endregion

        #region Tile grid

        /// <summary>Column (X) and row (Y) of the tile holding the given longitude and latitude.</summary>
        internal static System.Drawing.Point QLD(double longitude, double latitude, int zoomLevel)
        {
            int count = SLD(zoomLevel);
            double latRad = latitude * Math.PI / 180.0;
            double x = (longitude + 180.0) / 360.0 * count;
            double y = (1.0 - Math.Log(Math.Tan(latRad) + 1.0 / Math.Cos(latRad)) / Math.PI) / 2.0 * count;
            return new System.Drawing.Point((int)Math.Floor(x), (int)Math.Floor(y));
        }

        /// <summary>Longitude (X) and latitude (Y) of the north-west corner of a tile.</summary>
        internal static PointDouble2D RLD(int column, int row, int zoomLevel)
        {
            double count = SLD(zoomLevel);
            double longitude = column / count * 360.0 - 180.0;
            double latitude = Math.Atan(Math.Sinh(Math.PI * (1.0 - 2.0 * row / count))) * 180.0 / Math.PI;
            return new PointDouble2D(longitude, latitude);
        }

        /// <summary>Tiles per row (and per column) at a zoom level.</summary>
        internal static int SLD(int zoomLevel)
        {
            return 1 << zoomLevel;
        }

        /// <summary>Tile width in degrees at a zoom level.</summary>
        internal static double OLD(int zoomLevel)
        {
            return 360.0 / SLD(zoomLevel);
        }

        /// <summary>Key of a tile in the layer's tile table.</summary>
        internal static long GLD(int column, int row, int zoomLevel)
        {
            return ((long)zoomLevel << 56) | ((long)column << 28) | (long)row;
        }

        internal long HLD()
        {
            return GLD(XNB, YNB, NMB);
        }

        #endregion

        #region Loading

        /// <summary>
        /// Address of the tile on its server, or null when no server is named for the layer type and provider (the
        /// street and satellite layers of the MapQuest provider).
        /// </summary>
        internal string GetRequestUri()
        {
            TileLayer layer = owner as TileLayer;
            string licenseKey = "";
            TileLayer.MapProvider provider = TileLayer.MapProvider.MapQuest;
            if (layer != null)
            {
                provider = layer.m_mapProvider;
                if (layer.m_fenteToConfig != null)
                    licenseKey = layer.m_fenteToConfig.m_strLicenseKey ?? "";
            }
            string weatherLayer = null;
            switch (RR)
            {
                case TileLayer.LayerType.Temperature: weatherLayer = "TC"; break;
                case TileLayer.LayerType.TemperatureWithContours: weatherLayer = "WBTA"; break;
                case TileLayer.LayerType.Humidity: weatherLayer = "H"; break;
                case TileLayer.LayerType.Pressure: weatherLayer = "SLP"; break;
                case TileLayer.LayerType.Radar: weatherLayer = "IA"; break;
            }
            if (weatherLayer != null)
            {
                // The server and its query as 004's tile names them; the option parts that follow the region there
                // (water, contours, interpolation) are hidden strings and are left out.
                return string.Format("http://tile.ws.responsewebforums.com/service/wwmap/cgi-bin/imap_tile.exe?X={0}&Y={1}&LEVEL={2}&LAYER={3}|UnitedStates&FORMAT=.png&LICENSEID={4}",
                    XNB, YNB, NMB, weatherLayer, licenseKey);
            }
            if (provider == TileLayer.MapProvider.Bing)
            {
                // The server (as 004's tile names it) is asked for an image centred on the tile.
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
                string bingKey = layer != null && layer.m_bingOptions != null ? layer.m_bingOptions.m_strLicenseKey ?? "" : "";
                return string.Format("http://dev.virtualearth.net/REST/v1/Imagery/Map/{0}/{1},{2}/{3}?mapSize={4},{4}&key={5}",
                    RR == TileLayer.LayerType.Satellite ? "Aerial" : "Road",
                    (m_lat - VNB / 2).ToString("0.######", culture), (m_lon + UNB / 2).ToString("0.######", culture),
                    NMB, (int)WNB, bingKey);
            }
            return null;
        }

        /// <summary>
        /// Downloads the image (blocks until done or failed). True when the image was received; a failed download
        /// leaves the image empty, and m_statusCode holds the server's answer when there was one.
        /// </summary>
        internal bool Download(WebProxy proxy, int timeoutMilliseconds)
        {
            m_bCancelled = false;
            string uri = GetRequestUri();
            if (uri == null)
            {
                m_statusCode = HttpStatusCode.NotFound;
                return false;
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(uri));
                request.KeepAlive = false;
                request.Timeout = timeoutMilliseconds;
                if (proxy != null)
                    request.Proxy = proxy;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    m_statusCode = response.StatusCode;
                    MemoryStream data = new MemoryStream();
                    stream.CopyTo(data);
                    data.Position = 0;
                    if (m_bCancelled)
                        return false;
                    Image image = Image.FromStream(data);
                    lock (AOB)
                    {
                        ZDB = image;
                        ZNB = true;
                    }
                    return true;
                }
            }
            catch (WebException e)
            {
                // No answer (no network, no such host, time-out) leaves the status as it was.
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null)
                    m_statusCode = response.StatusCode;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Downloads the tile for a cache writer on a pool thread and raises FFB when done (025's name). The state is
        /// DF.L when the download failed.
        /// </summary>
        internal void WOD(TileCacheWriter writer, WebProxy proxy, int timeoutMilliseconds, TileLayer.LayerType layerType)
        {
            RR = layerType;
            System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                bool received = Download(proxy, timeoutMilliseconds);
                AFB = received ? DF.H : DF.L;
                FF handler = FFB;
                if (handler != null)
                {
                    FE args = new FE();
                    args.H = this;
                    args.F = received;
                    handler(writer, args);
                }
            });
        }

        /// <summary>Stops using the tile; a download under way drops what it receives.</summary>
        internal void WJD(bool bWait)
        {
            m_bCancelled = true;
            EOB = TI.J;
        }

        /// <summary>Drops the image.</summary>
        internal void TLD()
        {
            lock (AOB)
            {
                if (ZDB != null)
                {
                    ZDB.Dispose();
                    ZDB = null;
                }
            }
        }

        /// <summary>Drops the texture; with bRemoveImage also the image.</summary>
        internal void VBD(bool bRemoveImage)
        {
            lock (BOB)
            {
                if (TT != null)
                {
                    TT.Dispose();
                    TT = null;
                }
                ZNB = true;
            }
            if (bRemoveImage)
                TLD();
        }

        #endregion
    }
}

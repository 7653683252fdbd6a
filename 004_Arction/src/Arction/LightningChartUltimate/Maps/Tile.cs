/*
 * Represents one map tile, addressed by column, row and zoom in the Web Mercator tile grid. It
 * works out the tile's geographic extent and fetches its image asynchronously over HTTP. A request
 * method builds the URL for the layer's provider and layer type and starts BeginGetResponse. The
 * callback then decodes the image, or falls back to the layer's empty tile image, and raises
 * TileDataReady. Three lock objects guard the in-flight request and its status, the decoded image,
 * and the pooled web response context. Cancelling aborts the request and clears it, so a late
 * callback cleans up instead of storing an image.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using Arction.LightningChartUltimate;
using A;
using Arction.LightningChartUltimate.TypeConverters;
using System.Xml.Serialization;
using System.Net;
using Arction.LightningChartUltimate.Maps.Web;
using System.Text;

namespace Arction.LightningChartUltimate.Maps
{
	/// <summary>
	/// Map tile.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description( "Map tile.")]
	internal class Tile: IChartNode
	{
		#region - Datamembers -

		//Owner
		[NonSerialized]
		IChartNode m_owner;

		/// <summary>
		/// Owner cast to TileLayer, or null when the owner is not a TileLayer; methods then skip
		/// all layer work, and RequestFromMapProvider returns without requesting anything.
		/// </summary>
		[NonSerialized]
		TileLayer m_pLayer;

		//Location
		internal double m_lon, m_lat;
		//Size
		internal SizeInt m_sizePixels;
		//Normal size.
		[NonSerialized]
		internal double m_tileWidth, m_tileHeight;
		//Location on the map matrix.
		[NonSerialized]
		internal int m_intColumn, m_intRow, m_intZoom;
		//Image
		[NonSerialized]
		internal System.Drawing.Image m_image= null;
		//Is the tile image valid
		[NonSerialized]
		internal bool m_bImageIsValid= true;

		//This is for the map server request.
		[NonSerialized]
		internal object m_RequestSync= new object();
		//This is for the image.
		[NonSerialized]
		internal object m_ImageSync= new object();
		//This is for the exceptions.
		[NonSerialized]
		internal object m_syncErrorStatus= new object();

		/// <summary>
		/// Context taken from the layer and handed back to it by CleanupMapRequest, which then
		/// clears this field so it is never released twice.
		/// </summary>
		[NonSerialized]
		internal Arction.LightningChartUltimate.Maps.Web.WebResponseContext m_webResponseContext;
		/// <summary>
		/// Stored by the full constructor; only location and pixel size are serialized, as every
		/// other field is NonSerialized.
		/// </summary>
		[NonSerialized]
		internal System.DateTime m_requestTime;
		[NonSerialized]
		internal int m_intMapServer;

		/// <summary>
		/// Backing field for TileDataReady. The response callback invokes it with addToCache true
		/// after a successful decode, and _ApplyEmpty invokes it with false.
		/// </summary>
		[NonSerialized]
		TileDataReadyHandler m_cacheDataReadyEvent;

		/// <summary>
		/// Written both by the requesting thread and by the asynchronous callback; reads of it in
		/// cancel paths are done under m_syncErrorStatus.
		/// </summary>
		[NonSerialized]
		internal RequestStatus m_status;

		//For thread safety
		[NonSerialized]
		HttpWebRequest m_request= null;
		/// <summary>
		/// Set together with m_request changes: cleared when a request starts, set by every cancel,
		/// and checked by the callback so an aborted request never stores an image.
		/// </summary>
		[NonSerialized]
		bool m_bAbort= false;
		/// <summary>
		/// RequestFromMapProvider adds one per call; RequestFromCache does not touch it.
		/// </summary>
		[NonSerialized]
		int m_intRetries= 0;

		/// <summary>
		/// Layer type the tile was created for; Equals compares it, and HTTP errors are reported
		/// only while it still matches the layer's current type.
		/// </summary>
		[NonSerialized]
		internal TileLayer.LayerType m_requestedLayerType;

		#endregion

		#region - Properties -

		/// <summary>
		/// Longitude position in the world coordinate system.
		/// </summary>
		public double Longitude
		{
			get{return m_lon;}
		}

		/// <summary>
		/// Latitude position in the world coordinate system.
		/// </summary>
		public double Latitude
		{
			get{return m_lat;}
		}

		/// <summary>
		/// Size of the tile image in pixels.
		/// </summary>
		public SizeInt SizePixels
		{
			get{return m_sizePixels;}
		}

		#endregion

		#region - Events -

		/// <summary>
		/// Delegate for event Tile data ready.
		/// </summary>
		[Description( "Delegate for event Tile data ready.")]
		public delegate void TileDataReadyHandler(Tile tile, bool addToCache);
		/// <summary>
		/// Tile image is ready to display.
		/// </summary>
		[Description( "Tile image is ready to display.")]
		public virtual event TileDataReadyHandler TileDataReady
		{
			// Lock-free subscribe: the delegate is read, combined and swapped in only if no other
			// thread changed it in between.
			add
			{
				TileDataReadyHandler previousHandler, currentHandler;
				do
				{
					previousHandler = m_cacheDataReadyEvent;
					TileDataReadyHandler combinedHandlers= (TileDataReadyHandler)System.Delegate.Combine(previousHandler, value);
					// CompareExchange returns the value it found; if that differs from
					// previousHandler another thread won the race, and the loop retries with the
					// fresh value.
					currentHandler = System.Threading.Interlocked.CompareExchange(ref m_cacheDataReadyEvent, combinedHandlers, previousHandler);
				}
				while (currentHandler != previousHandler);
			}
			remove
			{
				TileDataReadyHandler previousHandler, currentHandler;
				do
				{
					previousHandler = m_cacheDataReadyEvent;
					// Delegate.Remove yields null once the last handler is gone, so the callbacks'
					// null checks skip raising the event.
					TileDataReadyHandler combinedHandlers= (TileDataReadyHandler)System.Delegate.Remove(previousHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref m_cacheDataReadyEvent, combinedHandlers, previousHandler);
				}
				while (currentHandler != previousHandler);
			}
		}

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public Tile()
		{
			// All matrix fields are zero here, so this is the zoom 0 tile covering the world: lon
			// -180, lat about 85.05, width 360, height about 170.1 degrees.
			_InitializeTile();
		}

		/// <summary>
		/// Shared by all tiles; _InitializeTile and the non-Google URLs read it, so a change
		/// affects only tiles built or requested afterwards.
		/// </summary>
		static public int ms_tileImageSize = 256;

		public Tile(IChartNode owner, int intMapServer, DateTime requestTime, int intColumn, int intRow, int intZoom, TileLayer.LayerType requestedLayerType)
		{
			this.m_owner= owner;
			this.m_intMapServer= intMapServer;
			this.m_requestTime= requestTime;
			this.m_pLayer= m_owner as TileLayer;
			this.m_intColumn= intColumn;
			this.m_intRow= intRow;
			this.m_intZoom= intZoom;
			this.m_requestedLayerType= requestedLayerType;
			// Must run after column, row and zoom are assigned, because it derives the extent from
			// them.
			_InitializeTile();
		}

		~Tile()
		{
			// Passes false, so no lock is taken while the object is being finalized.
			CancelRequest(false);
		}

		internal static long CalculateHashValue(int intColumn, int intRow, int intZoom)
		{
			// Packs the cell into one long; column 3, row 5, zoom 4 gives 30000000000 + 504 =
			// 30000000504.
			return (intColumn * 10000000000L) + ((intRow*100)+intZoom);
		}

		/// <summary>
		/// Returns the hash value of the tile location in the map matrix.
		/// </summary>
		internal long DehashValue()
		{
			return CalculateHashValue(m_intColumn, m_intRow, m_intZoom);
		}

		/// <summary>
		/// Returns the hash code.
		/// </summary>
		public override int GetHashCode()
		{
			// Folds the packed value with a modulus. Layer type is left out, so tiles that Equals
			// treats as equal always share a hash, and tiles differing only by type simply
			// collide.
			return (int)(Tile.CalculateHashValue(m_intColumn, m_intRow, m_intZoom) % 12345L);
		}

		/// <summary>
		/// Makes comparison.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Exact type match, so an instance of a derived type never equals a plain Tile.
			if (obj == null || this.GetType() != obj.GetType())
			{
				return false;
			}
			Tile o= obj as Tile;
			return (o.m_intColumn == this.m_intColumn
				&& o.m_intRow == this.m_intRow
				&& o.m_intZoom == this.m_intZoom
				&& o.m_requestedLayerType == m_requestedLayerType); 
		}

		/// <summary>
		/// Calculates the width and height.
		/// </summary>
		void _InitializeTile()
		{
			// Every tile starts at the nominal square size; a decoded or empty image later
			// overwrites it with its real size.
			m_sizePixels= new SizeInt(ms_tileImageSize, ms_tileImageSize);

			// pt1 is the tile's top-left corner and pt2 the top-left of the diagonal neighbour,
			// which is this tile's bottom-right corner.
			PointDouble2D pt1 = Tile.ConvertTileNumberToCoordinates(m_intColumn, m_intRow, m_intZoom);
			PointDouble2D pt2= Tile.ConvertTileNumberToCoordinates(m_intColumn + 1, m_intRow + 1, m_intZoom);
			m_lon = pt1.X;
			m_lat = pt1.Y;
			m_tileWidth = pt2.X - m_lon;
			// Latitude falls as the row grows, so subtracting in this order keeps the height
			// positive; zoom 1, column 0, row 0 gives lat about 85.05, width 180 and height about
			// 85.05.
			m_tileHeight = m_lat - pt2.Y;
		}

		internal void CancelRequest(bool bWaitResopnse)
		{
			// Aborting first makes a pending callback take its abort path; then the image is
			// disposed and the response context returned, all without locks.
			_CancelGetResponse(bWaitResopnse);
			CleanupImage(false);
			CleanupMapRequest(false);
		}

		internal void _CancelGetResponse(bool bLock)
		{
			//Cancel GetResponse().
			if(bLock)
			{
				lock(m_syncErrorStatus)
				{
					// Cancels only while Requesting, because the parameterless overload
					// dereferences m_request and rewrites the status.
					if(m_request != null && m_status == RequestStatus.Requesting)
					{
						_CancelGetResponse();
					}
				}
			}
			else
				if(m_request != null && m_status == RequestStatus.Requesting)
			{
				_CancelGetResponse();
			}
		}

		internal void CleanupImage(bool bLock)
		{
			if(bLock)
			{
				lock(m_ImageSync)
				{
					FreeImage();
				}
			}
			else
				FreeImage();
		}

		internal void CleanupMapRequest(bool bLock)
		{
			if(bLock)
			{
				lock(m_RequestSync)
				{
					// Needs both the context and the layer that owns its pool; the field is
					// cleared afterwards so repeated calls do nothing.
					if(m_webResponseContext != null && m_pLayer != null)
					{
						m_pLayer.ReleaseWebResponseContext(m_webResponseContext);
						m_webResponseContext = null;
					}
				}
			}
			else
			{
				if(m_webResponseContext != null && m_pLayer != null)
				{
					m_pLayer.ReleaseWebResponseContext(m_webResponseContext);
					m_webResponseContext = null;
				}
			}
		}

		#region --- Start BeginGetResponse ---

		/// <summary>
		/// Enters new request to provider queque.
		/// </summary>
		internal void RequestFromMapProvider(WebProxy pWebProxy, int intTimeoutMilliseconds)
		{
			// Without a layer and map context no URL can be built, so the call leaves the status
			// unchanged.
			if(m_pLayer == null || m_pLayer.m_pMapContext == null)
				return;
			try
			{                       
				// Create URL string.
				string strPath= "";
				TileLayer.LayerType layerType= m_pLayer.m_layerType;
				// Each option flag picks one of two stored string fragments, which are spliced
				// into the weather layer URLs.
				string strDrawOverMajorWater= m_pLayer.m_fenteToConfig.m_bDrawOverMajorWater ? global::A.TI.B(341) : global::A.TI.B(33558);
				string strContours= m_pLayer.m_fenteToConfig.m_bDrawContours ? global::A.TI.B(33558) : global::A.TI.B(341);
				string strInterpolate= m_pLayer.m_fenteToConfig.m_bInterpolateImages ? global::A.TI.B(341) : global::A.TI.B(33558);

                // URL building and the server index rotation run under the shared map context
                // lock, so tiles requested in parallel see consistent indexes.
                lock (m_pLayer.m_pMapContext)
                {                    
                    // The MapProvider.Google branch addresses tiles directly by column, row and
                    // zoom; the weather layers also receive the option fragments and the licence
                    // key.
                    if (m_pLayer.m_mapProvider == MapProvider.Google)
                    {
                        string strColumn= m_intColumn.ToString();
                        string strRow= m_intRow.ToString();
                        string strZoom= m_intZoom.ToString();

                        if(layerType == TileLayer.LayerType.Map)
                        {
                            // Placeholder order differs from argument order: {0} is the server
                            // index, {1} the zoom, {2} the column and {3} the row.
                            strPath = string.Format("http://mt{0}.google.com/vt/lyrs=m@155000000&hl=en&x={2}&y={3}&z={1}", // server, z, x, y
                                m_pLayer.m_intMapServerIndex, m_intZoom, m_intColumn, m_intRow);
                        }
                        else if(layerType == TileLayer.LayerType.Satellite)
                        {
                            strPath= string.Format("http://khm{0}.google.com/kh/v=130&x={2}&y={3}&z={1}", // server, z, x, y
                                m_pLayer.m_intMapServerIndex, m_intZoom, m_intColumn, m_intRow);
                        }
                        else if(layerType == TileLayer.LayerType.Temperature)
                        {
                            strPath= string.Format(
                                "http://tile.ws.responsewebforums.com/service/wwmap/cgi-bin/imap_tile.exe?X={0}&Y={1}&LEVEL={2}&LAYER=TC|UnitedStates{3}{4}{5}&FORMAT=.png&LICENSEID={6}",  // x, y, z
                                strColumn, strRow, strZoom, strDrawOverMajorWater, strContours, strInterpolate, m_pLayer.m_fenteToConfig.m_strLicenseKey);
                        }
                        else if(layerType == TileLayer.LayerType.TemperatureWithContours)
                        {
                            strPath= string.Format("http://tile.ws.responsewebforums.com/service/wwmap/cgi-bin/imap_tile.exe?X={0}&Y={1}&LEVEL={2}&LAYER=WBTA|UnitedStates{3}{4}{5}&FORMAT=.png&LICENSEID={6}",  // x, y, z
                                strColumn, strRow, strZoom, strDrawOverMajorWater, strContours, strInterpolate, m_pLayer.m_fenteToConfig.m_strLicenseKey);
                        }
                        else if(layerType == TileLayer.LayerType.Humidity)
                        {
                            strPath= string.Format("http://tile.ws.responsewebforums.com/service/wwmap/cgi-bin/imap_tile.exe?X={0}&Y={1}&LEVEL={2}&LAYER=H|UnitedStates{3}{4}{5}&FORMAT=.png&LICENSEID={6}",  // x, y, z
                                strColumn, strRow, strZoom, strDrawOverMajorWater, strContours, strInterpolate, m_pLayer.m_fenteToConfig.m_strLicenseKey);
                        }
                        else if(layerType == TileLayer.LayerType.Pressure)
                        {
                            strPath= string.Format("http://tile.ws.responsewebforums.com/service/wwmap/cgi-bin/imap_tile.exe?X={0}&Y={1}&LEVEL={2}&LAYER=SLP|UnitedStates{3}{4}{5}&FORMAT=.png&LICENSEID={6}",  // x, y, z
                                strColumn, strRow, strZoom, strDrawOverMajorWater, strContours, strInterpolate, m_pLayer.m_fenteToConfig.m_strLicenseKey);
                        }
                        else if(layerType == TileLayer.LayerType.Radar)
                        {
                            strPath= string.Format("http://tile.ws.responsewebforums.com/service/wwmap/cgi-bin/imap_tile.exe?X={0}&Y={1}&LEVEL={2}&LAYER=IA|UnitedStates{3}{4}{5}&FORMAT=.png&LICENSEID={6}",  // x, y, z
                                strColumn, strRow, strZoom, strDrawOverMajorWater, strContours, strInterpolate, m_pLayer.m_fenteToConfig.m_strLicenseKey);
                        }
                    }
                    else
                    {
                        // Other providers are asked for an image centred on the tile; zoom 1,
                        // column 0, row 0 gives lon -180 + 90 = -90 and lat about 85.05 - 42.53 =
                        // 42.53.
                        double lon = m_lon + m_tileWidth / 2;
                        double lat = m_lat - m_tileHeight / 2;
                        // The invariant culture keeps '.' as the decimal separator whatever the
                        // thread culture is, and the format writes at most six decimals.
                        string strFormat= "0.######";
                        System.Globalization.CultureInfo culture= System.Globalization.CultureInfo.InvariantCulture;

                        // For a layer type without a case strPath stays empty; the Uri constructor
                        // then throws, and the catch marks the tile RequestFailed.
                        switch(layerType)
                        {
                            case TileLayer.LayerType.Map:
                                strPath= string.Format("http://dev.virtualearth.net/REST/v1/Imagery/Map/Road/{0},{1}/{2}?mapSize={3},{4}&key={5}",
                                    lat.ToString(strFormat, culture), lon.ToString(strFormat, culture), m_intZoom, ms_tileImageSize, ms_tileImageSize, m_pLayer.m_bingOptions.m_strLicenseKey);
                                break;
                            case TileLayer.LayerType.Satellite:
                                strPath= string.Format("http://dev.virtualearth.net/REST/v1/Imagery/Map/Aerial/{0},{1}/{2}?mapSize={3},{4}&key={5}",
                                    lat.ToString(strFormat, culture), lon.ToString(strFormat, culture), m_intZoom, ms_tileImageSize, ms_tileImageSize, m_pLayer.m_bingOptions.m_strLicenseKey);
                                break;
                            case TileLayer.LayerType.Temperature:
                                // The weather templates come from the string table and take the
                                // quad key in place of column and row.
                                strPath= string.Format(global::A.TI.B(35372),
                                    ConvertTileNumberToQuadTree(m_intColumn, m_intRow, m_intZoom), strDrawOverMajorWater, strContours, strInterpolate, m_pLayer.m_fenteToConfig.m_strLicenseKey);
                                break;
                            case TileLayer.LayerType.TemperatureWithContours:
                                strPath= string.Format(global::A.TI.B(35586),
                                    ConvertTileNumberToQuadTree(m_intColumn, m_intRow, m_intZoom), strDrawOverMajorWater, strContours, strInterpolate, m_pLayer.m_fenteToConfig.m_strLicenseKey);
                                break;
                            case TileLayer.LayerType.Humidity:
                                strPath= string.Format(global::A.TI.B(35800),
                                    ConvertTileNumberToQuadTree(m_intColumn, m_intRow, m_intZoom), strDrawOverMajorWater, strContours, strInterpolate, m_pLayer.m_fenteToConfig.m_strLicenseKey);
                                break;
                            case TileLayer.LayerType.Pressure:
                                strPath= string.Format(global::A.TI.B(35996),
                                    ConvertTileNumberToQuadTree(m_intColumn, m_intRow, m_intZoom), strDrawOverMajorWater, strContours, strInterpolate, m_pLayer.m_fenteToConfig.m_strLicenseKey);
                                break;
                            case TileLayer.LayerType.Radar:
                                strPath= string.Format(global::A.TI.B(36192),
                                    ConvertTileNumberToQuadTree(m_intColumn, m_intRow, m_intZoom), strDrawOverMajorWater, strContours, strInterpolate, m_pLayer.m_fenteToConfig.m_strLicenseKey);
                                break;
                        }
                    }
                    // Rotates the server number across 1 to 4; from 4 it goes to 5 and is reset to
                    // 1.
                    m_pLayer.m_intMapServerIndex++;
                    if(m_pLayer.m_intMapServerIndex > 4)
                        m_pLayer.m_intMapServerIndex = 1;
                }

				// The context carries the request object, so the callback can tell a response to
				// this request from one to an earlier request.
				Tile.WebContext webContext;
				webContext.Zoom= m_intZoom;
				m_intRetries ++;

				bool bLock= false;

				try
				{
					// Monitor.Enter with a ref flag lets the finally block release the lock only
					// if it was actually taken.
					System.Threading.Monitor.Enter(m_syncErrorStatus, ref bLock);
					// Any earlier request is aborted and cleared before being replaced; its
					// callback then finds a different m_request and returns untouched.
					if(m_request != null)
					{
						_CancelGetResponse();
					}
					m_request= WebRequest.Create(new System.Uri(strPath)) as HttpWebRequest;
                    // Each tile request uses its own connection instead of keeping one open.
                    m_request.KeepAlive= false;
                    m_request.UserAgent = "webclient/2.0 (Windows; U; Windows NT 5.1; en-gb)GPS4.0 BMP";                    
					m_request.Timeout= intTimeoutMilliseconds;
					m_request.Proxy= pWebProxy as IWebProxy;
					m_bAbort= false;
					webContext.Request= m_request;

					// The status is set while m_syncErrorStatus is held, and the callback takes
					// the same lock, so a response cannot be processed before the request is fully
					// set up.
					m_status = RequestStatus.Requesting;
					m_request.BeginGetResponse(new System.AsyncCallback((IAsyncResult arg) =>
					{
						this._HandleHttpResponse(arg);
					}), webContext);                    
				}
				finally
				{
					if(bLock)
					{
						System.Threading.Monitor.Exit(m_syncErrorStatus);
					}
				}
			}
			catch(Exception)
			{
				// On failure the tile is marked with zero size and a MaxValue position, in
				// addition to the RequestFailed status.
				m_sizePixels.Width = 0;
				m_sizePixels.Height = 0;
				m_lon = double.MaxValue;
				m_lat = double.MaxValue;
				m_status = RequestStatus.RequestFailed;
			}
		}

        /// <summary> 
        /// Enters new request to provider queque. 
        /// </summary> 
        internal void RequestFromCache(TileCacheWriter pTileCacheWriter, WebProxy pWebProxy, int intTimeoutMilliseconds, TileLayer.LayerType LayerType) 
        { 
            // Same flow as RequestFromMapProvider, but the server index and its lock come from the
            // cache writer. Only Map and Satellite get a URL; any other type leaves the path
            // empty, the Uri constructor throws, and the tile is marked RequestFailed.
            try 
            { 
                // Create URL string. 
                string strPath = ""; 
                // Get requested. 
                lock (pTileCacheWriter.m_webProxy) 
                { 
                    if (LayerType == TileLayer.LayerType.Map) 
                    { 
                        strPath = string.Format("http://mt{0}.google.com/vt/lyrs=m@155000000&hl=en&x={2}&y={3}&z={1}", // server, z, x, y
                            pTileCacheWriter.m_intMapServerIndex, m_intZoom, m_intColumn, m_intRow); 
                    } 
                    else if (LayerType == TileLayer.LayerType.Satellite) 
                    { 
                        strPath = string.Format("http://khm{0}.google.com/kh/v=130&x={2}&y={3}&z={1}", // server, z, x, y
                            pTileCacheWriter.m_intMapServerIndex, m_intZoom, m_intColumn, m_intRow); 
                    } 
                    // Same 1 to 4 rotation as the layer's index, kept separately on the cache
                    // writer.
                    pTileCacheWriter.m_intMapServerIndex++; 
                    if (4 < pTileCacheWriter.m_intMapServerIndex) 
                        pTileCacheWriter.m_intMapServerIndex = 1; 
                }

                // The Zoom field is filled as well, but the callback reads only Request.
                Tile.WebContext webContext; 
                webContext.Zoom = m_intZoom; 

                bool bLock = false;
                try
                {
                    System.Threading.Monitor.Enter(m_syncErrorStatus, ref bLock);
                    if (m_request != null)
                    {
                        _CancelGetResponse();
                    }
                    m_request = WebRequest.Create(new System.Uri(strPath)) as HttpWebRequest;
                    m_request.KeepAlive = false;
                    m_request.UserAgent = "webclient/2.0 (Windows; U; Windows NT 5.1; en-gb)GPS4.0 BMP";
                    m_request.Timeout = intTimeoutMilliseconds;
                    m_request.Proxy = pWebProxy as IWebProxy;
                    m_bAbort = false;
                    webContext.Request = m_request;

                    m_status = RequestStatus.Requesting;
                    m_request.BeginGetResponse(new System.AsyncCallback((IAsyncResult arg) =>
                    {
                        this._HandleHttpResponse(arg);
                    }), webContext);
                }
                finally
                {
                    if (bLock)
                    {
                        System.Threading.Monitor.Exit(m_syncErrorStatus);
                    }
                }
            }
            catch (Exception)
            {
                m_sizePixels.Width = 0;
                m_sizePixels.Height = 0;
                m_lon = double.MaxValue;
                m_lat = double.MaxValue;
                m_status = RequestStatus.RequestFailed;
            }
        } 

        /// <summary>
        /// Converts a tile number to a quad key string, one digit (0-3) per zoom level.
        /// </summary>
        internal static string ConvertTileNumberToQuadTree(int intColumn, int intRow, int intZoom)
        {
            // Column 3, row 5, zoom 3 gives bits (0,1), (1,0), (1,1), so the digits are '2', '1',
            // '3' and the key is "213".
            StringBuilder pResult= new StringBuilder(); 
            for (int i = intZoom; 0 < i; i--)
            {
                char chValue = '0'; 
                // Walks from the highest bit down to bit 0, so the first digit is the coarsest
                // level and the key length equals the zoom; zoom 0 returns an empty string.
                int intMask = 1 << (i - 1); 
                if ((intColumn & intMask) != 0) 
                    chValue++; 
                if ((intRow & intMask) != 0)
                {
                    chValue++; 
                    chValue++; 
                } 
                pResult.Append(chValue); 
            }
            return pResult.ToString(); 
        }

        void _HandleHttpResponse(IAsyncResult result)
		{
			// Declared outside the try so the catch blocks can close a response that was already
			// obtained.
			HttpWebResponse response = null;

			try
			{
				WebResponse webresponse = null;

				bool bLocked= false;
				try
				{
					System.Threading.Monitor.Enter(m_syncErrorStatus, ref bLocked);

					Tile.WebContext context;
					context = (Tile.WebContext)result.AsyncState;
					// A response to a superseded request is ignored, so it cannot overwrite the
					// state of the current one.
					if(m_request != null && context.Request != m_request)
					{
						// The response belongs to an older request. The current request and its
						// state are left untouched.
						return;
					}
					// Cancelled while in flight: nothing is decoded, and the image and context are
					// released while the image and request locks are taken inside this lock.
					if(m_request == null || m_bAbort || m_status == RequestStatus.Aborted || m_status == RequestStatus.Aborting)
					{
						m_status = RequestStatus.Aborted;
						CleanupImage(true);
						CleanupMapRequest(true);
						return;
					}

					// EndGetResponse throws WebException for failed or aborted transfers, which
					// sends control to the WebException handler below.
					webresponse = m_request.EndGetResponse(result);
					// The request is finished, so later cancel calls see null and skip Abort.
					m_request = null;
				}
				finally
				{
					if(bLocked)
					{
						System.Threading.Monitor.Exit(m_syncErrorStatus);
					}
				}

				response = webresponse as HttpWebResponse;
				System.IO.Stream responseStream= null;

				if(response != null)
				{                    
					HttpStatusCode webstatuscode = response.StatusCode;
					// Only status 200 yields an image; every other code closes the response and
					// falls back to the empty tile image.
					if(webstatuscode == HttpStatusCode.OK)
					{
						responseStream= response.GetResponseStream();
					}
					else if(webstatuscode == HttpStatusCode.NotFound)
					{
						m_status = RequestStatus.NotFound;
						response.Close();
						_ApplyEmpty();
						return;
					}
					else if(webstatuscode == HttpStatusCode.RequestTimeout)
					{
						m_status = RequestStatus.Error;
						response.Close();
						_ApplyEmpty();
						return;
					}
					else if(webstatuscode == HttpStatusCode.Accepted)
					{
						// m_request is already null here, so StopGetResponse only sets Aborted and
						// the abort flag; the status is then overwritten with Error.
						StopGetResponse();
						m_status = RequestStatus.Error;
						response.Close();
						_ApplyEmpty();
						return;
					}
					else
					{
						m_status = RequestStatus.Error;
						response.Close();
						_ApplyEmpty();
						return;
					}
				}
				else
				{
					// A response that is not HTTP cannot be checked, so it is closed and the empty
					// image is used, with the status left as it was.
					webresponse.Close();
					_ApplyEmpty();
					return;
				}

				if(responseStream != null)
				{
					bLocked= false;
					try
					{
						// The image lock is held while the old image is disposed and the new one
						// stored, so readers that take m_ImageSync never see a disposed image.
						System.Threading.Monitor.Enter(m_ImageSync, ref bLocked);
						CleanupImage(false);
						// Copying into a new Bitmap detaches the image from the response stream,
						// which GDI+ otherwise needs open for the image's lifetime; closing the
						// stream afterwards is therefore safe.
						using(System.Drawing.Image decodedImage= System.Drawing.Image.FromStream(responseStream))
						{
							m_image= new System.Drawing.Bitmap(decodedImage);
						}
						m_bImageIsValid= true;

						response.Close();
						response = null;
						responseStream.Close();
						responseStream= null;
						// The pixel size follows the decoded image, which may differ from the
						// nominal square size.
						m_sizePixels= new SizeInt(m_image.Width, m_image.Height);
					}
					finally
					{
						if(bLocked)
						{
							System.Threading.Monitor.Exit(m_ImageSync);
						}
					}

					m_status = RequestStatus.Ready;
				}
				else
				{
					m_status = RequestStatus.Error;
					CleanupImage(true);
				}
				// Catches the no-stream path, where the image was cleared, and routes it to the
				// empty-image fallback.
				if(m_image == null)
				{
					m_status = RequestStatus.Error;
					_ApplyEmpty();
				}
				else if(m_cacheDataReadyEvent != null)
				{
					// Raised on the callback's thread with no lock held; true lets handlers cache
					// the downloaded image.
					m_cacheDataReadyEvent(this, true);
				}
			}
			catch(System.Net.WebException wex)
			{
				m_status = RequestStatus.Error;
				if(wex.Response is HttpWebResponse)
				{
					response = wex.Response as HttpWebResponse;
					bool bRequested = false;
					if(m_pLayer != null)
					{
						lock(m_pLayer.m_requestedTiles)
						{
							// The packed hash is the key the layer keeps for tiles it still wants,
							// so errors for tiles no longer requested are not reported.
							bRequested = m_pLayer.m_requestedTiles.Contains(CalculateHashValue(m_intColumn, m_intRow, m_intZoom));
						}
						// Also requires that the layer has not switched type since this tile was
						// requested.
						if(bRequested && m_requestedLayerType == m_pLayer.m_layerType)
						{
							m_pLayer.ReportHttpError(response.StatusCode);
						}
					}
				}
				if(response != null)
				{
					response.Close();
					response = null;
				}
				// Cleared without a lock so no later cancel tries to abort the failed request.
				m_request = null;
				_ApplyEmpty();
			}
			catch(Exception)
			{
				if(response != null)
				{
					response.Close();
					response = null;
				}
				m_status = RequestStatus.Error;
				m_request = null;
				_ApplyEmpty();
			}
		}

		/// <summary>
		/// Fallback used after every failure: it swaps in the layer's empty tile image and still
		/// raises TileDataReady, so listeners learn that the tile finished. All exceptions are
		/// swallowed, because it runs inside the callback's catch blocks.
		/// </summary>
		void _ApplyEmpty()
		{
            try
            {
                CleanupImage(true);

                if (m_pLayer != null)
                {
                    lock (m_ImageSync)
                    {
                        if (m_pLayer.m_emptyTileImage != null)
                        {
                            CleanupImage(false);
                            // A clone gives each tile its own image to dispose in FreeImage,
                            // leaving the layer's shared image intact.
                            m_image = (System.Drawing.Image)m_pLayer.m_emptyTileImage.Clone();
                            m_sizePixels.Width = m_pLayer.m_emptyTileImage.Width;
                            m_sizePixels.Height = m_pLayer.m_emptyTileImage.Height;
                            // Takes m_RequestSync while m_ImageSync is held, so any code that
                            // nests these locks must take them in this order to avoid deadlock.
                            CleanupMapRequest(true);
                        }
                    }
                }

                // addToCache is false so handlers do not cache the placeholder image.
                if (m_cacheDataReadyEvent != null)
                    m_cacheDataReadyEvent(this, false);
            }
			catch(System.Net.WebException)
			{
			}
			catch(Exception)
			{
			}
		}
		#endregion --- End BeginGetResponse ---

		#region - Tile calculations -
		/// <summary>
		/// Calculates the tile width in degrees at the given zoom level.
		/// </summary>	    
		static internal double GetTileWidthDegrees(int intZoom)
		{
            // Equal longitude slices per zoom level: zoom 3 gives 360 / 8 = 45 degrees.
            return 360d / (1 << intZoom);
		}

		/// <summary>
		/// Calculates the tile height in degrees at the given zoom level.
		/// </summary>	    
		static internal double GetTileHeightDegrees(int intZoom)
		{
			// Linear split of the latitude range, zoom 3 gives 22.5 degrees; it is not the
			// Mercator row height from ConvertTileNumberToCoordinates.
			return 180d / (1<<intZoom);
		}

		/// <summary>
		/// Converts latitude longitude pair (decimal degrees) to x, y coordinate in the map matrix (non absolute pixel value).
		/// </summary>	    
		static internal Point GPSToTileXY(double dLon, double dLat, int intZoom)
		{
			System.Drawing.Point resultPoint;
			resultPoint = new System.Drawing.Point();

            double p = GetTileCount(intZoom);

			double latRad = dLat * Math.PI / 180;

            resultPoint.X = (int)(((dLon + 180) / 360) * p);
            // Web Mercator projection: lon 0, lat 0 at zoom 1 gives p = 2, X = 0.5 * 2 = 1, and Y
            // = (1 - ln(0 + 1) / pi) * 2 / 2 = 1.
            resultPoint.Y = (int)(((1 - (Math.Log(Math.Tan(latRad) + 1 / Math.Cos(latRad)) / Math.PI)) * p / 2));

			// Clamps both indexes into 0..p, so points beyond the map edges map to the border
			// cells.
			if(resultPoint.X < 0)
				resultPoint.X = 0;
			if(resultPoint.Y < 0)
				resultPoint.Y = 0;
			if(p < resultPoint.X)
                resultPoint.X = (int)p;
			if(p < resultPoint.Y || Double.IsNaN(resultPoint.Y))
                resultPoint.Y = (int)p;
			return resultPoint;
		}

		/// <summary>
		/// MapTile number to world coordinates.
		/// </summary>	    
		static internal PointDouble2D ConvertTileNumberToCoordinates(int intColumn, int intRow, int intZoom)
		{
            double p = GetTileCount(intZoom);

            PointDouble2D pd;
            pd = new PointDouble2D();

            // Inverse Mercator for the tile's top edge: row 0 gives ei = pi and a latitude of
            // about 85.05; row p gives -pi and about -85.05.
            double ei = Math.PI - (2 * Math.PI * intRow) / p;

            // Column 1 at zoom 1 gives 0.5 * 360 - 180 = 0 degrees; columns run west to east from
            // -180.
            pd.X = ((intColumn / p) * 360 - 180);
            pd.Y = (180 / Math.PI * Math.Atan(Math.Sinh(ei)));

            return pd;
        }

        static internal int GetTileCount(int n)
        {
            // Number of tiles per axis at zoom n: zoom 0 gives 1, zoom 3 gives 8.
            return 0x01 << n;
        }

		/// <summary>
		/// Returns true if it aborted an in-flight request or the tile was not yet Ready or Error;
		/// in every case it leaves the status Aborted and the abort flag set.
		/// </summary>
		internal bool StopGetResponse()
		{
			lock(m_syncErrorStatus)
			{
				if(m_request != null && m_status != RequestStatus.Ready && m_status != RequestStatus.Aborted && m_status != RequestStatus.Aborting)
				{
					_CancelGetResponse();
					return true;
				}
			}
			// Read outside the lock; when no request was aborted this still marks the tile
			// aborted, so a callback arriving later discards its response.
			if(m_status != RequestStatus.Ready && m_status != RequestStatus.Error)
			{
				m_status = RequestStatus.Aborted;
				m_bAbort = true;
				return true;
			}
			else
			{
				m_status = RequestStatus.Aborted;
				m_bAbort = true;
				return false;
			}
		}

		/// <summary>
		/// Callers must check that m_request is not null first. Clearing it afterwards makes the
		/// callback take its abort path, or ignore the response as belonging to an older request.
		/// </summary>
		internal void _CancelGetResponse()
		{
			m_status = RequestStatus.Aborting;
			m_request.Abort();
			m_bAbort = true;
			m_status = RequestStatus.Aborted;
			m_request = null;
		}

		/// <summary>
		/// Disposes the image and clears the reference, so it is safe to call repeatedly; the
		/// caller chooses whether to hold m_ImageSync.
		/// </summary>
		void FreeImage()
		{
			if(m_image != null)
			{
				m_image.Dispose();
				m_image = null;
                m_bImageIsValid= true;
			}
		}
		#endregion - End of tile calculations -

	    #region - Nested types -
        //Status of the tile request
        internal enum RequestStatus
        {
            /// <summary>
            /// Idle is the first member, so a tile's status starts as Idle until a request sets it.
            /// </summary>
            Idle,
            Requesting,
            Received,
            Ready,
            Aborting,
            Aborted,
            RequestFailed,
            Error,
            NotFound,
        }

        //Internal nested struct
        internal struct WebContext
        {
            /// <summary>
            /// Zoom level of the requested tile
            /// </summary>
            internal int Zoom;
            /// <summary>
            /// HttpWebRequest
            /// </summary>
            internal HttpWebRequest Request;
        }
		#endregion - End of nested types -

		#region ------------------------------------------------- IChartNode -------------------------------------------------
		/// <summary>
		/// Handles child property changed events.
		/// </summary>
		/// <param name="relayer">Parent node handling this event.</param>
		/// <param name="source">The node in which the event occurs.</param>
		/// <param name="flags">Events flags.</param>
		/// <param name="param">Optional parameter.</param>
		public void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// Property changes are relayed unchanged to the owner; without an owner they are
			// dropped.
			if(m_owner != null)
			{
				m_owner.ChildPropertyChanged(relayer, source, flags, param);
			}
		}

		/// <summary>
		/// Set subcomponents owner.
		/// </summary>
		public bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// Only a TileLayer is accepted, and only when it differs from the current owner; the
			// cached layer reference is refreshed with it, and true reports the change.
			if(ownerNode is TileLayer && m_owner != ownerNode)
			{
				m_owner = ownerNode;
				m_pLayer = m_owner as TileLayer;
				return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Returns an empty string.
		/// </summary>
		public override string ToString()
		{
			return "";
		}
	}
}

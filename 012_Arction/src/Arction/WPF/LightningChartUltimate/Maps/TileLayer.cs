using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Timers;
using System.Windows;
using Arction.Wpf.Charting.Axes;
using Point = System.Drawing.Point;
using Arction.RenderingDefinitions;
using JC = A.JC;
//--cs2js
// ReSharper disable UnusedParameter.Local

namespace Arction.Wpf.Charting.Maps
{
	/// <summary>
	/// Map tile layer. Get image to front or back of map.
	/// </summary>
	[Serializable]
	[Description("Map tile layer. Get image to front or back of map.")]
	[TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	public partial class TileLayer : ChartNode
	{
		/// <summary>
		/// Defines supported map provider changed.
		/// </summary>
		public enum MapProvider : int
		{
			/// <summary>
			/// MapQuest provider.
			/// </summary>
			MapQuest,

			/// <summary>
			/// Bing provider.
			/// </summary>
			Bing
		}

		/// <summary>
		/// Defines the layer types within the tile layer.
		/// </summary>
		public enum LayerType : int
		{
			/// <summary>
			/// Street map.
			/// </summary>
			Street,

			/// <summary>
			/// Bird view.
			/// </summary>
			Satellite,

			/// <summary>
			/// FenteTo air humidity.
			/// </summary>
			Humidity,

			/// <summary>
			/// FenteTo air pressure.
			/// </summary>
			Pressure,

			/// <summary>
			/// FenteTo air temperature.
			/// </summary>
			Temperature,

			/// <summary>
			/// FenteTo air temperature with contour lines.
			/// </summary>
			TemperatureWithContours,

			/// <summary>
			/// FenteTo rain radar.
			/// </summary>
			Radar,

			// The main control's names (011, 025) of the street map.
			Road = Street,
			Map = Street,
			Terrain = Street
		}
	
		/// <summary>
		/// Event for fetch fail notification.
		/// </summary>
		/// <param name="httpStatusCode">HTTP status code returned from the fetch response.</param>
		public delegate void TileFetchFailedHandler(HttpStatusCode httpStatusCode);

		/// <summary>
		/// Occurs when a tile fetch fails.
		/// </summary>
		public event TileFetchFailedHandler TileFetchFailed {
			add {
				TileFetchFailedHandler oldHandler;
				TileFetchFailedHandler newHandler;
				do {
					oldHandler = m_tileFetchFailed;
					newHandler = (TileFetchFailedHandler)Delegate.Combine(oldHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref m_tileFetchFailed, newHandler, oldHandler) != oldHandler);
			}
			remove {
				TileFetchFailedHandler oldHandler;
				TileFetchFailedHandler newHandler;
				do {
					oldHandler = m_tileFetchFailed;
					newHandler = (TileFetchFailedHandler)Delegate.Remove(oldHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref m_tileFetchFailed, newHandler, oldHandler) != oldHandler);
			}
		}
	
		/// <inheritdoc />
		~TileLayer()
		{
			WJD();
		}

		/// <summary>
		/// Instantiates a new TileLayer.
		/// </summary>
		public TileLayer()
		{
			InitializeLayer();
			// The legend texts are filled in here so that a layer built from markup has them
			// before the type is first changed.
			UpdateLegendTexts();	// Need to init legend here, just in markup.
		}

		internal enum UH : int
		{
			A,
			B,
			C,
			F,
			G
		}

		/// <summary>
		/// Instantiates a new TileLayer with specific BaseMap and ChartNode owner.
		/// </summary>
		public TileLayer(Map owner) : base(owner)
		{
			ULB = owner;
			InitializeLayer();
		}

		
		#region properties
		internal FenteToOptions m_fenteToConfig;
		internal BingOptions m_bingOptions;
		internal MapProvider m_mapProvider;
		internal LayerType m_layerType;
		#endregion

		#region public members
		[NonSerialized]
		internal int QLB;

		[NonSerialized]
		internal int RLB;

		[NonSerialized]
		internal Map ULB;

		[NonSerialized]
		private bool m_bDisposed;

		[NonSerialized]
		internal UH TJB;

		/// <summary>
		/// Sets default image if needed.
		/// </summary>
		[NonSerialized]
		internal Image SLB = ChartTools.ImageFromResource(BLOB.EED.NFB(54011), Assembly.GetExecutingAssembly());

		[NonSerialized]
		private object m_stateLock;

		[NonSerialized]
		internal Hashtable XLB;

		[NonSerialized]
		private Hashtable m_previousTiles;

		[NonSerialized]
		internal int TLB = 2000;		// Wait time in ms. after last tile fetch until render.

		[NonSerialized]
		private int m_tileColumnCount;

		[NonSerialized]
		private int m_tileRowCount;

		/// <summary>
		/// Used for delayed tile rendering.
		/// </summary>
		[NonSerialized]
		private double m_pendingLatitude;

		/// <summary>
		/// Used for delayed tile rendering.
		/// </summary>
		[NonSerialized]
		private double m_pendingLongitude;

		/// <summary>
		/// Used for delayed tile rendering.
		/// </summary>
		[NonSerialized]
		private double m_pendingLatitudeSpan;

		/// <summary>
		/// Used for delayed tile rendering.
		/// </summary>
		[NonSerialized]
		private double m_pendingLongitudeSpan;

		/// <summary>
		/// Used for delayed tile rendering.
		/// </summary>
		[NonSerialized]
		private double m_pendingViewWidth;

		/// <summary>
		/// Used for delayed tile rendering.
		/// </summary>
		[NonSerialized]
		private double m_pendingViewHeight;

		/// <summary>
		/// Location coordinates for BasicMap.
		/// </summary>
		[NonSerialized]
		private double m_latitude;

		/// <summary>
		/// Location coordinates for BasicMap.
		/// </summary>
		[NonSerialized]
		private double m_longitude;
		
		/// <summary>
		/// Location coordinates for BasicMap.
		/// </summary>
		[NonSerialized]
		private double m_latitudeSpan;

		/// <summary>
		/// Location coordinates for BasicMap.
		/// </summary>
		[NonSerialized]
		private double m_longitudeSpan;

		/// <summary>
		/// Location coordinates for BasicMap.
		/// </summary>
		[NonSerialized]
		private double m_viewWidth;

		/// <summary>
		/// Location coordinates for BasicMap.
		/// </summary>
		[NonSerialized]
		private double m_viewHeight;

		[NonSerialized]
		private int m_iZoomLevel;

		[NonSerialized]
		private int m_previousZoomLevel;

		[NonSerialized]
		private int m_previousMinX;

		[NonSerialized]
		private int m_previousMinY;

		[NonSerialized]
		private int m_previousMaxX;

		[NonSerialized]
		private int m_previousMaxY;

		[NonSerialized]
		private int m_requestedTileCount;

		[NonSerialized]
		private int m_lastMinX = -1000;

		[NonSerialized]
		private int m_lastMinY = -1000;

		[NonSerialized]
		private int m_lastZoomLevel = -1;

		[NonSerialized]
		private System.Timers.Timer m_timerPendingCreate;

		[NonSerialized]
		private System.Windows.Forms.Timer m_timerDraw;

		[NonSerialized]
		private int m_iCreateDelay = 1000;		// Wait time after last triggered event before add task will be started.

		[NonSerialized]
		private System.Timers.Timer m_timerFenteToRefresh;

		[NonSerialized]
		private Stopwatch m_drawStopwatch;

		[NonSerialized]
		internal Int32 GIB = 1;

		[NonSerialized]
		private DateTime m_lastCreateTime;

		[NonSerialized]
		internal DateTime ANB = DateTime.Now;

		[NonSerialized]
		private JC[] m_tasks;
        
		[NonSerialized]
		private int m_activeTaskCount;		// Task count.

		[NonSerialized]
		private int m_nextTaskIndex;		// For background tasks.

		[NonSerialized]
		private int m_maxTaskCount;		// For background tasks.

		[NonSerialized]
		private List<InstanceSet> m_instanceSets;
		
		[NonSerialized]
		private Boolean m_bRemoveNonvisible;

		[NonSerialized]
		private Boolean m_bDrawing;

		[NonSerialized]
		private Int32 m_visibleTileCount;

		[NonSerialized]
		internal bool LNB;

		private Boolean m_bIsInCPC;

		internal byte m_byAlphaLevel = 255;

		internal bool m_bAboveVectorMap = true;

		internal int m_iMaxZoomLevel = 23;

		internal bool m_bVisible = true;

		internal bool m_bCacheImages = true;

		private TextureFilter m_textureFilter = TextureFilter.Linear;

		[NonSerialized]
		private double m_maxLatitude = MathRoutines.RadiansAsDegrees(Math.Atan(Math.Sinh(Math.PI)));	// Maximum latitude of the Mercator projection.

		private object m_oIsInCPC = new object();
		#endregion

		#region dependency properties
		/// <summary>
		/// Dependency property backing field for AlphaLevel.
		/// </summary>
		public static readonly DependencyProperty AlphaLevelProperty = DependencyProperty.Register("AlphaLevel", typeof(byte), typeof(TileLayer), new PropertyMetadata((byte)255, AlphaLevelChanged));

		/// <summary>
		/// Dependency property backing field for FenteToOptions.
		/// </summary>
		public static readonly DependencyProperty FenteToOptionsProperty = DependencyProperty.Register("FenteToOptions", typeof(FenteToOptions), typeof(TileLayer), new PropertyMetadata(null, FenteToOptionsChanged));

		/// <summary>
		/// Dependency property backing field for AboveVectorMap.
		/// </summary>
		public static readonly DependencyProperty AboveVectorMapProperty = DependencyProperty.Register("AboveVectorMap", typeof(bool), typeof(TileLayer), new PropertyMetadata(true, AboveVectorMapChanged));

		/// <summary>
		/// Dependency property backing field for Type.
		/// </summary>
		public static readonly DependencyProperty TypeProperty = DependencyProperty.Register("Type", typeof(LayerType), typeof(TileLayer), new PropertyMetadata(LayerType.Street, TypeChanged));

		/// <summary>
		/// Dependency property backing field for MaxZoomLevel.
		/// </summary>
		public static readonly DependencyProperty MaxZoomLevelProperty = DependencyProperty.Register("MaxZoomLevel", typeof(int), typeof(TileLayer), new PropertyMetadata(23, MaxZoomLevelChanged));

		/// <summary>
		/// Dependency property backing field for Visible.
		/// </summary>
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(TileLayer), new PropertyMetadata(true, VisibleChanged));

		/// <summary>
		/// Dependency property backing field for CacheImages.
		/// </summary>
		public static readonly DependencyProperty CacheImagesProperty = DependencyProperty.Register("CacheImages", typeof(bool), typeof(TileLayer), new PropertyMetadata(true, CacheImagesChanged));

		/// <summary>
		/// Dependency property backing field for CacheFetchCount.
		/// </summary>
		public static readonly DependencyProperty CacheFetchCountProperty = DependencyProperty.Register("CacheFetchCount", typeof(int), typeof(TileLayer), new PropertyMetadata(0, CacheFetchCountChanged));

		/// <summary>
		/// Dependency property backing field for MapQuestServerCallCount.
		/// </summary>
		public static readonly DependencyProperty MapQuestServerCallCountProperty = DependencyProperty.Register("MapQuestServerCallCount", typeof(int), typeof(TileLayer), new PropertyMetadata(0, MapQuestServerCallCountChanged));

		internal static void AlphaLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TileLayer TL_THIS = (TileLayer)d;
			byte m_byAlphaLevel = (byte)e.NewValue;

			if (TL_THIS.m_byAlphaLevel == m_byAlphaLevel) {
				return;
			}

			TL_THIS.m_byAlphaLevel = m_byAlphaLevel;

			// Force updates.
			TL_THIS.FQB(0u);
		}

		internal static void FenteToOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TileLayer TL_THIS = (TileLayer)d;
			FenteToOptions m_fenteToConfig = (FenteToOptions)e.NewValue;

			if (TL_THIS.m_fenteToConfig == m_fenteToConfig) {
				return;
			}

			TL_THIS.SetFenteToOptions(m_fenteToConfig);

			// Force updates.
			TL_THIS.FQB(0u);
		}

		internal static void AboveVectorMapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TileLayer TL_THIS = (TileLayer)d;
			bool m_bAboveVectorMap = (bool)e.NewValue;

			if (TL_THIS.m_bAboveVectorMap == m_bAboveVectorMap) {
				return;
			}
			TL_THIS.m_bAboveVectorMap = m_bAboveVectorMap;

			// Force updates.
			TL_THIS.FQB(0u);
		}

		internal static void TypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TileLayer TL_THIS = (TileLayer)d;
			LayerType m_layerType = (LayerType)e.NewValue;

			if (m_layerType == TL_THIS.m_layerType) {
				return;
			}

			// New type available, draw tiles of new type.
			TL_THIS.m_layerType = m_layerType;

			// Legend text and units change only for weather layers; street and satellite show no
			// legend.
			if (TL_THIS.m_layerType != LayerType.Satellite && TL_THIS.m_layerType != LayerType.Street) {
				// Need to force legend generation.
				TL_THIS.UpdateLegendTexts();
			}

			// Remove tiles that are not of new layer type.
			TL_THIS.RemoveTiles(TL_THIS.XLB);
			TL_THIS.m_lastZoomLevel = -1;
			TL_THIS.TJB = UH.A;
			// Weather layers fetch on one task; street and satellite use every task created at
			// start-up.
			if (TL_THIS.m_layerType != LayerType.Street && TL_THIS.m_layerType != LayerType.Satellite) {
				TL_THIS.m_activeTaskCount = 1;
			} else {
				TL_THIS.m_activeTaskCount = TL_THIS.m_maxTaskCount;
			}

			// Both tables are cleared after the tiles are released, so the next draw finds no
			// tiles of the old type.
			lock (TL_THIS.XLB) {
				TL_THIS.XLB.Clear();
				TL_THIS.m_previousTiles.Clear();
			}

			TL_THIS.UpdateTasks();

			// If a create is in progress or pending, the last area is re-submitted through XJD.
			// Otherwise a redraw is triggered, and that draw requests the missing tiles.
			if (TL_THIS.TJB != UH.A) {
				TL_THIS.XJD(TL_THIS.m_latitude, TL_THIS.m_longitude, TL_THIS.m_latitudeSpan, TL_THIS.m_longitudeSpan, TL_THIS.m_viewWidth, TL_THIS.m_viewHeight);
			} else {
				// Draw new tiles.
				TL_THIS.FQB(0u);
			}
		}

		internal static void MaxZoomLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TileLayer TL_THIS = (TileLayer)d;
			int m_iMaxZoomLevel = (int)e.NewValue;

			if (TL_THIS.m_iMaxZoomLevel == m_iMaxZoomLevel) {
				return;
			}
			TL_THIS.m_iMaxZoomLevel = m_iMaxZoomLevel;

			// Force updates.
			TL_THIS.FQB(0u);
		}

		internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TileLayer TL_THIS = (TileLayer)d;
			bool m_bVisible = (bool)e.NewValue;

			if (TL_THIS.m_bVisible == m_bVisible) {
				return;
			}
			TL_THIS.m_bVisible = m_bVisible;

			// Force updates.
			TL_THIS.FQB(0u);
		}

		internal static void CacheImagesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TileLayer TL_THIS = (TileLayer)d;
			bool m_bCacheImages = (bool)e.NewValue;

			if (TL_THIS.m_bCacheImages == m_bCacheImages) {
				return;
			}
			TL_THIS.m_bCacheImages = m_bCacheImages;

			// Turning caching off for a weather layer refreshes its tiles at once, without
			// notifying the owner.
			if (!TL_THIS.m_bCacheImages) {
				if (TL_THIS.m_layerType != LayerType.Satellite && TL_THIS.m_layerType != LayerType.Street) {
					TL_THIS.MKD(false);
				}
			}

			// Force updates.
			TL_THIS.FQB(0u);
		}

		internal static void CacheFetchCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		internal static void MapQuestServerCallCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}


		/// <summary>
		/// The chart counter ACB is raised around the notification so nested changes do not each
		/// invalidate. The chart is redrawn only when the count falls back to 0.
		/// </summary>
		internal void FQB(UInt32 flags)
		{
			// Some change has occurred.
			LightningChart chart = ChartNode.EQB(this);
			if (chart != null) {
				lock (chart.CBB) {
					chart.ACB++;
				}
				ChildPropertyChanged(this, this, flags, "");
				lock (chart.CBB) {
					chart.ACB--;
				}
				if (chart.ACB == 0) {
					chart.InvalidateVisual();
				}
			}
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets or sets tile layer alpha level. Valid range is 0..255. This is a dependency property.
		/// </summary>
		[Description("Gets or sets tile layer alpha level. Valid range is 0..255. This is a dependency property.")]
		[DefaultValue(typeof(byte), "255")]
		public byte AlphaLevel
		{
			get { return (byte)GetValue(AlphaLevelProperty); }
			set { SetValue(AlphaLevelProperty, value); }
		}

		/// <summary>
		/// Gets or sets FenteTo options. This is a dependency property.
		/// </summary>
		[Description("Gets or sets FenteTo options. This is a dependency property.")]
		public FenteToOptions FenteToOptions
		{
			get { return (FenteToOptions)GetValue(FenteToOptionsProperty); }
			set { SetValue(FenteToOptionsProperty, value); }
		}

		/// <summary>
		/// Gets or sets if layer is drawn above or below map. Default is above (true). This is a dependency property.
		/// </summary>
		[Description("Gets or sets if layer is drawn above or below map. Default is above (true). This is a dependency property.")]
		[DefaultValue(true)]
		public bool AboveVectorMap
		{
			get { return (bool)GetValue(AboveVectorMapProperty); }
			set { SetValue(AboveVectorMapProperty, value); }
		}

		/// <summary>
		/// Gets or sets layer type. This is a dependency property.
		/// </summary>
		[Description("Gets or sets layer type. This is a dependency property.")]
		[DefaultValue(LayerType.Street)]
		public LayerType Type
		{
			get { return (LayerType)GetValue(TypeProperty); }
			set { SetValue(TypeProperty, value); }
		}

		/// <summary>
		/// Gets or sets maximum zoom level. This is a dependency property.
		/// </summary>
		[Description("Gets or sets maximum zoom level. This is a dependency property.")]
		[DefaultValue(23)]
		public int MaxZoomLevel
		{
			get { return (int)GetValue(MaxZoomLevelProperty); }
			set { SetValue(MaxZoomLevelProperty, value); }
		}

		/// <summary>
		/// Gets or sets visible state. This is a dependency property.
		/// </summary>
		[Description("Gets or sets visible state. This is a dependency property.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return (bool)GetValue(VisibleProperty); }
			set { SetValue(VisibleProperty, value); }
		}

		/// <summary>
		/// Gets or sets if cache images to a file folder. Speeds up the tile fetching when using same zoom levels and regions. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if cache images to a file folder. Speeds up the tile fetching when using same zoom levels and regions. This is a dependency property.")]
		[DefaultValue(true)]
		public bool CacheImages
		{
			get { return (bool)GetValue(CacheImagesProperty); }
			set { SetValue(CacheImagesProperty, value); }
		}

		/// <summary>
		/// Gets cache fetch count. Use to enhance your cache usage. This is a dependency property.
		/// </summary>
		[Description("Gets cache fetch count. Use to enhance your cache usage. This is a dependency property.")]
		[DefaultValue(true)]
		public int CacheFetchCount
		{
			get { return (int)GetValue(CacheFetchCountProperty); }
		}

		/// <summary>
		/// Gets MapQuest server call count. This is a dependency property.
		/// </summary>
		[Description("Gets MapQuest server call count. This is a dependency property.")]
		public int MapQuestServerCallCount
		{
			get { return (int)GetValue(MapQuestServerCallCountProperty); }
		}
		#endregion

		/// <inheritdoc />
		protected override Freezable CreateInstanceCore()
		{
			return new TileLayer();
		}

		/// <inheritdoc />
		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			// The tile tables are shallow copies, so the clone shares Tile objects with the
			// source. The visible count starts at 0, and the next draw recomputes it.
			base.ClonePrivates(sourceFreezable);
			TileLayer source = sourceFreezable as TileLayer;
			this.LNB = source.LNB;
			this.ANB = source.ANB;
			this.m_latitudeSpan = source.m_latitudeSpan;
			this.m_latitude = source.m_latitude;
			this.m_longitude = source.m_longitude;
			this.m_longitudeSpan = source.m_longitudeSpan;
			this.m_viewHeight = source.m_viewHeight;
			this.m_viewWidth = source.m_viewWidth;
			this.m_pendingLatitudeSpan = source.m_pendingLatitudeSpan;
			this.m_pendingLatitude = source.m_pendingLatitude;
			this.m_pendingLongitude = source.m_pendingLongitude;
			this.m_pendingLongitudeSpan = source.m_pendingLongitudeSpan;
			this.m_pendingViewHeight = source.m_pendingViewHeight;
			this.m_pendingViewWidth = source.m_pendingViewWidth;
			this.TJB = source.TJB;
			this.XLB = (Hashtable)source.XLB.Clone();
			this.m_previousTiles = (Hashtable)source.m_previousTiles.Clone();
			this.QLB = source.QLB;
			this.m_requestedTileCount = source.m_requestedTileCount;
			this.m_visibleTileCount = 0;
			this.m_lastMinX = source.m_lastMinX;
			this.m_lastMinY = source.m_lastMinY;
			this.m_lastZoomLevel = source.m_lastZoomLevel;
			this.RLB = source.RLB;
			this.m_iCreateDelay = source.m_iCreateDelay;
			this.m_previousMaxX = source.m_previousMaxX;
			this.m_previousMaxY = source.m_previousMaxY;
			this.m_iZoomLevel = source.m_iZoomLevel;
			this.m_previousZoomLevel = source.m_previousZoomLevel;
			this.m_previousMinX = source.m_previousMinX;
			this.m_previousMinY = source.m_previousMinY;
			this.ULB = source.ULB;
			this.A = source.A;
			this.m_drawStopwatch = source.m_drawStopwatch;
			this.m_lastCreateTime = source.m_lastCreateTime;
		}

		/// <summary>
		/// A null value is replaced by fresh default options, so m_fenteToConfig is never null
		/// after this call.
		/// </summary>
		private void SetFenteToOptions(FenteToOptions options)
		{
			m_fenteToConfig = options;
			if (m_fenteToConfig == null) {
				m_fenteToConfig = new FenteToOptions(this);
			}
			else {
				m_fenteToConfig.SetSubNodeOwners(this);
			}
		}

		/// <summary>
		/// Tasks that lost their owner (for example after cloning or deserialization) are
		/// re-attached before EB is run.
		/// </summary>
		private  void UpdateTasks()
		{
			for (int i = 0; i < m_maxTaskCount; i++) {
				if (m_tasks[i] != null) {
					if (m_tasks[i].A == null) {
						m_tasks[i].O(this);
					}
					m_tasks[i].EB();
				}
			}
		}

		private  void UpdateLegendTexts()
		{
			if (m_fenteToConfig != null && m_fenteToConfig.m_fenteToLegendBox != null) {
				m_fenteToConfig.m_fenteToLegendBox.m_strTitle = m_layerType.ToString();
				switch (m_layerType) {
				case LayerType.Humidity:
					m_fenteToConfig.m_fenteToLegendBox.m_strUnits = "%";
					break;
				case LayerType.Pressure:
					m_fenteToConfig.m_fenteToLegendBox.m_strUnits = "mb";
					break;
				case LayerType.TemperatureWithContours:
					m_fenteToConfig.m_fenteToLegendBox.m_strTitle = "Temperature w/ contours";
					m_fenteToConfig.m_fenteToLegendBox.m_strUnits = "C";
					break;
				case LayerType.Temperature:
					m_fenteToConfig.m_fenteToLegendBox.m_strUnits = "C";
					break;
				default:
					m_fenteToConfig.m_fenteToLegendBox.m_strUnits = "";
					break;
				}
			}
		}

		
		/// <summary>
		/// Removes tiles that are outside the visible area.
		/// </summary>
		public void RemoveNonvisibleTiles()
		{
			// Note that QLD returns X as the column and Y as the row; miny holds the column and
			// minx the row despite their names. A margin of 3 tiles on each side is kept around
			// the visible area.
			Point m_pMin = Tile.QLD(m_longitude, m_latitude, m_iZoomLevel);
			int miny = m_pMin.X - 3;
			int minx = m_pMin.Y - 3;
			if (miny < 0) {
				miny = 0;
			}
			if (minx < 0) {
				minx = 0;
			}

			Point m_pMax = Tile.QLD(m_longitude + m_longitudeSpan, m_latitude - m_latitudeSpan, m_iZoomLevel);
			int m_x = m_pMax.X + 3 - miny + 1;
			int m_y = m_pMax.Y + 3 - minx + 1;
			Hashtable m_hashCopy = new Hashtable(m_x * m_y);

			// The kept range is clamped to the tile count at this zoom. Counts may still be
			// negative if the view lies outside the grid, in which case nothing is kept.
			int m_iMaxTileCount = Tile.SLD(m_iZoomLevel);
			if (m_iMaxTileCount < miny + m_x) {
				m_x = m_iMaxTileCount - miny;
			}
			if (m_iMaxTileCount < minx + m_y) {
				m_y = m_iMaxTileCount - minx;
			}

			int m_j, m_i, tileX, tileY;
			long m_key;

			lock (XLB) {
				for (m_j = 0; m_j < m_y; m_j++) {
					for (m_i = 0; m_i < m_x; m_i++) {
						tileX = m_i + miny;
						tileY = m_j + minx;
						m_key = Tile.GLD(tileX, tileY, m_iZoomLevel);
						if (XLB.ContainsKey(m_key)) {
							Tile m_tile = XLB[m_key] as Tile;
							m_hashCopy.Add(m_key, m_tile);
						}
					}
				}

				// The table is refilled with the kept tiles, so the table and its lock stay the
				// same object.
				XLB.Clear();
				foreach (DictionaryEntry entry in m_hashCopy) {
					XLB.Add(entry.Key, entry.Value);
				}
			}

			ReleaseInstanceSets();
		}

		private void ReleaseInstanceSets()
		{
			while (0 < m_instanceSets.Count) {
				var m_instanceSet = m_instanceSets[0];
				if (m_instanceSet != null) {
					ULB.ZH.B.m_rd.KH(m_instanceSet);
				}

				m_instanceSets.RemoveAt(0);
			}
		}

		/// <summary>
		/// This may run from the finalizer, so every step tolerates partly initialized state, and
		/// each timer teardown swallows its own exceptions. The m_bDisposed flag makes repeated
		/// calls do nothing.
		/// </summary>
		internal void WJD()
		{
			if (m_bDisposed) {
				return;
			}
			m_bDisposed = true;
			AppDomain.CurrentDomain.UnhandledException -= handleUnhandled;

			try {
				StopDrawTimer();
				m_timerDraw.Tick -= m_timerDraw_Tick;
			}
			catch { }

			try {
				if (m_timerPendingCreate != null) {
					m_timerPendingCreate.Stop();
					m_timerPendingCreate.Elapsed -= m_timerPendingCreate_Elapsed;
				}
			}
			catch { }

			try {
				if (m_timerFenteToRefresh != null) {
					m_timerFenteToRefresh.Elapsed -= m_timerFenteToRefresh_Elapsed;
					m_timerFenteToRefresh.Stop();
				}
			}
			catch { }

			// Tasks are handled before tiles are released, so no worker delivers a tile into a
			// table that is being torn down.
			if (m_tasks != null) {
				int m_taskCount = m_tasks.Length;
				for (Int32 i = 0; i < m_taskCount; i++) {
					if (m_tasks[i] != null) {
						m_tasks[i].AB();
						m_tasks[i].Q();
					}
				}
			}

			if (XLB != null) {
				lock (XLB) {
					foreach (DictionaryEntry entry in XLB) {
						Tile m_tile = entry.Value as Tile;
						if (m_tile != null) {
							m_tile.WJD(true);
						}
					}
				}
			}

			if (m_previousTiles != null) {
				foreach (DictionaryEntry entry in m_previousTiles) {
					Tile m_tile = entry.Value as Tile;
					if (m_tile != null) {
						m_tile.WJD(true);
					}
				}
			}

			if (ULB != null && ULB.GJ != null) {
				ULB.GJ.Remove(this);
				if (ULB.ZH != null && ULB.ZH.B != null && ULB.ZH.B.m_rd != null && m_instanceSets != null) {
					while (0 < m_instanceSets.Count) {
						var m_instanceSet = m_instanceSets[0];
						if (m_instanceSet != null) {
							ULB.ZH.B.m_rd.KH(m_instanceSet);
						}

						m_instanceSets.RemoveAt(0);
					}
				}
			}

			if (m_fenteToConfig != null) {
				m_fenteToConfig.Dispose();
			}
		}

		/// <summary>
		/// This also raises the process-wide HTTP connection limit to 50 for every ServicePoint
		/// created afterwards. Tile requests from several tasks therefore do not queue behind the
		/// default limit.
		/// </summary>
		private void InitializeLayer()
		{
			ServicePointManager.DefaultConnectionLimit = 50;

			AppDomain.CurrentDomain.UnhandledException -= handleUnhandled;
			AppDomain.CurrentDomain.UnhandledException += handleUnhandled;

			// One task is used per processor, minus one, optionally capped by MVC, with a minimum
			// of 1. On 8 cores with no cap this gives 7 tasks.
			this.m_activeTaskCount = Environment.ProcessorCount - 1;
			int m_threads = LightningChart.MVC();
			if (0 < m_threads && m_threads < this.m_activeTaskCount) {
				this.m_activeTaskCount = m_threads;
			}
			if (this.m_activeTaskCount < 1) {
				this.m_activeTaskCount = 1;
			}
			this.m_maxTaskCount = this.m_activeTaskCount;
			this.m_tasks = new JC[this.m_activeTaskCount];
			for (int i = 0; i < this.m_activeTaskCount; i++) {
				this.m_tasks[i] = new JC(this, i);
			}
			this.m_nextTaskIndex = 0;
			this.m_stateLock = new object();

			if (m_fenteToConfig == null) {
				m_fenteToConfig = new FenteToOptions(this);
				this.SetCurrentValue(FenteToOptionsProperty, m_fenteToConfig);
			}

			if (m_bingOptions == null) {
				m_bingOptions = new BingOptions(this);
			}
		 
			this.XLB = new Hashtable();
			this.m_previousTiles = new Hashtable();

			if (m_timerPendingCreate == null) {
				m_timerPendingCreate = new System.Timers.Timer(1000);
			}
			// Removing the handler before adding it keeps repeated initialization from attaching
			// the handler twice.
			m_timerPendingCreate.Elapsed -= m_timerPendingCreate_Elapsed;
			m_timerPendingCreate.Elapsed += m_timerPendingCreate_Elapsed;

			if (m_timerDraw == null) {
				m_timerDraw = new System.Windows.Forms.Timer();
			}
			m_timerDraw.Tick -= m_timerDraw_Tick;
			m_timerDraw.Tick += m_timerDraw_Tick;

			this.m_drawStopwatch = new Stopwatch();
			this.ANB = DateTime.Now;
			this.m_lastCreateTime = new DateTime(0);
			this.m_instanceSets = new List<InstanceSet>();
			this.SetCurrentValue(FenteToOptionsProperty, m_fenteToConfig);
			SetSubNodeOwners(this);
		}

		private  void handleUnhandled(object obj, UnhandledExceptionEventArgs args)
		{
		}

		/// <summary>
		/// Gets current zoom level.
		/// </summary>
		/// <returns>Current zoom level.</returns>
		public int GetZoomLevel()
		{
			return m_iZoomLevel;
		}

		internal void XJD(double latitude, double longitude, double latitudeSpan, double longitudeSpan, double viewWidth, double viewHeight)
		{
			if (XLB == null) {
				InitializeLayer();
			}

			// m_lastZoomLevel is compared with the current level, so a reset to -1 (as in
			// TypeChanged) forces recomputation even when the area is unchanged.
			bool m_sameBoundaries = (m_latitude == latitude && m_longitude == longitude && m_latitudeSpan == latitudeSpan && m_longitudeSpan == longitudeSpan && m_viewWidth == viewWidth && m_viewHeight == viewHeight && m_lastZoomLevel == m_iZoomLevel);
			// Weather layers with real-time refresh fall through even for an unchanged area, so
			// they can refetch once the refresh interval has elapsed.
			bool m_bUpate = (m_layerType != LayerType.Satellite && m_layerType != LayerType.Street && m_fenteToConfig.m_bRealTime && 0 < m_fenteToConfig.m_iRefreshInterval);
			if (m_sameBoundaries && m_bUpate == false) {
				if (TJB == UH.A && m_timerPendingCreate != null) {
					m_timerPendingCreate.Stop();
				}
				return;
			}

			// No need to recalculate tiles when tiles are fetched. If calculated, FQB is not called.
			if (TJB == UH.F) {
				return;
			}

			DateTime m_Now = DateTime.Now;
			TimeSpan ts = new TimeSpan(m_Now.Ticks - m_lastCreateTime.Ticks);
			if (m_sameBoundaries) {
				// m_iRefreshInterval is in seconds. For example, 60 means an unchanged area is
				// refetched at most every 60000 ms.
				if (m_bUpate && ts.TotalMilliseconds < m_fenteToConfig.m_iRefreshInterval * 1000) {
					return;
				}
			}

			lock (XLB)
			lock (m_stateLock) {
				// While creating (C) or already pending (B), only the latest requested area is
				// stored, and creation is left to the pending timer. That way rapid zooming
				// triggers one creation after the last change.
				if (TJB == UH.C || TJB == UH.B) { // Allow the layer to update to latest state.
					TJB = UH.B;
					m_pendingLatitude = latitude;
					m_pendingLongitude = longitude;
					m_pendingLatitudeSpan = latitudeSpan;
					m_pendingLongitudeSpan = longitudeSpan;
					m_pendingViewWidth = viewWidth;
					m_pendingViewHeight = viewHeight;
					TimeSpan m_pendingTime = new TimeSpan(m_Now.Ticks - m_lastCreateTime.Ticks);

					int m_proposedZoomLevel = HKD(latitude, longitude, latitude + latitudeSpan, longitude + longitudeSpan, viewWidth, viewHeight);
					// A zoom change makes every cached tile the wrong size, so those tiles are
					// released at once rather than waiting for the timer.
					if (m_iZoomLevel != m_proposedZoomLevel) {
						// Zoom level changed.
						lock (XLB) {
							RemoveTiles(XLB);
						}
					}
					// Both branches restart the timer and return. Creation always waits for the
					// timer, whatever the elapsed time.
					if (m_pendingTime.TotalMilliseconds < m_iCreateDelay) {
						RestartPendingCreateTimer(); // Delay the actual creation of the tile if wanted.
						return;
					} else {
						RestartPendingCreateTimer();
						return; // So that zooming etc. does not get too laggy.
					}
				} else if (TJB == UH.F) {
					m_pendingLatitude = latitude;
					m_pendingLongitude = longitude;
					m_pendingLatitudeSpan = latitudeSpan;
					m_pendingLongitudeSpan = longitudeSpan;
					m_pendingViewWidth = viewWidth;
					m_pendingViewHeight = viewHeight;

					TimeSpan m_weatherTimeSpan = new TimeSpan(m_Now.Ticks - m_lastCreateTime.Ticks);
					if (m_weatherTimeSpan.TotalSeconds < m_fenteToConfig.m_iRefreshInterval) {
						// We need to wait second(s) before refetch.
						return;
					} else {
						TJB = UH.A;
					}
				}
			}
			CreateTiles(latitude, longitude, latitudeSpan, longitudeSpan, viewWidth, viewHeight);
		}

		private void RestartPendingCreateTimer()
		{
			if (m_timerPendingCreate == null) {
				m_timerPendingCreate = new System.Timers.Timer(1000);	// 1 second.
				m_timerPendingCreate.Elapsed += m_timerPendingCreate_Elapsed;
				m_timerPendingCreate.Start();
			} else {
				m_timerPendingCreate.Stop();
				m_timerPendingCreate.Start();
			}
		}
		
		private void CreateTiles(double latitude, double longitude, double latitudeSpan, double longitudeSpan, double viewWidth, double viewHeight)
		{
			UH m_startState = UH.A;
			// Creation runs only when the state is not already C. Setting C under the lock turns
			// away a second concurrent CreateTiles call.
			lock (m_stateLock) {
				if (TJB == UH.C) {
					return;
				}

				TJB = UH.C;		// First time so we can run.
				m_startState = TJB;
			}

			m_latitude = latitude;
			m_longitude = longitude;
			m_latitudeSpan = latitudeSpan;
			m_longitudeSpan = longitudeSpan;
			m_viewWidth = viewWidth;
			m_viewHeight = viewHeight;

			// The zoom level is clamped in a fixed order: raised to at least 5, forced to 5 for a
			// whole-world span, then capped at m_iMaxZoomLevel. Because the cap comes last, a
			// MaxZoomLevel below 5 still wins over the floor.
			m_iZoomLevel = HKD(latitude, longitude, latitude + latitudeSpan, longitude + longitudeSpan, viewWidth, viewHeight);
			if (m_iZoomLevel < 5) {
				m_iZoomLevel = 5; // MapQuest level 5 is approx. 1 degree (natural world). So we never need lower level (0..4) tiles.
			}
			if (180 <= latitudeSpan || 360 <= longitudeSpan) {
				m_iZoomLevel = 5; // MapQuest level 5. Max value for world showing.
			}
			if (m_iMaxZoomLevel < m_iZoomLevel) {
				m_iZoomLevel = m_iMaxZoomLevel;
			}

			// Despite its name, isStreetMap is true for the weather layer types, that is,
			// everything except Street and Satellite. Those layers are fetched by a single task.
			bool isStreetMap = (this.m_layerType != LayerType.Satellite && this.m_layerType != LayerType.Street);
			if (isStreetMap) {
				m_activeTaskCount = 1;
			}

			Tile.OLD(m_iZoomLevel);	// Fast tile size calculation.

			int m_maxTilesInThisZoomLevel = 1 << m_iZoomLevel;
			Point m_top_left_tile = Tile.QLD(longitude, latitude, m_iZoomLevel);
			int m_x = m_top_left_tile.X;
			int m_y = m_top_left_tile.Y;
			if (m_x < 0) {
				m_x = 0;
			}
			if (m_y < 0) {
				m_y = 0;
			}
			// Despite their names, bottomLat holds the right-edge longitude and leftLon holds the
			// bottom-edge latitude. They are passed to QLD in that order, longitude first.
			double bottomLat = longitude + longitudeSpan;
			double leftLon = latitude - latitudeSpan;
			if (180 < bottomLat) {
				bottomLat = 180;
			}
			// Pushing the bottom latitude just past the Mercator limit keeps QLD from mapping it
			// into a row beyond the last valid one. About 85.05 degrees is derived from
			// atan(sinh(pi)).
			if (leftLon < -m_maxLatitude) {
				leftLon = -m_maxLatitude - 0.01;
			}
			Point m_bottom_right_tile = Tile.QLD(bottomLat, leftLon, m_iZoomLevel);
			// This is a count of tiles, not an end index. It is inclusive of both corner tiles, so
			// tiles 3..6 give 4.
			int m_xMax = m_bottom_right_tile.X + 1 - m_x;
			int m_yMax = m_bottom_right_tile.Y + 1 - m_y;

			List<PointInt> m_neededTileCoords;
			m_neededTileCoords = new List<PointInt>(m_xMax * m_yMax);

			// On a zoom change the whole visible grid is requested again and the cache is emptied.
			// At the same zoom, only tiles that are missing or marked C or J are requested, and
			// only when the top-left tile has moved.
			if (m_lastZoomLevel != m_iZoomLevel) {
				// Zoom level changed, need to recalculate tiles.
				m_lastZoomLevel = m_iZoomLevel;

				lock (XLB) {
					XLB.Clear();
				}

				m_tileColumnCount = m_xMax;
				m_tileRowCount = m_yMax;

				int l_xMax = m_x + m_xMax;
				int l_yMax = m_y + m_yMax;
				// The clamp to 2^zoom keeps indices inside the tile grid. At zoom 5, for example,
				// only indices 0..31 exist.
				if (m_maxTilesInThisZoomLevel < l_xMax) {
					l_xMax = m_maxTilesInThisZoomLevel;
				}
				if (m_maxTilesInThisZoomLevel < l_yMax) {
					l_yMax = m_maxTilesInThisZoomLevel;
				}

				for (int i = m_x; i < l_xMax; i++) {
					for (int j = m_y; j < l_yMax; j++) {
						// Skip creation of tiles which are outside from max. bounds. Comparison is tied to WGS84 datum, so values greater/less than 180/-85S cause illegal boundaries.
						PointDouble2D m_YInM = Tile.RLD(i, j, m_iZoomLevel);
						// Tiles whose corner lies outside longitude [-180,180) or outside the
						// projection's latitude band are skipped, so no request is made for an
						// illegal tile.
						if (m_YInM.X < -180.0 || 180.0 <= m_YInM.X || m_YInM.Y <= -m_maxLatitude || m_maxLatitude < m_YInM.Y) {
							continue;
						}
						m_neededTileCoords.Add(new PointInt(i, j));
					}
				}
				m_lastMinX = m_x;
				m_lastMinY = m_y;
			} else if (m_lastZoomLevel == m_iZoomLevel) {
				// Fragmented, more complicated process. .. .
				int m_dx = m_x - m_lastMinX;
				int m_dy = m_y - m_lastMinY;

				m_lastMinX = m_x;
				m_lastMinY = m_y;

				int l_xMax = m_x + m_xMax;
				int l_yMax = m_y + m_yMax;
				// A pan that stays within the same top-left tile requests nothing new. The draw
				// pass in SBD picks up any gaps instead.
				if (m_dx != 0 || m_dy != 0) {
					if (m_maxTilesInThisZoomLevel < l_xMax) {
						l_xMax = m_maxTilesInThisZoomLevel;
					}
					if (m_maxTilesInThisZoomLevel < l_yMax) {
						l_yMax = m_maxTilesInThisZoomLevel;
					}

					for (int i = m_x; i < l_xMax; i++) {
						for (int j = m_y; j < l_yMax; j++) {
							// Skip creation of tiles which are outside from max. bounds. Comparison is tied to WGS84 datum, so values greater/less than 180/-85S cause illegal boundaries.
							PointDouble2D m_YInM = Tile.RLD(i, j, m_iZoomLevel);
							if (m_YInM.X < -180.0 || 180.0 <= m_YInM.X || m_YInM.Y <= -m_maxLatitude || m_maxLatitude < m_YInM.Y) {
								continue;
							}

							long m_key = Tile.GLD(i, j, m_iZoomLevel);
							if (!XLB.ContainsKey(m_key)) {
								m_neededTileCoords.Add(new PointInt(i, j));
							} else {
								Tile t = XLB[m_key] as Tile;
								if (t.EOB == Tile.TI.C || t.EOB == Tile.TI.J) {
									m_neededTileCoords.Add(new PointInt(i, j));
								}
							}
						}
					}
				}
			}
			int m_neededTileCount = m_neededTileCoords.Count;
			m_requestedTileCount = m_neededTileCount;

			// Create new tiles.
			int m_zoomLevel = m_iZoomLevel;
			LayerType m_layerType = this.m_layerType;
			// While a create is pending (state B), tiles are computed but not dispatched. The
			// pending timer then re-runs creation with the latest area.
			if (0 < m_neededTileCount && m_startState != UH.B) {
				// Add tiles to non running sets.
				DateTime m_now = DateTime.Now;

				// Clear task states.
				foreach (JC m_task in m_tasks) {
					// Tiles are spread round-robin over the active tasks starting at task 0. With
					// 3 tasks, tiles 0..4 go to tasks 0,1,2,0,1.
					m_task.T(false);
				}

				m_nextTaskIndex = 0;
				for (Int32 i = 0; i < m_neededTileCount; i++) {
					PointInt m_p = m_neededTileCoords[i];
					if (IsValidTileIndex(m_zoomLevel, m_p.X, m_p.Y)) {
						Tile m_tile = new Tile(this, m_nextTaskIndex, m_now, m_p.X, m_p.Y, m_zoomLevel, m_layerType);
						m_tasks[m_nextTaskIndex].P(m_tile);
						// The modulus uses m_activeTaskCount, not m_maxTaskCount. For weather
						// layers this is 1, so every tile goes to task 0.
						m_nextTaskIndex = (m_nextTaskIndex + 1) % m_activeTaskCount;
					} else {
						// Wrong zoom level index.
						continue;
					}
				}

				this.m_lastCreateTime = m_now;
				bool dataLayer = isStreetMap && m_fenteToConfig.m_bRealTime && 0 < m_fenteToConfig.m_iRefreshInterval;
				if (0 < m_neededTileCoords.Count) {
					if (dataLayer) {
						ANB = DateTime.Now;	// Reset server fetch timer.
					}
				}

				foreach (JC m_task in m_tasks) {
					// Trigger vitals to load new tile(s).
					m_task.V();
				}

				m_drawStopwatch.Reset();
				m_drawStopwatch.Start();
			}

			// This always returns to state A, even when no tiles were needed, so the next XJD call
			// is not blocked by C.
			lock (m_stateLock) {
				TJB = UH.A;
			}
		}

		/// <summary>
		/// This checks against the layer's current zoom level, not the zoomLevel argument. An index
		/// equal to 2^zoom also passes.
		/// </summary>
		private bool IsValidTileIndex(int zoomLevel, int x, int y)
		{
			if (x < 0 || y < 0) {
				return false;
			}
			int numTilesAtThisZoomLevel = 1 << m_iZoomLevel;
			if (numTilesAtThisZoomLevel < x || numTilesAtThisZoomLevel < y) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// A tile is ready only when it is state F, matches the requested zoom, type and position,
		/// and has a bitmap.
		/// </summary>
		private bool IsTileReady(Tile tile, int x, int y, int zoomLevel, LayerType layerType)
		{
			return tile != null
				   && tile.EOB == Tile.TI.F
				   && tile.NMB == zoomLevel
				   && tile.RR == layerType
				   && tile.XNB == x
				   && tile.YNB == y
				   && tile.ZDB != null;
		}

		private void RemoveTiles(Hashtable tiles)
		{
			// An empty table returns before taking the lock.
			if (tiles.Keys.Count < 1) {
				return;
			}

			lock (tiles) {
				var m_iterator = tiles.Values.GetEnumerator();
				while (m_iterator.MoveNext()) {
					Tile m_tile = m_iterator.Current as Tile;
					if (m_tile != null) {
						//  Remove state.
						RemoveTile(m_tile);
					}
				}
			}
		}

		/// <summary>
		/// The tile is taken off its task's queue before its resources are released, so the task
		/// does not use a released tile.
		/// </summary>
		private void RemoveTile(Tile tile)
		{
			if (tile != null) {
				m_tasks[tile.FNB].U(tile);
				tile.WJD(true);
				tile.TLD();
			}
		}

		/// <summary>
		/// This fires on a timer thread. Only a pending (B) request is replayed, and the state is
		/// reset to A first so that XJD does not just queue it again.
		/// </summary>
		private  void m_timerPendingCreate_Elapsed(object sender, ElapsedEventArgs e)
		{
			bool m_NeedsUpdate = false;
			lock (m_stateLock) {
				if (TJB == UH.B) {
					m_timerPendingCreate.Stop();
					TJB = UH.A;
					m_NeedsUpdate = true;
				}
			}
			if (m_NeedsUpdate) {
				XJD(m_pendingLatitude, m_pendingLongitude, m_pendingLatitudeSpan, m_pendingLongitudeSpan, m_pendingViewWidth, m_pendingViewHeight);
			}
		}

		/// <summary>
		/// This is called when a task finishes a tile, and it may run on a worker thread. Any older
		/// entry with the same key is replaced.
		/// </summary>
		internal void AHD(Tile tile)
		{
			lock (XLB) {
				StopDrawTimer();
				long m_id = tile.HLD();
				XLB.Remove(m_id);
	
				// A tile fetched for a previous zoom level or layer type is dropped rather than
				// stored, but a redraw is still scheduled.
				if (tile.NMB != m_iZoomLevel || tile.RR != m_layerType) {
					//	The tile is not anymore relevant to this Tile fetch.
					StartDrawTimer();
					return;
				}
				// Add to list.
				XLB.Add(m_id, tile);
				if (m_timerPendingCreate != null) {
					m_timerPendingCreate.Stop();
				}

				// When the cache holds more than four times the visible tile count, the next
				// Direct3D draw prunes tiles outside the view. For example, 20 visible tiles
				// trigger pruning above 80 cached.
				if (0 < m_visibleTileCount && m_visibleTileCount * 4 < XLB.Count) {
					m_bRemoveNonvisible = true;
				}

				int m_queue = 0;		// Number of tiles taking processing atm (getting cached/fetched/parsed/generated etc.)
				foreach (JC m_tTask in m_tasks) {
					m_queue += m_tTask.FB();
				}
				// When every task queue is empty, a pending request is run now; otherwise the
				// layer is drawn quickly (every 50 ms) and instance sets are released. While
				// fetching, a draw is forced after TLB ms, and otherwise redraws slow down to 2500
				// ms.
				if (m_queue <= 0) {
					bool bcreate = false;
					lock (m_stateLock) {
						bcreate = TJB == UH.B;
						TJB = UH.A;
					}
					if (bcreate) {
						XJD(m_pendingLatitude, m_pendingLongitude, m_pendingLatitudeSpan, m_pendingLongitudeSpan, m_pendingViewWidth, m_pendingViewHeight);
					} else {
						m_timerDraw.Interval = 50;	// Draw at this speed.
						StartDrawTimer();
						ReleaseInstanceSets();
					}
				} else if (TLB < m_drawStopwatch.ElapsedMilliseconds) {
					m_drawStopwatch.Reset();
					m_drawStopwatch.Start();
					m_timerDraw.Interval = 50;	// Draw at this speed.
					StartDrawTimer();
				} else if (TJB == UH.B) {
					if (m_timerPendingCreate == null) {
						m_timerPendingCreate = new System.Timers.Timer(1000);	// 1 second.
						m_timerPendingCreate.Elapsed += m_timerPendingCreate_Elapsed;
					}
					m_timerPendingCreate.Start();
				} else {
					m_timerDraw.Interval = 2500;       // Draw less often, tiles are fetching/parsing/rendering at background, can be super heavy for the application.
					StartDrawTimer();
				}
			}
		}

		private  void StopDrawTimer()
		{
			// The Windows Forms timer must be toggled on the dispatcher thread, because tile
			// completions arrive from worker threads.
			if (ULB == null || ULB.B == null || m_timerDraw == null) {
				// Not talking to real instance.
				return;
			}

			// Might be too early to draw because tile data is fetched after zoom, rotate etc. change.
			if (ULB.B.Dispatcher.CheckAccess() == false) {
				ULB.B.Dispatcher.BeginInvoke((System.Windows.Forms.MethodInvoker)DisableDrawTimer);
			} else {
				m_timerDraw.Enabled = false;
			}
		}

		private void StartDrawTimer()
		{
			if (m_timerDraw == null) {
				m_timerDraw = new System.Windows.Forms.Timer();
				m_timerDraw.Tick += m_timerDraw_Tick;
			}

			// This check reads ZH, but the dispatcher call below uses ULB.B.
			if (ULB == null || ULB.ZH == null || ULB.ZH.B == null) {
				// Not talking to real instance.
				return;
			}

			if (ULB.B.Dispatcher.CheckAccess() == false) {
				ULB.B.Dispatcher.BeginInvoke((System.Windows.Forms.MethodInvoker)EnableDrawTimer);
			} else {
				m_timerDraw.Enabled = true;
			}
		}
	
		private  void m_timerDraw_Tick(object sender, EventArgs e)
		{
			// While a draw is already in progress, the tick only retries after 1000 ms, so draws
			// do not stack up.
			lock (m_timerDraw) {
				m_timerDraw.Enabled = false;
			
				if (m_bDrawing) {
					// Slow down.
					m_timerDraw.Interval = 1000;
					m_timerDraw.Enabled = true;
					return;
				}

				m_bDrawing = true;
			}

			ChildPropertyChanged(this, this, 0u, "");

			// Allow other invokes to set.
			m_bDrawing = false;
		}

		/// <summary>
		/// Picks the lowest zoom level, scanning upward from 0, at which one tile's span times the
		/// number of tiles that fit across the view is no more than 1.2 times the requested degree
		/// span on either axis. If no level up to m_iMaxZoomLevel qualifies, the maximum level is
		/// returned.
		/// </summary>
		internal int HKD(double lat1, double lon1, double lat2, double lon2, double viewWidth, double viewHeight)
		{
			double m_w = lon2 - lon1;			// deg.
			double m_h = lat2 - lat1;			// deg.

			double m_t_w = viewWidth / Tile.WNB;
			double m_t_h = viewHeight / Tile.WNB;

			for (Int32 Zm = 0; Zm <= m_iMaxZoomLevel; Zm++) {
				double m_tile_size = Tile.OLD(Zm);
				// The 1.2 factor lets a level be accepted while the tiles still cover up to 20%
				// more than the view. Width is tested first, so the first level at which either
				// axis fits wins.
				if (m_tile_size * m_t_w <= m_w * 1.2f) {	// Use diameter so c_tile will change faster.
					// Map quest algo.
					return Zm;
				} else if (m_tile_size * m_t_h <= m_h * 1.2f) {
					// Map quest algo.
					return Zm;
				}
			}

			return m_iMaxZoomLevel;
		}

		internal void SBD(bool bDirect3D)
		{
			try {
				if (bDirect3D) {
					if (m_bRemoveNonvisible) {
						m_bRemoveNonvisible = false;
						RemoveNonvisibleTiles();
					}
				}

				// Drawing is skipped when hidden, detached, before any tile grid exists, or in
				// state G. A G state is reset to A here so that it applies to one pass only.
				if (m_bVisible == false || ULB == null || ULB.ZH == null || ULB.ZH.B == null || m_tileColumnCount <= 0 || m_tileRowCount <= 0 || TJB == UH.G) {
					lock (m_stateLock) {
						if (TJB == UH.G) {
							TJB = UH.A;
						}
					}
					return;
				}

				// Drawing happens only on the chart's dispatcher thread. Calls from other threads
				// return silently.
				if (ULB.B.Dispatcher.CheckAccess() == false) {
					return;
				}

				RectangleF m_rectangle = new RectangleF();
				LightningChart m_modelView = ULB.ZH.B;
				int m_zoomLevel = this.m_iZoomLevel;
				LayerType m_layerType = this.m_layerType;
				Point m_top_left_tile = Tile.QLD(m_longitude, m_latitude, m_zoomLevel);
				int m_x = m_top_left_tile.X;
				int m_y = m_top_left_tile.Y;

				// Start from area in Map.
				if (m_x < 0) {
					m_x = 0;
				}
				if (m_y < 0) {
					m_y = 0;
				}
				double bottomLat = m_longitude + m_longitudeSpan;
				double leftLon = m_latitude - m_latitudeSpan;
				if (180 < bottomLat) {
					bottomLat = 180;
				}
				if (leftLon < -m_maxLatitude) {
					leftLon = -m_maxLatitude - 0.01;
				}
				
				// Note that X is width (lon) and Y is height (lat).
				Point m_bottom_right_tile = Tile.QLD(bottomLat, leftLon, m_zoomLevel);
				int m_xMax = m_bottom_right_tile.X + 1 - m_x;
				int m_yMax = m_bottom_right_tile.Y + 1 - m_y;
				// This count is used by AHD to decide when to prune the cache.
				m_visibleTileCount = m_xMax * m_yMax; // Used to check
				bool m_bPleaseBuildAtleastTemp = false;
				int m_max_view_tile_index = 1 << m_zoomLevel;

				int m_x_index_max = m_x + m_xMax;
				int m_y_index_max = m_y + m_yMax;
				if (m_max_view_tile_index < m_x_index_max) {
					m_x_index_max = m_max_view_tile_index;
				}
				if (m_max_view_tile_index < m_y_index_max) {
					m_y_index_max = m_max_view_tile_index;
				}

				// max tile index in zoom level.
				AxisX m_axisX = ULB.AJ;
				AxisY m_axisY = ULB.ZI;
				int m_view_x_start_pos = Int32.MinValue;
				int m_view_y_start_pos = 0;
				int m_pre_tile_x_size_in_view = 0;
				int m_pre_tile_y_size_in_view = 0;
				// The per-column and per-row caches hold screen start and size, with
				// Int32.MaxValue marking "not computed". Drawing then falls back to converting
				// that tile's own coordinates.
				int[] m_tile_x_start_translation_cache = new int[m_x_index_max - m_x];
				int[] m_tile_x_width_translation_cache = new int[m_x_index_max - m_x];
				int[] m_tile_y_start_translation_cache = new int[m_y_index_max - m_y];
				int[] m_tile_y_width_translation_cache = new int[m_y_index_max - m_y];
				Int32 m_tx_count = m_tile_x_start_translation_cache.Length;
				Int32 m_ty_count = m_tile_y_start_translation_cache.Length;
				for (Int32 i = 0, m_max = Math.Max(m_tx_count, m_ty_count); i < m_max; i++) {
					if (i < m_tx_count) {
						m_tile_x_start_translation_cache[i] = Int32.MaxValue;
					}
					if (i < m_ty_count) {
						m_tile_y_start_translation_cache[i] = Int32.MaxValue;
					}
				}
				bool m_b_view_y_change_initial = false;
				bool m_bReversedX = m_axisX.m_bReversed;
				bool m_bReversedY = m_axisY.m_bReversed;

				// Build support table for translation/scale/rotation calculations.
				for (int j = m_y; j < m_y_index_max; j++) {
					Tile m_tile = null;
					// Resetting the start for each row means every row's x-positions chain from
					// its first present tile. A missing tile breaks the chain, and the next tile
					// re-anchors on its own longitude.
					m_view_x_start_pos = Int32.MinValue;

					for (int i = m_x; i < m_x_index_max; i++) {
						long m_key = Tile.GLD(i, j, m_zoomLevel);
						if (XLB.ContainsKey(m_key)) {
							Tile t = XLB[m_key] as Tile;
							if (t == null) {
								// Call for important render, fetch image from hard if not existing.
								if (false == m_tasks[t.FNB].DB(ANB, t)) {													// Just fetch the image for later use.
									// No hard image available.
									if (t.ZDB == null) {
										m_bPleaseBuildAtleastTemp = t.EOB != Tile.TI.C;// Fix for slow cached images. true condition;
										m_view_x_start_pos = Int32.MinValue;// Special processing needed. Not all data avail.
									}
								}
								continue; // Next Point.
							} else {
								if (m_b_view_y_change_initial == false) {
									m_b_view_y_change_initial = true;
									// Calc view coords for the tile.
									m_view_y_start_pos = (int)(m_axisY.ValueToCoord(t.m_lat) - 0.5f);
								}
								if (m_tile == null) {
									m_tile = t;
								}

								// Calc view coords for the tile.
								int m_x_value_view_pos = (int)m_axisX.ValueToCoord(t.m_lon);

								// Gap not found.
								if (m_view_x_start_pos == Int32.MinValue) {
									m_view_x_start_pos = m_x_value_view_pos;
								} else {
									if (m_bReversedX) {
										m_view_x_start_pos -= m_pre_tile_x_size_in_view;
									} else {
										m_view_x_start_pos += m_pre_tile_x_size_in_view;
									}
								}

								// Important part, real region size when zooming in/out.
								int m_tile_pre_gap;
								if (m_bReversedX) {
									m_tile_pre_gap = m_view_x_start_pos - m_x_value_view_pos;
									m_pre_tile_x_size_in_view = (int)(m_axisX.ValueToCoord(t.m_lon - t.UNB) - m_view_x_start_pos);
								} else {
									// Adding the gap to the width stretches a tile to close
									// sub-pixel rounding gaps against its predecessor, so tiles do
									// not show seams when zoomed.
									m_tile_pre_gap = m_x_value_view_pos - m_view_x_start_pos;
									m_pre_tile_x_size_in_view = (int)(m_axisX.ValueToCoord(t.m_lon + t.UNB) - m_view_x_start_pos);
								}
								m_pre_tile_x_size_in_view += m_tile_pre_gap;

								// Allow once to skip.
								Int32 m_tile_x_index = i - m_x;
								if (m_bReversedX) {
									m_tile_x_start_translation_cache[m_tile_x_index] = m_view_x_start_pos - m_pre_tile_x_size_in_view;
								} else {
									m_tile_x_start_translation_cache[m_tile_x_index] = m_view_x_start_pos;
								}

								m_tile_x_width_translation_cache[m_tile_x_index] = m_pre_tile_x_size_in_view;
							}
						} else {
							// New tile not in system (state change zoom etc.)
							m_view_x_start_pos = Int32.MinValue;
							m_bPleaseBuildAtleastTemp = true;
							continue;
						}
					}

					// Allow once to skip.
					Int32 m_tile_y_index = j - m_y;
					if (m_b_view_y_change_initial) {
						m_tile_y_start_translation_cache[m_tile_y_index] = m_view_y_start_pos;
					}

					if (m_tile != null) {
						// Real region size when zooming in/out.
						if (m_bReversedY) {
							m_pre_tile_y_size_in_view = (int)(m_view_y_start_pos - m_axisY.ValueToCoord(m_tile.m_lat - m_tile.VNB) - 0.5f);
						} else {
							m_pre_tile_y_size_in_view = (int)(m_axisY.ValueToCoord(m_tile.m_lat - m_tile.VNB) - m_view_y_start_pos - 0.5f);
						}
					} else {
						// Try to fetch the y-location nicely (too few tile fragments if zoomed out).
						PointDouble2D m_p = Tile.RLD(0, j, m_zoomLevel);
						PointDouble2D m_p2 = Tile.RLD(0, j + 1, m_zoomLevel);
						m_view_y_start_pos = (int)m_axisY.ValueToCoord(m_p.Y);
						double m_tile_height_in_m = m_p.Y - m_p2.Y;
						if (m_bReversedY) {
							m_pre_tile_y_size_in_view = (int)(m_view_y_start_pos - m_axisY.ValueToCoord(m_p.Y - m_tile_height_in_m) - 0.5f);
						} else {
							m_pre_tile_y_size_in_view = (int)(m_axisY.ValueToCoord(m_p.Y - m_tile_height_in_m) - m_view_y_start_pos - 0.5f);
						}
					}
					m_tile_y_width_translation_cache[m_tile_y_index] = m_pre_tile_y_size_in_view;
					if (m_bReversedY) {
						m_view_y_start_pos -= m_pre_tile_y_size_in_view;
					} else {
						m_view_y_start_pos += m_pre_tile_y_size_in_view;
					}
				}

				if (bDirect3D) {
					m_modelView.m_rd.SetSamplerState(0, SamplerState.MinFilter, m_textureFilter);
					m_modelView.m_rd.SetSamplerState(0, SamplerState.MagFilter, m_textureFilter);
					m_modelView.m_rd.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);
				}

				// Check cache should be OK by previous foreach so we can skip checks.
				if (m_bCacheImages) {
					// Tiles from the last fully drawn grid are painted first as placeholders while
					// new tiles are missing. This only happens with caching on and under Direct3D.
					if (m_bPleaseBuildAtleastTemp) {
						if (bDirect3D) {
							for (int i = m_previousMinX; i < m_previousMaxX; i++) {
								for (int j = m_previousMinY; j < m_previousMaxY; j++) {
									long m_key = Tile.GLD(i, j, m_previousZoomLevel);
									if (m_previousTiles.ContainsKey(m_key)) {
										Tile m_tile = m_previousTiles[m_key] as Tile;
										lock (m_tile.BOB) {
											if (m_tile != null && m_tile.TT != null && m_tile.TT.G != null) {
												if (m_tile.TT.G.IsDisposed) {
													m_tile.VBD(false);
													continue;
												}

												if (m_tile.EOB == Tile.TI.J) {
													// This tile is lost.
													continue;
												}
												// This is only called when zooming out using instances rendered before. It does not matter if rendering is done outside current region.
												// Drawn instances are moved when background moves, rotates or zoom level is quite near the original size.
												// Calc view coords for the tile.
												m_view_y_start_pos = (int)(m_axisY.ValueToCoord(m_tile.m_lat) - 0.5f);
												m_view_x_start_pos = (int)m_axisX.ValueToCoord(m_tile.m_lon);

												// Important part, real region size when zooming in/out.
												m_pre_tile_y_size_in_view = (int)(m_axisY.ValueToCoord(m_tile.m_lat - m_tile.VNB) - m_view_y_start_pos - 0.5f);
												m_pre_tile_x_size_in_view = (int)(m_axisX.ValueToCoord(m_tile.m_lon + m_tile.UNB) - m_view_x_start_pos);

												if (bDirect3D) {
													m_modelView.m_rd.UH(m_tile.TT, m_view_x_start_pos, m_view_y_start_pos, m_pre_tile_x_size_in_view, m_pre_tile_y_size_in_view);
												} else {
													m_rectangle.Location = new PointF(m_view_x_start_pos, m_view_y_start_pos);
													m_rectangle.Size = new SizeF(m_pre_tile_x_size_in_view, m_pre_tile_y_size_in_view);
													DrawTileBitmap(m_rectangle, m_modelView, m_bReversedX, m_bReversedY, m_tile.ZDB);
												}
											}
										}
									}
								}
							}
						}
					}
				}
				m_pre_tile_y_size_in_view = 0;
				m_pre_tile_x_size_in_view = 0;
				Int32 m_drawTileCount = 0;
				List<Tile> m_NeedTiles = new List<Tile>();
				m_view_y_start_pos = 0;

				// Draw tiles at background layer with triple-d.
				Hashtable m_newTemp = new Hashtable(m_previousTiles.Count);
				bool m_changed = true;
				// Here i is the row and j the column, the reverse of the loop above. The GLD key
				// and the cache index both follow that swap.
				for (int i = m_y; i < m_y_index_max; i++) {
					for (int j = m_x; j < m_x_index_max; j++) {
						Tile m_tile = null;
						long m_key = Tile.GLD(j, i, m_zoomLevel);

						lock (XLB) {
							if (XLB.ContainsKey(m_key)) {
								m_tile = XLB[m_key] as Tile;
							}
						}

						// A missing tile is queued for fetching with task index -1. It gets a real
						// task index when it is dispatched below.
						if (m_tile == null) {
							// Create new tiles.
							Tile m_newTile = new Tile(this, -1, m_lastCreateTime, j, i, m_zoomLevel, m_layerType);
							m_NeedTiles.Add(m_newTile);
							m_changed = false;
						} else {
							if (IsTileReady(m_tile, j, i, m_zoomLevel, m_layerType)) {
								if (m_tile.EOB == Tile.TI.F) {
									m_newTemp.Add(m_key, m_tile);
								}
							} else {
								m_changed = false;
								m_NeedTiles.Add(m_tile);

								if (m_tile.ZDB == null) {
									continue;
								}
							}

							Int32 m_tile_x_index = j - m_x;
							if (m_tile_x_start_translation_cache[m_tile_x_index] != Int32.MaxValue) {
								m_view_x_start_pos = m_tile_x_start_translation_cache[m_tile_x_index];
								m_pre_tile_x_size_in_view = m_tile_x_width_translation_cache[m_tile_x_index];
							} else {
								// Valid tile without a translation cahce entry found. Do highly rare safe static calculations.
								m_view_x_start_pos = (int)m_axisX.ValueToCoord(m_tile.m_lon);
								if (m_bReversedX) {
									m_pre_tile_x_size_in_view = (int)(m_axisX.ValueToCoord(m_tile.m_lon + m_tile.UNB) - m_view_x_start_pos);
								} else {
									m_pre_tile_x_size_in_view = (int)(m_view_x_start_pos - m_axisX.ValueToCoord(m_tile.m_lon + m_tile.UNB));
								}
							}
							Int32 m_tile_y_index = i - m_y;
							if (m_tile_y_start_translation_cache[m_tile_y_index] != Int32.MaxValue) {
								m_view_y_start_pos = m_tile_y_start_translation_cache[m_tile_y_index];
								m_pre_tile_y_size_in_view = m_tile_y_width_translation_cache[m_tile_y_index];
							} else {
								// Valid tile without a translation cahce entry found. Do highly rare safe static calculations.
								m_view_y_start_pos = (int)m_axisY.ValueToCoord(m_tile.m_lat);
								if (m_bReversedY) {
									m_pre_tile_y_size_in_view = (int)(m_axisY.ValueToCoord(m_tile.m_lat + m_tile.VNB) - m_view_y_start_pos);
								} else {
									m_pre_tile_y_size_in_view = (int)(m_view_y_start_pos - m_axisY.ValueToCoord(m_tile.m_lat + m_tile.VNB));
								}
							}
							// Bottom coordinate is for bottom and not top.
							if (m_bReversedY) {
								m_view_y_start_pos -= m_pre_tile_y_size_in_view;
							}
							lock (m_tile.BOB) {
								if (bDirect3D) {
									lock (m_tile.AOB) {
										// The texture is rebuilt when the tile is flagged dirty
										// (ZNB), has no texture, or when the texture reports I.
										// Only tiles with a bitmap can be rebuilt.
										if (m_tile.ZNB || m_tile.TT == null || m_tile.TT.I) {
											if (m_tile.ZDB != null) {
												m_tile.VBD(false);
												m_tile.TT = m_modelView.m_rd.JH(m_tile.ZDB, 255, true);
												m_tile.ZNB = false;
											}
										}
										if (m_tile.TT != null) {
											m_drawTileCount++;
											m_rectangle.Location = new PointF(m_view_x_start_pos, m_view_y_start_pos);
											m_rectangle.Size = new SizeF(m_pre_tile_x_size_in_view, m_pre_tile_y_size_in_view);
											m_modelView.m_rd.UH(m_tile.TT, m_view_x_start_pos, m_view_y_start_pos, m_pre_tile_x_size_in_view, m_pre_tile_y_size_in_view, m_bReversedX, m_bReversedY);
										}
									}
								} else {
									m_rectangle.Location = new PointF(m_view_x_start_pos, m_view_y_start_pos);
									m_rectangle.Size = new SizeF(m_pre_tile_x_size_in_view, m_pre_tile_y_size_in_view);
									Image m_cloneImg = null;
									try {
										// Drawing works on a clone, because DrawTileBitmap flips
										// the image in place and may dispose it.
										m_cloneImg = (Bitmap)m_tile.ZDB.Clone();
										DrawTileBitmap(m_rectangle, m_modelView, m_bReversedX, m_bReversedY, m_cloneImg);
									} catch {
									} finally {
										if (m_cloneImg != null) {
											m_cloneImg.Dispose();
										}
									}
								}
							}
						}
					}
				}
				// The fallback set is updated only when every tile in view was ready, so
				// placeholders always come from one complete, consistent grid.
				if (m_changed && m_NeedTiles.Count == 0) {
					m_previousTiles.Clear();
					m_previousTiles = m_newTemp;
					m_previousZoomLevel = m_zoomLevel;
					m_previousMinX = m_x;
					m_previousMinY = m_y;
					m_previousMaxX = m_x_index_max;
					m_previousMaxY = m_y_index_max;
				}

				bool dataLayer = m_layerType != LayerType.Street && m_layerType != LayerType.Satellite && m_fenteToConfig.m_bRealTime && 0 < m_fenteToConfig.m_iRefreshInterval;
				// Fetching is retried when some tiles drew but not all, or when tiles are missing
				// and the layer is not blocked (F). For a real-time weather layer, this happens
				// only if nothing was drawn.
				if ((!m_changed && 0 < m_drawTileCount) || (0 < m_NeedTiles.Count && TJB != UH.F && (m_drawTileCount == 0 || !dataLayer))) { // Allow drawing of the tiles if one FenteTo tile gets lost while the server is still getting data (TJB can be F if the timer is still running).
					// Add tiles to non running sets.
					foreach (JC m_task in m_tasks) {
						m_task.T(false);
					}
					DateTime m_now = DateTime.Now;
					int m_taskIndex = this.m_nextTaskIndex;
					foreach (Tile m_t in m_NeedTiles) {
						// Lost tiles (J) become C so that the task recreates them. Other tiles are
						// reset to A, and created ones (C) are left as they are.
						if (m_t.EOB != Tile.TI.C && m_t.EOB != Tile.TI.J) {
							// Do not touch EOB if tile is created or lost.
							m_t.EOB = Tile.TI.A;
						}
						if (m_t.EOB == Tile.TI.J) {
							m_t.EOB = Tile.TI.C; // Force recreate.
						}
						m_t.FNB = m_taskIndex;
						m_t.COB = m_now;
						m_tasks[m_taskIndex].P(m_t);
						m_taskIndex = (m_taskIndex + 1) % m_activeTaskCount;
					}
					this.m_nextTaskIndex = m_taskIndex;
					m_lastCreateTime = m_now;
					m_requestedTileCount = m_NeedTiles.Count;
					foreach (JC m_task in m_tasks) {
						// Trigger vitals to load new tile(s).
						m_task.V();
					}
				}

				lock (m_stateLock) {
					if (TJB == UH.G) {
						TJB = UH.A;
					}
				}
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// Help function to draw tile bitmap.
		/// </summary>
		private  void DrawTileBitmap(RectangleF rectangle, LightningChart chart, Boolean reversedX, Boolean reversedY, Image image)
		{
			// Note that the image is flipped in place and, when alpha is applied, disposed.
			// Callers must pass an image they own.
			if (chart == null || chart.QAB == null || image == null) {
				return; // Modelview not draw ready, do not show.
			}

			// Rotate image if needed.
			if (reversedX == true && reversedY == false) {
				// Mirr_X.
				image.RotateFlip(RotateFlipType.RotateNoneFlipX);
			} else if (reversedX == false && reversedY != false) {
				// Mirr_Y.
				image.RotateFlip(RotateFlipType.Rotate180FlipX);
			} else if (reversedY == true) { // Mirr_XY.
				if (reversedX == true) {
					image.RotateFlip(RotateFlipType.Rotate180FlipNone);
				}
			}

			// When alpha is below 255, the image is replaced by an alpha-adjusted copy, and the
			// passed-in image is disposed.
			if (m_byAlphaLevel != 255) {
				Bitmap tempBitmap = ChartTools.AdjustBitmapAlpha(image as Bitmap, m_byAlphaLevel);
				image.Dispose();
				image = tempBitmap;
			}

			// DO NOTE: Need non-cached method when printing instance.
			if (chart.YAB) {
				// Design mode.
				if (chart.YAB) {
					if (chart.QAB.C != null) {	// Safety check.
						chart.QAB.C.DrawImage(image, rectangle);
					}
				}
			} else {
				// Real wpf mode.
				if (chart.QAB.B != null) {	// Safety check.
					chart.QAB.B.DrawImage(image, rectangle);
				}
			}
		}

		internal void JKD()
		{
			if (m_fenteToConfig != null && m_fenteToConfig.m_fenteToLegendBox != null) {
				// No legend for street or satellite map.
				if (m_layerType != LayerType.Satellite && m_layerType != LayerType.Street) {
					m_fenteToConfig.m_fenteToLegendBox.SBD();
				}
			}
		}

		internal void KKD()
		{
			if (m_fenteToConfig != null && m_fenteToConfig.m_fenteToLegendBox != null) {
				// No legend for street or satellite map.
				if (m_layerType != LayerType.Satellite && m_layerType != LayerType.Street) {
					m_fenteToConfig.m_fenteToLegendBox.TBD();
				}
			}
		} 
		
		/// <summary>
		/// Starting refresh moves all work onto one task and runs an immediate refresh. If the
		/// timer is already running, only a changed interval restarts it and triggers a refresh.
		/// </summary>
		private  void UpdateRefreshTimer(bool bRun)
		{
			if (bRun) {
				if (m_timerFenteToRefresh != null && m_timerFenteToRefresh.Enabled == true) {
					// The interval is in seconds and the timer in milliseconds. For example, 30
					// gives 30000.
					if ((m_fenteToConfig.m_iRefreshInterval * 1000) != m_timerFenteToRefresh.Interval) {
						m_timerFenteToRefresh.Stop();
						m_timerFenteToRefresh.Interval = m_fenteToConfig.m_iRefreshInterval * 1000;
						m_timerFenteToRefresh.Start();
						m_timerFenteToRefresh_Elapsed(null, null);
					}
				} else {
					// Clear task states.
					foreach (JC m_task in m_tasks) {
						m_task.T(true);
					}
					m_activeTaskCount = 1;
                    
					if (m_timerFenteToRefresh == null) {
						m_timerFenteToRefresh = new System.Timers.Timer(m_fenteToConfig.m_iRefreshInterval * 1000);
						m_timerFenteToRefresh.Elapsed += m_timerFenteToRefresh_Elapsed;
					} else {
						m_timerFenteToRefresh.Interval = m_fenteToConfig.m_iRefreshInterval * 1000;
					}
					m_timerFenteToRefresh.Start();
					m_timerFenteToRefresh_Elapsed(null, null);
				}
			} else {
				if (m_timerFenteToRefresh != null) {
					m_timerFenteToRefresh.Stop();
				}
			}
		}
		
		/// <summary>
		/// A null sender marks a direct call from UpdateRefreshTimer. That path skips
		/// ChildPropertyChanged, which would otherwise recurse back here.
		/// </summary>
		private  void m_timerFenteToRefresh_Elapsed(Object sender, ElapsedEventArgs e)
		{
			if (TJB == UH.F) {
				TJB = UH.A;
			}
			NKD();

			LNB = false;
			// Set weather data server fetch interval from new time.
			ANB = DateTime.Now;
			if (sender != null) {
				ChildPropertyChanged(this, this, 0U, "");
			}
		}

		/// <summary>
		/// Recreate tiles.
		/// Call this to update all tiles.
		/// </summary>
		public void Refresh()
		{
			MKD(true);
		}
		

		internal void MKD(Boolean bNotify)
		{
			NKD();
			if (bNotify) {
				ChildPropertyChanged(this, this, 0u, "");
			} else {
				UpdateTasks();
			}
		}
	
		/// <summary>
		/// Marking every cached tile C makes the next draw pass queue them all for recreation.
		/// </summary>
		internal void NKD()
		{
			lock (XLB) {
				foreach (DictionaryEntry entry in XLB) {
					Tile m_tile = entry.Value as Tile;
					if (m_tile != null) {
						m_tile.EOB = Tile.TI.C;
					}
				}
			}
		}

		/// <summary>
		/// A Forbidden response on a weather layer stops refreshing, blocks creation with state F,
		/// and halts all tasks. The event is raised for any status code.
		/// </summary>
		internal void OKD(HttpStatusCode statusCode)
		{
			if ((statusCode == HttpStatusCode.Forbidden) && ((m_layerType != LayerType.Satellite && m_layerType != LayerType.Street))) {
				if (m_timerFenteToRefresh != null && m_timerFenteToRefresh.Enabled) {
					m_timerFenteToRefresh.Stop();
				}

				TJB = UH.F;
				LNB = true;

				int m_taskCount = m_tasks.Length;
				for (int i = 0; i < m_taskCount; ++i) {
					if (m_tasks[i] != null) {
						m_tasks[i].Q();
					}
				}
			}

			if (m_tileFetchFailed != null) // Raise the event
			{
				m_tileFetchFailed(statusCode);
			}
		}

		internal void PKD(Tile tile)
		{
			// Tiles are keyed by HLD, the same key AHD uses when storing them.
			XLB.Remove(tile.HLD());
		}
	
		private Boolean SetTaskOwners()
		{
			Boolean m_bResult = false;
			if (m_tasks != null) {
				foreach (JC task in m_tasks) {
					m_bResult |= task.O(this);
				}
			}
			return m_bResult;
		}
	
		/// <summary>
		/// Instance sets collected here are released after all fetching completes, after pruning,
		/// or on disposal.
		/// </summary>
		internal void RKD(InstanceSet instanceSet)
		{
			m_instanceSets.Add(instanceSet);
		}

		/// <summary>
		/// Called after a structure is deserialized (after the structure has been completely restored, 
		/// meaning that any other structures that are being deserialized at the same time can not be assumed to be valid.
		/// </summary>
		/// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
		[OnDeserialized]
		public void OnDeserialized(StreamingContext context)
		{
			SetSubNodeOwners(this);
		}

		/// <inheritdoc />
		public override void ChildPropertyChanged(object relayer, object source, UInt32 flags, String param)
		{
			// The reentrancy guard drops nested calls made while a change is being propagated, for
			// example from the refresh timer or the legend. Such calls are not queued.
			lock (m_oIsInCPC) {
				if (m_bIsInCPC) {
					return;
				}

				m_bIsInCPC = true;
			}

			bool m_bMapType = m_layerType != LayerType.Satellite && m_layerType != LayerType.Street;

			// Remove old tiles.
			UpdateTasks();

			// Stop data layer timers if data layer changed!
			if (m_fenteToConfig != null) {
				UpdateRefreshTimer(m_fenteToConfig.m_bRealTime && m_bMapType);
			}

			// Show legend if needed.
			if (m_fenteToConfig != null && m_fenteToConfig.m_fenteToLegendBox != null) {
				// The legend is rebuilt only when the layer type changed since it was last drawn,
				// or when the legend itself raised the change.
				if (m_fenteToConfig.m_fenteToLegendBox.m_lastDrawTileLayerType != m_layerType || source == m_fenteToConfig.m_fenteToLegendBox) {
					m_fenteToConfig.m_fenteToLegendBox.UBD();
					m_fenteToConfig.m_fenteToLegendBox.m_lastDrawTileLayerType = m_layerType;
				}
			}

			// Street and satellite layers clear the F block and return to the full task count that
			// a weather layer reduced to 1.
			if (!m_bMapType) {
				if (TJB == UH.F) {
					TJB = UH.A;
				}
				m_activeTaskCount = m_maxTaskCount;
			}

			if (ULB != null && ULB.A != null && ULB.ZH.B != null) {
				lock (ULB.ZH.B.CBB) {
					// In state VC.F the change is not relayed to the owner map, but the guard must
					// still be released first.
					if (ULB.ZH.B.ABB == LightningChart.VC.F) {
						lock (m_oIsInCPC) {
							m_bIsInCPC = false;
						}
						// Not talking to real instance.
						return;
					}
				}

				// Relaying to the map must happen on its dispatcher thread. The guard is cleared
				// before a queued call runs.
				if (ULB.B.Dispatcher.CheckAccess() == false) {
					ULB.B.Dispatcher.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
					{
						if (ULB != null) {
							ULB.ChildPropertyChanged(relayer, source, flags, param);
						}
					});
				} else {
					ULB.ChildPropertyChanged(relayer, source, flags, param);
				}
			}

			lock (m_oIsInCPC) {
				m_bIsInCPC = false;
			}
		}

		/// <inheritdoc />
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// The first non-self owner becomes the Map, and an instance that was never initialized
			// (for example after deserialization) is initialized here.
			bool bresult = base.SetSubNodeOwners(ownerNode);

			if (ownerNode != this && ULB == null) {
				bresult = true;
				ULB = ownerNode as Map;
			}

			if (this.XLB == null) {
				bresult = true;
				InitializeLayer();
			}

			bresult |= m_fenteToConfig.SetSubNodeOwners(this);
			bresult |= m_bingOptions.SetSubNodeOwners(this);
			bresult |= SetTaskOwners();

			lock (XLB) {
				foreach (DictionaryEntry m_entry in XLB) {
					Tile m_tile = m_entry.Value as Tile;
					if (m_tile != null) {
						bresult |= m_tile.SetSubNodeOwners(this);
					}
				}
			}

			// m_previousTiles is enumerated under the XLB lock, which is the lock AHD and the
			// pruning code take.
			lock (XLB) {
				foreach (DictionaryEntry m_entry in m_previousTiles) {
					Tile m_tile = m_entry.Value as Tile;
					if (m_tile != null) {
						bresult |= m_tile.SetSubNodeOwners(this);
					}
				}
			}

			return bresult;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return "";
		}

		private void DisableDrawTimer()
		{
			m_timerDraw.Enabled = false;
		}

		private void EnableDrawTimer()
		{
			m_timerDraw.Enabled = true;
		}

		#region events
		private TileFetchFailedHandler m_tileFetchFailed;
		#endregion		
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
	/// <summary>
	/// Freeform point-line series is a continuous sequence of points and lines.
	/// It connects all data points in a single line series, even though the path may not be continuous.
	/// </summary>
	[Serializable]
	[Description("Freeform point-line series")]
	public partial class FreeformPointLineSeries : PointLineSeriesBase
	{
	// Written from the callers: the range of points drawn and cached, and whether the data cache is to be made again.
	internal int m_iIndexOfFirstDataPointInPointsArray;
	internal int m_iIndexOfLastDataPointInPointsArray;
	internal int m_iIndexPointToCacheLinesFrom;
	internal int m_iIndexPointToCacheLinesTo;
	internal bool m_bInvalidateDataCacheDirty;


	#region Overloaded constructor and destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public FreeformPointLineSeries() : base()
		{
			Construct();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owner Viewxy.</param>
		/// <param name="axisX">Horizontal Xaxis.</param>
		/// <param name="axisY">Vertical Yaxis.</param>
		public FreeformPointLineSeries(ViewXY owner, AxisX axisX, AxisY axisY) : base(owner)
		{
			m_axisY = axisY;
			m_axisX = axisX;
			SetOwner(owner);
			Construct();
		}//constructor

		/// <summary>
		/// Destructor
		/// </summary>
		~FreeformPointLineSeries()
		{
			// Releases the native sprite if the finalizer runs while it is still held.
			if(m_pLineSprite != null)
			{
				m_pLineSprite.Dispose();
				m_pLineSprite = null;
			}
		}

	#endregion



	#region XAML dependency properties

		/// <summary>
		/// Points. This is a dependency property - it supports data binding, storyboarding, animations and styles.
		/// </summary>
		/// <value>Points.</value>
		public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
			StringTable.Get(16360), typeof(SeriesPoint[]), typeof(FreeformPointLineSeries),
			new PropertyMetadata(null, new PropertyChangedCallback(PointsChanged)));

		/// <summary>
		/// Points type. This is a dependency property - it supports data binding, storyboarding, animations and styles.
		/// </summary>
		/// <value>Points type.</value>
		public static readonly DependencyProperty PointsTypeProperty = DependencyProperty.Register(
			StringTable.Get(17220), typeof(Arction.Wpf.Charting.PointsType), typeof(FreeformPointLineSeries),
			new PropertyMetadata(PointsType.Points, new PropertyChangedCallback(PointsTypeChanged)));

		/// <summary>
		/// Points with errors. This is a dependency property - it supports data binding, storyboarding, animations and styles.
		/// </summary>
		/// <value>Points with errors.</value>
		public static readonly DependencyProperty PointsWithErrorsProperty = DependencyProperty.Register(
			StringTable.Get(17241), typeof(SeriesErrorPoint[]), typeof(FreeformPointLineSeries),
			new PropertyMetadata(null, new PropertyChangedCallback(PointsWithErrorsChanged)));		

		/// <summary>
		/// The error bar settings. This is a dependency property - it supports data binding, storyboarding, animations and styles.
		/// </summary>
		/// <value>The error bars.</value>
		public static readonly DependencyProperty ErrorBarsProperty = DependencyProperty.Register(
			StringTable.Get(17274), typeof(Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings), typeof(FreeformPointLineSeries),
			new PropertyMetadata(null, new PropertyChangedCallback(ErrorBarsChanged)));

		/// <summary>
		/// Is limit on value of 'PointCount' property enabled. This is a dependency property - it supports data binding, storyboarding, animations and styles.
		/// </summary>
		/// <value>Is limit on value of 'PointCount' property enabled.</value>
		public static readonly DependencyProperty PointCountLimitEnabledProperty = DependencyProperty.Register(
			StringTable.Get(17293), typeof(bool), typeof(FreeformPointLineSeries),
			new PropertyMetadata(false, new PropertyChangedCallback(PointCountLimitEnabledChanged)));

		/// <summary>
		/// Point count limit. This is a dependency property - it supports data binding, storyboarding, animations and styles.
		/// </summary>
		/// <value>Point count limit.</value>
		public static readonly DependencyProperty PointCountLimitProperty = DependencyProperty.Register(
			StringTable.Get(17338), typeof(int), typeof(FreeformPointLineSeries),
			new PropertyMetadata(100, new PropertyChangedCallback(PointCountLimitChanged), new CoerceValueCallback(CoercePointCountLimit)));

		/// <summary>
		/// Index of oldest point in 'Points' array. This is a dependency property - it supports data binding, storyboarding, animations and styles.
		/// </summary>
		/// <value>Index of oldest point in 'Points' array.</value>
		public static readonly DependencyProperty OldestPointIndexProperty = DependencyProperty.Register(
			StringTable.Get(17369), typeof(int), typeof(FreeformPointLineSeries), 
			new PropertyMetadata(0, new PropertyChangedCallback(MouseItemBase.ReadOnlyChanged)));


		/// <summary>
		/// Change 'Points' property dependency property.
		/// </summary>
		/// <param name="d">Dependency object.</param>
		/// <param name="e">Dependency property changed event arguments.</param>
		internal static void PointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FreeformPointLineSeries fls = (FreeformPointLineSeries)d;
			SeriesPoint[] newValue = e.NewValue as SeriesPoint[];

			// The same array instance is ignored. Change the contents in place and reassign a new
			// array to make the series recount.
			if(fls.m_aPoints == newValue)
				return;

			fls.PointsChanged(newValue);

			// The point count is pushed back to its property after the callback recomputes it from
			// the new array length.
			fls.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, fls.m_iPointCount);
			fls.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, 0);
			fls.DropAll(32u);
		}

		/// <summary>
		/// Change 'PointsType' property dependency property.
		/// </summary>
		/// <param name="d">Dependency object.</param>
		/// <param name="e">Dependency property changed event arguments.</param>
		internal static void PointsTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FreeformPointLineSeries fls = (FreeformPointLineSeries)d;
			PointsType newValue = (PointsType)e.NewValue;
			// The callback returns early when the type did not change, so the other array is not
			// cleared needlessly.
			if (newValue == fls.m_pointsType)
				return;

			fls.PointsTypeChanged(newValue);
			fls.DropAll(32u);
		}

		/// <summary>
		/// Change 'PointsWithErrors' property dependency property.
		/// </summary>
		/// <param name="d">Dependency object.</param>
		/// <param name="e">Dependency property changed event arguments.</param>
		internal static void PointsWithErrorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FreeformPointLineSeries fls = (FreeformPointLineSeries)d;
			SeriesErrorPoint[] newValue = e.NewValue as SeriesErrorPoint[];

			if (fls.m_aPointsWithErrors == newValue)
				return;

			fls.PointsWithErrorsChanged(newValue);

			fls.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, fls.m_iPointCount);
			fls.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, 0);
			fls.DropAll(32u);
		}

		/// <summary>
		/// Change 'ErrorBars' property dependency property.
		/// </summary>
		/// <param name="d">Dependency object.</param>
		/// <param name="e">Dependency property changed event arguments.</param>
		internal static void ErrorBarsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FreeformPointLineSeries fls = (FreeformPointLineSeries)d;
			Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings newValue = e.NewValue as Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings;

			if (fls.m_errorBarSettings == newValue)
				return;

			fls.ErrorBarsChanged(newValue);
			fls.DropAll(32u);
		}

		/// <summary>
		/// Change 'PointCountLimitEnabled' property dependency property.
		/// </summary>
		/// <param name="d">Dependency object.</param>
		/// <param name="e">Dependency property changed event arguments.</param>
		internal static void PointCountLimitEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FreeformPointLineSeries fls = (FreeformPointLineSeries)d;
			fls.PointCountLimitEnabledChanged((bool)e.NewValue);
			fls.DropAll(32u);
		}

		/// <summary>
		/// Change 'PointCountLimit' property dependency property.
		/// </summary>
		/// <param name="d">Dependency object.</param>
		/// <param name="e">Dependency property changed event arguments.</param>
		internal static void PointCountLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FreeformPointLineSeries fls = (FreeformPointLineSeries)d;
			fls.PointCountLimitChanged((int)e.NewValue);
			fls.DropAll(32u);
		}

		/// <summary>
		/// Coerce 'PointCountLimit' property value.
		/// </summary>
		/// <param name="d">Dependency object.</param>
		/// <param name="basevalue">Dependency property base value.</param>
		internal static object CoercePointCountLimit(DependencyObject d, object basevalue)
		{
			int newValue = (int)basevalue;
			// The limit is forced to at least 1. A zero limit would make the ring modulo divide by
			// zero and leave no room for any point.
			if (newValue < 1)
				newValue = 1;
			return newValue;
		}

	#endregion



	#region Properties

		/// <summary>
		/// Gets or sets series points. This is a dependency property.
		/// </summary>
		/// <value>Series points.</value>
		[Description("Gets or sets series points. This is a dependency property.")]
		public SeriesPoint[] Points
		{
			get { return (SeriesPoint[])GetValue(PointsProperty); }
			set { SetValue(PointsProperty, value); }
		}

		/// <summary>
		/// Gets or sets points type. This is a dependency property.
		/// </summary>
		/// <value>Points type.</value>
		[DefaultValue(Arction.Wpf.Charting.PointsType.Points)]
		[Description("Gets or sets points type. This is a dependency property.")]
		public Arction.Wpf.Charting.PointsType PointsType
		{
			get { return (PointsType)GetValue(PointsTypeProperty); }
			set { SetValue(PointsTypeProperty, value); }
		}


		/// <summary>
		/// Gets or sets series points with error tolerance indicators. This is a dependency property.
		/// </summary>
		/// <value>Series points.</value>
		[Description("Gets or sets series points with error tolerance indicators. This is a dependency property.")]
		public SeriesErrorPoint[] PointsWithErrors
		{
			get { return (SeriesErrorPoint[])GetValue(PointsWithErrorsProperty); }
			set { SetValue(PointsWithErrorsProperty, value); }
		}

		/// <summary>
		/// Gets or sets error bars. This is a dependency property.
		/// </summary>
		/// <value>The error bars.</value>
		[Description("Gets or sets error bars. This is a dependency property.")]
		public Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings ErrorBars
		{
			get { return (Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings)GetValue(ErrorBarsProperty); }
			set { SetValue(ErrorBarsProperty, value); }
		}

		/// <summary>
		/// Gets or sets if limit point count by dropping oldest points. This is a dependency property.
		/// </summary>
		/// <value>If limit point count is enabled.</value>
		[DefaultValue(false)]
		[Description("Gets or sets if limit point count by dropping oldest points. This is a dependency property.")]
		public bool PointCountLimitEnabled
		{
			get { return (bool)GetValue(PointCountLimitEnabledProperty); }
			set { SetValue(PointCountLimitEnabledProperty, value); }
		}

		/// <summary>
		/// Gets or sets point count limit. This is a dependency property.
		/// </summary>
		/// <value>Point count limit.</value>
		[Description("Gets or sets point count limit. This is a dependency property.")]
		[DefaultValue(100)]
		public int PointCountLimit
		{
			get { return (int)GetValue(PointCountLimitProperty); }
			set { SetValue(PointCountLimitProperty, value); }
		}

		/// <summary>
		/// Index of oldest point in 'Points' array.
		/// </summary>
		/// <value>Index of oldest point in 'Points' array.</value>
		[Description("Index of oldest point in Points array.")]
		public int OldestPointIndex
		{
			get { return (int)GetValue(OldestPointIndexProperty); }
		}

	#endregion



	#region Data management

		/// <summary>Initial size of the points array.</summary>
		protected const int ciPointInitialSize = 0;

		/// <summary>Point valid type.</summary>		
		internal PointsType m_pointsType = PointsType.Points;

		/// <summary>Points.</summary>		
		internal SeriesErrorPoint[] m_aPointsWithErrors = null;

		/// <summary>The error bar settings.</summary>
		internal Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings m_errorBarSettings;

		/// <summary>Is limit on value of 'PointCount' property enabled.</summary>		
		internal bool m_bPointCountLimitEnabled = false;

		/// <summary>Index of oldest point in 'Points' array.</summary>		
		internal int m_iIndexOfFirstPointInArray = 0;

		/// <summary>Line cache index, primary axis.</summary>
		[NonSerialized]
		internal int m_iLineCacheIndexPrimary;

		/// <summary>Line cache index, secondary axis.</summary>
		[NonSerialized]
		internal int m_iLineCacheIndexSecondary;

		/// <summary>Analog line cache index, primary axis.</summary>
		[NonSerialized]
		internal int m_iAnalogCacheIndexPrimary;

		/// <summary>Analog line cache index, secondary axis.</summary>
		[NonSerialized]
		internal int m_iAnalogCacheIndexSecondary;

		/// <summary>Digital line cache index, primary axis.</summary>
		[NonSerialized]
		internal int m_iDigitalCacheIndexPrimary;

		/// <summary>Digital line cache index, secondary axis.</summary>
		[NonSerialized]
		internal int m_iDigitalCacheIndexSecondary;

		/// <summary>Error bar cache index, primary axis.</summary>
		[NonSerialized]
		internal int m_iErrorBarCacheIndexPrimary;

		/// <summary>Error bar cache index, secondary axis.</summary>
		[NonSerialized]
		internal int m_iErrorBarCacheIndexSecondary;

		/// <summary>Point cache index, primary axis.</summary>
		[NonSerialized]
		internal int m_iPointCacheIndexPrimary;

		/// <summary>Point cache index, secondary axis.</summary>
		[NonSerialized]
		internal int m_iPointCacheIndexSecondary;

		/// <summary>Statistics collected per worker thread.</summary>
		[NonSerialized]
		private LineSeriesStat[] m_aThreadStats;

		/// <summary>Points.</summary>		
		internal SeriesPoint[] m_aPoints = new SeriesPoint[ciPointInitialSize];

		/// <summary>Point count limit.</summary>		
		internal int m_iPointCountLimit = 100;

		/// <summary>Error bar line cache, primary axis.</summary>
		[NonSerialized]
		internal List<ErrorBarSegment> m_errorBarLinesPrimary = new List<ErrorBarSegment>();

		/// <summary>Error bar line cache, secondary axis.</summary>
		[NonSerialized]
		internal List<ErrorBarSegment> m_errorBarLinesSecondary = new List<ErrorBarSegment>();

		/// <summary>Error bar cap cache, primary axis.</summary>
		[NonSerialized]
		internal List<ErrorBarSegment> m_errorBarCapsPrimary = new List<ErrorBarSegment>();

		/// <summary>Error bar cap cache, secondary axis.</summary>
		[NonSerialized]
		internal List<ErrorBarSegment> m_errorBarCapsSecondary = new List<ErrorBarSegment>();

		/// <summary>Native line style.</summary>
		[NonSerialized]
		internal NativeLineStyle m_lineStyleNative = default(NativeLineStyle);


		/// <summary>
		/// On Construct configure fields.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			// Error bar settings are created per instance and written to the property, so every
			// series owns its own settings object.
			m_errorBarSettings = new Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings(this);
			this.SetCurrentValue(FreeformPointLineSeries.ErrorBarsProperty, m_errorBarSettings);
		}//Construct


		/// <summary>
		/// On 'PointsChanged' configure fields.
		/// </summary>
		/// <param name="newValue">Points.</param>
		private void PointsChanged(SeriesPoint[] newValue)
		{
			lock (this.m_lockDataPoints)
			{
				m_aPoints = newValue;
				m_iIndexOfFirstPointInArray = 0;
				if (m_aPoints != null)
					m_iPointCount = m_aPoints.Length;
				else
					m_iPointCount = 0;
				m_iIndexOfFirstDataPointInPointsArray = 0;
				m_iIndexOfLastDataPointInPointsArray = 0;
				m_bPointsCreatedByDesignerRandomizer = false;
				m_stat.PointCount = 0;
				m_stat.VisiblePointCount = 0;
				m_stat.StatDataValid = false;
				m_stat.XMax = Double.MinValue;
				m_stat.XMin = Double.MaxValue;
				m_stat.VisibleYMin = Double.MaxValue;
				m_stat.VisibleYMax = Double.MinValue;
				// With the limit on, the new array is laid out as the limit's ring, its newest points kept.
				if (m_bPointCountLimitEnabled && newValue != null && m_pointsType == PointsType.Points)
					HandlePointCountLimitPropertyChanged(true);
			}
		}

		/// <summary>
		/// On 'PointsTypeChanged' configure fields.
		/// </summary>
		/// <param name="newValue">Points type.</param>
		private void PointsTypeChanged(PointsType newValue)
		{
			m_pointsType = newValue;
			// Only one point array is active at a time. Switching type drops the other array and
			// recounts from the one now in use.
			if (newValue == PointsType.ErrorPoints)
			{
				if (m_aPointsWithErrors == null)
					m_iPointCount = 0;
				else
					m_iPointCount = m_aPointsWithErrors.Length;

				m_aPoints = null;
				this.SetCurrentValue(FreeformPointLineSeries.PointsProperty, m_aPoints);
				this.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, m_iPointCount);
			}
			else if (newValue == PointsType.Points)
			{
				if (m_aPoints == null)
					m_iPointCount = 0;
				else
					m_iPointCount = m_aPoints.Length;

				m_aPointsWithErrors = null;
				this.SetCurrentValue(FreeformPointLineSeries.PointsWithErrorsProperty, m_aPointsWithErrors);
				this.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, m_iPointCount);
			}
		}

		/// <summary>
		/// On 'PointsWithErrorsChanged' configure fields.
		/// </summary>
		/// <param name="newValue">Points with error.</param>
		private void PointsWithErrorsChanged(SeriesErrorPoint[] newValue)
		{
			lock (this.m_lockDataPoints)
			{
				m_aPointsWithErrors = newValue;
				m_iIndexOfFirstPointInArray = 0;
				if (m_aPointsWithErrors != null)
					m_iPointCount = m_aPointsWithErrors.Length;
				else
					m_iPointCount = 0;
				m_iIndexOfFirstDataPointInPointsArray = 0;
				m_iIndexOfLastDataPointInPointsArray = 0;
				m_bPointsCreatedByDesignerRandomizer = false;
				m_stat.PointCount = 0;
				m_stat.VisiblePointCount = 0;
				m_stat.StatDataValid = false;
				m_stat.XMax = Double.MinValue;
				m_stat.XMin = Double.MaxValue;
				m_stat.VisibleYMin = Double.MaxValue;
				m_stat.VisibleYMax = Double.MinValue;
				// With the limit on, the new array is laid out as the limit's ring, its newest points kept.
				if (m_bPointCountLimitEnabled && newValue != null && m_pointsType == PointsType.ErrorPoints)
					HandlePointCountLimitPropertyChanged(true);
			}
		}

		/// <summary>
		/// On 'ErrorBarsChanged' configure fields.
		/// </summary>
		/// <param name="newValue">The error bars.</param>
		private void ErrorBarsChanged(Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings newValue)
		{
			m_errorBarSettings = newValue;
			// A null setting is replaced by a fresh default owned by this series, so the drawing
			// code can always read m_errorBarSettings.
			if (m_errorBarSettings != null)
			{
				m_errorBarSettings.SetSubNodeOwners(this);
			}
			else
			{
				m_errorBarSettings = new Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings(this);
			}
		}

		/// <summary>
		/// On 'PointCountLimitEnabledChanged' configure fields.
		/// </summary>
		/// <param name="newValue">Is limit on value of 'PointCount' property enabled.</param>
		private void PointCountLimitEnabledChanged(bool newValue)
		{
			// The handler runs before the flag changes, because it reads the old flag to know the
			// current array layout.
			HandlePointCountLimitPropertyChanged(newValue);
			m_bPointCountLimitEnabled = newValue;
		}

		/// <summary>
		/// On 'PointCountLimitChanged' configure fields.
		/// </summary>
		/// <param name="newValue">Point count limit.</param>
		private void PointCountLimitChanged(int newValue)
		{
			m_iPointCountLimit = newValue;

			// Do changed handling if all pre-requirements are fulfilled.
			if (m_bPointCountLimitEnabled == true)
				HandlePointCountLimitPropertyChanged(m_bPointCountLimitEnabled);
		}

		/// <summary>
		/// Return last added data point.
		/// </summary>
		/// <returns>Last added data point. If no data points exist, returns default SeriesPoint.</returns>
		public SeriesPoint GetLastPoint()
		{
			// With the limit on, the newest point sits just before the oldest index in the ring.
			// With index 0 it is at count - 1, which is also the plain-mode case.
			SeriesPoint lastPoint = new SeriesPoint();

			if (m_iPointCount > 0)
			{
				int iLast = m_iIndexOfFirstPointInArray == 0 ? m_iPointCount - 1 : m_iIndexOfFirstPointInArray - 1;
				lastPoint.X = m_pointsType == PointsType.Points ? m_aPoints[iLast].X : m_aPointsWithErrors[iLast].X;
				lastPoint.Y = m_pointsType == PointsType.Points ? m_aPoints[iLast].Y : m_aPointsWithErrors[iLast].Y;
			}
			return lastPoint;
		}

		/// <summary>
		/// Get Min and Max X of entire series.
		/// </summary>
		/// <param name="xMin">Min.</param>
		/// <param name="xMax">Max.</param>
		/// <returns>Does the method succeed.</returns>
		public override bool GetXMinMax(out double xMin, out double xMax)
		{
			xMin = 0.0;
			xMax = 0.0;

			// Returns false with both outputs 0 when there are no points. Otherwise the outputs
			// hold the real extremes.
			if (m_iPointCount <= 0)
				return false;

			double min = Double.MaxValue;
			double max = Double.MinValue;
			double X;

			// Points
			if (m_pointsType == PointsType.Points)
			{
				// All stored points are scanned. Order does not matter for a min/max, so the ring
				// offset is not needed.
				for (int i = 0; i < m_iPointCount; i++)
				{
					X = m_aPoints[i].X;
					if (X > max)
						max = X;
					if (X < min)
						min = X;
				}
			}
			else
			{
				// Errors
				for (int i = 0; i < m_iPointCount; i++)
				{
					X = m_aPointsWithErrors[i].X;
					if (X > max)
						max = X;
					if (X < min)
						min = X;
				}
			}
			xMin = min;
			xMax = max;

			return true;
		}

		/// <summary>
		/// Is point count limit enabled.
		/// </summary>
		/// <param name="newValue">Is limit on value of 'PointCount' property enabled.</param>
		private void HandlePointCountLimitPropertyChanged(bool newValue)
		{
			// Reshapes the storage when the limit is switched or changed. It runs before
			// m_bPointCountLimitEnabled takes the new value, so that field still tells how the
			// current array is laid out. Both branches hold m_lockDataPoints so drawing never sees
			// a half-copied array.
			int iPreviousPointCount;
			SeriesPoint[] newPoints;
			SeriesErrorPoint[] newPointsWithErrors;

			lock (this.m_lockDataPoints)
			{
				if (newValue == true)
				{
					// Turned on user limits.

					iPreviousPointCount = 0;
					if (m_pointsType == PointsType.Points)
						iPreviousPointCount = m_aPoints.Length;
					else
					{
						if (m_aPointsWithErrors == null)
							m_aPointsWithErrors = new SeriesErrorPoint[0];
						iPreviousPointCount = m_aPointsWithErrors.Length;
					}

					// Shrinking to the limit keeps the newest m_iPointCountLimit points and drops
					// the oldest, in both layouts.
					if (iPreviousPointCount > m_iPointCountLimit)
					{
						// More points exist than wanted
						newPoints = null;
						newPointsWithErrors = null;

						try
						{
							if (m_pointsType == PointsType.Points)
								newPoints = new SeriesPoint[m_iPointCountLimit];
							else
								newPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
						}
						catch (OutOfMemoryException)
						{
							System.GC.Collect();
							try
							{
								if (m_pointsType == PointsType.Points)
									newPoints = new SeriesPoint[m_iPointCountLimit];
								else
									newPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
							}
							catch (OutOfMemoryException e)
							{
								if (m_owner != null)
									m_owner.ShowErrorOverlay(ErrorType.MemoryAllocationError, this, StringTable.Get(16931), e.StackTrace, false);
								return;
							}
						}

						if (m_bPointCountLimitEnabled == false)
						{
							// Old data
							if (m_pointsType == PointsType.Points)
								Array.Copy(m_aPoints, Math.Max(m_iPointCount - m_iPointCountLimit, 0), newPoints, 0, Math.Min(m_iPointCount, m_iPointCountLimit));
							else
								Array.Copy(m_aPointsWithErrors, Math.Max(m_iPointCount - m_iPointCountLimit, 0), newPointsWithErrors, 0, Math.Min(m_iPointCount, m_iPointCountLimit));
						}
						else
						{
							// New data
							if (m_iIndexOfFirstPointInArray == 0 && m_iPointCount < iPreviousPointCount)
							{
								if (m_pointsType == PointsType.Points)
									Array.Copy(m_aPoints, Math.Max(m_iPointCount - m_iPointCountLimit, 0), newPoints, 0, Math.Min(m_iPointCount, m_iPointCountLimit));
								else
									Array.Copy(m_aPointsWithErrors, Math.Max(m_iPointCount - m_iPointCountLimit, 0), newPointsWithErrors, 0, Math.Min(m_iPointCount, m_iPointCountLimit));
							}
							else
							{
								// The ring is split at the oldest index: the newest points sit
								// just below it. They go to the end of the new array, and older
								// points from the tail fill the front. Example: limit 3, oldest
								// index 2, count 5 gives countFirstSection 2 (items 0..1 copied to
								// 1..2) and countSecondSection 1 (item 4 copied to 0).
								int countFirstSection = m_iIndexOfFirstPointInArray;
								int countSecondSection = 0;
								if (countFirstSection >= m_iPointCountLimit)
									countFirstSection = m_iPointCountLimit;

								if (m_pointsType == PointsType.Points)
									Array.Copy(m_aPoints, m_iIndexOfFirstPointInArray - countFirstSection, newPoints, m_iPointCountLimit - countFirstSection, countFirstSection);
								else
									Array.Copy(m_aPointsWithErrors, m_iIndexOfFirstPointInArray - countFirstSection, newPointsWithErrors, m_iPointCountLimit - countFirstSection, countFirstSection);

								if (countFirstSection < m_iPointCountLimit)
								{
									// Only the newest points are kept, so the copy takes the last
									// countSecondSection entries before the point count.
									countSecondSection = m_iPointCountLimit - countFirstSection;
									if (m_pointsType == PointsType.Points)
										Array.Copy(m_aPoints, m_iPointCount - countSecondSection, newPoints, 0, countSecondSection);
									else
										Array.Copy(m_aPointsWithErrors, m_iPointCount - countSecondSection, newPointsWithErrors, 0, countSecondSection);
								}
							}
						}

						// Update PointCount
						m_iIndexOfFirstPointInArray = 0;
						// After a shrink the buffer is linear again, so the oldest point is at
						// index 0 and the count is at most the limit.
						m_iPointCount = Math.Min(m_iPointCount, m_iPointCountLimit);
						m_aPoints = newPoints;
						m_aPointsWithErrors = newPointsWithErrors;

						this.SetCurrentValue(FreeformPointLineSeries.PointsProperty, m_aPoints);
						this.SetCurrentValue(FreeformPointLineSeries.PointsWithErrorsProperty, m_aPointsWithErrors);
						this.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, 0);
						this.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, m_iPointCount);
					}
					else if (iPreviousPointCount < m_iPointCountLimit)
					{
						// Less points exist than wanted
						if (m_iIndexOfFirstPointInArray == 0 && m_iPointCount < iPreviousPointCount)
						{
							// Old data
							if (m_pointsType == PointsType.Points)
							{
								Array.Resize(ref m_aPoints, m_iPointCountLimit);
								this.SetCurrentValue(FreeformPointLineSeries.PointsProperty, m_aPoints);
							}
							else
							{
								Array.Resize(ref m_aPointsWithErrors, m_iPointCountLimit);
								this.SetCurrentValue(FreeformPointLineSeries.PointsWithErrorsProperty, m_aPointsWithErrors);
							}
						}
						else
						{
							// New data
							newPoints = null;
							newPointsWithErrors = null;
							try
							{
								if (m_pointsType == PointsType.Points)
									newPoints = new SeriesPoint[m_iPointCountLimit];
								else
									newPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
							}
							catch (OutOfMemoryException)
							{
								System.GC.Collect();
								try
								{
									if (m_pointsType == PointsType.Points)
										newPoints = new SeriesPoint[m_iPointCountLimit];
									else
										newPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
								}
								catch (OutOfMemoryException e)
								{
									if (m_owner != null)
										m_owner.ShowErrorOverlay(ErrorType.MemoryAllocationError, this, StringTable.Get(16931), e.StackTrace, false);
									return;
								}
							}

							// Unrolling a ring: the entries from the oldest index to the end come
							// first, then the wrapped part from 0. Example: count 5, oldest index
							// 2 copies items 2..4 to 0..2 and items 0..1 to 3..4.
							int countSecondSection = (m_iPointCount - m_iIndexOfFirstPointInArray);
							if (m_pointsType == PointsType.Points)
							{
								Array.Copy(m_aPoints, m_iIndexOfFirstPointInArray, newPoints, 0, countSecondSection);
								Array.Copy(m_aPoints, 0, newPoints, countSecondSection, m_iPointCount - countSecondSection);
								m_aPoints = newPoints;
								this.SetCurrentValue(FreeformPointLineSeries.PointsProperty, m_aPoints);
							}
							else
							{
								Array.Copy(m_aPointsWithErrors, m_iIndexOfFirstPointInArray, newPointsWithErrors, 0, countSecondSection);
								Array.Copy(m_aPointsWithErrors, 0, newPointsWithErrors, countSecondSection, m_iPointCount - countSecondSection);
								m_aPointsWithErrors = newPointsWithErrors;
								this.SetCurrentValue(FreeformPointLineSeries.PointsWithErrorsProperty, m_aPointsWithErrors);
							}
						}
						m_iIndexOfFirstPointInArray = 0;
						this.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, 0);
						this.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, m_iPointCount);
					}
				}
				else
				{
					// Turned off user limits.
					if (m_bPointCountLimitEnabled == true)
					{
						// Re-arrange array to be back in normal order, contiguous.
						newPoints = null;
						newPointsWithErrors = null;
						try
						{
							if (m_pointsType == PointsType.Points)
								newPoints = new SeriesPoint[m_aPoints.Length * 6 / 4]; // 50% bigger array
							else
								newPointsWithErrors = new SeriesErrorPoint[m_aPointsWithErrors.Length * 6 / 4]; // 50% bigger array
						}
						catch (OutOfMemoryException)
						{
							System.GC.Collect();
							try
							{
								if (m_pointsType == PointsType.Points)
									newPoints = new SeriesPoint[m_aPoints.Length * 6 / 4]; // 50% bigger array
								else
									newPointsWithErrors = new SeriesErrorPoint[m_aPointsWithErrors.Length * 6 / 4]; // 50% bigger array
							}
							catch (OutOfMemoryException e)
							{
								if (m_owner != null)
									m_owner.ShowErrorOverlay(ErrorType.MemoryAllocationError, this, StringTable.Get(16931), e.StackTrace, false);
								return;
							}
						}
						int countSecondSection = (m_iPointCount - m_iIndexOfFirstPointInArray);
						if (m_pointsType == PointsType.Points)
						{
							Array.Copy(m_aPoints, m_iIndexOfFirstPointInArray, newPoints, 0, countSecondSection);
							Array.Copy(m_aPoints, 0, newPoints, countSecondSection, m_iPointCount - countSecondSection);
							m_aPoints = newPoints;
							this.SetCurrentValue(FreeformPointLineSeries.PointsProperty, m_aPoints);
							this.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, m_iPointCount);
						}
						else
						{
							Array.Copy(m_aPointsWithErrors, m_iIndexOfFirstPointInArray, newPointsWithErrors, 0, countSecondSection);
							Array.Copy(m_aPointsWithErrors, 0, newPointsWithErrors, countSecondSection, m_iPointCount - countSecondSection);
							m_aPointsWithErrors = newPointsWithErrors;
							this.SetCurrentValue(FreeformPointLineSeries.PointsWithErrorsProperty, m_aPointsWithErrors);
							this.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, m_iPointCount);
						}
						m_iIndexOfFirstPointInArray = 0;
						this.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, 0);
					}
				}
			}
		}//HandlePointCountLimitPropertyChanged


		/// <summary>
		/// Add point or array of points to Points.
		/// </summary>
		/// <param name="points">One or more 'SeriesPoint's.</param>
		/// <param name="invalidateChart">Should charts also be asked to invalidate.</param>
		/// <returns>Number of added points.</returns>
		public int AddPoints(SeriesPoint[] points, bool invalidateChart)
		{
			lock (this.m_lockDataPoints)
			{
				if (m_pointsType != PointsType.Points)
				{
					if (m_owner != null)
						m_owner.ShowErrorOverlay(ErrorType.DataPointTypeMismatch, this, StringTable.Get(16992), "", false);
					return m_iPointCount;
				}

				if (points == null || points.Length == 0)
					return m_iPointCount;

				// With the limit on, m_aPoints is a ring of length m_iPointCountLimit.
				// m_iIndexOfFirstPointInArray is the oldest entry, and the newest is just before
				// it, wrapping round.
				if (m_bPointCountLimitEnabled == true)
				{
					// Keep point count always less than or equal to 'PointCountLimit'.
					int countToAdd = points.Length;
					// A batch at least as long as the limit replaces the whole buffer with its
					// last m_iPointCountLimit items, and the ring restarts at 0.
					if (m_iPointCountLimit <= countToAdd)
					{
						// We want to add more points than there is room for, so that just discard oldest old data.
						if (m_aPoints == null)
							m_aPoints = new SeriesPoint[m_iPointCountLimit];
						else if (m_aPoints.Length < m_iPointCountLimit)
							Array.Resize(ref m_aPoints, m_iPointCountLimit);
						Array.Copy(points, countToAdd - m_iPointCountLimit, m_aPoints, 0, m_iPointCountLimit);
						m_iPointCount = m_iPointCountLimit;
						m_iIndexOfFirstPointInArray = 0;
						this.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, m_iIndexOfFirstPointInArray);
						this.SetCurrentValue(FreeformPointLineSeries.PointsProperty, m_aPoints);
						this.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, m_iPointCount);
					}
					else
					{
						// Copy as much as there is room, shifting old data.
						int countToCopy = countToAdd;
						bool bDontShiftEnd = true;
						int iIndexOfFirstPointInArray = 0;
						// When the buffer is full, new points overwrite the oldest ones, starting
						// at the oldest index. The copy stops at the array end, and the rest wraps
						// to index 0 below.
						if (m_iPointCount == m_iPointCountLimit)
						{
							// Don't allow more points than limit count.
							if (m_iPointCountLimit - m_iIndexOfFirstPointInArray < countToCopy)
							{
								countToCopy = m_iPointCountLimit - m_iIndexOfFirstPointInArray;
								bDontShiftEnd = false;
							}

							iIndexOfFirstPointInArray = m_iIndexOfFirstPointInArray;

							// Shift to next oldest point.
							m_iIndexOfFirstPointInArray = (m_iIndexOfFirstPointInArray + countToCopy) % m_iPointCountLimit;
							this.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, m_iIndexOfFirstPointInArray);
						}
						else
						{
							// Don't allow more points than limit count.
							int countLeftToLimit = m_iPointCountLimit - m_iPointCount;
							if (countLeftToLimit < countToCopy)
							{
								countToCopy = countLeftToLimit;
								bDontShiftEnd = false;
							}

							iIndexOfFirstPointInArray = m_iPointCount;
						}

						Array.Copy(points, 0, m_aPoints, iIndexOfFirstPointInArray, countToCopy);
						m_iPointCount += countToCopy;
						// The count can never pass the limit. Excess points only advance the
						// oldest index.
						if (m_iPointCount > m_iPointCountLimit)
							m_iPointCount = m_iPointCountLimit;
						this.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, m_iPointCount);

						if (bDontShiftEnd == false)
						{
							// These are the points that did not fit before the array end. They are
							// written from index 0 over the oldest entries.
							int countNextPart = countToAdd - countToCopy;
							Array.Copy(points, countToCopy, m_aPoints, 0, countNextPart);

							// Shift to next oldest point.
							m_iIndexOfFirstPointInArray = (m_iIndexOfFirstPointInArray + countNextPart) % m_iPointCountLimit;
						}

						this.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, m_iIndexOfFirstPointInArray);
					}
				}
				else
				{
					// Unlimited mode: the array has spare capacity past m_iPointCount and grows to
					// 1.5 times the needed size. Example: 10 existing + 6 new gives a new length
					// of 24. The array may be null after a points-type switch.
					if (m_aPoints == null)
						m_aPoints = new SeriesPoint[0];
					if (m_iPointCount + points.Length > m_aPoints.Length)
					{
						// Make bigger array.
						int count = 6 * (m_iPointCount + points.Length) / 4; // 50% bigger array.
						SeriesPoint[] newPoints = null;
						try
						{
							newPoints = new SeriesPoint[count];
						}
						catch (OutOfMemoryException)
						{
							System.GC.Collect();
							try
							{
								newPoints = new SeriesPoint[count];
							}
							catch (OutOfMemoryException e)
							{
								if (m_owner != null)
									m_owner.ShowErrorOverlay(ErrorType.MemoryAllocationError, this, StringTable.Get(12343), e.StackTrace, false);
								return m_iPointCount;
							}
						}

						// Copy old.
						Array.Copy(m_aPoints, newPoints, m_iPointCount);
						m_aPoints = newPoints;
					}

					// Copy new.
					Array.Copy(points, 0, m_aPoints, m_iPointCount, points.Length);

					m_iPointCount += points.Length;
					m_stat.PointCount = m_iPointCount;
					this.SetCurrentValue(FreeformPointLineSeries.PointsProperty, m_aPoints);
					this.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, m_iPointCount);
				}
			}

			// In sweeping scroll mode past the axis maximum, the primary draw data is not marked
			// dirty. The secondary flag is always set.
			bool bDontInvalidateDrawdata = false;
			if (m_owner != null && m_axisX != null)
			{
				bDontInvalidateDrawdata = (m_axisX.m_enumScrollMode == XAxisScrollMode.Sweeping &&
					m_axisX.m_dScrollPos > m_axisX.m_dMaximum);
			}
			m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bDontInvalidateDrawdata;
			m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

			m_bInvalidateDataCacheDirty = true;
			if (invalidateChart == true)
				ChildPropertyChanged(this, this, 0, "");

			return m_iPointCount;
		}

		/// <summary>
		/// Add error point or array of error points to Points.
		/// </summary>
		/// <param name="points">One or more 'SeriesErrorPoint's.</param>
		/// <param name="invalidateChart">If true, refresh chart.</param>
		/// <returns>Number of added points.</returns>
		public int AddPoints(SeriesErrorPoint[] points, bool invalidateChart)
		{
			lock (this.m_lockDataPoints)
			{
				if (m_pointsType != PointsType.ErrorPoints)
				{
					if (m_owner != null)
						m_owner.ShowErrorOverlay(ErrorType.DataPointTypeMismatch, this, StringTable.Get(16992), "", false);
					return m_iPointCount;
				}

				if (points == null || points.Length == 0)
					return m_iPointCount;
				

				if (m_bPointCountLimitEnabled == true)
				{
					// Keep point count always less than or equal to 'PointCountLimit'.
					int countToAdd = points.Length;
					if (m_iPointCountLimit <= countToAdd)
					{
						// We want to add more points than there is room for, so that just discard oldest old data.
						if (m_aPointsWithErrors == null)
							m_aPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
						else if (m_aPointsWithErrors.Length < m_iPointCountLimit)
							Array.Resize(ref m_aPointsWithErrors, m_iPointCountLimit);
						Array.Copy(points, countToAdd - m_iPointCountLimit, m_aPointsWithErrors, 0, m_iPointCountLimit);
						m_iPointCount = m_iPointCountLimit;
						m_iIndexOfFirstPointInArray = 0;
						this.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, m_iIndexOfFirstPointInArray);
						this.SetCurrentValue(FreeformPointLineSeries.PointsWithErrorsProperty, m_aPointsWithErrors);
					}
					else
					{
						// Copy as much as there is room, shifting old data.
						int countToCopy = countToAdd;
						bool bDontShiftEnd = true;
						int iIndexOfFirstPointInArray = 0;
						if (m_iPointCount == m_iPointCountLimit)
						{
							// Don't allow more points than limit count.
							if (m_iPointCountLimit - m_iIndexOfFirstPointInArray < countToCopy)
							{
								countToCopy = m_iPointCountLimit - m_iIndexOfFirstPointInArray;
								bDontShiftEnd = false;
							}

							iIndexOfFirstPointInArray = m_iIndexOfFirstPointInArray;

							// Shift to next oldest point.
							m_iIndexOfFirstPointInArray = (m_iIndexOfFirstPointInArray + countToCopy) % m_iPointCountLimit;
							this.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, m_iIndexOfFirstPointInArray);
						}
						else
						{
							// Don't allow more points than limit count.
							int countLeftToLimit = m_iPointCountLimit - m_iPointCount;
							if (countLeftToLimit < countToCopy)
							{
								countToCopy = countLeftToLimit;
								bDontShiftEnd = false;
							}

							iIndexOfFirstPointInArray = m_iPointCount;
						}

						// The error array may still be null here, so a ring of the limit's size is
						// created. The ring layout is the same as in the plain point overload.
						if (m_aPointsWithErrors == null)
							m_aPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];

						Array.Copy(points, 0, m_aPointsWithErrors, iIndexOfFirstPointInArray, countToCopy);
						m_iPointCount += countToCopy;
						if (m_iPointCount > m_iPointCountLimit)
							m_iPointCount = m_iPointCountLimit;

						if (bDontShiftEnd == false)
						{
							int countNextPart = countToAdd - countToCopy;
							Array.Copy(points, countToCopy, m_aPointsWithErrors, 0, countNextPart);

							// Shift to next oldest point.
							m_iIndexOfFirstPointInArray = (m_iIndexOfFirstPointInArray + countNextPart) % m_iPointCountLimit;
						}

						this.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, m_iIndexOfFirstPointInArray);
						this.SetCurrentValue(FreeformPointLineSeries.PointsWithErrorsProperty, m_aPointsWithErrors);
					}
				}
				else
				{
					// The error array may be null after a points-type switch, so an empty one is
					// created before its length is read.
					if (m_aPointsWithErrors == null)
						m_aPointsWithErrors = new SeriesErrorPoint[0];

					if (m_iPointCount + points.Length > m_aPointsWithErrors.Length)
					{
						// Make bigger array, as much as needed plus some padding arount 50%. 
						int count = 6 * (m_iPointCount + points.Length) / 4; // 50% bigger array
						SeriesErrorPoint[] newPoints = null;
						try
						{
							newPoints = new SeriesErrorPoint[count];
						}
						catch (OutOfMemoryException)
						{
							System.GC.Collect();
							try
							{
								newPoints = new SeriesErrorPoint[count];
							}
							catch (OutOfMemoryException e)
							{
								if (m_owner != null)
									m_owner.ShowErrorOverlay(ErrorType.MemoryAllocationError, this, StringTable.Get(12343), e.StackTrace, false);
								return m_iPointCount;
							}
						}

						// Copy old.
						Array.Copy(m_aPointsWithErrors, newPoints, m_iPointCount);
						m_aPointsWithErrors = newPoints;
					}

					// Copy new.
					Array.Copy(points, 0, m_aPointsWithErrors, m_iPointCount, points.Length);

					m_iPointCount += points.Length;
					m_stat.PointCount = m_iPointCount;
					this.SetCurrentValue(FreeformPointLineSeries.PointsWithErrorsProperty, m_aPointsWithErrors);
					this.SetCurrentValue(FreeformPointLineSeries.PointCountProperty, m_iPointCount);
				}
			}

			bool bDontInvalidateDrawdata = false;
			if (m_owner != null && m_axisX != null)
			{
				bDontInvalidateDrawdata = (m_axisX.m_enumScrollMode == XAxisScrollMode.Sweeping &&
					m_axisX.m_dScrollPos > m_axisX.m_dMaximum);
			}
			m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bDontInvalidateDrawdata;
			m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

			m_bInvalidateDataCacheDirty = true;
			if (invalidateChart == true)
				ChildPropertyChanged(this, this, 0, "");

			return m_iPointCount;
		}



		/// <summary>
		/// Add points to series.
		/// </summary>
		/// <param name="xValues">X values</param>
		/// <param name="yValues">Y values</param>
		/// <param name="invalidateChart">If true, refresh chart</param>
		/// <returns>Return number of added points</returns>
		public int AddPoints(double[] xValues, double[] yValues, bool invalidateChart)
		{
			if (m_pointsType != PointsType.Points)
			{
				if (m_owner != null)
					m_owner.ShowErrorOverlay(ErrorType.DataPointTypeMismatch, this, StringTable.Get(16992), "", false);
				return m_iPointCount;
			}

			// Null or empty input on either axis adds nothing and returns the current count.
			if (xValues == null || xValues.Length == 0 || yValues == null || yValues.Length == 0)
				return m_iPointCount;

			if (xValues == null || yValues == null)
				return m_iPointCount;

			int xLen = xValues.Length;
			int yLen = yValues.Length;

			// Use the shorter length
			int len = xLen;
			if (yLen < xLen)
				len = yLen;

			SeriesPoint[] ptsNew = null;

			try
			{
				ptsNew = new SeriesPoint[len];
			}
			catch (OutOfMemoryException)
			{
				System.GC.Collect();
				try
				{
					ptsNew = new SeriesPoint[len];
				}
				catch (OutOfMemoryException e)
				{
					if (m_owner != null)
						m_owner.ShowErrorOverlay(ErrorType.MemoryAllocationError, this, StringTable.Get(12343), e.StackTrace, false);
					return m_iPointCount;
				}
			}

			for (int i = 0; i < len; i++)
			{
				ptsNew[i].X = xValues[i];
				ptsNew[i].Y = yValues[i];
			}

			// The pairs are added through the point overload, so the type check, the limit
			// handling and the locking apply there.
			return AddPoints(ptsNew, invalidateChart);
		}//AddPoints


		/// <summary>
		/// Refresh point count. Also reset cached series statistics.
		/// </summary>
		public override void InvalidateData()
		{
			m_stat.PointCount = m_iPointCount;
			m_stat.VisiblePointCount = m_iPointCount;
			m_stat.StatDataValid = false;
			m_stat.XMax = Double.MinValue;
			m_stat.XMin = Double.MaxValue;

			m_stat.VisibleXMin = Double.MaxValue;
			m_stat.VisibleXMax = Double.MinValue;
			m_stat.VisibleYMin = Double.MaxValue;
			m_stat.VisibleYMax = Double.MinValue;

			int iPointCount;
			// The modulo uses the array length, not the count, so ring order is followed when the
			// limit is on. In plain mode the oldest index is 0 and the modulo has no effect.
			if (m_pointsType == PointsType.ErrorPoints)
				iPointCount = m_aPointsWithErrors.Length;
			else
				iPointCount = m_aPoints.Length;
		
			// With no points the statistics stay at their empty sentinels: min at MaxValue, max at
			// MinValue, not valid.
			if (m_iPointCount > 0)
			{
				// Points
				if (m_pointsType == PointsType.Points)
				{
					SeriesPoint pt;
					double minY = Double.MaxValue;
					double maxY = Double.MinValue;
					double minX = Double.MaxValue;
					double maxX = Double.MinValue;
					for (int i = 0; i < m_iPointCount; i++)
					{
						// Walks the points oldest first: index (first + i) mod length.
						pt = m_aPoints[(m_iIndexOfFirstPointInArray + i) % iPointCount];

						if (pt.X > maxX)
							maxX = pt.X;
						if (pt.X < minX)
							minX = pt.X;

						if (pt.Y > maxY)
							maxY = pt.Y;
						if (pt.Y < minY)
							minY = pt.Y;
					}

					m_stat.XMin = minX;
					m_stat.XMax = maxX;
					m_stat.VisibleXMax = maxX;
					m_stat.VisibleXMin = minX;
					m_stat.VisibleYMax = maxY;
					m_stat.VisibleYMin = minY;
					m_stat.StatDataValid = true;
				}
				else
				{
					// Points with errors
					SeriesErrorPoint pt;
					double minY = Double.MaxValue;
					double maxY = Double.MinValue;
					double minX = Double.MaxValue;
					double maxX = Double.MinValue;
					for (int i = 0; i < m_iPointCount; i++)
					{
						pt = m_aPointsWithErrors[(m_iIndexOfFirstPointInArray + i) % iPointCount];

						if (pt.X > maxX)
							maxX = pt.X;
						if (pt.X < minX)
							minX = pt.X;

						if (pt.Y > maxY)
							maxY = pt.Y;
						if (pt.Y < minY)
							minY = pt.Y;
					}

					m_stat.XMin = minX;
					m_stat.XMax = maxX;
					m_stat.VisibleXMax = maxX;
					m_stat.VisibleXMin = minX;
					m_stat.VisibleYMax = maxY;
					m_stat.VisibleYMin = minY;
					m_stat.StatDataValid = true;
				}
			}
			base.InvalidateData();
		}

		/// <summary>
		/// Get X values as array.
		/// </summary>
		/// <returns>All X values in Full view.</returns>
		public double[] GetXValues()
		{
			lock (this.m_lockDataPoints)
			{
				double[] xArray = new double[m_iPointCount];
				for (int i = 0; i < m_iPointCount; i++)
					xArray[i] = m_aPoints[i].X;
				return xArray;
			}
		}

		/// <summary>
		/// Get Y values as array.
		/// </summary>
		/// <returns>All Y values in Full view.</returns>
		public double[] GetYValues()
		{
			lock (this.m_lockDataPoints)
			{
				double[] yArray = new double[m_iPointCount];
				for (int i = 0; i < m_iPointCount; i++)
					yArray[i] = m_aPoints[i].Y;
				return yArray;
			}
		}

		/// <summary>
		/// Set X value of point.
		/// </summary>
		/// <param name="index">Index of data the point.</param>
		/// <param name="xValue">X value.</param>
		public void SetXValue(int index, double xValue)
		{
			// Indexes outside 0..count-1 are ignored silently. The index is the raw array slot,
			// not an age order, when the limit is on.
			if (index < m_iPointCount && index >= 0)
			{
				lock (this.m_lockDataPoints)
				{
					m_aPoints[index].X = xValue;
				}
			}
		}

		/// <summary>
		/// Set Y value of point.
		/// </summary>
		/// <param name="index">Index of data the point.</param>
		/// <param name="yValue">Y value.</param>
		public void SetYValue(int index, double yValue)
		{
			if (index < m_iPointCount && index >= 0)
			{
				lock (this.m_lockDataPoints)
				{
					m_aPoints[index].Y = yValue;
				}
			}
		}

		/// <summary>
		/// Remove all points.
		/// </summary>
		public override void Clear()
		{
			// Clear resets the data, the ring start, every cache index and the segment caches,
			// then requests a redraw. A cache index left behind would make the next draw skip
			// points.
			base.Clear();
			lock (this.m_lockDataPoints)
			{
				// With the limit on, a full-size ring is allocated at once, because the limited
				// append writes into fixed slots and never grows the array.
				if (m_bPointCountLimitEnabled == true)
				{
					if (m_pointsType == PointsType.Points)
						m_aPoints = new SeriesPoint[m_iPointCountLimit];
					else
						m_aPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
					m_iIndexOfFirstPointInArray = 0;
					this.SetCurrentValue(FreeformPointLineSeries.OldestPointIndexProperty, 0);
				}
				else
				{
					if (m_pointsType == PointsType.Points)
						m_aPoints = new SeriesPoint[0];
					else
						m_aPointsWithErrors = new SeriesErrorPoint[0];
				}

				m_iPointCount = 0;
			}
			this.SetCurrentValue(FreeformPointLineSeries.PointsProperty, m_aPoints);
			this.SetCurrentValue(FreeformPointLineSeries.PointsWithErrorsProperty, m_aPointsWithErrors);
			m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
			m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

			// General
			m_iIndexOfFirstDataPointInPointsArray = 0;
			m_iIndexOfLastDataPointInPointsArray = 0;
			m_iIndexPointToCacheLinesFrom = 0;
			m_iIndexPointToCacheLinesTo = 0;

			// Analog
			m_iAnalogCacheIndexPrimary = 0;
			m_iAnalogCacheIndexSecondary = 0;

			// Digital
			m_iDigitalCacheIndexPrimary = 0;
			m_iDigitalCacheIndexSecondary = 0;

			// Error bars
			m_iErrorBarCacheIndexPrimary = 0;
			m_iErrorBarCacheIndexSecondary = 0;

			m_analogLineCachePrimary.Clear();
			m_analogLineCacheSecondary.Clear();
			m_digitalLineCachePrimary.Clear();
			m_digitalLineCacheSecondary.Clear();
			if (m_errorBarLinesPrimary != null)
				m_errorBarLinesPrimary.Clear();
			if (m_errorBarLinesSecondary != null)
				m_errorBarLinesSecondary.Clear();
			if (m_errorBarCapsPrimary != null)
				m_errorBarCapsPrimary.Clear();
			if (m_errorBarCapsSecondary != null)
				m_errorBarCapsSecondary.Clear();

			m_stat.XMax = Double.MinValue;
			m_stat.XMin = Double.MaxValue;
			ChildPropertyChanged(this, this, 0, "");
		}



		/// <summary>
		/// Solve nearest data point index and xy values by screen coordinate.
		/// </summary>
		/// <param name="xCoordinate">X screen coordinate.</param>
		/// <param name="yCoordinate">Y screen coordinate.</param>
		/// <param name="nearestPointXValue">Target X value.</param>
		/// <param name="nearestPointYValue">Target Y value.</param>
		/// <param name="nearestIndex">Target index.</param>
		/// <returns>Does the method succeed?</returns>
		public bool SolveNearestDataPointByCoord(int xCoordinate, int yCoordinate,
			out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex)
		{
			nearestIndex = -1;
			nearestPointXValue = 0;
			nearestPointYValue = 0;
			if (m_axisX == null || m_axisY == null)
				return false;

			double xValue = 0.0;
			bool ok1 = m_axisX.CoordToValue(xCoordinate, out xValue, false);
			double yValue = 0.0;
			bool ok2 = m_axisY.CoordToValue(yCoordinate, out yValue);
			if (!ok1 || !ok2)
				return false;

			return SolveNearestDataPoint(xValue, yValue, out nearestPointXValue, out nearestPointYValue, out nearestIndex, m_pointsType, m_aPoints, m_aPointsWithErrors);
		}//SolveNearestDataPointByCoord

		/// <summary>
		/// Solve nearest data point index and xy values by chart xy values.
		/// </summary>
		/// <param name="xValue">Target X value.</param>
		/// <param name="yValue">Target Y value.</param>
		/// <param name="nearestPointXValue">Target nearest X value.</param>
		/// <param name="nearestPointYValue">Target nearest Y value.</param>
		/// <param name="nearestIndex">Target nearest index.</param>
		/// <returns>Does the method succeed?</returns>
		public bool SolveNearestDataPointByValue(double xValue, double yValue,
			out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex)
		{
			return SolveNearestDataPoint(xValue, yValue, out nearestPointXValue, out nearestPointYValue, out nearestIndex, m_pointsType, m_aPoints, m_aPointsWithErrors);
		}//SolveNearestDataPointByValue

		/// <summary>
		/// The data point nearest the screen position (the series event markers' name): its X and Y values and
		/// index; false when the series has none. With discardXTrack, the nearest point by screen coordinate is
		/// taken all the same (the marker keeps its own X).
		/// </summary>
		internal bool IsInsideLoop(int xCoordinate, int yCoordinate, out double nearestX, out double nearestY, out int nearestIndex, bool useDIP, bool discardXTrack)
		{
			return SolveNearestDataPointByCoord(xCoordinate, yCoordinate, out nearestX, out nearestY, out nearestIndex);
		}


		/// <summary>
		/// Convert new data points to screen coordinates for analog line drawing.
		/// Consecutive duplicate coordinates are skipped.
		/// </summary>
		/// <param name="axisStart">X axis start value.</param>
		/// <param name="axisEnd">X axis end value.</param>
		/// <param name="width">Width.</param>
		/// <param name="left">Left margin.</param>
		/// <param name="right">Right margin.</param>
		/// <param name="axisIndex">0 for primary, other for secondary.</param>
		/// <param name="meanY">Mean Y.</param>
		/// <param name="rangeXDecreasing">Is X range decreasing.</param>
		/// <param name="offset">X coordinate offset.</param>
		/// <returns>Screen coordinates.</returns>
		internal override PointFloat[] GetAnalogUnbufPoints(
			double axisStart, double axisEnd, int width, int left, int right, int axisIndex, double meanY, int rangeXDecreasing, double offset)
		{
			if (m_axisY == null || m_axisX == null || m_owner == null)
				return null;

			if (m_iPointCount == 0)
				return null;

			#region Init

			float top;
			float height;
			m_axisY.GetGraphSegmentTopAndHeight(out top, out height);
			double gainX = 1;
			double gainY = 1;
			bool bXReversed = m_axisX.m_bReversed;
			bool bYReversed = m_axisY.m_bReversed;
			double yMinimum = m_axisY.m_dMinimum;
			double yMaximum = m_axisY.m_dMaximum;
			double xOffset = left;
			double xRight = width - right;
			// A reversed X axis measures from one pixel inside the right edge, so the axis start
			// maps onto the last drawable column.
			if (bXReversed) xRight--;
			double graphWidth = width - xOffset - right;
			double graphHeight = height - 1;
			// gainX is pixels per X unit over the drawable width. Example: width 500, margins 10
			// and 10, axis 0..100 gives (500-1-20)/100 = 4.79. A zero-width range keeps a gain of
			// 1 to avoid dividing by zero.
			if (axisEnd - axisStart != 0) gainX = (width - 1 - left - right) / (axisEnd - axisStart);
			// Y gain maps the axis range onto height - 1 pixels. Screen Y grows downward, so
			// unreversed values are subtracted from the bottom edge.
			if (yMaximum - yMinimum != 0) gainY = graphHeight / (yMaximum - yMinimum);

			bool bYLogarithmic = m_axisY.m_scaleType == ScaleType.Logarithmic;
			bool bXLogarithmic = m_axisX.m_scaleType == ScaleType.Logarithmic;

			double xLogMin = 0;
			double xLogMax = 1;
			if (bXLogarithmic)
			{
				xLogMin = m_axisX.GetLogValue(axisStart);
				xLogMax = m_axisX.GetLogValue(axisEnd);
			}

			// With the limit on, the ring can overwrite any slot, so everything is rebuilt from
			// the oldest point and the caches and statistics are reset. Without it, only points
			// from the cache index onward are converted.
			int count = 0;
			int startIndex = 0;
			if (m_bPointCountLimitEnabled == true)
			{
				count = m_iPointCount;
				startIndex = m_iIndexOfFirstPointInArray;
				if (axisIndex == 0)
					m_analogLineCachePrimary.Clear();
				else
					m_analogLineCacheSecondary.Clear();
				m_stat.XMax = Double.MinValue;
				m_stat.XMin = Double.MaxValue;
				m_stat.VisibleYMin = Double.MaxValue;
				m_stat.VisibleYMax = Double.MinValue;
			}
			else if (axisIndex == 0)
			{
				count = m_iPointCount - m_iAnalogCacheIndexPrimary;
				startIndex = m_iAnalogCacheIndexPrimary;
			}
			else
			{
				count = m_iPointCount - m_iAnalogCacheIndexSecondary;
				startIndex = m_iAnalogCacheIndexSecondary;
			}

			#endregion Init

			#region Generate lines

			PointFloat[] aPtFloat = null;

			try
			{
				aPtFloat = new PointFloat[count];
			}
			catch (OutOfMemoryException)
			{
				System.GC.Collect();
				try
				{
					aPtFloat = new PointFloat[count];
				}
				catch (OutOfMemoryException e)
				{
					if (m_owner != null)
						m_owner.ShowErrorOverlay(ErrorType.MemoryAllocationError, this, StringTable.Get(17041), e.StackTrace, false);
					return null;
				}
			}

			float xCoord;
			float yCoord;
			int iActualIndex = 0;
			int resultCount = 0;
			double xValue = 0;
			double yValue = 0;
			float fOffset = (float)offset;
			double xPreviousValue = 0;
			double yPreviousValue = 0;

			int iMax = 0;
			if (m_pointsType == PointsType.Points)
				iMax = m_aPoints.Length;
			else
				iMax = m_aPointsWithErrors.Length;

			for (int i = 0; i < count; i++)
			{
				// Index wraps by point count so a ring is read oldest first. In plain mode
				// startIndex + i stays below the count.
				iActualIndex = (i + startIndex) % m_iPointCount;

				// Past the array end the previous values are reused, so that slot is skipped as a
				// duplicate below.
				if (iActualIndex < iMax)
				{
					if (m_pointsType == PointsType.Points)
					{
						xValue = m_aPoints[iActualIndex].X;
						yValue = m_aPoints[iActualIndex].Y;
					}
					else
					{
						xValue = m_aPointsWithErrors[iActualIndex].X;
						yValue = m_aPointsWithErrors[iActualIndex].Y;
					}
				}

				// Points equal in value to the previous one produce no output, and below, neither
				// do points landing on the same screen pixel. So the result can be shorter than
				// count and is trimmed at the end.
				if (i <= 0 || xValue != xPreviousValue || yValue != yPreviousValue)
				{
					xPreviousValue = xValue;
					yPreviousValue = yValue;

					#region X coordinate

					if (bXLogarithmic)
					{
						if (bXReversed)
							xCoord = (float)(xRight - (m_axisX.GetLogValue(xValue) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin));
						else
							xCoord = (float)(xOffset + (m_axisX.GetLogValue(xValue) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin));
					}
					else if (bXReversed)
						xCoord = (float)(xRight - (xValue - axisStart) * gainX);
					else
						xCoord = (float)(xOffset + (xValue - axisStart) * gainX);

					xCoord += fOffset;

					#endregion X coordinate

					#region Y coordinate

					if (bYLogarithmic)
					{
						if (bYReversed)
							yCoord = top + (float)((m_axisY.GetLogValue(yValue) - m_axisY.m_LogMin) * graphHeight / (m_axisY.m_LogMax - m_axisY.m_LogMin));
						else
							yCoord = top + height - 1f - (float)((m_axisY.GetLogValue(yValue) - m_axisY.m_LogMin) * graphHeight / (m_axisY.m_LogMax - m_axisY.m_LogMin));
					}
					else if (bYReversed)
						yCoord = top - (float)((yValue - yMinimum) * -gainY);
					else
						yCoord = top + height - 1f - (float)((yValue - yMinimum) * gainY);

					#endregion Y coordinate

					if (i == 0)
					{
						aPtFloat[resultCount].X = xCoord;
						aPtFloat[resultCount].Y = yCoord;
						resultCount++;
					}
					else if (xCoord != aPtFloat[resultCount - 1].X || yCoord != aPtFloat[resultCount - 1].Y)
					{
						aPtFloat[resultCount].X = xCoord;
						aPtFloat[resultCount].Y = yCoord;
						resultCount++;
					}

					if (xValue < m_stat.XMin)
						m_stat.XMin = xValue;
					if (xValue > m_stat.XMax)
						m_stat.XMax = xValue;

					if (yValue < m_stat.VisibleYMin)
						m_stat.VisibleYMin = yValue;
					if (yValue > m_stat.VisibleYMax)
						m_stat.VisibleYMax = yValue;
				}
			}

			#endregion Generate lines

			if (m_iPointCount > 0)
				m_stat.StatDataValid = true;
			else
				m_stat.StatDataValid = false;

			m_stat.VisiblePointCount += count;
			m_stat.PointCount = m_iPointCount;

			#region Done. Updating values.

			// The analog cache index stops at the last point, not past it, so the next call
			// converts that point again as its first point, and the new segment joins the line
			// already drawn.
			if (m_bPointCountLimitEnabled == false)
			{
				if (axisIndex == 0)
					m_iAnalogCacheIndexPrimary = m_iPointCount - 1;
				else
					m_iAnalogCacheIndexSecondary = m_iPointCount - 1;
			}

			// The array is trimmed to the points actually emitted after skipping duplicates.
			if (resultCount != count)
				Array.Resize(ref aPtFloat, resultCount);

			return aPtFloat;

			#endregion Done. Updating values.
		}//GetAnalogUnbufPoints

		/// <summary>
		/// Convert new data points to screen coordinates for digital line drawing.
		/// Uses several threads for large data sets.
		/// </summary>
		/// <param name="axisStart">X axis start value.</param>
		/// <param name="axisEnd">X axis end value.</param>
		/// <param name="width">Width.</param>
		/// <param name="left">Left margin.</param>
		/// <param name="right">Right margin.</param>
		/// <param name="axisIndex">0 for primary, other for secondary.</param>
		/// <param name="meanY">Mean Y.</param>
		/// <param name="rangeXDecreasing">Is X range decreasing.</param>
		/// <param name="offset">X coordinate offset.</param>
		/// <returns>Screen coordinates.</returns>
		internal override PointFloat[] GetDigitalUnbufPoints(
			double axisStart, double axisEnd, int width, int left, int right, int axisIndex, double meanY, int rangeXDecreasing, double offset)
		{
			if (m_axisY == null || m_axisX == null || m_owner == null)
				return null;

			if (m_iPointCount == 0)
				return null;

			if (m_owner == null)
				return null;

			int threadCount = m_owner.GetThreadCount();
			// Large sets of 10000 points or more, with at least two threads, take the parallel
			// path. Its results match this loop apart from the pixel rounding of X done here.
			if (threadCount >= 2 && m_iPointCount >= 10000)
			{
				return GetDigitalUnbufPointsParallel(axisStart, axisEnd, width, left, right, axisIndex, meanY, rangeXDecreasing, threadCount);
			}

			#region Init

			float top;
			float height;
			m_axisY.GetGraphSegmentTopAndHeight(out top, out height);
			double gainX = 1;
			double gainY = 1;
			bool bXReversed = m_axisX.m_bReversed;
			bool bYReversed = m_axisY.m_bReversed;
			double yMinimum = m_axisY.m_dMinimum;
			double yMaximum = m_axisY.m_dMaximum;
			double xOffset = left;
			double xRight = width - right;
			double graphHeight = height - 1;
			if (bXReversed) xRight--;
			double graphWidth = width - xOffset - right;
			if (axisEnd - axisStart != 0) gainX = (width - 1 - left - right) / (axisEnd - axisStart);
			if (yMaximum - yMinimum != 0) gainY = graphHeight / (yMaximum - yMinimum);

			int count = 0;
			int startIndex = 0;
			if (m_bPointCountLimitEnabled == true)
			{
				count = m_iPointCount;
				startIndex = m_iIndexOfFirstPointInArray;
				if (axisIndex == 0)
					m_digitalLineCachePrimary.Clear();
				else
					m_digitalLineCacheSecondary.Clear();
				if (!m_bLineVisible)
				{
					m_stat.XMax = Double.MinValue;
					m_stat.XMin = Double.MaxValue;
					m_stat.VisibleYMin = Double.MaxValue;
					m_stat.VisibleYMax = Double.MinValue;
				}
			}
			else if (axisIndex == 0)
			{
				count = m_iPointCount - m_iDigitalCacheIndexPrimary;
				startIndex = m_iDigitalCacheIndexPrimary;
			}
			else
			{
				count = m_iPointCount - m_iDigitalCacheIndexSecondary;
				startIndex = m_iDigitalCacheIndexSecondary;
			}

			// Nothing new since the last call returns null, so the caller draws nothing extra.
			if (count < 1)
				return null;

			#endregion Init

			#region Generate lines

			PointFloat[] aPtFloat = null;

			try
			{
				aPtFloat = new PointFloat[count];
			}
			catch (OutOfMemoryException)
			{
				System.GC.Collect();
				try
				{
					aPtFloat = new PointFloat[count];
				}
				catch (OutOfMemoryException e)
				{
					if (m_owner != null)
						m_owner.ShowErrorOverlay(ErrorType.MemoryAllocationError, this, StringTable.Get(17041), e.StackTrace, false);
					return null;
				}
			}

			float yCoord;
			float xCoord;
			int index = 0;
			int resultCount = 0;
			double xValue = 0;
			double yValue = 0;
			bool bYLogarithmic = m_axisY.m_scaleType == ScaleType.Logarithmic;
			bool bXLogarithmic = m_axisX.m_scaleType == ScaleType.Logarithmic;
			double xLogMin = m_axisX.GetLogValue(axisStart);
			double xLogMax = m_axisX.GetLogValue(axisEnd);
			float fOffset = (float)offset;

			for (int i = 0; i < count; i++)
			{
				index = (i + startIndex) % m_iPointCount;

				if (m_pointsType == PointsType.Points)
				{
					xValue = m_aPoints[index].X;
					yValue = m_aPoints[index].Y;
				}
				else
				{
					xValue = m_aPointsWithErrors[index].X;
					yValue = m_aPointsWithErrors[index].Y;
				}

				#region X coordinate

				if (bXLogarithmic)
				{
					if (bXReversed)
						xCoord = (float)(xRight - (m_axisX.GetLogValue(xValue) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin));
					else
						xCoord = (float)(xOffset + (m_axisX.GetLogValue(xValue) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin));
				}
				else if (bXReversed)
					xCoord = (float)(xRight - (xValue - axisStart) * gainX);
				else
					xCoord = (float)(xOffset + (xValue - axisStart) * gainX);

				#endregion X coordinate

				#region Y coordinate

				if (bYLogarithmic)
				{
					if (bYReversed)
						yCoord = top + (float)((m_axisY.GetLogValue(yValue) - m_axisY.m_LogMin) * graphHeight / (m_axisY.m_LogMax - m_axisY.m_LogMin));
					else
						yCoord = top + height - 1f - (float)((m_axisY.GetLogValue(yValue) - m_axisY.m_LogMin) * graphHeight / (m_axisY.m_LogMax - m_axisY.m_LogMin));
				}
				else if (bYReversed)
					yCoord = top - (float)((yValue - yMinimum) * -gainY);
				else
					yCoord = top + height - 1f - (float)((yValue - yMinimum) * gainY);

				#endregion Y coordinate

				xCoord += fOffset;
				// X is rounded half away from zero to a whole pixel, for the step shape of a
				// digital line. Example: 3.4 gives 3, 3.5 gives 4, and -3.6 gives -4.
				if (xCoord < 0f)
					xCoord = (int)(xCoord - 0.5);
				else
					xCoord = (int)(xCoord + 0.5);

				aPtFloat[resultCount].X = xCoord;
				aPtFloat[resultCount].Y = yCoord;
				resultCount++;

				if (xValue < m_stat.XMin)
					m_stat.XMin = xValue;
				if (xValue > m_stat.XMax)
					m_stat.XMax = xValue;

				if (yValue < m_stat.VisibleYMin)
					m_stat.VisibleYMin = yValue;
				if (yValue > m_stat.VisibleYMax)
					m_stat.VisibleYMax = yValue;
			}

			#endregion Generate lines

			if (m_iPointCount > 0)
				m_stat.StatDataValid = true;
			else
				m_stat.StatDataValid = false;

			m_stat.VisiblePointCount += count;
			m_stat.PointCount = m_iPointCount;

			// Unlike the analog path, the digital cache index moves past the last point, so the
			// next call starts at the first new point.
			if (axisIndex == 0)
				m_iDigitalCacheIndexPrimary = m_iPointCount;
			else
				m_iDigitalCacheIndexSecondary = m_iPointCount;

			return aPtFloat;
		}//GetDigitalUnbufPoints


		/// <summary>
		/// Multithreaded version of digital unbuffered drawing.
		/// </summary>
		/// <param name="axisStart">Axis start.</param>
		/// <param name="axisEnd">Axis end.</param>
		/// <param name="width">Width.</param>
		/// <param name="left">Left.</param>
		/// <param name="right">Right.</param>
		/// <param name="axisIndex">0 for primary, other for secondary.</param>
		/// <param name="meanY">Mean Y.</param>
		/// <param name="rangeXDecreasing">Is range X decreasing.</param>
		/// <param name="threadCount">Number of threads to use.</param>
		/// <returns>Screen coordinates.</returns>
		internal PointFloat[] GetDigitalUnbufPointsParallel(
			double axisStart, double axisEnd, int width, int left, int right, int axisIndex, double meanY, int rangeXDecreasing, int threadCount)
		{
			if (m_axisY == null || m_axisX == null || m_owner == null)
				return null;

			if (m_iPointCount == 0)
				return null;

			// The whole conversion runs under the data lock, so appends wait until every worker
			// has finished reading the arrays.
			lock (this.m_lockDataPoints)
			{
				#region Initial.

				float top;
				float height;
				m_axisY.GetGraphSegmentTopAndHeight(out top, out height);
				double gainX = 1;
				double gainY = 1;
				double yMinimum = m_axisY.m_dMinimum;
				double yMaximum = m_axisY.m_dMaximum;
				double xOffset = left;
				double xRight = width - right;
				double graphWidth = width - xOffset - right;
				if (axisEnd - axisStart != 0) gainX = (width - 1 - left - right) / (axisEnd - axisStart);
				if (yMaximum - yMinimum != 0) gainY = (height - 1f) / (yMaximum - yMinimum);
				bool bXReversed = m_axisX.m_bReversed;
				bool bYReversed = m_axisY.m_bReversed;

				int count = 0;
				int startIndex = 0;
				if (m_bPointCountLimitEnabled == true)
				{
					count = m_iPointCount;
					startIndex = m_iIndexOfFirstPointInArray;
					if (axisIndex == 0)
						m_digitalLineCachePrimary.Clear();
					else
						m_digitalLineCacheSecondary.Clear();
					if (!m_bLineVisible)
					{
						m_stat.XMax = Double.MinValue;
						m_stat.XMin = Double.MaxValue;
						m_stat.VisibleYMin = Double.MaxValue;
						m_stat.VisibleYMax = Double.MinValue;
					}
				}
				else if (axisIndex == 0)
				{
					count = m_iPointCount - m_iDigitalCacheIndexPrimary;
					startIndex = m_iDigitalCacheIndexPrimary;
				}
				else
				{
					count = m_iPointCount - m_iDigitalCacheIndexSecondary;
					startIndex = m_iDigitalCacheIndexSecondary;
				}

				if (count < 1)
					return null;

				PointFloat[] aPtFloat = null;
				try
				{
					aPtFloat = new PointFloat[count];
				}
				catch (OutOfMemoryException)
				{
					System.GC.Collect();
					try
					{
						aPtFloat = new PointFloat[count];
					}
					catch (OutOfMemoryException e)
					{
						if (m_owner != null)
							m_owner.ShowErrorOverlay(ErrorType.MemoryAllocationError, this, StringTable.Get(17041), e.StackTrace, false);
						return null;
					}
				}

				#endregion Initial.

				#region Generate lines in multithreaded mode.

				// The count is split into consecutive chunks. Each worker writes only its own
				// slice of the shared result array, starting at ResultStart, so the workers need
				// no locking on the result.
				ArrayProcessThreadInfo[] threadDivisions = ChartTools.DivideArrayForThreads(count, threadCount);

				// How many threads created.
				int divisionCount = threadDivisions.Length;

				// New results from threads.
				m_aThreadStats = new LineSeriesStat[divisionCount];

				Thread[] threads = new Thread[divisionCount];
				AutoResetEvent[] doneEvents = new AutoResetEvent[divisionCount];

				GetPointsParallelParameters[] aParameters = new GetPointsParallelParameters[divisionCount];
				int resultIndexStart = 0;
				for (int threadIndex = 0; threadIndex < divisionCount; threadIndex++)
				{
					#region Create parameter object.

					GetPointsParallelParameters parameters = new GetPointsParallelParameters();
					aParameters[threadIndex] = parameters;

					parameters.Left = left;
					parameters.XRight = (float)xRight;
					parameters.Top = top;
					parameters.Height = height;
					parameters.AxisStart = axisStart;
					parameters.YLogarithmic = m_axisY.m_scaleType == ScaleType.Logarithmic;
					parameters.XLogarithmic = m_axisX.m_scaleType == ScaleType.Logarithmic;
					parameters.XLogBase = m_axisX.m_dLogBase;
					parameters.XLogMin = m_axisX.GetLogValue(axisStart);
					parameters.XLogMax = m_axisX.GetLogValue(axisEnd);
					parameters.GraphWidth = graphWidth;
					parameters.GainX = gainX;
					parameters.GainY = gainY;
					parameters.XReversed = bXReversed;
					parameters.YReversed = bYReversed;
					parameters.YMinimum = yMinimum;
					parameters.YMaximum = yMaximum;
					parameters.Result = aPtFloat;
					parameters.Stat = m_aThreadStats[threadIndex];
					parameters.Stat.VisibleXMax = Double.MinValue;
					parameters.Stat.VisibleXMin = Double.MaxValue;
					parameters.Stat.XMin = Double.MaxValue;
					parameters.Stat.XMax = Double.MinValue;
					parameters.Stat.VisibleYMin = Double.MaxValue;
					parameters.Stat.VisibleYMax = Double.MinValue;

					// Thread parts.
					parameters.StartIndex = startIndex + threadDivisions[threadIndex].StartIndex;
					parameters.Count = threadDivisions[threadIndex].Count;
					parameters.ResultStart = resultIndexStart;

					#endregion Create parameter object.

					// Pool work items signal an AutoResetEvent when done, and dedicated threads
					// are joined. The wait loop below uses whichever was set up for each slot.
					if (m_owner.m_renderOptions.m_bUseThreadPool)
					{
						doneEvents[threadIndex] = new AutoResetEvent(false);
						ThreadPool.QueueUserWorkItem(new WaitCallback(GetDigitalPointsParallelPart), new object[] { parameters, doneEvents[threadIndex] });
					}
					else
					{
						threads[threadIndex] = new Thread(new ParameterizedThreadStart(GetDigitalPointsParallelPart));
						threads[threadIndex].Start(new object[] { parameters, null });
					}

					resultIndexStart += threadDivisions[threadIndex].Count;
				}

				#region Wait threads to exit and update feedback variables.

				// All workers must finish before the result is returned, because they fill the
				// same array. Per-worker statistics are merged into m_stat as each one completes.
				for (int i = 0; i < divisionCount; i++)
				{
					if (doneEvents[i] != null)
						doneEvents[i].WaitOne();
					else
						threads[i].Join();

					m_aThreadStats[i] = aParameters[i].Stat;
					if (m_aThreadStats[i].XMin < m_stat.XMin)
						m_stat.XMin = m_aThreadStats[i].XMin;
					if (m_aThreadStats[i].XMax > m_stat.XMax)
						m_stat.XMax = m_aThreadStats[i].XMax;
					if (m_aThreadStats[i].VisibleYMax > m_stat.VisibleYMax)
						m_stat.VisibleYMax = m_aThreadStats[i].VisibleYMax;
					if (m_aThreadStats[i].VisibleYMin < m_stat.VisibleYMin)
						m_stat.VisibleYMin = m_aThreadStats[i].VisibleYMin;
				}

				#endregion Wait threads to exit and update feedback variables.

				if (m_iPointCount > 0)
					m_stat.StatDataValid = true;
				else
					m_stat.StatDataValid = false;

				m_stat.VisiblePointCount += count;
				m_stat.PointCount = m_iPointCount;

				if (axisIndex == 0)
					m_iDigitalCacheIndexPrimary = m_iPointCount;
				else
					m_iDigitalCacheIndexSecondary = m_iPointCount;

				#endregion Generate lines in multithreaded mode.

				return aPtFloat;
			}
		}//GetDigitalUnbufPointsParallel

		/// <summary>
		/// Thread method for multithreaded digital unbuffered drawing.
		/// </summary>
		/// <param name="parameter">Thread method parameter.</param>
		private void GetDigitalPointsParallelPart(object parameter)
		{
			// The argument is an object array: [0] holds the parameters and [1] an optional done
			// event, which is null when a dedicated thread runs the work.
			object[] args = parameter as object[];
			GetPointsParallelParameters param = args[0] as GetPointsParallelParameters;
			AutoResetEvent doneEvent = args[1] as AutoResetEvent;

			int actualIndex;
			int size = param.Count;
			int startIndex = param.StartIndex;
			double xValue;
			double yValue;
			bool bXLogarithmic = param.XLogarithmic;
			bool bYLogarithmic = param.YLogarithmic;
			float xCoord;
			float yCoord;
			double xLogMax = param.XLogMax;
			double xLogMin = param.XLogMin;
			double graphWidth = param.GraphWidth;
			double xOffset = param.Left;
			float fXOffset = param.Left;
			double xRight = param.XRight;
			float fXRight = param.XRight;
			bool bYReversed = param.YReversed;
			bool bXReversed = param.XReversed;
			double gainX = param.GainX;
			double gainY = param.GainY;
			double axisStart = param.AxisStart;
			float top = param.Top;
			float height = param.Height;
			double yMinimum = param.YMinimum;
			int resultStart = param.ResultStart;
			PointFloat[] result = param.Result;

			// The done event must be signalled even on early exit, or the waiting caller would
			// block forever.
			if (m_axisX == null || m_axisY == null)
			{
				if (doneEvent != null)
					doneEvent.Set();
				return;
			}

			for (int i = 0; i < size; i++)
			{
				actualIndex = (i + startIndex) % m_iPointCount;

				#region X coordinate

				// The array matching the points type is read.
				xValue = m_pointsType == PointsType.Points ? m_aPoints[actualIndex].X : m_aPointsWithErrors[actualIndex].X;
				if (bXLogarithmic)
				{
					if (bXReversed)
						xCoord = (float)(xRight - (m_axisX.GetLogValue(xValue) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin));
					else
						xCoord = (float)(xOffset + (m_axisX.GetLogValue(xValue) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin));
				}
				else if (bXReversed)
					xCoord = fXRight - (float)((xValue - axisStart) * gainX);
				else
					xCoord = fXOffset + (float)((xValue - axisStart) * gainX);

				#endregion X coordinate

				#region Y coordinate

				yValue = m_pointsType == PointsType.Points ? m_aPoints[actualIndex].Y : m_aPointsWithErrors[actualIndex].Y;
				if (bYLogarithmic)
				{
					if (bYReversed)
						yCoord = top + (float)((m_axisY.GetLogValue(yValue) - m_axisY.m_LogMin) * (height - 1d) / (m_axisY.m_LogMax - m_axisY.m_LogMin));
					else
						yCoord = top + height - 1f - (float)((m_axisY.GetLogValue(yValue) - m_axisY.m_LogMin) * (height - 1d) / (m_axisY.m_LogMax - m_axisY.m_LogMin));
				}
				else if (bYReversed)
					yCoord = top - (float)((yValue - yMinimum) * -gainY);
				else
					yCoord = top + height - 1f - (float)((yValue - yMinimum) * gainY);

				#endregion Y coordinate

				result[resultStart + i].X = xCoord;
				result[resultStart + i].Y = yCoord;

				if (xValue < param.Stat.XMin)
					param.Stat.XMin = xValue;
				if (xValue > param.Stat.XMax)
					param.Stat.XMax = xValue;

				if (yValue < param.Stat.VisibleYMin)
					param.Stat.VisibleYMin = yValue;
				if (yValue > param.Stat.VisibleYMax)
					param.Stat.VisibleYMax = yValue;
			}

			// The event is set last so the caller reads the results only after every slot in this
			// chunk is written.
			if (doneEvent != null)
				doneEvent.Set();
		}//GetDigitalPointsParallelPart

		/// <summary>
		/// Convert new error points to screen coordinates with error bar extents.
		/// </summary>
		/// <param name="axisStart">X axis start value.</param>
		/// <param name="axisEnd">X axis end value.</param>
		/// <param name="width">Width.</param>
		/// <param name="left">Left margin.</param>
		/// <param name="right">Right margin.</param>
		/// <param name="axisIndex">0 for primary, other for secondary.</param>
		/// <param name="meanY">Mean Y.</param>
		/// <param name="rangeXDecreasing">Is X range decreasing.</param>
		/// <returns>Screen coordinates and error extents.</returns>
		internal virtual SeriesErrorPoint[] GetErrorBarsUnbufPoints(
			double axisStart, double axisEnd, int width, int left, int right, int axisIndex, double meanY, int rangeXDecreasing)
		{
			if (m_axisY == null || m_axisX == null || m_owner == null)
				return null;

			if (m_iPointCount == 0)
				return null;

			#region Init

			float top;
			float height;
			m_axisY.GetGraphSegmentTopAndHeight(out top, out height);
			double gainX = 1;
			double gainY = 1;
			double yMinimum = m_axisY.m_dMinimum;
			double yMaximum = m_axisY.m_dMaximum;
			double xRight = width - right;
			double xOffset = left;
			double graphWidth = width - xOffset - right;
			if (axisEnd - axisStart != 0) gainX = (width - 1 - left - right) / (axisEnd - axisStart);
			if (yMaximum - yMinimum != 0) gainY = (height - 1f) / (yMaximum - yMinimum);
			bool bXReversed = m_axisX.m_bReversed;
			bool bYReversed = m_axisY.m_bReversed;
			if (bXReversed) xRight--;

			int count = 0;
			int startIndex = 0;
			// With the limit on, the error bar segment caches are cleared and every point is
			// rebuilt, as in the line paths.
			if (m_bPointCountLimitEnabled == true)
			{
				count = m_iPointCount;
				startIndex = m_iIndexOfFirstPointInArray;
				if (axisIndex == 0)
				{
					m_errorBarLinesPrimary.Clear();
					m_errorBarCapsPrimary.Clear();
				}
				else
				{
					m_errorBarLinesSecondary.Clear();
					m_errorBarCapsSecondary.Clear();
				}
				if (!m_bLineVisible)
				{
					m_stat.XMax = Double.MinValue;
					m_stat.XMin = Double.MaxValue;
					m_stat.VisibleYMin = Double.MaxValue;
					m_stat.VisibleYMax = Double.MinValue;
				}
			}
			else if (axisIndex == 0)
			{
				count = m_iPointCount - m_iErrorBarCacheIndexPrimary;
				startIndex = m_iErrorBarCacheIndexPrimary;
			}
			else
			{
				count = m_iPointCount - m_iErrorBarCacheIndexSecondary;
				startIndex = m_iErrorBarCacheIndexSecondary;
			}

			#endregion Init

			#region Generate lines

			SeriesErrorPoint[] aPtFloat = null;

			try
			{
				aPtFloat = new SeriesErrorPoint[count];
			}
			catch (OutOfMemoryException)
			{
				System.GC.Collect();
				try
				{
					aPtFloat = new SeriesErrorPoint[count];
				}
				catch (OutOfMemoryException e)
				{
					if (m_owner != null)
						m_owner.ShowErrorOverlay(ErrorType.MemoryAllocationError, this, StringTable.Get(17041), e.StackTrace, false);
					return null;
				}
			}

			float yCoord;
			float xCoord;
			int iActualIndex = 0;
			int resultCount = 0;
			double xValue = 0;
			double yValue = 0;
			SeriesErrorPoint errorPoint;
			bool bYLogarithmic = m_axisY.m_scaleType == ScaleType.Logarithmic;
			bool bXLogarithmic = m_axisX.m_scaleType == ScaleType.Logarithmic;
			double xLogMin = m_axisX.GetLogValue(axisStart);
			double xLogMax = m_axisX.GetLogValue(axisEnd);
			double yLogRange = m_axisY.m_LogMax - m_axisY.m_LogMin;

			for (int i = 0; i < count; i++)
			{
				iActualIndex = (i + startIndex) % m_iPointCount;
				errorPoint = m_aPointsWithErrors[iActualIndex];
				xValue = errorPoint.X;

				#region X coordinate

				if (bXLogarithmic)
				{
					if (bXReversed)
					{
						xCoord = (float)(xRight - (m_axisX.GetLogValue(xValue) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin));
						// On a log X axis, error extents are found by mapping X minus the error
						// and X plus the error separately. The result is a pixel distance from the
						// point, and the two sides differ in length.
						aPtFloat[resultCount].ErrorXMinus = xCoord - (float)(xRight - (m_axisX.GetLogValue(xValue - errorPoint.ErrorXMinus) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin));
						aPtFloat[resultCount].ErrorXPlus = (float)(xRight - (m_axisX.GetLogValue(xValue + errorPoint.ErrorXPlus) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin)) - xCoord;
					}
					else
					{
						xCoord = (float)(xOffset + (m_axisX.GetLogValue(xValue) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin));
						aPtFloat[resultCount].ErrorXMinus = xCoord - (float)(xOffset + (m_axisX.GetLogValue(xValue - errorPoint.ErrorXMinus) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin));
						aPtFloat[resultCount].ErrorXPlus = (float)(xOffset + (m_axisX.GetLogValue(xValue + errorPoint.ErrorXPlus) - xLogMin) * (graphWidth - 1) / (xLogMax - xLogMin)) - xCoord;
					}
				}
				else if (bXReversed)
				{
					xCoord = (float)(xRight - (xValue - axisStart) * gainX);
					// On a linear axis an error extent is just the error value times the gain. It
					// is negated on a reversed axis, so the sign follows the screen direction.
					aPtFloat[resultCount].ErrorXMinus = (float)(errorPoint.ErrorXMinus * -gainX);
					aPtFloat[resultCount].ErrorXPlus = (float)(errorPoint.ErrorXPlus * -gainX);
				}
				else
				{
					xCoord = (float)(xOffset + (xValue - axisStart) * gainX);
					aPtFloat[resultCount].ErrorXMinus = (float)(errorPoint.ErrorXMinus * gainX);
					aPtFloat[resultCount].ErrorXPlus = (float)(errorPoint.ErrorXPlus * gainX);
				}

				#endregion X coordinate

				yValue = errorPoint.Y;

				#region Y coordinate

				if (bYLogarithmic)
				{
					if (bYReversed)
					{
						// On a log Y axis each error end is mapped on its own and stored as a
						// pixel offset from yCoord. Log values of the lower end are only defined
						// while Y minus the error stays positive.
						yCoord = top + (float)((m_axisY.GetLogValue(yValue) - m_axisY.m_LogMin) * (height - 1d) / yLogRange);
						aPtFloat[resultCount].ErrorYMinus = top + (float)((m_axisY.GetLogValue(yValue - errorPoint.ErrorYMinus) - m_axisY.m_LogMin) * (height - 1d) / yLogRange) - yCoord;
						aPtFloat[resultCount].ErrorYPlus = yCoord - (top + (float)((m_axisY.GetLogValue(yValue + errorPoint.ErrorYPlus) - m_axisY.m_LogMin) * (height - 1d) / yLogRange));
					}
					else
					{
						yCoord = top + height - 1f - (float)((m_axisY.GetLogValue(yValue) - m_axisY.m_LogMin) * (height - 1f) / yLogRange);
						aPtFloat[resultCount].ErrorYMinus = top + height - 1f - (float)((m_axisY.GetLogValue(yValue - errorPoint.ErrorYMinus) - m_axisY.m_LogMin) * (height - 1d) / yLogRange) - yCoord;
						aPtFloat[resultCount].ErrorYPlus = yCoord - (top + height - 1f - (float)((m_axisY.GetLogValue(yValue + errorPoint.ErrorYPlus) - m_axisY.m_LogMin) * (height - 1d) / yLogRange));
					}
				}
				else if (bYReversed)
				{
					yCoord = top - (float)((yValue - yMinimum) * -gainY);
					aPtFloat[resultCount].ErrorYMinus = errorPoint.ErrorYMinus * -gainY;
					aPtFloat[resultCount].ErrorYPlus = errorPoint.ErrorYPlus * -gainY;
				}
				else
				{
					yCoord = top + height - 1f - (float)((yValue - yMinimum) * gainY);
					aPtFloat[resultCount].ErrorYMinus = errorPoint.ErrorYMinus * gainY;
					aPtFloat[resultCount].ErrorYPlus = errorPoint.ErrorYPlus * gainY;
				}

				#endregion Y coordinate

				aPtFloat[resultCount].X = xCoord;
				aPtFloat[resultCount].Y = yCoord;
				resultCount++;

				if (xValue < m_stat.XMin)
					m_stat.XMin = xValue;
				if (xValue > m_stat.XMax)
					m_stat.XMax = xValue;

				if (yValue < m_stat.VisibleYMin)
					m_stat.VisibleYMin = yValue;
				if (yValue > m_stat.VisibleYMax)
					m_stat.VisibleYMax = yValue;
			}

			#endregion Generate lines

			if (m_iPointCount > 0)
				m_stat.StatDataValid = true;
			else
				m_stat.StatDataValid = false;

			m_stat.VisiblePointCount += count;
			m_stat.PointCount = m_iPointCount;

			// The error bar cache index moves past the last point, so later calls convert only
			// newly added points.
			if (axisIndex == 0)
				m_iErrorBarCacheIndexPrimary = m_iPointCount;
			else
				m_iErrorBarCacheIndexSecondary = m_iPointCount;

			return aPtFloat;
		}//GetErrorBarsUnbufPoints


		/// <summary>
		/// Initialize native LineStyle.
		/// </summary>
		internal void InitNativeLineStyle()
		{
			m_lineStyleNative = NativeTypeConverter.ConvertLineStyle(m_lineStyle);
		}//InitNativeLineStyle

		/// <summary>
		/// Clear all cache indexes and variables related to caching values.
		/// </summary>
		internal override void ClearAllCacheOnViewArrange()
		{
			#region Reset all variables related to drawing

			base.ClearAllCacheOnViewArrange();

			m_iAnalogCacheIndexPrimary = 0;
			m_iAnalogCacheIndexSecondary = 0;
			m_iErrorBarCacheIndexPrimary = 0;
			m_iErrorBarCacheIndexSecondary = 0;
			m_iDigitalCacheIndexPrimary = 0;
			m_iDigitalCacheIndexSecondary = 0;
			m_iLineCacheIndexPrimary = 0;
			m_iLineCacheIndexSecondary = 0;

			if (m_errorBarLinesPrimary != null)
				m_errorBarLinesPrimary.Clear();
			if (m_errorBarLinesSecondary != null)
				m_errorBarLinesSecondary.Clear();
			if (m_errorBarCapsPrimary != null)
				m_errorBarCapsPrimary.Clear();
			if (m_errorBarCapsSecondary != null)
				m_errorBarCapsSecondary.Clear();
			#endregion Reset all variables related to drawing
		}//ClearAllCacheOnViewArrange



	#region Import, Export

		/// <summary>
		/// Load points from a CSV file.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="separator">Separator.</param>
		/// <returns>True if succeeded.</returns>
		public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			if (!File.Exists(fileName))
				return false;

			bool bSuccess = true;
			try
			{
				using (StreamReader reader = new StreamReader(fileName))
				{
					char valueSeparator;
					char decimalSeparator;
					ChartTools.GetSeparatorChars(separator, out valueSeparator, out decimalSeparator);

					// Skip header line
					string line = reader.ReadLine();
					line = reader.ReadLine();

					if (m_pointsType == PointsType.Points)
					{
						List<SeriesPoint> points = new List<SeriesPoint>();
						while (line != null)
						{
							string[] values = line.Split(new char[] { valueSeparator });
							// Every row must have exactly 2 fields for plain points or 6 for error
							// points. The first bad row stops the load, and nothing is assigned,
							// so the existing data stays.
							if (values.Length != 2)
							{
								bSuccess = false;
								break;
							}
							SeriesPoint point = new SeriesPoint();
							point.X = ParseDouble(values[0]);
							point.Y = ParseDouble(values[1]);
							points.Add(point);
							line = reader.ReadLine();
						}
						if (bSuccess)
							Points = points.ToArray();
					}
					else if (m_pointsType == PointsType.ErrorPoints)
					{
						List<SeriesErrorPoint> points = new List<SeriesErrorPoint>();
						while (line != null)
						{
							string[] values = line.Split(new char[] { valueSeparator });
							if (values.Length != 6)
							{
								bSuccess = false;
								break;
							}
							SeriesErrorPoint point = new SeriesErrorPoint();
							point.X = ParseDouble(values[0]);
							point.Y = ParseDouble(values[1]);
							point.ErrorXMinus = ParseDouble(values[2]);
							point.ErrorXPlus = ParseDouble(values[3]);
							point.ErrorYMinus = ParseDouble(values[4]);
							point.ErrorYPlus = ParseDouble(values[5]);
							points.Add(point);
							line = reader.ReadLine();
						}
						if (bSuccess)
							PointsWithErrors = points.ToArray();
					}
					else
					{
						bSuccess = false;
					}
				}
			}
			catch
			{
				bSuccess = false;
			}
			return bSuccess;
		}//LoadFromCSV

		/// <summary>
		/// Save points to a CSV file.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="separator">Separator.</param>
		/// <returns>True if succeeded.</returns>
		public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			// An existing file is deleted first, so a failure later can leave no file at all.
			// Exceptions from writing are not caught here.
			if (File.Exists(fileName))
				File.Delete(fileName);

			bool bSuccess = false;
			using (StreamWriter writer = File.CreateText(fileName))
			{
				if (m_aPoints != null && m_pointsType == PointsType.Points)
				{
					int arrayLength = m_aPoints.Length;
					char valueSeparator;
					char decimalSeparator;
					ChartTools.GetSeparatorChars(separator, out valueSeparator, out decimalSeparator);

					writer.WriteLine(string.Concat(StringTable.Get(1376), valueSeparator, StringTable.Get(1379)));
					for (int i = 0; i < m_iPointCount; i++)
					{
						// Rows are written oldest first by following the ring from the oldest
						// index, so a saved limited series reloads in time order.
						SeriesPoint point = m_aPoints[(m_iIndexOfFirstPointInArray + i) % arrayLength];
						string line = string.Format(string.Concat(StringTable.Get(5620), valueSeparator, StringTable.Get(5627)),
							ChartTools.FormatDouble(point.X, decimalSeparator), ChartTools.FormatDouble(point.Y, decimalSeparator));
						writer.WriteLine(line);
					}
				}
				else if (m_aPointsWithErrors != null && m_pointsType == PointsType.ErrorPoints)
				{
					int arrayLength = m_aPointsWithErrors.Length;
					char valueSeparator;
					char decimalSeparator;
					ChartTools.GetSeparatorChars(separator, out valueSeparator, out decimalSeparator);

					writer.WriteLine(string.Concat(new object[] {
						StringTable.Get(1376), valueSeparator,
						StringTable.Get(1379), valueSeparator,
						StringTable.Get(17132), valueSeparator,
						StringTable.Get(17155), valueSeparator,
						StringTable.Get(17176), valueSeparator,
						StringTable.Get(17199) }));

					for (int i = 0; i < m_iPointCount; i++)
					{
						SeriesErrorPoint point = m_aPointsWithErrors[(m_iIndexOfFirstPointInArray + i) % arrayLength];
						string format = string.Concat(new object[] {
							StringTable.Get(5620), valueSeparator,
							StringTable.Get(5627), valueSeparator,
							StringTable.Get(5634), valueSeparator,
							StringTable.Get(5641), valueSeparator,
							StringTable.Get(12465), valueSeparator,
							StringTable.Get(12472) });
						string line = string.Format(format,
							ChartTools.FormatDouble(point.X, decimalSeparator),
							ChartTools.FormatDouble(point.Y, decimalSeparator),
							ChartTools.FormatDouble(point.ErrorXMinus, decimalSeparator),
							ChartTools.FormatDouble(point.ErrorXPlus, decimalSeparator),
							ChartTools.FormatDouble(point.ErrorYMinus, decimalSeparator),
							ChartTools.FormatDouble(point.ErrorYPlus, decimalSeparator));
						writer.WriteLine(line);
					}
				}
				bSuccess = true;
			}
			return bSuccess;
		}//SaveToCSV

		/// <summary>
		/// When deserialized, create dependency object sub members if non existent. This is needed when loading files from earlier versions.
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// The segment caches are not serialized, so they must be recreated after loading or
			// the drawing code would hit null lists.
			if (m_errorBarLinesPrimary == null)
				m_errorBarLinesPrimary = new List<ErrorBarSegment>();
			if (m_errorBarLinesSecondary == null)
				m_errorBarLinesSecondary = new List<ErrorBarSegment>();
			if (m_errorBarCapsPrimary == null)
				m_errorBarCapsPrimary = new List<ErrorBarSegment>();
			if (m_errorBarCapsSecondary == null)
				m_errorBarCapsSecondary = new List<ErrorBarSegment>();

			if (m_errorBarSettings == null)
				m_errorBarSettings = new Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings(this);

			// Points made by the designer's randomizer are not kept after loading: the series is
			// cleared and the flag reset.
			if (m_bPointsCreatedByDesignerRandomizer == true)
			{
				Clear();
				m_bPointsCreatedByDesignerRandomizer = false;
			}

			base.OnDeserialized(context);
		}



		/// <summary>
		/// Get minimum and maximum Y value within given X range (primary Y axis values).
		/// </summary>
		/// <param name="yMin">[out] Minimum Y value.</param>
		/// <param name="yMax">[out] Maximum Y value.</param>
		/// <param name="xRangeMin">Minimum X value.</param>
		/// <param name="xRangeMax">Maximum X value.</param>
		/// <param name="ignoreZeros">True = do not calculate zeros.</param>
		/// <returns>True if succeed.</returns>
		public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
		{
			double min = Double.MaxValue;
			double max = Double.MinValue;

			double y, x;
			if (m_pointsType == PointsType.Points)
			{
				if (m_aPoints == null)
				{
					// A missing array gives false, with min at MaxValue and max at MinValue.
					yMin = min;
					yMax = max;
					return false;
				}

				for (int i = 0; i < m_iPointCount; i++)
				{
					x = m_aPoints[i].X;
					if (xRangeMin <= x && x <= xRangeMax)
					{
						y = m_aPoints[i].Y;

						// When ignoreZeros is set, Y values of exactly 0.0 are left out of the
						// range.
						if (!ignoreZeros || y != 0.0)
						{
							if (y > max)
								max = y;
							if (y < min)
								min = y;
						}
					}
				}
			}
			else if (m_pointsType == PointsType.ErrorPoints)
			{
				if (m_aPointsWithErrors == null)
				{
					yMin = min;
					yMax = max;
					return false;
				}

				for (int i = 0; i < m_iPointCount; i++)
				{
					x = m_aPointsWithErrors[i].X;
					if (xRangeMin <= x && x <= xRangeMax)
					{
						y = m_aPointsWithErrors[i].Y;

						if (!ignoreZeros || y != 0.0)
						{
							if (y > max)
								max = y;
							if (y < min)
								min = y;
						}
					}
				}
			}
			// False is returned if no point fell within the X range. In that case the outputs
			// keep the MaxValue/MinValue sentinels.
			yMin = min;
			yMax = max;
			return min <= max;
		}//GetMinMaxFromXRange

	#endregion Import, Export

	#endregion Data management



		/// <summary>
		/// Create a new instance of this freezable type.
		/// </summary>
		/// <returns>New instance.</returns>
		protected override Freezable CreateInstanceCore()
		{
			return new FreeformPointLineSeries();
		}

		/// <summary>
		/// Parameters passed to a worker thread of the multithreaded point conversion.
		/// </summary>
		internal class GetPointsParallelParameters
		{
			internal float Left;
			internal float XRight;
			internal float Top;
			internal float Height;
			internal double AxisStart;
			internal bool YLogarithmic;
			internal bool XLogarithmic;
			internal double XLogBase;
			internal double XLogMin;
			internal double XLogMax;
			internal double GraphWidth;
			internal double GainY;
			internal double GainX;
			internal bool XReversed;
			internal bool YReversed;
			internal double YMinimum;
			internal double YMaximum;
			internal int Count;
			internal int StartIndex;
			internal int ResultStart;
			internal PointFloat[] Result;
			internal LineSeriesStat Stat;
		}
	}//FreeformPointLineSeries

}//namespace

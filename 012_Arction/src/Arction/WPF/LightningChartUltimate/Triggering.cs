using System.ComponentModel;
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.SeriesXY;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// The class describes oscilloscope triggering.
	/// </summary>
	[Description("Triggered oscilloscope view options.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable()]
    public partial class Triggering : ChartNode
	{
		#region Public delegates

		/// <summary>
		/// Delegate for event OnTrigPosChanged.
		/// </summary>
		[Description("Delegate for event OnTrigPosChanged.")]
		public delegate void TrigPositionChangedHandler(bool trigPosFound, double trigLevel,
			double triggeredXPosition, PointLineSeriesBase triggerSeries, LightningChart chart);

		#endregion

		#region Public events

		/// <summary>
		/// The triggering position has been changed.
		/// </summary>
		[Category("Events")]
		[Description("The triggering position has been changed.")]
		public event TrigPositionChangedHandler TriggeringPositionChanged;

		#endregion

		// reference to X axis.
		[NonSerialized]
		internal AxisX m_oAxisX = null;

		/// <summary>
		/// Triggering series.
		/// PointLineSeries or SampleDataSeries objects.
		/// </summary>
		[NonSerialized]
		internal ILevelTriggable m_oTriggerLineSeries = null;

		// triggering dimensions
		[NonSerialized]
		internal ARGBPen2D m_pen2DTrigLine = null;
		[NonSerialized]
		internal ARGBPen2D m_pen2DTrigTick = null;
		
		/// <summary>
		/// If true - triggering is activated.
		/// </summary>
		internal bool m_bTriggeringActive = false;

		/// <summary>
		/// Triggering edge.
		/// </summary>
		internal TriggeringEdge m_enumEdge = TriggeringEdge.Raising;

		// static X Major grid ptions.
		internal StaticXGrid m_staticXGridMajorOptions;

		// static X Minor grid ptions.
		internal StaticXGrid m_staticXGridMinorOptions;

		// locker
		[NonSerialized]
		private Object m_oLocker = new Object();

		// triggering series type.
		internal TriggeringSeriesType m_enumTriggerSeriesType = TriggeringSeriesType.SampleDataSeries;

		// index of triggering series.
		internal int m_iTriggerLineSeriesIndex = -1;

		// triggering X position, percents of graph width.
		internal double m_dTrigXPos = 30.0;

		// trigger level.
		internal double m_dTrigLevel = 10.0;


		/// <summary>
		/// Default constructor.
		/// </summary>
		public Triggering()
		{
			Initialize();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="axisX">Assigned X axis.</param>
		public Triggering(Arction.Wpf.Charting.Axes.AxisX axisX)
		{
			m_oAxisX = axisX;
			Initialize();
		}

		#region DependencyProperty

		/// <summary>
		/// Identifies the TriggerSeriesType dependency property.
		/// </summary>
		public static readonly DependencyProperty TriggerSeriesTypeProperty =
			DependencyProperty.Register(
				"TriggerSeriesType",
				typeof(TriggeringSeriesType),
				typeof(Triggering),
				new PropertyMetadata(
					TriggeringSeriesType.SampleDataSeries,
					new PropertyChangedCallback(TriggerSeriesTypeChanged)));

		/// <summary>
		/// Identifies the TriggerLineSeriesIndex dependency property.
		/// </summary>
		public static readonly DependencyProperty TriggerLineSeriesIndexProperty =
			DependencyProperty.Register(
				"TriggerLineSeriesIndex",
				typeof(int),
				typeof(Triggering),
				new PropertyMetadata(-1,
				new PropertyChangedCallback(TriggerLineSeriesIndexChanged)));

		/// <summary>
		/// Identifies the TriggeringActive dependency property.
		/// </summary>
		public static readonly DependencyProperty TriggeringActiveProperty =
			DependencyProperty.Register(
				"TriggeringActive",
				typeof(bool),
				typeof(Triggering),
				new PropertyMetadata(
					false,
					new PropertyChangedCallback(TriggeringActiveChanged)));

		/// <summary>
		/// Identifies the Edge dependency property.
		/// </summary>
		public static readonly DependencyProperty EdgeProperty =
			DependencyProperty.Register(
				"Edge",
				typeof(TriggeringEdge),
				typeof(Triggering),
				new PropertyMetadata(
					TriggeringEdge.Raising,
					new PropertyChangedCallback(EdgeChanged)));

		/// <summary>
		/// Identifies the TriggeringXPosition dependency property.
		/// </summary>
		public static readonly DependencyProperty TriggeringXPositionProperty =
			DependencyProperty.Register(
				"TriggeringXPosition",
				typeof(double),
				typeof(Triggering),
				new PropertyMetadata(30.0, new PropertyChangedCallback(TriggeringXPositionChanged),
					new CoerceValueCallback(ProcessXPosValue)));

		/// <summary>
		/// Identifies the TriggerLevel dependency property.
		/// </summary>
		public static readonly DependencyProperty TriggerLevelProperty =
			DependencyProperty.Register(
				"TriggerLevel",
				typeof(double),
				typeof(Triggering),
				new PropertyMetadata(
					10.0,
					new PropertyChangedCallback(TriggerLevelChanged)));

		/// <summary>
		/// Identifies the StaticMajorXGridOptions dependency property.
		/// </summary>
		public static readonly DependencyProperty StaticMajorXGridOptionsProperty =
			DependencyProperty.Register(
				"StaticMajorXGridOptions",
				typeof(StaticXGrid),
				typeof(Triggering),
				new PropertyMetadata(null,
					new PropertyChangedCallback(StaticMajorXGridOptionsChanged)));

		/// <summary>
		/// Identifies the StaticMinorXGridOptions dependency property.
		/// </summary>
		public static readonly DependencyProperty StaticMinorXGridOptionsProperty =
			DependencyProperty.Register(
				"StaticMinorXGridOptions",
				typeof(StaticXGrid),
				typeof(Triggering),
				new PropertyMetadata(null, new PropertyChangedCallback(StaticMinorXGridOptionsChanged)));

		/// <summary>
		/// Called by WPF, when value of the property has changed.
		/// </summary>
		/// <param name="d">Dependency property.</param>
		/// <param name="e">Event information.</param>
		internal static void TriggerSeriesTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Triggering triggering = (Triggering)d;
			TriggeringSeriesType triggerSeriesType = (TriggeringSeriesType)e.NewValue;
			if (triggering.m_enumTriggerSeriesType == triggerSeriesType)
				return;

			triggering.m_enumTriggerSeriesType = triggerSeriesType;
			// The index is recomputed against the list of the new type. The current series is
			// looked up there, not reselected by its old number.
			triggering.TriggerLineSeriesIndex = triggering.GetIndexOfTriggerSeries();
			// This writes the same index again through SetCurrentValue, so a local value set just
			// above is not overwritten.
			triggering.UpdateTriggerLineSeriesIndex();
		}

		/// <summary>
		/// Called by WPF, when value of the property has changed.
		/// </summary>
		/// <param name="d">Dependency property.</param>
		/// <param name="e">Event information.</param>
		internal static void TriggerLineSeriesIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Triggering triggering = (Triggering)d;
			int triggerSeriesIndex = (int)e.NewValue;
			triggering.BindTriggerLineSeriesIndexToSeries(triggerSeriesIndex);
		}

		/// <summary>
		/// Called by WPF, when value of the property has changed.
		/// </summary>
		/// <param name="d">Dependency property.</param>
		/// <param name="e">Event information.</param>
		internal static void TriggeringActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Triggering triggering = (Triggering)d;
			bool m_Active = (bool)e.NewValue;
			if (triggering.m_bTriggeringActive == m_Active)
				return;

			triggering.m_bTriggeringActive = m_Active;
			// RefreshTriggering(0) sends flags 0, so the change is relayed as a general one.
			triggering.RefreshTriggering(0);
		}

		/// <summary>
		/// Called by WPF, when value of the property has changed.
		/// </summary>
		/// <param name="d">Dependency property.</param>
		/// <param name="e">Event information.</param>
		internal static void EdgeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Triggering triggering = (Triggering)d;
			TriggeringEdge edge = (TriggeringEdge)e.NewValue;
			if (triggering.m_enumEdge == edge)
				return;

			triggering.m_enumEdge = edge;
			triggering.RefreshTriggering(0);
		}

		/// <summary>
		/// Called by WPF, when value of the property has changed.
		/// </summary>
		/// <param name="d">Dependency property.</param>
		/// <param name="e">Event information.</param>
		internal static void TriggeringXPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Triggering triggering = (Triggering)d;
			double newValue = (double)e.NewValue;
			if (triggering.m_dTrigXPos == newValue)
				return;

			triggering.m_dTrigXPos = newValue;
			// A new position moves the window around the trigger, so a search runs first, followed
			// by a chart refresh.
			triggering.RefreshTrigLineLevel();
			triggering.RefreshTriggering(0);
		}

		/// <summary>
		/// Called by WPF, when value of the property has changed.
		/// </summary>
		/// <param name="d">Dependency property.</param>
		/// <param name="e">Event information.</param>
		internal static void TriggerLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Triggering triggering = (Triggering)d;
			double newValue = (double)e.NewValue;
			if (triggering.m_dTrigLevel == newValue)
				return;

			triggering.m_dTrigLevel = newValue;
			// A new level can move the crossing point, so the trigger is searched again.
			triggering.RefreshTrigLineLevel();
			triggering.RefreshTriggering(0);
		}

		/// <summary>
		/// Called by WPF, when value of the property has changed.
		/// </summary>
		/// <param name="d">Dependency property.</param>
		/// <param name="e">Event information.</param>
		internal static void StaticMajorXGridOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Triggering triggering = (Triggering)d;
			StaticXGrid staticXGridOptions = (StaticXGrid)e.NewValue;
			// Assigning the same instance again does nothing. A null value is replaced with fresh
			// defaults in the handler.
			if (triggering.m_staticXGridMajorOptions == staticXGridOptions)
				return;

			triggering.InvalidateStaticXGridMajorOptions(staticXGridOptions);
			triggering.RefreshTriggering(0);
		}

		/// <summary>
		/// Called by WPF, when value of the property has changed.
		/// </summary>
		/// <param name="d">Dependency property.</param>
		/// <param name="e">Event information.</param>
		internal static void StaticMinorXGridOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Triggering triggering = (Triggering)d;
			StaticXGrid staticXGridOptions = (StaticXGrid)e.NewValue;
			if (triggering.m_staticXGridMinorOptions == staticXGridOptions)
				return;

			triggering.InvalidateStaticXGridMinorOptions((StaticXGrid)e.NewValue);
			triggering.RefreshTriggering(0);
		}

		/// <summary>
		/// Returns the index of the triggering series in the list of the current series type.
		/// </summary>
		/// <returns>Index of the series, or -1 if not found.</returns>
		internal int GetIndexOfTriggerSeries()
		{
			// Without an axis, a view or a series there is nothing to look up, so -1 is returned.
			if (m_oAxisX != null && m_oAxisX.m_ownerView != null && m_oTriggerLineSeries != null)
			{
				// Only PointLineSeries selects its own list. Every other type is searched in the
				// sample data list.
				if (m_enumTriggerSeriesType == TriggeringSeriesType.PointLineSeries)
					return m_oAxisX.m_ownerView.m_listPointLineSeries.IndexOf(m_oTriggerLineSeries as PointLineSeries);

				return m_oAxisX.m_ownerView.m_listSampleDataSeries.IndexOf(m_oTriggerLineSeries as SampleDataSeries);
			}
			return -1;
		}

		/// <summary>
		/// Updates the TriggerLineSeriesIndex property from the current triggering series.
		/// </summary>
		internal void UpdateTriggerLineSeriesIndex()
		{
			this.SetCurrentValue(TriggerLineSeriesIndexProperty, GetIndexOfTriggerSeries());
		}

		/// <summary>
		/// Limits triggering X position to range 0...100.
		/// </summary>
		/// <param name="d">Dependency object.</param>
		/// <param name="value">Given value.</param>
		/// <returns>Coerced value.</returns>
		internal static object ProcessXPosValue(DependencyObject d, object value)
		{
			// Values outside the range are clamped, not rejected. Example: -5 becomes 0 and 150
			// becomes 100.
			double xPos = (double)value;
			if (xPos < 0.0)
				xPos = 0.0;
			else if (xPos > 100.0)
				xPos = 100.0;
			return xPos;
		}

		/// <summary>
		/// Notifies the chart about changed triggering and refreshes it.
		/// </summary>
		/// <param name="flags">Change defining flag.</param>
		internal void RefreshTriggering(uint flags)
		{
			LightningChart chart = ChartNode.GetOwnerChart(this);
			if (chart != null)
			{
				lock (chart.m_oUpdateLocker)
				{
					// The counter lets nested refreshes share one redraw. Only the call that
					// brings it back to zero invalidates the chart.
					chart.m_iUpdateCounter++;
				}
				// Change notification runs outside the lock, so the locker is held only around
				// counter updates.
				ChildPropertyChanged(this, this, flags, "");
				lock (chart.m_oUpdateLocker)
				{
					chart.m_iUpdateCounter--;
				}
				// The counter is read here without the lock.
				if (chart.m_iUpdateCounter == 0)
					chart.InvalidateVisual();
			}
		}
		#endregion

		/// <summary>
		/// Triggering series type.
		/// </summary>
		[DefaultValue(TriggeringSeriesType.SampleDataSeries)]
		[Description("Triggering series type.")]
		public TriggeringSeriesType TriggerSeriesType
		{
			get
			{
				return (TriggeringSeriesType)this.GetValue(TriggerSeriesTypeProperty);
			}
			set
			{
				this.SetValue(TriggerSeriesTypeProperty, value);
			}
		}

		/// <summary>
		/// Series used for triggering.
		/// </summary>
		[DefaultValue(-1)]
		[Description("Index of series used for triggering. Give -1 when you don't want to assign it.")]
		public int TriggerLineSeriesIndex
		{
			get
			{
				return (int)this.GetValue(TriggerLineSeriesIndexProperty);
			}
			set
			{
				this.SetValue(TriggerLineSeriesIndexProperty, value);
			}
		}

		/// <summary>
		/// Enables or disables triggering.
		/// </summary>
		[DefaultValue(false)]
		[Description("Is triggering active.")]
		public bool TriggeringActive
		{
			get
			{
				return (bool)this.GetValue(TriggeringActiveProperty);
			}
			set
			{
				this.SetValue(TriggeringActiveProperty, value);
			}
		}

		/// <summary>
		/// Triggering edge.
		/// </summary>
		[Description("Triggering edge.")]
		[DefaultValue(TriggeringEdge.Raising)]
		public TriggeringEdge Edge
		{
			get
			{
				return (TriggeringEdge)this.GetValue(EdgeProperty);
			}
			set
			{
				this.SetValue(EdgeProperty, value);
			}
		}
		
		/// <summary>
		/// Percents of graph width where the triggered position is drawn.
		/// </summary>
		[Description("Percents of graph width where the triggered position is drawn.")]
		[DefaultValue(typeof(double), "30")]
		public double TriggeringXPosition
		{
			get
			{
				return (double)this.GetValue(TriggeringXPositionProperty);
			}
			set
			{
				this.SetValue(TriggeringXPositionProperty, value);
			}
		}

		/// <summary>
		/// Trigger level in units of Y axis of triggering line series.
		/// </summary>
		[Description("Trigger level in units of Y axis of triggering line series.")]
		[DefaultValue(typeof(double), "10")]
		public double TriggerLevel
		{
			get
			{
				return (double)this.GetValue(TriggerLevelProperty);
			}
			set
			{
				this.SetValue(TriggerLevelProperty, value);
			}
		}
		
		/// <summary>
		/// Major grid options for static X major grid.
		/// </summary>
		[Description("Major grid options for static X major grid.")]
		public StaticXGrid StaticMajorXGridOptions
		{
			get
			{
				return (StaticXGrid)this.GetValue(StaticMajorXGridOptionsProperty);
			}
			set
			{
				this.SetValue(StaticMajorXGridOptionsProperty, value);
			}
		}

		/// <summary>
		/// Grid options for static X minor grid.
		/// </summary>
		[Description("Major grid options for static X minor grid.")]
		public StaticXGrid StaticMinorXGridOptions
		{
			get
			{
				return (StaticXGrid)this.GetValue(StaticMinorXGridOptionsProperty);
			}
			set
			{
				this.SetValue(StaticMinorXGridOptionsProperty, value);
			}
		}

		/// <summary>
		/// Overrided from Freezable, to create new instance of the object.
		/// </summary>
		/// <returns>New instance of the object.</returns>
		protected override System.Windows.Freezable CreateInstanceCore()
		{
			return new Triggering();
		}

		/// <summary>
		/// Overrided from Freezable.
		/// </summary>
		/// <param name="sourceFreezable">Source object.</param>
		protected override void ClonePrivates(System.Windows.Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);
			Triggering src = sourceFreezable as Triggering;
			// Series and axis are shared by reference with the source, not duplicated.
			m_oTriggerLineSeries = src.m_oTriggerLineSeries;
			m_oAxisX = src.m_oAxisX;
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~Triggering()
		{
			// Native pen resources are released in the finalizer and the references are cleared
			// afterward.
			if (this.m_pen2DTrigLine != null && m_pen2DTrigLine.m_pen2D != null)
			{
				m_pen2DTrigLine.m_pen2D.Dispose();
				m_pen2DTrigLine.m_pen2D = null;
			}
			if (this.m_pen2DTrigTick != null && m_pen2DTrigTick.m_pen2D != null)
			{
				m_pen2DTrigTick.m_pen2D.Dispose();
				m_pen2DTrigTick.m_pen2D = null;
			}

			m_pen2DTrigLine = null;
			m_pen2DTrigTick = null;
			m_oTriggerLineSeries = null;
			m_oAxisX = null;
		}

		/// <summary>
		/// Initializes the class.
		/// </summary>
		private void Initialize()
		{
			InitializeStaticGridMajorOptions();
			InitializeStaticGridMinorOptions();
		}

		/// <summary>
		/// Initializes default static X major grid options.
		/// </summary>
		private void InitializeStaticGridMajorOptions()
		{
			// Each default value is written both to the field and to its dependency property, so
			// the two agree from the start. The grid stays hidden until made visible.
			m_staticXGridMajorOptions = new StaticXGrid(this);
			// Draw using dot pattern
			m_staticXGridMajorOptions.m_bBehind = false;
			m_staticXGridMajorOptions.m_uiDivCount = 10;
			m_staticXGridMajorOptions.m_enumPattern = LinePattern.Dot;
			m_staticXGridMajorOptions.m_iPatternScale = 2;
			m_staticXGridMajorOptions.m_bVisible = false;
			// The major lines use alpha 160 against 50 for the minor ones, so the major lines
			// stand out more.
			m_staticXGridMajorOptions.m_color = Color.FromArgb(160, Color.Orange);
			m_staticXGridMajorOptions.SetCurrentValue(StaticXGrid.BehindProperty, m_staticXGridMajorOptions.m_bBehind);
			m_staticXGridMajorOptions.SetCurrentValue(StaticXGrid.DivCountProperty, m_staticXGridMajorOptions.m_uiDivCount);
			// set as default 
			this.SetCurrentValue(Triggering.StaticMajorXGridOptionsProperty, m_staticXGridMajorOptions);
		}

		/// <summary>
		/// Initializes default static X minor grid options.
		/// </summary>
		private void InitializeStaticGridMinorOptions()
		{
			m_staticXGridMinorOptions = new StaticXGrid(this);
			// Draw using dot pattern
			m_staticXGridMinorOptions.m_bBehind = false;
			// The minor grid uses 3 divisions against 10 for the major grid, with a thinner dot
			// pattern scale.
			m_staticXGridMinorOptions.m_uiDivCount = 3;
			m_staticXGridMinorOptions.m_enumPattern = LinePattern.Dot;
			m_staticXGridMinorOptions.m_iPatternScale = 1;
			m_staticXGridMinorOptions.m_bVisible = false;
			m_staticXGridMinorOptions.m_color = Color.FromArgb(50, Color.Orange);
			m_staticXGridMinorOptions.SetCurrentValue(StaticXGrid.BehindProperty, m_staticXGridMinorOptions.m_bBehind);
			m_staticXGridMinorOptions.SetCurrentValue(StaticXGrid.DivCountProperty, m_staticXGridMinorOptions.m_uiDivCount);
			// set as default
			this.SetCurrentValue(Triggering.StaticMinorXGridOptionsProperty, m_staticXGridMinorOptions);
		}


		/// <summary>
		/// Serialization.
		/// </summary>
		/// <param name="context">StreamingContext.</param>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			// After deserialization the non-serialized axis reference is empty, so owners are set
			// again to relink the grid options.
			this.SetSubNodeOwners(this);
		}
		#region DependencyProperty connection

		/// <summary>
		/// Verifies the trigger line series index and assigns the trigger series instance.
		/// </summary>
		/// <param name="iTriggerLineSeriesIndex">Index of selected trigger series.</param>
		private void BindTriggerLineSeriesIndexToSeries(int iTriggerLineSeriesIndex)
		{
			if (m_oAxisX != null && m_oAxisX.m_ownerView != null)
			{
				ViewXY viewXY = m_oAxisX.m_ownerView;
				PointLineSeriesBase seriesOld = (PointLineSeriesBase)m_oTriggerLineSeries;
				bool isIndexInitiated = false;
				// -1 is the only accepted way to clear the series. Any other out-of-range index
				// throws below.
				if (iTriggerLineSeriesIndex == -1)
				{
					m_oTriggerLineSeries = null;
					isIndexInitiated = true;
				}
				else if (m_enumTriggerSeriesType == TriggeringSeriesType.PointLineSeries)
				{
					if (iTriggerLineSeriesIndex >= 0 && iTriggerLineSeriesIndex < viewXY.m_listPointLineSeries.Count)
					{
						m_oTriggerLineSeries = viewXY.m_listPointLineSeries[iTriggerLineSeriesIndex];
						isIndexInitiated = true;
					}
				}
				else if (m_enumTriggerSeriesType == TriggeringSeriesType.SampleDataSeries)
				{
					if (iTriggerLineSeriesIndex >= 0 && iTriggerLineSeriesIndex < viewXY.m_listSampleDataSeries.Count)
					{
						m_oTriggerLineSeries = viewXY.m_listSampleDataSeries[iTriggerLineSeriesIndex];
						isIndexInitiated = true;
					}
				}
				// Reached when the index is outside the list of the current series type.
				if (!isIndexInitiated)
					throw new Exception("Given trigger series cannot be set to index.");

				// Listeners are notified only when the series instance actually changes. Setting
				// the same index again stays silent.
				if (m_oTriggerLineSeries != seriesOld)
				{
					this.ChildPropertyChanged(this, this, 0, "");
				}
			}
			// The index is stored even when no axis or view is attached yet. In that case the
			// series reference is left as it was.
			m_iTriggerLineSeriesIndex = iTriggerLineSeriesIndex;

			// When triggering is active, this reruns the search against the newly bound series.
			this.RefreshTrigLineLevel();
		}


		/// <summary>
		/// Inserts static XGrid options and ties them to Triggering properties.
		/// </summary>
		/// <param name="staticXGrid">Internal call of the property.</param>
		private void InvalidateStaticXGridMajorOptions(StaticXGrid staticXGrid)
		{
			m_staticXGridMajorOptions = staticXGrid;
			// A null value is replaced by fresh defaults, so the field is never left null.
			// SetSubNodeOwners relies on that.
			if (m_staticXGridMajorOptions != null)
				m_staticXGridMajorOptions.SetSubNodeOwners(this);
			else
				InitializeStaticGridMajorOptions();
		}

		/// <summary>
		/// Inserts static X minor grid options and ties them to Triggering properties.
		/// </summary>
		/// <param name="staticXGrid">Internal call of the property.</param>
		private void InvalidateStaticXGridMinorOptions(StaticXGrid staticXGrid)
		{
			m_staticXGridMinorOptions = staticXGrid;
			// Same rule as the major grid: null brings back the default minor options.
			if (m_staticXGridMinorOptions != null)
				m_staticXGridMinorOptions.SetSubNodeOwners(this);
			else
				InitializeStaticGridMinorOptions();
		}
		#endregion
		#region Public methods

		/// <summary>
		/// This method tries to seek triggering point.
		/// </summary>
		/// <param name="triggeredXPosition">Triggered X position.</param>
		/// <returns>true if triggering position was found.</returns>
		public bool SeekToTrigger(out double triggeredXPosition)
		{
			// init
			triggeredXPosition = 0;

			// check validity
			if (m_oTriggerLineSeries == null ||
				((PointLineSeriesBase)m_oTriggerLineSeries).m_graphModel == null ||
				m_bTriggeringActive == false)
				return false;

			// get X range
			double xRange = m_oAxisX.m_dMaximum - m_oAxisX.m_dMinimum;

			double trigLevel = this.m_dTrigLevel;
			// Scroll position moved 2 xranges to back so that triggering will work also if graph is
			// scrolled to full width. (Otherwise triggering wouldn't have data points to use).
			// The graph is shifted 2 full X ranges to back and 
			// then additionally (TriggeringXPosition/100 * xRange) to back.
			double trigXPos = m_oAxisX.m_dScrollPos - (2 * xRange) + (m_dTrigXPos/100 * xRange);
			// Seek to the triggering position.
			double triggeredXPos = 0.0;
			// The search runs from trigXPos up to the current scroll position and looks for the
			// configured edge crossing trigLevel.
			bool trigPosFound = m_oTriggerLineSeries.SeekTriggerPos(out triggeredXPos, trigLevel, trigXPos, m_oAxisX.m_dScrollPos, m_enumEdge);

			if (trigPosFound)
			{
				double maximum, previousMaximum;
				triggeredXPosition = triggeredXPos;
				// The window keeps its width and puts the trigger point at m_dTrigXPos percent of
				// it. Example: trigger found at 95, range 10, position 30 % gives maximum 95 + 7 =
				// 102.
				maximum = triggeredXPosition + ((100.0 - m_dTrigXPos) / 100 * xRange);

				// The minimum takes the matching share before the trigger point. With the numbers
				// above it becomes 95 - 3 = 92, so the new range is still 10.
				m_oAxisX.m_dMinimum = triggeredXPosition - (m_dTrigXPos / 100 * xRange);
				// The new maximum sits in the field only while the minimum property is written.
				// The old maximum is then put back, so event handlers see the new minimum next to
				// the old maximum until Maximum is assigned below.
				previousMaximum = m_oAxisX.m_dMaximum;
				m_oAxisX.m_dMaximum = maximum;
                m_oAxisX.SetCurrentValue(AxisBase.MinimumProperty, m_oAxisX.m_dMinimum);
				m_oAxisX.m_dMaximum = previousMaximum;

                // The event goes through the axis target image with the chart as the last
                // argument, and it fires before the new maximum is applied.
                m_oAxisX.m_oTargetImage.Invoke(
                    TriggeringPositionChanged,
                    true, m_dTrigLevel, triggeredXPosition, m_oTriggerLineSeries, m_oAxisX.m_oTargetImage);

                // The maximum goes through the public property, not SetCurrentValue like the
                // minimum, and only after the event has been raised.
                m_oAxisX.Maximum = maximum;
                return true;
			}
			else
			{
				// A failed search is also reported, with position 0 and the axis left unchanged.
				m_oAxisX.m_oTargetImage.Invoke(
					TriggeringPositionChanged,
					false, m_dTrigLevel, triggeredXPosition, m_oTriggerLineSeries, m_oAxisX.m_oTargetImage);
				return false;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Refreshs triggering.
		/// </summary>
		private void RefreshTrigLineLevel()
		{
			// Searching is skipped while triggering is off, so the axis range stays as it is.
			if (m_bTriggeringActive == true)
			{
				double triggeredXPosition;
				SeekToTrigger(out triggeredXPosition);
			}
		}

		#endregion
		#region IChartNode

		/// <summary>
		/// This method is called by owner properties, when a child property is changed.
		/// </summary>
		/// <param name="relayer">Child that relayer the event.</param>
		/// <param name="source">Child that initiated the change.</param>
		/// <param name="flags">Change defining flag.</param>
		/// <param name="param">User defined.</param>
		public override void ChildPropertyChanged(
			object relayer,
			object source,
			uint flags,
			string param)
		{
			// invalidate pens
			if (source == m_staticXGridMajorOptions)
			{
				// A major grid change drops both cached pens. A minor grid change drops only the
				// tick pen.
				this.m_pen2DTrigLine = null;
				this.m_pen2DTrigTick = null;
			}
			else if (source == m_staticXGridMinorOptions)
			{
				this.m_pen2DTrigTick = null;
			}

			// Changes reach the chart only through the axis. Without an axis they are not passed
			// on.
			if (m_oAxisX != null)
				m_oAxisX.ChildPropertyChanged(this, source, flags, param);

		}
		/// <summary>
		/// Sets this object as subnode for owner (Chart) and for its subnodes.
		/// This method is called when some chart specific parameters are attached for the first time into Chart.
		/// </summary>
		/// <param name="ownerNode">New owner node.</param>
		/// <returns>true if any changes are made.</returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool changed = base.SetSubNodeOwners(ownerNode);
			// The first owner other than this object is taken as the X axis. An owner that is not
			// an AxisX makes the cast throw.
			if (ownerNode != this && m_oAxisX == null)
			{
				m_oAxisX = (AxisX)ownerNode;
				changed = true;
			}

			// Both grid option objects are expected to be non-null here, which the initializers
			// and the invalidate methods ensure.
			changed |= m_staticXGridMajorOptions.SetSubNodeOwners(this);
			changed |= m_staticXGridMinorOptions.SetSubNodeOwners(this);

			return changed;
		}

		/// <summary>
		/// Returns string information about this object.
		/// </summary>	
		/// <returns>String - object information.</returns>
		public override string ToString()
		{
			string sInfo = "";

			return sInfo;
		}
		#endregion
	}
}

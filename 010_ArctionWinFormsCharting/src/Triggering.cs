using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection.Emit;
//native imports
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Licensing;
#if NET45
using Arction.RenderingEngine11;
#else
using Arction.RenderingEngine9;
#endif

#region Using Directives

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.TypeConverters;

#endregion

namespace Arction.WinForms.Charting
{
	#region Triggering

	/// <summary>
	/// Holds triggered oscilloscope view options.
	/// </summary>
	[ Serializable ]
	[ Description( "Triggered oscilloscope view options." ) ]
	[ System.ComponentModel.TypeConverter( typeof( GeneralTypeConverter ) ) ]
	public partial class Triggering : ChartNode
	{
		#region Nested Types

		#region TrigPositionChangedHandler

		/// <summary>
		/// Delegate for event OnTrigPosChanged.
		/// </summary>
		[ Description( "Delegate for event OnTrigPosChanged." ) ]
		public delegate void TrigPositionChangedHandler
		( 
			bool trigPosFound,
			double trigLevel,
			double triggeredXPosition,
			Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase triggerSeries, 
			LightningChartUltimate chart
		);

		#endregion

		#region Methods (6)

		#region Public Methods (1)

		/// <summary>
		/// Events: TriggeringPositionChanged
		/// </summary>
		[ Description( "The triggering position has been changed." ) ]
		[ System.ComponentModel.Category( "Events" ) ]
		public event TrigPositionChangedHandler TriggeringPositionChanged;
		#endregion Public Methods

		#endregion Methods

		#endregion

		#region Fields (8)

		//! \brief Internal for X-Axis instance
		//! This parameter is set internally when oscilloscope view is created.
		[ NonSerialized ]
		internal Axes.AxisX m_axisX;

		internal bool m_bTriggeringActive;

		//! \brief Draw data.
		[ NonSerialized ] internal DrawData m_drawDataStaticXGridMajor;
		//! \brief Draw data.
		[ NonSerialized ] internal DrawData m_drawDataStaticXGridMinor;

		internal double m_dTrigXPos = 30;

		//! \brief Edge type (raising/falling)
		internal TriggeringEdge m_enumEdge;
		internal TriggeringSeriesType m_enumTriggerSeriesType = TriggeringSeriesType.SampleDataSeries;
		internal double m_dTrigLevel = 10;

		internal int m_iTriggerLineSeriesIndex = -1;

		/// <summary>The draw data of the static grid lines under the names the chart draws them by (JQ the minor, KQ the
		/// major grid: m_drawDataStaticXGridMinor/Major), built once by the chart and dropped when the grid changes.</summary>
		internal object JQ { get { return m_drawDataStaticXGridMinor; } set { m_drawDataStaticXGridMinor = (DrawData)value; } }
		internal object KQ { get { return m_drawDataStaticXGridMajor; } set { m_drawDataStaticXGridMajor = (DrawData)value; } }

		internal StaticXGrid m_staticXGridMajorOptions; 
		internal StaticXGrid m_staticXGridMinorOptions; 
		//! \brief PointLineSeries used for triggering
		[ NonSerialized ]
		internal Arction.WinForms.Charting.SeriesXY.ILevelTriggable m_trigSeries;
		#endregion Fields

		#region Constructors (2)

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Triggering()
		{
			InitializeDefaults();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="axisX"></param>
		public Triggering( Arction.WinForms.Charting.Axes.AxisX axisX )
			: base( axisX )
		{ 
			m_axisX = axisX;

			InitializeDefaults();
		}

		#endregion

		#region Destructor

		/// <summary>
		/// Disposes any resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( m_drawDataStaticXGridMinor != null )
					m_drawDataStaticXGridMinor.Dispose();
				if ( m_drawDataStaticXGridMajor != null )
					m_drawDataStaticXGridMajor.Dispose();
				if ( m_staticXGridMajorOptions != null ) 
					m_staticXGridMajorOptions.Dispose();
				if ( m_staticXGridMinorOptions != null ) 
					m_staticXGridMinorOptions.Dispose();
			}

			m_drawDataStaticXGridMinor = null;
			m_drawDataStaticXGridMajor = null;
			m_trigSeries = null;
			m_axisX = null;
			m_staticXGridMajorOptions = null ;
			m_staticXGridMinorOptions = null ;

			m_trigSeries = null;

			base.Dispose( disposing );
		}

		#endregion

		#region Methods (15)

		#region Internal Methods (6)

		internal void ClearDrawData()
		{
			if ( m_drawDataStaticXGridMajor != null )
				m_drawDataStaticXGridMajor.Dispose();
			m_drawDataStaticXGridMajor = null;
			if ( m_drawDataStaticXGridMinor != null )
				m_drawDataStaticXGridMinor.Dispose();
			m_drawDataStaticXGridMinor = null;
		}

		/// <summary>
		/// Initializes default parameters to this object.
		/// This method is called from all constructors.
		/// </summary>
		void InitializeDefaults()
		{
			SetDefaultStaticXMajorGridValues();

			SetDefaultStaticXMinorGridValues();
		}

		void SetDefaultStaticXMajorGridValues()
		{
			this.m_staticXGridMajorOptions = new StaticXGrid( this );
			this.m_staticXGridMajorOptions.m_bBehind = false;
			this.m_staticXGridMajorOptions.m_uiDivCount = 10;
			this.m_staticXGridMajorOptions.m_enumPattern = LinePattern.Dot;
			this.m_staticXGridMajorOptions.m_iPatternScale = 2;
			this.m_staticXGridMajorOptions.m_bVisible = false;
			this.m_staticXGridMajorOptions.m_color = Color.FromArgb( 160, Color.Orange );
		}

		void SetDefaultStaticXMinorGridValues()
		{
			this.m_staticXGridMinorOptions = new StaticXGrid( this );
			this.m_staticXGridMinorOptions.m_bBehind = false;
			this.m_staticXGridMinorOptions.m_uiDivCount = 3;
			this.m_staticXGridMinorOptions.m_enumPattern = LinePattern.Dot;
			this.m_staticXGridMinorOptions.m_iPatternScale = 1;
			this.m_staticXGridMinorOptions.m_bVisible = false;
			this.m_staticXGridMinorOptions.m_color = Color.FromArgb( 50, Color.Orange );
		}

		/// <summary>
		/// Internal method. Is called at deserialization event. Updates owner references.
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			UpdateOwners( this );
		}

		void SetTriggerLineSeriesIndexInternal( int seriesIndex )
		{
			if ( m_axisX != null && m_axisX.View != null )
			{
				ViewXY view = m_axisX.View;
				PointLineSeriesBase currentSeries = (PointLineSeriesBase)m_trigSeries;
				bool found = false;

				if ( seriesIndex == -1 )
				{
					m_trigSeries = null;
					found = true;
				}
				else if ( m_enumTriggerSeriesType == TriggeringSeriesType.PointLineSeries )
				{
					if ( seriesIndex >= 0 && seriesIndex < view.m_listPointLineSeries.Count )
					{
						m_trigSeries = view.m_listPointLineSeries[ seriesIndex ];
						found = true;
					}
				}
				else if ( m_enumTriggerSeriesType == TriggeringSeriesType.SampleDataSeries )
				{
					if ( view.m_listSampleDataSeries != null &&
						seriesIndex >= 0 && seriesIndex < view.m_listSampleDataSeries.Count )
					{
						m_trigSeries = view.m_listSampleDataSeries[ seriesIndex ];
						found = true;
					}
				}

				if ( !found )
					throw new Exception( "Invalid series type" );

				if (m_trigSeries != currentSeries)
					OnParamsChanged( this, this, 0, "" );
			}

			m_iTriggerLineSeriesIndex = seriesIndex;

			Trigger();
		}

		void SetStaticXMajorGridOptionsInternal( StaticXGrid val )
		{
			m_staticXGridMajorOptions = val;
			if ( m_staticXGridMajorOptions != null )
				m_staticXGridMajorOptions.UpdateOwners( this );
			else
				SetDefaultStaticXMajorGridValues();
		}

		void SetStaticXMinorGridOptionsInternal( StaticXGrid val )
		{
			m_staticXGridMinorOptions = val;
			if ( m_staticXGridMinorOptions != null )
				m_staticXGridMinorOptions.UpdateOwners( this );
			else
				SetDefaultStaticXMinorGridValues();
		}

		#endregion Internal Methods

		#region Public Methods (2)

		/// <summary>
		/// Seeks trigger.
		/// </summary>
		/// <param name="triggeredXPosition"></param>
		/// <returns></returns>
		public bool SeekToTrigger( out double triggeredXPosition )
		{
			triggeredXPosition = 0;
			if ( m_trigSeries == null || ( (PointLineSeriesBase)m_trigSeries ).m_data == null || !m_bTriggeringActive )
				return false;

			//Set local variables
			double range = m_axisX.m_dMaximum - m_axisX.m_dMinimum;
			double trigLevel = m_dTrigLevel;
			double dFromX = ( m_axisX.m_dScrollPos - 2 * range ) + ( m_dTrigXPos / 100 ) * range;
			//Get trig position
			double x;
			bool trigPosFound = m_trigSeries.SeekTriggerPos( out x, trigLevel, dFromX, m_axisX.m_dScrollPos, m_enumEdge );

			//Got trig position
			if ( trigPosFound )
			{
				triggeredXPosition = x;
				//Set range
				double dMax = triggeredXPosition + ( ( 100 - m_dTrigXPos ) / 100 ) * range;
				m_axisX.m_dMinimum = ( triggeredXPosition ) - ( m_dTrigXPos / 100 ) * range;
				m_axisX.m_ownerChart.FireChartNotification( TriggeringPositionChanged, new object[] { true, m_dTrigLevel, triggeredXPosition, m_trigSeries, m_axisX.m_ownerChart } );
				m_axisX.Maximum = dMax;

				return true;
			}
			else
				m_axisX.m_ownerChart.FireChartNotification( TriggeringPositionChanged, new object[] { false, m_dTrigLevel, triggeredXPosition, m_trigSeries, m_axisX.m_ownerChart } );

			return false;
		}

		#endregion Public Methods

		#region Private Methods (1)

		/// <summary>
		/// Performs trigger if applicable
		/// </summary>
		void Trigger()
		{
			if ( m_bTriggeringActive )
			{
				double triggeredXPosition;
				SeekToTrigger( out triggeredXPosition );
			}
		}

		#endregion Private Methods

		#endregion Methods
		#region Properties (10)

		#region Public Properties (10)

		/// <summary>
		/// Gets or sets triggering series type.
		/// </summary>
		[ DefaultValue( TriggeringSeriesType.SampleDataSeries ) ]
		[ Description( "Triggering series type." ) ]
		public TriggeringSeriesType TriggerSeriesType
		{
			get
			{
				return m_enumTriggerSeriesType;
			}
			set
			{
				m_enumTriggerSeriesType = value;
				//Assign to set properly m_trigSeries
				TriggerLineSeriesIndex = TriggerLineSeriesIndex;
			}
		}

		/// <summary>
		/// Gets or sets index of series used for triggering. Give -1 when you don't want to assign it.
		/// </summary>
		[ Description( "Index of series used for triggering. Give -1 when you don't want to assign it." ) ]
		[ DefaultValue( -1 ) ]
		public int TriggerLineSeriesIndex
		{
			get
			{
				if ( m_axisX != null && m_axisX.View != null && m_trigSeries != null )
				{
					ViewXY view = m_axisX.View;
					if ( m_trigSeries is PointLineSeries )
						return view.m_listPointLineSeries.IndexOf( (PointLineSeries)m_trigSeries );
					else
						return view.m_listSampleDataSeries.IndexOf( (SampleDataSeries)m_trigSeries );
				}
				else
					return m_iTriggerLineSeriesIndex;
			}
			set
			{
				SetTriggerLineSeriesIndexInternal( value );
			}
		}

		/// <summary>
		/// Gets or sets whether triggering is active.
		/// </summary>
		[ Description( "Is triggering active." ) ]
		[ DefaultValue( false ) ]
		public bool TriggeringActive
		{
			get
			{
				return m_bTriggeringActive;
			}
			set
			{
				m_bTriggeringActive = value;
				Trigger();
				OnParamsChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Gets or sets triggering edge.
		/// </summary>
		[ Description( "Triggering edge." ) ]
		[ DefaultValue( TriggeringEdge.Raising ) ]
		public TriggeringEdge Edge
		{
			get
			{
				return m_enumEdge;
			}
			set
			{
				m_enumEdge = value;
				Trigger();
				OnParamsChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Gets percents of graph width where the triggered position is drawn.
		/// </summary>
		[ Description( "Percents of graph width where the triggered position is drawn." ) ]
		[ DefaultValue( typeof( double ), "30" ) ]
		public double TriggeringXPosition
		{
			get
			{
				return m_dTrigXPos;
			}
			set
			{
				if ( value < 0 ) value = 0;
				if ( value > 100 ) value = 100;
				m_dTrigXPos = value;
				Trigger();
				OnParamsChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Trigger level in units of Y axis of triggering line series.
		/// </summary>
		[ Description( "Trigger level in units of Y axis of triggering line series." ) ]
		[ DefaultValue( typeof( double ), "10" ) ]
		public double TriggerLevel
		{
			get
			{
				return m_dTrigLevel;
			}
			set
			{
				m_dTrigLevel = value;
				Trigger();
				OnParamsChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Holds major grid options for static X major grid.
		/// </summary>
		[ Description( "Major grid options for static X major grid." ) ]
		public StaticXGrid StaticMajorXGridOptions
		{
			get
			{
				return m_staticXGridMajorOptions;
			}
			set
			{
				SetStaticXMajorGridOptionsInternal( value );
				OnParamsChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Holds major grid options for static X minor grid.
		/// </summary>
		[ Description( "Major grid options for static X minor grid." ) ]
		public StaticXGrid StaticMinorXGridOptions
		{
			get
			{
				return m_staticXGridMinorOptions;
			}
			set
			{
				SetStaticXMinorGridOptionsInternal( value );
				OnParamsChanged( this, this, 0, "" );
			}
		}

		#endregion Public Properties

		#endregion Properties

		#region Overriden Methods (5)

		/// <summary>A part's change report (its ChartNode.WEC) goes through OnParamsChanged, which passes it on as
		/// coming from the triggering, to its X axis.</summary>
		internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
		{
			OnParamsChanged(sender, item, flags, name);
		}

		/// <summary>
		/// Forwards invalidate message to axis after clearing draw data.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="changedObject"></param>
		/// <param name="param1"></param>
		/// <param name="param2"></param>
		internal override void OnParamsChanged( object sender, object changedObject, uint param1, string param2 )
		{
			if ( changedObject == m_staticXGridMajorOptions )
				ClearDrawData();
			else if ( changedObject == m_staticXGridMinorOptions )
				ClearDrawData();

			if ( m_axisX != null )
				m_axisX.OnParamsChanged( this, changedObject, param1, param2 );
		}

		/// <summary>
		/// Sets the owner axis x to this class instance if not yet set and updates owners of the static grids.
		/// </summary>
		/// <param name="chrt"></param>
		/// <returns></returns>
		internal override bool UpdateOwners( ChartInternals.IOwnerNode chrt )
		{
			bool bSizeChanged = base.UpdateOwners( chrt );

			if (chrt != this)
			{
				if ( m_axisX == null )
				{
					m_axisX = (Axes.AxisX)(object)chrt;
					bSizeChanged = true;
				}
			}

			if ( m_staticXGridMajorOptions != null )
				bSizeChanged |= m_staticXGridMajorOptions.UpdateOwners( this );
			if ( m_staticXGridMinorOptions != null )
				bSizeChanged |= m_staticXGridMinorOptions.UpdateOwners( this );

			return bSizeChanged;
		}

		/// <summary>
		/// Converts this class to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}

		#endregion Overriden Methods
	}// End of class Triggering

	#endregion
}

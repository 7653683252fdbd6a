using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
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
	#region ValueRangePalette

	/// <summary>
	/// Represents a "value range palette". This will affect certain series types in this way: 
	/// <br>a) 3D surface graphs.</br>
	/// <br>b) PointXYZ series coloring in 3D views system.</br>
	/// <br>c) Step lists.</br>
	/// </summary>
	[ Serializable ]
	[ Description( "Value range palette." ) ]
	[ System.ComponentModel.TypeConverter( typeof( GeneralTypeConverter ) ) ]
	public partial class ValueRangePalette : ChartNode
	{
		#region Nested Types

		#region FormatStepValueTextHandler

		/// <summary>
		/// Delegate for event FormatStepValueText.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="step"></param>
		/// <returns></returns>
		[ Description( "Delegate for FormatStepValueText event." ) ]
		public delegate string FormatStepValueTextHandler( object sender, double step );

		#endregion

		#region Events (1)

		[NonSerialized]
		FormatStepValueTextHandler m_eventFormatStepValueText;
		/// <summary>
		/// Occurs when PaletteStep value data is about to be drawn.
		/// </summary>
		[ Description( "Format PaletteStep Value text event." ) ]
		[ System.ComponentModel.Category( "Chart" ) ]
		public event FormatStepValueTextHandler FormatStepValueText
		{
			add
			{
				FormatStepValueTextHandler initialValue;
                FormatStepValueTextHandler newValue;
				do
				{
					initialValue = this.m_eventFormatStepValueText;
					newValue = (FormatStepValueTextHandler)Delegate.Combine( initialValue, value );
				}
#pragma warning disable 420
                while ( System.Threading.Interlocked.CompareExchange( ref this.m_eventFormatStepValueText, newValue, initialValue ) != initialValue );
#pragma warning restore 420
			}
			remove
			{
				FormatStepValueTextHandler initialValue;
				FormatStepValueTextHandler newValue;
				do
				{
					initialValue = this.m_eventFormatStepValueText;
					newValue = (FormatStepValueTextHandler)Delegate.Remove( initialValue, value );
				}
#pragma warning disable 420
				while ( System.Threading.Interlocked.CompareExchange( ref this.m_eventFormatStepValueText, newValue, initialValue ) != initialValue );
#pragma warning restore 420
			}
		}

		#endregion

		#endregion

	    #region Fields (10)

	    //! \brief Local list of valid steps (without empty ones).
        [ NonSerialized ]
		internal List<PaletteStep> m_listValidSteps = new List<PaletteStep>(); 
	    //! \brief Internal variable for step list of currently visible steps only. Local optimized at render time.
        [ NonSerialized ]
		internal List<PaletteStep> m_listVisibleSteps = new List<PaletteStep>();
	    //! \brief Previous list count.
	    internal int m_iListStepLastCount;

	    //! \brief Show palette steps minimum value on legend box
	    internal bool m_bShowMinValueLegendLabel = true;

	    //! \brief Internal for palette step minimum value
		internal double m_dMinValue;
		
		//! \brief Internal for palette step list
		internal List< PaletteStep > m_listSteps;
		
		//! \brief Internal for palette type
		internal PaletteType m_type = PaletteType.Gradient;
		
		#endregion

		#region Constructors (2)

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ValueRangePalette()
		{
			InitializeDefaults();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ownerSeries"></param>
		public ValueRangePalette( IChartNode ownerSeries )
			: base( ownerSeries )
		{
			InitializeDefaults();
			UpdateValidSteps();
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
				if ( m_listSteps != null ) 
					DisposeSteps();
				if ( m_listVisibleSteps != null )
					m_listVisibleSteps.FreeMem();
				if ( m_listValidSteps != null )
					m_listValidSteps.FreeMem();
			}

			base.Dispose( disposing );
		}

        #endregion

		#region Methods (25)

		#region Internal Methods (15)


        /// <summary>
        /// Internal method. Used to invoke FormatStepValueText.
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        internal string InvokeFormatStepValueText(double step)
        {
            if (m_eventFormatStepValueText != null)
                return m_eventFormatStepValueText(this, step);
            return null;
        }


		/// <summary>
		/// Initializes default parameters to this object.
		/// This method is called from all constructors.
		/// </summary>
		void InitializeDefaults()
		{
			SetDefaultSteps();
			m_type = PaletteType.Gradient;
			m_dMinValue = 0;
		}

		/// <summary>
		/// Method. Sets "safe" values to m_listSteps.
		/// </summary>
		void SetDefaultSteps()
		{
			DisposeSteps();
			m_listSteps = new List< PaletteStep >();
			m_listSteps.Add( new PaletteStep( this, Color.Red, 25 ) );
			m_listSteps.Add( new PaletteStep( this, Color.Blue, 50 ) );
			m_listSteps.Add( new PaletteStep( this, Color.Lime, 75 ) );
			m_listSteps.Add( new PaletteStep( this, Color.White, 100 ) );
		}

		/// <summary>
		/// Method. Dispose of current m_listSteps properly.
		/// </summary>
		internal void DisposeSteps()
		{
			if ( m_listSteps != null )
			{
				foreach ( PaletteStep step in m_listSteps )
					step.Dispose();
				m_listSteps.Clear();
			}
		}

		/// <summary>
		/// Method. Calculates list of valid palette steps.
		/// </summary>
		internal void UpdateValidSteps()
		{
			if ( m_listSteps != null )
			{
				RefreshListVisibleSteps();

				if ( m_listValidSteps == null )
					m_listValidSteps = new List<PaletteStep>();
				else
				{
					foreach ( PaletteStep e in m_listValidSteps )
						e.Dispose();
					m_listValidSteps.Clear();
				}

				List<PaletteStep> syncPaletteSteps = new List<PaletteStep>();

				//Ensure that max values have been synced
				PointDouble3D v;
				double maxvalue = 0;
				foreach ( PaletteStep step in m_listSteps )
				{
					if (step != null)
						step.UpdateOwners(this);
					v = new PointDouble3D( 0, step.m_dMaxValue, 0 );
					if( m_ownerChartNode is Series3D.SurfaceSeries3DBase )
					{
                        Series3D.SurfaceSeries3DBase series = m_ownerChartNode as Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase;
						if( series.View3D != null )
							maxvalue =  series.View3D .
								TransformSeriesValueToViewAxisValue( v.X, v.Y, v.Z, series ).Y;
					}
					else
						maxvalue = step.m_dMaxValue;

					PaletteStep s = new PaletteStep( this ); 
					s.m_dMaxValue = maxvalue;
					s.m_color = step.m_color;
					syncPaletteSteps.Add( s );
				}
                
				Comparison< PaletteStep > compareFunc = new Comparison< PaletteStep >( Compare );
				syncPaletteSteps.Sort( compareFunc );

				if( m_ownerChartNode is Series3D.SurfaceSeries3DBase )
				{
					Series3D.SurfaceSeries3DBase series = m_ownerChartNode as Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase;
					if( series.m_axisZ != null && series.m_axisZ.m_bReversed )
					{
						v = new PointDouble3D( 0, m_dMinValue, 0 );
						maxvalue =  series.View3D .
							TransformSeriesValueToViewAxisValue( v.X, v.Y, v.Z, series ).Y;
						PaletteStep new_step = new PaletteStep( this ); 
						new_step.m_dMaxValue = maxvalue;
						int count = syncPaletteSteps.Count;
						if( m_type == PaletteType.Gradient )
						{
							if( count > 0 )
								new_step.m_color = syncPaletteSteps[count-1].m_color;
							syncPaletteSteps.Add( new_step );
						}
						else
						{
							syncPaletteSteps.Add( new_step );
							count = syncPaletteSteps.Count;
							for( int i = count-1; i > 0; i-- )
								syncPaletteSteps[ i ].m_color = syncPaletteSteps[ i-1 ].m_color;
						}
					}
				}
				
				//Make sure each synced step is unique
				double prevVal = double.MinValue;
				int index = 0;
				foreach ( PaletteStep step in syncPaletteSteps )
				{
					bool addStep = false;
					if( index <= 0 )
						addStep = true;
					else
						addStep = step.m_dMaxValue > prevVal;
					index++;
					prevVal = step.m_dMaxValue;

					if ( addStep )
						m_listValidSteps.Add( step );
					else
						step.Dispose();
				}
			}
		}

        /// <summary>
        /// Method. Updates list of visible palette steps. Actual drawn steps.
        /// </summary>
        void RefreshListVisibleSteps()
        {
            if ( m_listSteps != null )
            {
                if ( m_listVisibleSteps == null )
                    m_listVisibleSteps = new List<PaletteStep>();
                else
                    m_listVisibleSteps.Clear();

                m_listVisibleSteps.AddRange( m_listSteps );

                Comparison< PaletteStep > compareFunc = new Comparison< PaletteStep >( Compare );

                m_listVisibleSteps.Sort( compareFunc );

                // Remove steps that are smaller than the minimum
                while ( 0 < m_listVisibleSteps.Count && m_listVisibleSteps[ 0 ].m_dMaxValue < m_dMinValue )
                    m_listVisibleSteps.RemoveAt( 0 );
            }
        }

		#endregion Internal Methods

		#region Private Methods (1)

		/// <summary>
		/// Comparer method for sorting. Returns an int Less than zero if x is less than y, Zero if x is equal to y, or Greater than zero 
		/// if x is greater than y.
		/// </summary>
		/// <param name="step1"></param>
		/// <param name="step2"></param>
		/// <returns></returns>
		static int Compare( PaletteStep step1, PaletteStep step2 )
		{
			if ( step1.m_dMaxValue < step2.m_dMaxValue )
				return -1;
			else if ( step1.m_dMaxValue == step2.m_dMaxValue )
				return 0;
			else
				return 1;
		}

		#endregion Private Methods

		#region Public Methods (4)

		/// <summary>
		/// Tries to get corresponding color from palette to given value. If fails, returns false and "value" remains unchanged.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="color"></param>
		/// <returns></returns>
		public bool GetColorByValue( double value, out System.Drawing.Color color )
		{
			color = ConversionRoutines.ConvertColor( System.Drawing.Color.Transparent );
			if ( m_listValidSteps.Count != ( this.m_listSteps != null ? this.m_listSteps.Count : 0 ) )
				UpdateValidSteps();

            PaletteStep[] steps = m_listValidSteps.ToArray();
			int nStepCount = steps.Length;
			if ( nStepCount == 0 )
				return false;

			if ( nStepCount == 1 )
			{
				color = ConversionRoutines.ConvertColor( steps[ 0 ].m_color );
				return true;
			}

			// Transform value
			if( m_ownerChartNode is Series3D.SurfaceSeries3DBase )
			{
				Series3D.SurfaceSeries3DBase series = (Series3D.SurfaceSeries3DBase)m_ownerChartNode;
				value =  series.View3D .TransformSeriesValueToViewAxisValue( 0, value, 0, series ).Y;
			}

			if ( m_type == PaletteType.Gradient )
			{
				// From 'max' color to 'min' color with zero and one point of color tone in between min and max.
				for ( int i = 0; i < nStepCount; i++ )
				{
					if ( value <= steps[ i ].m_dMaxValue )
					{
						if ( i > 0 )
						{
							// Interpolate
							double dFlat = ( value - steps[ i - 1 ].m_dMaxValue ) / 
								( steps[ i ].m_dMaxValue - steps[ i - 1 ].m_dMaxValue ) * 100.0;
							color = ConversionRoutines.ConvertColor( ExtensionsClass.CalculateGradient( steps[ i - 1 ].m_color, steps[ i ].m_color, dFlat ) );
						}
						else
							color = ConversionRoutines.ConvertColor( steps[ i ].m_color );
						return true;
					}
				}
				color = ConversionRoutines.ConvertColor( steps[ steps.Length - 1 ].m_color );
			}
			else if ( m_type == PaletteType.Solid )
			{
				// From 'max' color to 'min' color with two points of color tone in between min and max.
				for ( int i = 0; i < nStepCount; i++ )
				{
					if ( value <= steps[ i ].m_dMaxValue )
					{
						color = ConversionRoutines.ConvertColor( steps[ i ].m_color );
						return true;
					}
				}
				color = ConversionRoutines.ConvertColor( steps[ steps.Length - 1 ].m_color );
			}
			return false;
		}
        #endregion Public Methods

		#region Overriden Methods (4)

		internal override bool UpdateOwners( ChartInternals.IOwnerNode owner )
		{
			bool bSizeChanged = base.UpdateOwners( owner );
            			
            if ( m_listSteps != null )
            {
                System.Collections.Generic.IList< PaletteStep > tmpSteps = m_listSteps;
                foreach ( PaletteStep e in tmpSteps ?? ChartInternals.EmptyCollection< PaletteStep >.Instance )
				{
					if ( e != null)
						bSizeChanged |= e.UpdateOwners( this );
				}
			}

			int count = m_listSteps != null ? m_listSteps.Count : 0;
			if ( m_listValidSteps != null )
				bSizeChanged |= ( count != m_listValidSteps.Count );
			
			m_iListStepLastCount = count;

            if (bSizeChanged)
                UpdateValidSteps();

			return bSizeChanged;
		}

		/// <summary>A part's change report (its ChartNode.WEC) goes through OnParamsChanged, which passes it on as
		/// coming from the palette.</summary>
		internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
		{
			OnParamsChanged(sender, item, flags, name);
		}

		/// <summary>
		/// When inner object PaletteStep is changed, refresh internal lists and invoke parent's OnParamsChanged.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="changedObject"></param>
		/// <param name="param1"></param>
		/// <param name="param2"></param>
		internal override void OnParamsChanged( object sender, object changedObject, uint param1, string param2 )
		{
			if ( changedObject is PaletteStep )
				UpdateValidSteps();
			
			base.OnParamsChanged( this, changedObject, param1, param2 );
		}


		/// <summary>
		/// Internal method. Is called at deserialization event. Recreates the internal step lists.
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			m_listVisibleSteps = new List<PaletteStep>();
            m_listValidSteps = new List<PaletteStep>();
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

		#region Public Static Methods (1)

		/// <summary>
		/// Returns a new instance of a default palette steps.
		/// </summary>
		/// <returns></returns>
		public static List<PaletteStep> CreateDefaultSteps()
		{
			return new List< PaletteStep >( 4 )
                    {
                        new PaletteStep
                        {
						    Color = Color.Red, 
						    MaxValue = 25
					    },
                        new PaletteStep
                        {
						    Color = Color.Blue, 
						    MaxValue = 50 
					    },
                        new PaletteStep
                        {
						    Color = Color.Lime, 
						    MaxValue = 75, 
					    },
                        new PaletteStep
                        {
						    Color = Color.White, 
						    MaxValue = 100 
					    }
	                };
		}

		#endregion Public Static Methods

		#endregion Methods

		#region Properties (3)

		/// <summary>
		/// Holds palette steps.
		/// </summary>
		[ Description( "Palette steps." ) ]
		public List< PaletteStep > Steps
		{
			get
			{
				return m_listSteps;
			}
			set
			{
				// Dispose
				if ( !ReferenceEquals( value, m_listSteps ) )
					DisposeSteps();

				// Set
				m_listSteps = value;

				// Sync
				if ( m_listSteps != null )
					foreach ( PaletteStep step in m_listSteps )
					{
						if ( step != null )
							step.UpdateOwners( this );
					}
				else
					SetDefaultSteps();

				// Update
                UpdateValidSteps();
				OnParamsChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Holds palette step minimum value.
		/// </summary>
		[ Description( "Step minimum value." ) ]
		[ DefaultValue( typeof( double ), "0" ) ]
		public double MinValue
		{
			get
			{
				return m_dMinValue;
			}
			set
			{
				m_dMinValue = value;
				
                RefreshListVisibleSteps();
				OnParamsChanged( this, this, 0, "" );
			}
		}

        /// <summary>
        /// Holds palette coloring method.
        /// </summary>
        [DefaultValue(PaletteType.Gradient)]
        [Description("Palette coloring type.")]
        public PaletteType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
                OnParamsChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Show palette steps minimum value on legend box
        /// </summary>
	    [DefaultValue(true)]
        [Description("Show palette step minimum label.")]
        public bool ShowMinValueLegendLabel
        {
            get
            {
                return m_bShowMinValueLegendLabel;
            }
            set
            {
                m_bShowMinValueLegendLabel = value;
                OnParamsChanged(this, this, 0, "");
            }
        }
		#endregion
	}

	#endregion // End of ValueRangePalette class: 
}

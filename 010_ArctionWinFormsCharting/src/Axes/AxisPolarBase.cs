/*
 * Implements a polar chart axis: it holds the amplitude range, the division settings, the angular
 * origin and the tick and grid styles, converts between polar values and screen positions, and
 * turns mouse drags into scrolling, scaling or rotation. Every conversion reads shared state: the
 * drawn center and diameter, the inner ring percentage, the amplitude range and the rendered
 * angles. UpdatePlotBoxMeasurements must refresh those angles whenever the origin, start angle,
 * direction or amplitude axis angle changes. Property setters clamp or validate their input,
 * update dependent values and then call NotifyChildChanged with change flags. RangeChanged is
 * raised only while m_bUserInput is set, and ProcessMouse sets it around the range changes of a
 * drag. RemoveExtraReferences and Dispose release cached draw data and raise dirty flags so the
 * next render rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Extensions;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewRound;

namespace Arction.WinForms.Charting.Axes
{
	[Serializable]
	[Description("Base class for polar axes.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public partial class AxisPolarBase : AxisRoundBase
	{
		/// <summary>
		/// Owning polar view. The owner constructor sets it, CascadedEvents replaces it when the
		/// axis moves to another view, and Dispose clears it.
		/// </summary>
		protected ViewPolarBase m_View;

		/// <summary>
		/// Number of minor divisions per major division. The MinorDivCount setter ignores zero and
		/// negative values, so it stays at least 1.
		/// </summary>
		internal int m_iMinorDivCount = 5;

		/// <summary>
		/// Created by Construct. The minor style and both grids take their colors from the major
		/// style, so the major style must exist before they are built.
		/// </summary>
		internal AxisTickStyleRound	m_majorTickStyle;
		internal AxisTickStyleRound	m_minorTickStyle;

		internal GridOptionsRound m_majorGrid;
		internal GridOptionsRound m_minorGrid;

		/// <summary>
		/// When set, amplitude grows toward the center: PointPolarToCoordUI and CoordUIToPointPolar
		/// measure from m_dMaxAmplitude instead of m_dMinAmplitude.
		/// </summary>
		internal bool	m_bAmplitudeReversed;

		[NonSerialized]
		internal double				m_dPal_AngleOriginRad;
		[NonSerialized]
		internal object		m_objPal_BatchTickMarks;
		[NonSerialized]
		internal List<DrawData> m_listPal_TickMarks;
		[NonSerialized]
		internal List<DrawData> m_listPal_Lines;
		[NonSerialized]
		internal object		m_objPal_TextureOrFillEffect;
		/// <summary>
		/// This field is NonSerialized, so deserialization leaves it null; OnDeserialized and
		/// RemoveExtraReferences both put a fresh empty list here.
		/// </summary>
		[NonSerialized]
		internal List<BatchTextDrawItem> m_clsPal_ListDrawTextBatchCrossPlatform = new List<BatchTextDrawItem>();

		/// <summary>
		/// AngleOrigin exactly as it was set, in degrees; m_dAngularAxisAngle holds the same angle
		/// in radians after one wrap.
		/// </summary>
		internal double				m_dAngleOriginUI;
		/// <summary>
		/// AmplitudeAxisAngle as it was set, in degrees; its radian form is m_dAmplitudeAxisAngle.
		/// </summary>
		internal double				m_dAmplitudeAxisDeltaAngleUI;
		/// <summary>
		/// Chooses in UpdatePlotBoxMeasurements whether the amplitude axis angle is added to the
		/// angular axis angle (Relative) or used on its own (Absolute).
		/// </summary>
		internal AxisAngleType		m_eAmplitudeAxisAngleType;

		internal bool	m_bAmplitudeLabelsVisible			= true;

		/// <summary>
		/// Snap-to-division and keep-count exclude each other: each property setter turns the other
		/// one off when it is turned on.
		/// </summary>
		internal bool	m_bMouseDragSnapToDiv;
		/// <summary>
		/// True: a range change recomputes the major division magnitude from the fixed division
		/// count. False: it recomputes the count from the fixed magnitude.
		/// </summary>
		internal bool	m_bKeepDivCount						= true;

		internal int	m_iMarginInner						= 5;
		/// <summary>
		/// Empty inner ring as a percentage of the outer radius, kept in 0..100 by
		/// InnerCircleRadiusPercentage; the conversions map the range start to this inner radius
		/// instead of the center.
		/// </summary>
		internal int	m_innerCircleRadiusPercentage;

		internal bool	m_bAllowMouseScrolling					= true;
		/// <summary>
		/// Range snapshot taken on button down. Each drag step offsets from this snapshot, not from
		/// the current range, so deltas from successive move events never add up.
		/// </summary>
		[NonSerialized]
		private double				m_dMouseOriginalMin;
		[NonSerialized]
		private double				m_dMouseOriginalMax;

		protected bool	m_bAngularTicksVisible					= true;

		/// <summary>
		/// Radians, set from AngleOrigin or by a rotate drag; UpdatePlotBoxMeasurements turns it
		/// into AngularAxisRenderedAngleRad.
		/// </summary>
		[NonSerialized]
		internal double m_dAngularAxisAngle;
		[NonSerialized]
		internal double m_dAmplitudeAxisAngle;

		/// <summary>
		/// Pointer angle at button down and the axis angle at that moment; a rotate drag adds the
		/// pointer's swept angle to the latter.
		/// </summary>
		protected double			m_dDragStartAngle;
		protected double			m_dOrigAngleAtDragStart;

		/// <summary>
		/// Default range 0..10. The MinAmplitude and MaxAmplitude setters keep the maximum at least
		/// cdMinRange above the minimum.
		/// </summary>
		internal double				m_dMinAmplitude						= 0;
		internal double				m_dMaxAmplitude						= 10;

		bool						m_bUsePrevAxisDiam;

		/// <summary>
		/// Extra rotation added to both rendered angles. It is set through AngleAxisStart, which
		/// recalculates the angles only when the value changes.
		/// </summary>
		double						m_dAngleAxisStart;
		internal double				m_dAmplitudeLabelsAngle;






		/// <summary>
		/// The owner is passed to the base and also kept with its polar type in m_View.
		/// </summary>
		protected AxisPolarBase( ViewPolarBase owner ) : base( owner )
		{
			m_View = owner;
		}

		//needed for designer
		protected AxisPolarBase()
		{
		}

		/// <summary>
		/// The major tick style comes first because CreateMinorTickStyle and CreateMajorGrid read
		/// its color, and CreateMinorGrid reads the minor style's color; base.Construct runs after
		/// all four exist.
		/// </summary>
		protected override void Construct()
		{
			CreateMajorTickStyle();			
			CreateMinorTickStyle();
			CreateMajorGrid();
			CreateMinorGrid();
			base.Construct();
		}

		/// <summary>
		/// With disposing true, cached draw data and the four child style objects are disposed.
		/// References are nulled in both cases. RemoveExtraReferences runs first and leaves a new
		/// empty text batch list, which is then cleared as well.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				RemoveExtraReferences();
				if ( m_clsPal_ListDrawTextBatchCrossPlatform != null )
				{
					ExtensionsClass.Clear_DIPose( m_clsPal_ListDrawTextBatchCrossPlatform );
				}
				if ( m_majorTickStyle != null )
				{
					m_majorTickStyle.Dispose();
				}
				if ( m_minorTickStyle != null )
				{
					m_minorTickStyle.Dispose();
				}
				if ( m_majorGrid != null )
				{
					m_majorGrid.Dispose();
				}
				if ( m_minorGrid != null )
				{
					m_minorGrid.Dispose();
				}
			}
			m_majorGrid = null;
			m_minorGrid = null;
			m_clsPal_ListDrawTextBatchCrossPlatform = null;
			m_View = null;
			m_objPal_TextureOrFillEffect = null;
			m_majorTickStyle = null;
			m_minorTickStyle = null;
			base.Dispose( disposing );
		}

		protected override void	CreateLabelsFont()
		{
			m_labelsFont = FontCreator.Create( DefaultFonts.AxisLabel );
		}


		/// <summary>
		/// Defaults: 8 px ticks, near-aligned, in the default major tick color.
		/// </summary>
		void	CreateMajorTickStyle()
		{
			m_majorTickStyle = new AxisTickStyleRound( this );
			m_majorTickStyle.m_iLineLength = 8;
			m_majorTickStyle.m_color = DefaultColors.AxisMajorDivTick;
			m_majorTickStyle.m_enumAlignment = Alignment.Near;
		}


		/// <summary>
		/// Minor ticks are shorter (6 px) and use the major color at half its alpha with integer
		/// division, so alpha 255 becomes 127.
		/// </summary>
		void	CreateMinorTickStyle()
		{
			m_minorTickStyle = new AxisTickStyleRound( this );
			m_minorTickStyle.m_iLineLength = 6;
			m_minorTickStyle.m_color = Color.FromArgb( m_majorTickStyle.m_color.A / 2, m_majorTickStyle.m_color.R, m_majorTickStyle.m_color.G, m_majorTickStyle.m_color.B );
			m_minorTickStyle.m_enumAlignment = Alignment.Near;
		}



		/// <summary>
		/// Dotted major grid at a quarter of the major tick alpha (255 gives 63), with the coarser
		/// pattern scale 2.
		/// </summary>
		protected void	CreateMajorGrid()
		{
			m_majorGrid = new GridOptionsRound( this );
			m_majorGrid.m_color = Color.FromArgb( m_majorTickStyle.m_color.A / 4, m_majorTickStyle.m_color.R, m_majorTickStyle.m_color.G, m_majorTickStyle.m_color.B );
			m_majorGrid.m_enumPattern = LinePattern.Dot;
			m_majorGrid.m_iPatternScale = 2;
			m_majorGrid.m_bVisible = true;
		}

		/// <summary>
		/// The minor grid uses a quarter of the minor tick alpha, so a major alpha of 255 gives 127
		/// / 4 = 31, with the finer pattern scale 1.
		/// </summary>
		protected void	CreateMinorGrid()
		{
			m_minorGrid = new GridOptionsRound( this );
			m_minorGrid.m_color = Color.FromArgb( m_minorTickStyle.m_color.A / 4, m_minorTickStyle.m_color.R, m_minorTickStyle.m_color.G, m_minorTickStyle.m_color.B );
			m_minorGrid.m_enumPattern = LinePattern.Dot;
			m_minorGrid.m_iPatternScale = 1;
			m_minorGrid.m_bVisible = true;
		}

		
		/// <summary>
		/// Frees the cached batches and line lists and raises the label and background flags so the
		/// next render rebuilds them. The measured text rectangle is reset, and a new empty text
		/// batch list is created so later rendering can append to it without a null check.
		/// </summary>
		internal override void RemoveExtraReferences()
		{
			DrawData.DisposeAndNull( ref m_objPal_BatchTickMarks );
			DrawData.DisposeAndNull( ref m_objPal_BatchGrid );
			DrawData.DisposeAndNull( ref m_objPal_TextureOrFillEffect );
			DrawData.DisposeAndNull( ref m_objPal_BatchLines );
			DrawData.Dispose( m_listPal_Lines );
			DrawData.Dispose( m_listPal_TickMarks );

			m_bNewAxisLabelDimensions = true;		// to recalculate the label positions
			m_bPal_NewAllAxesBackgrounds = true;


			m_listPal_Lines = null;
			m_listPal_TickMarks = null;
			m_rectTextMeasured = new RectangleF();

			ExtensionsClass.Clear_DIPose( m_clsPal_ListDrawTextBatchCrossPlatform );
			m_clsPal_ListDrawTextBatchCrossPlatform = new List<BatchTextDrawItem>();

			base.RemoveExtraReferences();
		}
		

		/// <summary>
		/// Assigning an equal value does nothing; a changed value recomputes the rendered angles at
		/// once.
		/// </summary>
		internal double	AngleAxisStart
		{
			get
			{
				return this.m_dAngleAxisStart;
			}
			set
			{
				if ( m_dAngleAxisStart != value )
				{
					m_dAngleAxisStart = value;
					UpdatePlotBoxMeasurements();
				}
			}
		}

		/// <summary>
		/// Computes the rendered angles that every conversion reads. A reversed angular axis
		/// negates the origin angle before the start offset is added. Example, not reversed: origin
		/// 30°, start 90° and a relative amplitude axis at 10° give angular 120° and amplitude
		/// 130°. With Absolute, the amplitude axis is just 10° (or -10° when reversed), and origin
		/// and start are ignored.
		/// </summary>
		internal void UpdatePlotBoxMeasurements()
		{
			int sign = m_bReversed ? -1 : 1;
			AngularAxisRenderedAngleRad = sign * m_dAngularAxisAngle + m_dAngleAxisStart;
			if ( m_eAmplitudeAxisAngleType.Equals( AxisAngleType.Absolute ) )
			{
				AmplitudeAxisRenderedAngleRad = sign * m_dAmplitudeAxisAngle;
			}
			else
			{
				AmplitudeAxisRenderedAngleRad = sign * m_dAngularAxisAngle + m_dAngleAxisStart + m_dAmplitudeAxisAngle;
			}

		}


		/// <summary>
		/// Returns false and touches nothing for an unchanged value. Otherwise it marks label and
		/// shared geometry for rebuild and tells the view that the axis layout changed. Callers
		/// notify listeners only on true.
		/// </summary>
		bool SetMargin_Inner( int A )
		{
			if ( m_iMarginInner == A )
			{
				return false;
			}
			m_iMarginInner = A;
			m_bNewAxisLabelDimensions = true;
			m_bPal_NewShared = true;
			if ( m_ViewBase != null )
			{
				m_ViewBase.NotifyNewCustomAxes();
			}
			return true;
		}


		/// <summary>
		/// Changes in either grid or in the major tick style invalidate the cached backgrounds. The
		/// notice is forwarded with this axis as the source, so parents see the axis, not the
		/// child, as what changed.
		/// </summary>
		internal override void NotifyChildChanged(object objSource, object objMember, uint iChanges, string strDescription)
		{
			if ( objSource == m_majorGrid || objSource == m_minorGrid || objSource == m_majorTickStyle )
			{
				m_bPal_NewAllAxesBackgrounds = true;
			}
			base.NotifyChildChanged( this, objMember, iChanges, strDescription );
		}
        

		/// <summary>Sets the amplitude range.</summary>
		public void SetRange( double minimum, double maximum )
		{
			// Normalises the input first: swapped bounds are reordered (SetRange(10, 2) stores
			// 2..10), equal bounds get cdMinRange added to the maximum, and infinities become the
			// largest finite doubles.
			double min = minimum;
            double max = maximum;
            if ( minimum > maximum )
            {
                min = maximum;
                max = minimum;
            }
			if ( min == max )
			{
				max = min + cdMinRange;
			}
			if ( double.IsNegativeInfinity( min ) )
			{
				min = double.MinValue;
			}
			if ( double.IsPositiveInfinity( max ) )
			{
				max = double.MaxValue;
			}
			// An unchanged range returns without notifying. Otherwise the minimum is written
			// directly and the maximum goes through its property, so division recalculation,
			// RangeChanged and the change notice run once, after both bounds are in place.
			if ( min == m_dMinAmplitude && max == m_dMaxAmplitude )
			{
				return;
			}
			m_dMinAmplitude = min;
			MaxAmplitude = max;

		}

		/// <summary>
		/// Raises RangeChanged only when the chart is alive, the change comes from user input and a
		/// handler is attached. A handler may set CancelRendering, and that choice goes back to the
		/// caller through the ref parameter.
		/// </summary>
		internal void OnRangeChanged(ref bool CancelRendering )
		{
			if ( ExtensionsClass.IsAlive( m_Chart, false ) && m_bUserInput && RangeChanged != null )
			{
				RangeChangedPolarEventArgs e = new RangeChangedPolarEventArgs();
				e.Axis = this;
				e.CancelRendering = CancelRendering;
				e.NewMax = m_dMaxAmplitude;
				e.NewMin = m_dMinAmplitude;
				RangeChanged( this, e );
				CancelRendering = e.CancelRendering;

			}
		}


		/// <summary>
		/// Replacing the major grid with a different instance disposes the old grid and drops the
		/// cached line draw data so it is rebuilt. The new grid is linked to this axis through
		/// CascadedEvents.
		/// </summary>
		void Object_MajorGrid( GridOptionsRound gridop )
		{
			if ( m_majorGrid != gridop )
			{
				if ( m_majorGrid != null )
				{
					m_majorGrid.Dispose();
				}
				m_listPal_Lines.Clear_DIPose();
				m_listPal_Lines = null;
			}
			m_majorGrid = gridop;
			if ( m_majorGrid != null )
			{
				m_majorGrid.CascadedEvents( this );
			}
			else
			{
				m_listPal_Lines.Clear_DIPose();
				m_listPal_Lines = null;
			}
		}

		/// <summary>
		/// Follows the same steps as Object_MajorGrid for the minor grid, but drops the cached tick
		/// mark draw data instead of the lines.
		/// </summary>
		void Object_MinorGrid( GridOptionsRound gridop )
		{
			if ( m_minorGrid != gridop )
			{
				if ( m_minorGrid != null )
				{
					m_minorGrid.Dispose();
				}
				m_listPal_TickMarks.Clear_DIPose();
				m_listPal_TickMarks = null;
			}
			m_minorGrid = gridop;
			if ( m_minorGrid != null )
			{
				m_minorGrid.CascadedEvents( this );
			}
			else
			{
				m_listPal_TickMarks.Clear_DIPose();
				m_listPal_TickMarks = null;
			}
		}

	
		/// <summary>
		/// Disposes the previous major style when a different one is set and links the new one to
		/// this axis. The cached major tick batch is discarded even when the same instance is set
		/// again.
		/// </summary>
		void Object_TickMarkStyleMajor( AxisTickStyleRound A )
		{
			if ( m_majorTickStyle != A && m_majorTickStyle != null )
			{
				m_majorTickStyle.Dispose();
			}
			m_majorTickStyle = A;
			if ( m_majorTickStyle != null )
			{
				m_majorTickStyle.CascadedEvents( this );
			}
			ExtensionsClass.Clear_Dipose( m_objPal_BatchMajorTicks );
			m_objPal_BatchMajorTicks = null;
		}

		/// <summary>
		/// Discards the cached tick mark batch only when the style instance changes or is set to
		/// null.
		/// </summary>
		void Object_TickMarkStyleMinor( AxisTickStyleRound A )
		{
			if ( m_minorTickStyle != A )
			{
				if ( m_minorTickStyle != null )
				{
					m_minorTickStyle.Dispose();
				}
				ExtensionsClass.Clear_Dipose( m_objPal_BatchTickMarks as DrawData );
				m_objPal_BatchTickMarks = null;

			}
			m_minorTickStyle = A;
			if ( m_minorTickStyle != null )
			{
				m_minorTickStyle.CascadedEvents( this );
			}
			else
			{
				ExtensionsClass.Clear_Dipose( m_objPal_BatchTickMarks as DrawData );
				m_objPal_BatchTickMarks = null;

			}
		}

		/// <summary>
		/// Sets the cursor according to the drag mode.
		/// </summary>
		public override void SetProperCursor()
		{
			// In scroll mode the drag cursor is shown only if mouse scrolling is allowed;
			// otherwise the cursor is left as it is. Every other drag mode uses the base class's
			// choice.
			AxisDragMode A = m_AxisDragMode;
			switch ( A )
			{
				case AxisDragMode.ScrollAxis:
					
					if ( m_bAllowMouseScrolling )
					{
						SetChartCursor( m_cursorAxisDrag );
					} break;

				default:
					base.SetProperCursor();break;
			}
		}


		/// <summary>
		/// Returns whether the value changed; a change makes the view lay out its axes again.
		/// </summary>
		bool Set_UsePrevAxisDiam( bool A )
		{
			if ( m_bUsePrevAxisDiam == A )
			{
				return false;
			}
			m_bUsePrevAxisDiam = A;
			if ( m_ViewBase != null )
			{
				m_ViewBase.NotifyNewCustomAxes();
			}
			return true;
		}


		/// <summary>
		/// Like Set_UsePrevAxisDiam, and the cached backgrounds are also marked for rebuild because
		/// they include the angular ticks.
		/// </summary>
		bool Set_AngularTicksVisible( bool A )
		{
			if ( m_bAngularTicksVisible == A )
			{
				return false;
			}
			m_bAngularTicksVisible = A;
			if ( m_ViewBase != null )
			{
				m_ViewBase.NotifyNewCustomAxes();
			}
			m_bPal_NewAllAxesBackgrounds = true;
			return true;
		}


		/// <summary>
		/// Only the label positions depend on this angle, so only the label dimensions are marked
		/// for recalculation.
		/// </summary>
		bool Set_AngleOffset( double A )
		{
			if ( m_dAmplitudeLabelsAngle == A )
			{
				return false;
			}
			m_dAmplitudeLabelsAngle = A;
			m_bNewAxisLabelDimensions = true;
			return true;
		}

		/// <summary>
		/// Handlers may put custom amplitude label text into args; with no handler, args is
		/// returned as given.
		/// </summary>
		protected void ValueToString( SupplyCustomAmplitudeStringEventArgs args )
		{
			if ( SupplyCustomAmplitudeString != null )
			{
				SupplyCustomAmplitudeString( this, args );
			}
		}

		/// <summary>
		/// Deserialization does not run field initializers, and the text batch list is
		/// NonSerialized, so it is recreated here before the axis renders.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			m_clsPal_ListDrawTextBatchCrossPlatform = new List<BatchTextDrawItem>();
		}

		/// <summary>
		/// Reattaches the axis to view A, then links every child object to this axis. Moving to a
		/// different view re-points m_View and marks labels and backgrounds for rebuild. Returns
		/// true when the base or any child reports a change, or when label dimensions still need
		/// recomputing.
		/// </summary>
		internal override bool CascadedEvents( ViewBase A )
		{
			bool bRet = false;
			if ( m_View != A )
			{
				bRet = true;
				m_bNewAxisLabelDimensions = true;
				m_bPal_NewAllAxesBackgrounds = true;
				// A view that is not a ViewPolarBase leaves m_View null.
				m_View = A as ViewPolarBase;
			}
			bRet = base.CascadedEvents( A );
			if ( m_majorTickStyle != null )
			{
				bRet |= m_majorTickStyle.CascadedEvents( this );
			}
			if ( m_minorTickStyle != null )
			{
				bRet |= m_minorTickStyle.CascadedEvents( this );
			}

			if ( m_title != null )
			{
				bRet |= m_title.CascadedEvents( this );
			}

			if ( m_units != null )
			{
				bRet |= m_units.CascadedEvents( this );
			}


			if ( m_majorGrid != null )
			{
				bRet |= m_majorGrid.CascadedEvents( this );
			}
			if ( m_minorGrid != null )
			{
				bRet |= m_minorGrid.CascadedEvents( this );
			}
			if ( m_scaleNib != null )
			{
				bRet |= m_scaleNib.CascadedEvents( this );

			}

			return bRet || m_bNewAxisLabelDimensions;
		}

		/// <summary>
		/// Handles one mouse event as a state machine. It first finds which part of the axis is
		/// under the pointer. Button down while Selecting picks a drag mode, a move turns the
		/// selection into Drag, and each Drag event scrolls, rotates or scales. Returns true when a
		/// drag consumed the event; otherwise it returns whether the mouse state changed. A hidden
		/// axis ignores all events.
		/// </summary>
		internal override bool ProcessMouse( MouseEventArgs e, MouseEventType eventType, MouseContext context, bool bSetState, bool bOtherObjectHit, bool bForce )
		{
			if ( !m_bVisible )
			{
				return false;
			}
			base.ProcessMouse( e, eventType, context, true, bOtherObjectHit, bForce );
			m_prevMouseOverState = m_mouseOverState;
			m_mouseOverState = AxisMouseOverState.None;
			// Hit tests run in priority order: a scale nib wins over the amplitude line, which
			// wins over the angular circle. If another object was already hit, nothing is tested
			// and the axis counts as not under the mouse.
			if ( !bOtherObjectHit )
			{
				if ( m_bAllowMouseScaling && IsMouseOverRect( m_rectScaleNibMin, e ) )
				{
					m_mouseOverState = AxisMouseOverState.ScaleNibMin;
				}
				else if ( m_bAllowMouseScaling && IsMouseOverRect( m_rectScaleNibMax, e ) )
				{
					m_mouseOverState = AxisMouseOverState.ScaleNibMax;
				}
				else if ( m_bDiamAxisLineVisible && IsMouseOverAmplitudeAxis( m_iMouseX, m_iMouseY ) )
				{
					m_mouseOverState = AxisMouseOverState.AmplitudeAxis;
				}
				else if ( m_bAngularAxisCircleVisible && IsMouseOverAngularAxis( m_iMouseX, m_iMouseY ) )
				{
					m_mouseOverState = AxisMouseOverState.AngularAxis;
				}
			}
			if ( m_mouseOverState != AxisMouseOverState.None )
			{
				HandleMouseOver();
			}
			else
			{
				HandleMouseNotOver();
			}
			// Hovering turns Idle into IdleMouseOver, so a later button down can start a
			// selection.
			if ( m_mouseOverState != AxisMouseOverState.None && m_mouseState == MouseItemBase.ObjectMouseState.Idle )
			{
				m_mouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
			}
			if ( m_prevMouseOverState != m_mouseOverState )
			{
				m_bMouseStateChanged = true;
			}
			// Angles are taken around the drawn center with y flipped, because screen y grows
			// downward while Atan2 expects y to grow upward.
			float centerX = m_drawCenter.X;
			float centerY = m_drawCenter.Y;
			if ( m_mouseState == MouseItemBase.ObjectMouseState.Selecting )
			{
				if ( eventType == MouseEventType.ButtonDown )
				{
					double deltaX = m_iMouseDownX - centerX;
					double deltaY = centerY - m_iMouseDownY;
					// A click exactly on the center gives len 0, so the vector is normalized only
					// when it has a length.
					double len = Math.Sqrt( deltaX * deltaX + deltaY * deltaY );
					if ( len > 0 )
					{
						deltaX /= len;
						deltaY /= len;
					}
					// Start values for the drag: the pointer's angle, the current axis angle, and
					// the pointer distance passed through ProjectedLength with its angle from the
					// amplitude axis.
					m_dDragStartAngle = Math.Atan2( deltaY, deltaX );
					m_dOrigAngleAtDragStart = m_dAngularAxisAngle;
					m_dOrigVectorLen = MathRoutines.ProjectedLength( len, m_dDragStartAngle - m_dAmplitudeAxisRenderedAngleRad );
					// The part that was hit decides the drag mode, and scroll and scale modes also
					// snapshot the range. A press over no axis part drops the selection back to
					// IdleMouseOver.
					switch ( m_mouseOverState )
					{
						case AxisMouseOverState.AmplitudeAxis:
							if ( m_bAllowMouseScrolling )
							{
								m_AxisDragMode = AxisDragMode.ScrollAxis;
								m_dMouseOriginalMin = m_dMinAmplitude;
								m_dMouseOriginalMax = m_dMaxAmplitude;
							}
							break;
						case AxisMouseOverState.AngularAxis:
							m_AxisDragMode = AxisDragMode.RotateAxis;
							break;
						case AxisMouseOverState.ScaleNibMin:
							if ( m_bAllowMouseScaling )
							{
								m_AxisDragMode = AxisDragMode.ScaleMin;
								m_dMouseOriginalMin = m_dMinAmplitude;
								m_dMouseOriginalMax = m_dMaxAmplitude;
							}
							break;
						case AxisMouseOverState.ScaleNibMax:
							if ( m_bAllowMouseScaling )
							{
								m_AxisDragMode = AxisDragMode.ScaleMax;
								m_dMouseOriginalMin = m_dMinAmplitude;
								m_dMouseOriginalMax = m_dMaxAmplitude;
							}
							break;
						default:
							m_AxisDragMode = AxisDragMode.None;
							m_mouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
							break;
					}
					m_bMouseStateChanged = true;
					return true;
				}
				// The first move after selecting switches to Drag, which the block below handles
				// in the same call.
				if ( eventType == MouseEventType.Moved )
				{
					m_mouseState = MouseItemBase.ObjectMouseState.Drag;
				}
			}
			if ( m_mouseState == MouseItemBase.ObjectMouseState.Drag )
			{
				double deltaX = m_iMouseX - centerX;
				double deltaY = centerY - m_iMouseY;
				double len = Math.Sqrt( deltaX * deltaX + deltaY * deltaY );
				deltaX /= len;
				deltaY /= len;
				double angle = Math.Atan2( deltaY, deltaX );
				// Swept angle since button down. It is negated for a reversed angular axis because
				// the rendered angle negates the origin there too.
				double angleDelta = angle - m_dDragStartAngle;
				if ( m_bReversed )
				{
					angleDelta = -angleDelta;
				}
				double vectorLen = MathRoutines.ProjectedLength( len, angle - m_dAmplitudeAxisRenderedAngleRad );
				double valueDelta = ( m_dOrigVectorLen - vectorLen ) * ( m_dMouseOriginalMax - m_dMouseOriginalMin ) / m_rectAxisLine.Width;
				if ( m_bAmplitudeReversed )
				{
					valueDelta = -valueDelta;
				}
				// With snapping on, the delta is rounded to the major division interval before it
				// is applied.
				if ( m_bMouseDragSnapToDiv )
				{
					valueDelta = ChartTools.RoundToNearestInterval( valueDelta, m_dMajorDivMagnitude );
				}
				// The drag's range changes are the user's input, so they raise RangeChanged.
				m_bUserInput = true;
				switch ( m_AxisDragMode )
				{
					case AxisDragMode.ScrollAxis:
						if ( m_bAllowMouseScrolling )
						{
							m_dMinAmplitude = m_dMouseOriginalMin + valueDelta;
							MaxAmplitude = m_dMouseOriginalMax + valueDelta;
						}
						break;
					case AxisDragMode.RotateAxis:
						// Rotation goes through AngleOrigin in degrees, so the wrap, the rendered
						// angle update and the notification all happen there.
						AngleOrigin = MathRoutines.RadiansAsDegrees( m_dOrigAngleAtDragStart + angleDelta );
						break;
					case AxisDragMode.ScaleMin:
						// A reversed scale nib flips the sign so the bound moves in the nib's own
						// direction.
						if ( m_scaleNib.m_bReversed )
						{
							valueDelta = -valueDelta;
						}
						if ( m_bAllowMouseScaling )
						{
							MinAmplitude = m_dMouseOriginalMin + valueDelta;
						}
						break;
					case AxisDragMode.ScaleMax:
						if ( m_scaleNib.m_bReversed )
						{
							valueDelta = -valueDelta;
						}
						if ( m_bAllowMouseScaling )
						{
							MaxAmplitude = m_dMouseOriginalMax + valueDelta;
						}
						break;
					case AxisDragMode.None:
						break;
				}
				// Cleared right away so later range changes that are not part of a drag do not
				// raise RangeChanged.
				m_bUserInput = false;
				m_bMouseStateChanged = true;
				return true;
			}
			// After release the state stays Release while the pointer is still over the axis. In
			// any state other than Drag or Release, the drag mode is ended.
			if ( m_mouseState == MouseItemBase.ObjectMouseState.Release )
			{
				if ( m_mouseOverState == AxisMouseOverState.None )
				{
					m_mouseState = MouseItemBase.ObjectMouseState.Idle;
				}
			}
			else
			{
				m_AxisDragMode = AxisDragMode.None;
				if ( m_mouseOverState == AxisMouseOverState.None )
				{
					m_mouseState = MouseItemBase.ObjectMouseState.Idle;
				}
			}
			// Without a drag, the result is whether the mouse state differs from m_prevMouseState.
			return m_mouseState != m_prevMouseState;
		}



		/// <summary>
		/// Convert a value to a screen position
		/// </summary>
		public override PointFloat ValueToCoord(IPointRound Point, bool UseDip = true)
		{
			// The round-axis overload casts to IPointPolar, so a point of another type throws
			// InvalidCastException.
			return ValueToCoord((IPointPolar)Point, UseDip);
		}

		/// <summary>
		/// Convert a value to a screen position
		/// </summary>
		public PointFloat ValueToCoord(IPointPolar point, bool useDip = true)
		{
			// Example: diameter 200 px and a 20 % inner ring give innerRadius 100 * 20 / 100 = 20.
			// With range 0..10, deltaAmplitude is (100 - 20) / 10 = 8 px per unit.
			PointFloat result = new PointFloat();
			double innerRadius = m_drawDiam / 2.0 * m_innerCircleRadiusPercentage / 100.0;
			double deltaAmplitude = (m_drawDiam / 2.0 - innerRadius) / (m_dMaxAmplitude - m_dMinAmplitude);
			float x;
			float y;
			PointPolarToCoordUI(point.Angle, point.Amplitude, innerRadius, deltaAmplitude, out x, out y, useDip);
			result.X = x;
			result.Y = y;
			return result;
		}

		/// <summary>
		/// Same ring geometry as ValueToCoord, split out so callers converting many points compute
		/// it once and pass it to PointPolarToCoordUI.
		/// </summary>
		internal void CalcInnerRadiusAndDeltaAmplitude(out double innerRadius, out double deltaAmplitude)
		{
			double radiusTotal = m_drawDiam / 2.0;
			innerRadius = radiusTotal * m_innerCircleRadiusPercentage / 100.0;
			double effectiveRadius = radiusTotal - innerRadius;
			deltaAmplitude = effectiveRadius / (m_dMaxAmplitude - m_dMinAmplitude);
		}

		/// <summary>
		/// Convert a polar coordinate within axis' coordinate system to a cartesian coordinate within plot area.
		/// </summary>
		internal void PointPolarToCoordUI(double angle, double amplitude, double innerRadius, double deltaAmplitude,
			out float x, out float y, bool useDip = true)
		{
		    // Radius from amplitude, using the ring from the example above: amplitude 2 gives 20 +
		    // 2 * 8 = 36 px, or 20 + (10 - 2) * 8 = 84 px when amplitude is reversed.
		    double r;
			if ( m_bAmplitudeReversed )
			{
				r = innerRadius + ( m_dMaxAmplitude - amplitude ) * deltaAmplitude;
			}
			else
			{
				r = innerRadius + ( amplitude - m_dMinAmplitude ) * deltaAmplitude;
			}
		    // The angle arrives in degrees and is offset by the rendered angular origin; a
		    // reversed axis negates it so values run clockwise.
		    double angleRad;
			if ( m_bReversed )
			{
				angleRad = -Extensions.Extensions.DegToRad( angle ) + m_dAngularAxisRenderedAngleRad;
			}
			else
			{
				angleRad = Extensions.Extensions.DegToRad( angle ) + m_dAngularAxisRenderedAngleRad;
			}

			// Screen y is center minus the sine term, so increasing angles turn counterclockwise
			// on screen. With DIP on, pixels are divided by the DPI factors, so x = 150 with a
			// factor of 1.5 becomes 100.
			PointFloat dip = useDip ? new PointFloat( DpiHelper.DpiXFactor, DpiHelper.DpiYFactor ) : new PointFloat( 1, 1 );
			x = (float)( m_drawCenter.X + r * Math.Cos( angleRad ) ) / dip.X;
			y = (float)( m_drawCenter.Y - r * Math.Sin( angleRad ) ) / dip.Y;
		}

		/// <summary>
		/// Convert a polar coordinate within axis' coordinate system to a cartesian coordinate within plot area.
		/// </summary>
		internal Arction.RenderingDefinitions.PointFloat PointPolarToCoordUI(double angle, double amplitude, bool useDIP = false)
		{
			// This overload takes the angle in radians and converts it to degrees for
			// ValueToCoord. DIP scaling is off by default here, unlike in ValueToCoord.
			PointFloat px = ValueToCoord(new PointPolar(Extensions.Extensions.RadToDeg(angle), amplitude, null), useDIP);
			return ExtensionsClass.CastToRF(px);
		}

		/// <summary>
		/// Converts a cartesian coordinate to polar coordinate
		/// </summary>
		public PointPolar CoordToValue( PointFloat Coord, bool UseDip = true )
		{
			// CoordUIToPointPolar reads the chart's DPI scale, so without a chart a NaN point is
			// returned instead.
			if ( m_Chart == null )
			{
				return new PointPolar( double.NaN, double.NaN, null );
			}
			PointPolar xy = new PointPolar( null );

		    double radius = m_drawDiam / 2.0;
			double angle, amplitude;
			CoordUIToPointPolar( Coord.X, Coord.Y, radius, out angle, out amplitude, UseDip );
			xy.AngleRad = angle;
			xy.Amplitude = amplitude;
			return xy;
		}

		/// <summary>
		/// Converts a cartesian coordinate to polar coordinate
		/// </summary>
		public void	CoordToValue( int x, int y, out double angle, out double amplitude, bool UseDip = true)
		{
			// Converts the radians from CoordUIToPointPolar to degrees; the PointPolar overload
			// instead stores radians through AngleRad.
			double angleRad;
			CoordUIToPointPolar( x, y, m_drawDiam / 2.0, out angleRad, out amplitude, UseDip );
			angle = MathRoutines.RadiansAsDegrees( angleRad );
		}

		/// <summary>
		/// Convert a cartesian coordinate to polar coordinate within axis' coordinate system.
		/// </summary>
		internal void CoordUIToPointPolar(double x, double y, double radius, out double angle, out double amplitude, bool useDip = true)
		{
			// Inverse of PointPolarToCoordUI: input is multiplied by the chart's DPI scale, then
			// measured from the drawn center with y flipped.
			PointFloat dip = useDip ? new PointFloat(m_Chart.DpiScaleX, m_Chart.DpiScaleY) : new PointFloat(1, 1);
			double deltaX = x * dip.X - m_drawCenter.X;
			double deltaY = m_drawCenter.Y - y * dip.Y;
			double len = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
			deltaX /= len;
			deltaY /= len;
			angle = Math.Atan2(deltaY, deltaX);

			// Removes the rendered origin, and undoes the reversal when the angular axis is
			// reversed.
			if (m_bReversed)
			{
				angle = -angle + m_dAngularAxisRenderedAngleRad;
			}
			else 
			{
				angle = angle - m_dAngularAxisRenderedAngleRad;
			}
			// Brings angles outside 0..2π into that range. The double modulo also handles
			// negatives, so -π/2 becomes 3π/2.
			if (angle < 0 || 2 * Math.PI < angle)
			{
				double twoPI = 2 * Math.PI;
				angle = (angle % twoPI + twoPI) % twoPI;
			}

			// Amplitude comes from the distance beyond the inner ring times range per pixel.
			// Example: radius 100, 20 % ring, range 0..10 and distance 60 px give 0 + (60 - 20) *
			// 10 / 80 = 5. A point inside the ring yields a value below the minimum, or above the
			// maximum when reversed.
			double innerRadius = radius * m_innerCircleRadiusPercentage / 100.0;
			double radiusRemaining = radius - innerRadius;

			if (m_bAmplitudeReversed)
			{
				amplitude = m_dMaxAmplitude - (len - innerRadius) * (m_dMaxAmplitude - m_dMinAmplitude) / radiusRemaining;
			}
			else
			{
				amplitude = m_dMinAmplitude + (len - innerRadius) * (m_dMaxAmplitude - m_dMinAmplitude) / radiusRemaining;
			}
		}


		/// <summary>
		/// Convert this to a string
		/// </summary>
		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// The title's angular point holds an angle in radians (X) and an amplitude (Y). For a
		/// title owned by a Sector, the sector's begin angle is added before conversion and the
		/// sector title's pixel offset after it. The conversion runs without DIP scaling, then the
		/// title's own screen offset is added.
		/// </summary>
		internal override Arction.RenderingDefinitions.PointFloat CalcTitleScreenPosition(BorderedFilledTitle title)
		{
			double angle = title.m_pointAngular.X;

			Sector sector = title.m_owner as Sector;
			if (sector != null)
			{
				angle += sector.m_dBeginAngle;
			}

			Arction.RenderingDefinitions.PointFloat result = ExtensionsClass.CastRF(ValueToCoord(
                new PointPolar(Extensions.Extensions.RadToDeg(angle), title.m_pointAngular.Y, null),
				false));

			result.X += title.ScreenOffsetX;
			result.Y += title.ScreenOffsetY;

			// also apply title offset
			if (sector != null)
			{
				result.X += sector.m_title.m_pointOffset.X;
				result.Y += sector.m_title.m_pointOffset.Y;
			}
			return result;
		}


		/// <summary>
		/// PaddingPixels is the inner ring radius as a fraction of the diameter: 20 % of the radius
		/// gives 20 / 200 = 0.1. Without a major tick style it reports width 1, color 0 and tick
		/// length 5.
		/// </summary>
		internal override AxisInternalInformation	CoreData()
		{
			return new AxisInternalInformation
				{
					TickMarkEnabled = m_bAngularTicksVisible,
					WidthInPixels = m_majorTickStyle != null ? m_majorTickStyle.TickMarkWidth : 1,
					ColorARGB = m_majorTickStyle != null ? m_majorTickStyle.m_color.ToArgb() : 0,
					TickLengthInPixels = m_majorTickStyle != null ? m_majorTickStyle.m_iLineLength : 5,
					PaddingPixels = m_innerCircleRadiusPercentage / 200.0f,
					tickMarkOutward = true,
					TicksAlignment = Alignment.Near, 
				};
		}

		/// <summary>
		/// Returns 0 when no major tick style is set.
		/// </summary>
		internal override int						CoreCalcCalcTickLength()
		{
			if (m_majorTickStyle == null)
			{
				return 0;
			}
			return m_majorTickStyle.m_iLineLength;
		}

		#region Public Properties

		/// <summary>An event for when range has changed.</summary>
		[Description("Range has changed.")]
		[field: NonSerialized]
		public event RangeChangedEventHandler RangeChanged;

		/// <summary>
		/// The delegate to use for handlers that receive the RangeChanged event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the RangeChanged event.")]
		public delegate void RangeChangedEventHandler(object sender, RangeChangedPolarEventArgs e);

		/// <summary>An event for when custom amplitude string needs to be supplied.</summary>
		[Description("Event to format amplitude as a custom string.")]
		public event SupplyCustomAmplitudeStringEventHandler SupplyCustomAmplitudeString;
		/// <summary>
		/// The delegate to use for handlers that receive the SupplyCustomAmplitudeString event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the SupplyCustomAmplitudeString event.")]
		public delegate void SupplyCustomAmplitudeStringEventHandler(object sender, SupplyCustomAmplitudeStringEventArgs e);

		/// <summary>Inner margin between this and the next axis.</summary>
		[Description("Inner margin between this and the next axis.")]
		[DefaultValue(5)]
		public int MarginInner
		{
			get
			{
				return m_iMarginInner;
			}
			set
			{
				// Listeners are notified only when SetMargin_Inner reports a real change.
				if (SetMargin_Inner(value))
				{
					NotifyChildChanged(this, this, 0x400, null);
				}
			}
		}

		/// <summary>Enable axis scrolling by mouse.</summary>
		[Description("Enable axis scrolling by mouse.")]
		[DefaultValue(true)]
		public bool MouseScrolling
		{
			get
			{
				return this.m_bAllowMouseScrolling;
			}
			set
			{
				// Read by ProcessMouse when choosing and applying the scroll mode, so a change
				// affects the next drag.
				this.m_bAllowMouseScrolling = value;
				NotifyChildChanged(this, this, 0, "");
			}
		}


		/// <summary>Angular axis is reversed</summary>
		[Description("Angular axis is reversed.")]
		[DefaultValue(false)]
		public bool AngularReversed
		{
			get
			{
				return m_bReversed;
			}
			set
			{
				// The angular direction feeds the rendered angles, so these are recomputed before
				// listeners are notified.
				m_bReversed = value;
				UpdatePlotBoxMeasurements();
				NotifyChildChanged(this, this, 0x400, null);
			}
		}

		/// <summary>Amplitude axis is reversed.</summary>
		[Description("Amplitude axis is reversed.")]
		[DefaultValue(false)]
		public bool AmplitudeReversed
		{
			get
			{
				return m_bAmplitudeReversed;
			}
			set
			{
				m_bAmplitudeReversed = value;
				NotifyChildChanged(this, this, 0x400, null);
			}
		}

		/// <summary>Minimum axis value.</summary>
		[Description("Minimum axis value.")]
		[DefaultValue(typeof(double), "0")]
		public double MinAmplitude
		{
			get
			{
				return m_dMinAmplitude;
			}
			set
			{
				// A minimum too close to or above the maximum is clamped to max - cdMinRange, so
				// the range never collapses.
				if ( value <= m_dMaxAmplitude - cdMinRange )
				{
					m_dMinAmplitude = value;
				}
				else
				{
					m_dMinAmplitude = m_dMaxAmplitude - cdMinRange;
				}
				// Example for range 0..10 with 5 divisions (magnitude 2), minimum set to 2:
				// keeping the count gives magnitude (10 - 2) / 5 = 1.6; keeping the magnitude
				// gives (int)(8 / 2) = 4 divisions, and a fraction is truncated.
				if ( m_bKeepDivCount )
				{
					m_dMajorDivMagnitude = ( m_dMaxAmplitude - m_dMinAmplitude ) / m_iGridDivCount;
				}
				else
				{
					m_iGridDivCount = (int)( ( m_dMaxAmplitude - m_dMinAmplitude ) / m_dMajorDivMagnitude );
				}
				// A RangeChanged handler may cancel rendering, which adds the 0x8000 flag to the
				// change notice.
				bool CancelRendering = false;
				OnRangeChanged(ref CancelRendering);
				uint iChanges = 0x400;
				if (CancelRendering)
				{
					iChanges |= 0x8000U;
				}
				NotifyChildChanged(this, this, iChanges, "");
			}
		}

		/// <summary>
		/// Controls the chart's inner circle diameter as percentage of the full diameter.
		/// </summary>
		[Description("Inner circle radius as percentage of full circle.")]
		[DefaultValue(0)]
		public int InnerCircleRadiusPercentage
		{
			get { return m_innerCircleRadiusPercentage; }
			set
			{
				// Clamped to 0..100, so -5 becomes 0 and 150 becomes 100.
				int val = 0 <= value ? value : 0;
				val = 100 < val ? 100 : val;
				this.m_innerCircleRadiusPercentage = val;
				NotifyChildChanged(this, this, 0x400, "");
			}
		}

		/// <summary>Maximum axis value.</summary>
		[Description("Maximum axis value.")]
		[DefaultValue(typeof(double), "10")]
		public double MaxAmplitude
		{
			get
			{
				return m_dMaxAmplitude;
			}
			set
			{
				// Mirrors MinAmplitude: a maximum too close to or below the minimum is raised to
				// min + cdMinRange.
				if ( value >= m_dMinAmplitude + cdMinRange )
				{
					m_dMaxAmplitude = value;
				}
				else
				{
					m_dMaxAmplitude = m_dMinAmplitude + cdMinRange;
				}
				if ( m_bKeepDivCount )
				{
					m_dMajorDivMagnitude = ( m_dMaxAmplitude - m_dMinAmplitude ) / m_iGridDivCount;
				}
				else
				{
					m_iGridDivCount = (int)( ( m_dMaxAmplitude - m_dMinAmplitude ) / m_dMajorDivMagnitude );
				}
				bool CancelRendering = false;
				OnRangeChanged(ref CancelRendering);
				uint iChanges = 0x400;
				if (CancelRendering)
				{
					iChanges |= 0x8000U;
				}
				NotifyChildChanged(this, this, iChanges, "");
			}
		}

		/// <summary>Major division ticks style.</summary>
		[Description("Major division ticks style.")]
		public AxisTickStyleRound MajorDivTickStyle
		{
			get
			{
				return m_majorTickStyle;
			}
			set
			{
				Object_TickMarkStyleMajor( value );
				NotifyChildChanged(this, this, 0x400, "");
			}
		}

		/// <summary>Minor division ticks style.</summary>
		[Description("Minor division ticks style.")]
		public AxisTickStyleRound MinorDivTickStyle
		{
			get
			{
				return m_minorTickStyle;
			}
			set
			{
				Object_TickMarkStyleMinor( value );
				NotifyChildChanged(this, this, 0x400, "");
			}
		}

		/// <summary>Minor division count.</summary>
		[Description("Minor division count.")]
		[DefaultValue(5)]
		public int MinorDivCount
		{
			get
			{
				return m_iMinorDivCount;
			}
			set
			{
				// Zero and negative counts are ignored without a notice.
				if (value > 0)
				{
					m_iMinorDivCount = value;
					NotifyChildChanged(this, this, 0x400, "");
				}
			}
		}

		/// <summary>Magnitude of a major division tick.</summary>

		[Description("Major tick interval (units / div).")]
		[DefaultValue(typeof(double), "1")]
		public double MajorDiv
		{
			get
			{
				return m_dMajorDivMagnitude;
			}
			set
			{
				// Non-positive magnitudes are replaced by 0.0001.
				if ( value <= 0 )
				{
					value = 0.0001;
				}
				double aux = m_dMajorDivMagnitude;
				m_dMajorDivMagnitude = value;
				// Keeping the count scales both bounds by the new magnitude over the old one.
				// Example: magnitude 2 to 4 with range 0..10 gives max 20 and min 0, and the
				// MinAmplitude setter then recomputes the magnitude as 20 / 5 = 4 and sends the
				// notice. Otherwise the count is recomputed and truncated.
				if ( m_bKeepDivCount )
				{
					m_dMaxAmplitude = ( m_dMajorDivMagnitude / aux * m_dMaxAmplitude );
					MinAmplitude = ( m_dMajorDivMagnitude / aux * m_dMinAmplitude );
				}
				else
				{
					m_iGridDivCount = (int)( ( m_dMaxAmplitude - m_dMinAmplitude ) / m_dMajorDivMagnitude );
					NotifyChildChanged(this, this, 0x400, "");
				}
			}
		}

		/// <summary>Major division count.</summary>

		[Description("Major division count.")]
		[DefaultValue(5)]
		public int MajorDivCount
		{
			get
			{
				return m_iGridDivCount;
			}
			set
			{
				// Zero and negative counts are ignored; otherwise the magnitude follows the range,
				// so 0..10 with 4 divisions gives 2.5.
				if ( value > 0 )
				{
					m_iGridDivCount = value;
					m_dMajorDivMagnitude = ( m_dMaxAmplitude - m_dMinAmplitude ) / value;
					NotifyChildChanged(this, this, 0x400, "");
				}
			}
		}

		/// <summary>Adds extra rotation to all axes.</summary>
		[Description("Axis' angle offset from original estimate.")]
		[DefaultValue(typeof(double), "0")]
		public double	AngleOrigin
		{
			get
			{
				return m_dAngleOriginUI;
			}
			// UI sets 0-360
			set
			{
				// Stored as given for the UI, converted to radians and wrapped by one full turn,
				// so 400° becomes 40° in m_dAngularAxisAngle while AngleOrigin still returns 400.
				m_dAngleOriginUI = value;
				m_dAngularAxisAngle = MathRoutines.DegreesAsRadians( value );
				if ( m_dAngularAxisAngle < -2 * Math.PI )
				{
					m_dAngularAxisAngle = m_dAngularAxisAngle + 2 * Math.PI;
				}
				else if ( ( 2 * Math.PI ) < m_dAngularAxisAngle )
				{
					m_dAngularAxisAngle = m_dAngularAxisAngle - 2 * Math.PI;
				}
				UpdatePlotBoxMeasurements();
				NotifyChildChanged(this, this, 0x400, null);
			}
		}


		/// <summary>Adds extra rotation to amplitude axis line and label positions.</summary>
		[Description("Amplitude axis angle.")]
		[DefaultValue(typeof(double), "0")]
		public double	AmplitudeAxisAngle
		{
			// UI sets 0-360
			get
			{
				return m_dAmplitudeAxisDeltaAngleUI;
			}
			set
			{
				// Same conversion and one-turn wrap as AngleOrigin, and then the rendered angles
				// are refreshed.
				m_dAmplitudeAxisDeltaAngleUI = value;
				m_dAmplitudeAxisAngle = MathRoutines.DegreesAsRadians( value );
				if ( m_dAmplitudeAxisAngle < -2 * Math.PI )
				{
					m_dAmplitudeAxisAngle = m_dAmplitudeAxisAngle + 2 * Math.PI;
				}
				else if ( ( 2 * Math.PI ) < m_dAmplitudeAxisAngle )
				{
					m_dAmplitudeAxisAngle = m_dAmplitudeAxisAngle - 2 * Math.PI;
				}
				UpdatePlotBoxMeasurements();
				NotifyChildChanged(this, this, 1024U, null);
			}
		}

		/// <summary>This defines should the amplitude axissector defined with amplitude axis angle be backed to the angular axis angle or keep being fixed.</summary>
		[Description("Amplitude axis angle type")]
		[DefaultValue( typeof( AxisAngleType ), "Relative" )]
		public AxisAngleType AmplitudeAxisAngleType
		{
			get
			{
				return m_eAmplitudeAxisAngleType;
			}
            set
			{
				// Switching between Relative and Absolute changes how the amplitude axis angle is
				// combined, so the rendered angles are recomputed.
				m_eAmplitudeAxisAngleType = value;
				UpdatePlotBoxMeasurements();
				NotifyChildChanged(this, this, 0x400, null);
			}
		}

		/// <summary>Grid at major divisions.</summary>
		[Description("Grid at major divisions.")]
		public GridOptionsRound MajorGrid
		{
			get
			{
				return m_majorGrid;
			}
			set
			{
				// Object_MajorGrid swaps and links the instance, and the notice follows even when
				// the same grid is set again.
				Object_MajorGrid( value );
				NotifyChildChanged(this, this, 0x400, "");
			}
		}

		/// <summary>Grid at minor divisions.</summary>
		[Description("Grid at minor divisions.")]
		public GridOptionsRound MinorGrid
		{
			get
			{
				return m_minorGrid;
			}
			set
			{
				Object_MinorGrid( value );
				NotifyChildChanged(this, this, 0x400, "");
			}
		}

		/// <summary>Show amplitude axis.</summary>
		[Description("Show amplitude axis.")]
		[DefaultValue(true)]
		public bool AmplitudeAxisLineVisible
		{
			get
			{
				return m_bDiamAxisLineVisible;
			}
			set
			{
				// This flag also gates hit testing of the amplitude line in ProcessMouse, so a
				// hidden line cannot be dragged.
				m_bDiamAxisLineVisible = value;
				NotifyChildChanged(this, this, 0, "");
			}
		}

		/// <summary>Amplitude labels visible.</summary>
		[Description("Amplitude labels visible.")]
		[DefaultValue(true)]
		public bool AmplitudeLabelsVisible
		{
			get
			{
				return m_bAmplitudeLabelsVisible;
			}
			set
			{
				m_bAmplitudeLabelsVisible = value;
				NotifyChildChanged(this, this, 0x400, "");
			}
		}

		/// <summary>
		/// Enable mouse drag snap amplitude axis to major divison marks.
		/// AxisPolar->KeepDivCountOnRangeChange is always false when this is true
		/// </summary>
		[Description("Enable axis scrolling or scaling with mouse snaps to divisions.")]
		[DefaultValue(false)]
		public bool MouseDragSnapToDiv
		{
			get
			{
				return this.m_bMouseDragSnapToDiv;
			}
			set
			{
				this.m_bMouseDragSnapToDiv = value;
				// Turning snap on turns keep-count off, so snapped drags keep the division
				// magnitude fixed.
				if ( m_bMouseDragSnapToDiv )
				{
					KeepDivCountOnRangeChange = false;
				}
				NotifyChildChanged(this, this, 0, "");
			}
		}

		/// <summary>Keeps division count instead of division magnitude, when axis min or max is changed.</summary>
		[Description("Keeps division count instead of division magnitude, when axis min or max is changed.")]
		[DefaultValue(true)]
		public bool KeepDivCountOnRangeChange
		{
			get
			{
				return m_bKeepDivCount;
			}
			set
			{
				m_bKeepDivCount = value;
				// Turning keep-count on turns snap off. The nested setter only sets false, so the
				// two setters do not call each other back and forth.
				if ( m_bKeepDivCount )
				{
					MouseDragSnapToDiv = false;
				}
				NotifyChildChanged(this, this, 0x400, "");
			}
		}

		/// <summary>Defines if the axis shares the same space with the previous axis.</summary>
		[Description("Defines if the axis shares the same space with the previous axis.")]
		[DefaultValue(false)]
		public bool UsePreviousAxisDiameter
		{
			get
			{
				return m_bUsePrevAxisDiam;
			}
			set
			{
				// Notifies only when Set_UsePrevAxisDiam reports a change.
				if ( Set_UsePrevAxisDiam( value ) )
				{
					NotifyChildChanged(this, this, 0x400, "");
				}
			}
		}

		/// <summary>Defines if the angular axis ticks are shown or not.</summary>
		[Description("Defines if the angular axis ticks are shown or not.")]
		[DefaultValue(true)]
		public bool AngularTicksVisible
		{
			get
			{
				return m_bAngularTicksVisible;
			}
			set
			{
				// Notifies only on a change, with no change flags, since Set_AngularTicksVisible
				// already marked the backgrounds.
				if ( Set_AngularTicksVisible( value ) )
				{
					NotifyChildChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>Offset to the labels angle.</summary>
		[Description("Offset of the axis labels angle.")]
		[DefaultValue(0)]
		public double AmplitudeLabelsAngle
		{
			get
			{
				return m_dAmplitudeLabelsAngle;
			}
			set
			{
				// Notifies only on a change; Set_AngleOffset has already marked the label
				// dimensions.
				if ( Set_AngleOffset( value ) )
				{
					NotifyChildChanged(this, this, 0, "");
				}
			}
		}


		#endregion

		#region Fields the polar axis uses, written for this build from their uses
		/// <summary>Where the mouse is over the axis (this axis tells its parts apart more finely than the base).</summary>
		[NonSerialized]
		internal new AxisMouseOverState m_mouseOverState = AxisMouseOverState.None;
		/// <summary>
		/// Mouse-over state from the previous event; ProcessMouse compares it with the new one to
		/// set m_bMouseStateChanged.
		/// </summary>
		[NonSerialized]
		internal AxisMouseOverState m_prevMouseOverState = AxisMouseOverState.None;
		[NonSerialized]
		internal MouseItemBase.ObjectMouseState m_prevMouseState;
		/// <summary>
		/// Current drag operation, chosen at button down and reset to None when a non-drag event
		/// arrives outside Release.
		/// </summary>
		[NonSerialized]
		internal AxisDragMode m_AxisDragMode = AxisDragMode.None;
		/// <summary>
		/// Dirty flags raised by setters and cleanup so the render pass knows what to rebuild.
		/// </summary>
		[NonSerialized]
		internal bool m_bNewAxisLabelDimensions = true;
		[NonSerialized]
		internal bool m_bPal_NewAllAxesBackgrounds = true;
		[NonSerialized]
		internal bool m_bPal_NewShared = true;
		/// <summary>
		/// ProcessMouse sets it only around its drag range changes; OnRangeChanged raises
		/// RangeChanged only while it is true.
		/// </summary>
		[NonSerialized]
		internal bool m_bUserInput;
		[NonSerialized]
		internal object m_objPal_BatchGrid;
		[NonSerialized]
		internal object m_objPal_BatchLines;
		[NonSerialized]
		internal List<DrawData> m_objPal_BatchMajorTicks = new List<DrawData>();

		/// <summary>The mouse state under the name this axis reads it by.</summary>
		internal MouseItemBase.ObjectMouseState m_mouseState
		{
			get { return LO; }
			set { LO = value; }
		}

		/// <summary>The mouse state changed during the event.</summary>
		internal bool m_bMouseStateChanged
		{
			get { return NO; }
			set { NO = value; }
		}

		/// <summary>
		/// Mouse position at button down, which ProcessMouse uses to measure the drag start angle.
		/// </summary>
		internal int m_iMouseDownX
		{
			get { return MouseDownX; }
		}

		internal int m_iMouseDownY
		{
			get { return MouseDownY; }
		}

		/// <summary>The angular axis's own angle (its origin) in radians; JJE applies it.</summary>
		internal double SWB
		{
			// Writing SWB does not refresh the rendered angles; JJE has to be called afterwards.
			get { return m_dAngularAxisAngle; }
			set { m_dAngularAxisAngle = value; }
		}

		/// <summary>Applies the axis angles to the rendered angles.</summary>
		internal void JJE()
		{
			UpdatePlotBoxMeasurements();
		}

		/// <summary>A polar value (angle in radians, amplitude) to screen coordinates.</summary>
		internal Arction.RenderingDefinitions.PointFloat PJE(double angleRad, double amplitude, bool useDIP = false)
		{
			// Takes the angle in radians and returns screen coordinates without DIP scaling by
			// default.
			return PointPolarToCoordUI(angleRad, amplitude, useDIP);
		}

		/// <summary>The ring's inner radius and pixels per amplitude unit (for PJE).</summary>
		internal void OJE(out double innerRadius, out double deltaAmplitude)
		{
			// Returns the ring geometry that the degree-based PJE overload expects.
			CalcInnerRadiusAndDeltaAmplitude(out innerRadius, out deltaAmplitude);
		}

		/// <summary>A polar value (angle in degrees, amplitude) to screen coordinates with the ring from OJE.</summary>
		internal void PJE(double angle, double amplitude, double innerRadius, double deltaAmplitude, out float x, out float y, bool useDip = true)
		{
			// Takes degrees, uses a ring from OJE, and applies DIP scaling by default.
			PointPolarToCoordUI(angle, amplitude, innerRadius, deltaAmplitude, out x, out y, useDip);
		}

		/// <summary>The amplitude range.</summary>
		internal void GetRange(out double minimum, out double maximum)
		{
			// Returns both bounds as stored, with no clamping or notification.
			minimum = m_dMinAmplitude;
			maximum = m_dMaxAmplitude;
		}

		/// <summary>A polar value (angle in degrees, amplitude) to screen coordinates (the annotations' name).</summary>
		internal void GetScreenCoordsFromPolarValues(double angle, double amplitude, double rangeMin, double rangeMax, out float x, out float y, bool useDip = true)
		{
			double innerRadius;
			double deltaAmplitude;
			// The ring geometry is recomputed on each call from the current diameter and range.
			CalcInnerRadiusAndDeltaAmplitude(out innerRadius, out deltaAmplitude);
			PointPolarToCoordUI(angle, amplitude, innerRadius, deltaAmplitude, out x, out y, useDip);
		}

		/// <summary>Screen coordinates to a polar value (angle in radians, amplitude) for the radius (the annotations' name).</summary>
		internal void GetPolarValuesFromScreenCoords(int x, int y, double radius, out double angleRad, out double amplitude, bool useDip = true)
		{
			// Converts with the given radius instead of the drawn one, and returns the angle in
			// radians.
			CoordUIToPointPolar(x, y, radius, out angleRad, out amplitude, useDip);
		}

		/// <summary>The drawn diameter in pixels, under the names the chart's drawing code and the annotations read it by.</summary>
		internal double m_dPixelsRadiusOuter
		{
			// Returns m_drawDiam, the full drawn diameter.
			get { return m_drawDiam; }
		}

		internal double m_dRadiusDrawingRenderedInPixels
		{
			get { return m_drawDiam; }
		}

		/// <summary>Screen coordinates to a polar value (angle in radians, amplitude) for the given radius.</summary>
		internal void QJE(double x, double y, double radius, out double angleRad, out double amplitude, bool useDip = true)
		{
			// Same conversion as GetPolarValuesFromScreenCoords, but accepts fractional
			// coordinates.
			CoordUIToPointPolar(x, y, radius, out angleRad, out amplitude, useDip);
		}
		#endregion
	}
}

/*
 * Base class for polar chart axes. It holds the amplitude range, the angle origin, division
 * settings and the child style objects: titles, tick styles, grids and the drag nib. Public
 * property setters write fields and then call ChildPropertyChanged, which flags the axis and
 * angular grid for rebuild and forwards invalidation flags to the base node. ValueToCoord and
 * CoordToValue convert between polar values and screen pixels around m_drawCenter. HandleMouse
 * classifies what is under the cursor, snapshots range and angle when a press starts, and applies
 * drag deltas through the same setters, so range events and invalidation also fire during mouse
 * edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Arction.LightningChartUltimate.Axes
{
	/// <summary>
	/// Fields marked NonSerialized are transient caches or runtime state, and OnDeserialized
	/// rebuilds what is needed from the serialized fields.
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[DescriptionAttribute("Base class for polar axes.")]
	[Serializable]
	public class AxisPolarBase : MouseMoveItem
	{
		#region Comprimize assembly
		private const string info = "paTu";
		#endregion

		#region Constants
		/// <summary>
		/// Smallest allowed gap between minimum and maximum amplitude. SetRange and the
		/// MinAmplitude and MaxAmplitude setters keep max - min at least this large, so the range
		/// divisions in ValueToCoord, CoordToValue and the division math are never by zero. For
		/// example, SetRange(0, 0) ends with max = 1E-300.
		/// </summary>
		protected const double	cdMinRange				= 1E-300;
		#endregion

		#region Construction / Initialization / Destruction

		/// <summary>
		/// Neither constructor body creates the default child objects; Construct does that, so
		/// fields such as m_scaleNib stay null until it runs.
		/// </summary>
		protected AxisPolarBase() : base()
		{
		}

		protected AxisPolarBase(IChartNode owner) : base(owner)
		{
		}

		/// <summary>
		/// Runs after deserialization. Child objects are re-parented to this axis, geometry is
		/// flagged for rebuild, and range events are re-enabled. m_dAngleOrigin is NonSerialized,
		/// so it is recomputed in radians from the serialized degree value. Unlike the AngleOrigin
		/// setter, this recomputation does not wrap the angle.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context) 
		{
			this.SetSubNodeOwners(this);
			m_bUpdateAxis = true;
			m_bUpdateAxisGridAngular = true;
			m_bCanFireEventRangeChanged = true;
			m_dAngleOrigin = MathRoutines.DegreesAsRadians(m_dAngleOriginUI);
		}
	
		~AxisPolarBase()
		{
			this.Dispose();
		}

		/// <summary>
		/// Base cleanup runs first. Then the label font and the two title objects are disposed and
		/// set to null, so a repeated call skips them.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			
			// Dispose managed resources.
			if(this.m_labelsFont != null)
			{
				this.m_labelsFont.Dispose();
				this.m_labelsFont = null;
			}
			if(this.m_title != null)
			{
				this.m_title.Dispose();
				this.m_title = null;
			}
			if(this.m_units != null)
			{
				this.m_units.Dispose();
				this.m_units = null;
			}
		}

		private void SetLabelsFontDefault()
		{
			// Default label font is 9 pt generic sans serif, regular style.
			this.m_labelsFont = new Font(System.Drawing.FontFamily.GenericSansSerif, 9, System.Drawing.FontStyle.Regular);
		}

		private void SetTitleDefault()
		{
			// The title sits at angle 0 with a 50 percent radial offset and bottom alignment. Its
			// shadow color is derived from the title color and translucent black through
			// CalcGradient, but the shadow style starts Off.
			this.m_title = new Arction.LightningChartUltimate.Titles.PolarAxisTitle(this);
			this.m_title.m_strTitleText				= Strings.Get(908);
			this.m_title.m_dAngle					= 0;
			this.m_title.m_font						= new Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
			this.m_title.m_color					= DefaultColors.AxisTitle;
			this.m_title.m_shadow.m_color			= ChartTools.CalcGradient(this.m_title.m_color , Color.FromArgb(200,0,0,0), 50);
			this.m_title.m_shadow.m_style			= TextShadowStyle.Off;
			this.m_title.m_shadow.m_offset.m_iX		= 1;
			this.m_title.m_shadow.m_offset.m_iY		= 1;
			this.m_title.m_iRadialOffsetPercentage	= 50;
			this.m_title.m_enumVertAlign				= AlignmentVertical.Bottom;
		}
		private void SetUnitDefault()
		{
			// The units title sits at angle 90 with a 102 percent radial offset and centered
			// alignment. The AngularUnitDisplay setter replaces its text later.
			this.m_units = new Arction.LightningChartUltimate.Titles.PolarAxisTitle(this);
			this.m_units.m_strTitleText				= Strings.Get(941);
			this.m_units.m_dAngle					= 90;
			this.m_units.m_font						= new Font(System.Drawing.FontFamily.GenericSansSerif, 9, System.Drawing.FontStyle.Regular);
			this.m_units.m_color					= DefaultColors.PolarAxisUnits;
			this.m_units.m_shadow.m_style			= TextShadowStyle.Off;
			this.m_units.m_iRadialOffsetPercentage	= 102;
			this.m_units.m_enumVertAlign				= AlignmentVertical.Center;
		}
		private void SetMajorTickDefault()
		{
			this.m_majorTickStyle					= new Arction.LightningChartUltimate.Axes.AxisTickStyle(this);
			// Major ticks are 8 px long and use near alignment.
			this.m_majorTickStyle.m_iLineLength		= 8;
			this.m_majorTickStyle.m_color			= DefaultColors.AxisMajorDivTick;
			this.m_majorTickStyle.m_enumAlignment		= Alignment.Near;
		}
		/// <summary>
		/// Reads m_majorTickStyle, so SetMajorTickDefault must run first.
		/// </summary>
		private void SetMinorTickDefault()
		{
			this.m_minorTickStyle					= new Arction.LightningChartUltimate.Axes.AxisTickStyle(this);
			this.m_minorTickStyle.m_iLineLength		= 6;
			// Same RGB as the major tick color with alpha halved by integer division. For example,
			// alpha 255 becomes 127.
			this.m_minorTickStyle.m_color			= Color.FromArgb(this.m_majorTickStyle.m_color.A/2,this.m_majorTickStyle.m_color.R, this.m_majorTickStyle.m_color.G, this.m_majorTickStyle.m_color.B);
			this.m_minorTickStyle.m_enumAlignment		= Alignment.Near;
		}

		private void SetScaleNibsDefault()
		{
			// Default drag nib is 8 by 4 in size.
			this.m_scaleNib	= new AxisDragNib(this);
			this.m_scaleNib.m_size = new SizeFloatXY(8,4);
		}
		private void SetMajorGridDefault()
		{
			this.m_majorGrid							= new GridOptionsPolar(this);
			// Major grid reuses the major tick RGB with a quarter of its alpha. For example, 255
			// becomes 63. It is a visible dotted line with pattern scale 2.
			this.m_majorGrid.m_color					= Color.FromArgb(this.m_majorTickStyle.m_color.A/4, this.m_majorTickStyle.m_color.R, this.m_majorTickStyle.m_color.G, this.m_majorTickStyle.m_color.B);
			this.m_majorGrid.m_enumPattern				= LinePattern.Dot;
			this.m_majorGrid.m_iPatternScale				= 2;
			this.m_majorGrid.m_bVisible					= true;
		}
		private void SetMinorGridDefault()
		{
			this.m_minorGrid							= new GridOptionsPolar(this);
			// Minor grid uses a quarter of the minor tick alpha. With the defaults above, 127
			// becomes 31. It is dotted with pattern scale 1.
			this.m_minorGrid.m_color					= Color.FromArgb(this.m_minorTickStyle.m_color.A/4, this.m_minorTickStyle.m_color.R, this.m_minorTickStyle.m_color.G, this.m_minorTickStyle.m_color.B);
			this.m_minorGrid.m_enumPattern				= LinePattern.Dot;
			this.m_minorGrid.m_iPatternScale				= 1;
			this.m_minorGrid.m_bVisible					= true;
		}
		private void SetAngularGridDefault()
		{
			this.m_gridOptionsAngular					= new GridOptionsPolar(this);
			// Copies the major grid color, so SetMajorGridDefault must run before this.
			this.m_gridOptionsAngular.m_color			= this.m_majorGrid.m_color;
			this.m_gridOptionsAngular.m_enumPattern		= LinePattern.Solid;
		}
		#endregion

		#region Events
		/// <summary>
		/// Discards all cached drawing geometry and sets both update flags. Clearing
		/// m_rectTextMeasured to an empty rectangle makes GetUsableInnerRadius measure the label
		/// text again, because it tests for a zero height.
		/// </summary>
		internal void InvalidateAxisGraphics()
		{
			this.m_bUpdateAxis				= true; 
			this.m_bUpdateAxisGridAngular	= true;
			this.m_aGridLinesMinor			= null;
			this.m_aGridLinesMajor			= null;
			this.m_aTickPointsMajor = null;
			this.m_aTickPointsMinor			= null;
			this.m_rectTextMeasured = new System.Drawing.RectangleF();
			this.m_aGridLinesAngular			= null;
			this.m_aAxisLine				= null;
			this.m_aAxisCircle				= null;
			this.m_aScaleNibs				= null;
		}

		[DescriptionAttribute("Event to format angle as a custom string.")] 
		public event SupplyCustomAngleStringHandler SupplyCustomAngleString 
		{ 
			// Lock-free subscription. The loop reads the current delegate, builds the combined
			// delegate, and publishes it with CompareExchange only if the field still holds the
			// value it read. If another thread changed the field in between, the loop retries with
			// the fresh value.
			add
			{
				SupplyCustomAngleStringHandler oldHandler;
				SupplyCustomAngleStringHandler newHandler;
				do
				{
					oldHandler = m_eventSupplyCustomAngleString;
					newHandler = (SupplyCustomAngleStringHandler)Delegate.Combine(oldHandler, value);
				}while(oldHandler != System.Threading.Interlocked.CompareExchange(ref m_eventSupplyCustomAngleString, newHandler, oldHandler));
			}
			// Same compare-and-retry loop as add, using Delegate.Remove. Removing a handler that
			// is not subscribed leaves the list unchanged.
			remove
			{
				SupplyCustomAngleStringHandler oldHandler;
				SupplyCustomAngleStringHandler newHandler;
				do
				{
					oldHandler = m_eventSupplyCustomAngleString;
					newHandler = (SupplyCustomAngleStringHandler)Delegate.Remove(oldHandler, value);
				}while(oldHandler != System.Threading.Interlocked.CompareExchange(ref m_eventSupplyCustomAngleString, newHandler, oldHandler));
			}
		}

		[DescriptionAttribute("Event to format amplitude as a custom string.")] 
		public event SupplyCustomAmplitudeStringHandler SupplyCustomAmplitudeString 
		{ 
			// Same lock-free add pattern as SupplyCustomAngleString, on the amplitude handler
			// field.
			add
			{
				SupplyCustomAmplitudeStringHandler oldHandler;
				SupplyCustomAmplitudeStringHandler newHandler;
				do
				{
					oldHandler = m_eventSupplyCustomAmplitudeString;
					newHandler = (SupplyCustomAmplitudeStringHandler)Delegate.Combine(oldHandler, value);
				}while(oldHandler != System.Threading.Interlocked.CompareExchange(ref m_eventSupplyCustomAmplitudeString, newHandler, oldHandler));
			}
			// Same lock-free remove pattern, on the amplitude handler field.
			remove
			{
				SupplyCustomAmplitudeStringHandler oldHandler;
				SupplyCustomAmplitudeStringHandler newHandler;
				do
				{
					oldHandler = m_eventSupplyCustomAmplitudeString;
					newHandler = (SupplyCustomAmplitudeStringHandler)Delegate.Remove(oldHandler, value);
				}while(oldHandler != System.Threading.Interlocked.CompareExchange(ref m_eventSupplyCustomAmplitudeString, newHandler, oldHandler));
			}
		}

		#region SetRange
        /// <summary>
        /// Normalizes the arguments before applying them. Swapped bounds are reordered, so
        /// SetRange(10, 2) gives 2..10. Equal bounds are widened by cdMinRange. Infinities are
        /// clamped to ±Double.MaxValue. If nothing changed, it returns without notifying. The
        /// minimum is written directly and the maximum goes through the MaxAmplitude setter, so
        /// divisions are recomputed, RangeChanged fires once, and a single invalidation is sent for
        /// both ends.
        /// </summary>
        public void SetRange(double minimum, double maximum)
		{
			// Normalize
			double newMin = minimum;
			double newMax = maximum;
			if(minimum > maximum)
			{
				newMin = maximum;
				newMax = minimum;
			}
			if(newMin == newMax)
				newMax = newMin + cdMinRange;
			if(Double.IsNegativeInfinity(newMin))
				newMin = -Double.MaxValue;
			if(Double.IsPositiveInfinity(newMax))
				newMax = Double.MaxValue;

			if(newMin == this.m_dMinAmplitude && newMax == this.m_dMaxAmplitude)
				return;

			this.m_dMinAmplitude = newMin;
			this.MaxAmplitude = newMax;
		}
		#endregion
 
		#region OnEventRangeChanged
		
		/// <summary>
		/// Does nothing while the axis has no chart or while m_bCanFireEventRangeChanged is false.
		/// A handler may set cancelRendering to true, and the amplitude setters turn that into the
		/// CancelRendering flag.
		/// </summary>
		internal void OnEventRangeChanged(ref bool cancelRendering)
		{
			if(m_chart == null)
				return;
			if( m_bCanFireEventRangeChanged && m_eventRangeChanged != null )
				m_eventRangeChanged(this.m_dMinAmplitude, this.m_dMaxAmplitude, this, ref cancelRendering);
		}
		#endregion

		#region Property setters / Child property changed
		#region Gard property setting
        /// <summary>
        /// A null grid also drops the cached angular grid lines, so no stale geometry stays around.
        /// A non-null grid is re-parented to this axis.
        /// </summary>
        private void SetGridOptionsAngular(GridOptionsPolar gridOptions)
		{
			this.m_gridOptionsAngular					= gridOptions;
			if(this.m_gridOptionsAngular != null)
				this.m_gridOptionsAngular.SetSubNodeOwners(this);
			else
				this.m_aGridLinesAngular = null;
		}
		#endregion
		#region Text property setting
        /// <summary>
        /// Null is accepted and kept; only a non-null title gets this axis as owner.
        /// </summary>
        private void SetTitle(Arction.LightningChartUltimate.Titles.PolarAxisTitle title)
		{
			this.m_title									= title;
			if(this.m_title != null)
				this.m_title.SetSubNodeOwners(this);
		}

        /// <summary>
        /// Same rule as SetTitle, for the units title.
        /// </summary>
        private void SetUnits(Arction.LightningChartUltimate.Titles.PolarAxisTitle title)
		{
			this.m_units									= title;
			if(this.m_units != null)
				this.m_units.SetSubNodeOwners(this);
		}
		#endregion

		#region DragNib property setting
		/// <summary>
		/// Null is replaced with a default nib, so m_scaleNib stays non-null. SetSubNodeOwners and
		/// the drag code in HandleMouse dereference it without a check.
		/// </summary>
		private void SetScaleNibs(AxisDragNib nib)
		{
			this.m_scaleNib								= nib;
			if(this.m_scaleNib != null)
				this.m_scaleNib.SetSubNodeOwners(this);
			else
				this.SetScaleNibsDefault();
		}
		#endregion

		#region Tick style property setting
        /// <summary>
        /// A null style also drops the cached major tick points.
        /// </summary>
        private void SetMajorDivTickStyle(AxisTickStyle style)
		{
			this.m_majorTickStyle							= style;
			if(this.m_majorTickStyle != null)
				this.m_majorTickStyle.SetSubNodeOwners(this);
			else
				this.m_aTickPointsMajor = null;
		}

        /// <summary>
        /// A null style also drops the cached minor tick points.
        /// </summary>
        private void SetMinorDivTickStyle(AxisTickStyle style)
		{
			this.m_minorTickStyle							= style;
			if(this.m_minorTickStyle != null)
				this.m_minorTickStyle.SetSubNodeOwners(this);
			else
				this.m_aTickPointsMinor = null;
		}
		#endregion

		#region Grid options property setting
        /// <summary>
        /// A null grid also drops the cached major grid lines.
        /// </summary>
        private void SetMajorGrid(GridOptionsPolar gridOptions)
		{
			this.m_majorGrid								= gridOptions;
			if(this.m_majorGrid != null)
				this.m_majorGrid.SetSubNodeOwners(this);
			else
				this.m_aGridLinesMajor = null;
		}

        /// <summary>
        /// A null grid also drops the cached minor grid lines.
        /// </summary>
        private void SetMinorGrid(GridOptionsPolar gridOptions)
		{
			this.m_minorGrid								= gridOptions;
			if(this.m_minorGrid != null)
				this.m_minorGrid.SetSubNodeOwners(this);
			else
				this.m_aGridLinesMinor = null;
		}
		#endregion

		/// <summary>
		/// Called both by child objects and by this axis's own setters. A change from a tick style
		/// also adds InvalidateTicks. Any change flags the axis and angular grid for rebuild. The
		/// call is forwarded with this axis as relayer, whatever relayer was passed in.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			if(source is AxisTickStyle)
				flags |= (uint)AxisChangeInvalidateFlags.InvalidateTicks;

			m_bUpdateAxis			= true;
			m_bUpdateAxisGridAngular = true;
			base.ChildPropertyChanged (this, source, flags, param);
		}
		#endregion
		#endregion

		#region Methods
		/// <summary>
		/// Lets subscribers supply label text. AngleAsString starts with a default table string,
		/// and a handler may overwrite it. The sender passed on is this axis, not o.
		/// </summary>
		protected void AngleToString(object o, AxisAngleEventArguments args)
		{
			if(m_eventSupplyCustomAngleString != null)
				m_eventSupplyCustomAngleString(this, args); 
		}
		/// <summary>
		/// Same as AngleToString, for amplitude labels through ValueAsString.
		/// </summary>
		protected void ValueToString(object o, AxisAmplitudeEventArguments args)
		{
			if(m_eventSupplyCustomAmplitudeString != null)
				m_eventSupplyCustomAmplitudeString(this, args); 
		}


		/// <summary>
		/// The base runs first, then every non-null child is re-parented to this axis. Results are
		/// ORed, so the method returns true if any call returned true. m_scaleNib is called without
		/// a null check, which relies on SetScaleNibs and Construct keeping it non-null.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bRet = base.SetSubNodeOwners(ownerNode);
			if(this.m_majorTickStyle != null)
				bRet |= this.m_majorTickStyle.SetSubNodeOwners(this);
			if(this.m_minorTickStyle != null)
				bRet |= this.m_minorTickStyle.SetSubNodeOwners(this);
			if(this.m_title != null)
				bRet |= this.m_title.SetSubNodeOwners(this);
			if(this.m_units != null)
				bRet |= this.m_units.SetSubNodeOwners(this);
			if(this.m_majorGrid != null)
				bRet |= this.m_majorGrid.SetSubNodeOwners(this);
			if(this.m_minorGrid != null)
				bRet |= this.m_minorGrid.SetSubNodeOwners(this);
			if(this.m_gridOptionsAngular != null)
				bRet |= this.m_gridOptionsAngular.SetSubNodeOwners(this);
			bRet |= this.m_scaleNib.SetSubNodeOwners(this);
			return bRet;
		}

		/// <summary>
		/// Measures a fixed sample string with the current label font through the chart renderer to
		/// get a line height. It needs m_chart and its renderer to be set.
		/// </summary>
		internal void SetLabelsFontHeight()
		{
			m_iLabelSizeY = m_chart.m_rd.MeasureText(Strings.Get(860), m_labelsFont).Height;
		}
		#region HIT TEST
		/// <summary>
		/// Geometric test only: the drag ring or the axis-line rectangle. Unlike HandleMouse, it
		/// ignores visibility flags and the scale nibs.
		/// </summary>
		public override bool IsMouseOver(int x, int y)
		{
			return this.IsMouseOverCircle(x,y) || this.IsMouseOverAxis(x,y);
		}

		/// <summary>
		/// Returns false at once when the axis is hidden. Otherwise the base handler runs first
		/// with bSelectOnDrag forced to true. The code then picks the hovered part by priority: min
		/// nib, max nib, axis line, circle. The nib tests apply only while mouse scaling is on, and
		/// the line and circle tests only while those parts are visible. A change in hover state
		/// marks the axis invalidated. The method returns true while selecting or dragging;
		/// otherwise it reports whether the object state differs from m_mouseObjectStateOld.
		/// </summary>
		internal override bool HandleMouse(MouseEventArgs e,
			MouseEventType eventType,
			AdjustHitTestMouseEventData adjustForDevice,
			bool bSelectOnDrag,
			bool bMouseCaptured)
		{
			if(!this.m_bVisible)
				return false;

			base.HandleMouse(e, eventType, adjustForDevice, true, bMouseCaptured);

			// The draw center is the origin of the drag vectors below.
			float x			= this.m_drawCenter.X;
			float y			= this.m_drawCenter.Y;
 
			// Kept so a change in hover state can be detected after the tests.
			m_enumOldMouseOverState = this.m_mouseOverState;

			// Adjust scaling nibs with higher precedence than axis
			if(this.m_bAllowMouseScaling && this.IsMouseOverNib(this.m_rectScaleNibMin, e))
				this.m_mouseOverState = MouseOverState.AxisScaleNibMin;
			else  if(this.m_bAllowMouseScaling && this.IsMouseOverNib(this.m_rectScaleNibMax, e))
				this.m_mouseOverState = MouseOverState.AxisScaleNibMax;
			else
				// Mouseover axis
				if(this.m_bAmplitudeAxisLineVisible && this.IsMouseOverAxis(m_iMouseX,this.m_iMouseY) )
				this.m_mouseOverState = MouseOverState.AxisLine;
			else
				// Mouseover circle
				if(this.m_bAngularAxisCircleVisible && this.IsMouseOverCircle(m_iMouseX,this.m_iMouseY))
				this.m_mouseOverState = MouseOverState.AxisCircle;
			else
				this.m_mouseOverState = MouseOverState.None;

			if(this.m_mouseOverState != MouseOverState.None)
				this.HandleMouseOver();
			else
				this.HandleMouseNotOver();

			if(this.m_enumOldMouseOverState != this.m_mouseOverState)
				m_bInvalidated = true;

			// State transitions
			if(m_mouseObjectState == ObjectMouseState.Idle)
				if(this.m_mouseOverState != MouseOverState.None)
					m_mouseObjectState  = ObjectMouseState.IdleMouseOver; 
			// Press started: the code snapshots the vector from the center to the press point. dy
			// is flipped because screen Y grows downward, so Atan2 returns a counter-clockwise
			// angle. For example, center (100,100) and press (100,50) give dx 0, dy 50, length 50
			// and angle π/2. Dividing by the length does not change the Atan2 result.
			if(m_mouseObjectState == ObjectMouseState.Selecting)
			{
				double dx = (this.m_iMouseStartX - x);
				double dy = (y - this.m_iMouseStartY);
				this.m_dOrigVectorLen = Math.Sqrt(dx * dx + dy * dy);
				dx /= m_dOrigVectorLen;
				dy /= m_dOrigVectorLen;
				this.m_dDragStartAngle = Math.Atan2(dy, dx);
				this.m_dOrigAngleAtDragStart = this.m_dAngleOrigin;
				// Maps the hovered part to a drag mode. Line and nib modes also snapshot the
				// range, so later drag deltas are applied to the values from press time instead of
				// accumulating.
				switch(this.m_mouseOverState)
				{
					case MouseOverState.AxisLine:
						if(this.m_bAllowMouseScrolling)
						{
							m_enumAxisDrawMouseState = AxisDrawMouseState.MovingAxis;
							this.m_dOrigMinAmplitude = this.m_dMinAmplitude;
							this.m_dOrigMaxAmplitude = this.m_dMaxAmplitude;
						}
						break;
					case MouseOverState.AxisCircle:
						m_enumAxisDrawMouseState = AxisDrawMouseState.MovingCircle;
						break;
					case MouseOverState.AxisScaleNibMin:
						if(this.m_bAllowMouseScaling)
						{
							m_enumAxisDrawMouseState = AxisDrawMouseState.MovingNibMin;
							this.m_dOrigMinAmplitude = this.m_dMinAmplitude;
							this.m_dOrigMaxAmplitude = this.m_dMaxAmplitude;
						}
						break;
					case MouseOverState.AxisScaleNibMax:
						if(this.m_bAllowMouseScaling)
						{
							m_enumAxisDrawMouseState = AxisDrawMouseState.MovingNibMax;
							this.m_dOrigMinAmplitude = this.m_dMinAmplitude;
							this.m_dOrigMaxAmplitude = this.m_dMaxAmplitude;
						}
						break;
					// Nothing draggable is under the cursor, so the press falls back to
					// IdleMouseOver instead of starting a drag.
					default:
						m_enumAxisDrawMouseState = AxisDrawMouseState.None;
						// Invalid state, skip to Idle mouse over
						m_mouseObjectState = ObjectMouseState.IdleMouseOver;
						break;
				}
				m_bInvalidated = true;
				return true;
			}
			else
				if(m_mouseObjectState == ObjectMouseState.Drag)
			{
				// Current vector from the center to the cursor, using the same flipped-Y
				// convention as at press time.
				double dx = (this.m_iMouseX - x);
				double dy = (y - this.m_iMouseY);
				double norm = Math.Sqrt(dx * dx  + dy * dy);
				dx /= norm;
				dy /= norm;
				double angleAtDrag = Math.Atan2(dy, dx);
				// Rotation since the press, in radians. A reversed axis negates it so the circle
				// follows the cursor in the mirrored direction.
				double dAngle = angleAtDrag - this.m_dDragStartAngle;
				if(this.m_bReversed)
					dAngle = -dAngle;
				// Change in distance from the center, in pixels.
				double dVectorLen = norm - this.m_dOrigVectorLen;


				// More than 90 degrees (π/2) from the start direction means the cursor has crossed
				// to the other side of the center, so the radial change becomes -(norm + origLen)
				// in both branches. For example, with origLen 50 and the cursor opposite at 30:
				// -30-50 = -80. At 70: the change is first 20, then -100-20 = -120.
				double z = Math.Abs(this.m_dDragStartAngle - angleAtDrag);
				if(1.5707963267948966D < z )
				{
					// Normal quadrant magnitude has changed by more or less than 90 degrees
					if(norm < this.m_dOrigVectorLen)
						dVectorLen = -norm - this.m_dOrigVectorLen;
					else if(this.m_dOrigVectorLen < norm)
					{
						// Normal quadrant magnitude has changed by more than 90 degrees
						// Result in opposite dVectorLen.
						dVectorLen = -  this.m_dOrigVectorLen*2 - dVectorLen;
					}
				}


				// Converts pixels to amplitude units with the range captured at press time. For
				// example, range 0..10 over a 200 px axis line makes 20 px equal 1.0. With
				// snapping on, the delta is rounded to a multiple of the major division.
				dVectorLen *= (this.m_dOrigMaxAmplitude - this.m_dOrigMinAmplitude) / m_rectAxisLine.Width;
				if(this.m_bMouseDragSnapToDiv)
					dVectorLen = ChartTools.RoundToNearestInterval(dVectorLen, this.m_dMajorDivMagnitude);
				switch(m_enumAxisDrawMouseState)
				{
					// Scrolling shifts both ends by the same delta. The minimum is written
					// directly so the MaxAmplitude setter notifies once for the pair.
					case AxisDrawMouseState.MovingAxis:
						if(this.m_bAllowMouseScrolling)
						{
							this.m_dMinAmplitude = this.m_dOrigMinAmplitude + dVectorLen;
							this.MaxAmplitude = this.m_dOrigMaxAmplitude + dVectorLen;
						}
						break;
					// The new origin is the press-time origin plus the rotation, converted to
					// degrees for the AngleOrigin setter.
					case AxisDrawMouseState.MovingCircle:
						this.AngleOrigin = MathRoutines.RadiansAsDegrees(this.m_dOrigAngleAtDragStart + dAngle);
						break;
					// A reversed nib inverts the drag direction before it is applied.
					case AxisDrawMouseState.MovingNibMin:
						if(this.m_scaleNib.m_bReversed)
							dVectorLen = -dVectorLen;
						if(this.m_bAllowMouseScaling)
							this.MinAmplitude = this.m_dOrigMinAmplitude + dVectorLen;
						break;
					case AxisDrawMouseState.MovingNibMax:
						if(this.m_scaleNib.m_bReversed)
							dVectorLen = -dVectorLen;
						if(this.m_bAllowMouseScaling)
							this.MaxAmplitude = this.m_dOrigMaxAmplitude + dVectorLen;
						break;
					case AxisDrawMouseState.None:
						break;
				}
				m_bInvalidated = true;
				return true;
			}
			else if(m_mouseObjectState == ObjectMouseState.Release)
			{
				// After release, the object returns to Idle only when nothing is hovered.
				if(m_mouseOverState == MouseOverState.None)
					m_mouseObjectState = ObjectMouseState.Idle;
			}
			else
			{
				// In any other state the drag mode is cleared, so a later Drag without a fresh
				// Selecting does nothing.
				this.m_enumAxisDrawMouseState = AxisDrawMouseState.None;
				if(m_mouseOverState == MouseOverState.None)
					m_mouseObjectState = ObjectMouseState.Idle;
			}
			return m_mouseObjectState != m_mouseObjectStateOld;
		}

		/// <summary>
		/// Cursor follows the current drag mode. For axis or nib drags with the matching permission
		/// off, the cursor is left unchanged.
		/// </summary>
		public override void SetProperCursor()
		{
			switch(this.m_enumAxisDrawMouseState)
			{
				case AxisDrawMouseState.None:
					SetChartCursor(MouseCursors.Default);
					break;
				case AxisDrawMouseState.MovingAxis:
					if(this.m_bAllowMouseScrolling)
						SetChartCursor(m_cursorAxisDrag);
					break;
				case AxisDrawMouseState.MovingCircle:
					SetChartCursor( m_cursorCircDrag );
					break;
				case AxisDrawMouseState.MovingNibMin:
				case AxisDrawMouseState.MovingNibMax:
					if(this.m_bAllowMouseScaling)
						SetChartCursor(m_cursorNibScaleDrag);
					break;
			}	
		}

		/// <summary>
		/// Rotates both the nib rectangle location and the mouse position by -m_dAngleScaleNib
		/// around the draw center, so the test is an axis-aligned box check. rect.Location is
		/// treated as the nib center, with half the width and height on each side. The position
		/// comes from the stored m_iMouseX and m_iMouseY.
		/// </summary>
		internal bool IsMouseOverNib(RectangleF rect, MouseEventArgs e)
		{
			// Rotate to outer position
			PointFloat pt1 = new PointFloat(rect.Location.X, rect.Location.Y);
			AxisPolar.RotatePoint(m_drawCenter, ref pt1, -this.m_dAngleScaleNib);
			float x		= this.m_iMouseX;
			float y		= this.m_iMouseY;	
			PointFloat pt2 = new PointFloat(x, y);
			AxisPolar.RotatePoint(m_drawCenter, ref pt2, -this.m_dAngleScaleNib);
			x = pt2.X;
			y = pt2.Y;
			// Hit test
			float wx = rect.Width / 2;
			float hy = rect.Height / 2;
			return
				pt1.X - wx <= x && 
				x <= pt1.X + wx &&
				pt1.Y - hy <= y &&  
				y <= pt1.Y + hy ;	
		}

		/// <summary>
		/// Same rotate-then-box test as IsMouseOverNib, using m_rectAxisLine and m_dAngleAxisDraw.
		/// Its Location is also treated as the center.
		/// </summary>
		internal bool IsMouseOverAxis(int iMouseX, int iMouseY)
		{
			PointFloat pt1 = new PointFloat(this.m_rectAxisLine.X, this.m_rectAxisLine.Y);
			AxisPolar.RotatePoint(m_drawCenter, ref pt1, -this.m_dAngleAxisDraw);
			float x = iMouseX;
			float y = iMouseY;
			PointFloat pt2 = new PointFloat(x, y);
			AxisPolar.RotatePoint(m_drawCenter, ref pt2, -this.m_dAngleAxisDraw);
			x = pt2.X;
			y = pt2.Y;

			// Hit test
			float wx = this.m_rectAxisLine.Width / 2;
			float hy = this.m_rectAxisLine.Height / 2;
			bool iMouseIsOverAxis =
				pt1.X - wx <= x && 
				x <= pt1.X + wx &&
				pt1.Y - hy <= y &&  
				y <= pt1.Y + hy ;
			return iMouseIsOverAxis;

		}
		/// <summary>
		/// Hit when the distance from the center lies in the inclusive ring bounds. For example,
		/// center (100,100) and mouse (130,140) give a distance of 50.
		/// </summary>
		internal bool IsMouseOverCircle(int iMouseX, int iMouseY)
		{
			double dx = iMouseX - m_drawCenter.X;
			double dy = m_drawCenter.Y - iMouseY;
			double norm = Math.Sqrt(dx * dx + dy * dy);
			return this.m_iDrawRadiusInnerDragArea <= norm && norm <= this.m_iDrawRadiusOuterDragArea;
	
		}
		#endregion

        /// <summary>
        /// Rotation used to bring the scale nibs into an axis-aligned frame for hit testing.
        /// </summary>
        internal double m_dAngleScaleNib;
		/// <summary>
		/// Angle origin in degrees, exactly as set through AngleOrigin.
		/// </summary>
		internal double m_dAngleOriginUI;
		/// <summary>
		/// Radian copy of the origin used by the conversions. It is not serialized and is rebuilt
		/// in OnDeserialized.
		/// </summary>
		[NonSerialized]
		internal double m_dAngleOrigin;
        internal bool m_bReversed;
		internal PolarGridTickmarkLocation	m_tickMarkLocation;
		internal AngularUnits				m_angularUnitDisplay;
		internal GridOptionsPolar			m_gridOptionsAngular;
		/// <summary>
		/// Outer margin in pixels, subtracted on both sides in GetUsableInnerRadius.
		/// </summary>
		internal int m_iMarginOuter = 5;
		internal int m_iMarginInner = 5;
		/// <summary>
		/// Amplitude range. The setters keep max - min ≥ cdMinRange.
		/// </summary>
		internal double m_dMinAmplitude = 0;
		internal double m_dMaxAmplitude = 10;
		internal bool m_bAntialiasing	= true;
		internal bool m_bVisible		= true;
		internal bool m_bAutoFormatLabels = true;
		internal Color m_axisColor = Color.Black;
        internal int m_iAxisThickness	= 4;
		internal int m_iTickMarkWidth	= 2;
		internal int m_iLabelTickGap	= 5;
		internal bool m_bAngularLabelsVisible		= true;
		internal bool m_bAllowMouseScaling			= true;
		internal bool m_bAllowMouseScrolling		= true;
		internal bool m_bAmplitudeAxisLineVisible = true;
		internal bool m_bAmplitudeLabelsVisible		= true;
		internal Arction.LightningChartUltimate.Titles.PolarAxisTitle m_title;
        internal Arction.LightningChartUltimate.Titles.PolarAxisTitle m_units;
		/// <summary>
		/// Inner ring radius as a percentage of the half width, clamped to 0..100 by its setter.
		/// </summary>
		internal int			m_innerCircleRadiusPercentage;

		internal double			m_dMajorDivMagnitude			= 1;
		/// <summary>
		/// Major division count and magnitude are kept consistent by the range setters, following
		/// m_bKeepDivCount.
		/// </summary>
		internal int			m_iMajorDivCount				= 5;
		internal int			m_iMinorDivCount				= 5;
		/// <summary>
		/// When true, range edits keep the division count and recompute the magnitude; when false,
		/// they keep the magnitude and recompute the count.
		/// </summary>
		internal bool			m_bKeepDivCount					= true;
		internal bool			m_bMouseDragSnapToDiv			= false; // leave to false
		/// <summary>
		/// Also gates hover on the circle in HandleMouse.
		/// </summary>
		internal bool			m_bAngularAxisCircleVisible	= true;
		internal Color m_labelsFontColor = DefaultColors.AxisLabels;
		internal System.Drawing.Font m_labelsFont;

		[NonSerializedAttribute]
		internal	int			m_iLabelSizeY	= 10;

		internal AxisDragNib m_scaleNib;

		internal AxisTickStyle m_majorTickStyle;
		internal AxisTickStyle m_minorTickStyle;
		internal GridOptionsPolar		m_majorGrid;
		internal GridOptionsPolar		m_minorGrid;

		/// <summary>
		/// Rotation of the axis line, used by IsMouseOverAxis.
		/// </summary>
		internal	double m_dAngleAxisDraw;
		/// <summary>
		/// Distance from the center at press time, in pixels.
		/// </summary>
		private	double m_dOrigVectorLen;
		/// <summary>
		/// Inner and outer radii in pixels of the ring that counts as the circle for dragging.
		/// </summary>
		internal	int		m_iDrawRadiusInnerDragArea;
		internal	int		m_iDrawRadiusOuterDragArea;
		[NonSerializedAttribute]
		internal Rectangle m_rectDrawArea = new System.Drawing.Rectangle();
		[NonSerializedAttribute]
		internal Rectangle m_rectDrawAreaPrevious = new System.Drawing.Rectangle();
		[NonSerializedAttribute]
		internal bool m_bUpdateAxis					= true;
		[NonSerializedAttribute]
		internal bool m_bUpdateAxisGridAngular	= true;
		[NonSerializedAttribute]
		internal bool m_bCanFireEventRangeChanged	= true;
		/// <summary>
		/// Hit rectangles whose Location is used as the center in the rotated box tests.
		/// </summary>
		internal RectangleF m_rectAxisLine = new System.Drawing.RectangleF();
		internal RectangleF m_rectScaleNibMin = new System.Drawing.RectangleF();
		internal RectangleF m_rectScaleNibMax = new System.Drawing.RectangleF();
		/// <summary>
		/// Cursors shown by SetProperCursor for nib, axis-line and circle drags.
		/// </summary>
		protected Cursor m_cursorNibScaleDrag = MouseCursors.SizeWE;
		protected Cursor m_cursorAxisDrag = MouseCursors.NoMoveHoriz;
		protected Cursor m_cursorCircDrag	= System.Windows.Forms.Cursors.SizeAll;

		private SupplyCustomAngleStringHandler		m_eventSupplyCustomAngleString;
		private SupplyCustomAmplitudeStringHandler	m_eventSupplyCustomAmplitudeString;
		[NonSerializedAttribute]
		private RangeChangedHandler					m_eventRangeChanged;

		// Custom mouse states
		internal enum AxisDrawMouseState
		{
			/// <summary>
			/// Drag mode chosen at press time and applied on each Drag call.
			/// </summary>
			None, 
			MovingAxis, 
			MovingCircle, 
			MovingNibMin, 
			MovingNibMax 
		}

		internal enum MouseOverState
		{
			/// <summary>
			/// Hovered part. HandleMouse tests these in the order min nib, max nib, axis line,
			/// circle.
			/// </summary>
			None, 
			AxisLine, 
			AxisCircle, 
			AxisScaleNibMin, 
			AxisScaleNibMax 
		}
		[NonSerializedAttribute]
		internal AxisDrawMouseState	m_enumAxisDrawMouseState;
		internal MouseOverState		m_mouseOverState;
		[NonSerializedAttribute]
		internal MouseOverState		m_enumOldMouseOverState;

		/// <summary>
		/// Press-time direction in radians, counter-clockwise with Y up.
		/// </summary>
		private double m_dDragStartAngle;
		/// <summary>
		/// Angle origin in radians at press time. The drag result is this value plus the rotation.
		/// </summary>
		private double m_dOrigAngleAtDragStart;
		[NonSerializedAttribute]
		private double m_dOrigMinAmplitude;
		[NonSerializedAttribute]
		private double m_dOrigMaxAmplitude;

		#region Temporaries
		[NonSerializedAttribute]
		internal	double				m_drawWidth;
		[NonSerializedAttribute]
		internal	double				m_drawHeight;
		/// <summary>
		/// Screen center for every conversion and hit test.
		/// </summary>
		internal PointFloat m_drawCenter = new PointFloat();
		
		[NonSerialized]
		internal PolarDrawLine		m_aTickPointsMajor = null;
		[NonSerialized]
		internal PolarDrawLine		m_aTickPointsMinor = null;
		[NonSerialized]
		internal	List<PolarDrawLine>		m_aGridLinesMajor;	
		[NonSerialized]
		internal	List<PolarDrawLine>		m_aGridLinesMinor;	
		[NonSerialized]
		internal	PolarDrawLine		m_aGridLinesAngular;
		[NonSerialized]
		internal	PolarDrawLine		m_aAxisLine;
		[NonSerialized]
		internal	PolarDrawLine		m_aAxisCircle;
		[NonSerialized]
		internal	PolarDrawLine		m_aScaleNibs;
		[NonSerialized]
		internal	List<PolarLabel>		m_listPolarLabels				= new List<PolarLabel>();
		[NonSerialized]
		internal	List<PolarLabel>		m_listPolarLabelsAmplitude;

		/// <summary>
		/// Zero height means the sample label text has not been measured yet.
		/// </summary>
		[DescriptionAttribute("Measured rectange for text.")]
		protected RectangleF m_rectTextMeasured = new System.Drawing.RectangleF();
		#endregion
		#endregion

		#region Public properties

		#region Angular
		/// <summary>
		/// The getter returns the degree value as stored. The setter also converts to radians and
		/// removes a single full turn when the radian value lies beyond ±2π. For example, 450
		/// degrees is about 7.85 rad, which becomes about 1.57 rad.
		/// </summary>
		[DescriptionAttribute("Axis start angle.")]
		[DefaultValue(typeof(double), "0")]
		public double AngleOrigin
		{
			get
			{
				return this.m_dAngleOriginUI;
			}
			set
			{
				m_dAngleOriginUI = value;
				this.m_dAngleOrigin = MathRoutines.DegreesAsRadians(value);
				if(this.m_dAngleOrigin < -Math.PI * 2)
					this.m_dAngleOrigin += Math.PI * 2;
				else
					if(Math.PI * 2 < this.m_dAngleOrigin)
					this.m_dAngleOrigin -= Math.PI * 2;
				 ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, null);
			}
		}

        /// <summary>
        /// Mirrors the angle direction in ValueToCoord, CoordToValue and circle dragging.
        /// </summary>
        [DescriptionAttribute("Axis is reversed.")]
        [DefaultValue(false)]
        public bool Reversed
		{
			get
			{
				return this.m_bReversed;
			}
			set
			{
				this.m_bReversed = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, null);
			}
		}
		#endregion

		#region Margin
		[DescriptionAttribute("Outer margin.")]
		[DefaultValue(5)]
		public int MarginOuter
		{
			get
			{
				return this.m_iMarginOuter;
			}
			set
			{
				this.m_iMarginOuter = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, null);
			}
		}

		[DescriptionAttribute("Inner margin.")]
		[DefaultValue(5)]
		public int MarginInner
		{
			get
			{
				return this.m_iMarginInner;
			}
			set
			{
				this.m_iMarginInner = value;
				this.ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, null);
			}
		}
		#endregion

		#region TickMarkLocation
		/// <summary>
		/// Outside placement reserves label and tick room in GetUsableInnerRadius.
		/// </summary>
		[DescriptionAttribute("Tick mark location.")]
		[DefaultValue(PolarGridTickmarkLocation.Outside)]
		public PolarGridTickmarkLocation TickMarkLocation
		{
			get
			{
				return this.m_tickMarkLocation;
			}
			set
			{
				this.m_tickMarkLocation = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, null);
			}
		}
		#endregion

		#region Angular Unit Display
		/// <summary>
		/// Only changes the units title text, picked from the string table for degrees, gradians or
		/// radians; other values keep the current text. It dereferences m_units, so the units title
		/// must exist. The conversion methods keep using degrees and radians regardless of this
		/// setting.
		/// </summary>
		[DescriptionAttribute("Displayed angular unit. Default is degrees.")]
		[DefaultValue(AngularUnits.Degrees)]
        public AngularUnits AngularUnitDisplay
		{
			get
			{
				return this.m_angularUnitDisplay;
			}
			set
			{
				this.m_angularUnitDisplay = value;
				if(m_angularUnitDisplay == AngularUnits.Degrees)
					m_units.m_strTitleText = Strings.Get(941);
				else
					if(this.m_angularUnitDisplay == AngularUnits.Gradians)
					m_units.m_strTitleText = Strings.Get(956);
				else
					if(this.m_angularUnitDisplay == AngularUnits.Radians)
					m_units.m_strTitleText = Strings.Get(973);
				ChildPropertyChanged(this, this, (uint)(AxisChangeInvalidateFlags.InvalidateReserveMargins), "");
			}
		}
		#endregion

		#region Angular grid
		/// <summary>
		/// Passes flag 0, so it marks only the angular grid and axis for rebuild without reserving
		/// margins again.
		/// </summary>
		[DescriptionAttribute("Angular grid options.")]
		public GridOptionsPolar AngularGrid
		{
			get
			{
				return this.m_gridOptionsAngular;
			}
			set
			{
				this.SetGridOptionsAngular(value);
				this.m_bUpdateAxisGridAngular = true;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region Min & Max amplitudes
		/// <summary>
		/// The value is clamped so min ≤ max - cdMinRange. Divisions are then updated. With range
		/// 0..10 and count 5, setting min 2 keeps the count and gives a magnitude of 1.6. When
		/// keeping the magnitude at 2, the count becomes (int)(8/2) = 4. RangeChanged fires, and a
		/// handler's cancel request adds CancelRendering.
		/// </summary>
		[DescriptionAttribute("Minimum axis value.")]
		[DefaultValue(typeof(double), "0")]
		public double MinAmplitude
		{
			get
			{
				return this.m_dMinAmplitude;
			}
			set
			{
				// Avoid division by 0
				if(value <= this.m_dMaxAmplitude - cdMinRange)
					this.m_dMinAmplitude = value;
				else
					this.m_dMinAmplitude = this.m_dMaxAmplitude - cdMinRange;
				// Update major div magnitude or count
				if(this.m_bKeepDivCount)
					this.m_dMajorDivMagnitude = (this.m_dMaxAmplitude - this.m_dMinAmplitude) / this.m_iMajorDivCount;
				else
					this.m_iMajorDivCount = (int)((this.m_dMaxAmplitude - this.m_dMinAmplitude) / m_dMajorDivMagnitude);

				bool cancel = false;
				OnEventRangeChanged(ref cancel);
				uint flags = (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins;
				if(cancel)
					flags |= (uint)AxisChangeInvalidateFlags.CancelRendering;
				ChildPropertyChanged(this, this, flags, "");
			}
		}

		/// <summary>
		/// Mirror of MinAmplitude. With min 0 and magnitude 2 kept, setting max 7 gives a count of
		/// (int)3.5 = 3, truncated.
		/// </summary>
		[DescriptionAttribute("Maximum axis value.")]
        [DefaultValue(typeof(double), "10")]
        public double MaxAmplitude
		{
			get
			{
				return this.m_dMaxAmplitude;
			}
			set
			{
				// Avoid division by 0
				if(value >= this.m_dMinAmplitude + cdMinRange)
					this.m_dMaxAmplitude = value;
				else
					this.m_dMaxAmplitude = this.m_dMinAmplitude + cdMinRange;
				// Update major div magnitude or count
				if(this.m_bKeepDivCount)
					this.m_dMajorDivMagnitude = (this.m_dMaxAmplitude - this.m_dMinAmplitude) / this.m_iMajorDivCount;
				else
					this.m_iMajorDivCount = (int)((this.m_dMaxAmplitude - this.m_dMinAmplitude) / m_dMajorDivMagnitude);

				bool cancel = false;
				OnEventRangeChanged(ref cancel);
				uint flags = (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins;
				if(cancel)
					flags |= (uint)AxisChangeInvalidateFlags.CancelRendering;
				ChildPropertyChanged(this, this, flags, "");
			}
		}
		#endregion

		#region Anti-aliasing
		[DefaultValue(true)]
		[DescriptionAttribute("Anti-aliased axis.")]
		public bool AntiAliasing
		{
			get
			{
				return this.m_bAntialiasing;
			}
			set
			{
				this.m_bAntialiasing = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region Visible
		/// <summary>
		/// While false, HandleMouse ignores all mouse input.
		/// </summary>
		[DescriptionAttribute("Is axis visible or not.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return this.m_bVisible;
			}
			set
			{
				this.m_bVisible = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}
		#endregion

		#region Auto label format
		[DefaultValue(true)]
		[DescriptionAttribute("Automatically format labels.")]
		public bool AutoFormatLabels
		{
			get
			{
				return this.m_bAutoFormatLabels;
			}
			set
			{
				this.m_bAutoFormatLabels = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}
		#endregion

		#region Title
		[DescriptionAttribute("Axis title.")]
		public Arction.LightningChartUltimate.Titles.PolarAxisTitle Title
		{
			get
			{
				return this.m_title;
			}
			set
			{
				this.SetTitle(value);
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}
		#endregion

		#region Units
		[DescriptionAttribute("Axis units.")]
        public Arction.LightningChartUltimate.Titles.PolarAxisTitle Units
        {
			get
			{
				return this.m_units;
			}
			set
			{
				this.SetUnits(value);
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}
		#endregion

		#region Appearance
		[DescriptionAttribute("Axis line color.")]
        [DefaultValue(typeof(Color), "Black")]
        public Color AxisColor
		{
			get
			{
				return this.m_axisColor;
			}
			set
			{
				this.m_axisColor = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}

		/// <summary>
		/// Values below 1 become 1. The thickness is also subtracted in GetUsableInnerRadius.
		/// </summary>
		[DescriptionAttribute("Thickness of the axis line.")]
		[DefaultValue(4)]
		public int AxisThickness
		{
			get
			{
				return this.m_iAxisThickness;
			}
			set
			{
				if(value < 1) value = 1;
				this.m_iAxisThickness = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}

		/// <summary>
		/// Values below 1 become 1.
		/// </summary>
		[DescriptionAttribute("Tick mark width.")]
		[DefaultValue(2)]
		public int TickMarkWidth
		{
			get
			{
				return this.m_iTickMarkWidth;
			}
			set
			{
				if(value < 1) value = 1;
				this.m_iTickMarkWidth = value;
				this.ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}

		/// <summary>
		/// Negative gaps become 0.
		/// </summary>
		[DescriptionAttribute("Gap between labels and ticks.")]
		[DefaultValue(5)]
		public int LabelTicksGap
		{
			get
			{
				return this.m_iLabelTickGap;
			}
			set
			{
				if(value >= 0)
					this.m_iLabelTickGap = value;
				else
					this.m_iLabelTickGap = 0;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}

		[DescriptionAttribute("Angular label visible.")]
		[DefaultValue(true)]
		public bool AngularLabelsVisible
		{
			get
			{
				return this.m_bAngularLabelsVisible;
			}
			set
			{
				this.m_bAngularLabelsVisible = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}
		#endregion

		#region Inner circle
		/// <summary>
		/// Clamped to 0..100. For example, 150 becomes 100 and -5 becomes 0.
		/// </summary>
		[DescriptionAttribute("Inner circle radius as percentage of full circle.")]
        [DefaultValue(0)]
        public int InnerCircleRadiusPercentage
		{
			get
			{
				return this.m_innerCircleRadiusPercentage;
			}
			set
			{
				int tmp = 0 <= value? value:0;
				tmp = 100 < tmp ? 100:tmp;
				this.m_innerCircleRadiusPercentage = tmp;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}
		#endregion

		#region User control
		/// <summary>
		/// Also gates the nib hit tests and nib drags in HandleMouse.
		/// </summary>
		[DescriptionAttribute("Enable axis min and max values adjustment by mouse.")]
		[DefaultValue(true)]
		public bool MouseScaling
		{
			get
			{
				return this.m_bAllowMouseScaling;
			}
			set
			{
				this.m_bAllowMouseScaling = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gates axis-line dragging, which shifts the whole range.
		/// </summary>
		[DescriptionAttribute("Enable axis scrolling by mouse.")]
		[DefaultValue(true)]
		public bool MouseScrolling
		{
			get
			{
				return this.m_bAllowMouseScrolling;
			}
			set
			{
				this.m_bAllowMouseScrolling = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region Amplitude axis

		/// <summary>
		/// Also gates hover on the axis line in HandleMouse.
		/// </summary>
		[DescriptionAttribute("Show amplitude axis.")]
		[DefaultValue(true)]
		public bool AmplitudeAxisLineVisible
		{
			get
			{
				return this.m_bAmplitudeAxisLineVisible;
			}
			set
			{
				this.m_bAmplitudeAxisLineVisible = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		[DescriptionAttribute("Amplitude labels visible.")]
		[DefaultValue(true)]
		public bool AmplitudeLabelsVisible
		{
			get
			{
				return this.m_bAmplitudeLabelsVisible;
			}
			set
			{
				this.m_bAmplitudeLabelsVisible = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}
		#endregion

		#region Axis division

		/// <summary>
		/// Turning snapping on turns KeepDivCountOnRangeChange off. Each setter calls the other
		/// only when turning on, so the pair cannot recurse.
		/// </summary>
		[DescriptionAttribute("Enable axis scrolling or scaling with mouse snaps to divisions.")]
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
				if(this.m_bMouseDragSnapToDiv)
					this.KeepDivCountOnRangeChange = false;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Null is replaced with a default nib by SetScaleNibs.
		/// </summary>
		[DescriptionAttribute("Scale nib appearance.")]
		public AxisDragNib ScaleNibs
		{
			get
			{
				return this.m_scaleNib;
			}
			set
			{
				this.SetScaleNibs(value);
				this.ChildPropertyChanged(this, this, 0, "");
			}
		}

		[DescriptionAttribute("Major division ticks style.")]
		public AxisTickStyle MajorDivTickStyle
		{
			get
			{
				return this.m_majorTickStyle;
			}
			set
			{
				this.SetMajorDivTickStyle(value);
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}

		[DescriptionAttribute("Minor division ticks style.")]
		public AxisTickStyle MinorDivTickStyle
		{
			get
			{
				return this.m_minorTickStyle;
			}
			set
			{
				this.SetMinorDivTickStyle(value);
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}

		/// <summary>
		/// Non-positive values become 0.0001. When keeping the count, both ends are scaled by
		/// new/old, then the MinAmplitude setter recomputes the magnitude from the new range. For
		/// example, 0..10 with count 5 and a new magnitude of 4 gives max 20 and magnitude 20/5 =
		/// 4. Otherwise the count becomes the truncated range divided by the magnitude; range 10
		/// with magnitude 3 gives 3.
		/// </summary>
		[DescriptionAttribute("Major tick interval (units / div).")]
        [DefaultValue(typeof(double), "1")]
        public double MajorDiv
		{
			get
			{
				return this.m_dMajorDivMagnitude;
			}
			set
			{
				if(value <= 0)
					value = 0.0001;
				double oldMajor = this.m_dMajorDivMagnitude;
				this.m_dMajorDivMagnitude = value;
				if(this.m_bKeepDivCount)
				{
					this.m_dMaxAmplitude = (this.m_dMajorDivMagnitude / oldMajor) * this.m_dMaxAmplitude;
					this.MinAmplitude = (this.m_dMajorDivMagnitude / oldMajor) * this.m_dMinAmplitude;
				}
				else
				{
					this.m_iMajorDivCount = (int)((this.m_dMaxAmplitude - this.m_dMinAmplitude) / this.m_dMajorDivMagnitude);
					ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
				}
			}
		}

		/// <summary>
		/// Non-positive values are ignored with no notification. Otherwise the magnitude follows
		/// the count; range 0..10 with count 4 gives 2.5.
		/// </summary>
		[DescriptionAttribute("Major division count.")]
		[DefaultValue(5)]
		public int MajorDivCount
		{
			get
			{
				return this.m_iMajorDivCount;
			}
			set
			{
				if(0 < value)
				{
					this.m_iMajorDivCount = value;
					this.m_dMajorDivMagnitude = (this.m_dMaxAmplitude - this.m_dMinAmplitude) / value;
					ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
				}
			}
		}

		/// <summary>
		/// Non-positive values are ignored with no notification.
		/// </summary>
		[DescriptionAttribute("Minor division count.")]
		[DefaultValue(5)]
		public int MinorDivCount
		{
			get
			{
				return this.m_iMinorDivCount;
			}
			set
			{
				if(0 < value)
				{
					this.m_iMinorDivCount = value;
					ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
				}
			}
		}

		/// <summary>
		/// Turning this on turns MouseDragSnapToDiv off.
		/// </summary>
		[DescriptionAttribute("Keeps division count instead of division magnitude, when axis min or max is changed.")]
		[DefaultValue(true)]
		public bool KeepDivCountOnRangeChange
		{
			get
			{
				return this.m_bKeepDivCount;
			}
			set
			{
				this.m_bKeepDivCount = value;
				if(this.m_bKeepDivCount)
					this.MouseDragSnapToDiv = false;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}

		/// <summary>
		/// When hidden, GetUsableInnerRadius gives back one axis thickness of width.
		/// </summary>
		[DescriptionAttribute("Angular axis circle visible.")]
		[DefaultValue(true)]
		public bool AngularAxisCircleVisible
		{
			get
			{
				return this.m_bAngularAxisCircleVisible;
			}
			set
			{
				this.m_bAngularAxisCircleVisible = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}

		/// <summary>
		/// Null is accepted and also drops the cached major grid lines.
		/// </summary>
		[DescriptionAttribute("Grid at major divisions.")]
		public GridOptionsPolar MajorGrid
		{
			get
			{
				return this.m_majorGrid;
			}
			set
			{
				this.SetMajorGrid(value);
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}

		/// <summary>
		/// Null is accepted and also drops the cached minor grid lines.
		/// </summary>
		[DescriptionAttribute("Grid at minor divisions.")]
		public GridOptionsPolar MinorGrid
		{
			get
			{
				return this.m_minorGrid;
			}
			set
			{
				this.SetMinorGrid(value);
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}
		#endregion

		#region Labels
		/// <summary>
		/// Null is replaced with the default font. The label height is measured again when an owner
		/// is set and the chart renderer exists.
		/// </summary>
		[DescriptionAttribute("Labels font.")]
		public System.Drawing.Font LabelsFont
		{
			get
			{
				return this.m_labelsFont;
			}
			set
			{
				this.m_labelsFont = value;
				if(this.m_labelsFont == null)
					this.SetLabelsFontDefault();
				if(this.m_owner != null && this.m_chart.m_rd != null)
					this.m_iLabelSizeY = this.m_chart.m_rd.MeasureText(Strings.Get(860), this.m_labelsFont).Height;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}
		[DefaultValue(typeof(Color), "White")]
		[DescriptionAttribute("Labels color.")]
		public Color LabelsColor
		{
			get
			{
				return this.m_labelsFontColor;
			}
			set
			{
				this.m_labelsFontColor = value;
				ChildPropertyChanged(this, this, (uint)AxisChangeInvalidateFlags.InvalidateReserveMargins, "");
			}
		}
		#endregion


		#endregion

		#region Construct, Event Handler delegate, Event Args

		/// <summary>
		/// Creates every default child object. The order matters: minor ticks read the major tick
		/// color, each grid reads its tick color, and the angular grid reads the major grid color.
		/// </summary>
		protected virtual void Construct() 
		{
			this.m_iMouseDragDistanceTolerance = 2;
			this.SetLabelsFontDefault();
			this.SetTitleDefault();
			this.SetUnitDefault();
			this.SetMajorTickDefault();
			this.SetMinorTickDefault();
			this.SetScaleNibsDefault();
			this.SetMajorGridDefault();
			this.SetMinorGridDefault();
			this.SetAngularGridDefault();
	
			this.m_axisColor = DefaultColors.PolarAxis;
		}

		/// <summary>
		/// Passed to SupplyCustomAngleString handlers. Angle carries the value, and AngleAsString
		/// starts with a default table string that a handler may replace.
		/// </summary>
		[DescriptionAttribute("Angle event arguments class.")]
        public class AxisAngleEventArguments : System.EventArgs
        {
			public AxisAngleEventArguments(double angle, AxisPolarBase axis)
			{
				this.m_dAngle = angle;
				m_axis = axis;
			}
			private double m_dAngle;
			[DescriptionAttribute("Angle.")]
			public double Angle
			{
				get
				{
					return this.m_dAngle;
				}
			}

			private AxisPolarBase m_axis;

			private string m_sAngleLabel = Strings.Get(988);
			[DescriptionAttribute("Angle as string.")]
			public string AngleAsString
			{
				get
				{
					return this.m_sAngleLabel;
				}
				set
				{
					m_sAngleLabel = value;
				}
			}
		}

		[DescriptionAttribute("Delegate to format angle as a custom string.")]
        public delegate void SupplyCustomAngleStringHandler(object sender, AxisAngleEventArguments args);

		/// <summary>
		/// Passed to SupplyCustomAmplitudeString handlers. Value carries the amplitude, and
		/// ValueAsString may be replaced by a handler.
		/// </summary>
		[DescriptionAttribute("Axis value event arguments class.")]
        public class AxisAmplitudeEventArguments : System.EventArgs
        {
			public AxisAmplitudeEventArguments(double value, AxisPolarBase axis)
			{
				this.m_dAmplitude = value;
				m_axis = axis;
			}
			private double m_dAmplitude;
			[DescriptionAttribute("Value.")]
			public double Value
			{
				get
				{
					return this.m_dAmplitude;
				}
			}

			private AxisPolarBase m_axis;

			private string m_sValueLabel = Strings.Get(988);
			[DescriptionAttribute("Value as string.")]
			public string ValueAsString
			{
				get
				{
					return this.m_sValueLabel;
				}
				set
				{
					m_sValueLabel = value;
				}
			}
		}

		[DescriptionAttribute("Delegate to format amplitude as a custom string.")]
        public delegate void SupplyCustomAmplitudeStringHandler(object sender, AxisAmplitudeEventArguments args);

		// RangeChanged
		[DescriptionAttribute("Delegate for event RangeChanged.")]
        public delegate void RangeChangedHandler(double newMin, double newMax, AxisPolarBase axis, ref bool cancelRendering);
		/// <summary>
		/// Raised from OnEventRangeChanged after each amplitude change. It uses the same
		/// compare-and-retry subscription loop as the label events.
		/// </summary>
		[DescriptionAttribute("Range has changed.")]
        public event RangeChangedHandler RangeChanged
		{
			add
			{
				RangeChangedHandler oldHandler;
				RangeChangedHandler newHandler;
				do
				{
					oldHandler = m_eventRangeChanged;
					newHandler = (RangeChangedHandler)Delegate.Combine(oldHandler, value);
				}while(oldHandler != System.Threading.Interlocked.CompareExchange(ref m_eventRangeChanged, newHandler, oldHandler));
			}
			remove
			{
				RangeChangedHandler oldHandler;
				RangeChangedHandler newHandler;
				do
				{
					oldHandler = m_eventRangeChanged;
					newHandler = (RangeChangedHandler)Delegate.Remove(oldHandler, value);
				}while(oldHandler != System.Threading.Interlocked.CompareExchange(ref m_eventRangeChanged, newHandler, oldHandler));
			}
		}
		#endregion

		#region PolarValueConverts, PolarCoordsConverts
		/// <summary>
		/// Takes the angle in degrees. Pixel coordinates are truncated toward zero when cast to
		/// int.
		/// </summary>
		public void ValueToCoord(double angle, double amplitude, out int x, out int y)
		{
			PointFloat draw = this.ValueToCoord(MathRoutines.DegreesAsRadians(angle), amplitude);

			x = (int)(draw.X);
			y = (int)(draw.Y);
		}

		/// <summary>
		/// Takes the angle in radians. The amplitude maps linearly from the inner ring radius at
		/// min to the half width at max. For example, width 200 and inner 20 percent give a half
		/// width of 100, an inner radius of 20 and a span of 80; with range 0..10, amplitude 5
		/// lands at radius 60. Y is subtracted because screen Y grows downward, so angle 0 points
		/// right and 90 degrees points up.
		/// </summary>
		internal PointFloat ValueToCoord(double angle, double amplitude)
		{
			PointFloat draw = new PointFloat();
			// Calculate radius first
			double halfWidth = this.m_drawWidth / 2.0;
			double radiusInner = halfWidth * this.m_innerCircleRadiusPercentage / 100.0;
			double radiuDraw = halfWidth - radiusInner;
			amplitude = radiusInner + (amplitude - this.m_dMinAmplitude) * radiuDraw / (m_dMaxAmplitude - m_dMinAmplitude);
			if(m_bReversed)
				angle = -angle - this.m_dAngleOrigin;
			else
				angle = angle + this.m_dAngleOrigin;
			draw.X = (float)(m_drawCenter.X + amplitude * Math.Cos(angle));
			draw.Y = (float)(m_drawCenter.Y - amplitude * Math.Sin(angle));
			return draw;
		}

		// Converts coords to value. angle in degrees.
		public void CoordToValue(int x, int y, out double angle, out double amplitude)
		{
			// Uses half of m_drawWidth as the radius, the same one ValueToCoord uses, so the two
			// invert each other.
			double angleRad;
			CoordToValue(x,y,this.m_drawWidth/2, out angleRad, out amplitude);
			angle = MathRoutines.RadiansAsDegrees(angleRad);
		}

		/// <summary>
		/// Inverse of ValueToCoord. The Atan2 angle has the origin removed (mirrored when reversed)
		/// and a negative result is shifted up by 2π. For example, center (100,100), point
		/// (100,40), radius 100, inner 20 percent and range 0..10 give angle π/2 and amplitude
		/// (60-20)*10/80 = 5.
		/// </summary>
		internal void CoordToValue(int x, int y, double drawRadius, out double angle, out double amplitude)
		{
			double dx = (double)x - m_drawCenter.X;
			double dy = m_drawCenter.Y - (double)y;
			double norm = Math.Sqrt(dx * dx + dy * dy);
			dx /= norm;
			dy /= norm;
			angle = Math.Atan2(dy, dx);
			if(m_bReversed)
				angle = -angle - this.m_dAngleOrigin;
			else
				angle = angle - this.m_dAngleOrigin;
			if(angle < 0)
				angle = 2 * Math.PI + angle;
			double radiusInner = drawRadius * m_innerCircleRadiusPercentage / 100.0;
			double radiusDraw = drawRadius - radiusInner;
			amplitude = m_dMinAmplitude + (norm - radiusInner) * (m_dMaxAmplitude - m_dMinAmplitude) / radiusDraw ;	
		}

		#endregion

		/// <summary>
		/// The value stays a full width, so every reservation is subtracted twice, once per side.
		/// With no chart, only margin and thickness are removed. For example, 400 with margin 5 and
		/// thickness 4 gives 382. With outside ticks, a text height of 14 and a tick length of 8,
		/// it drops to 338. A hidden circle adds 4 back, giving 342. The text is measured once and
		/// cached until InvalidateAxisGraphics clears it.
		/// </summary>
		internal double GetUsableInnerRadius(double rectWidth)
		{
			rectWidth -= ((this.m_iMarginOuter + this.m_iAxisThickness) * 2);
			if(m_chart == null)
				return rectWidth;

			if(this.m_rectTextMeasured.Height == 0.0)
				this.m_rectTextMeasured = m_chart.m_rd.MeasureText(Strings.Get(341), m_labelsFont);
			if(this.m_tickMarkLocation == PolarGridTickmarkLocation.Outside)
			{
				if(this.m_majorTickStyle != null)
					rectWidth -= (this.m_rectTextMeasured.Height + this.m_majorTickStyle.m_iLineLength) * 2;
				else
					rectWidth -= (this.m_rectTextMeasured.Height) * 2;
			}
			if(!this.m_bAngularAxisCircleVisible)
				rectWidth += this.m_iAxisThickness;

			return rectWidth;
		}

		public override string ToString()
		{
			// Returns an empty string instead of the default type name.
			return "";
		}
	}
}

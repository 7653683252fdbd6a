using System;

using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;

using System.Windows;
using System.Runtime.Serialization;

using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
	/// <summary>
	/// Represents a constant horizontal line attached to Y axis value.
	/// </summary>
	[Serializable]
	[Description("Constant line is a horizontal line attached to a Y axis value.")]
	public partial class ConstantLine : SeriesBaseXY
	{
		public ConstantLine()
			: base()
		{
			Construct();
		}

		public ConstantLine(ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			// Axes are assigned before Construct so they are already present when sub-nodes are
			// built.
			m_axisY = axisY;
			m_axisX = axisX;
			SetOwnerView(owner);
			Construct();
		}

		//ValueChanged
		[Description("Value has been changed.")]
		[field: NonSerialized]
		public event ValueChangedHandler ValueChanged;

		#region -- Dependency properties --------------------------------------------------------

		//Title.
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(SeriesTitle), typeof(ConstantLine),
				new PropertyMetadata(null, new PropertyChangedCallback(TitleChanged)));

		//LineStyle.
		public static readonly DependencyProperty LineStyleProperty = DependencyProperty.Register("LineStyle", typeof(LineStyle), typeof(ConstantLine),
				new PropertyMetadata(null, new PropertyChangedCallback(LineStyleChanged)));

		//Value.
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(ConstantLine),
				new PropertyMetadata(0.0, new PropertyChangedCallback(ValueInternalChanged)));

		//Behind.
		public static readonly DependencyProperty BehindProperty = DependencyProperty.Register("Behind", typeof(bool), typeof(ConstantLine),
				new PropertyMetadata(false, new PropertyChangedCallback(BehindChanged)));

		//MoveByMouse.
		public static readonly DependencyProperty MoveByMouseProperty = DependencyProperty.Register("MoveByMouse", typeof(bool), typeof(ConstantLine),
				new PropertyMetadata(true, new PropertyChangedCallback(MoveByMouseChanged)));

		//Title.
		internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ConstantLine ch = (ConstantLine)d;
			SeriesTitle val = (SeriesTitle)e.NewValue;

			//Values equal, return.
			if (ch.m_title == val)
				return;

			//Handle new object.
			ch.HandleNewTitle(val);

			//Handle change.
			ch.PropertyChangedInvalidate(0);
		}

		//LineStyle.
		internal static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ConstantLine ch = (ConstantLine)d;
			LineStyle val = (LineStyle)e.NewValue;

			//Values equal, return.
			if (ch.m_lineStyle == val)
				return;

			//Handle new object.
			ch.HandleNewLineStyle(val);

			//Handle change.
			ch.PropertyChangedInvalidate(64);
		}

		//Value.
		internal static void ValueInternalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ConstantLine ch = (ConstantLine)d;
			double val = (double)e.NewValue;

			//Values equal, return.
			if (ch.m_dValue == val)
				return;

			//Update new value.
			ch.HandleNewValue(val);
		}

		//Behind.
		internal static void BehindChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ConstantLine ch = (ConstantLine)d;
			bool val = (bool)e.NewValue;

			//Values equal, return.
			if (ch.m_bIsBehind == val)
				return;

			//Update new value.
			ch.m_bIsBehind = val;

			//Handle change.
			ch.PropertyChangedInvalidate(64);
		}

		//MoveByMouse.
		internal static void MoveByMouseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ConstantLine ch = (ConstantLine)d;
			bool val = (bool)e.NewValue;

			// No invalidate is needed because this flag only affects mouse handling.
			ch.m_bMouseMove = val;
		}

		/// <summary>
		/// Gets or sets series title. This is a dependency property.
		/// </summary>
		[Description("Gets or sets series title. This is a dependency property.")]
		public SeriesTitle Title
		{
			get
			{
				return (SeriesTitle)GetValue(TitleProperty);
			}
			set
			{
				SetValue(TitleProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets line style. This is a dependency property.
		/// </summary>
		[Description("Gets or sets line style. This is a dependency property.")]
		public LineStyle LineStyle
		{
			get
			{
				return (LineStyle)GetValue(LineStyleProperty);
			}
			set
			{
				SetValue(LineStyleProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets constant line value. This is a dependency property.
		/// </summary>
		[Description("Gets or sets constant line value. This is a dependency property.")]
		[DefaultValue(typeof(double), "0")]
		public double Value
		{
			get
			{
				return (double)GetValue(ValueProperty);
			}
			set
			{
				SetValue(ValueProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets is the constant line behind lineseries or on front of it. This is a dependency property.
		/// </summary>
		[Description("Gets or sets is the constant line behind lineseries or on front of it. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Behind
		{
			get
			{
				return (bool)GetValue(BehindProperty);
			}
			set
			{
				SetValue(BehindProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets if allows moving the band with mouse. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if allows moving the band with mouse. This is a dependency property.")]
		[DefaultValue(false)]
		public bool MoveByMouse
		{
			get
			{
				return (bool)GetValue(MoveByMouseProperty);
			}
			set
			{
				SetValue(MoveByMouseProperty, value);
			}
		}

		/// <summary>
		/// CreateInstanceCore.
		/// </summary>
		/// <returns></returns>
		protected override Freezable CreateInstanceCore()
		{
			return new ConstantLine();
		}

		protected override void Construct()
		{
			base.Construct();

			//Init property values.
			InitLineStyle();
			InitTitle();
		}

		internal void InitLineStyle()
		{
			m_lineStyle = new LineStyle(this);
			SetCurrentValue(LineStyleProperty, m_lineStyle);
		}

		void InitTitle()
		{
			m_title = new SeriesTitle(this);
			// The title defaults to no shadow, right/top alignment, black 10-point regular font.
			// The fields are written first, then mirrored into the properties.
			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
			m_title.m_enumVertAlign = AlignmentVertical.Top;

			m_title.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10.0, System.Drawing.FontStyle.Regular);
			m_title.m_color = System.Drawing.Color.Black;
			m_title.m_font.SetSubNodeOwners( m_title );

			// Each SetCurrentValue finds the field already equal, so the title's change callbacks
			// return without extra work.
			m_title.SetCurrentValue(SeriesTitle.HorizontalAlignProperty, m_title.m_enumHorizAlign);
			m_title.SetCurrentValue(SeriesTitle.VerticalAlignProperty, m_title.m_enumVertAlign);
			m_title.SetCurrentValue(TitleBase.FontProperty, m_title.m_font);
			m_title.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.ConvertColor(m_title.m_color));

			SetCurrentValue(TitleProperty, m_title);
		}

		//GetLegendBoxText.
		internal override bool GetLegendBoxText(out string strLegendBoxText)
		{
			// Assumes m_title is non-null. HandleNewTitle replaces null with a default, so the
			// title is never left null.
			strLegendBoxText = m_title.m_strTitleText;
			return m_bShowInLegendBox;
		}

		//GetLegendBoxColor.
		internal override System.Drawing.Color GetLegendBoxColor() { return m_title.m_color; }

		#endregion

		#region -- Serialization ----------------------------------------------------------------

		//Generic afterdeserialization tasks.
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(StreamingContext context) 
		{
			base.OnDeserialized(context); 
			SetSubNodeOwners(this); 
		}

		/// <summary>
		/// Sets the owner for child nodes.
		/// </summary>
		/// <param name="ownerNode"></param>
		/// <returns>True if some owner is changed.</returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bRet = base.SetSubNodeOwners(ownerNode);

			// A null line style means construction never ran, as after deserialization without the
			// constructor, so defaults are built here instead of re-parenting.
			if (m_lineStyle == null) Construct();
			else
			{
				bRet |= m_lineStyle.SetSubNodeOwners(this);
				bRet |= m_title.SetSubNodeOwners(this);
			}

			//--- assing axes if any ---
			if (m_owner != null)
			{
				// Axes missing after deserialization are resolved from stored indices. A negative
				// index means none was assigned.
				if (m_axisX == null && 0 <= m_iAssignXAxisIndex)
					m_axisX = m_owner.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];
				if (m_axisY == null && 0 <= m_iAssignYAxisIndex)
					m_axisY = m_owner.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];
			}

			return bRet;
		}

		#endregion

		#region -- Event handlers ---------------------------------------------------------------

		//Handle new Title object.
		private void HandleNewTitle(SeriesTitle newObj)
		{
			m_title = newObj;
			if (m_title != null)
				m_title.SetSubNodeOwners(this);
			else
				InitTitle();
		}

		private void HandleNewLineStyle(LineStyle newObj)
		{
			m_lineStyle = newObj;
			if (m_lineStyle != null)
				m_lineStyle.SetSubNodeOwners(this);
			else
			{
				InitLineStyle();
			}
		}

		//Handle new Value.
		private void HandleNewValue(double newValue)
		{
			bool bChanged = false;

			//Update new value.
			if (m_dValue != newValue) bChanged = true;
			m_dValue = newValue;

			//Value changed event.
			if (bChanged)
			{
				// Flag 32 marks a value change. If a handler sets cancelRendering, flag 32768 is
				// added to request that rendering be skipped.
				uint changes = 32;

				//New functionality: cancel rendering
				bool cancelRendering=false;
				if(ValueChanged!=null)
					ValueChanged(this, m_dValue, ref cancelRendering);
				if(cancelRendering)
					changes |= 32768;

				//Handle change.
				PropertyChangedInvalidate(changes);
			}
		}

		#endregion

		#region -- Delegates, events and enumerations -------------------------------------------

		[Description("Delegate for event ValueChanged.")]
		public delegate void ValueChangedHandler(ConstantLine sender, double newValue, ref bool cancelRendering);

		#endregion

		#region -- Members ----------------------------------------------------------------------

		//TITLE.
		internal SeriesTitle m_title;

		//LINE STYLE.
		internal LineStyle m_lineStyle;

		//VALUE.
		internal double m_dValue;

		//Behind.
		internal bool m_bIsBehind;

		//Allow moving this constantline by mouse or not.
		internal bool m_bMouseMove = true; 

		#endregion

		#region -- Non publics (IChartItem and others) ------------------------------------------

		//Mouse hit test data (the line's rectangle is the frame's KOB).
		[NonSerialized]
		internal TriangleFloat SeriesMouseHitTriangle2;

		[NonSerialized]
		internal System.Drawing.Rectangle SeriesTitleRect;

		#endregion (Non publics)
		
		public override void Clear() { }

		//--- Mouse hit testing related methods -----

		internal override void SeriesInvalidateHitTest()
		{
			this.KOB = System.Drawing.Rectangle.Empty;
		}

		internal override void SeriesInvalidateHitTestAndCoordTransformData()
		{
			base.SeriesInvalidateHitTestAndCoordTransformData();
			this.SeriesMouseHitTriangle2 = null;
		}

		public override bool IsMouseOver(int x, int y)
		{
			//check do we have necessary date to do testing
			if (this.m_owner == null || this.m_owner.m_rd == null || this.KOB.IsEmpty)
				return false;

			//--- Just check hot spots, return true if mouse is over defined hot spot region ---
			if (x >= this.KOB.X && x <= this.KOB.Right && y >= this.KOB.Y && y <= this.KOB.Bottom)
				return true;

			return false;
		}

		#region -- Mouse events ---

		//Chart control pointer state handling.
		//Returns true if property values changed and control should be rendered again.
		// bMouseOut is true if control is not re-rendering after calling OnMouseEvent().
		// bDown is true if mouse was pressed.
		internal override bool OnMouseEvent(System.Windows.Input.MouseEventArgs e, MouseEventType state, MouseOverObjects objsMouseOver, bool bMouseOut, bool bDown)
		{
			if (!m_bVisible || !m_bMouseInteraction)
				return false;

			// The base is always told the mouse is out, so it does not set the cursor. The real
			// bMouseOut is applied below.
			bool bRet = base.OnMouseEvent(e, state, objsMouseOver, true, bDown);
			// Returns early when the line is neither pressed nor hovered.
			if (m_mouseState == ObjectMouseState.Idle && m_mouseStateHighlight == ObjectMouseState.Idle)
				return false;

			//Check if actually moving the band.
			if (m_bMouseMove)
			{
				if (m_mouseState == ObjectMouseState.Selecting)
				{
					if (state == MouseEventType.Moved)
					{
						// Uses a Manhattan distance, so a press becomes a drag only after moving
						// more than 5 pixels, e.g. 3 across plus 3 down.
						int diffx = Math.Abs(iCurrX - m_iMouseX) + Math.Abs(iCurrY - m_iMouseY);
						if (5 < diffx)
						{
							m_mouseState = ObjectMouseState.Drag;
							SetItemDragStartPosition();
							bRet = true;
						}
					}
				}
			}

			//Dragging.
			if (m_mouseState == ObjectMouseState.Drag)
			{
				bRet = true;

				if (m_axisY != null)
				{
					double dVal = 0;
					// The drag position maps the mouse Y through the Y axis. Setting Value then
					// runs the change callback and raises ValueChanged.
					bool bResult = m_axisY.CoordToValue(m_iMouseY, out dVal);

					if (bResult)
						Value = (double)dVal;
				}

				//MouseOut - STOP moving the item.
				if (state == MouseEventType.Up)
				{
					// The cursor is reset only while the pointer is still inside the control.
					if (!bMouseOut)
						SetChartCursor(MouseCursors.Default);
					m_mouseState = ObjectMouseState.IdleMouseOver;
					bRet = true;
				}
				//Button released - but still moving mouse over the item.
				else if (m_mouseStateHighlight != ObjectMouseState.Idle && state == MouseEventType.Up)
				{
					m_mouseState = ObjectMouseState.Release;
					bRet = true;
				}
			}

			if (!bMouseOut)
				SetProperCursor();

			return bRet;
		}

		//Sets proper mouse pointer type and sets cursor for user control.
		public override void SetProperCursor()
		{
			Cursor cursor = MouseCursors.Default;

			//set cursor
			if (this.m_bMouseInteraction && m_bMouseMove && m_mouseState != ObjectMouseState.Idle)
				cursor = MouseCursors.HSplit;
			else
				cursor = MouseCursors.Default;

			//set cursor
			if (m_owner != null && m_owner.m_viewXY != null)
				m_owner.m_viewXY.OnMouseSetCursor(cursor);
		}

		#endregion ----------------
	}
}

/*
 * Models a rectangular band that spans a value range on one axis, from ValueBegin to ValueEnd,
 * with optional clamping to MinLimit and MaxLimit, and lets the user move or resize it with the
 * mouse. Every value setter ends in UpdateValueChanges, which raises ValuesChanged and reports the
 * change through ChildPropertyChanged. On mouse input, BQB moves the state from Selecting to Drag
 * or Resize once the pointer travels past a pixel tolerance, snapshots the begin and end values,
 * and recomputes them from that snapshot plus the pointer offset. GetResizeBorderOverMouse
 * hit-tests strips along the edges of QEB and REB (X binding) or SEB (Y binding). AQB then raises
 * MovedByMouse, ResizedByMouse or the mouse-down event.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views.ViewXY;

namespace Arction.LightningChartUltimate.SeriesXY
{
	/// <summary>
	/// Band series is X or Y axis bound vertical or horizontal rectangular area.
	/// </summary>
	[global::System.SerializableAttribute]
	[Description("Band series is X or Y axis bound vertical or horizontal rectangular area.")]
	public class Band
			: SeriesBaseXY
	{
		#region Enums ----------------------------------------------

		/// <summary>
		/// Mouse over border status.
		/// </summary>
		[Description("Mouse over border status.")]
		public enum MouseOverBorderStatus
		{
			/// <summary>
			/// None.
			/// </summary>
			[Description("None.")]
			None,
			/// <summary>
			/// Right.
			/// </summary>
			[Description("Right.")]
			Right,
			/// <summary>
			/// Top.
			/// </summary>
			[Description("Top.")]
			Top,
			/// <summary>
			/// Left.
			/// </summary>
			[Description("Left.")]
			Left,
			/// <summary>
			/// Bottom.
			/// </summary>
			[Description("Bottom.")]
			Bottom
		}

		#endregion Enums

		#region Variables ------------------------------------------

		/// <summary>
		/// Pointer travel is measured as |dx| + |dy| in pixels, so a move of 3 right and 3 down
		/// gives 6, which exceeds 5 and starts a drag or resize.
		/// </summary>
		protected const int m_iMouseDragDistanceTolerance = 5;

		/// <summary>
		/// Enforced only while m_bUseLimits is true; the float literal 10.0f widens exactly to
		/// 10.0.
		/// </summary>
		internal double m_dMaxLimit = 10.0f;
		internal Titles.SeriesTitle m_title;
		/// <summary>
		/// Selects which axis converts mouse offsets and which hit rectangles are tested: QEB/REB
		/// for XAxis, SEB for YAxis.
		/// </summary>
		internal AxisBinding m_enumBinding = AxisBinding.XAxis;
		/// <summary>
		/// While false, ValueBegin and ValueEnd take any value and MinLimit/MaxLimit are only
		/// stored.
		/// </summary>
		internal bool m_bUseLimits = false;
		internal double m_dMinLimit = 0;
		/// <summary>
		/// BorderWidth clamps negative input to 0 before storing it here.
		/// </summary>
		internal float m_fBorderWidth = 1.0f;
		internal Color m_colorBorder = Color.FromArgb(128, Color.Black);
		internal Fill m_fill;
		/// <summary>
		/// No ordering between begin and end is enforced; begin may exceed end, and the drag and
		/// edge-detection code handles that reversed case separately.
		/// </summary>
		internal double m_dValueBegin = 0;
		internal double m_dValueEnd = 1.0;
		internal bool m_bIsBehind = false;
		/// <summary>
		/// Disposed in Dispose and dropped in RQB; this class never assigns it.
		/// </summary>
		internal Fill m_fillLegendIcon;
		internal bool m_bMouseMove = true;
		internal bool m_bMouseResize = true;
		/// <summary>
		/// Pixel width of the strip just inside each edge that counts as a resize handle.
		/// ResizeBorderWidth stores it unchecked, so zero or negative values shrink or remove the
		/// strips.
		/// </summary>
		internal int m_iResizeBorderWidth = 6;

		/// <summary>
		/// Not serialized; RQB sets it back to null.
		/// </summary>
		[global::System.NonSerializedAttribute]
		internal object UZ;

		/// <summary>
		/// Begin value when dragging or resizing started.
		/// </summary>
		[NonSerialized]
		double m_dValueBeginBeforeDrag;
		/// <summary>
		/// End value when dragging or resizing started.
		/// </summary>
		[NonSerialized]
		double m_dValueEndBeforeDrag;
		/// <summary>
		/// Begin border is being resized.
		/// </summary>
		[NonSerialized]
		bool m_bResizeBegin;
		/// <summary>
		/// End border is being resized.
		/// </summary>
		[NonSerialized]
		bool m_bResizeEnd;

		/// <summary>
		/// The rectangle on top of the canvas (before rendering)
		/// </summary>
		[NonSerialized]
		internal RectangleF QEB = Rectangle.Empty;
		/// <summary>
		/// The rectangle on bottom of the canvas (before rendering)
		/// </summary>
		[NonSerialized]
		internal RectangleF REB = Rectangle.Empty;
		/// <summary>
		/// The rectangle inside the canvas (before rendering)
		/// </summary>
		[NonSerialized]
		internal RectangleF SEB = RectangleF.Empty;

		#endregion Variables

		#region Constructors and destructor ------------------------

		/// <summary>
		/// Constructor.
		/// </summary>
		public Band()
			: base()
		{
			// Runs the same default setup as the axis-aware constructor, but leaves the axes
			// unassigned.
			Construct();
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner view.</param>
		/// <param name="axisX">X axis.</param>
		/// <param name="axisY">Y axis.</param>
		public Band(ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			// Axis indices are stored alongside the references so SetSubNodeOwners can reattach
			// the axes after deserialization. IndexOf yields -1 for an axis missing from the list,
			// and that index is then never resolved. Without an owner, the indices are left
			// unchanged.
			this.m_yAxis = axisY;
			if (axisY != null)
			{
				if (owner != null)
				{
					this.m_iAssignYAxisIndex = owner.m_listYAxes.IndexOf(axisY);
				}
			}
			this.m_xAxis = axisX;
			if (axisX != null)
			{
				if (owner != null)
				{
					this.m_iAssignXAxisIndex = owner.m_listXAxes.IndexOf(axisX);
				}
			}

			Construct();
		}

		/// <summary>
		/// Base setup runs first, then the fill and title are built. SetSubNodeOwners calls this
		/// again whenever the title is null.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			ConstructFill();
			ConstructTitle();
		}


		/// <summary>
		/// Construct band fill.
		/// </summary>
		void ConstructFill()
		{
			// Default fill is a gradient from silver to gray, both at alpha 150 of 255, so series
			// behind the band stay visible.
			m_fill = new Fill(this);
			m_fill.m_color = Color.FromArgb(150, Color.Silver);
			m_fill.m_colorGradient = Color.FromArgb(150, Color.Gray);
		}


		/// <summary>
		/// Constructs title.
		/// </summary>
		void ConstructTitle()
		{
			// Default title sits at the top right, has no shadow, and is fixed in place because
			// m_bMoveByMouse is false.
			m_title = new Titles.SeriesTitle(this);
			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_strTitleText = A.TI.B(39750);
			m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
			m_title.m_enumVertAlign = AlignmentVertical.Top;
			m_title.m_font = new System.Drawing.Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Regular);
			m_title.m_color = Color.Black;
			m_title.m_bMoveByMouse = false;
		}


		/// <summary>
		/// Check if series is currently visible in legendbox.
		/// </summary>
		/// <param name="strText">Series legend text.</param>
		/// <returns>True, if visible.</returns>
		internal override bool DRB(out string strText)
		{
			// The title text doubles as the legend entry text; the returned flag is only the
			// legend visibility setting.
			strText = this.m_title.m_strTitleText;
			return m_bShowInLegendBox;
		}

		/// <summary>
		/// Gets the proper color for LegendBox)
		/// </summary>
		internal override Color QQB()
		{
			// The legend uses the title's text color rather than the fill color.
			return m_title.m_color;
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~Band()
		{
			// Dispose nulls the fill and legend icon fields, so a later call from this finalizer
			// skips them.
			Dispose();
		}


		/// <summary>
		/// Dispose.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if (m_fill != null)
			{
				m_fill.Dispose();
				m_fill = null;
			}

			if (m_fillLegendIcon != null)
			{
				m_fillLegendIcon.Dispose();
				m_fillLegendIcon = null;
			}
		}


		/// <summary>
		/// Changes title.
		/// </summary>
		/// <param name="value"></param>
		void SetTitle(Titles.SeriesTitle value)
		{
			// The previous title is disposed before it is replaced. A null value is stored as is,
			// and the next SetSubNodeOwners call rebuilds it through Construct.
			if (m_title != null) m_title.Dispose();
			this.m_title = value;
			if (this.m_title != null) m_title.SetSubNodeOwners(this);
		}

		/// <summary>
		/// Set Fill
		/// </summary>
		/// <param name="value"></param>
		void SetFill(Fill value)
		{
			// Unlike SetTitle, a null fill is never kept: ConstructFill immediately creates a
			// fresh default fill.
			if (m_fill != null)
			{
				m_fill.Dispose();
			}

			m_fill = value;
			if (m_fill != null)
			{
				m_fill.SetSubNodeOwners(this);
			}
			else
			{
				ConstructFill();
			}
		}

		/// <summary>
		/// Clamps begin and end values between MinLimit and MaxLimit.
		/// </summary>
		void ValidateValueLimitsY()
		{
			// Clamps each value independently and never reorders them; despite the name, it serves
			// both bindings. With MinLimit 0 and MaxLimit 10, begin -2 and end 12 become 0 and 10.
			// If MinLimit exceeds MaxLimit, the max checks run last, so values end at MaxLimit.
			if (m_dValueBegin < m_dMinLimit)
			{
				m_dValueBegin = m_dMinLimit;
			}
			if (m_dValueEnd < m_dMinLimit)
			{
				m_dValueEnd = m_dMinLimit;
			}
			if (m_dValueEnd > m_dMaxLimit)
			{
				m_dValueEnd = m_dMaxLimit;
			}
			if (m_dValueBegin > m_dMaxLimit)
			{
				m_dValueBegin = m_dMaxLimit;
			}
		}

		#endregion Constructors and destructor

		#region Functions ------------------------------------------

		/// <summary>
		/// Method is called after deserialization actions have been completed.
		/// </summary>
		/// <param name="context"></param>
		[global::System.Runtime.Serialization.OnDeserializedAttribute]
		protected void OnDeserialized(StreamingContext context)
		{
			// After deserialization the non-serialized owner links are gone, so the title and fill
			// are rebuilt or re-parented and the axes re-resolved by index.
			base.OnDeserialized(context);
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Sets node owner.
		/// </summary>
		/// <param name="ownerNode"></param>
		/// <returns>True, if another instance.</returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// The result is the OR of the base result and each child's result, so any one of them
			// reporting another instance makes this return true.
			bool bAnotherInstance = base.SetSubNodeOwners(ownerNode);

			// A missing title triggers full Construct, which replaces both the fill and the title
			// with defaults.
			if (m_title == null)
			{
				Construct();
			}
			else
			{
				if (m_fill == null)
				{
					// Same defaults as ConstructFill, used when the title survived but the fill
					// did not.
					m_fill = new Fill(this);
					m_fill.m_color = Color.FromArgb(150, Color.Silver);
					m_fill.m_colorGradient = Color.FromArgb(150, Color.Gray);
				}
				bAnotherInstance |= m_fill.SetSubNodeOwners(this);
				bAnotherInstance |= m_title.SetSubNodeOwners(this);
			}

			// Only the axis matching the current binding is resolved, and only from a non-negative
			// index within the list. Otherwise the reference stays null and the drag and resize
			// branches for that binding skip all axis conversions.
			if (this.m_viewXY != null)
			{
				if (m_xAxis == null)
				{
					if (m_enumBinding == AxisBinding.XAxis)
					{
						if (0 <= m_iAssignXAxisIndex)
						{
							if (this.m_viewXY.m_listXAxes != null)
							{
								if (m_iAssignXAxisIndex < this.m_viewXY.m_listXAxes.Count)
								{
									this.m_xAxis = this.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];
								}
							}
						}
					}
				}
				if (m_yAxis == null)
				{
					if (m_enumBinding == AxisBinding.YAxis)
					{
						if (0 <= m_iAssignYAxisIndex)
						{
							if (this.m_viewXY.m_listYAxes != null)
							{
								if (m_iAssignYAxisIndex < this.m_viewXY.m_listYAxes.Count)
								{
									this.m_yAxis = this.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];
								}
							}
						}
					}
				}
			}

			return bAnotherInstance;

		}

		#endregion Functions

		#region Properties -----------------------------------------

		/// <summary>
		/// Series title.
		/// </summary>
		[Description("Series title.")]
		public Arction.LightningChartUltimate.Titles.SeriesTitle Title
		{
			get
			{
				return m_title;
			}
			set
			{
				SetTitle(value);
				// The new title is re-parented before the change is reported, so listeners see an
				// attached title.
				ChildPropertyChanged(this, this, (uint)0x0020, "");			
			}
		}

		/// <summary>
		/// Is the band bound to X or Y axis.
		/// </summary>
		[System.ComponentModel.DefaultValue(AxisBinding.XAxis)]
		[Description("Is the band bound to X or Y axis.")]
		public AxisBinding Binding
		{
			get
			{
				return m_enumBinding;
			}
			set
			{
				// Changing the binding does not re-resolve axes; the other axis is resolved only
				// at the next SetSubNodeOwners.
				m_enumBinding = value;
				ChildPropertyChanged(this, this, (uint)0x0020, "");
			}
		}

		/// <summary>
		/// Are valide limits set by MinLimit and MaxLimit properties.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[Description("Maximum value for ValueBegin or ValueEnd.")]
		public bool UseLimits
		{
			get
			{
				return m_bUseLimits;
			}
			set
			{
				// Turning limits on clamps the current values immediately, and ValuesChanged fires
				// only if clamping moved one. Turning them off leaves the values as they are and
				// sends no notification.
				m_bUseLimits = value;
				if (m_bUseLimits)
				{
					double dOldValueBegin = m_dValueBegin;
					double dOldValueEnd = m_dValueEnd;
					ValidateValueLimitsY();
					UpdateValueChanges(dOldValueBegin, dOldValueEnd);
				}
			}
		}

		/// <summary>
		/// Minimum value for ValueBegin or ValueEnd.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(double), "0")]
		[Description("Minimum value for ValueBegin or ValueEnd.")]
		public double MinLimit
		{
			get
			{
				return m_dMinLimit;
			}
			set
			{
				// The old values are captured before the limit changes so UpdateValueChanges can
				// see whether clamping moved anything. Unlike MaxLimit, this setter sends no
				// ChildPropertyChanged when nothing moved.
				double dOldValueBegin = m_dValueBegin;
				double dOldValueEnd = m_dValueEnd;
				m_dMinLimit = value;
				if (m_bUseLimits)
				{
					ValidateValueLimitsY();
					UpdateValueChanges(dOldValueBegin, dOldValueEnd);
				}
			}
		}

		/// <summary>
		/// Maximum value for ValueBegin or ValueEnd.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(double), "10")]
		[Description("Maximum value for ValueBegin or ValueEnd.")]
		public double MaxLimit
		{
			get
			{
				return m_dMaxLimit;
			}

			set
			{
				double dOldValueBegin = m_dValueBegin;
				double dOldValueEnd = m_dValueEnd;
				m_dMaxLimit = value;
				if (m_bUseLimits)
				{
					ValidateValueLimitsY();
					UpdateValueChanges(dOldValueBegin, dOldValueEnd);
				}
				// Sent on every MaxLimit assignment, even when limits are off or nothing was
				// clamped.
				ChildPropertyChanged(this, this, (uint)0, "");
			}
		}

		/// <summary>
		/// Fill.
		/// </summary>
		[Description("Fill.")]
		public Fill Fill
		{
			get
			{
				return m_fill;
			}
			set
			{
				// A null value is replaced by a default fill inside SetFill before this
				// notification goes out.
				SetFill(value);
				ChildPropertyChanged(this, this, (uint)0x0060, "");				
			}
		}

		/// <summary>
		/// Border width.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof (float), "1")]
		[Description("Border width.")]
		public float BorderWidth
		{
			get
			{
				return m_fBorderWidth;
			}
			set
			{
				// A negative width such as -3 is stored as 0.
				if (value < 0)
				{
					value = 0;
				}
				m_fBorderWidth = value;
				ChildPropertyChanged(this, this, (uint)0x0060, "");	
			}
		}

		/// <summary>
		/// Border color.
		/// </summary>
		[Description("Border color.")]
		public Color BorderColor
		{
			get
			{
				return m_colorBorder;
			}
			set
			{
				m_colorBorder = value;
				ChildPropertyChanged(this, this, (uint)0x0060, "");				
			}
		}

		/// <summary>
		/// Band begin value.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(double), "0")]
		[Description("Band begin value.")]
		public double ValueBegin
		{
			get
			{
				return m_dValueBegin;
			}
			set
			{
				double dOldBegin = m_dValueBegin;
				// The raw value is stored first and then clamped, so with limits 0..10 assigning
				// -3 leaves begin at 0. ValuesChanged fires only if begin was not already 0.
				m_dValueBegin = value;
				if (m_bUseLimits)
				{
					ValidateValueLimitsY();
				}
				UpdateValueChanges(dOldBegin, m_dValueEnd);
			}

		}

		/// <summary>
		/// Band end value.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(double), "1")]
		[Description("Band end value.")]
		public double ValueEnd
		{
			get
			{
				return m_dValueEnd;
			}
			set
			{
				double dOldEnd = m_dValueEnd;
				// Mirrors ValueBegin. The resize code assigns through this property, so each
				// resize step is clamped and notified in the same way.
				m_dValueEnd = value;
				if (m_bUseLimits)
				{
					ValidateValueLimitsY();
				}
				UpdateValueChanges(m_dValueBegin, dOldEnd);
			}
		}

		/// <summary>
		/// Allows moving the band with mouse.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[Description("Allows moving the band with mouse.")]
		public bool MoveByMouse
		{
			get
			{
				return m_bMouseMove;
			}
			set
			{
				// Stored without a change notification; SetProperCursor and BQB read it on the
				// next mouse event.
				m_bMouseMove = value;
			}
		}

		/// <summary>
		/// Allows resizing the band with mouse.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[Description("Allows resizing the band with mouse.")]
		public bool MouseResize
		{
			get
			{
				return m_bMouseResize;
			}
			set
			{
				// Stored without notification; it gates both edge detection in
				// GetResizeBorderOverMouse and the Resize state in BQB.
				m_bMouseResize = value;
			}
		}

		/// <summary>
		/// Is the band behind line series or on front of it.
		/// </summary>
		[DefaultValue(false)]
		[Description("Is the band behind line series or on front of it.")]
		public bool Behind
		{
			get
			{
				return m_bIsBehind;
			}
			set
			{
				// Reported with the same change flag as value changes.
				m_bIsBehind = value;
				ChildPropertyChanged(this, this, (uint)0x0020, "");
			}
		}

		/// <summary>
		/// Width of band border used for resizing the band with mouse.
		/// </summary>
		[Description("Band resize border width.")]
		[DefaultValue(6)]
		public int ResizeBorderWidth
		{
			get
			{
				return m_iResizeBorderWidth;
			}
			set
			{
				// Reported with a zero change flag.
				m_iResizeBorderWidth = value;
				ChildPropertyChanged(this, this, (uint)0x0000, "");
			}

		}

		#endregion Properties

		#region Events ---------------------------------------------

		/// <summary>
		/// Delegate for event ResizedByMouse.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ValueBegin"></param>
		/// <param name="ValueEnd"></param>
		/// <param name="cancelRendering">If true cancels chart rendering.</param>
		[Description("Delegate for event ResizedByMouse.")]
		public delegate void ResizedByMouseHandler(Band sender, double ValueBegin, double ValueEnd, ref bool cancelRendering);

		/// <summary>
		/// Band moved by mouse.
		/// </summary>
		[Description("Moved by mouse.")]
		[field: NonSerialized]
		public virtual event MouseEventHandler MovedByMouse;

		/// <summary>
		/// Band resized by mouse.
		/// </summary>
		[Description("Band has been resized by mouse.")]
		[field: NonSerialized]
		public virtual event ResizedByMouseHandler ResizedByMouse;



		/// <summary>
		/// Clears Band. Does nothing by default.
		/// </summary>
		public override void Clear()
		{
		}

		/// <summary>
		/// Sets band begin and end value
		/// </summary>
		/// <param name="begin">Begin value.</param>
		/// <param name="end">End value.</param>
		public void SetValues(double begin, double end)
		{
			// Both values are stored before clamping, so a move that changes both ends raises a
			// single ValuesChanged. The drag code relies on this for every mouse step.
			double dOldValueBegin = m_dValueBegin;
			double dOldValueEnd = m_dValueEnd;

			m_dValueBegin = begin;
			m_dValueEnd = end;
			if (m_bUseLimits)
			{
				ValidateValueLimitsY();
			}
			UpdateValueChanges(dOldValueBegin, dOldValueEnd);
		}

		/// <summary>
		/// UpdateValueChanges.
		/// </summary>
		/// <param name="dOldValueBegin"></param>
		/// <param name="dOldValueEnd"></param>
		void UpdateValueChanges(double dOldValueBegin, double dOldValueEnd)
		{
			// Does nothing when neither value changed, so repeated identical assignments raise no
			// event. A handler that sets cancel adds bit 0x8000 to the flag, giving 0x0020 |
			// 0x8000 = 0x8020 for ChildPropertyChanged.
			if (dOldValueBegin != m_dValueBegin || dOldValueEnd != m_dValueEnd)
			{
				uint uiChange = (uint)0x0020;
				bool cancel = false;
				if (ValuesChanged != null)
				{
					ValuesChanged(this, m_dValueBegin, m_dValueEnd, ref cancel);
				}
				if (cancel)
				{
					uiChange |= (uint)0x00008000;
				}
				ChildPropertyChanged(this, this, uiChange, "");
			}
		}

		/// <summary>
		/// Band begin and/or end value have been changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="newBeginValue"></param>
		/// <param name="newEndValue"></param>
		/// <param name="cancelRendering"></param>
		[Description("Band begin and/or end value have been changed.")]
		[field: NonSerialized]
		public event ValuesChangedHandler ValuesChanged;
		/// <summary>
		/// Delegate for event ValuesChanged.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="newBeginValue">New begin value.</param>
		/// <param name="newEndValue">New end value.</param>
		/// <param name="cancelRendering">Do you want to cancel chart rendering.</param>
		[Description("Delegate for event ValuesChanged.")]
		public delegate void ValuesChangedHandler(Band sender, double newBeginValue, double newEndValue, ref bool cancelRendering);


		#endregion Events

		#region Mouse events ------

		internal override void CQB()
		{
			// The cleared rectangles have zero width, so the 0 < Width guards in the X-binding
			// edge test reject them.
			QEB = Rectangle.Empty;
			REB = Rectangle.Empty;
			SEB = Rectangle.Empty;
		}

		/// <summary>
		/// Set by GetResizeBorderOverMouse and BQB when the last test found the pointer on a resize
		/// edge. SetProperCursor reads it while the band is Selecting or Selected.
		/// </summary>
		[NonSerialized]
		internal bool ACB = false;

		internal override void RQB()
		{
			base.RQB();
			// Drops the UZ field and the legend icon fill after the base reset; the legend icon is
			// not disposed here.
			UZ = null;
			m_fillLegendIcon = null;
		}

		/// <summary>
		/// Sets mouse cursor according to state
		/// </summary>
		public override void SetProperCursor()
		{
			// Cursor handling applies only while mouse interaction is on and at least one of move
			// or resize is allowed. Otherwise the cursor is left as it is.
			if (!m_bMouseInteraction)
			{
				return;
			}
			if (!m_bMouseResize && !m_bMouseMove)
			{
				return;
			}

			// Movement cursors follow the binding: SizeWE for an X-bound band, which moves
			// horizontally, and SizeNS for a Y-bound band.
			if (m_bMouseMove && C == MouseItemBase.ObjectMouseState.Drag)
			{
				if (m_enumBinding == AxisBinding.XAxis)
				{
					SetChartCursor(Cursors.SizeWE);
				}
				else
				{
					SetChartCursor(Cursors.SizeNS);
				}
			}
			else if (m_bMouseResize && C == MouseItemBase.ObjectMouseState.Resize)
			{
				// Resize cursors use the split shapes, VSplit for X binding and HSplit for Y
				// binding.
				if (m_enumBinding == AxisBinding.XAxis)
				{
					SetChartCursor(MouseCursors.VSplit);
				}
				else
				{
					SetChartCursor(MouseCursors.HSplit);
				}
			}
			else if (C == MouseItemBase.ObjectMouseState.Selecting || C == MouseItemBase.ObjectMouseState.Selected)
			{
				// While selecting, ACB decides between the resize cursor and the move cursor. With
				// neither applicable, the default cursor is shown.
				if (m_bMouseResize && ACB)
				{
					if (m_enumBinding == AxisBinding.XAxis)
					{
						SetChartCursor(MouseCursors.VSplit);
					}
					else
					{
						SetChartCursor(MouseCursors.HSplit);
					}
				}
				else if (m_bMouseMove)
				{
					if (m_enumBinding == AxisBinding.XAxis)
					{
						SetChartCursor(Cursors.SizeWE);
					}
					else
					{
						SetChartCursor(Cursors.SizeNS);
					}
				}
				else
				{
					SetChartCursor(MouseCursors.Default);
				}
			}
			else if (C == MouseItemBase.ObjectMouseState.IdleMouseOver)
			{
				// Hovering probes the edges at the stored mouse position. Without mouse arguments
				// it uses (-10, -10), a negative point meant to fall outside the band's
				// rectangles. The probe also updates ACB as a side effect.
				bool left = false;
				bool right = false;
				if (m_mouseEventArguments != null)
				{
					GetResizeBorderOverMouse(m_iMouseX, m_iMouseY, ref left, ref right);
				}
				else
				{
					GetResizeBorderOverMouse(-10, -10, ref left, ref right);
				}
				if (m_bMouseResize)
				{
					if (left || right)
					{
						if (m_enumBinding == AxisBinding.XAxis)
						{
							SetChartCursor(MouseCursors.VSplit);
						}
						else
						{
							SetChartCursor(MouseCursors.HSplit);
						}
					}
					else
					{
						if (m_bMouseMove)
						{
							if (m_enumBinding == AxisBinding.XAxis)
							{
								SetChartCursor(Cursors.SizeWE);
							}
							else
							{
								SetChartCursor(Cursors.SizeNS);
							}
						}
						else
						{
							SetChartCursor(MouseCursors.Default);
						}
					}
				}
				else
				{
					if (m_bMouseMove)
					{
						if (m_enumBinding == AxisBinding.XAxis)
						{
							SetChartCursor(Cursors.SizeWE);
						}
						else
						{
							SetChartCursor(Cursors.SizeNS);
						}
					}
					else
					{
						SetChartCursor(MouseCursors.Default);
					}
				}
			}
		}

		/// <summary>
		/// Gets if band is under point (x, y).
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public override bool IsMouseOver(int x, int y)
		{
			// Edges are tested first so the resize strips count as part of the band. Then the
			// point is tested inclusively against both QEB and REB for X binding, or against SEB
			// for Y binding.
			MouseOverBorderStatus status = IsMouseOverBorder(x, y);
			if (status != MouseOverBorderStatus.None)
			{
				return true;
			}
			if (m_enumBinding == AxisBinding.XAxis)
			{
				return ((QEB.X <= x && x <= QEB.Right && QEB.Y <= y && y <= QEB.Bottom) ||
					(REB.X <= x && x <= REB.Right && REB.Y <= y && y <= REB.Bottom));
			}
			else
			{
				return ((SEB.X <= x && x <= SEB.Right &&
					SEB.Top <= y && y <= SEB.Bottom));
			}
		}

		/// <summary>
		/// Gets the border over mouse.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public virtual MouseOverBorderStatus IsMouseOverBorder(int x, int y)
		{
			// Returns only Left, Right or None; Top and Bottom are never produced here. Y-bound
			// edges are also reported as Left or Right, after the begin/end and axis-reversal
			// remapping in GetResizeBorderOverMouse.
			bool left = false;
			bool right = false;
			GetResizeBorderOverMouse(x, y, ref left, ref right);
			if (left)
			{
				return MouseOverBorderStatus.Left;
			}
			if (right)
			{
				return MouseOverBorderStatus.Right;
			}
			return MouseOverBorderStatus.None;
		}

		

		/// <summary>
		/// Handles mouse states and cursor of the UI
		/// </summary>
		/// <param name="e">MouseEventArgs of the form's event</param>
		/// <param name="eventType">Mouse event type.</param>
		/// <returns>True if the events have modified the state</returns>
		internal override bool BQB(MouseEventArgs e, MouseEventType eventType, A.FC contControl, bool bResetChartCursor, bool primary)
		{
			// A hidden or non-interactive band drops all drag and resize state, so interaction
			// does not resume mid-drag when it is re-enabled.
			if (!m_bVisible || !m_bMouseInteraction)
			{
				// Idle state, neither mouse down nor selected
				C = MouseItemBase.ObjectMouseState.Idle;
				m_bMouseOver = false;
				ACB = false;
				m_bResizeBegin = false;
				m_bResizeEnd = false;
				return false;
			}

			// If the base handled the event and left the state Idle, there is nothing to move or
			// resize.
			bool state = base.BQB(e, eventType, contControl, bResetChartCursor, primary);
			if (state)	// Info set
			{
				if (C == MouseItemBase.ObjectMouseState.Idle)
				{
					return false;
				}
			}

			bool left = false;
			bool right = false;


			// Detect possible drag
			if (m_bMouseMove)
			{
				// A press becomes a drag only after the pointer has moved more than
				// m_iMouseDragDistanceTolerance from (I, J). This keeps a click from nudging the
				// band.
				if (C == MouseItemBase.ObjectMouseState.Selecting)
				{
					if (eventType == MouseEventType.Moved)
					{
						if (System.Math.Abs(I - m_iMouseX) + System.Math.Abs(J - m_iMouseY) > m_iMouseDragDistanceTolerance)
						{
							C = MouseItemBase.ObjectMouseState.Drag;
							SetItemDragStartPosition();
						}
					}
				}
			}

			// Detect mouse over resize borders 
			if (m_bMouseResize)
			{
				// The drag block above may already have turned Selecting into Drag, so this test
				// only fires when moving is disabled. It still matters because IsMouseOverBorder
				// sets ACB, and the start block below uses ACB to switch a new Drag into Resize.
				if (IsMouseOverBorder(I, J) != MouseOverBorderStatus.None)
				{
					if (C == MouseItemBase.ObjectMouseState.Selecting)
					{
						if (System.Math.Abs(I - m_iMouseX) + System.Math.Abs(J - m_iMouseY) > m_iMouseDragDistanceTolerance)
						{
							SetItemDragStartPosition();
							C = MouseItemBase.ObjectMouseState.Resize;
						}
					}
				}
			}

			// Edges are re-tested at (I, J) on each call in Resize state. The begin/end flags are
			// overwritten only when an edge is found, so the previous choice is kept otherwise.
			if (C == MouseItemBase.ObjectMouseState.Resize)
			{
				GetResizeBorderOverMouse(I, J, ref left, ref right);
				ACB = left || right;
				if (ACB)
				{
					m_bResizeBegin = left;
					m_bResizeEnd = right;
				}
			}

			// In the remaining states the edges are tested at the current pointer position, which
			// keeps ACB in step with hovering.
			if (!(C == MouseItemBase.ObjectMouseState.Idle || C == MouseItemBase.ObjectMouseState.Selecting || C == MouseItemBase.ObjectMouseState.Drag || C == MouseItemBase.ObjectMouseState.Resize))
			{
				GetResizeBorderOverMouse(m_iMouseX, m_iMouseY, ref left, ref right);
			}

			// Check drag/resize start
			if (C == MouseItemBase.ObjectMouseState.Resize || C == MouseItemBase.ObjectMouseState.Drag)
			{
				// Snapshot the values once, when Drag or Resize first differs from F. Later steps
				// add the total pointer offset to this snapshot instead of to the current values,
				// so rounding and clamping do not accumulate.
				if (F != C)	// Drag or Resize start for real
				{
					state = true;

					m_dValueBeginBeforeDrag = m_dValueBegin;
					m_dValueEndBeforeDrag = m_dValueEnd;

					if (ACB && m_bMouseResize)
					{
						m_bResizeBegin = left;
						m_bResizeEnd = right;

						C = MouseItemBase.ObjectMouseState.Resize;
					}
					else if (m_bMouseMove)
					{
						C = MouseItemBase.ObjectMouseState.Drag;
					}
				}
			}

			// Get out of the drag/resize mode
			if (C == MouseItemBase.ObjectMouseState.Release)
			{
				// Releasing ends any resize; begin and end keep whatever the last step set.
				state = true;
				if (!bResetChartCursor)
				{
					// Set normal cursor
					SetChartCursor(MouseCursors.Default);
				}

				// Clearing both flags stops a later Resize state from moving an edge until a new
				// edge is found.
				m_bResizeBegin = false;
				m_bResizeEnd = false;
			}

			if (C == MouseItemBase.ObjectMouseState.Drag)
			{
				state = true;
				double dNewBegin = Double.MinValue;
				double dNewEnd = Double.MinValue;

				if (m_enumBinding == AxisBinding.XAxis)
				{
					if (m_xAxis != null)
					{
						if (m_xAxis.m_scaleType == AxisScaleType.Linear)
						{
							double dMoveX = m_viewXY.OID(m_xAxis, m_iMouseX - I, 0);
							double dMoveLen = m_dValueEnd - m_dValueBegin;
							if (m_bUseLimits)
							{
								if (m_dValueBegin < m_dValueEnd)
								{
									// With limits 0..10 and a snapshot of 2..5 (length 3), a
									// dMoveX of -3 gives begin -1, which is below 0. Begin is
									// pinned to 0 and end becomes 3.
									if ((m_dValueBeginBeforeDrag + dMoveX) < m_dMinLimit)
									{
										dNewBegin = m_dMinLimit;
									}
									else if ((m_dValueEndBeforeDrag + dMoveX) > m_dMaxLimit)
									{
										dNewBegin = m_dMaxLimit - dMoveLen;
									}
									else
									{
										dNewBegin = m_dValueBeginBeforeDrag + dMoveX;
									}
									dNewEnd = dNewBegin + dMoveLen;
								}
								else
								{
									// With a reversed snapshot of 8..5 (length -3) and a dMoveX of
									// +4, begin 12 exceeds 10. Begin is pinned to 10 and end
									// becomes 7.
									if ((m_dValueBeginBeforeDrag + dMoveX) > m_dMaxLimit)
									{
										dNewBegin = m_dMaxLimit;
									}
									else if ((m_dValueEndBeforeDrag + dMoveX) < m_dMinLimit)
									{
										dNewBegin = m_dMinLimit - dMoveLen;
									}
									else
									{
										dNewBegin = m_dValueBeginBeforeDrag + dMoveX;
									}
									dNewEnd = dNewBegin + dMoveLen;
								}
							}
							else
							{
								dNewBegin = m_dValueBeginBeforeDrag + dMoveX;
								dNewEnd = m_dValueEndBeforeDrag + dMoveX;
							}
						}
						else
						{
							// On a non-linear axis the snapshot ends are moved in pixels and
							// converted back, so the band keeps its pixel width rather than its
							// value width.
							int iMoveX = m_iMouseX - I;
							float fBeginMouseCoord = m_xAxis.ValueToCoord(m_dValueBeginBeforeDrag);
							float fEndMouseCoord = m_xAxis.ValueToCoord(m_dValueEndBeforeDrag);
							double dXCoordBegin = 0;
							double dXCoordEnd = 0;
							// If either coordinate cannot be converted, the band keeps its
							// current values.
							if (m_xAxis.CoordToValue((int) fBeginMouseCoord + iMoveX, out dXCoordBegin, false) &&
								m_xAxis.CoordToValue((int) fEndMouseCoord + iMoveX, out dXCoordEnd, false))
							{
								if (m_bUseLimits)
								{
									// When an end hits a limit, that end is pinned and the other
									// end is recomputed from the limit's pixel position plus or
									// minus the original pixel length fMoveLen.
									float fMoveLen = fEndMouseCoord - fBeginMouseCoord;
									if (m_dValueBegin < m_dValueEnd)
									{
										if (dXCoordBegin < m_dMinLimit)
										{
											dNewBegin = m_dMinLimit;
											float coord = m_xAxis.ValueToCoord(m_dMinLimit) + fMoveLen;
											double coordValue;
											if (m_xAxis.CoordToValue((int)coord, out coordValue, false))
											{
												dNewEnd = coordValue;
											}
										}
										else if (dXCoordEnd > m_dMaxLimit)
										{
											dNewEnd = m_dMaxLimit;
											float coord = m_xAxis.ValueToCoord(m_dMaxLimit) - fMoveLen;
											double coordValue;
											if (m_xAxis.CoordToValue((int)coord, out coordValue, false))
											{
												dNewBegin = coordValue;
											}
										}
										else
										{
											dNewBegin = dXCoordBegin;
											dNewEnd = dXCoordEnd;
										}
									}
									else if (dXCoordBegin > m_dMaxLimit)
									{
										dNewBegin = m_dMaxLimit;
										float coord = m_xAxis.ValueToCoord(m_dMaxLimit) + fMoveLen;
										double coordValue;
										if (m_xAxis.CoordToValue((int) coord, out coordValue, false))
										{
											dNewEnd = coordValue;
										}
									}
									else if (dXCoordEnd < m_dMinLimit)
									{
										dNewEnd = m_dMinLimit;
										float coord = m_xAxis.ValueToCoord(m_dMinLimit) - fMoveLen;
										double coordValue;
										if (m_xAxis.CoordToValue((int)coord, out coordValue, false))
										{
											dNewBegin = coordValue;
										}
									}
									else
									{
										dNewBegin = dXCoordBegin;
										dNewEnd = dXCoordEnd;
									}
								}
								else
								{
									dNewBegin = dXCoordBegin;
									dNewEnd = dXCoordEnd;
								}
							}
							else
							{
								dNewBegin = m_dValueBegin;
								dNewEnd = m_dValueEnd;
							}
						}
					}
				}
				else // YAxis
				{
					if (m_yAxis != null)
					{
						if (m_yAxis.m_scaleType == AxisScaleType.Linear)
						{
							// Y drag passes the pixel offset m_iMouseY - J through OID and
							// subtracts the result from the snapshot, where X drag adds it. The
							// limit branches otherwise match the X case.
							double dMoveY = m_viewXY.OID(m_yAxis, 0, m_iMouseY - J);
							double dMoveLen = m_dValueEnd - m_dValueBegin;
							if (m_bUseLimits)
							{
								if (m_dValueBegin < m_dValueEnd)
								{
									if ((m_dValueBeginBeforeDrag - dMoveY) < m_dMinLimit)
									{
										dNewBegin = m_dMinLimit;
									}
									else if ((m_dValueEndBeforeDrag - dMoveY) > m_dMaxLimit)
									{
										dNewBegin = m_dMaxLimit - dMoveLen;
									}
									else
									{
										dNewBegin = m_dValueBeginBeforeDrag - dMoveY;
									}
									dNewEnd = dNewBegin + dMoveLen;
								}
								else
								{
									if ((m_dValueBeginBeforeDrag - dMoveY) > m_dMaxLimit)
									{
										dNewBegin = m_dMaxLimit;
									}
									else if ((m_dValueEndBeforeDrag - dMoveY) < m_dMinLimit)
									{
										dNewBegin = m_dMinLimit - dMoveLen;
									}
									else
									{
										dNewBegin = m_dValueBeginBeforeDrag - dMoveY;
									}
									dNewEnd = dNewBegin + dMoveLen;
								}
							}
							else
							{
								dNewBegin = m_dValueBeginBeforeDrag - dMoveY;
								dNewEnd = m_dValueEndBeforeDrag - dMoveY;
							}
						}
						else
						{
							// On a non-linear Y axis, the snapshot ends' pixel positions come from
							// the Y of m_viewXY.BWB in the axis segment. They are shifted by
							// iMoveY and converted back with m_yAxis.LXB; pinned ends use the same
							// pixel-length rule as the X branch.
							float fYSegTop;
							float fYSegHeight;
							m_yAxis.GetGraphSegmentTopAndHeight(out fYSegTop, out fYSegHeight);

							float fBeginMouseCoord = m_viewXY.BWB(0, m_dValueBeginBeforeDrag, fYSegTop, fYSegHeight, 0, 1, m_xAxis, m_yAxis).Y;
							float fEndMouseCoord = m_viewXY.BWB(0, m_dValueEndBeforeDrag, fYSegTop, fYSegHeight, 0, 1, m_xAxis, m_yAxis).Y;
							int iMoveY = m_iMouseY - J;
							if (m_bUseLimits)
							{
								float fMoveLen = fEndMouseCoord - fBeginMouseCoord;
								double dNewValueBegin = m_yAxis.LXB(fBeginMouseCoord + iMoveY, fYSegTop, fYSegHeight);
								double dNewValueEnd = m_yAxis.LXB(fEndMouseCoord + iMoveY, fYSegTop, fYSegHeight);
								if (m_dValueBegin < m_dValueEnd)
								{
									if (dNewValueBegin < m_dMinLimit)
									{
										dNewBegin = m_dMinLimit;
										float coord = m_viewXY.BWB(0, m_dMinLimit, fYSegTop, fYSegHeight, 0, 1, m_xAxis, m_yAxis).Y + fMoveLen;
										dNewEnd = m_yAxis.LXB(coord, fYSegTop, fYSegHeight);
									}
									else if (dNewValueEnd > m_dMaxLimit)
									{
										dNewEnd = m_dMaxLimit;
										float coord = m_viewXY.BWB(0, m_dMaxLimit, fYSegTop, fYSegHeight, 0, 1, m_xAxis, m_yAxis).Y - fMoveLen;
										dNewBegin = m_yAxis.LXB(coord, fYSegTop, fYSegHeight);
									}
									else
									{
										dNewBegin = dNewValueBegin;
										dNewEnd = dNewValueEnd;
									}
								}
								else
								{
									if (dNewValueBegin > m_dMaxLimit)
									{
										dNewBegin = m_dMaxLimit;
										float coord = m_yAxis.BWB(m_dMaxLimit, fYSegTop, fYSegHeight) + fMoveLen;
										dNewEnd = m_yAxis.LXB(coord, fYSegTop, fYSegHeight);
									}
									else if (dNewValueEnd < m_dMinLimit)
									{
										dNewEnd = m_dMinLimit;
										float coord = m_yAxis.BWB(m_dMinLimit, fYSegTop, fYSegHeight) - fMoveLen;
										dNewBegin = m_yAxis.LXB(coord, fYSegTop, fYSegHeight);
									}
									else
									{
										dNewBegin = dNewValueBegin;
										dNewEnd = dNewValueEnd;
									}
								}
							}
							else
							{
								dNewBegin = m_yAxis.LXB(fBeginMouseCoord + iMoveY, fYSegTop, fYSegHeight);
								dNewEnd = m_yAxis.LXB(fEndMouseCoord + iMoveY, fYSegTop, fYSegHeight);
							}
						}
					}
				}

				// SetValues clamps again when limits are on and raises at most one ValuesChanged
				// for the step.
				SetValues(dNewBegin, dNewEnd);
			}
			else if (C == MouseItemBase.ObjectMouseState.Resize)
			{
				// Only the edge chosen when the resize started moves. Each step goes through the
				// ValueBegin or ValueEnd setter, so it is clamped and notified on its own. An edge
				// may be dragged past the other one, leaving begin greater than end.
				state = true;
				if (m_enumBinding == AxisBinding.XAxis)
				{
					if (m_xAxis != null)
					{
						if (m_xAxis.m_scaleType == AxisScaleType.Linear)
						{
							// The offset is taken as I - m_iMouseX and then subtracted, which
							// equals adding m_iMouseX - I, matching the sign of the X drag.
							double dMoveX = m_viewXY.OID(m_xAxis, I - m_iMouseX, 0);

							if (m_bResizeBegin)
							{
								ValueBegin = m_dValueBeginBeforeDrag - dMoveX;
							}
							else if (m_bResizeEnd)
							{
								ValueEnd = m_dValueEndBeforeDrag - dMoveX;
							}
						}
						else
						{
							double dXCoord = 0;
							// On a non-linear X axis the moving edge jumps to the value under the
							// pointer instead of being offset from the snapshot.
							m_xAxis.CoordToValue(m_iMouseX, out dXCoord, false);
							if (m_bResizeBegin)
							{
								ValueBegin = dXCoord;
							}
							else if (m_bResizeEnd)
							{
								ValueEnd = dXCoord;
							}
						}
					}
				}
				else // YAxis
				{
					if (m_yAxis != null)
					{
						if (m_yAxis.m_scaleType == AxisScaleType.Linear)
						{
							double dMoveY = m_viewXY.OID(m_yAxis, 0, m_iMouseY - J);
							if (m_bResizeBegin)
							{
								ValueBegin = m_dValueBeginBeforeDrag - dMoveY;
							}
							else if (m_bResizeEnd)
							{
								ValueEnd = m_dValueEndBeforeDrag - dMoveY;
							}
						}
						else
						{
							double dYCoord = 0;
							// The non-linear Y resize likewise sets the edge to the value under
							// the pointer, using the two-argument CoordToValue overload.
							m_yAxis.CoordToValue(m_iMouseY, out dYCoord);
							if (m_bResizeBegin)
							{
								ValueBegin = dYCoord;
							}
							else if (m_bResizeEnd)
							{
								ValueEnd = dYCoord;
							}
						}
					}
				}
			}

			if (!bResetChartCursor)
			{
				// A caller that resets the chart cursor itself passes true, and this band then
				// leaves the cursor alone.
				SetProperCursor();
			}
			if (F != C)
			{
				// Set whenever C differs from F after processing, including transitions made
				// earlier in this call.
				m_bMouseChanged = true;
			}
			return state;
		}

		/// <summary>
		/// Gets resize border that is under mouse.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="left"></param>
		/// <param name="right"></param>
		void GetResizeBorderOverMouse(int x, int y, ref bool left, ref bool right)
		{
			// Exits early only when both axes are assigned and the base reports the point outside.
			// That path and a disabled resize leave ACB unchanged.
			if (m_xAxis != null && m_yAxis != null && !base.IsMouseOver(x, y))
			{
				left = false;
				right = false;
				return;
			}
			if (m_bMouseResize)
			{
				float fWidth = m_iResizeBorderWidth;
				bool bIsCoordAxisReversed = false;
				if (m_enumBinding == AxisBinding.XAxis)
				{
					// For X binding the left strip is [X, X + width] and the right strip is [Right
					// - width, Right], in either rectangle with positive width. Left is tested
					// first, so on a narrow band it wins. For example, with X = 100, a band width
					// of 8 and a strip width of 6, x = 105 lies in both strips and reports left.
					if (
						(0 < QEB.Width && QEB.X <= x && x <= QEB.X + fWidth) ||
						(0 < REB.Width && REB.X <= x && x <= REB.X + fWidth))
					{
						left = true;
					}
					else if (
						(0 < QEB.Width && QEB.Right - fWidth <= x && x <= QEB.Right) ||
						(0 < REB.Width && REB.Right - fWidth <= x && x <= REB.Right))
					{
						right = true;
					}

					if (this.m_xAxis != null)
					{
						bIsCoordAxisReversed = m_xAxis.m_bReversed;
					}
				}
				else
				{
					// For Y binding the top strip sets right and the bottom strip sets left, and
					// only when x lies within SEB horizontally.
					if (SEB.Left <= x && x <= SEB.Right)
					{
						if (SEB.Y <= y && y <= SEB.Y + fWidth)
						{
							right = true;
						}
						else if (SEB.Bottom - fWidth <= y && y <= SEB.Bottom)
						{
							left = true;
						}

						if (this.m_yAxis != null)
						{
							bIsCoordAxisReversed = m_yAxis.m_bReversed;
						}
					}
				}

				// Update
				if (left || right)
				{
					// When begin exceeds end the two flags swap, and a reversed axis swaps them
					// again. For example, with begin 5, end 2 and a non-reversed axis, a hit on
					// the left strip becomes right and resizes the end value.
					ACB = true;
					if (left && m_dValueBegin > m_dValueEnd)
					{
						left = false;
						right = true;
					}
					else if (right && m_dValueBegin > m_dValueEnd)
					{
						right = false;
						left = true;
					}
					if (bIsCoordAxisReversed)
					{
						left = !left;
						right = !right;
					}
				}
				else
				{
					ACB = false;
				}
			}
		}

		/// <summary>
		/// True if something has changed, but ValueChanged has not yet been called.
		/// </summary>
		internal override bool AQB()
		{
			// Do the base's check
			bool state = base.AQB();

			// Events are raised only when the base did not already produce a result. While
			// dragging, MovedByMouse fires on every call.
			if (!state)
			{
				if (C == MouseItemBase.ObjectMouseState.Drag)
				{
					state = this.InvokeMovedByMouseEvent();
				}
				else if (C == MouseItemBase.ObjectMouseState.Selecting)
				{
					// Pressing on a hovered band raises the mouse-down event instead of a move or
					// resize event.
					if (F == MouseItemBase.ObjectMouseState.IdleMouseOver)
					{
						if (m_mouseEventType == MouseEventType.Down)
						{
							state = this.InvokeMouseDownEvent();
						}
					}
				}
				else if (C == MouseItemBase.ObjectMouseState.Resize)
				{
					if (F == MouseItemBase.ObjectMouseState.IdleMouseOver)
					{
						if (m_mouseEventType == MouseEventType.Down)
						{
							state = this.InvokeMouseDownEvent();
						}
					}
					else
					{
						// Every Resize call after the first raises ResizedByMouse, but
						// InvokeResizedByMouseEvent suppresses calls whose values have not
						// changed.
						state = this.InvokeResizedByMouseEvent();
					}
				}
			}
			return state;
		}

		/// <summary>
		/// Starting at NaN makes the first comparison in InvokeResizedByMouseEvent unequal, because
		/// NaN differs from every value. The first resize step therefore always raises the event.
		/// </summary>
		[NonSerialized]
		double m_dLastResizedBegin = double.NaN;
		[NonSerialized]
		double m_dLastResizedEnd = double.NaN;

		/// <summary>
		/// Invokes the moved by mouse event.
		/// </summary>
		/// <returns>True if need to stop the event chain, false if something needs to be redrawn.</returns>
		protected virtual bool InvokeMovedByMouseEvent()
		{
			// Sends the band and the stored mouse arguments through B.WAC. Without B, it returns
			// false.
			if (B != null)
			{
				return B.WAC(this.MovedByMouse, new object[] { this, this.m_mouseEventArguments });
			}
			return false;
		}

		/// <summary>
		/// Invokes the resized by mouse event.
		/// </summary>
		/// <returns>True if need to stop the event chain, false if something needs to be redrawn.</returns>
		protected virtual bool InvokeResizedByMouseEvent()
		{
			// A resize step that leaves both values unchanged returns true without raising an
			// event. The last values are recorded only when B is present, and cancelRendering is
			// always passed as false.
			if (m_dLastResizedBegin != m_dValueBegin || m_dLastResizedEnd != m_dValueEnd)
			{
				if (B != null)
				{
					m_dLastResizedBegin = m_dValueBegin;
					m_dLastResizedEnd = m_dValueEnd;
					return (B.WAC(this.ResizedByMouse, new object[] { this, m_dValueBegin, m_dValueEnd, false }));
				}
				return false;
			}
			return true;
		}

		#endregion	

		/// <summary>
		/// Serialization - save as text.
		/// </summary>
		/// <returns>Returns text value of point series data.</returns>
		public override String ToString()
		{
			// Band values are not written into the text form; an empty string is returned.
			String text = "";
			return text;
		}
	}
}

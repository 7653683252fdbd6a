/*
 * Represents one Y-axis value drawn as a horizontal line, with a title, a line style and optional
 * mouse dragging. Sub-node setters and SetSubNodeOwners rebuild default objects whenever a title
 * or line style is missing, so neither stays null. Every change to the value goes through
 * SetValue, which raises ValueChanged and reports the change to the chart with
 * ChildPropertyChanged. Mouse handling drives that same path: a press that moves far enough
 * becomes a drag, and each drag step turns the mouse Y pixel into an axis value and assigns Value.
 * IsMouseOver returns false whenever m_linePath is null, and ClearTransient sets it to null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.ViewXY;

namespace Arction.LightningChartUltimate.SeriesXY
{
	/// <summary>
	/// Constant line is a horizontal line attached to a Y axis value.
	/// </summary>
	[Description("Constant line is a horizontal line attached to a Y axis value.")]
	[Serializable]
	public class ConstantLine : SeriesBaseXY
	{
		#region fields

		#region myTitle
		/// <summary>
		/// Not serialized and set to null by ClearTransient; IsMouseOver returns false until it is
		/// assigned again.
		/// </summary>
		[NonSerialized]
		internal global::A.U m_linePath;

		internal Arction.LightningChartUltimate.Titles.SeriesTitle m_title;
		#endregion

		#region lineStyle
		internal LineStyle m_lineStyle;
		#endregion

		#region mouseMove
		/// <summary>
		/// Gates both the switch from selecting to dragging in HandleMouse and the HSplit cursor in
		/// SetProperCursor.
		/// </summary>
		internal bool m_bMouseMove = true;
		#endregion

		#region m_dValue
		/// <summary>
		/// Written only through SetValue, both by the Value setter and during a mouse drag, so
		/// every real change raises ValueChanged.
		/// </summary>
		internal double m_dValue;
		#endregion

		#region m_bIsBehind
		internal bool m_bIsBehind = false;
		#endregion

		#region m_legendIconShape
		[NonSerialized]
		internal global::A.U m_legendIconShape;
		#endregion

		#region m_rectCache
		[NonSerialized]
		internal Rectangle m_rectCache;
		#endregion

		#region ValueChanged

		[NonSerialized]
		private ValueChangedHandler m_valueChanged;

		#endregion
		#endregion


		#region delegates

		#region delegate ValueChangedHandler
		/// <summary>
		/// Delegate for event ValueChanged.
		/// </summary>
		[Description("Delegate for event ValueChanged.")]
		public delegate void ValueChangedHandler(ConstantLine sender, double newValue, ref bool cancelRendering);
		#endregion

		#endregion


		#region events

		#region ValueChanged
		/// <summary>
		/// Value has been changed.
		/// </summary>
		[Description("Value has been changed.")]
		public event ValueChangedHandler ValueChanged
		{
			add
			{
				// Lock-free subscription: it reads the field, builds the combined delegate, and
				// uses CompareExchange to store it only if the field is unchanged. If another
				// thread changed the field in between, it retries with the newer value.
				ValueChangedHandler eventHandler = m_valueChanged;
				ValueChangedHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					ValueChangedHandler value2 = (ValueChangedHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<ValueChangedHandler>(ref m_valueChanged, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				// Same compare-and-retry loop as add, so a concurrent add or remove is not lost.
				ValueChangedHandler eventHandler = m_valueChanged;
				ValueChangedHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					ValueChangedHandler value2 = (ValueChangedHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<ValueChangedHandler>(ref m_valueChanged, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}
		#endregion

		#endregion


		#region properties

		#region Title
		/// <summary>
		/// Series title.
		/// </summary>
		[Description("Series title.")]
		public Titles.SeriesTitle Title
		{
			get { return m_title; }
			set
			{
				SetTitle(value);
				ChildPropertyChanged(this, this, 0);
			}
		}

		#endregion

		#region lineStyle
		/// <summary>
		/// Line style.
		/// </summary>
		[Description("Line style.")]
		public LineStyle LineStyle
		{
			get { return m_lineStyle; }
			set
			{
				SetLineStyle(value);
				ChildPropertyChanged(this, this, 64);
			}
		}

		#endregion

		#region Value
		/// <summary>
		/// Constant line value.
		/// </summary>
		[Description("Constant line value.")]
		[DefaultValue(typeof(double), "0")]
		public double Value
		{
			get { return m_dValue; }
			set
			{
				// Routed through SetValue, so assigning the current value again raises no event
				// and does not notify the chart.
				SetValue(value);
			}
		}
		#endregion

		#region IsBehind
		/// <summary>
		/// Is the constant line behind lineseries or on front of it.
		/// </summary>
		[Description("Is the constant line behind lineseries or on front of it.")]
		[DefaultValue(false)]
		public bool Behind
		{
			get { return m_bIsBehind; }
			set
			{
				m_bIsBehind = value;
				ChildPropertyChanged(this, this, 0);
			}
		}
		#endregion

		#region MouseMove
		/// <summary>
		/// Allows moving the band with mouse.
		/// </summary>
		[Description("Allows moving the band with mouse.")]
		[DefaultValue(true)]
		public bool MoveByMouse
		{
			get { return m_bMouseMove; }
			set { m_bMouseMove = value; }
		}
		#endregion

		#endregion


		#region Construction & destruction

		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		public ConstantLine()
		{
			Construct();
		}
		#endregion

		#region Constructor ViewXY
		/// <summary>
		/// Constructor ViewXY.
		/// </summary>
		public ConstantLine(ViewXY owner, AxisX axisX, AxisY axisY) : base(owner)
		{
			m_AxisY = axisY;
			m_axisX = axisX;

			SetZAxesToTop(owner);

			Construct();
		}
		#endregion

		#region Construct
		/// <summary>
		/// Construct.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			ConstructLineStyle();
			ConstructTitle();
		}
		#endregion

		#region ConstructLineStyle
		/// <summary>
		/// Construct linestyle.
		/// </summary>
		private void ConstructLineStyle()
		{
			// Initialize line style.
			m_lineStyle = new LineStyle(this);
		}
		#endregion

		#region ConstructTitle
		/// <summary>
		/// Construct Title.
		/// </summary>
		private void ConstructTitle()
		{
			// Initialize title.
			m_title = new Arction.LightningChartUltimate.Titles.SeriesTitle(this);
			// Replaces the SeriesTitle defaults with an unshadowed, right- and top-aligned,
			// 10-point sans-serif black title. GetLegendColor returns this color until it is
			// changed.
			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
			m_title.m_enumVertAlign = AlignmentVertical.Top;
			m_title.m_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
			m_title.m_color = System.Drawing.Color.Black;
		}
		#endregion

		#endregion


		#region GetLegengData
		/// <summary>
		/// The legend text is the title text; the return value decides whether the series appears
		/// in the legend box.
		/// </summary>
		internal override bool GetLegendData(out string title)
		{
			title = m_title.m_strTitleText;

			return m_bShowInLegendBox;
		}
		#endregion

		#region GetLegendColor
		internal override Color GetLegendColor()
		{
			return m_title.m_color;
		}
		#endregion

		#region	Methods

		#region OnDeserialized
		/// <summary>
		/// Initialize additional data when object has been deserialized.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			base.OnDeserialized(context);
			// Runs after the base class has restored its state, so SetSubNodeOwners can rebuild
			// missing sub-nodes and resolve axes from stored indexes.
			SetSubNodeOwners(this);
		}
		#endregion

		#region SetSubNodeOwners
		/// <summary>
		/// Set owners of sub nodes.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bNewNodesCreated = base.SetSubNodeOwners(ownerNode);

			// A null line style makes this run the full Construct, which also replaces the title
			// with a fresh default one.
			if (m_lineStyle == null)
			{
				Construct();
			}
			else
			{
				bNewNodesCreated |= m_lineStyle.SetSubNodeOwners(this);
				bNewNodesCreated |= m_title.SetSubNodeOwners(this);
			}

			if (m_ownerView != null)
			{
				// Axes are resolved from stored indexes only when the reference is null and the
				// index is non-negative. An index beyond the view's axis list makes the list
				// indexer throw.
				if (m_axisX == null && m_iAssignXAxisIndex >= 0)
				{
					m_axisX = m_ownerView.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];
				}
				if (m_AxisY == null && m_iAssignYAxisIndex >= 0)
				{
					m_AxisY = m_ownerView.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];
				}
			}

			return bNewNodesCreated;
		}
		#endregion


		#region	sub nodes

		#region Title

		#region SetTitle
		private void SetTitle(Titles.SeriesTitle newTitle)
		{
			// The old title is simply replaced; passing null builds a fresh default title through
			// ConstructTitle.
			m_title = newTitle;
			if (m_title != null)
			{
				m_title.SetSubNodeOwners(this);
			}
			else
			{
				ConstructTitle();
			}
		}
		#endregion

		#endregion

		#region LineStyle

		#region SetLineStyle
		private void SetLineStyle(LineStyle newLineStyle)
		{
			// Passing null rebuilds a default line style, so m_lineStyle never stays null after
			// this call.
			m_lineStyle = newLineStyle;
			if (m_lineStyle != null)
			{
				m_lineStyle.SetSubNodeOwners(this);
			}
			else
			{
				ConstructLineStyle();
			}
		}
		#endregion

		#endregion

		#region Value

		#region SetValue
		private void SetValue(double newValue)
		{
			// Plain double comparison: assigning NaN always counts as a change, because NaN !=
			// NaN.
			bool valueChanged = false;

			if (m_dValue != newValue)
			{
				valueChanged = true;
			}

			m_dValue = newValue;

			if (valueChanged)
			{
				// The handler runs after m_dValue is stored, so it sees the new value. Setting
				// cancelRendering adds 32768 to the flags, so the chart receives 32 | 32768 =
				// 32800 instead of 32.
				uint flags = 32;

				bool cancelRendering = false;
				if (m_valueChanged != null)
				{
					m_valueChanged(this, m_dValue, ref cancelRendering);
				}
				if (cancelRendering)
				{
					flags |= 32768;
				}

				ChildPropertyChanged(this, this, flags);
			}
		}
		#endregion

		#endregion

		#endregion


		#region Clear
		/// <summary>
		/// Clear the object.
		/// </summary>
		public override void Clear()
		{
		}
		#endregion

		#region ClearTransient
		/// <summary>
		/// Clear transient data before chart render.
		/// </summary>
		internal override void ClearTransient()
		{
			// IsMouseOver returns false until m_linePath is assigned again.
			m_linePath = null;
		}
		#endregion

		#region DisposeTransient
		internal override void DisposeTransient()
		{
			base.DisposeTransient();
			m_legendIconShape = null;
		}
		#endregion

		#region IsMouseOver

		/// <summary>
		/// Base mouse-over check. Override to extend functionality.
		/// </summary>
		public override bool IsMouseOver(int x, int y)
		{
			// Without an owner view or its m_rd there is nothing to test against.
			if (m_ownerView == null || m_ownerView.m_rd == null)
			{
				return false;
			}

			// Dynamic path available?
			if (m_linePath != null)
			{
				// Check rectangle path.
				if (global::A.TH.P(m_linePath, x, y))
				{
					return true;
				}
			}

			return false;
		}
		#endregion

		#region HandleMouse
		internal override bool HandleMouse(MouseEventArgs e, MouseEventType type, global::A.FC modifiers, bool _bStopMouseOver, bool canEstablishLockState)
		{
			if (!m_bVisible || !m_bMouseInteraction)
			{
				return false;
			}

			// The base is always passed true for _bStopMouseOver; this method sets the cursor
			// itself at the end.
			bool ret = base.HandleMouse(e, type, modifiers, true, canEstablishLockState);

			// If the base left neither the select state nor the mouse-over state set, this event
			// does not concern the line.
			if (m_stateMouseSelect == MouseItemBase.ObjectMouseState.Unknown &&
				m_stateMouseOver == MouseItemBase.ObjectMouseState.Unknown)
			{
				return false; // Not effected.
			}

			// Check constant line moving.
			if (m_bMouseMove && m_stateMouseSelect == MouseItemBase.ObjectMouseState.Selecting &&
				type == MouseEventType.Moved && System.Math.Abs(m_iMouseDownX - m_iMouseX) + System.Math.Abs(m_iMouseDownY - m_iMouseY) > 5)
			{
				// The press becomes a drag once the Manhattan distance moved exceeds 5 pixels. For
				// a press at (100,200), a move to (103,203) gives 3+3=6 and starts a drag; a move
				// to (102,202) gives 4 and keeps selecting.
				m_stateMouseSelect = MouseItemBase.ObjectMouseState.Drag;
				SetItemDragStartPosition();
				ret = true;
			}

			// Constant drag.
			if (m_stateMouseSelect == MouseItemBase.ObjectMouseState.Drag)
			{
				ret = true;

				// Move constantline.
				if (m_AxisY != null)
				{
					double newValue = 0;
					// When the pixel is outside the axis, the value is left unchanged, so the line
					// stays at its last position inside the axis.
					bool bCoordInside = m_AxisY.CoordToValue(m_iMouseY, out newValue);
					if (bCoordInside)
					{
						// Assigned through the property, so each drag step raises ValueChanged and
						// notifies the chart.
						Value = newValue;
					}
				}

				// The Up event still moves the line to the release position before the drag ends
				// and the state returns to IdleMouseOver.
				if (type == MouseEventType.Up)
				{
					// Restore mouse cursor into default shape.
					if (!_bStopMouseOver)
					{
						SetChartCursor(MouseCursors.Default);
					}

					// End selecting.
					m_stateMouseSelect = MouseItemBase.ObjectMouseState.IdleMouseOver;
					ret = true;
				}
			}

			if (!_bStopMouseOver)
			{
				SetProperCursor();
			}
			return ret;
		}
		#endregion

		#region SetProperCursor
		public override void SetProperCursor()
		{
			Cursor newCursor = MouseCursors.Default;
			if (m_bMouseInteraction)
			{
				// Any known mouse state, including plain hover, shows the split cursor while
				// moving by mouse is allowed.
				if (m_bMouseMove && m_stateMouseSelect != MouseItemBase.ObjectMouseState.Unknown)
				{
					newCursor = MouseCursors.HSplit;
				}
				else
				{
					newCursor = MouseCursors.Default;
				}
			}

			if (m_ownerView != null && m_ownerView.m_viewXY != null)
			{
				 m_ownerView.m_viewXY.KRB(newCursor);
			}
		}
		#endregion

		#region ToString

		/// <summary>
		/// Return string representing the constant line.
		/// </summary>
		public override string ToString()
		{
			// The string is always empty.
			return "";
		}

		#endregion

		#endregion
	}
}

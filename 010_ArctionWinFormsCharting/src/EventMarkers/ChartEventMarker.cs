using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Fills;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Views.ViewSmith;
using Arction.WinForms.Charting.Views;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.View3D;
using System.Windows;
using Arction.WinForms.Charting.Titles;

namespace Arction.WinForms.Charting.EventMarkers
{
	/// <summary>
	/// Chart event marker class.
	/// </summary>
	[Serializable, TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Chart event marker class.")]
	public partial class ChartEventMarker : EventMarkerCommonBase<PointShapeStyle>
	{
		/// <summary>
		/// Index into the owner view's X axis list; -1 means no axis is assigned. Used to
		/// re-resolve m_axisX when the axis reference is null.
		/// </summary>
		internal int m_iAssignXAxisIndex;
		internal double m_dXValue;
		internal bool m_bBindToXAxis = true;
		internal bool m_bClipInsideXRange = true;
		internal ChartEventMarkerVerticalPosition m_enumVertPosition = ChartEventMarkerVerticalPosition.GraphCenter;

		/// <summary>
		/// Resolves the axis to its index in the view's X axis list; an axis not in the list, or a
		/// view without a list, gives -1. Clipping to the X range follows the binding choice.
		/// </summary>
		public ChartEventMarker(ViewXY ownerView, PointShapeStyle symbol, ChartEventMarkerVerticalPosition verticalPos, bool bindToXAxis, AxisX axisX, double xValue, EventMarkerTitle label, PointInt offset)
			: base(ownerView)
		{
			Construct();

			m_dXValue = xValue;
			SetLabel(label);

			m_bBindToXAxis = bindToXAxis;

			if (axisX != null)
			{
				// IndexOf returns -1 when the axis is not in the list, so an unknown axis is
				// stored like an unassigned one.
				int iXAxisIndex = ownerView.m_listXAxes != null ? ownerView.m_listXAxes.IndexOf(axisX) : -1;
				m_iAssignXAxisIndex = iXAxisIndex;
			}
			else
			{
				m_iAssignXAxisIndex = -1;
			}
			base.m_axisX = axisX;
			
			// A marker bound to the X axis starts clipped to the axis range; a free marker does
			// not.
			m_bClipInsideXRange = bindToXAxis;
			SetSymbol(symbol);
			m_enumVertPosition = verticalPos;
			m_offset.m_iX = offset.X;
			m_offset.m_iY = offset.Y;
		}

		public ChartEventMarker()
		{
			Construct();
		}

		private void Construct()
		{
			this.m_bVisible = true;
		}

		/// <summary>
		/// Create symbol.
		/// </summary>
		protected override void CreateSymbol()
		{
			// The base runs first; any symbol it or an earlier call left behind is disposed before
			// the new one replaces it.
			base.CreateSymbol();

			if (m_symbol != null)
			{
				m_symbol.Dispose();
			}
			// Defaults are written straight to the fields so that no property change notification
			// fires during construction.
			m_symbol = new PointShapeStyle(this);
			//Reset default properties.
			m_symbol.m_color1 = Color.Red;
			m_symbol.m_color2 = Color.Black;
			m_symbol.m_color3 = Color.Yellow;
			m_symbol.m_enumLinearGradientDirection = Direction.Right;
			m_symbol.m_enumShape = Shape.Rectangle;
			m_symbol.m_fHeight = 10;
			m_symbol.m_fWidth = 10;
		}

		/// <summary>The symbol's look for drawing, reused and refreshed from the point style on each read.</summary>
		[NonSerialized]
		internal global::A.IE m_symbolDataStatic;

		internal override global::A.IE SymbolData
		{
			get
			{
				if (m_symbolDataStatic == null)
					m_symbolDataStatic = new global::A.IE();
				if (m_symbol == null)
					return m_symbolDataStatic;

				m_symbolDataStatic.AB = m_symbol.m_bAntialiasing;
				m_symbolDataStatic.Q = m_symbol.m_bitmapImage;
				m_symbolDataStatic.T = m_symbol.m_btBitmapAlphaLevel;
				m_symbolDataStatic.V = m_symbol.m_bUseImageSize;
				m_symbolDataStatic.F = m_symbol.m_color1;
				m_symbolDataStatic.H = m_symbol.m_color2;
				m_symbolDataStatic.I = m_symbol.m_color3;
				m_symbolDataStatic.U = m_symbol.m_colorBitmapImageTint;
				m_symbolDataStatic.O = m_symbol.m_colorBorder;
				m_symbolDataStatic.L = m_symbol.m_enumGradientFill;
				m_symbolDataStatic.K = m_symbol.m_enumLinearGradientDirection;
				m_symbolDataStatic.J = m_symbol.m_fAngle;
				m_symbolDataStatic.BB = m_symbol.m_fBodyThickness;
				m_symbolDataStatic.M = m_symbol.m_fBorderWidth;
				m_symbolDataStatic.C = m_symbol.m_fHeight;
				m_symbolDataStatic.A = m_symbol.m_fWidth;
				m_symbolDataStatic.CB = m_symbol.JP;
				m_symbolDataStatic.DB = m_symbol.KP;
				m_symbolDataStatic.P = m_symbol.m_enumShape;
				return m_symbolDataStatic;
			}
		}

		internal override Shape SymbolShape()
		{
			if (m_symbol != null)
			{
				return m_symbol.m_enumShape;
			}
			else
			{
				return Shape.Rectangle;
			}
		}

		internal override int SymbolTextureID
		{
			get
			{
				if (m_symbol != null)
				{
					return m_symbol.m_iTextureID;
				}
				// With no symbol there is no texture to report, and setting an ID is silently
				// ignored.
				return -1; //By default textureID is -1 which means no texture.
			}
			set
			{
				if (m_symbol != null)
				{
					m_symbol.m_iTextureID = value;
				}
			}
		}

		/// <summary>
		/// Set item drag start position.
		/// </summary>
		protected override void SetItemDragStartPosition()
		{
			// The drag shifts run from the press to the symbol centre. For example, a symbol at X 100
			// with width 10 pressed at 103 gives a shift of 105 - 103 = 2.
			m_iLastClickX = m_iMouseX;
			m_iLastClickY = m_iMouseY;

			AxisX axisX = m_axisX;
			ViewXY view = Owner.m_viewXY;
			if (axisX == null && view.m_listXAxes != null && view.m_listXAxes.Count > 0)
			{
				axisX = view.m_listXAxes[0];
			}

			// m_symbol is used without a null check here, so a symbol must exist when a drag
			// starts.
			m_iXShiftPix = (int)(m_iSymbolXPix + (m_symbol.Width / 2f)) - MouseDownX;
			m_iYShiftPix = (int)(m_iSymbolYPix + (m_symbol.Height / 2f)) - MouseDownY;
		}

		/// <summary>
		/// Set item drag position.
		/// </summary>
		protected override void SetItemDragPosition(int mouseX, int mouseY, bool FinalPosition)
		{
			//NOTE: Coordinates in the scope of whole Form.
			if (Owner.IsVisible() && Owner.m_viewXY != null)
			{
				AxisX axisX = m_axisX;
				AxisY axisY = m_axisY;
				ViewXY viewXY = Owner.m_viewXY;
				// An unbound marker, or one with no X axis, converts positions through the first X
				// axis.
				if (axisX == null || this.m_bBindToXAxis == false)
				{
					//Position by axisX is null or not in use, select a default axis.
					axisX = (viewXY.m_listXAxes != null && viewXY.m_listXAxes.Count > 0) ? viewXY.m_listXAxes[0] : null;
				}
				if (axisY == null)
				{
					//Position by axisY is null, select a default axis.
					axisY = (viewXY.m_listYAxes != null && viewXY.m_listYAxes.Count > 0) ? viewXY.m_listYAxes[0] : null;
				}

				if (axisX != null && axisY != null)
				{
					double xVal;
					// The X value is clamped to the axis range when either graph clipping or X
					// range clipping is on.
					axisX.ScreenToValue(mouseX + m_iXShiftPix, out xVal, m_bClipInsideGraph || m_bClipInsideXRange);

					// The offset Y is removed before conversion so that the stored value refers to
					// the anchor point, not the shifted symbol.
					int y = mouseY + m_iYShiftPix - m_offset.m_iY;

					if (m_bClipInsideGraph)
					{
						// With graph clipping, y is clamped between the top margin and the owner
						// height minus the bottom margin.
						if (y < Owner.m_viewXY.m_iMarginTop)
						{
							y = Owner.m_viewXY.m_iMarginTop;
						}
						else if (Owner.m_iHeightPix - Owner.m_viewXY.m_iMarginBottom < y)
						{
							y = Owner.m_iHeightPix - Owner.m_viewXY.m_iMarginBottom;
						}
					}
					double yVal;
					axisY.ScreenToValue(y, out yVal);

					this.m_userPosition = new PointDouble2D(xVal, yVal);
				}
			}
		}

		internal override bool InternalMouseClick(MouseEventArgs e, MouseEventType clickType, MouseItemBase hittest, bool shift, bool ctrl, bool alt)
		{
			if (!m_bVisible || !m_bMouseInteraction)
			{
				return false;
			}

			//NOTE: Coordinates in the scope of whole ChartXY Form.
			double oldX = m_dXValue;

			bool bNeedRedraw = base.InternalMouseClick(e, clickType, hittest, shift, ctrl, alt);

			// The position is committed only after a drag (CP, set at its start), which ends on
			// mouse-up; the click that Windows Forms raises before it may have left the state Selected.
			if (CP)
			{
				//Do position change here on MouseUp.
				if (m_bBindToXAxis == false)
				{
					// An unbound marker keeps its position as a screen offset, so the final mouse
					// point becomes the new offset.
					m_offset.m_iX = this.m_iMouseX;
					m_offset.m_iY = this.m_iMouseY;
				}
				else
				{
					if (m_axisX != null)
					{
						// A bound marker converts the mouse X back to an axis value. This uses
						// the same graph and X range clipping as the drag preview.
						m_axisX.ScreenToValue(this.m_iMouseX + m_iXShiftPix + m_iDiffX, out m_dXValue, m_bClipInsideGraph || m_bClipInsideXRange);
					}
				}
			}


			// Equals treats NaN as equal to NaN, so a NaN value that stays NaN does not raise the
			// event. PositionChanged fires only for X changes; moves of an unbound marker change
			// only the offset and raise nothing.
			if (!m_dXValue.Equals(oldX) && m_bVisible)
			{
				bNeedRedraw = true;
				m_bNeedRedrawOwner = true;

				if (this.PositionChanged != null)
				{
					PositionChangedChartEventMarkerEventArgs args = new PositionChangedChartEventMarkerEventArgs();
					args.Marker = this;
					args.X = m_dXValue;
					PositionChanged(this, args);
				}
			}

			if (m_bNeedRedrawOwner)
			{
				// Vertex data is marked dirty without freeing textures, so the next render
				// rebuilds the geometry.
				DisposeDrawData(false);
			}

			return bNeedRedraw;
		}

		internal override bool ApplyPropertyDependencyChanges(Charting.ChartNode sender)
		{
			bool bNeedRedraw = base.ApplyPropertyDependencyChanges(sender);

			// The axis is re-resolved from the stored index only when the marker is bound, the
			// owner is visible and the index is inside the axis list.
			if (this.m_axisX == null && this.m_bBindToXAxis && Owner.IsVisible() && this.Owner.m_viewXY != null && this.Owner.m_viewXY.m_listXAxes != null &&
				 this.m_iAssignXAxisIndex >= 0 && this.m_iAssignXAxisIndex < this.Owner.m_viewXY.m_listXAxes.Count)
			{
				this.m_axisX = this.Owner.m_viewXY.m_listXAxes[this.m_iAssignXAxisIndex];
			}

			return bNeedRedraw;
		}

		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// Event marker X or Y value has been changed.
		/// </summary>
		[Description("Event marker X or Y value has been changed.")]
		public event PositionChangedEventHandler PositionChanged;

		/// <summary>		
		/// The delegate to use for handlers that receive the PositionChanged event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the PositionChanged event.")]
		public delegate void PositionChangedEventHandler(object sender, PositionChangedChartEventMarkerEventArgs e);

		/// <summary>
		/// Defines if the marker is bound to X-axis by XValue.
		/// </summary>
		[DefaultValue(true)]
		[Description("Defines if the marker is bound to X-axis by XValue.")]
		public bool BindToXAxis
		{
			get
			{
				return m_bBindToXAxis;
			}
			set
			{
				m_bBindToXAxis = value;
				PropChanged(this, this, 0, ""); //Rebuild needed
			}
		}

		/// <summary>
		/// Clip inside X-axis range.
		/// </summary>
		[Description("Clip inside X-axis range.")]
		[DefaultValue(true)]
		public bool ClipInsideXRange
		{
			get
			{
				return m_bClipInsideXRange;
			}
			set
			{
				m_bClipInsideXRange = value;
				PropChanged(this, this, 0, ""); //Rebuild needed
			}
		}

		/// <summary>
		/// Index of X-axis assigned to this series.
		/// </summary>
		[DefaultValue(0)]
		[Description("Index of X-axis assigned to this series.")]
		public int AssignXAxisIndex
		{
			get
			{
				// While the owner is visible the index is read from the live axis list, so it
				// follows axes that have been reordered.
				if (Owner.IsVisible() && this.m_axisX != null)
				{
					return Owner.m_viewXY.m_listXAxes.IndexOf(this.m_axisX);
				}
				else
				{
					return m_iAssignXAxisIndex;
				}
			}
			set
			{
				// Out-of-range values throw only while the owner is visible; otherwise the index
				// is stored without checks and resolved later.
				if (Owner.IsVisible())
				{
					AxisX pOldAxis = this.m_axisX;
					if (value == -1)
					{
						this.m_axisX = null;
					}
					else if (0 <= value && value < Owner.m_viewXY.m_listXAxes.Count)
					{
						this.m_axisX = Owner.m_viewXY.m_listXAxes[value];
					}
					else
					{
						throw new Exception(ExceptionTexts.InvalidValue);
					}
					m_iAssignXAxisIndex = value;

					if (this.m_axisX != pOldAxis)
					{
						this.PropChanged(this, this, 0, "");
					}
				}
				m_iAssignXAxisIndex = value;
			}
		}

		/// <summary>
		/// Event marker vertical position.
		/// </summary>
		[Description("Event marker vertical position.")]
		[DefaultValue(ChartEventMarkerVerticalPosition.GraphCenter)]
		public ChartEventMarkerVerticalPosition VerticalPosition
		{
			get
			{
				return m_enumVertPosition;
			}
			set
			{
				m_enumVertPosition = value;					
				PropChanged(this, this, 0, ""); //Rebuild needed
			}
		}

		/// <summary>
		/// X value of event.
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("X value of event.")]
		public double XValue
		{
			get
			{
				return m_dXValue;
			}
			set
			{
				// Setting the same value does nothing: no event fires and there is no rebuild. The
				// event fires only while the owner is visible, but the rebuild request is always
				// made.
				if (m_dXValue != value)
				{
					m_dXValue = value;
					if (Owner.IsVisible())
					{
						if (PositionChanged != null)
						{
							PositionChangedChartEventMarkerEventArgs args = new PositionChangedChartEventMarkerEventArgs();
							args.X = m_dXValue;
							args.Marker = this;
							PositionChanged(this, args);
						}
					}
					uint changeFlag = 0;
					// Tells the rebuild not to reset the axis bound for this change.
					this.m_bResetAxisBound = false;
					PropChanged(this, this, changeFlag, "");
				}
			}
		}
	}
}

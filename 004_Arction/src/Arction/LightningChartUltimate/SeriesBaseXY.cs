using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views;

namespace Arction.WinForms.Charting
{
	namespace SeriesXY
	{
		/// <summary>Base class for all series that are inside an XY view</summary>
		[TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
		[Serializable()]
		[Description("Event marker X or Y value has been changed.")]
		public abstract partial class SeriesBaseXY : MouseItemBase, IDisposable
		{	
#region member_variables
			/// <summary>Series rendering is forced to prohibited by user. Series is not rendered, but contributes to fit.</summary>
			internal bool m_bVisible = true;

			/// <summary>Show this series title in LegendBox.</summary>
			internal bool m_bShowInLegendBox = true;

			/// <summary>Disable dragging of the series between axisses by user.</summary>
			internal bool m_bDisableDragging = true;
			
			/// <summary>Y axis that this series is displayed onto (binded to).</summary>
			[NonSerialized()] internal AxisY m_axisY = null;
			/// <summary>X axis that this series is displayed onto (binded to).</summary>
			[NonSerialized()] internal AxisX m_axisX = null;

			/// <summary>
			/// GUI: Highlight state.
			/// </summary>
			[NonSerialized()] internal bool m_bHighlight = false;

			[NonSerialized()] internal bool m_bPermanentHighlight = false;
			[NonSerialized()] internal bool m_bIsRegisteredAsHighlightSource = false;

			/// <summary>
			/// GUI: Assisgn this serie explicitly to an Y axis.
			/// </summary>
			internal int m_iAssignYAxisIndex = 0;

			/// <summary>
			/// GUI: Assisgn this serie explicitly to an X axis.
			/// </summary>
			internal int m_iAssignXAxisIndex = 0;

			/// <summary>
			/// Determines the whether series is included in automatic fit.
			/// </summary>
			internal bool m_bIncludeInAutoFit = true;

			/// <summary>
			/// Value should be set, when axis is "splitted" in multiple segment with stacking.
			/// </summary>
			internal bool m_bLimitYToStackSegment = false;

			/// <summary>
			/// Clipping areas, that will be used instead of automatically defined clip areas.
			/// </summary>
			[NonSerialized()] internal ClipArea[] m_ClipAreas = null;

			/// <summary>
			/// Item object for LegendBox mouse interactivity.
			/// </summary>
			[NonSerialized()] internal Arction.WinForms.Charting.Views.LegendBoxMouseObject m_legendItem = null;

			/// <summary>Delegate for event BeforeSeriesRendering.</summary>
			[Description("Delegate for event BeforeSeriesRendering.")]
			public delegate void BeforeSeriesRenderingHandler(SeriesBaseXY series, ref bool cancelSeriesRendering);

			[NonSerialized()]
			private BeforeSeriesRenderingHandler m_BeforeSeriesRendering = null;
#endregion

			/// <summary>Default constructor.</summary>
			protected SeriesBaseXY() : base() {}
			/// <summary>For low-level users.</summary>
			protected SeriesBaseXY(IChartNode owner) : base(owner) {}
			/// <summary>Constructor that creates necessary child members.</summary>
			protected virtual void Construct()
			{
				m_legendItem = new LegendBoxMouseObject(this);
			}

			/// <summary>Finalizer.</summary>
			~SeriesBaseXY()
			{
				Dispose();
			}

			/// <summary>Releases resources.</summary>
			public override void Dispose()
			{
				base.Dispose();
			}

			/// <summary>Action to clear all data in series.</summary>
			public abstract void Clear();

			internal virtual void InvalidateCache()
			{
				CQB();
				QEC();
			}

			/// <summary>
			/// Stores the indices of the currently bound axes in the given view.
			/// </summary>
			internal void UpdateAssignedAxisIndices(ViewXY view)
			{
				// IndexOf returns -1 when the axis is no longer in the list, which AssignXAxis and
				// AssignYAxis treat as unbound.
				if (m_axisY != null && view.m_listYAxes != null)
				{
					m_iAssignYAxisIndex = view.m_listYAxes.IndexOf(m_axisY);
				}
				if (m_axisX != null && view.m_listXAxes != null)
				{
					m_iAssignXAxisIndex = view.m_listXAxes.IndexOf(m_axisX);
				}
			}
			
			/// <summary>
			/// Object is deserialized => associated series have to be defined.
			/// </summary>
			[OnDeserialized]
			protected void OnDeserialized(StreamingContext context)
			{
				// The legend item is not serialized, so it is recreated after deserialization, and
				// subnode owners and axis bindings are restored.
				m_legendItem = new LegendBoxMouseObject(this);
				SetSubNodeOwners(this);
			}

			/// <summary>
			/// Determines the representing tool tip.
			/// </summary>
			/// <param name="str"></param>
			internal virtual bool GetToolTipText(out string str)
			{
				str = "";
				return false;
			}

			internal virtual Color GetSeriesColor()
			{
				return Color.Gray;
			}

			/// <summary>
			/// Resolves an index to a Y axis of the owner chart's XY view. -1 unbinds the axis; any
			/// other value outside 0..Count-1 throws. Without an owner chart the index is only
			/// stored for later resolution. Returns true only when the bound axis object changed.
			/// </summary>
			private bool AssignYAxis(int value)
			{
				//Set axis direcly by value?
				if(m_chartOwner != null)
				{
					AxisY oldAxis = m_axisY;
					if (value == -1)
					{
						m_axisY = null;
					}
					else if (value >= 0 && value < m_chartOwner.m_viewXY.m_listYAxes.Count)
					{
						m_axisY = m_chartOwner.m_viewXY.m_listYAxes[value];
					}
					else
					{
						throw new Exception(Console.GetResString(Console.szOutAssignY));
					}
					m_iAssignYAxisIndex = value;

					if (m_axisY != oldAxis)
					{
						return true;
					}
				}
				else
				{
					m_iAssignYAxisIndex = value;
				}
				return false;
			}

			/// <summary>
			/// Resolves an index to an X axis of the owner chart's XY view. -1 unbinds the axis;
			/// any other value outside 0..Count-1 throws. Without an owner chart the index is only
			/// stored for later resolution. Returns true only when the bound axis object changed.
			/// </summary>
			private bool AssignXAxis(int value)
			{
				//Set axis direcly by value?
				if(m_chartOwner != null)
				{
					AxisX oldAxis = m_axisX;
					if (value == -1)
					{
						m_axisX = null;
					}
					else if (value >= 0 && value < m_chartOwner.m_viewXY.m_listXAxes.Count)
					{
						m_axisX = m_chartOwner.m_viewXY.m_listXAxes[value];
					}
					else
					{
						throw new Exception(Console.GetResString(Console.szOutAssignX));
					}
					m_iAssignXAxisIndex = value;

					if (m_axisX != oldAxis)
					{
						return true;
					}
				}
				else
				{
					m_iAssignXAxisIndex = value;
				}
				return false;
			}

			/// <summary>Owner view.</summary>
			[Browsable(false)]
			[Description("Owner view.")]
			public ViewXY OwnerView
			{
				get
				{
					return m_viewOwner;
				}
			}

			/// <summary>Gets the legend box mouse object of the series.</summary>
			public static implicit operator LegendBoxMouseObject(SeriesBaseXY s)
			{
				return s.m_legendItem;
			}

			/// <summary>Assign this series explicitly to an Y axis.</summary>
			[Description("Index of Y axis assigned to this series.")]
			[DefaultValue(0)]
			public int AssignYAxisIndex
			{
				get
				{
					// While bound, the index is read from the axis's current position in the list,
					// so it stays correct after axes are inserted or removed; unbound, the stored
					// index is returned.
					if(m_chartOwner != null && m_axisY != null)
						return m_chartOwner.m_viewXY.m_listYAxes.IndexOf(m_axisY);
					else
						return m_iAssignYAxisIndex;
				}
				set
				{
					// AssignYAxis already stores the index; it is stored again so the value is
					// kept even when no owner chart exists and nothing is resolved. Change
					// notification is sent only when the bound axis object actually changed.
					if (AssignYAxis(value))
					{
						ChildPropertyChanged(this, this, Flags.REFRESH | Flags.LEGEND_BOX
							| 0x10000, "");
					}
					m_iAssignYAxisIndex = value;
				}
			}

			/// <summary>Assign this series explicitly to an X axis.</summary>
			[Description("Index of X axis assigned to this series.")]
			[DefaultValue(0)]
			public int AssignXAxisIndex
			{
				get
				{
					if(m_chartOwner != null && m_axisX != null)
						return m_chartOwner.m_viewXY.m_listXAxes.IndexOf(m_axisX);
					else
						return m_iAssignXAxisIndex;
				}
				set
				{
					// Same rule as AssignYAxisIndex: notify only when the resolved axis object
					// differs, then keep the requested index.
					bool fChanged = AssignXAxis(value);
					if(fChanged)
					{
						ChildPropertyChanged(this, this, Flags.REFRESH | Flags.LEGEND_BOX
							| 0x10000, "");
					}
					m_iAssignXAxisIndex = value;
				}
			}

			/// <summary>Disable / Enable dragging from o Y axis to other.</summary>
			[DefaultValue(true)]
			[Description("Disable dragging from Y axis to another Y axis or from chart to another chart.")]
			public bool DisableDragToAnotherAxis
			{
				get
				{
					return this.m_bDisableDragging;
				}
				set
				{
					this.m_bDisableDragging = value;
					ChildPropertyChanged(this, this, Flags.NONE, "");
				}
			}
			

			/// <summary>
			/// List of currently assignable Y axes.
			/// </summary>
			[Description("List of assignable Y axes.")]
			public string[] AssignableYAxes
			{
				get
				{
					// Returns null when there is no owner view; each entry is the axis title and
					// units joined with " - ", in axis order.
					if (m_viewOwner == null) return null;
					
					//Allocate return arrays
					int count = m_chartOwner.m_viewXY.YAxes.Count;
					string[] retArrayY = new string[count];

					//Loop through axes
					for (int t = 0; t < count; t++)
					{
						retArrayY[t] = m_chartOwner.m_viewXY.YAxes[t].m_title.m_strTitleText + " - " +m_chartOwner.m_viewXY.YAxes[t].m_units.m_strTitleText;
					}
					
					return retArrayY;
				}
			}

			/// <summary>
			/// List of currently assignable X axes.
			/// </summary>
			[Description("List of assignable X axes.")]
			public string[] AssignableXAxes
			{
				get
				{
					// Returns null when there is no owner view; each entry is the axis title and
					// units joined with " - ", in axis order.
					if (m_viewOwner == null) return null;
					
					//Allocate return arrays
					int count = m_chartOwner.m_viewXY.XAxes.Count;
					string[] retArrayX = new string[count];

					//Loop through axes
					for (int t = 0; t < count; t++)
					{
						retArrayX[t] = m_chartOwner.m_viewXY.XAxes[t].m_title.m_strTitleText + " - " +m_chartOwner.m_viewXY.XAxes[t].m_units.m_strTitleText;
					}
					
					return retArrayX;
				}
			}

			/// <summary>Allow series reacting to mouse movement.</summary>
			[Description("Allow series reacting to mouse movement.")]
			[DefaultValue(true)]
			public bool MouseInteraction
			{
				get
				{
					return this.m_bMouseInteraction;
				}
				set
				{
					// A change of the setting requests a redraw; setting the same value again only
					// sends a plain notification.
					bool m_bOld = this.m_bMouseInteraction;
					this.m_bMouseInteraction = value;
					if(this.m_bMouseInteraction != m_bOld)
					{
						ChildPropertyChanged(this, this, Flags.REFRESH, "");
					}
					else
					{
						ChildPropertyChanged(this, this, Flags.NONE, "");
					}
				}
			}
			/// <summary>Series rendering is forced to prohibited by user. Series is not rendered, but contributes to fit.</summary>
			[DefaultValue(true)]
			[Description("Is the series visible.")]
			public bool Visible
			{
				get
				{
					return this.m_bVisible;
				}
				set
				{
					this.m_bVisible = value;
					ChildPropertyChanged(this, this, Flags.REFRESH, "");
				}
			}

			/// <summary>Show or Hide this series title in LegendBox.</summary>
			[DefaultValue(true)]
			[Description("Enlists the series title text in Legend box of the chart.")]
			public bool ShowInLegendBox
			{
				get
				{
					return this.m_bShowInLegendBox;
				}
				set
				{
					this.m_bShowInLegendBox = value;
					ChildPropertyChanged(this, this, Flags.LEGEND_BOX, "");
				}
			}

			/// <summary>Include series values in automatic fit.</summary>
			[Description("Include series values in automatic fit.")]
            [DefaultValue(true)]
			public bool IncludeInAutoFit
			{
				get
				{
					return this.m_bIncludeInAutoFit;
				}
				set
				{
					this.m_bIncludeInAutoFit = value;
					// Only a plain notification is sent; no redraw is requested by this change
					// itself.
					ChildPropertyChanged(this, this, Flags.NONE, "");
				}
			}

			/// <summary>Limit Y draw range to segment area when y-axes are stacked.</summary>
			[Description("Limit Y draw range to segment area when y-axes are stacked.")]
			public bool LimitYToStackSegment
			{
				get
				{
					return this.m_bLimitYToStackSegment;
				}
				set
				{
					this.m_bLimitYToStackSegment = value;
					ChildPropertyChanged(this, this, Flags.REFRESH , "");
				}
			}

			/// <summary>
			/// Event will be rised before series rendering takes place.
			/// <para>Use 'cancelSeriesRendering' variable to cancel series rendering.</para>
			/// </summary>
			[Description("Raised just before series rendering takes place.")]
			public event BeforeSeriesRenderingHandler BeforeSeriesRendering
			{
				// Explicit accessors keep the backing delegate in a field marked NonSerialized, so
				// subscribers are never serialized with the series.
				add		{ m_BeforeSeriesRendering = (BeforeSeriesRenderingHandler)System.Delegate.Combine(m_BeforeSeriesRendering, value); }
				remove	{ m_BeforeSeriesRendering = (BeforeSeriesRenderingHandler)System.Delegate.Remove(m_BeforeSeriesRendering, value); }
			}

			/// <summary>
			/// Raises the BeforeSeriesRendering event and returns whether rendering was cancelled.
			/// </summary>
			internal void RaiseBeforeSeriesRendering(ref bool cancelRendering)
			{
				// The handler result starts as false, so rendering proceeds when no handler is
				// attached; with several handlers they share one flag through ref, so any one of
				// them can set it.
				bool result = false;
				if(m_BeforeSeriesRendering != null)
					m_BeforeSeriesRendering(this, ref result);
				cancelRendering = result;
			}

			/// <summary>
			/// In some cases data related variables have to be invalidated because some external property has changed.
			/// Invalidating series data also forces chart to be redrawn.
			/// </summary>
			public virtual void InvalidateData()
			{
				ChildPropertyChanged(this, this, Flags.REFRESH | 0x10000, "");
			}

			/// <summary>
			/// Assigns all subnodes to this, to maintain proper structure and serializatin.
			/// </summary>
			public override bool SetSubNodeOwners(IChartNode ownerNode)
			{
				bool modified = base.SetSubNodeOwners(ownerNode);

				//Series has not been maintain in sync, or axis removed/invalidated by Construct() call.
				modified |= AssignXAxis(m_iAssignXAxisIndex);
				modified |= AssignYAxis(m_iAssignYAxisIndex);
				
				return modified;
			}

			/// <summary>A part's change report (its ChartNode.WEC) goes through ChildPropertyChanged, which passes it on as
			/// coming from the series, to its view.</summary>
			internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
			{
				ChildPropertyChanged(sender, item, flags, name);
			}

			/// <summary>
			/// Routing to charts ChildPropertyChanged().
			/// </summary>
			/// <param name="relayer">Object that routed this property changed action.</param>
			/// <param name="source">Source object of modified.</param>
			/// <param name="flags"></param>
			/// <param name="param"></param>
			public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
			{
				if (m_viewOwner != null)
				{
					// Style subobjects report through this method; each kind adds the flags its
					// change needs before the change is passed on to the owner view. Nothing is
					// forwarded while the series has no owner view.
					if(source is PointShapeStyle && relayer is PointShapeStyle)
					{
						//Series are overriding this method and receive modifications from their Point shape styles.
						flags |= Flags.REFRESH;
						flags |= Flags.DATA_AREAS;
					}
					else if(source is LineStyle)
					{
						//Series are overriding this method and receive modifications from their Line styles.
						flags |= Flags.REFRESH;
						flags |= Flags.DATA_AREAS;
						if(this is FreeformPointLineSeries)
						{
							((FreeformPointLineSeries)this).UpdateLineStyle();
						}
					}
					else if(source is Fill)
					{
						//Series are overriding this method and receive modifications from their fills styles.
						flags |= Flags.DATA_AREAS;
					}
					else if (source is ErrorBarSettings)
					{
						//Series are overriding this method and receive modifications from their error bar settings.
						flags |= Flags.REFRESH;
					}
					else if (source is Titles.TitleBase)
					{
						//Series are overriding this method and receive modifications from their title styles.
						flags |= Flags.DATA_AREAS;
					}

					//BarSeries: Handle change of BarFill, because this is also passed to all of the individual colors.
					if(this is BarSeries)
					{
						BarSeries bar = (BarSeries)this;
						// A change to the main bar fill replaces every per-bar fill with a fresh
						// copy derived from it; the old fills are disposed first. The number of
						// entries stays the same.
						if(relayer == bar.m_fill)
						{
							//Update all instances.
							foreach(Fill barFill in bar.m_listBarFills)
								barFill.Dispose();
							for(int i = 0 ; i < bar.m_listBarFills.Count ; i++)
								bar.m_listBarFills[i] = new Fill(bar.m_fill);

							flags |= Flags.REFRESH;
							flags |= Flags.DATA_AREAS;
						}
					}
					else if(this is Band)
					{
						Band band = (Band)this;
						if(relayer == band.m_fill)
						{
							flags |= Flags.REFRESH;
							flags |= Flags.DATA_AREAS;
						}
					}

					//Inform owner
					m_viewOwner.ChildPropertyChanged(this, source, flags, param);
				}
			}
		
			/// <summary>
			/// Returns an empty string.
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				return "";
			}

#region STYLING
			/// <summary>
			/// Function does somekind of a restricted mouse over detection: it determines if the mouse is near to an series graph element that can be found the the mouse coordinates.
			/// </summary>
			public override bool IsMouseOver(int x, int y, bool useDIP = false)
			{
				// A series without both axes bound can never be under the mouse.
				if (m_axisX == null || m_axisY == null)
					return false;

				//Check mouse range.
				if (m_bLimitYToStackSegment && m_axisY != null)
				{
					float top, height;
					m_axisY.GetGraphSegmentTopAndHeight(out top, out height);
					// With stacked Y axes, only the vertical segment of this series's Y axis
					// counts; e.g. top 100 and height 50 accept y from 100 to 150.
					if (y < top || top + height < y)
						return false;
				}

				ViewXY viewXY = m_viewOwner;
				if (viewXY != null
					&& m_chartOwner != null)
				{
					// Points in the view margins are outside the plotting area and are rejected.
					if (y < viewXY.m_iMarginTop || y > m_chartOwner.m_iHeight - viewXY.m_iMarginBottom || x < viewXY.m_iMarginLeft || x > m_chartOwner.m_iWidth - viewXY.m_iMarginRight)
						return false;
				}
				return true;
			}
			
			/// <summary>Make this series stand out from others.</summary>
			public void SetHighlight()
			{
				// Notify only on a real change, so repeated SetHighlight or RemoveHighlight calls
				// cause no redraws.
				bool wasHighlighted = m_bPermanentHighlight;
				m_bPermanentHighlight = true;
				if(!wasHighlighted)
					ChildPropertyChanged(this, this, Flags.REFRESH, "");
			}
			/// <summary>Remove the highlight set with SetHighlight.</summary>
			public void RemoveHighlight()
			{
				bool wasHighlighted = m_bPermanentHighlight;
				m_bPermanentHighlight = false;
				if(wasHighlighted)
					ChildPropertyChanged(this, this, Flags.REFRESH, "");
			}
			/// <summary>Checks if this series is highlithed or not.</summary>
			public virtual bool IsHighlighted()
			{
				// A hidden series is never reported as highlighted, even when the highlight flag
				// is set.
				return ((m_bHighlight || m_bPermanentHighlight) && m_bVisible) ? true : false;
			}

			/// <summary>
			/// This resets legendbox mouse interactivity.
			/// </summary>
			internal virtual void ResetLegendBoxItem()
			{
				if(m_legendItem != null)
				{
					m_legendItem.m_rectangle = Rectangle.Empty;
					m_legendItem.m_textRectangle = Rectangle.Empty;
				}
			}
			
			/// <summary>
			/// Set XY area (one or multiple areas) (rectangular) where the serie will be rendered.
			/// Use this only, if you know what you are doing.
			/// </summary>
			public void SetClipAreas(ClipArea[] clipAreas)
			{
				// The array is stored as given, not copied, so later changes to its elements by
				// the caller affect this series. Null is allowed.
				m_ClipAreas = clipAreas;
				ChildPropertyChanged(this, this, Flags.NONE, "");
			}
			
			/// <summary>
			/// Gets the ClipAreas value defined with method SetClipAreas.
			/// </summary>
			public ClipArea[] GetClipAreas()
			{
				return m_ClipAreas; 
			}

			internal override bool HandleMouseEvent(MouseEventArgs e, MouseEventType type, MouseEventHint hint, bool ForceDisableInteraction, bool fOnlyPropagateState)
			{
				// Hidden or non-interactive series never take part in mouse handling; turning
				// interaction off also resets the state to Idle so no stale hover or drag state
				// survives.
				if(!m_bVisible || !m_bMouseInteraction)
				{
					if(!m_bMouseInteraction)
						m_MouseState = ObjectMouseState.Idle;
					return false;
				}
				//Get mouse state.
				bool fChange = base.HandleMouseEvent(e, type, hint, ForceDisableInteraction, fOnlyPropagateState);

				// Dragging starts only when the press began on this series (Selecting) and the
				// pointer has moved more than 5 pixels in Manhattan distance from the press point;
				// e.g. down at (100,50), now at (103,53) gives 6 and starts a drag, while (102,52)
				// gives 4 and does not.
				if(!m_bDisableDragging && m_MouseState == ObjectMouseState.Selecting && type == MouseEventType.Moved && (Math.Abs(m_iMouseDownX - m_iMouseX) + Math.Abs(m_iMouseDownY - m_iMouseY) > 5))
				{
					m_MouseState = ObjectMouseState.Drag;
					SetItemDragStartPosition();
					fChange = true;
				}

				if(!ForceDisableInteraction)
				{
					SetProperCursor();
				}

				//Clicked or Double clicked with down-up or double clicking over object.			
				if (type == MouseEventType.Clicked || type == MouseEventType.DoubleClicked)
				{
					//if series mouse is OVER
					if (m_MouseStatePrev != 0)
					{
						// The same 5-pixel Manhattan limit separates a click from a drag; a
						// release farther than that from the press point is not reported as
						// Clicked, so small jitter still counts as a click.
						if (m_bMouseOver && (Math.Abs(m_iMouseDownX - m_iMouseX) + Math.Abs(m_iMouseDownY - m_iMouseY) <= 5 ))
							m_MouseState = (type == MouseEventType.Clicked) ? ObjectMouseState.Clicked : ObjectMouseState.DoubleClicked; 
						else
							if (m_bMouseOver == false) m_MouseState = ObjectMouseState.Idle;
						
						fChange = true;
					}
				}
					//Up == Click without object button down (down not over object)
				else if (type == MouseEventType.Up)
				{
					// A drag always ends in Release on button up, before the hover check below can
					// overwrite the state.
					if (m_MouseState == ObjectMouseState.Drag)
					{
						m_MouseState = ObjectMouseState.Release;
						fChange = true;
					}

					//if series mouse is OVER
					if (m_MouseStatePrev != 0)
					{
						//Object still hovered selected and still down but mouse down not over object
						if (m_bMouseOver && (Math.Abs(m_iMouseDownX - m_iMouseX) + Math.Abs(m_iMouseDownY - m_iMouseY) <= 5 ))
							m_MouseState = ObjectMouseState.Release;
						else
							if (m_bMouseOver == false) m_MouseState = ObjectMouseState.Idle;

						fChange = true;
					}
				}

				//Check if force refresh.
				if(this.m_MouseState != this.m_MouseStatePrev)
					this.m_bMouseStateChange = true;
				
				return fChange;
			}
#endregion
#region SAMPLE_SELECTION
			/// <summary>
			/// Saves the information stored in Series to a CSV document.
			/// </summary>
			/// <param name="fileName">CSV file to write the information to.</param>
			/// <param name="separator">Character to use as a separator.</param>
			/// <returns>True if saving is successful.</returns>
			public virtual bool SaveToCSV(string fileName, SeparatorCSV separator)
			{
				return false;
			}
			/// <summary>
			/// Converts a string to a double value. First ensures the dot separator.
			/// </summary>
			/// <param name="str">Source string.</param>
			/// <returns>The converted double value or double.NaN if failed</returns>
			internal double StringToDouble(string str)
			{
				double number = double.NaN;
				//Parse value using InvariantCulture to avoid regional differences
				try
				{
					// Commas become dots before parsing with the invariant culture, so "1,5" and
					// "1.5" both give 1.5. A string with both a thousands separator and a decimal
					// separator then fails to parse. Null or unparsable input yields NaN instead
					// of an exception.
					str = str.Replace(',', '.');
					number = double.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch
				{

				}
				return number;
			}
			/// <summary>
			/// Loads and processes data from CSV file.
			/// </summary>
			/// <param name="fileName">Input CSV file.</param>
			/// <param name="separator">Used delimiter.</param>
			/// <returns>True if successfull loading and processing.</returns>
			public virtual bool LoadFromCSV(string fileName, SeparatorCSV separator)
			{
				return false;
			}
#endregion
		}
	}
}

/*
 * Gives XY chart axes their mouse behaviour. Dragging the min or max scale nib changes one end of
 * the range, and dragging the axis body scrolls the whole range, on both linear and logarithmic
 * scales. IsMouseOver records which part of the axis is under the pointer in m_mouseAreaXY.
 * MouseEvent combines that hover area with m_mouseStateLocal, which keeps the active drag alive
 * from a left-button Down until Up or until no button is held. On Down the range, log strip values
 * and end pixel positions are snapshotted, so each later event computes the range from the drag
 * start instead of adding up small steps. SetProperCursor reads the same states, GetMajorTicks
 * returns major tick values clipped to the range, and the properties expose the mouse, revert,
 * zoom and pan options.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Arction.LightningChartUltimate
{
	namespace Axes
	{
		[Serializable()]
		[Description("Axis base class for XY view.")]
		[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
		public class AxisXYBase : AxisBase
		{
			/// <summary>
			/// Which part of the axis the pointer is over, rewritten by IsMouseOver on every hit
			/// test. It describes position only, not whether a drag is running.
			/// </summary>
			internal enum eMouseStateXY
			{
				None,
				Scroll,
				NibMin,
				NibMax
			}
			
			/// <summary>
			/// The drag in progress. It outlives pointer movement, so a nib drag continues even
			/// after the pointer leaves the nib, until Up, a click or an event with no button held
			/// resets it to None.
			/// </summary>
			internal enum eMouseStateXYStates
			{
				None,
				Scroll,
				NibMin,
				NibMax
			}
			
			
			[NonSerialized()]
			internal eMouseStateXY m_mouseAreaXY;
			[NonSerialized()]
			internal eMouseStateXYStates m_mouseStateLocal;
			/// <summary>
			/// When true, nib drags round the new end value with ChartTools helpers: to major
			/// divisions on a linear scale, or by the log base on a logarithmic scale.
			/// </summary>
			internal bool m_bMouseDragSnapToDiv;
			protected Cursor m_cursorNibScaleDrag = Cursors.SizeNS;
			protected Cursor m_cursorAxisScroll = Cursors.Hand;
			
			/// <summary>
			/// Never left null after Construct or SetSubNodeOwners; a null value passed through
			/// ScaleNibs is replaced by a new nib.
			/// </summary>
			internal AxisDragNib m_scaleNib;
			
			internal bool m_bAllowMouseScaling = true;
			internal bool m_bAllowMouseScrolling = true;
			internal bool m_bAllowSeriesDragDrop = true;
			internal bool m_bRevertEnabled = true;
			/// <summary>
			/// StoreRangeRevertValues keeps these ordered, but the public setters store whatever
			/// they are given.
			/// </summary>
			internal double m_dRangeRevertMinimum = 0;
			internal double m_dRangeRevertMaximum = 100;
			internal bool m_bReversed;
			/// <summary>
			/// Grid strip colour built from the default strip colour with its alpha forced to 15.
			/// </summary>
			internal Color m_colorGrid = Color.FromArgb(15, DefaultColors.AxisGridStrips);
			internal double m_dZoomOrigin;
			
			internal bool m_bZoomingEnabled = true;
			internal bool m_bPanningEnabled = true;
			
			

			#region Internal properties

			[NonSerialized()]
			internal double m_dScrollUpdateRangeWas = Double.NaN;
			

			#endregion




			#region Internal variables

			/// <summary>
			/// Hit-test rectangles in pixels: the mouse area tested with a 1-pixel margin by
			/// IsOverActiveAreaXY, the two nib areas checked first in IsMouseOver, and the area
			/// reported by GetActiveAxisArea.
			/// </summary>
			[NonSerialized()]
			internal RectangleF m_rectActiveAreaMouseAreaXY = new RectangleF();
			[NonSerialized()]
			internal RectangleF m_rectActiveAreaMinNibArea = new RectangleF();
			[NonSerialized()]
			internal RectangleF m_rectActiveAreaMaxNibArea = new RectangleF();
			[NonSerialized()]
			internal RectangleF m_rectActiveArea = new RectangleF();

			/// <summary>
			/// Nib drag snapshot written by SetupInitialMouseData on a left Down. Every later nib
			/// event adds the total pointer offset from these values, so repeated move events do
			/// not accumulate rounding error.
			/// </summary>
			[NonSerialized()]
			private int m_iDownMinPosX;
			[NonSerialized()]
			private int m_iDownMinPosY;
			[NonSerialized()]
			private int m_iDownPosX;
			[NonSerialized()]
			private int m_iDownPosY;
			[NonSerialized()]
			private double m_dDragMultiplier;
			[NonSerialized()]
			private double m_dScrollDragMultiplier;
			[NonSerialized()]
			private double m_dDownRangeMin;
			[NonSerialized()]
			private double m_dDownRangeMax;
			/// <summary>
			/// Separate snapshot for body scrolling, taken when a scroll drag starts, so a scroll
			/// does not overwrite the nib snapshot.
			/// </summary>
			[NonSerialized()]
			private double m_dScrollDownRangeMin;
			[NonSerialized()]
			private double m_dScrollDownRangeMax;
			[NonSerialized()]
			private double m_dDownLogStripsMin;
			[NonSerialized()]
			private double m_dDownLogStripsMax;
			[NonSerialized()]
			private float m_fDownMinPosTransformed;
			[NonSerialized()]
			private float m_fDownMaxPosTransformed;

			[NonSerialized()]
			internal bool m_bStateEnabled = true;

			/// <summary>
			/// Range captured by the first StartResize call. m_bResizeHasStarted stops later calls
			/// from overwriting it until FinishResize clears the flag.
			/// </summary>
			[NonSerialized()]
			internal double m_dMinimumBeforeResize;
			[NonSerialized()]
			internal double m_dMaximumBeforeResize;
			[NonSerialized()]
			internal bool m_bResizeHasStarted;
			#endregion





			//=================================================================================
			#region Interface functions


			internal AxisXYBase() : base()
			{
			}


			/// <summary>
			/// Unlike the parameterless constructor, this one sets the value type to Number.
			/// </summary>
			internal AxisXYBase(Arction.LightningChartUltimate.Views.ViewXY.ViewXY viewOwner) : base(viewOwner)
			{
				m_valueType = AxisValueType.Number;
			}



			/// <summary>
			/// Derived axes may override this to supply another nib. Construct calls it, and so
			/// does InternalSetScaleNibs when it is given null.
			/// </summary>
			protected virtual void CreateScaleNib()
			{
				m_scaleNib = new AxisDragNib(this);
			}
			



			/// <summary>
			/// Inclusive test widened by 1 pixel on each side. For example, with X=10 and Width=5,
			/// any u from 9 through 16 passes.
			/// </summary>
			internal bool IsOverActiveAreaXY(int u, int v)
			{
				if (u >= m_rectActiveAreaMouseAreaXY.X - 1 && u <= m_rectActiveAreaMouseAreaXY.Right + 1 && v >= m_rectActiveAreaMouseAreaXY.Y - 1 && v <= m_rectActiveAreaMouseAreaXY.Bottom + 1)
					return true;
				else
					return false;
			}


			/// <summary>
			/// Each float is truncated to int. IsEmpty is set only when both width and height
			/// truncate to zero, so a 0.6 x 0 area counts as empty but a 0 x 3 area does not.
			/// </summary>
			public Axes.RectangleXY GetActiveAxisArea()
			{
				RectangleXY rect = new RectangleXY();
				rect.X = (int)m_rectActiveArea.X;
				rect.Y = (int)m_rectActiveArea.Y;
				rect.Width = (int)m_rectActiveArea.Width;
				rect.Height = (int)m_rectActiveArea.Height;
				if (rect.Width == 0 && rect.Height == 0)
					rect.IsEmpty = true;
				return rect;
			}


			/// <summary>
			/// Starts from None, so a miss never keeps a stale area. The checks run in priority
			/// order: min nib, max nib, active mouse area, then IsOverAxisArea. Where areas overlap
			/// the nib wins, and both of the last two map to Scroll.
			/// </summary>
			public override bool IsMouseOver(int x, int y)
			{
				m_mouseAreaXY = eMouseStateXY.None;

				if (x >= m_rectActiveAreaMinNibArea.X && x <= m_rectActiveAreaMinNibArea.Right && y >= m_rectActiveAreaMinNibArea.Y && y <= m_rectActiveAreaMinNibArea.Bottom)
					m_mouseAreaXY = eMouseStateXY.NibMin;
				else if (x >= m_rectActiveAreaMaxNibArea.X && x <= m_rectActiveAreaMaxNibArea.Right && y >= m_rectActiveAreaMaxNibArea.Y && y <= m_rectActiveAreaMaxNibArea.Bottom)
					m_mouseAreaXY = eMouseStateXY.NibMax;
				else if (IsOverActiveAreaXY(x, y))
					m_mouseAreaXY = eMouseStateXY.Scroll;
				else if (IsOverAxisArea(x,y))
					m_mouseAreaXY = eMouseStateXY.Scroll;
						
				return m_mouseAreaXY != eMouseStateXY.None;
			}


			/// <summary>
			/// The base version never matches. An override can widen the area in which a body
			/// scroll starts and the scroll cursor shows.
			/// </summary>
			internal virtual bool IsOverAxisArea(int x, int y)
			{
				return false;
			}


			/// <summary>
			/// After the base handler runs, CustomTicks is assigned a new empty list, replacing
			/// whatever list the field held at that point.
			/// </summary>
			[OnDeserialized()]
			protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
			{
				base.OnDeserialized(context);


				CustomTicks = new System.Collections.Generic.List<CustomAxisTick>();
			}



			/// <summary>
			/// The arguments are ordered before storing, so StoreRangeRevertValues(100, 0) stores
			/// minimum 0 and maximum 100.
			/// </summary>
			public void StoreRangeRevertValues(double minimum, double maximum)
			{
				m_dRangeRevertMaximum = Math.Max(minimum, maximum);
				m_dRangeRevertMinimum = Math.Min(minimum, maximum);
			}
			
			
			
			#region ScaleNib properties


			
			
			/// <summary>
			/// A non-null nib is re-parented to this axis; null falls back to a fresh nib from
			/// CreateScaleNib.
			/// </summary>
			private void InternalSetScaleNibs(AxisDragNib value)
			{
				m_scaleNib = value;

				if (m_scaleNib != null)
				{
					m_scaleNib.SetSubNodeOwners(this);
				}
				else
				{
					CreateScaleNib();
				}
			}
			

			#endregion

			#endregion


			//=================================================================================
			#region Internal mouse functions


			internal override bool MouseEvent(MouseEventArgs e, MouseEventType eventType, A.FC prevMouseOverItem, bool bPassive, bool bMouseOverItemChanged)
			{
				// If the axis is hidden, mouse interaction is off or the chart has no XY view, the
				// method returns false before changing any state. Otherwise it returns true early
				// when a nib drag starts, a scroll starts or a click arrives. In all other cases
				// it returns true when the axis area needs an update or the object mouse state
				// changed.
				if (!m_bVisible || !m_bMouseInteraction || ParentChart == null || ParentChart.m_viewXY == null)
				{
					return false;
				}

				// Kept so a change of hover area can be detected at the end, which forces
				// m_bUpdateAxisArea.
				eMouseStateXY prevOverXY = m_mouseAreaXY;

				
				//Base behaviour
				base.MouseEvent(e, eventType, prevMouseOverItem, bPassive, bMouseOverItemChanged);
					



				Views.ViewXY.ViewXY viewOwner = ParentChart.m_viewXY;



				#region Mouse button state

					bool bLeftDown = (e.Button == MouseButtons.Left);
					bool bRightDown = (e.Button == MouseButtons.Right);
					// False when MouseScaling is off, or when this axis is the one locked by the
					// view's aspect-ratio zoom.
					bool bAllowScalingAxis = IsAxisScalingEnabled(viewOwner);

					if (eventType == MouseEventType.Down)
					{
						if (bLeftDown)
						{
							if (bAllowScalingAxis)
							{
								// The snapshot is taken on every allowed left Down, even off the
								// nibs. A nib drag starts only if the last hit test reported a
								// nib.
								SetupInitialMouseData(viewOwner);

								if (m_mouseAreaXY == eMouseStateXY.NibMin)
								{
									m_mouseStateLocal = eMouseStateXYStates.NibMin;
									return true;
								}
								else if (m_mouseAreaXY == eMouseStateXY.NibMax)
								{
									m_mouseStateLocal = eMouseStateXYStates.NibMax;
									return true;
								}
							}
						}
					}

					// A click or double click cancels any drag state.
					if (eventType == MouseEventType.Clicked || eventType == MouseEventType.DoubleClicked)
					{
						m_mouseStateLocal = eMouseStateXYStates.None;
						return true;
					}
					#endregion

					

					#region Axis scale nib

					// Runs on each event after the nib Down while the nib drag stays active.
					if (m_mouseStateLocal == eMouseStateXYStates.NibMin || m_mouseStateLocal == eMouseStateXYStates.NibMax)
					{
						m_mouseState = MouseItemBase.ObjectMouseState.Drag;


						
						int dX;
						int dY;

						// Normally dX is positive when the pointer moves right and dY is positive
						// when it moves up, because screen Y grows downwards. For example, Down at
						// y=200 and now y=150 gives dY=50. A reversed nib flips both signs.
						if (m_scaleNib.m_bReversed)
						{
							dX = m_iDownMinPosX - m_iMouseX;
							dY = m_iMouseY - m_iDownMinPosY;
						}
						else
						{
							dX = m_iMouseX - m_iDownMinPosX;
							dY = m_iDownMinPosY - m_iMouseY;
						}




						// On a linear scale the change is multiplier times pixel offset. The
						// multiplier is the IntensityXtoRangeX result for 100 divided by 100, so
						// if that result is 5, a 50-pixel drag moves the end by 0.05*50 = 2.5.
						double dChange = 0;
						if (m_scaleType == Arction.LightningChartUltimate.ScaleType.Linear)
						{
							if (this is AxisY)
							{
								dChange = m_dDragMultiplier * dY;
							}
							else if (this is AxisX)
							{
								dChange = m_dDragMultiplier * dX;
							}


							// A new end is applied only if it differs from the current one and
							// keeps Minimum below Maximum. A drag that would collapse or invert
							// the range is ignored, and the axis stays at its last valid value.
							if (m_bMouseDragSnapToDiv)
							{
								//Axis will snap nicely on big divisions
								if (m_mouseStateLocal == eMouseStateXYStates.NibMin)
								{
									double dMin = ChartTools.RoundToNearestInterval(m_dDownRangeMin + dChange, m_dMajorDivMagnitude);
									if (dMin != m_dMinimum && dMin < m_dMaximum)
									{
										Minimum = dMin;
										m_bUpdateAxisArea = true;
									}
								}
								else if (m_mouseStateLocal == eMouseStateXYStates.NibMax)
								{
									double dMax = ChartTools.RoundToNearestInterval(m_dDownRangeMax + dChange, m_dMajorDivMagnitude);
									if (dMax != m_dMaximum && m_dMinimum < dMax)
									{
										Maximum = dMax;
										m_bUpdateAxisArea = true;
									}
								}
							}
							else
							{
								//Scaling is following mouse and is not sticky on divisions
								if (m_mouseStateLocal == eMouseStateXYStates.NibMin)
								{
									double dMin = m_dDownRangeMin + dChange;
									if (m_dMinimum != dMin && dMin < m_dMaximum)
									{
										Minimum = dMin;
										m_bUpdateAxisArea = true;
									}
								}
								else if (m_mouseStateLocal == eMouseStateXYStates.NibMax)
								{
									double dMax = m_dDownRangeMax + dChange;
									if (m_dMaximum != dMax && m_dMinimum < dMax)
									{
										Maximum = dMax;
										m_bUpdateAxisArea = true;
									}
								}
							}
						}
						else //Logarithmic axis scaling
						{
							// The logarithmic Y branch converts the drag-start pixel of the end
							// back to a value. Around CoordToValue the log strip fields are
							// swapped to their drag-start values and then restored, so the
							// conversion uses the same mapping as the stored pixel positions.
							if (this is AxisY)
							{
								AxisY axisY = this as AxisY;

								
								float fTop = 0;
								float fHeight = 0;
								axisY.GetGraphSegmentTopAndHeight(out fTop, out fHeight);
								
								// Subtracted from the start pixel because dY is positive upward
								// while screen coordinates grow downward.
								float fDY = dY;

								if (m_mouseStateLocal == eMouseStateXYStates.NibMin)
								{
									//Calculate the new value with the logarithmic state of the drag start, then restore it
									double dLogStripsMin = m_dLogStripsMin;
									double dLogStripsMax = m_dLogStripsMax;
									m_dLogStripsMin = m_dDownLogStripsMin;
									m_dLogStripsMax = m_dDownLogStripsMax;
									double dNewMinimum = axisY.CoordToValue(m_fDownMinPosTransformed - fDY, fTop, fHeight);
									if (m_bMouseDragSnapToDiv)
									{
										dNewMinimum = ChartTools.CalculateLogarithmicValueAccordingToBase(dNewMinimum, m_dLogBase);
									}
									m_dLogStripsMin = dLogStripsMin;
									m_dLogStripsMax = dLogStripsMax;


									// A minimum below m_dZeroLogClamp is raised to the clamp. If
									// the current minimum is already at or below the clamp, the
									// update is dropped, so pushing further past the floor leaves
									// the range unchanged.
									bool bProtectAgainstZeroHit = false;
									if (dNewMinimum < m_dZeroLogClamp)
									{
										dNewMinimum = m_dZeroLogClamp;

										if (axisY.m_dMinimum <= m_dZeroLogClamp)
										{
											bProtectAgainstZeroHit = true;
										}
									}
									
									
									if (!bProtectAgainstZeroHit && dNewMinimum != m_dMinimum && dNewMinimum < m_dMaximum)
									{
										Minimum = dNewMinimum;
										m_bUpdateAxisArea = true;
									}
								}
								else if (m_mouseStateLocal == eMouseStateXYStates.NibMax)
								{
									//Calculate the new value with the logarithmic state of the drag start, then restore it
									double dLogStripsMin = m_dLogStripsMin;
									double dLogStripsMax = m_dLogStripsMax;
									m_dLogStripsMin = m_dDownLogStripsMin;
									m_dLogStripsMax = m_dDownLogStripsMax;
									double dNewMaximum = axisY.CoordToValue(m_fDownMaxPosTransformed - fDY, fTop, fHeight);
									if (m_bMouseDragSnapToDiv)
									{
										dNewMaximum = ChartTools.CalculateLogarithmicValueAccordingToBase(dNewMaximum, m_dLogBase);
									}
									m_dLogStripsMin = dLogStripsMin;
									m_dLogStripsMax = dLogStripsMax;


									// The maximum branch has no clamp; it only requires the new
									// maximum to stay above Minimum.
									if (dNewMaximum != m_dMaximum && m_dMinimum < dNewMaximum)
									{
										Maximum = dNewMaximum;
										m_bUpdateAxisArea = true;
									}
								}
							}
							else if (this is AxisX)
							{
								// The logarithmic X branch swaps m_dMinimum and m_dMaximum to the
								// drag-start range instead of the log strips, then restores them.
								// dX is added because X grows to the right, and the (int) cast
								// truncates the pixel before conversion.
								AxisX axisX = this as AxisX;
								
								float fDX = dX;

								if (m_mouseStateLocal == eMouseStateXYStates.NibMin)
								{
									double dDownRangeMin = m_dMinimum;
									double dDownRangeMax = m_dMaximum;
									m_dMinimum = m_dDownRangeMin;
									m_dMaximum = m_dDownRangeMax;


									//Temporarily set range to the one when the nib drag was started, calculate new min with the mouse coordinate and restore range.
									double dNewMin = 0;
									axisX.CoordToValue((int)(m_fDownMinPosTransformed + fDX), out dNewMin, false);
									if (m_bMouseDragSnapToDiv)
									{
										dNewMin = ChartTools.CalculateLogarithmicValueAccordingToBase(dNewMin, m_dLogBase);
									}
									m_dMinimum = dDownRangeMin;
									m_dMaximum = dDownRangeMax;


									bool bProtectAgainstZeroHit = false;
									if (dNewMin < m_dZeroLogClamp)
									{
										dNewMin = m_dZeroLogClamp;

										if (axisX.m_dMinimum <= m_dZeroLogClamp)
										{
											bProtectAgainstZeroHit = true;
										}
									}
									

									if (!bProtectAgainstZeroHit && m_dMinimum != dNewMin && dNewMin < m_dMaximum)
									{
										Minimum = dNewMin;
										m_bUpdateAxisArea = true;
									}
								}
								else if (m_mouseStateLocal == eMouseStateXYStates.NibMax)
								{
									double dDownRangeMin = m_dMinimum;
									double dDownRangeMax = m_dMaximum;
									m_dMinimum = m_dDownRangeMin;
									m_dMaximum = m_dDownRangeMax;


									double dNewMax = 0;
									axisX.CoordToValue((int)(m_fDownMaxPosTransformed + fDX), out dNewMax, false);
									if (m_bMouseDragSnapToDiv)
									{
										dNewMax = ChartTools.CalculateLogarithmicValueAccordingToBase(dNewMax, m_dLogBase);
									}
									m_dMinimum = dDownRangeMin;
									m_dMaximum = dDownRangeMax;


									if (dNewMax != m_dMaximum && m_dMinimum < dNewMax)
									{
										Maximum = dNewMax;
										m_bUpdateAxisArea = true;
									}
								}
							}
						}
					}
				
					#endregion


					#region Axis drag

					// True during a nib drag or while hovering a nib. Hovering alone marks
					// IdleMouseOver, and either case blocks a scroll from starting.
					bool bSomeNibMouseDown = (m_mouseStateLocal == eMouseStateXYStates.NibMin || m_mouseStateLocal == eMouseStateXYStates.NibMax
						|| m_mouseAreaXY == eMouseStateXY.NibMin || m_mouseAreaXY == eMouseStateXY.NibMax);
					if (bSomeNibMouseDown && m_mouseState != MouseItemBase.ObjectMouseState.Drag)
					{
						m_mouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
					}
					#endregion

					



					#region Axis scroll

						//Axis scrolling enabled only if mouse is not on min or max scale nibs
						if (m_mouseAreaXY == eMouseStateXY.Scroll && !bSomeNibMouseDown && m_bAllowMouseScrolling && eventType == MouseEventType.Down)
						{
							// The scroll start records pointer, multiplier and range. It also
							// returns early, so the scroll update does not run on the same Down
							// event.
							if (bLeftDown)
							{
								m_mouseStateLocal = eMouseStateXYStates.Scroll;

								m_iDownPosX = m_iMouseX;
								m_iDownPosY = m_iMouseY;
								m_dScrollDragMultiplier = viewOwner.IntensityXtoRangeX(this, 100, 100) / 100d;
								m_dScrollDownRangeMin = this.m_dMinimum;
								m_dScrollDownRangeMax = this.m_dMaximum;

								return true;
							}
						}
						
						// iDelta is the start position minus the current one. On X, moving 40
						// pixels left gives iDeltaX=40, so the range shifts up by 40 times the
						// multiplier. On Y the sign is negated, so dragging down raises the
						// values. On a linear scale the width stays fixed because dMax is dMin
						// plus the current range.
						if (m_mouseStateLocal == eMouseStateXYStates.Scroll)
						{
							m_mouseState = MouseItemBase.ObjectMouseState.Drag;
							
							int iDeltaX = m_iDownPosX - m_iMouseX;
							int iDeltaY = m_iDownPosY - m_iMouseY;

							double dMinimumPrev = this.m_dMinimum;
							double dMaximumPrev = this.m_dMaximum;

							double dMin = dMinimumPrev;
							double dMax = dMaximumPrev;
							
							double dRange = (this.m_dMaximum - this.m_dMinimum);
							
							bool bMinimumTooCloseToZeroLogClamp = false;



							if (m_scaleType == ScaleType.Linear)
							{
								double dChange = 0;
								if (this is AxisY)
								{
									dChange = -m_dScrollDragMultiplier * iDeltaY;
								}
								else if (this is AxisX)
								{
									dChange = m_dScrollDragMultiplier * iDeltaX;
								}
								dMin = m_dScrollDownRangeMin + dChange;
								dMax = dMin + dRange;
							}
							else //ScaleType.Logarithmic
							{
								// Both drag-start ends are converted to pixels, truncated, shifted
								// by iDeltaY and converted back. If the minimum falls below the
								// clamp, it is pinned there and the maximum is recomputed. During
								// that recomputation
								// m_bLogarithmicDragAllowExceedUnderCurrentMagnitude is switched
								// off for the two ValueToCoord calls and then restored.
								if (this is AxisY)
								{
									AxisY axisY = this as AxisY;

									float fTop = 0;
									float fHeight = 0;
									axisY.GetGraphSegmentTopAndHeight(out fTop, out fHeight);

									float fDownTransformedRangeMin = axisY.Scale(m_dScrollDownRangeMin, fTop, fHeight);
									float fDownTransformedRangeMax = axisY.Scale(m_dScrollDownRangeMax, fTop, fHeight);
									dMin = axisY.CoordToValue((float)(int)fDownTransformedRangeMin + iDeltaY, fTop, fHeight);
									dMax = axisY.CoordToValue((float)(int)fDownTransformedRangeMax + iDeltaY, fTop, fHeight);

									if (dMin < m_dZeroLogClamp)
									{
										dMin = m_dZeroLogClamp;
										
										bool bStorePrev = axisY.m_bLogarithmicDragAllowExceedUnderCurrentMagnitude;
										axisY.m_bLogarithmicDragAllowExceedUnderCurrentMagnitude = false;
										float fLogDragDelta = axisY.ValueToCoord(dMin) - axisY.ValueToCoord(m_dZeroLogClamp);
										axisY.m_bLogarithmicDragAllowExceedUnderCurrentMagnitude = bStorePrev;
										
										dMax = axisY.CoordToValue((float)(int)fDownTransformedRangeMax + iDeltaY - fLogDragDelta, fTop, fHeight);
										
										
										// When the current minimum already sits at the clamp, the
										// flag skips the whole range update for this event.
										if (m_dMinimum <= m_dZeroLogClamp)
										{
											bMinimumTooCloseToZeroLogClamp = true;
										}
									}
								}
								else if (this is AxisX)
								{
									// Same approach as the Y branch, using ValueToCoord and the
									// out form of CoordToValue, and adding iDeltaX instead of
									// iDeltaY.
									AxisX axisX = this as AxisX;

									float fDownTransformedMinPosX = axisX.ValueToCoord(m_dScrollDownRangeMin);
									float fDownTransformedMaxPosX = axisX.ValueToCoord(m_dScrollDownRangeMax);
									dMin = 0;
									dMax = 0;
									axisX.CoordToValue((int)fDownTransformedMinPosX + iDeltaX, out dMin, false);
									axisX.CoordToValue((int)fDownTransformedMaxPosX + iDeltaX, out dMax, false);


									if (dMin < m_dZeroLogClamp)
									{
										dMin = m_dZeroLogClamp;

										bool bStorePrev=axisX.m_bLogarithmicDragAllowExceedUnderCurrentMagnitude;
										axisX.m_bLogarithmicDragAllowExceedUnderCurrentMagnitude = false;
										float fLogDragDelta = axisX.ValueToCoord(dMin) - axisX.ValueToCoord(m_dZeroLogClamp);
										axisX.m_bLogarithmicDragAllowExceedUnderCurrentMagnitude = bStorePrev;

										axisX.CoordToValue((int)(fDownTransformedMaxPosX + iDeltaX - fLogDragDelta), out dMax, false);

										if (m_dMinimum <= m_dZeroLogClamp)
										{
											bMinimumTooCloseToZeroLogClamp = true;
										}
									}
								}

							}


							// SetRange runs only if an end actually changed. OnAxisDragged runs on
							// every scroll-drag event either way, with the range as it was before
							// this event.
							if (!bMinimumTooCloseToZeroLogClamp)
							{
								if (dMin != dMinimumPrev || dMax != dMaximumPrev)
								{
									SetRange(dMin, dMax);
									m_bUpdateAxisArea = true;
								}
							}


							OnAxisDragged(dMinimumPrev,dMaximumPrev);
						}
					#endregion
					



				#region Update mouse state
				
				// With no button held, any drag ends. The default cursor is restored only if a
				// drag was active, and the object state becomes hover or idle depending on the
				// last hit test.
				if (!bLeftDown && !bRightDown)
				{
					
					if (m_mouseStateLocal != eMouseStateXYStates.None)
					{
						SetChartCursor(MouseCursors.Default);
					}
					m_mouseStateLocal = eMouseStateXYStates.None;
					
					if (m_mouseAreaXY != eMouseStateXY.None)
					{
						m_mouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
					}
					else
					{
						m_mouseState = MouseItemBase.ObjectMouseState.Idle;
					}
				}

				// Up always clears the drag. Any non-idle state becomes Release.
				if (eventType == MouseEventType.Up)
				{
					m_mouseStateLocal = eMouseStateXYStates.None;

					if (this.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
					{
						//Mouse state reverts to "Release" object mouse state
						m_mouseState = MouseItemBase.ObjectMouseState.Release;
					}
				}
				
				#endregion


				// Passive events update state but leave the cursor alone.
				if (!bPassive)
				{
					SetProperCursor();
				}


				// Moving between hover areas changes the nib or scroll appearance, so a redraw is
				// requested even without a range change.
				if (prevOverXY != m_mouseAreaXY)
				{
					m_bUpdateAxisArea = true;
				}
				
				
				return m_bUpdateAxisArea || m_mouseState != m_mouseStatePrev;
			}




			/// <summary>
			/// IndexOf returns -1 for an axis that is not in the view's list, so such an axis is
			/// never treated as the ratio axis unless the stored index is -1. For example, with the
			/// ratio locked on X axis 0, X axis 1 can still be scaled while X axis 0 cannot.
			/// </summary>
			internal bool IsAxisScalingEnabled(Views.ViewXY.ViewXY viewOwner)
			{
				bool bAxisIsNotRatioAxis = true;
				if (this is AxisX)
				{
					bAxisIsNotRatioAxis = (viewOwner.m_listXAxes.IndexOf(this as AxisX) != viewOwner.m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex);
				}
				else if (this is AxisY)
				{
					bAxisIsNotRatioAxis = (viewOwner.m_listYAxes.IndexOf(this as AxisY) != viewOwner.m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex);
				}

				//Mouse scaling allowed for this axis
				if (m_bAllowMouseScaling)
				{
					//Fixed ratio zoom is not being used
					if (viewOwner.m_zoomPanOptions.m_aspectRatio.m_aspectRatio == Axes.AspectRatio.None)
					{
						return true;
					}
					else
					{
						return bAxisIsNotRatioAxis;
					}
				}

				return false;
			}
			
			
			/// <summary>
			/// The Y end pixels come from Scale within the graph segment and the X end pixels from
			/// ValueToCoord. These are exactly what the logarithmic nib branches convert back, so
			/// the two must use the same coordinate system.
			/// </summary>
			private void SetupInitialMouseData(Views.ViewXY.ViewXY viewOwner)
			{
				this.m_iDownMinPosX = m_iMouseX;
				this.m_iDownMinPosY = m_iMouseY;
				this.m_dDragMultiplier = viewOwner.IntensityXtoRangeX(this, 100, 100) / 100d;
				this.m_dDownRangeMin = this.m_dMinimum;
				this.m_dDownRangeMax = this.m_dMaximum;
				this.m_dDownLogStripsMin = m_dLogStripsMin;
				this.m_dDownLogStripsMax = m_dLogStripsMax;


				if (this is AxisY)
				{
					AxisY axisY = this as AxisY;
					float fTop = 0;
					float fHeight = 0;
					axisY.GetGraphSegmentTopAndHeight(out fTop, out fHeight);
					this.m_fDownMinPosTransformed = axisY.Scale(this.m_dDownRangeMin, fTop, fHeight);
					this.m_fDownMaxPosTransformed = axisY.Scale(this.m_dDownRangeMax, fTop, fHeight);
				}
				else if (this is AxisX)
				{
					AxisX axisX = this as AxisX;
					this.m_fDownMinPosTransformed = axisX.ValueToCoord(this.m_dDownRangeMin);
					this.m_fDownMaxPosTransformed = axisX.ValueToCoord(this.m_dDownRangeMax);
				}
			}

			
			#endregion




			//=================================================================================
			#region Axis divisions

			public double[] GetMajorTicks()
			{
				// Returns a sorted array, or an empty one when there is no parent chart or
				// segment, or when the axis is neither AxisX nor AxisY. The X pixel stride is the
				// segment width minus the left and right margins. Linear auto spacing,
				// logarithmic, and any other case (including linear with auto spacing off) use
				// three different calculators. In Sweeping scroll mode the next page is added too;
				// for example, range 0 to 10 also yields the ticks of 10 to 20, each set clipped
				// to its own range.
				System.Collections.Generic.List<double> list = new System.Collections.Generic.List<double>();
				string sFormatString = "";

				if (this is AxisX)
				{
					Arction.LightningChartUltimate.Axes.AxisX axisX = this as Arction.LightningChartUltimate.Axes.AxisX;

					if (axisX.ParentChart != null && axisX.ParentSegment != null)
					{
						int iRangeControlPixelStride = axisX.ParentChart.m_iSegmentWidth - axisX.ParentChart.m_viewXY.m_iMarginLeft - axisX.ParentChart.m_viewXY.m_iMarginRight;

						if (this.m_bAutoDivSpacing && this.m_scaleType == Arction.LightningChartUltimate.ScaleType.Linear)
						{
							list.AddRange(axisX.CalculateMajorDivisions(iRangeControlPixelStride, out sFormatString, axisX.m_dMinimum, axisX.m_dMaximum));
							list=this.ApplySpecialTickStrategies(list, axisX.m_dMinimum, axisX.m_dMaximum);

							if(axisX.m_enumScrollMode == Arction.LightningChartUltimate.XAxisScrollMode.Sweeping)
							{
								double dXRangeDiff = axisX.m_dMaximum - axisX.m_dMinimum;
								System.Collections.Generic.List<double> list2=new System.Collections.Generic.List<double>();
								list2.AddRange(axisX.CalculateMajorDivisions(iRangeControlPixelStride, out sFormatString, axisX.m_dMinimum + dXRangeDiff, axisX.m_dMaximum + dXRangeDiff));
								list.AddRange(this.ApplySpecialTickStrategies(list2, axisX.m_dMinimum + dXRangeDiff, axisX.m_dMaximum + dXRangeDiff));
							}
						}
						else if (this.m_scaleType == Arction.LightningChartUltimate.ScaleType.Logarithmic)
						{
							list.AddRange(axisX.CalculateLogarithmicAxisMajorDivisions());
							list=this.ApplySpecialTickStrategies(list, axisX.m_dMinimum, axisX.m_dMaximum);
						}
						else
						{
							list.AddRange(axisX.CalculateCustomAxisMajorDivisions(iRangeControlPixelStride, 0));
							list=this.ApplySpecialTickStrategies(list, axisX.m_dMinimum, axisX.m_dMaximum);
						}
					}
				}
				else if (this is AxisY)
				{
					Arction.LightningChartUltimate.Axes.AxisY axisY = this as Arction.LightningChartUltimate.Axes.AxisY;

					if (axisY.ParentChart != null && axisY.ParentSegment != null)
					{
						float fSegmentTop = 0;
						float fSegmentHeight = 0;
						axisY.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
						float fTranslatedMaxValue = fSegmentHeight;

						if (this.m_bAutoDivSpacing && this.m_scaleType == Arction.LightningChartUltimate.ScaleType.Linear)
						{
							list.AddRange(axisY.CalculateMajorDivisions(fTranslatedMaxValue, out sFormatString));
							list=this.ApplySpecialTickStrategies(list, axisY.m_dMinimum, axisY.m_dMaximum);
						}
						else if (this.m_scaleType == Arction.LightningChartUltimate.ScaleType.Logarithmic)
						{
							list.AddRange(axisY.CalculateLogarithmicAxisMajorDivisions());
							list = this.ApplySpecialTickStrategies(list, axisY.m_dMinimum, axisY.m_dMaximum);
						}
						else
						{
							list.AddRange(axisY.CalculateCustomAxisMajorDivisions(fTranslatedMaxValue, 0));
							list = this.ApplySpecialTickStrategies(list, axisY.m_dMinimum, axisY.m_dMaximum);
						}
					}
				}
				list.Sort();
				return list.ToArray();
			}

			/// <summary>
			/// Always returns a new list, empty for null input, keeping in order only the values
			/// inside the inclusive range. For example, [0, 5, 10, 15] with range 0 to 10 gives [0,
			/// 5, 10].
			/// </summary>
			internal System.Collections.Generic.List<double> ApplySpecialTickStrategies(System.Collections.Generic.List<double> list, double minRange, double maxRange)
			{
				System.Collections.Generic.List<double> retList = new System.Collections.Generic.List<double>();
				if(list == null)
					return retList;

				double rVal;
				foreach( double rCurVal in list )
				{
					rVal = (double)rCurVal;
					if(rVal >= minRange && rVal <= maxRange)
						retList.Add(rVal);
				}
				return retList;
			}
			#endregion  //~Axis divisions


			#region LogarithmRangeFix

			/// <summary>
			/// Only the first call in a resize stores the range; later calls keep it until
			/// FinishResize.
			/// </summary>
			internal void StartResize()
			{
				if (m_bResizeHasStarted == false)
				{
					m_bResizeHasStarted = true;
					m_dMinimumBeforeResize = m_dMinimum;
					m_dMaximumBeforeResize = m_dMaximum;
				}
			}

			internal void FinishResize()
			{
				m_bResizeHasStarted = false;
			}
			#endregion	//~LogarithmRangeFix


			#region Cursor

			/// <summary>
			/// During a drag the cursor follows the active drag kind. While hovering, the nib
			/// cursor appears only if scaling is allowed for this axis, and the scroll cursor only
			/// if scrolling is allowed and the pointer is over the mouse or axis area. Idle always
			/// gives the default cursor.
			/// </summary>
			public override void SetProperCursor()
			{
				if (this.m_mouseState == Arction.LightningChartUltimate.MouseItemBase.ObjectMouseState.Drag)
				{
					//Set drag cursor
					if (m_mouseStateLocal == eMouseStateXYStates.NibMin || m_mouseStateLocal == eMouseStateXYStates.NibMax)
					{
						SetChartCursor(m_cursorNibScaleDrag);
						return;
					}
					else if (m_mouseStateLocal == eMouseStateXYStates.Scroll)
					{
						SetChartCursor(m_cursorAxisScroll);
						return;
					}
					
					SetChartCursor(MouseCursors.Default);
					return;
				}
				else if (this.m_mouseState != Arction.LightningChartUltimate.MouseItemBase.ObjectMouseState.Idle)
				{
					// Without a chart or XY view the cursor is left unchanged.
					if (ParentChart == null || ParentChart.m_viewXY == null)
					{
						return;
					}

					Views.ViewXY.ViewXY viewOwner = ParentChart.m_viewXY;
					
					bool bAxisMatchesRangeConstraint = IsAxisScalingEnabled(viewOwner);
					
					if (bAxisMatchesRangeConstraint)
					{
						if (m_mouseAreaXY == eMouseStateXY.NibMin || m_mouseAreaXY == eMouseStateXY.NibMax)
						{
							//Set "start dragging" cursor
							SetChartCursor(this.m_cursorNibScaleDrag);
							return;
						}
					}


					if (m_bAllowMouseScrolling)
					{
						if (this.IsOverActiveAreaXY(m_iMouseX, m_iMouseY) || this.IsOverAxisArea(m_iMouseX, m_iMouseY))
						{
							SetChartCursor(m_cursorAxisScroll);
							return;
						}
					}
					
					SetChartCursor(MouseCursors.Default);
					return;
				}
				else
				{
					SetChartCursor(MouseCursors.Default);
					return;
				}
			}
			#endregion  //~Cursor


			#region Internal


			/// <summary>
			/// Guarantees a nib after re-parenting. A missing nib triggers a full Construct, which
			/// also reruns base.Construct, and the result then reports a change.
			/// </summary>
			public override bool SetSubNodeOwners(IChartNode ownerNode)
			{
				bool bChanged = base.SetSubNodeOwners(ownerNode);

				if (m_scaleNib == null)
				{
					this.Construct();
					bChanged = true;
				}
				else
				{
					bChanged |= m_scaleNib.SetSubNodeOwners(this);
				}
				return bChanged;
			}


			#endregion

			#region Public Properties

			[Description("Owner view.")]
			[Browsable(false)]
			public Arction.LightningChartUltimate.Views.ViewXY.ViewXY OwnerView
			{
				get
				{
					// Null when the parent segment is not an XY view.
					return this.ParentSegment as Arction.LightningChartUltimate.Views.ViewXY.ViewXY;
				}
			}

			[Description("Enable axis min and max values adjustment by mouse.")]
			[DefaultValue(true)]
			public bool MouseScaling
			{
				get { return m_bAllowMouseScaling; }
				set
				{
					m_bAllowMouseScaling = value;
					// Notifies the parent with flag value 0. Reversed passes a different value.
					base.ChildPropertyChanged(this, this, 0u, "");
				}
			}
			[DefaultValue(true)]
			[Description("Enable axis scrolling with mouse by mouse.")]
			public bool MouseScrolling
			{
				get { return m_bAllowMouseScrolling; }
				set
				{
					m_bAllowMouseScrolling = value;
					base.ChildPropertyChanged(this, this, 0u, "");
				}
			}
			[Description("Enable axis scrolling or scaling with mouse snaps to divisions.")]
			[DefaultValue(false)]
			public bool MouseDragSnapToDiv
			{
				get { return m_bMouseDragSnapToDiv; }
				set
				{
					m_bMouseDragSnapToDiv = value;

					// Turning snapping on also clears KeepDivCountOnRangeChange. Turning it off
					// does not restore that setting.
					if (m_bMouseDragSnapToDiv)
					{
						this.KeepDivCountOnRangeChange = false;
					}
					
					
					base.ChildPropertyChanged(this, this, 0u, "");
				}
			}
			[Description("Allow series to be moved to this axis.")]
			[DefaultValue(true)]
			public bool AllowSeriesDragDrop
			{
				get { return m_bAllowSeriesDragDrop; }
				// These setters, like the revert, zoom, pan and origin ones below, only store the
				// value and raise no change notification.
				set { m_bAllowSeriesDragDrop = value; }
			}
			[Description("Scale nib appearance.")]
			public AxisDragNib ScaleNibs
			{
				get { return this.m_scaleNib; }
				set
				{
					// Null is replaced with a new default nib before the parent is notified.
					InternalSetScaleNibs(value);
					base.ChildPropertyChanged(this, this, 0u, "");
				}
			}


			[Description("Range revert enabled. Disable this if you don't want the RangeRevert operation to effect this axis.")]
			[DefaultValue(true)]
			public bool RangeRevertEnabled
			{
				get { return m_bRevertEnabled; }
				set { m_bRevertEnabled = value; }
			}

			[Description("Range revert minimum. Sets axis Minimum to this value when Range revert operation is applied with mouse, or called by code.")]
			[DefaultValue(0.0d)]
			public double RangeRevertMinimum
			{
				get { return m_dRangeRevertMinimum; }
				set { m_dRangeRevertMinimum = value; }
			}

			[Description("Range revert maximum. Sets axis Maximum to this value when Range revert operation is applied with mouse, or called by code.")]
			[DefaultValue(100.0d)]
			public double RangeRevertMaximum
			{
				get { return m_dRangeRevertMaximum; }
				set { m_dRangeRevertMaximum = value; }
			}
			
			
			[Description("Set true if you want to have low values higher and vice versa.")]
			[DefaultValue(false)]
			public bool Reversed
			{
				get { return m_bReversed; }
				set
				{
					m_bReversed = value;
					base.ChildPropertyChanged(this, this, 131200u, "");
				}
			}
			
			[Description("Grid strip color.")]
			public Color GridStripColor
			{
				get { return m_colorGrid; }
				set
				{
					m_colorGrid = value;
					base.ChildPropertyChanged(this, this, 0u, "");
				}
			}
			

			[Description("Zooming is enabled.")]
			[DefaultValue(true)]
			public bool ZoomingEnabled
			{
				get { return m_bZoomingEnabled; }
				set { m_bZoomingEnabled = value; }
			}
			

			[Description("Panning is enabled.")]
			[DefaultValue(true)]
			public bool PanningEnabled
			{
				get { return m_bPanningEnabled; }
				set { m_bPanningEnabled = value; }
			}
			
			[Description("Gets or sets zoom origin.")]
			[DefaultValue(0.0d)]
			public double ZoomOrigin
			{
				get { return m_dZoomOrigin; }
				set { m_dZoomOrigin = value; }
			}
			
			#endregion


			protected override void Construct()
			{
				// The base is constructed before the nib, so CreateScaleNib sees an initialised
				// axis.
				base.Construct();
				
				this.CreateScaleNib();
			}
		}
	}
}

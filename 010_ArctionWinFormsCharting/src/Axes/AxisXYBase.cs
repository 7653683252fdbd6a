/*
 * Handles mouse interaction for the X and Y axes of the XY view: hit-testing the axis body and its
 * two scale nibs, dragging a nib to move the minimum or maximum, dragging the body to scroll the
 * range, and a timer-driven scaling that keeps going while the pointer sits at a screen edge.
 * IsMouseOver records a Selection, and EFC reads it to start a drag. BeginNibDrag and BeginScroll
 * take snapshots of the range, mouse position and value-per-pixel, and later moves are measured
 * from those snapshots rather than added up. Linear scales use a value-per-pixel factor. Other
 * scales map pixel coordinates back through the axis's own conversions, with the start-of-drag
 * state briefly restored. The class also owns and disposes its AxisDragNib, returns filtered major
 * ticks and exposes serializable mouse, range-revert and appearance settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Axes
{
	#region AxisXYBase
	/// <summary>
	/// Axis base class for XY view.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Axis base class for XY view.")]
	[Serializable()]
	public partial class AxisXYBase : AxisBase
	{
		#region Constructors

		/// <summary>
		/// Unlike the owner constructor below, this one leaves m_valueType untouched.
		/// </summary>
		internal AxisXYBase() { }

		/// <summary>
		/// Passes the owning view to AxisBase and starts the axis with a numeric value type.
		/// </summary>
		internal AxisXYBase(ViewXY owner) : base(owner)
		{
			this.m_valueType = Arction.WinForms.Charting.AxisValueType.Number;
		}

		#endregion

		#region Dispose Pattern

		/// <summary>
		/// The nib is released only on explicit disposal, not from the finalizer path. Nulling the
		/// field means a later YEC call will build a fresh nib instead of using a disposed one.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.m_scaleNib != null)
				{
					this.m_scaleNib.Dispose();
					this.m_scaleNib = null;
				}
			}

			base.Dispose(disposing);
		}
		#endregion

		#region CreateScaleNib

		/// <summary>
		/// Disposes any existing nib before making a new AxisDragNib bound to this axis, so the
		/// axis holds one live nib at a time. It is called from Construct, from SetScaleNib when
		/// null is assigned, and from YEC when no nib exists.
		/// </summary>
		protected virtual void CreateScaleNib()
		{
			if (this.m_scaleNib != null)
				this.m_scaleNib.Dispose();
			this.m_scaleNib = new AxisDragNib(this);
		}
		#endregion

		#region MouseIsOverPrimary

		/// <summary>
		/// Inclusive hit test against the primary rectangle grown by one pixel on each side, so the
		/// border pixel still counts. For example, with X = 10 and Width = 5, any x from 9 through
		/// 16 hits.
		/// </summary>
		internal bool MouseIsOverPrimary(int X, int Y)
		{
			if (X >= this.m_rectPrimary.X - 1f && X <= this.m_rectPrimary.Right + 1f && Y >= this.m_rectPrimary.Y - 1f && Y <= this.m_rectPrimary.Bottom + 1f)
				return true;

			return false;
		}
		#endregion

		#region GetActiveAxisArea

		/// <summary>
		/// Copies the float active area into a RectangleXY, truncating each part toward zero, so a
		/// width of 12.9 becomes 12. IsEmpty is set only when both width and height truncate to
		/// zero, so an area of zero width but some height is not empty.
		/// </summary>
		public RectangleXY GetActiveAxisArea()
		{
			RectangleXY rectangle_xy = new RectangleXY();

			rectangle_xy.X = (int)this.m_rectActiveArea.X;
			rectangle_xy.Y = (int)this.m_rectActiveArea.Y;
			rectangle_xy.Width = (int)this.m_rectActiveArea.Width;
			rectangle_xy.Height = (int)this.m_rectActiveArea.Height;
			rectangle_xy.IsEmpty = rectangle_xy.Width == 0 && rectangle_xy.Height == 0;

			return rectangle_xy;
		}
		#endregion

		#region IsMouseOver

		/// <summary>
		/// Gets if specified mouse coordinates are over scale indicator.
		/// </summary>
		/// <param name="x">X mouse coordinate.</param>
		/// <param name="y">Y mouse coordinate.</param>
		/// <param name="useDIP">Coordinates are given in DIPs.</param>
		/// <returns>True if the mouse is over the axis.</returns>
		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			// When the caller passes DIPs, x and y go by reference through MouseItemBase.SDD
			// first, and every test below uses the adjusted values.
			if (useDIP) MouseItemBase.SDD(ref x, ref y);

			// The selection is reset on each call, so a miss clears an earlier hit. EFC compares
			// the old and new selection to decide whether to report a change.
			this.m_selection = AxisXYBase.Selection.NotSelected;

			// Tests run in priority order: minimum nib, then maximum nib, then the primary
			// rectangle, then the active area. A nib therefore wins wherever it overlaps the axis
			// body.
			if (x >= this.m_rectNibMin.X && x <= this.m_rectNibMin.Right && y >= this.m_rectNibMin.Y && y <= this.m_rectNibMin.Bottom)
				this.m_selection = Selection.ScaleNibMin;

			else if (x >= this.m_rectNibMax.X && x <= this.m_rectNibMax.Right && y >= this.m_rectNibMax.Y && y <= this.m_rectNibMax.Bottom)
				this.m_selection = Selection.ScaleNibMax;

			else if (this.MouseIsOverPrimary(x, y))
				this.m_selection = Selection.MainAxis;
			else if (this.MouseIsOverActiveArea(x, y))
				this.m_selection = Selection.MainAxis;

			return this.m_selection != Selection.NotSelected;
		}

		/// <summary>
		/// Nib rectangles are cut out of the active area, so a pointer over a nib never counts as
		/// over the axis body. RectangleF.Contains leaves out the right and bottom edges, but the
		/// final test includes them.
		/// </summary>
		internal virtual bool MouseIsOverActiveArea(int x, int y)
		{
			if (this.m_rectNibMax.Contains(x, y))
				return false;

			if (this.m_rectNibMin.Contains(x, y))
				return false;

			return this.m_rectActiveArea.Left <= x && x <= this.m_rectActiveArea.Right && this.m_rectActiveArea.Y <= y && y <= this.m_rectActiveArea.Bottom;
		}
		#endregion

		#region OnDeserialized
		/// <summary>
		/// Runs after binary deserialization. [NonSerialized] fields come back as type defaults
		/// rather than their initializers, so they are reset here to their start-up values. The NaN
		/// and Int32.MaxValue starting values of the last two fields would otherwise be lost as
		/// zeros.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			//reset the designer dependent values
			this.m_bRefreshRequired = true;

			this.m_selection = AxisXYBase.Selection.NotSelected;

			this.m_dragEvent = AxisXYBase.DragEvent.Idle;
			this.m_rectPrimary = new RectangleF();
			this.m_rectNibMin = new RectangleF();
			this.m_rectNibMax = new RectangleF();
			this.m_rectActiveArea = new RectangleF();

			this.m_dLastZoomValue = Double.NaN;

			this.m_iLastValidScrollDelta = Int32.MaxValue;
		}
		#endregion

		#region StoreRangeRevertValues

		/// <summary>
		/// Set axis minimum and maximum values to be used when range revert operation is applied.
		/// </summary>
		/// <param name="minimum">Range revert minimum value.</param>
		/// <param name="maximum">Range revert maximum value.</param>
		public void StoreRangeRevertValues(double minimum, double maximum)
		{
			// The arguments may come in either order; Max and Min sort them so the stored revert
			// minimum never exceeds the maximum. For example, (50, 10) stores minimum 10 and
			// maximum 50. The RangeRevertMinimum and RangeRevertMaximum setters store values as
			// given.
			this.m_dRangeRevertMaximum = Math.Max(minimum, maximum);
			this.m_dRangeRevertMinimum = Math.Min(minimum, maximum);
		}
		#endregion

		#region SetScaleNib
		/// <summary>
		/// The current nib is disposed only when a different instance is assigned, so assigning the
		/// same nib again keeps it usable. A non-null nib is handed this axis through its YEC. Null
		/// is replaced at once by CreateScaleNib.
		/// </summary>
		private void SetScaleNib(AxisDragNib nib)
		{
			if (this.m_scaleNib != null && this.m_scaleNib != nib)
				this.m_scaleNib.Dispose();

			this.m_scaleNib = nib;
			if (this.m_scaleNib != null)
				this.m_scaleNib.YEC(this);
			else
				this.CreateScaleNib();
		}
		#endregion

		#region EFC
		/// <summary>
		/// Handles one mouse event and returns NO || LO != MO. In order, it ends continuation on
		/// button up and bails out when the axis is hidden, non-interactive, ownerless or
		/// continuing. It then runs the base handler, starts a nib drag on a left press over a nib
		/// and applies an ongoing nib drag. Next it starts or applies a body scroll, resets drag
		/// state when no button is held or on Up, and updates LO and the cursor.
		/// </summary>
		internal override bool EFC(MouseEventArgs MouseEvtArgs, MouseEventType evType, A.MB hit, bool DesignMode, bool AnotherItemSelected, bool bIsAspectRatioEnabled)
		{
			// A button release ends scaling continuation and the nib drag.
			if (evType == MouseEventType.Up && this.m_scalingContinuation != ScalingOperation.None)
			{
				this.StopScalingContinuation();
				this.M.IFC.m_scalingTimer.Stop();
				this.m_dragEvent = DragEvent.Idle;
			}

			// Other mouse input is ignored while scaling continuation is active, so the timer
			// alone drives the range until it stops.
			if (!this.m_bVisible || !this.m_bMouseInteraction || this.O == null || this.O.m_viewXY == null || this.m_scalingContinuation != ScalingOperation.None)
				return false;

			// Holds the selection from before the base handler runs. It is compared at the end, so
			// a change of selection alone makes the method return true.
			AxisXYBase.Selection selection1 = this.m_selection;

			base.EFC(MouseEvtArgs, evType, hit, DesignMode, AnotherItemSelected, bIsAspectRatioEnabled);

			ViewXY view_xy = this.O.m_viewXY;
			bool flag1 = MouseEvtArgs.Button == MouseButtons.Left;
			bool flag2 = MouseEvtArgs.Button == MouseButtons.Right;
			// flag3 is false when MouseScaling is off, or when an active aspect ratio is tied to
			// this axis; in that case no nib drag can start.
			bool flag3 = this.IsMouseScalingAllowed(view_xy);

			// BeginNibDrag runs on any allowed left press, even over the axis body, so the drag
			// snapshots are fresh. Only a press on a nib sets the drag state and returns at once.
			if (evType == MouseEventType.Down & flag1 && flag3)
			{
				this.BeginNibDrag(view_xy);
				if (this.m_selection == AxisXYBase.Selection.ScaleNibMin)
				{
					this.m_dragEvent = DragEvent.ScaleNibMin;
					return true;
				}
				if (this.m_selection == AxisXYBase.Selection.ScaleNibMax)
				{
					this.m_dragEvent = DragEvent.ScaleNibMax;
					return true;
				}
			}

			// Click and double-click end any drag and report the event as handled.
			if (evType == MouseEventType.Clicked || evType == MouseEventType.DoubleClicked)
			{
				this.m_dragEvent = DragEvent.Idle;
				return true;
			}

			bool nibOn;
			// Nib drag in progress. The move is measured from the press position stored by
			// BeginNibDrag, not from the previous event, so rounding does not build up over many
			// moves.
			if (this.m_dragEvent == DragEvent.ScaleNibMin || this.m_dragEvent == DragEvent.ScaleNibMax)
			{
				this.LO = MouseItemBase.ObjectMouseState.Drag;
				this.AWB = 0.0F;

				int num1;
				int num2;
				// A reversed nib flips both deltas. Screen Y grows downward, so startY - mouseY
				// makes an upward drag positive; for example, start 200 and mouse 180 gives num2 =
				// 20. A rightward drag makes num1 positive.
				if (this.m_scaleNib.m_bReversed)
				{
					num1 = this.m_iNibDragStartX - this.m_iMouseX;
					num2 = this.m_iMouseY - this.m_iNibDragStartY;
				}
				else
				{
					num1 = this.m_iMouseX - this.m_iNibDragStartX;
					num2 = this.m_iNibDragStartY - this.m_iMouseY;
				}

				double num3 = 0.0;
				// Linear scales turn the pixel delta into a value delta with the value-per-pixel
				// captured at the press. For example, 0.5 units per pixel and num2 = 20 move the
				// dragged limit by 10.
				if (this.m_scaleType == ScaleType.Linear)
				{
					bool continueScaleValueAssign = false;
					if (this is AxisY)
						num3 = this.m_dNibDragValuePerPixel * num2;
					else if (this is AxisX)
					{
						num3 = this.m_dNibDragValuePerPixel * num1;

						AxisX axis_x2 = this as AxisX;
						//prevent jump to other segment at the segment switching coordinate
						if (axis_x2.JLE(0))
						{
							// When JLE(0) holds, the value is read from the mouse X through HME.
							// During that call the start-of-drag range and TYB, set by
							// BeginNibDrag, are swapped in. Both are put back before the checks,
							// so only SetMinimum or SetMaximum change the live range.
							continueScaleValueAssign = true;
							double positionMin = this.m_dMinimum;
							double positionMax = this.m_dMaximum;
							this.m_dMinimum = this.m_dNibDragStartMinimum;
							this.m_dMaximum = this.m_dNibDragStartMaximum;

							A.DE scale0 = axis_x2.RYB;
							axis_x2.RYB = axis_x2.TYB;

							double newContinousValue = axis_x2.HME(this.m_iMouseX);

							axis_x2.RYB = scale0;

							this.m_dMinimum = positionMin;
							this.m_dMaximum = positionMax;

							if (this.m_bMouseDragSnapToDiv)
								newContinousValue = ChartTools.RoundToNearestInterval(newContinousValue, this.m_dMajorDivMagnitude);

							// The flag tells continuation which limit is being dragged, so edge
							// scaling keeps moving that same limit.
							this.UpdateScalingContinuation(this.m_dragEvent == DragEvent.ScaleNibMax);

							if (this.m_dragEvent == DragEvent.ScaleNibMin)
							{
								// A new minimum is applied only when it differs and stays below
								// the maximum. Equal or crossing values are dropped, which keeps
								// the minimum below the maximum.
								if (newContinousValue != this.m_dMinimum && newContinousValue < this.m_dMaximum)
								{
									this.SetMinimum(newContinousValue);
									this.NO = true;
								}
							}
							else if (this.m_dragEvent == DragEvent.ScaleNibMax)
							{
								if (newContinousValue != this.m_dMaximum && this.m_dMinimum < newContinousValue)
								{
									this.SetMaximum(newContinousValue);
									this.NO = true;
								}
							}
						}
					}

					// The general linear path adds the delta to the start-of-drag limit. For
					// example, a start minimum of 0 and a delta of 10 give a minimum of 10, which
					// is then passed through RoundToNearestInterval with the major division
					// magnitude when snapping is on.
					if (!continueScaleValueAssign)
					{
						if (this.m_dragEvent == DragEvent.ScaleNibMin)
						{
							double newMin = this.m_dNibDragStartMinimum + num3;

							if (this.m_bMouseDragSnapToDiv)
								newMin = ChartTools.RoundToNearestInterval(newMin, this.m_dMajorDivMagnitude);

							// Continuation is updated before the range check, so reaching a screen
							// edge can start continuation even when this move is rejected.
							this.UpdateScalingContinuation(false);

							if (newMin != this.m_dMinimum && newMin < this.m_dMaximum)
							{
								this.SetMinimum(newMin);
								this.NO = true;
							}
						}
						else if (this.m_dragEvent == DragEvent.ScaleNibMax)
						{
							double newMax = this.m_dNibDragStartMaximum + num3;

							if (this.m_bMouseDragSnapToDiv)
								newMax = ChartTools.RoundToNearestInterval(newMax, this.m_dMajorDivMagnitude);

							this.UpdateScalingContinuation(true);

							if (newMax != this.m_dMaximum && this.m_dMinimum < newMax)
							{
								this.SetMaximum(newMax);
								this.NO = true;
							}
						}
					}
				}
				else if (this is AxisY)
				{
					AxisY axisY = this as AxisY;

					float fGraphSegmentTop = 0;
					float fGraphSegmentHeight = 0;
					float deltaYmouse = num2;

					axisY.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

					if (this.m_dragEvent == DragEvent.ScaleNibMin)
					{
						double logBase0 = this.RVB;
						double magnitudeBase0 = this.QVB;
						this.RVB = this.m_dNibDragStartLogBase;
						this.QVB = this.m_dNibDragStartMagnitude;
						double value = axisY.QJE(this.m_fNibDragStartMinCoord - deltaYmouse, fGraphSegmentTop, fGraphSegmentHeight);

						//if snap to div than snap using the base of axis used during the nib drag operation
						if (this.m_bMouseDragSnapToDiv)
							value = ChartTools.H(value, this.m_dLogBase);

						this.RVB = logBase0;
						this.QVB = magnitudeBase0;

						bool bSkipOperation = false;

						this.UpdateScalingContinuation(false);

						// Values below m_dZeroLogClamp are raised to it. If the minimum already
						// sits at or below the clamp, the move is skipped, so dragging further
						// does not keep setting the same minimum.
						if (value < this.m_dZeroLogClamp)
						{
							value = this.m_dZeroLogClamp;
							if (axisY.m_dMinimum <= this.m_dZeroLogClamp)
								bSkipOperation = true;
						}

						if (!bSkipOperation && value != this.m_dMinimum && value < this.m_dMaximum)
						{
							this.SetMinimum(value);
							this.NO = true;
						}
					}
					else if (this.m_dragEvent == DragEvent.ScaleNibMax)
					{
						double logBase0 = this.RVB;
						double magnitudeBase0 = this.QVB;
						this.RVB = this.m_dNibDragStartLogBase;
						this.QVB = this.m_dNibDragStartMagnitude;
						double value = axisY.QJE(this.m_fNibDragStartMaxCoord - deltaYmouse, fGraphSegmentTop, fGraphSegmentHeight);
						this.UpdateScalingContinuation(true);
						if (this.m_bMouseDragSnapToDiv)
							value = ChartTools.H(value, this.m_dLogBase);
						this.RVB = logBase0;
						this.QVB = magnitudeBase0;

						// The maximum has no clamp; it only has to differ from the current maximum
						// and stay above the minimum.
						if (value != this.m_dMaximum && this.m_dMinimum < value)
						{
							this.SetMaximum(value);
							this.NO = true;
						}
					}
				}
				else if (this is AxisX)
				{
					AxisX axis_x = this as AxisX;
					float xDeltaCoord = num1;

					if (this.m_dragEvent == DragEvent.ScaleNibMin)
					{
						double d1 = this.m_dMinimum;
						double d2 = this.m_dMaximum;
						this.m_dMinimum = this.m_dNibDragStartMinimum;
						this.m_dMaximum = this.m_dNibDragStartMaximum;

						double value = 0;
						// The (int) cast truncates the summed coordinate toward zero before
						// conversion; for example, 120.7 + 5 becomes 125.
						axis_x.CoordToValue((int)(this.m_fNibDragStartMinCoord + xDeltaCoord), out value, false, true);

						if (this.m_bMouseDragSnapToDiv)
							value = ChartTools.H(value, this.m_dLogBase);

						this.m_dMinimum = d1;
						this.m_dMaximum = d2;

						bool bSkipOperation = false;

						this.UpdateScalingContinuation(false);

						if (value < this.m_dZeroLogClamp)
						{
							value = this.m_dZeroLogClamp;
							if (axis_x.m_dMinimum <= this.m_dZeroLogClamp)
								bSkipOperation = true;
						}

						if (!bSkipOperation && this.m_dMinimum != value && value < this.m_dMaximum)
						{
							this.SetMinimum(value);
							this.NO = true;
						}
					}
					else if (this.m_dragEvent == DragEvent.ScaleNibMax)
					{
						double num7 = this.m_dMinimum;
						double num8 = this.m_dMaximum;
						this.m_dMinimum = this.m_dNibDragStartMinimum;
						this.m_dMaximum = this.m_dNibDragStartMaximum;
						double val2 = 0;
						axis_x.CoordToValue((int)(this.m_fNibDragStartMaxCoord + xDeltaCoord), out val2, false, true);
						this.UpdateScalingContinuation(true);

						if (this.m_bMouseDragSnapToDiv)
							val2 = ChartTools.H(val2, this.m_dLogBase);

						this.m_dMinimum = num7;
						this.m_dMaximum = num8;

						if (val2 != this.m_dMaximum && this.m_dMinimum < val2)
						{
							this.SetMaximum(val2);
							this.NO = true;
						}
					}
				}
			}

			// nibOn is true while a nib is dragged or only hovered. It stops a press on a nib from
			// also starting a body scroll below.
			nibOn = this.m_dragEvent == DragEvent.ScaleNibMin || this.m_dragEvent == DragEvent.ScaleNibMax ||
				this.m_selection == Selection.ScaleNibMin || this.m_selection == Selection.ScaleNibMax;

			// Hovering a nib sets LO to IdleMouseOver unless the drag has already set it to Drag.
			if (nibOn && this.LO != MouseItemBase.ObjectMouseState.Drag)
			{
				this.LO = MouseItemBase.ObjectMouseState.IdleMouseOver;
			}

			// A body scroll starts on a left press over the main axis when scrolling is allowed,
			// with NE and OE passed as the start position.
			if (this.m_selection == AxisXYBase.Selection.MainAxis && !nibOn && this.m_bAllowMouseScrolling && evType == MouseEventType.Down & flag1)
			{
				this.m_dragEvent = AxisXYBase.DragEvent.ScaleMain;
				this.BeginScroll(view_xy, this.NE, this.OE);
				return true;
			}
			// Body scroll in progress. prevMinimum and prevMaximum hold the range from before this
			// move for the AJE call at the end.
			if (this.m_dragEvent == AxisXYBase.DragEvent.ScaleMain)
			{
				double prevMinimum = this.m_dMinimum;
				double prevMaximum = this.m_dMaximum;
				this.LO = MouseItemBase.ObjectMouseState.Drag;
				this.AWB = 0.0F;

				double num5 = this.m_dMinimum;
				double axisMax = this.m_dMaximum;

				// num4 is the current span; the linear path keeps it fixed, so scrolling shifts
				// the range without changing its width.
				double num4 = this.m_dMaximum - this.m_dMinimum;

				bool skipOperation = false;

				// CalculateScrollRange receives startX - mouseX as DeltaX, and it writes the new
				// limits into num5 and axisMax.
				if (this.m_scaleType == ScaleType.Linear)
					this.CalculateScrollRange(view_xy, this.m_iScrollStartX - this.m_iMouseX, ref this.m_iScrollStartX, this.m_iMouseX, this.m_iMouseY, ref num5, ref axisMax, num4);
				else
				{
					// Non-linear scrolling shifts the start coordinates of both limits by the same
					// pixel delta and maps them back. The span stays fixed in pixels while its
					// value span may change.
					int deltaX = this.m_iScrollStartX - this.m_iMouseX;
					int deltaY = this.m_iScrollStartY - this.m_iMouseY;

					if (this is AxisY)
					{
						//upper and lower coordinate of that axis portion
						AxisY axisY = this as AxisY;
						float fGraphSegmentTop = 0;
						float fGraphSegmentHeight = 0;

						axisY.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

						float yCoordOfValue = axisY.PJE(this.m_dScrollStartMinimum, fGraphSegmentTop, fGraphSegmentHeight);
						float yCoordOfValue2 = axisY.PJE(this.m_dScrollStartMaximum, fGraphSegmentTop, fGraphSegmentHeight);

						num5 = axisY.QJE((int)yCoordOfValue + (float)deltaY, fGraphSegmentTop, fGraphSegmentHeight);
						axisMax = axisY.QJE((int)yCoordOfValue2 + (float)deltaY, fGraphSegmentTop, fGraphSegmentHeight);

						// If either mapped limit becomes infinite, the last delta that gave finite
						// limits is used instead, so the range stays at the last valid position.
						if (double.IsInfinity(axisMax) || double.IsInfinity(num5))
						{
							num5 = axisY.QJE((int)yCoordOfValue + (float)this.m_iLastValidScrollDelta, fGraphSegmentTop, fGraphSegmentHeight);
							axisMax = axisY.QJE((int)yCoordOfValue2 + (float)this.m_iLastValidScrollDelta, fGraphSegmentTop, fGraphSegmentHeight);
						}
						else
						{
							//keep last value in case it becomes infinite
							this.m_iLastValidScrollDelta = deltaY;
						}

						// A minimum below the clamp is pinned to the clamp, and the maximum is
						// worked out again from its shifted start coordinate less yCoordShift. JWB
						// is switched off for the XMD calls and then restored. The update is
						// skipped if the live minimum is already at or below the clamp.
						if (num5 < this.m_dZeroLogClamp)
						{
							num5 = this.m_dZeroLogClamp;

							bool old = axisY.JWB;
							axisY.JWB = false;
							float yCoordShift = axisY.XMD(num5) - axisY.XMD(this.m_dZeroLogClamp);
							axisY.JWB = old;

							axisMax = axisY.QJE((int)yCoordOfValue2 + (float)deltaY - yCoordShift, fGraphSegmentTop, fGraphSegmentHeight);

							if (this.m_dMinimum <= this.m_dZeroLogClamp)
								skipOperation = true;
						}
					}
					else if (this is AxisX)
					{
						AxisX axis_x = this as AxisX;

						float xCoordMin = axis_x.ValueToCoord(this.m_dScrollStartMinimum, true);
						float xCoordMax = axis_x.ValueToCoord(this.m_dScrollStartMaximum, true);

						num5 = 0;
						axisMax = 0;

						axis_x.CoordToValue((int)xCoordMin + deltaX, out num5, false, true);
						axis_x.CoordToValue((int)xCoordMax + deltaX, out axisMax, false, true);

						// Same fallback as for Y: keep the last delta that gave finite limits.
						if (double.IsInfinity(axisMax) || double.IsInfinity(num5))
						{
							axis_x.CoordToValue((int)xCoordMin + this.m_iLastValidScrollDelta, out num5, false, true);
							axis_x.CoordToValue((int)xCoordMax + this.m_iLastValidScrollDelta, out axisMax, false, true);
						}
						else
						{
							//keep last value in case it becomes infinite
							this.m_iLastValidScrollDelta = deltaX;
						}

						// Mirrors the Y clamp, using ValueToCoord with JWB turned off for the
						// shift.
						if (num5 < this.m_dZeroLogClamp)
						{
							num5 = this.m_dZeroLogClamp;

							bool old = axis_x.JWB;
							axis_x.JWB = false;
							float xCoordShift = axis_x.ValueToCoord(num5, true) - axis_x.ValueToCoord(this.m_dZeroLogClamp, true);
							axis_x.JWB = old;

							axis_x.CoordToValue((int)(xCoordMax + deltaX - xCoordShift), out axisMax, false, true);

							if (this.m_dMinimum <= this.m_dZeroLogClamp)
								skipOperation = true;
						}
					}
				}

				// SetRange is called only when a limit actually changed, so a still pointer causes
				// no range update.
				if (!skipOperation)
				{
					if ((num5 != this.m_dMinimum || axisMax != this.m_dMaximum))
					{
						this.SetRange(num5, axisMax);
						this.NO = true;
					}
				}

				// AJE runs after each scroll move, whether or not the range changed, with the
				// range from before the move.
				this.AJE(prevMinimum, prevMaximum);
			}

			// With neither left nor right button held, any drag ends. The cursor goes back to
			// default if a drag was active, and LO then shows only whether something is still
			// selected.
			if (!flag1 && !flag2)
			{
				if (this.m_dragEvent != AxisXYBase.DragEvent.Idle)
					SetChartCursor(MouseCursors.Default);

				this.m_dragEvent = AxisXYBase.DragEvent.Idle;
				if (this.m_selection != AxisXYBase.Selection.NotSelected)
					this.LO = MouseItemBase.ObjectMouseState.IdleMouseOver;
				else
					this.LO = MouseItemBase.ObjectMouseState.Idle;
			}

			// Release is reported only when LO was not Idle.
			if (evType == MouseEventType.Up)
			{
				this.m_dragEvent = AxisXYBase.DragEvent.Idle;
				if (this.LO != MouseItemBase.ObjectMouseState.Idle)
					this.LO = MouseItemBase.ObjectMouseState.Release;
			}
			else if (evType == MouseEventType.Clicked)
			{
				if (this.m_selection != AxisXYBase.Selection.NotSelected)
					this.LO = MouseItemBase.ObjectMouseState.Selected;
			}
			else if (evType == MouseEventType.DoubleClicked && this.m_selection != AxisXYBase.Selection.NotSelected)
				this.LO = MouseItemBase.ObjectMouseState.Open;

			// Cursor updates are skipped in design mode.
			if (!DesignMode)
				this.SetProperCursor();

			// A changed selection alone also counts toward the return value.
			this.NO |= selection1 != this.m_selection;

			return this.NO || this.LO != this.MO;
		}
		#endregion

		#region CalculateScrollRange
		/// <summary>
		/// Linear scroll step. The value per pixel is CND(this, 100, 100, -1, -1.0) divided by 100,
		/// worked out again on each move. X axes use DeltaX, and Y axes use the mouse Y offset from
		/// the scroll start. For example, 0.2 per pixel, DeltaX 15, start minimum 40 and span 60
		/// give 43 to 103.
		/// </summary>
		internal virtual void CalculateScrollRange(ViewXY view, int DeltaX, ref int iMouseX0, int iMouseX, int iMouseY, ref double dMinimum, ref double axisMax, double uDelta)
		{
			this.m_dScrollValuePerPixel = view.CND(this, 100, 100, -1, -1.0) / 100.0;
			double axisDelta = this.m_dScrollValuePerPixel * (this is AxisX ? DeltaX : iMouseY - this.m_iScrollStartY);

			dMinimum = this.m_dScrollStartMinimum + axisDelta;
			axisMax = dMinimum + uDelta;
		}
		#endregion

		#region BeginScroll
		/// <summary>
		/// Records the scroll start position and range that each later move in EFC is measured
		/// from. Y axes get their value-per-pixel here. CalculateScrollRange works it out again on
		/// each linear move for both axis kinds. DWB and EWB also receive the starting range.
		/// </summary>
		internal virtual void BeginScroll(ViewXY view, int mouseX, int mouseY)
		{
			this.AWB = 0.0F;
			this.m_iScrollStartX = mouseX;
			this.m_iScrollStartY = mouseY;

			if (!(this is AxisX))
				this.m_dScrollValuePerPixel = view.CND(this, 100, 100, -1, -1.0) / 100.0;

			this.m_dScrollStartMinimum = this.m_dMinimum;
			this.m_dScrollStartMaximum = this.m_dMaximum;

			this.DWB = this.m_dMinimum;
			this.EWB = this.m_dMaximum;
		}
		#endregion

		#region UpdateScalingContinuation
		/// <summary>
		/// Decides whether the pointer is at a screen edge with no other monitor beyond it. The
		/// position O.JE, O.KE goes through PointToScreen and is compared with the bounds of the
		/// screen containing it. Within 10 pixels of an edge, a probe point 5 pixels past that edge
		/// is checked with IsOutsideScreens, so a neighbouring monitor stops continuation.
		/// </summary>
		internal void UpdateScalingContinuation(bool maximum)
		{
			Point screenPoint = this.O.PointToScreen(new System.Drawing.Point(this.O.JE, this.O.KE));
			int ilocalx = screenPoint.X;
			int ilocaly = screenPoint.Y;
			Rectangle rectangle = Screen.FromPoint(new Point(ilocalx, ilocaly)).Bounds;
			double localright = rectangle.Width + (double)rectangle.X;
			double localbottom = rectangle.Height + (double)rectangle.Y;

			// On X axes the left edge decreases and the right edge increases the dragged limit. On
			// Y axes the top edge increases and the bottom edge decreases it, since screen Y grows
			// downward. For example, on a screen starting at X 0, pointer X 5 is near the left
			// edge and the probe at -5 is tested.
			if (this is AxisX)
			{
				if (rectangle.X + 10 > ilocalx)
				{
					if (this.IsOutsideScreens(rectangle.X - 5, ilocaly))
					{
						this.m_scalingContinuation = maximum ? ScalingOperation.MaximumDecrease : ScalingOperation.MinimumDecrease;
						this.m_onScalingContinuation = true;
					}
					else
						this.StopScalingContinuation();
				}
				else if (localright - 10.0 < ilocalx)
				{
					if (this.IsOutsideScreens((int)localright + 5, ilocaly))
					{
						this.m_scalingContinuation = maximum ? ScalingOperation.MaximumIncrease : ScalingOperation.MinimumIncrease;
						this.m_onScalingContinuation = true;
					}
					else
						this.StopScalingContinuation();
				}
				else
					this.StopScalingContinuation();
			}
			else if (this is AxisY)
			{
				if (rectangle.Y + 10 > ilocaly)
				{
					if (this.IsOutsideScreens(ilocalx, rectangle.Y - 5))
					{
						this.m_scalingContinuation = maximum ? ScalingOperation.MaximumIncrease : ScalingOperation.MinimumIncrease;
						this.m_onScalingContinuation = true;
					}
					else
						this.StopScalingContinuation();
				}
				else if (localbottom - 10.0 < ilocaly)
				{
					if (this.IsOutsideScreens(ilocalx, (int)localbottom + 5))
					{
						this.m_scalingContinuation = maximum ? ScalingOperation.MaximumDecrease : ScalingOperation.MinimumDecrease;
						this.m_onScalingContinuation = true;
					}
					else
						this.StopScalingContinuation();
				}
				else
					this.StopScalingContinuation();
			}
			else
				this.StopScalingContinuation();

			// The timer on M.IFC is started or stopped to match the decision, so it never runs
			// without an active continuation.
			if (this.m_onScalingContinuation)
				this.M.IFC.m_scalingTimer.Start();
			else
				this.M.IFC.m_scalingTimer.Stop();
		}
		#endregion

		#region ContinueScaling
		/// <summary>
		/// Moves the dragged limit one step in the chosen direction. A linear step is
		/// m_scalingSpeed times the current span; for example, span 200 at 0.01 moves 2 units. A
		/// logarithmic step is m_logScalingSpeed times the limit itself; for example, maximum 1000
		/// at 0.05 moves 50. Reversed axes flip the sign.
		/// </summary>
		internal void ContinueScaling()
		{
			double delta = this.m_dMaximum - this.m_dMinimum;
			double newValue;

			switch (this.m_scalingContinuation)
			{
				case AxisXYBase.ScalingOperation.MaximumDecrease:
					if (this.m_scaleType == ScaleType.Linear)
						newValue = this.m_dMaximum + (m_bReversed ? delta : -delta) * this.m_scalingSpeed;
					else
						newValue = this.m_dMaximum + (m_bReversed ? this.m_dMaximum : -this.m_dMaximum) * this.m_logScalingSpeed;

					// The new value also becomes the nib drag start, so a later mouse move carries
					// on from it. UpdateScalingContinuation runs before the value is applied, to
					// recheck whether the pointer is still at an edge.
					this.m_dNibDragStartMaximum = newValue;
					UpdateScalingContinuation(true);
					this.SetMaximum(newValue);
					break;

				case AxisXYBase.ScalingOperation.MaximumIncrease:
					if (this.m_scaleType == ScaleType.Linear)
						newValue = this.m_dMaximum + (m_bReversed ? -delta : delta) * this.m_scalingSpeed;
					else
						newValue = this.m_dMaximum + (m_bReversed ? -this.m_dMaximum : this.m_dMaximum) * this.m_logScalingSpeed;

					this.m_dNibDragStartMaximum = newValue;
					UpdateScalingContinuation(true);
					this.SetMaximum(newValue);
					break;

				case AxisXYBase.ScalingOperation.MinimumDecrease:
					if (this.m_scaleType == ScaleType.Linear)
						newValue = this.m_dMinimum + (m_bReversed ? delta : -delta) * this.m_scalingSpeed;
					else
						newValue = this.m_dMinimum + (m_bReversed ? this.m_dMinimum : -this.m_dMinimum) * this.m_logScalingSpeed;

					this.m_dNibDragStartMinimum = newValue;
					UpdateScalingContinuation(false);
					this.SetMinimum(newValue);
					break;

				case AxisXYBase.ScalingOperation.MinimumIncrease:
					if (this.m_scaleType == ScaleType.Linear)
						newValue = this.m_dMinimum + (m_bReversed ? -delta : delta) * this.m_scalingSpeed;
					else
						newValue = this.m_dMinimum + (m_bReversed ? -this.m_dMinimum : this.m_dMinimum) * this.m_logScalingSpeed;

					this.m_dNibDragStartMinimum = newValue;
					UpdateScalingContinuation(false);
					this.SetMinimum(newValue);
					break;
			}
		}
		#endregion

		#region IsOutsideScreens
		/// <summary>
		/// True when the point lies in no screen's working area. The working area leaves out
		/// taskbars, so a point over a taskbar also counts as outside. All screens are checked.
		/// </summary>
		internal bool IsOutsideScreens(int x, int y)
		{
			Point pt = new Point(x, y);
			bool flag = true;
			foreach (Screen screen in Screen.AllScreens)
			{
				if (screen.WorkingArea.Contains(pt))
					flag = false;
			}

			return flag;
		}
		#endregion

		#region StopScalingContinuation
		/// <summary>
		/// When continuation was active, the nib drag is started again from the current mouse
		/// position and range. The next mouse move is then measured from where continuation left
		/// the axis, not from the original press.
		/// </summary>
		internal void StopScalingContinuation()
		{
			if (this.m_onScalingContinuation)
				this.BeginNibDrag(this.O.ViewXY);

			this.m_scalingContinuation = AxisXYBase.ScalingOperation.None;
			this.m_onScalingContinuation = false;
		}
		#endregion

		#region IsMouseScalingAllowed
		/// <summary>
		/// Scaling needs MouseScaling on. When an aspect ratio is active, this axis also must not
		/// be the one picked by m_iXAxisIndex or m_iYAxisIndex. An axis missing from its list gets
		/// index -1. For example, X index 0 with an active aspect ratio blocks scaling on the first
		/// X axis only.
		/// </summary>
		internal bool IsMouseScalingAllowed(ViewXY ownerViewXY)
		{
			ZoomPanOptions viewZoomPanOptions = ownerViewXY.m_zoomPanOptions;
			bool flag = true;
			if (this is AxisX)
				flag = !((ownerViewXY.m_listXAxes != null ? ownerViewXY.m_listXAxes.IndexOf(this as AxisX) : -1) == viewZoomPanOptions.m_aspectRatio.m_iXAxisIndex);
			else if (this is AxisY)
				flag = !((ownerViewXY.m_listYAxes != null ? ownerViewXY.m_listYAxes.IndexOf(this as AxisY) : -1) == viewZoomPanOptions.m_aspectRatio.m_iYAxisIndex);

			return this.m_bAllowMouseScaling && (viewZoomPanOptions.m_aspectRatio.m_aspectRatio == Arction.WinForms.Charting.ViewAspectRatio.Off | flag);
		}
		#endregion

		#region BeginNibDrag
		/// <summary>
		/// Takes snapshots of the mouse position, value per pixel, range, RVB, QVB and the pixel
		/// coordinates of both limits, so EFC can measure each nib move from a fixed origin. Y axes
		/// map the limits with PJE inside the graph segment and return early. Other axes take the
		/// AxisX path, which also sets TYB from RYB.O() for EFC to swap in later.
		/// </summary>
		internal void BeginNibDrag(ViewXY ownerViewXY)
		{
			this.m_iNibDragStartX = this.m_iMouseX;
			this.m_iNibDragStartY = this.m_iMouseY;

			this.m_dNibDragValuePerPixel = ownerViewXY.CND(this, 100, 100, -1, -1.0) / 100.0;

			this.m_dNibDragStartMinimum = this.m_dMinimum;
			this.m_dNibDragStartMaximum = this.m_dMaximum;

			this.m_dNibDragStartLogBase = this.RVB;
			this.m_dNibDragStartMagnitude = this.QVB;

			if (this is AxisY)
			{
				AxisY axis_y = this as AxisY;
				float fGraphSegmentTop = 0;
				float fGraphSegmentHeight = 0;
				axis_y.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

				this.m_fNibDragStartMinCoord = axis_y.PJE(this.m_dNibDragStartMinimum, fGraphSegmentTop, fGraphSegmentHeight);
				this.m_fNibDragStartMaxCoord = axis_y.PJE(this.m_dNibDragStartMaximum, fGraphSegmentTop, fGraphSegmentHeight);
				return;
			}

			AxisX axis_x = this as AxisX;

			this.m_fNibDragStartMinCoord = axis_x.ValueToCoord(this.m_dNibDragStartMinimum, true);
			this.m_fNibDragStartMaxCoord = axis_x.ValueToCoord(this.m_dNibDragStartMaximum, true);

			axis_x.TYB = axis_x.RYB.O();
		}
		#endregion

		#region GetMajorTicks
		/// <summary>
		/// Gets the major tick values that are inside the axis range.
		/// </summary>
		/// <returns>Sorted major tick values.</returns>
		public double[] GetMajorTicks()
		{
			// Ticks depend on axis kind and scale: auto-spaced linear axes use XHE, logarithmic
			// axes use QIE, and other cases use PIE. Results are filtered to the live range and
			// sorted. When the owner checks fail, the result is an empty array.
			List<double> ticks = new List<double>();
			string format = "";

			if (this is AxisX)
			{
				AxisX axisX = this as AxisX;
				if (ExtensionsClass.SB(axisX.O, false) && axisX.M != null)
				{
					// The X width is au less the view's left and right margins.
					int width = axisX.O.au - axisX.O.m_viewXY.m_iMarginLeft - axisX.O.m_viewXY.m_iMarginRight;
					if (this.m_bAutoDivSpacing && this.m_scaleType == ScaleType.Linear)
					{
						ticks.AddRange(axisX.XHE(width, 0, out format, axisX.m_dMinimum, axisX.m_dMaximum));
						ticks = this.FilterValuesInRange(ticks, axisX.m_dMinimum, axisX.m_dMaximum);
						// Sweeping mode adds ticks for the next span, shifted up by one range; for
						// example, range 0 to 10 also adds ticks between 10 and 20.
						if (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
						{
							double range = axisX.m_dMaximum - axisX.m_dMinimum;
							List<double> sweepTicks = new List<double>();
							sweepTicks.AddRange(axisX.XHE(width, 0, out format, axisX.m_dMinimum + range, axisX.m_dMaximum + range));
							ticks.AddRange(this.FilterValuesInRange(sweepTicks, axisX.m_dMinimum + range, axisX.m_dMaximum + range));
						}
					}
					else if (this.m_scaleType == ScaleType.Logarithmic)
					{
						ticks.AddRange(axisX.QIE());
						ticks = this.FilterValuesInRange(ticks, axisX.m_dMinimum, axisX.m_dMaximum);
					}
					else
					{
						ticks.AddRange(axisX.PIE(axisX.m_dMinimum, axisX.m_dMaximum, width));
						ticks = this.FilterValuesInRange(ticks, axisX.m_dMinimum, axisX.m_dMaximum);
					}
				}
			}
			else if (this is AxisY)
			{
				AxisY axisY = this as AxisY;
				if (ExtensionsClass.SB(axisY.O, false) && axisY.O.BG != null && axisY.M != null)
				{
					// Y axes measure ticks against the height of their graph segment rather than
					// the whole view.
					float fGraphSegmentTop, fGraphSegmentHeight;
					axisY.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);
					float height = fGraphSegmentHeight;
					if (this.m_bAutoDivSpacing && this.m_scaleType == ScaleType.Linear)
					{
						ticks.AddRange(axisY.XHE(height, out format, axisY.O.BG));
						ticks = this.FilterValuesInRange(ticks, axisY.m_dMinimum, axisY.m_dMaximum);
					}
					else if (this.m_scaleType == ScaleType.Logarithmic)
					{
						ticks.AddRange(axisY.QIE());
						ticks = this.FilterValuesInRange(ticks, axisY.m_dMinimum, axisY.m_dMaximum);
					}
					else
					{
						ticks.AddRange(axisY.PIE(axisY.m_dMinimum, axisY.m_dMaximum, height));
						ticks = this.FilterValuesInRange(ticks, axisY.m_dMinimum, axisY.m_dMaximum);
					}
				}
			}

			ticks.Sort();
			return ticks.ToArray();
		}
		#endregion

		#region FilterValuesInRange
		/// <summary>
		/// Inclusive at both ends, keeping input order. Null input gives an empty list, and an
		/// inverted range with the minimum above the maximum keeps nothing.
		/// </summary>
		internal List<double> FilterValuesInRange(List<double> values, double minimum, double maximum)
		{
			List<double> result = new List<double>();
			if (values == null)
				return result;

			foreach (double value in values)
			{
				if (value >= minimum && value <= maximum)
					result.Add(value);
			}

			return result;
		}
		#endregion

		#region SaveRange
		/// <summary>
		/// Saves only the first time after ClearSavedRange; later calls keep the earliest saved
		/// range until it is cleared.
		/// </summary>
		internal void SaveRange()
		{
			if (this.m_bRangeSaved)
				return;
			this.m_bRangeSaved = true;
			this.m_dSavedMinimum = this.m_dMinimum;
			this.m_dSavedMaximum = this.m_dMaximum;
		}
		#endregion

		#region ClearSavedRange
		internal void ClearSavedRange()
		{
			this.m_bRangeSaved = false;
		}
		#endregion

		#region SetProperCursor
		/// <summary>
		/// During a drag, the cursor follows the drag kind. Otherwise, when LO is not Idle, a
		/// selected nib gets the nib cursor if scaling is allowed. Failing that, a pointer over the
		/// primary or active area gets the scroll cursor if scrolling is allowed. Anything else
		/// gets the default cursor.
		/// </summary>
		public override void SetProperCursor()
		{
			if (this.LO == MouseItemBase.ObjectMouseState.Drag)
			{
				if (this.m_dragEvent == AxisXYBase.DragEvent.ScaleNibMax || this.m_dragEvent == AxisXYBase.DragEvent.ScaleNibMin)
				{
					SetChartCursor(this.m_cursorNibScaleDrag);
					return;
				}

				if (this.m_dragEvent == AxisXYBase.DragEvent.ScaleMain)
				{
					SetChartCursor(this.m_cursorAxisScroll);
					return;
				}

				SetChartCursor(MouseCursors.Default);
			}
			else if (this.LO != MouseItemBase.ObjectMouseState.Idle)
			{
				// Without an owner view, no cursor is set, so the current one stays.
				if (this.O == null || this.O.m_viewXY == null)
					return;

				if (this.IsMouseScalingAllowed(this.O.m_viewXY))
				{
					if (this.m_selection == AxisXYBase.Selection.ScaleNibMin || this.m_selection == AxisXYBase.Selection.ScaleNibMax)
					{
						SetChartCursor(this.m_cursorNibScaleDrag);
						return;
					}
				}

				if (this.m_bAllowMouseScrolling)
				{
					if (this.MouseIsOverPrimary(this.m_iMouseX, this.m_iMouseY) || this.MouseIsOverActiveArea(this.m_iMouseX, this.m_iMouseY))
					{
						SetChartCursor(this.m_cursorAxisScroll);
						return;
					}
				}

				SetChartCursor(MouseCursors.Default);
			}
			else
			{
				SetChartCursor(MouseCursors.Default);
			}
		}
		#endregion

		#region YEC
		/// <summary>
		/// Combines the base result with the nib's own YEC result. If no nib exists, one is created
		/// instead, and that creation alone does not mark the result as edited.
		/// </summary>
		internal override bool YEC(A.JE backwards)
		{
			bool edited = base.YEC(backwards);

			if (this.m_scaleNib == null)
				CreateScaleNib();
			else
				edited |= this.m_scaleNib.YEC(this);

			return edited;
		}
		#endregion

		#region Properties

		#region OwnerView
		/// <summary>
		/// Owner ViewXY
		/// </summary>
		[Browsable(false)]
		[Description("Owner view.")]
		public ViewXY OwnerView
		{
			get
			{
				return M;
			}
		}
		#endregion

		#region MouseScaling
		/// <summary>
		/// Determines if axis can be scaled by mouse.
		/// </summary>
		[DefaultValue(true)]
		[Description("Enable axis min and max values adjustment by mouse.")]
		public bool MouseScaling
		{
			get
			{
				return this.m_bAllowMouseScaling;
			}
			set
			{
				this.m_bAllowMouseScaling = value;
				this.WEC(this, this, 0u, "");
			}
		}
		#endregion

		#region MouseScrolling
		/// <summary>
		/// Determines if axis could be scrolled by mouse.
		/// </summary>
		[DefaultValue(true)]
		[Description("Enable axis scrolling with mouse by mouse.")]
		public bool MouseScrolling
		{
			get
			{
				return this.m_bAllowMouseScrolling;
			}
			set
			{
				this.m_bAllowMouseScrolling = value;
				this.WEC(this, this, 0u, "");
			}
		}
		#endregion

		#region MouseDragSnapToDiv
		/// <summary>
		/// Determines if axis min and max values are snapped to major divisions when axis is scrolled or scaled with mouse.
		/// </summary>
		[DefaultValue(false)]
		[Description("Enable axis scrolling or scaling with mouse snaps to divisions.")]
		public bool MouseDragSnapToDiv
		{
			get
			{
				return this.m_bMouseDragSnapToDiv;
			}
			// Turning snapping on also turns KeepDivCountOnRangeChange off; turning it off leaves
			// that setting as it is.
			set
			{
				this.m_bMouseDragSnapToDiv = value;
				if (this.m_bMouseDragSnapToDiv)
					this.KeepDivCountOnRangeChange = false;

				this.WEC(this, this, 0u, "");
			}
		}
		#endregion

		#region AllowSeriesDragDrop
		/// <summary>
		/// Determines if user can drop series to this axis by dragging it with mouse.
		/// </summary>
		[DefaultValue(true)]
		[Description("Allow series to be moved to this axis.")]
		public bool AllowSeriesDragDrop
		{
			get
			{
				return this.m_bAllowSeriesDragDrop;
			}
			set
			{
				this.m_bAllowSeriesDragDrop = value;
			}
		}
		#endregion

		#region ScaleNibs
		/// <summary>
		/// Scale nib appearance.
		/// </summary>
		[Description("Scale nib appearance.")]
		public AxisDragNib ScaleNibs
		{
			get
			{
				return this.m_scaleNib;
			}
			// Assigning null does not leave the axis without a nib, because SetScaleNib builds a
			// new one.
			set
			{
				this.SetScaleNib(value);
				this.WEC(this, this, 0u, "");
			}
		}
		#endregion

		#region RangeRevertEnabled
		/// <summary>
		/// Determines if axis will be affected by RangeRevert operation.
		/// </summary>
		[Description("Range revert enabled. Disable this if you don't want the RangeRevert operation to effect this axis.")]
		[DefaultValue(true)]
		public bool RangeRevertEnabled
		{
			get
			{
				return this.m_bRevertEnabled;
			}
			set
			{
				this.m_bRevertEnabled = value;
			}
		}
		#endregion

		#region RangeRevertMinimum
		/// <summary>
		/// Axis Minimum will be set to this value when Range revert operation is applied with mouse, or called by code.
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Range revert minimum. Sets axis Minimum to this value when Range revert operation is applied with mouse, or called by code.")]
		public double RangeRevertMinimum
		{
			get
			{
				return this.m_dRangeRevertMinimum;
			}
			set
			{
				this.m_dRangeRevertMinimum = value;
			}
		}
		#endregion

		#region RangeRevertMaximum
		/// <summary>
		/// Axis Maximum will be set to this value when Range revert operation is applied with mouse, or called by code.
		/// </summary>
		[Description("Range revert maximum. Sets axis Maximum to this value when Range revert operation is applied with mouse, or called by code.")]
		[DefaultValue(typeof(double), "100")]
		public double RangeRevertMaximum
		{
			get
			{
				return this.m_dRangeRevertMaximum;
			}
			set
			{
				this.m_dRangeRevertMaximum = value;
			}
		}
		#endregion

		#region Reversed
		/// <summary>
		/// Axis values in reversed order.
		/// </summary>
		[DefaultValue(false)]
		[Description("Set true if you want to have low values higher and vice versa.")]
		public bool Reversed
		{
			get
			{
				return this.m_bReversed;
			}
			set
			{
				this.m_bReversed = value;
				this.WEC(this, this, 131200u, "");
			}
		}
		#endregion

		#region GridStripColor
		/// <summary>
		/// Grid strip color.
		/// </summary>
		[Description("Grid strip color.")]
		public System.Drawing.Color GridStripColor
		{
			get
			{
				return this.m_colorGrid;
			}
			set
			{
				this.m_colorGrid = value;
				this.WEC(this, this, 0u, "");
			}
		}
		#endregion

		#region ZoomingEnabled
		/// <summary>
		/// Determines if zooming is enabled.
		/// </summary>
		[DefaultValue(true)]
		[Description("Zooming is enabled.")]
		public bool ZoomingEnabled
		{
			get
			{
				return this.m_bZoomingEnabled;
			}
			set
			{
				this.m_bZoomingEnabled = value;
			}
		}
		#endregion

		#region PanningEnabled
		/// <summary>
		/// Determines if panning is enabled.
		/// </summary>
		[Description("Panning is enabled.")]
		[DefaultValue(true)]
		public bool PanningEnabled
		{
			get
			{
				return this.m_bPanningEnabled;
			}
			set
			{
				this.m_bPanningEnabled = value;
			}
		}
		#endregion

		#region ZoomOrigin
		/// <summary>
		/// Gets or sets zoom origin.
		/// </summary>
		[DefaultValue(0.0)]
		[Description("Gets or sets zoom origin.")]
		public double ZoomOrigin
		{
			get
			{
				return this.m_dZoomOrigin;
			}
			set
			{
				this.m_dZoomOrigin = value;
			}
		}
		#endregion

		#region LabelTicksGap
		/// <summary>
		/// Gap size between end of labels and start of data ticks.<para>Default is value is 5 DIPs</para>
		/// </summary>
		[Description("Gap between labels and ticks.")]
		[DefaultValue(5f)]
		public float LabelTicksGap
		{
			get
			{
				return this.m_fLabelTickGap;
			}
			// Negative gaps are clamped to zero, so -3 is stored as 0.
			set
			{
				if (value >= 0f)
					this.m_fLabelTickGap = value;
				else
					this.m_fLabelTickGap = 0.0f;
				this.WEC(this, this, 2u, "");
			}
		}
		#endregion
		#endregion

		#region Construct

		/// <summary>
		/// Gives each constructed axis a scale nib once the base construction has run.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			CreateScaleNib();
		}

		#endregion

		#region Variables

		/// <summary>
		/// Runtime hit and drag state; OnDeserialized resets these, since [NonSerialized] fields
		/// come back zeroed.
		/// </summary>
		[NonSerialized]
		internal AxisXYBase.Selection m_selection = AxisXYBase.Selection.NotSelected;
		[NonSerialized]
		internal AxisXYBase.DragEvent m_dragEvent;
		[NonSerialized]
		internal RectangleF m_rectPrimary = new RectangleF();
		[NonSerialized]
		internal RectangleF m_rectNibMin = new RectangleF();
		[NonSerialized]
		internal RectangleF m_rectNibMax = new RectangleF();
		[NonSerialized]
		internal RectangleF m_rectActiveArea = new RectangleF();
		/// <summary>
		/// Nib drag snapshots, written by BeginNibDrag and read on each nib move in EFC.
		/// </summary>
		[NonSerialized]
		private int m_iNibDragStartX = 0;
		[NonSerialized]
		private int m_iNibDragStartY = 0;
		/// <summary>
		/// Scroll start position, written by BeginScroll; m_iScrollStartX is also passed by ref to
		/// CalculateScrollRange.
		/// </summary>
		[NonSerialized]
		internal int m_iScrollStartX = 0;
		[NonSerialized]
		private int m_iScrollStartY = 0;
		[NonSerialized]
		private double m_dNibDragValuePerPixel = 0.0;
		[NonSerialized]
		internal double m_dScrollValuePerPixel = 0.0;
		[NonSerialized]
		private double m_dNibDragStartMinimum = 0.0;
		[NonSerialized]
		private double m_dNibDragStartMaximum = 0.0;
		[NonSerialized]
		internal double m_dScrollStartMinimum = 0.0;
		[NonSerialized]
		internal double m_dScrollStartMaximum = 0.0;
		[NonSerialized]
		private double m_dNibDragStartLogBase = 0.0;
		[NonSerialized]
		private double m_dNibDragStartMagnitude = 0.0;
		[NonSerialized]
		private float m_fNibDragStartMinCoord = 0;
		[NonSerialized]
		private float m_fNibDragStartMaxCoord = 0;

		/// <summary>
		/// Continuation direction and active flag; None with false means no continuation. Unlike
		/// the drag snapshots, these two are serialized and OnDeserialized does not reset them.
		/// </summary>
		internal AxisXYBase.ScalingOperation m_scalingContinuation;
		internal bool m_onScalingContinuation;

		internal bool m_bMouseDragSnapToDiv = false;
		internal AxisDragNib m_scaleNib;
		internal double m_dRangeRevertMinimum = 0;
		internal bool m_bReversed = false;
		internal double m_dZoomOrigin = 0;

		/// <summary>
		/// Range kept by SaveRange; m_bRangeSaved guards it against being overwritten.
		/// </summary>
		[NonSerialized]
		internal double m_dSavedMinimum;
		[NonSerialized]
		internal double m_dSavedMaximum;
		[NonSerialized]
		internal bool m_bRangeSaved;
		[NonSerialized]
		internal bool m_bRangeRestored;
		[NonSerialized]
		internal double m_dAuxMinimum;
		[NonSerialized]
		internal double m_dAuxMaximum;

		/// <summary>
		/// Cursors chosen in SetProperCursor for nib dragging and body scrolling.
		/// </summary>
		protected System.Windows.Forms.Cursor m_cursorNibScaleDrag = MouseCursors.SizeNS;
		protected System.Windows.Forms.Cursor m_cursorAxisScroll = System.Windows.Forms.Cursors.Hand;

		[NonSerialized]
		internal double m_dLastZoomValue = Double.NaN;
		/// <summary>
		/// The last scroll delta that gave finite logarithmic limits, used when a new delta gives
		/// infinity.
		/// </summary>
		[NonSerialized]
		internal int m_iLastValidScrollDelta = Int32.MaxValue;

		/// <summary>
		/// Step factors for ContinueScaling: the share of the span per step on linear scales, and
		/// the share of the limit itself on logarithmic scales.
		/// </summary>
		internal double m_scalingSpeed = 0.01;
		internal double m_logScalingSpeed = 0.05;

		internal bool m_bAllowMouseScaling = true;
		internal bool m_bAllowMouseScrolling = true;
		internal bool m_bAllowSeriesDragDrop = true;

		internal bool m_bRevertEnabled = true;
		internal double m_dRangeRevertMaximum = 100;

		/// <summary>
		/// Grid strips use alpha 15 of 255 over DefaultColors.AxisGridStrips.
		/// </summary>
		internal System.Drawing.Color m_colorGrid = System.Drawing.Color.FromArgb(15, DefaultColors.AxisGridStrips);
		internal bool m_bZoomingEnabled = true;
		internal bool m_bPanningEnabled = true;

		[NonSerialized]
		internal bool m_bRefreshRequired = true;

		#endregion

		#region Nested types

		/// <summary>
		/// Hit result written by IsMouseOver. The nib values match the corresponding DragEvent
		/// values numerically.
		/// </summary>
		internal enum Selection : int
		{
			NotSelected = 0,
			MainAxis = 1,
			ScaleNibMin = 2,
			ScaleNibMax = 3,
		}

		/// <summary>
		/// Continuation direction, set by UpdateScalingContinuation and applied by ContinueScaling.
		/// </summary>
		internal enum ScalingOperation : int
		{
			None = 0,
			MinimumIncrease = 1,
			MinimumDecrease = 2,
			MaximumIncrease = 3,
			MaximumDecrease = 4,
		}

		/// <summary>
		/// Kind of drag in progress within EFC, Idle outside a drag.
		/// </summary>
		internal enum DragEvent : int
		{
			Idle = 0,
			ScaleMain = 1,
			ScaleNibMin = 2,
			ScaleNibMax = 3,
		}

		#endregion
	}
	#endregion
}

/*
 * Places an event marker on an XY series, keeping its position as data values (m_dXValue,
 * m_dYValue) together with a horizontal mode and a vertical mode. EstimateRendering turns those
 * values into screen coordinates on each render pass, snapping to points or tracking the series
 * line as the modes require. Mouse drags go the other way: RespondToMouse and SetItemDragPosition
 * turn the pointer position into values in m_itemdragcurrent, and SnapXandYposTo moves them into
 * m_dXValue and m_dYValue. PositionChanged is raised from the drag paths and from the XValue and
 * YValue setters whenever a value actually changes. The flag
 * m_bSpecifyProgrammaticallyPositionByValue decides whether coordinates are read from
 * m_itemdragcurrent or from the stored values.
 */
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting.EventMarkers
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.ComponentModel;
	using Arction.Wpf.Charting.Titles;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.Views.ViewXY;
	using Arction.Wpf.Charting.SeriesXY;
	using Arction.Wpf.Charting.TypeConverters;

	using System.Diagnostics.CodeAnalysis;
	using Arction.RenderingEngine;
	using ChartView = Arction.Wpf.Charting.Views.ViewBase;

	/// <summary>
	/// Represents a leading object for a event marker object that can be attached to a series.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Event marker that can be attached to a series.")]
	public partial class SeriesEventMarker : EventMarkerCommonBase<SeriesMarkerPointShapeStyle>
	{

		/// <summary>
		/// The delegate to use for handlers that receive the PositionChanged event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A PositionChangedSeriesEventMarkerEventArgs that contains the event data.</param>
		[Description("The delegate to use for handlers that receive the PositionChanged event.")]
		public delegate void PositionChangedEventHandler(object sender, PositionChangedSeriesEventMarkerEventArgs e);

		/// <summary>
		/// Occurs when the event marker X or Y value has been changed.
		/// </summary>
		[Description("Event marker X or Y value has been changed.")]
		public event PositionChangedEventHandler PositionChanged
		{
			add
			{
				// Handlers are stored in the private delegate field PositionChangedEvent, which
				// every raising site below checks for null before invoking.
				this.PositionChangedEvent += value;
			}
			remove
			{
				this.PositionChangedEvent -= value;
			}
		}




		#region private fields
		/// <summary>
		/// Holds the last Y coordinate found for trackable series, so the marker keeps its height
		/// while its X value is outside the visible X range with clipping on.
		/// </summary>
		[NonSerialized]
		internal float m_lastTrackedMarkerPosY = 0;
		/// <summary>
		/// Vertical position.
		/// </summary>
		internal SeriesEventMarkerVerticalPosition m_enumVertPosition = SeriesEventMarkerVerticalPosition.AtYValue;

		/// <summary>
		/// Horizontal position.
		/// </summary>
		internal SeriesEventMarkerHorizontalPosition m_enumHorizPosition;

		/// <summary>
		/// These are the marker's data-space position: the setters, the drag paths and
		/// SnapXandYposTo write them, and EstimateRendering reads them on every pass.
		/// </summary>
		internal double m_dXValue = 0, m_dYValue = 0;

		/// <summary>
		/// IsMouseOver passes this to the renderer's hit test for Y-axis shaped markers; it is
		/// released by Dispose and by DisposeFigureTextures.
		/// </summary>
		[NonSerialized]
		internal DrawData m_mouseOverDrawData;
		[NonSerialized]
		internal DrawData m_markerDrawData;
		/// <summary>
		/// This holds the screen coordinate of the Y-axis marker line used for hit testing: the X the frame drew the
		/// line at (xPreviousLine), -1000 when not drawn.
		/// </summary>
		internal int m_oldLinesAreaY
		{
			get { return xPreviousLine; }
		}
		/// <summary>
		/// This starts true; on every Normal mouse event IsMouseOver sets it again to whether the
		/// base hit test succeeded.
		/// </summary>
		[NonSerialized]
		internal bool isDragging = true;

		private PositionChangedEventHandler PositionChangedEvent;

		#endregion private fields

		#region constructor, destructor

		/// <summary>
		/// Constructs a EventMarkerSeries object.
		/// </summary>
		public SeriesEventMarker(SeriesXY.SeriesBaseXY owner)
			: base(owner)
		{

			// Link series with (potential rendering) series data axes.
			if (owner != null)
			{
				// The marker converts values with the same axes as its owner series;
				// RespondToMouse and EstimateRendering copy them again later in case the series
				// axes change.
				this.XAxis = owner.XAxis;
				this.YAxis = owner.YAxis;
			} // if

			// UpdateCursorDraggingState reads m_enumVertPosition, which is still the default
			// AtYValue here, so this constructor always picks the SizeAll cursor.
			Construct();
			UpdateCursorDraggingState();

		}

		/// <summary>
		/// Constructs a EventMarkerSeries object.
		/// </summary>
		public SeriesEventMarker()
		{

			Construct();
			UpdateCursorDraggingState();

		}


		/// <summary>
		/// Constructs a EventMarkerSeries object using specific parameters.
		/// </summary>
		public SeriesEventMarker(SeriesXY.SeriesBaseXY owner, SeriesMarkerPointShapeStyle symbol, SeriesEventMarkerVerticalPosition verticalPos, double xValue, double yValue, EventMarkerTitle label)
			: base(owner)
		{

			// Link series with (potential rendering) series data axes.
			if (owner != null)
			{
				this.XAxis = owner.XAxis;
				this.YAxis = owner.YAxis;
			} // if

			// This is assigned before Construct and UpdateCursorDraggingState so the chosen drag
			// cursor matches the vertical position passed in.
			this.m_enumVertPosition = verticalPos;
			Construct();
			UpdateCursorDraggingState();


			// The values are stored straight into the fields, so no PositionChanged event is
			// raised during construction, unlike through the XValue and YValue setters.
			this.m_dXValue = xValue;
			this.m_dYValue = yValue;


			// Set title.
			if (this.m_label != null && this.m_label != label)
				this.m_label.Dispose();
			// The old label is disposed only when it is a different object. A null label leaves
			// m_label null, and a non-null one is linked back to this marker.
			this.m_label = label;
			if (this.m_label != null)
			{
				// Link text series to point line series.
				this.m_label.LinkAttachedEventMarker(this);
			} // if

			// Set symbol.
			if (this.m_symbol != null && this.m_symbol != symbol)
				this.m_symbol.Dispose();
			// A null symbol leaves m_symbol null; GetSymbolWidth, GetSymbolHeight, IsPikeType,
			// IsYAxisType and SymbolTextureID check for this and return 0, false or -1.
			this.m_symbol = symbol;
			if (this.m_symbol != null)
			{
				// Link style to event marker series.
				this.m_symbol.LinkAttachedEventMarker(this);
			} // if

		}


		/// <summary>
		/// Releases the resources used by the SeriesEventMarker.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The DrawData objects are released only on the managed disposing path; the base class
			// dispose runs in both cases.
			if (disposing)
			{
				// Dispose DrawData-s.

				DrawData.Dispose(m_mouseOverDrawData);
				DrawData.Dispose(m_markerDrawData);
			}
			base.Dispose(disposing); // Dispose the base class.
		}



		#endregion constructor, destructor


		#region private methods

		/// <summary>
		/// Makes the marker visible and picks the drag cursor. Only AtYValue lets the Y value
		/// follow the drag in SnapXandYposTo, so it gets SizeAll; the other vertical modes move
		/// horizontally only and get SizeWE.
		/// </summary>
		private void UpdateCursorDraggingState()
		{
			m_bVisible = true;

			if (this.m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
				this.m_cursorDragging = Cursors.SizeAll;
			else
				this.m_cursorDragging = MouseCursors.SizeWE;

		}



		#endregion private methods


		#region internal properties

		/// <summary>
		/// A single SymbolData instance is created lazily and returned every time. Each read copies
		/// every style field from m_symbol again, so the renderer always sees the current style.
		/// </summary>
		internal override SymbolData SymbolData
		{
			get
			{
				if (this.m_symbolData == null)
				{
					this.m_symbolData = new SymbolData();
				}

				this.m_symbolData.AntiAliasing = this.m_symbol.m_bAntialiasing;
				this.m_symbolData.BitmapImage = this.m_symbol.m_bitmapImage;
				this.m_symbolData.BitmapAlphaLevel = this.m_symbol.m_btBitmapAlphaLevel;
				this.m_symbolData.UseImageSize = this.m_symbol.m_bUseImageSize;
				this.m_symbolData.Color1 = this.m_symbol.m_color1;
				this.m_symbolData.Color2 = this.m_symbol.m_color2;
				this.m_symbolData.Color3 = this.m_symbol.m_color3;
				this.m_symbolData.ColorBitmapImageTint = this.m_symbol.m_colorBitmapImageTint;
				this.m_symbolData.ColorBorder = this.m_symbol.m_colorBorder;
				this.m_symbolData.GradientFill = this.m_symbol.m_enumGradientFill;
				this.m_symbolData.LinearGradientDirection = this.m_symbol.m_enumLinearGradientDirection;
				this.m_symbolData.Angle = this.m_symbol.m_fAngle;
				this.m_symbolData.BodyThickness = this.m_symbol.m_fBodyThickness;
				this.m_symbolData.BorderWidth = this.m_symbol.m_fBorderWidth;
				this.m_symbolData.Height = this.m_symbol.m_fHeight;
				this.m_symbolData.Width = this.m_symbol.m_fWidth;
				this.m_symbolData.WidthTickness = this.m_symbol.WidthTickness;
				this.m_symbolData.HeightTickness = this.m_symbol.HeightTickness;
				this.m_symbolData.Shape = this.GetSymbolShape();
				return this.m_symbolData;
			}
		}

		/// <summary>
		/// Converts the series marker shape to the renderer's shape. Most values map one to one,
		/// the two Y-axis shapes draw as their basic hollow counterparts, and any value not listed
		/// becomes a rectangle.
		/// </summary>
		internal override Shape GetSymbolShape()
		{
			switch (this.m_symbol.m_enumShape)
			{
				case SeriesMarkerPointShape.Bitmap:
					return Shape.Bitmap;
				case SeriesMarkerPointShape.Circle:
					return Shape.Circle;
				case SeriesMarkerPointShape.Cross:
					return Shape.Cross;
				case SeriesMarkerPointShape.CrossAim:
					return Shape.CrossAim;
				case SeriesMarkerPointShape.Flag:
					return Shape.Flag;
				case SeriesMarkerPointShape.FlagLightning:
					return Shape.FlagLightning;
				case SeriesMarkerPointShape.HollowActiveSideband:
					return Shape.HollowActiveSideband;
				case SeriesMarkerPointShape.HollowBasic:
					return Shape.HollowBasic;
				case SeriesMarkerPointShape.HollowBasicActive:
					return Shape.HollowBasicActive;
				case SeriesMarkerPointShape.HollowHarmonic:
					return Shape.HollowHarmonic;
				case SeriesMarkerPointShape.HollowSideband:
					return Shape.HollowSideband;
				case SeriesMarkerPointShape.HollowTailed:
					return Shape.HollowTailed;
				case SeriesMarkerPointShape.HollowTailedActive:
					return Shape.HollowTailedActive;
				// HollowYAxis differs from HollowBasic only in the hit test and positioning code
				// in this class, which uses IsYAxisType for that; the drawn shape is the same.
				case SeriesMarkerPointShape.HollowYAxis:
					return Shape.HollowBasic;
				case SeriesMarkerPointShape.HollowYAxisActive:
					return Shape.HollowBasicActive;
				case SeriesMarkerPointShape.Rectangle:
					return Shape.Rectangle;
				case SeriesMarkerPointShape.Triangle:
					return Shape.Triangle;
				default:
					return Shape.Rectangle;
			}
		}

		internal override void TakeSymbolSettings(MemberChartEventMarker settings)
		{
			// The symbol is under the series marker's own type; its shapes are drawn as GetSymbolShape maps them.
			if (this.m_symbol != null)
				settings.Fill(this.m_symbol, this.GetSymbolShape());
		}

		/// <summary>
		/// Only the Flag and FlagLightning shapes count as pike type.
		/// </summary>
		internal override bool IsPikeType()
		{
			return (this.m_symbol != null && (m_symbol.m_enumShape == SeriesMarkerPointShape.Flag || m_symbol.m_enumShape == SeriesMarkerPointShape.FlagLightning));
		}

		/// <summary>
		/// IsMouseOver, RespondToMouse and EstimateRendering use this to give the two HollowYAxis
		/// shapes their line-based hit area and Y handling.
		/// </summary>
		internal bool IsYAxisType()
		{
			return (this.m_symbol != null && (m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxis || m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxisActive));
		}

		internal override float GetSymbolWidth()
		{
			if (this.m_symbol != null)
				return this.m_symbol.m_fWidth;
			return 0;
		}

		internal override float GetSymbolHeight()
		{
			if (this.m_symbol != null)
				return this.m_symbol.m_fHeight;
			return 0;
		}

		/// <summary>
		/// Returns -1 when there is no symbol; in that case the setter drops the value.
		/// </summary>
		internal override int SymbolTextureID
		{
			get
			{
				if (this.m_symbol != null)
					return m_symbol.TextureID;
				return -1;
			}
			set
			{
				if (this.m_symbol != null)
					m_symbol.TextureID = value;
			}
		}


		/// <summary>
		/// After the base setup, the symbol is replaced by a new style owned by this marker: a 10
		/// by 10 rectangle with a red, black and yellow gradient running to the right.
		/// </summary>
		protected override void CreateSymbol()
		{
			base.CreateSymbol();

			this.m_symbol = new SeriesMarkerPointShapeStyle(this);
			this.m_symbol.m_color1 = System.Drawing.Color.Red;
			this.m_symbol.m_color2 = System.Drawing.Color.Black;
			this.m_symbol.m_color3 = System.Drawing.Color.Yellow;
			this.m_symbol.m_enumLinearGradientDirection = Direction.Right;
			this.m_symbol.m_enumShape = SeriesMarkerPointShape.Rectangle;
			this.m_symbol.m_fHeight = 10;
			this.m_symbol.m_fWidth = 10;
		}

		/// <summary>
		/// The marker's own DrawData is released and the fields are cleared only when
		/// disposeTexture is true; the base class handles the rest in both cases.
		/// </summary>
		internal override void DisposeFigureTextures(bool disposeTexture = false)
		{
			if (disposeTexture)
			{
				DrawData.DisposeAndNull(ref this.m_markerDrawData);
				DrawData.DisposeAndNull(ref this.m_mouseOverDrawData);
			}

			base.DisposeFigureTextures(disposeTexture);
		}

		#endregion internal properties

		#region public properties

		#endregion public properties

		/// <summary>
		/// Y-axis shaped markers get two extra hit areas beyond the base test: a vertical band
		/// around the drawn line, and the renderer's test against m_mouseOverDrawData. Every other
		/// shape hits only through the base test.
		/// </summary>
		public override bool IsMouseOver(int x, int y)
		{
			if (this.m_mouseEventType == MouseEventType.Normal)
				isDragging = true;

			if (base.IsMouseOver(x, y))
			{
				return true;
			}

			// Reaching this point means the base test missed, so on a Normal event the marker is
			// marked as not being dragged.
			if (this.m_mouseEventType == MouseEventType.Normal)
				isDragging = false;



			if ((m_symbol != null && (m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxis || m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxisActive)))
			{

				int lineLengthHalf = 0;

				if (this.YAxis != null)
				{
					if (this.YAxis.m_majorTickStyle != null)
					{
						// The band is half the Y axis major tick length wide, using integer
						// division.
						lineLengthHalf = this.YAxis.m_majorTickStyle.m_iLineLength / 2;
					}
				}

				// The band is never narrower than 2 DPI-scaled pixels. For example, a tick length
				// of 3 gives a half width of 1, which becomes 2 at a DPI factor of 1.
				if (lineLengthHalf < 2 * DpiHelper.DpiXFactor)
					lineLengthHalf = (int)(2 * DpiHelper.DpiXFactor);

				// m_oldLinesAreaY is the X at which the line was last drawn. With a half width of
				// 5 and the line at 200, any x from 195 to 205 hits.
				if (-lineLengthHalf <= m_oldLinesAreaY - x && m_oldLinesAreaY - x <= lineLengthHalf)
				{
					return true;
				}


				if (ExtensionsClass.IsValid(this.m_owner, false))
				{
					if (this.m_owner.m_rd != null)
					{
						// Used when the pointer misses the band; an owner without a renderer falls
						// through to false.
						return this.m_owner.m_rd.IsMouseOverDrawData(this.m_mouseOverDrawData, x, y);
					}
				}
			}
			return false;
		}

		internal override bool RespondToMouse(System.Windows.Input.MouseEventArgs InputE, MouseEventType eventType, ChartView ParentView, bool bDoNotCheckAgain, bool bIsMouseDragDefined, bool bAllowToGenerateEventCausingRedraw)
		{
			// The values from before the base call are kept so that a change made during this call
			// can be detected and reported.
			double m_fXValueLastTime = this.m_dXValue;
			double m_fYValueLastTime = this.m_dYValue;


			if (this.Series == null)
				return false;

			bool result = base.RespondToMouse(InputE, eventType, ParentView, bDoNotCheckAgain, bIsMouseDragDefined, bAllowToGenerateEventCausingRedraw);

			SeriesXY.SeriesBaseXY series = (SeriesXY.SeriesBaseXY)this.Series;

			// Without both series axes no value conversion is possible, so the base result is
			// dropped and false is returned.
			if (series.XAxis == null || series.YAxis == null)
			{
				return false;
			}

			XAxis = series.XAxis;
			YAxis = series.YAxis;


			// When a Y-axis shaped marker passes from Selecting to Drag, the grab offsets are
			// cleared so the marker sits on the pointer. The X offset is cleared only in AtXValue
			// mode, where X follows the drag.
			if ((this.m_enumObjectStateStart == ObjectMouseState.Selecting) && (this.m_enumObjectStateEnd == ObjectMouseState.Drag) && IsYAxisType())
			{
				if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue)
				{
					m_dragOffsetX = 0;
				}

				m_dragOffsetY = 0;
			}


			if (this.m_enumObjectStateEnd == ObjectMouseState.Drag)
			{
				int newX, newY;
				// While dragging, the current screen point (including the drag offsets) is
				// converted back to data values and held in m_itemdragcurrent for SnapXandYposTo.
				GetCoordinates(out newX, out newY);

				double newXValue;
				XAxis.CoordToValueInternal(newX, out newXValue, this.m_bClipInsideGraph);

				double newYValue;
				YAxis.CoordToValueInternal(newY, out newYValue);

				m_itemdragcurrent.X = newXValue;
				m_itemdragcurrent.Y = newYValue;

				// Snap X value to the sweeping position.
				int scrollingPosition = this.XAxis.m_enumScrollMode == XAxisScrollMode.Sweeping ? XAxis.GetSweepingScrollingPosition(newX) : 0;
				PositionDouble2D xyData2D;
				// If no position matches the pointer, the first slice is used for page 0 and the
				// last slice for page 1.
				if (!XAxis.RetrieveXYPosCoordslike(newX, scrollingPosition, out xyData2D))
				{
					if (scrollingPosition == 0 && 0 < XAxis.m_mostfirstSlices.Count)
					{
						xyData2D = XAxis.m_mostfirstSlices[0];
					}
					else if (scrollingPosition == 1 && 0 < XAxis.m_mostlastSlices.Count)
					{
						xyData2D = XAxis.m_mostlastSlices[0];
					}
				}
				// With no slice available yet, the values stay unchanged; a repaint is still
				// requested if the mouse state changed.
				if (object.ReferenceEquals(xyData2D, null) == true)
				{
					// In process of being initialized. Just return.
					m_bRepaintNeeded |= m_enumObjectStateStart != m_enumObjectStateEnd;
					return result;
				}

				// The slice's X and Y are handed on only as the extra arguments for coordinate
				// conversion in CalculateSelectedPoint.
				SnapXandYposTo(xyData2D.X, xyData2D.Y);

				// PositionChanged fires only when snapping changed a value and the marker is
				// visible; otherwise the repaint depends only on whether the state changed.
				if (m_dXValue.Equals(m_fXValueLastTime) == false || m_dYValue.Equals(m_fYValueLastTime) == false)
				{
					if (this.m_bVisible == true)
					{
						// Event handler.
						bool bCancelRendering = false;
						if (this.PositionChangedEvent != null)
						{
							PositionChangedSeriesEventMarkerEventArgs e = new PositionChangedSeriesEventMarkerEventArgs();
							e.CancelRendering = bCancelRendering;
							e.Marker = this;
							e.X = this.m_dXValue;
							e.Y = this.m_dYValue;
							this.PositionChangedEvent(this, e);
							bCancelRendering = e.CancelRendering;
						}

						// A handler that sets CancelRendering stops this repaint request.
						m_bRepaintNeeded |= (bCancelRendering == false);

						// This block runs only while the end state is Drag, so the repaint is
						// requested whatever the handler set in CancelRendering.
						if (this.m_enumObjectStateEnd == ObjectMouseState.Drag)
						{
							// Single pass rendering - Do not update graph if marker is being dragged.
							m_bRepaintNeeded = true;
						}
						return result;
					} // if
				}
				m_bRepaintNeeded |= !(this.m_enumObjectStateStart == this.m_enumObjectStateEnd);

			} // if ( m_enumObjectStateEnd == ObjectMouseState.Drag )}

			return result;
		}


		/// <summary>
		/// Moves the dragged values in m_itemdragcurrent into the marker. Free axes (AtXValue,
		/// AtYValue) take them directly; SnapToPoints and TrackSeries take the X or Y of the
		/// nearest series point. The two parameters are used only by the freeform point search.
		/// </summary>
		private void SnapXandYposTo(double m_fXValueLastTime, double m_fYValueLastTime)
		{
			if (this.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue)
			{
				this.m_dXValue = m_itemdragcurrent.X;
			}
			if (this.m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
			{
				this.m_dYValue = m_itemdragcurrent.Y;
			}

			if (this.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints || this.m_enumVertPosition == SeriesEventMarkerVerticalPosition.TrackSeries)
			{
				// Freeform series are searched in screen space through IsInsideLoop. The point
				// array that is read, m_aPoints or m_aPointsWithErrors, depends on the series
				// points type.
				if (this.Series is FreeformPointLineSeries)
				{
					FreeformPointLineSeries series = this.Series as FreeformPointLineSeries;
					// AtXValue is passed as discardXTrack, so a marker with a free X asks the
					// freeform search to ignore X matching.
					LineSeriesCoordinateSolveResult result = this.CalculateSelectedPoint(m_fXValueLastTime, m_fYValueLastTime, series, this.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue);
					if (result.SolveStatus == LineSeriesSolveStatus.OK)
					{
						//Get x value;
						if (series.m_pointsType == PointsType.WithoutErrors)
						{
							if (this.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
							{
								this.m_dXValue = series.m_aPoints[result.MinIndex].X;
							}
							if (this.m_enumVertPosition == SeriesEventMarkerVerticalPosition.TrackSeries)
							{
								this.m_dYValue = series.m_aPoints[result.MinIndex].Y;
							}
						}
						else
						{
							if (this.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
							{
								this.m_dXValue = series.m_aPointsWithErrors[result.MinIndex].X;
							}
							if (this.m_enumVertPosition == SeriesEventMarkerVerticalPosition.TrackSeries)
							{
								this.m_dYValue = series.m_aPointsWithErrors[result.MinIndex].Y;
							}
						}
					}
				}
				else if (this.Series is SeriesData)
				{
					int minimumPointIndex = -1;
					SeriesData series = this.Series as SeriesData;
					if (this.Series is SampleDataSeries)
					{
						SampleDataSeries sampleSeries = this.Series as SampleDataSeries;
						// For sample series the X index is computed from the sample spacing, then
						// moved one point right if that point is nearer. For example, with samples
						// at X 0, 1 and 2, a drag X of 1.7 and index 1, the gap to 2 is 0.3
						// against 0.7 to 1, so index 2 is chosen.
						minimumPointIndex = sampleSeries.GetXDistributedIndex(m_itemdragcurrent.X);

						//go one point right if it is closer
						if (minimumPointIndex + 1 < sampleSeries.SampleCount && System.Math.Abs(m_itemdragcurrent.X - series.GetXValue(minimumPointIndex + 1)) < System.Math.Abs(m_itemdragcurrent.X - series.GetXValue(minimumPointIndex)))
						{
							minimumPointIndex++;
						}
					}
					else
					{
						// Other data series use a binary-search estimate over their buffer size.
						minimumPointIndex = SeriesBaseXY.GetMinimumPointIndexEstimateByBinarySearch(series, m_itemdragcurrent.X, series.GetMaximumBufferSize());
					}
					// A negative index means no point was found, and the snapped values stay as
					// they were.
					if (0 <= minimumPointIndex)
					{
						if (this.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
						{
							this.m_dXValue = series.GetXValue(minimumPointIndex);
						}
						if (this.m_enumVertPosition == SeriesEventMarkerVerticalPosition.TrackSeries)
						{
							this.m_dYValue = series.GetYValue(minimumPointIndex);
						}
					}
				}
			}
		}


		/// <summary>
		/// Finds the freeform series point nearest to the marker's screen position. The result
		/// starts as NoPointsFound with MinIndex -1 and changes to OK only when IsInsideLoop
		/// succeeds. The two value parameters are passed through only as extra arguments to the X
		/// axis conversion.
		/// </summary>
		private LineSeriesCoordinateSolveResult CalculateSelectedPoint(double m_fXValueLastTime, double m_fYValueLastTime, FreeformPointLineSeries series, bool discardXTrack)
		{
			LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
			result.CoordBottom = result.CoordTop = float.MinValue;
			result.MinIndex = -1;
			result.NearestX = int.MinValue;
			result.PointCount = 0;
			result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
			double nearestX = double.MinValue; // Index number of nearest X-axis data point
			double bottomY = double.MinValue; // Bottom Y-coordinate for line segment being rendered.
			int minimumPointIndex = -1; // Index to point that has the smallest distance from data reference line.


			int sx, sy;
			// In programmatic mode the dragged values give the screen point; if either of them is
			// NaN, the stored screen position plus its offset is used instead.
			if (this.m_bSpecifyProgrammaticallyPositionByValue == true)
			{

				if (ChartTools.CalcIsNAN(m_itemdragcurrent.X) == false && ChartTools.CalcIsNAN(m_itemdragcurrent.Y) == false)
				{
					sx = (int)series.XAxis.ValueToCoordInternal(m_itemdragcurrent.X, m_fXValueLastTime, m_fYValueLastTime);
					sy = (int)series.YAxis.ValueToCoord(m_itemdragcurrent.Y, false);
				}
				else
				{
					sx = this.X + this.XOffset;
					sy = this.Y + this.YOffset;
				}
			}
			else
			{
				// Otherwise the point comes from the stored X and Y values.
				sx = (int)series.XAxis.ValueToCoordInternal(m_dXValue, m_fXValueLastTime, m_fYValueLastTime);
				sy = (int)series.YAxis.ValueToCoord(m_dYValue, false);
			}

			if (series.IsInsideLoop(sx, sy, out nearestX, out bottomY, out minimumPointIndex, false, discardXTrack))
			{
				// Top and bottom are both set to the Y coordinate of the found point, and NearestX
				// is that point's X coordinate.
				result.CoordTop = result.CoordBottom = series.YAxis.ValueToCoord(bottomY, false);
				result.MinIndex = minimumPointIndex;
				result.NearestX = (int)series.XAxis.ValueToCoordInternal(nearestX, m_fXValueLastTime, m_fYValueLastTime);
				result.PointCount = 1;
				result.SolveStatus = LineSeriesSolveStatus.OK;
			}

			return result;
		}



		/// <summary>
		/// In programmatic mode the stored screen position is used with the drag offset and the
		/// marker offset added; otherwise the stored values are converted through the axes.
		/// </summary>
		internal void GetCoordinates(out int X, out int Y)
		{
			if (this.m_bSpecifyProgrammaticallyPositionByValue == true)
			{
				X = this.X + this.m_dragOffsetX + this.XOffset;
				Y = this.Y + this.m_dragOffsetY + this.YOffset;
			}
			else
			{
				X = (int)this.XAxis.ValueToCoordInternal(m_dXValue, false);
				Y = (int)this.YAxis.ValueToCoordInternal(m_dYValue);
			}
		}



		/// <summary>
		/// This converts a mouse position, plus the drag offset, into data values held in
		/// m_itemdragcurrent, which the marker's X and Y values then take (SnapXandYposTo).
		/// </summary>
		protected override void SetItemDragPosition(int x, int y, bool FinalPosition)
		{

			// Nothing happens without a valid owner that has an XY view.
			if (ExtensionsClass.IsValid(this.m_owner, false) && this.m_owner.m_viewXY != null)
			{

				var xAxis = this.XAxis;
				var yAxis = this.YAxis;
				var view = this.m_owner.m_viewXY;

				// Missing axes are taken from the owner series; the method stops if that series
				// still lacks either axis.
				if (this.XAxis == null || this.YAxis == null)
				{
					if (this.Series is SeriesXY.SeriesBaseXY)
					{
						SeriesXY.SeriesBaseXY series = this.Series as SeriesXY.SeriesBaseXY;
						xAxis = this.XAxis = series.XAxis;
						yAxis = this.YAxis = series.YAxis;

						if (xAxis == null)
							return;
						if (yAxis == null)
							return;
					}
				}

				if (xAxis != null && yAxis != null)
				{
					double xValue, yValue;

					// Do the value calculation. No XZoom properties.
					xAxis.CoordToValueInternal(x + this.m_dragOffsetX, out xValue, this.m_bClipInsideGraph);

					int tempYCoord = y + this.m_dragOffsetY;
					// With clipping on, the Y coordinate is kept inside the view margins. For
					// example, with a top margin of 30, a chart height of 500 and a bottom margin
					// of 40, a Y of 12 becomes 30 and a Y of 480 becomes 460.
					if (this.m_bClipInsideGraph == true)
					{
						if (tempYCoord < view.m_iMarginTop)
						{
							// Underflow. In practice user has moved mouse outside view.
							tempYCoord = view.m_iMarginTop;
						}
						else if (this.m_owner.ChartHeight - view.m_iMarginBottom < tempYCoord)
						{
							// Overflow. In practice user has moved mouse outside view.
							tempYCoord = this.m_owner.ChartHeight - view.m_iMarginBottom;
						}
					}
					yAxis.CoordToValueInternal(tempYCoord, out yValue);

					m_itemdragcurrent = new PointDouble2D(xValue, yValue);

					// The marker takes the drag (snapped or tracking as its positions say), as the chart event marker's
					// drag takes its X value, and tells of its new place. The freeform solve is at the dragged point too.
					double lastXValue = m_dXValue, lastYValue = m_dYValue;
					// The flag is set only for the snap call, so CalculateSelectedPoint searches
					// at m_itemdragcurrent instead of the old values. The axis minimum and maximum
					// go in as its conversion arguments.
					m_bSpecifyProgrammaticallyPositionByValue = true;
					SnapXandYposTo(xAxis.m_dMinimum, xAxis.m_dMaximum);
					m_bSpecifyProgrammaticallyPositionByValue = false;
					// The event is raised only when a value changed and the marker is visible; any
					// CancelRendering set by a handler is not read here.
					if ((m_dXValue != lastXValue || m_dYValue != lastYValue) && m_bVisible && PositionChangedEvent != null)
						PositionChangedEvent(this, new PositionChangedSeriesEventMarkerEventArgs { Marker = this, X = m_dXValue, Y = m_dYValue });
				}

			}
		}

		/// <summary>
		/// Method for getting owner series. The owner is expected to be an XY series.
		/// </summary>
		/// <returns></returns>
		public SeriesXY.SeriesBaseXY GetOwnerSeries()
		{
			// Returns null when there is no series; a series of another type makes the cast throw
			// InvalidCastException.
			return (SeriesXY.SeriesBaseXY)this.Series;
		}


		/// <summary>
		/// Computes the marker's screen position for one render pass and returns false when it
		/// should not be drawn: it is hidden, belongs to another X axis, has a NaN X (or a NaN Y in
		/// AtYValue), or lies outside the graph. X comes from the horizontal mode and Y from the
		/// vertical mode; m_itemdragcurrent is then synchronised and the offset is added.
		/// </summary>
		internal bool EstimateRendering(LightningChart.SolveCoordinatesHandler solveCoordinates, ViewXY viewXY, SeriesBaseXY series, AxisX xAxis,
			double xMinVal, double xMaxVal, int refSegmentStartIndex,
			int refSegmentEndIndex, int clipLeft, float seriesLeft, float seriesRight, float seriesTop, float seriesHeight,
			double valueRangeYMin, double valueRangeYMax, double iMagTimes10YCoord, bool findNeedsToBePerformedFirstNow, ref bool estimateResultsFirstSolved,
			ref bool useCustomPosYValue, out bool isLastUsedSegmentRendered, out float markerPosX,
			out float markerPosY, out float markerPosYT)
		{
			isLastUsedSegmentRendered = false;
			// float.MinValue marks an output that has not been set yet.
			markerPosX = markerPosY = markerPosYT = float.MinValue;

			if (this.m_bVisible == false)
			{
				return false;
			}

			if (ReferenceEquals(series.XAxis, xAxis) == false)
			{
				return false;
			}

			if (ChartTools.CalcIsNAN(m_dXValue) == true || (m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue && ChartTools.CalcIsNAN(m_dYValue) == true))
				return false;

			// Check if the event marker X value is inside graph.
			if (AxisX.CheckIfInsideGraph(xAxis, refSegmentStartIndex, m_dXValue, true) == false)
			{
				return false;
			}

			//Update shared and renderrect coordinates. (REN-445)
			XAxis = series.XAxis;
			YAxis = series.YAxis;

			LineSeriesCoordinateSolveResult lssResult = new LineSeriesCoordinateSolveResult();
			lssResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
			lssResult.CoordTop = lssResult.CoordBottom = float.MinValue;
			lssResult.NearestX = int.MinValue;

			bool resultsAlreadySolved = false;
			if (this.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
			{

				// Find a data point nearest to specified X position.
				// Estimate X position and its limits.
				double minX = 0; // Array value of X value for point determined to be nearest.

				if (this.Series is FreeformPointLineSeries)
				{
					// For SnapToPoints, freeform series use the geometric search with the render X
					// range as conversion arguments; other data series search by X value.
					lssResult = CalculateSelectedPoint(xMinVal, xMaxVal, this.Series as FreeformPointLineSeries, false);
				}
				else
				{
					int minIndex = 0; // Array index of point determined to be nearest.
					lssResult = new LineSeriesCoordinateSolveResult();

					if (this.Series is SeriesData)
					{
						SeriesData seriesData = this.Series as SeriesData;

						if (this.Series is SampleDataSeries)
						{
							SampleDataSeries series1 = this.Series as SampleDataSeries;

							minIndex = series1.GetXDistributedIndex(m_dXValue);

							//go one point right if it is closer
							if (minIndex + 1 < series1.SampleCount)
							{
								double x1 = seriesData.GetXValue(minIndex + 1);
								if (System.Math.Abs(m_dXValue - x1) < System.Math.Abs(m_dXValue - seriesData.GetXValue(minIndex)))
								{
									minIndex++;
								}
							}
						}
						else
						{
							minIndex = SeriesBaseXY.GetMinimumPointIndexEstimateByBinarySearch(seriesData, m_dXValue, seriesData.GetMaximumBufferSize());
						}

						// The found point's Y gives both CoordTop and CoordBottom, so TrackSeries
						// can use the snapped point directly.
						if (minIndex >= 0)
						{
							minX = seriesData.GetXValue(minIndex);
							// Point found (within X-axis limits).
							lssResult.CoordTop = lssResult.CoordBottom = YAxis.ValueToCoordInternal(seriesData.GetYValue(minIndex));
						}
						else
						{
							lssResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
						}
					}

					if (minIndex >= 0)
					{
						lssResult.MinIndex = minIndex;
						lssResult.NearestX = (int)xAxis.ValueToCoordInternal(minX, xMinVal, xMaxVal);
						lssResult.PointCount = 1;
						lssResult.SolveStatus = LineSeriesSolveStatus.OK;
					}
					else
					{
						// A negative index means no point was near, so the marker is not drawn.
						return false;
					}
				}

				// Check if nearest X value is inside graph.
				if (lssResult.SolveStatus == LineSeriesSolveStatus.OK
					&& refSegmentStartIndex == 0
					&& refSegmentEndIndex == 1) // This check limits check only inside one segment, therefore if reference segment
				// separation is not 2 and beyond, this will not work correctly.
				{
					// The snapped X is used only when the reference segment runs from 0 to 1;
					// other segments fall back to converting the raw X value below.
					markerPosX = lssResult.NearestX;
					// With clipping off, any X is accepted. Without scrolling, X must lie in
					// [seriesLeft, seriesRight). Otherwise the symbol may overlap an edge by half
					// its width: with edges 50 and 450 and a width of 10, X from 45 to 455 passes.
					if (this.m_bClipInsideGraph == false
						|| ((xAxis.m_enumScrollMode == XAxisScrollMode.None && seriesLeft <= markerPosX && markerPosX < seriesRight)
						|| // End of series. Series start has already been taken care of.
						(seriesLeft <= markerPosX + SymbolData.Width / 2 && markerPosX - SymbolData.Width / 2 <= seriesRight))
						)
					{

						// In programmatic mode the dragged X moves to the snapped point's X, so a
						// later drag starts from where the marker is drawn.
						if (this.m_bSpecifyProgrammaticallyPositionByValue == true)
						{
							if (this.Series is FreeformPointLineSeries)
							{
								FreeformPointLineSeries freeformSeries = this.Series as FreeformPointLineSeries;
								if (freeformSeries.m_pointsType == PointsType.WithoutErrors)
								{
									m_itemdragcurrent.X = freeformSeries.m_aPoints[lssResult.MinIndex].X;
								}
								else
								{
									m_itemdragcurrent.X = freeformSeries.m_aPointsWithErrors[lssResult.MinIndex].X;
								}
							}
							else
							{
								m_itemdragcurrent.X = minX;
							}
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					markerPosX = (float)xAxis.ValueToCoordInSegment(xMinVal, valueRangeYMax, iMagTimes10YCoord, m_dXValue, valueRangeYMin, clipLeft, seriesLeft, seriesRight);
				}
			}
			else
			{
				markerPosX = (float)xAxis.ValueToCoordInSegment(xMinVal, valueRangeYMax, iMagTimes10YCoord, m_dXValue, valueRangeYMin, clipLeft, seriesLeft, seriesRight);
			}

			// Trackable series are solved through the solveCoordinates callback, and high-low
			// series use the top coordinate of the result.
			bool trackable = series is ITrackable;
			bool highLowSeries = series is HighLowSeriesBase;


			switch (m_enumVertPosition)
			{
				case SeriesEventMarkerVerticalPosition.TrackSeries:

					if (series is FreeformPointLineSeries)
					{
						FreeformPointLineSeries ls = series as FreeformPointLineSeries;

						// Y-axis shaped markers with a free X on a freeform series with a visible
						// line ask the search to ignore X matching.
						bool discardXTrack = m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue && ls.m_bLineVisible && m_symbol != null && (m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxis || m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxisActive);

						// A result already solved by SnapToPoints is reused; otherwise the
						// freeform search runs now.
						if (lssResult.SolveStatus != LineSeriesSolveStatus.OK)
							lssResult = CalculateSelectedPoint(xMinVal, xMaxVal, series as FreeformPointLineSeries, discardXTrack);
						if (lssResult.SolveStatus == LineSeriesSolveStatus.OK)
						{
							if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
							{
								markerPosX = lssResult.NearestX;
							}

							markerPosY = lssResult.CoordTop;
						}

					}
					else if (trackable)
					{
						// The callback is called only when the X value is inside the visible range
						// or clipping is off; otherwise the last tracked Y is reused.
						if (m_bClipInsideGraph == false || (m_dXValue >= xMinVal && m_dXValue <= xMaxVal))
						{
							if (resultsAlreadySolved == false)
							{
								lssResult = solveCoordinates(markerPosX, refSegmentStartIndex, -1);
							}
							if (lssResult.SolveStatus == LineSeriesSolveStatus.OK)
							{
								if (highLowSeries == true)
								{
									markerPosY = lssResult.CoordTop;
								}
								else
								{
									// Non high-low series use the middle of the solved span; for
									// example, top 100 and bottom 140 give 120.
									markerPosY = (lssResult.CoordTop + lssResult.CoordBottom) / 2;
								}

								m_lastTrackedMarkerPosY = markerPosY;
							}
						}
						else
						{
							markerPosY = m_lastTrackedMarkerPosY;
						}

						// Tells the caller that the estimate results were solved in this pass.
						if (findNeedsToBePerformedFirstNow == true)
						{
							// Resolve X track positions first.
							estimateResultsFirstSolved = true;
						}

					}
					else
					{
						// Unknown series type.
						markerPosY = markerPosYT = 0;
						// Any other series type gets zero coordinates, and useCustomPosYValue
						// tells the caller to position the marker itself.
						markerPosX = 0;
						useCustomPosYValue = true;
					}

					//this is a fix that will hide the triangle side both line symbols when exact value is used
					if (series is PointLineSeriesBase && this.IsYAxisType())
					{
						// Y-axis shaped markers on point-line series take Y from where the series
						// line crosses the marker; non-freeform series are solved through the
						// callback if no result exists yet.
						if (lssResult.SolveStatus != LineSeriesSolveStatus.OK && !(series is FreeformPointLineSeries))
							lssResult = solveCoordinates(markerPosX, refSegmentStartIndex, -1);

						if (lssResult.SolveStatus == LineSeriesSolveStatus.OK)
						{
							float tempMarkX = markerPosX = m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints ? lssResult.NearestX : markerPosX;

							if (series is HighLowSeriesBase)
							{
								//get top and bottom coordinates
								this.m_owner.GetPositionYCoordForFollowIntersections(series as HighLowSeriesBase, ref tempMarkX, lssResult, true, ref markerPosY, ref markerPosYT, xMinVal, xMaxVal);
								markerPosY = markerPosYT;
								isLastUsedSegmentRendered = markerPosYT != markerPosY;
							}
							else if (series is FreeformPointLineSeries)
							{
								// Freeform series use the bottom coordinate of the point found by
								// the search.
								markerPosY = lssResult.CoordBottom;
							}
							else
							{
								markerPosY = this.m_owner.GetPositionYCoordForFollowIntersections(series as SeriesXY.PointLineSeriesBase, ref tempMarkX, lssResult, m_enumVertPosition == SeriesEventMarkerVerticalPosition.TrackSeries, xMinVal, xMaxVal);
							}
						}

					}

					break;
				case SeriesEventMarkerVerticalPosition.AtYValue:
					// Set marker Y-coordinate to Y value location.
					markerPosY = YAxis.ValueToCoordInternal(m_dYValue);
					break;
				case SeriesEventMarkerVerticalPosition.ZeroLevel:
					// Set marker Y-coordinate to Y value zero level location.
					markerPosY = YAxis.ValueToCoordInternal(0);
					break;
				case SeriesEventMarkerVerticalPosition.YAxisTop:
					// Set marker Y-coordinate to top of Y-axis.
					markerPosY = seriesTop;
					break;
				case SeriesEventMarkerVerticalPosition.YAxisCenter:
					// Set marker Y-coordinate to center of the Y-axis.
					markerPosY = seriesTop + seriesHeight / 2;
					break;
				case SeriesEventMarkerVerticalPosition.YAxisBottom:
					// Set marker Y-coordinate to bottom of the Y-axis.
					markerPosY = seriesTop + seriesHeight;
					break;
				default:
					// Set marker Y-coordinate to center of the Y-axis.
					markerPosY = seriesTop + seriesHeight / 2;
					break;
			}

			// In programmatic mode Y comes from the dragged Y for AtYValue markers or series that
			// cannot be tracked. Otherwise the final screen position is converted back into
			// m_itemdragcurrent, so a drag starts from the drawn place.
			if (this.m_bSpecifyProgrammaticallyPositionByValue == true)
			{
				if ((!trackable && !(series is FreeformPointLineSeries)) ||
						(m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue))
				{
					markerPosY = YAxis.ValueToCoordInternal(this.m_itemdragcurrent.Y);
				}
			}
			else
			{
				// Update position.
				double x;
				double y;
				xAxis.CoordToValueInternal((int)markerPosX, out x, m_bClipInsideGraph);
				YAxis.CoordToValueInternal(markerPosY, out y);
				m_itemdragcurrent = new PointDouble2D(x, y);
			}

			// Add point offset to the final position
			if (this.m_offset != null)
			{
				// The offset is added after m_itemdragcurrent is updated, so the stored values
				// never include it.
				markerPosX = markerPosX + m_offset.m_iX;
				markerPosY = markerPosY + m_offset.m_iY;
				markerPosYT = markerPosYT + m_offset.m_iY;
			}

			// A completed estimate clears the pending repaint request set by the mouse paths.
			this.m_bRepaintNeeded = false;

			return true;
		} // EstimateRendering


		/// <summary>
		/// Returns string that represents current object.
		/// </summary>
		/// <returns>String that represents current object.</returns>
		public override string ToString()
		{

			// Build series event marker info representation.
			string BuildText =
				"";

			// Return build text.
			return BuildText;

		} // ToString(...)

		#region properties

		/// <summary>
		/// Gets or sets a Vertical position.
		/// </summary>
		[DefaultValue(SeriesEventMarkerVerticalPosition.AtYValue)]
		[Description("Vertical position.")]
		public SeriesEventMarkerVerticalPosition VerticalPosition
		{
			get
			{
				return this.m_enumVertPosition;
			}
			set
			{
				// TrackSeries is refused for series that are neither trackable nor freeform; an
				// information message is reported and the old value stays. Without a series, any
				// value is accepted.
				if (this.Series != null && this.Series is ITrackable == false && this.Series is FreeformPointLineSeries == false
					&& value == SeriesEventMarkerVerticalPosition.TrackSeries)
				{
					if (ExtensionsClass.IsValid(this.m_owner, false))
					{
						this.m_owner.CallErrorSystem(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, Localizer.GetStringByCode("String_DifferentYPositionWithThisSeriesTypeNotSupported"), "", false, null);
					}
					return;
				}

				this.m_enumVertPosition = value;
				// Switching to AtYValue in programmatic mode re-seeds m_itemdragcurrent from the
				// stored values, so the Y read in EstimateRendering matches them.
				if (this.m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
				{
					if (this.m_bSpecifyProgrammaticallyPositionByValue == true)
					{
						this.m_itemdragcurrent = new PointDouble2D(this.m_dXValue, this.m_dYValue);
					}
					this.m_cursorDragging = Cursors.SizeAll;
				}
				else
				{
					this.m_cursorDragging = MouseCursors.SizeWE;
				}
				// Flags 0 requests a plain update of the graph for this marker.
				this.UpdateGraphWithThisSeriesEventMarkerFlags(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets a Horizontal position.
		/// </summary>
		[DefaultValue(SeriesEventMarkerHorizontalPosition.SnapToPoints)]
		[Description("Horizontal position.")]
		public SeriesEventMarkerHorizontalPosition HorizontalPosition
		{
			get
			{
				return this.m_enumHorizPosition;
			}
			set
			{
				// No value is refused here. The cursor is chosen from the horizontal mode only, so
				// it replaces the cursor that the last VerticalPosition assignment chose.
				this.m_enumHorizPosition = value;
				if (this.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue)
				{
					if (this.m_bSpecifyProgrammaticallyPositionByValue == true)
					{
						this.m_itemdragcurrent = new PointDouble2D(this.m_dXValue, this.m_dYValue);
					}

					this.m_cursorDragging = Cursors.SizeAll;
				}
				else
				{
					this.m_cursorDragging = MouseCursors.SizeWE;
				}
				this.UpdateGraphWithThisSeriesEventMarkerFlags(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets X value of marker.
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("X value of marker.")]
		public double XValue
		{
			get
			{
				return this.m_dXValue;
			}
			set
			{
				// The value is stored even when unchanged, but the event and the update run only
				// on a change. Double.Equals treats NaN as equal to NaN, so setting NaN twice
				// raises nothing.
				bool m_fXValueLastTime = false;
				if (this.m_dXValue.Equals(value) == false)
				{
					m_fXValueLastTime = true;
				}

				this.m_dXValue = value;
				if (this.m_bSpecifyProgrammaticallyPositionByValue == true)
				{
					this.m_itemdragcurrent.X = this.m_dXValue;
				}

				if (m_fXValueLastTime == true)
				{
					unchecked
					{
						uint MarkerFlags = 0;

						// Event handler.
						bool bCancelRendering = false;
						if (this.PositionChangedEvent != null)
						{
							PositionChangedSeriesEventMarkerEventArgs e = new PositionChangedSeriesEventMarkerEventArgs();
							e.CancelRendering = bCancelRendering;
							e.Marker = this;
							e.X = this.m_dXValue;
							e.Y = this.m_dYValue;
							this.PositionChangedEvent(this, e);
							bCancelRendering = e.CancelRendering;
						}
						// Handle properties.
						if (bCancelRendering == true) MarkerFlags |= 32768u;

						// A handler that set CancelRendering adds one flag bit to this update
						// call; otherwise the flags stay 0.
						this.UpdateGraphWithThisSeriesEventMarkerFlags(this, this, MarkerFlags, "");
					}
				}
			}
		}


		/// <summary>
		/// Gets or sets Y value of marker.
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Y value of marker.")]
		public double YValue
		{
			get
			{
				return this.m_dYValue;
			}
			set
			{
				// Mirrors XValue: the value is always stored, while the event and the update
				// follow only a change of Y.
				bool m_fYValueLastTime = false;
				if (this.m_dYValue.Equals(value) == false)
				{
					m_fYValueLastTime = true;
				}

				this.m_dYValue = value;
				if (this.m_bSpecifyProgrammaticallyPositionByValue == true)
				{
					this.m_itemdragcurrent.Y = this.m_dYValue;
				}

				if (m_fYValueLastTime == true)
				{
					unchecked
					{
						uint MarkerFlags = 0;

						// Event handler.
						bool bCancelRendering = false;
						if (this.PositionChangedEvent != null)
						{
							PositionChangedSeriesEventMarkerEventArgs e = new PositionChangedSeriesEventMarkerEventArgs();
							e.CancelRendering = bCancelRendering;
							e.Marker = this;
							e.X = this.m_dXValue;
							e.Y = this.m_dYValue;
							this.PositionChangedEvent(this, e);
							bCancelRendering = e.CancelRendering;
						}
						// Handle properties.
						if (bCancelRendering == true) MarkerFlags |= 32768u;

						// As in XValue, CancelRendering from a handler adds the same flag bit to
						// this update call.
						this.UpdateGraphWithThisSeriesEventMarkerFlags(this, this, MarkerFlags, "");
					}
				}
			}
		}


		#endregion
	} // SeriesEventMarker
} // Arction.Wpf.Charting.EventMarkers

/*
 * Keeps a chart event marker tied to an XY series. It holds an X and a Y value plus a horizontal
 * and a vertical placement mode, turns them into pixel positions during layout, and lets the user
 * drag the marker. SolvePosition computes the drawn position, either snapping to the nearest
 * series point or following the series curve, and stores the value-space result in BP. During
 * mouse handling EFC takes a start pixel from GetMouseStartPosition, converts it back to values in
 * BP, and ApplyDragPosition writes those into m_dXValue and m_dYValue, snapping again when a mode
 * asks for it. Dragging and the XValue and YValue setters can raise PositionChanged, and its
 * handler may set CancelRendering.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingEngine;

using LightningChartUltimate = Arction.WinForms.Charting.LightningChartUltimate;
using System.Drawing.Imaging;
using System.Linq;
using Arction.RenderingDefinitions;
using A;

namespace Arction.WinForms.Charting
{
	namespace EventMarkers
	{
		/// <summary>
		/// Event marker that can be attached to a series.
		/// </summary>
		[Serializable]
		[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
		[Description("Event marker that can be attached to a series.")]
		public partial class SeriesEventMarker : Arction.WinForms.Charting.EventMarkers.EventMarkerCommonBase<SeriesMarkerPointShapeStyle>
		{
			/// <summary>
			/// The delegate to use for handlers that receive the PositionChanged event.
			/// </summary>
			[Description("The delegate to use for handlers that receive the PositionChanged event.")]
			public delegate void PositionChangedEventHandler(object sender, PositionChangedSeriesEventMarkerEventArgs e);

			/// <summary>
			/// Y pixel found on the last successful tracking of an ITrackable series in
			/// SolvePosition. When clipping is on and the marker X lies outside the view range,
			/// this value is reused so the marker stays at its last tracked height.
			/// </summary>
			[NonSerialized]
			internal float m_fCoordBottom;

			/// <summary>
			/// Vertical placement mode. Initialize and the VerticalPosition setter choose the drag
			/// cursor from it, and SolvePosition uses it to select the Y strategy.
			/// </summary>
			internal SeriesEventMarkerVerticalPosition m_enumVertPosition = SeriesEventMarkerVerticalPosition.AtYValue;
			/// <summary>
			/// Horizontal placement mode. It starts at the enum's default value because no
			/// initializer is given.
			/// </summary>
			internal SeriesEventMarkerHorizontalPosition m_enumHorizPosition;
			/// <summary>
			/// Marker X in axis values. Dragging, snapping and the XValue setter write it, and
			/// SolvePosition converts it to pixels.
			/// </summary>
			internal double m_dXValue;
			/// <summary>
			/// Marker Y in axis values. SolvePosition reads it directly only in the AtYValue
			/// vertical mode.
			/// </summary>
			internal double m_dYValue;
			
			/// <summary>
			/// Event marker X or Y value has been changed.
			/// </summary>
			[Description("Event marker X or Y value has been changed.")]
			public event SeriesEventMarker.PositionChangedEventHandler PositionChanged = null;

			/// <summary>The symbol's look for drawing, reused and refreshed on each read of SymbolData.</summary>
			[NonSerialized]
			internal A.IE m_symbolDataStatic;

			/// <summary>
			/// Cached draw data for the rectangle symbol. IsMouseOver hit-tests it for hollow
			/// Y-axis shapes, and it is dropped whenever only the symbol is invalidated.
			/// </summary>
			[NonSerialized]
			internal DrawData m_drawDataRectSymbol = null;
			/// <summary>
			/// Cached draw data for the hollow symbol. It is released together with the rectangle
			/// data in Dispose and InvalidateBounds.
			/// </summary>
			[NonSerialized]
			internal DrawData m_drawDataHollowSymbol = null;

			/// <summary>
			/// X pixel of the hollow Y-axis line. IsMouseOver accepts clicks within a band around
			/// it, and -1 means the line has not been placed yet.
			/// </summary>
			[NonSerialized]
			internal int m_iHollowLineX = -1;
			/// <summary>
			/// After a mouse down, this records whether the base hit test succeeded. It is set true
			/// first and then cleared if the base test fails.
			/// </summary>
			[NonSerialized]
			internal bool m_bHollowSymbol = true;

			/// <summary>
			/// Create series event marker.
			/// </summary>
			public SeriesEventMarker(Arction.WinForms.Charting.SeriesXY.SeriesBaseXY owner)
				: base(owner)
			{
				// The owner may be null. In that case DP and EP stay unset until EFC,
				// SetItemDragPosition or SolvePosition copies them from the series.
				if (owner != null)
				{
					DP = owner.DP;
					EP = owner.EP;
				}
				// Runs after the base constructor, so the drag cursor matches the default AtYValue
				// mode, which is SizeAll.
				Initialize();
			}

			/// <summary>
			/// Create series event marker.
			/// </summary>
			public SeriesEventMarker()
			{
				// With no owner, DP and EP remain unset here.
				Initialize();
			}
			/// <summary>
			/// Takes ownership of the given label and symbol, and disposes any different instances
			/// the base constructor left in place.
			/// </summary>
			public SeriesEventMarker(Arction.WinForms.Charting.SeriesXY.SeriesBaseXY owner, SeriesMarkerPointShapeStyle symbol, SeriesEventMarkerVerticalPosition verticalPos, double xValue, double yValue, Arction.WinForms.Charting.Titles.EventMarkerTitle label)
				: base(owner)
			{
				if (owner != null)
				{
					DP = owner.DP;
					EP = owner.EP;
				}
				//Type
				m_enumVertPosition = verticalPos;
				// Initialize runs only after the vertical mode is assigned, so the cursor follows
				// verticalPos: SizeAll for AtYValue and SizeWE for any other mode.
				Initialize();
				//Position
				m_dXValue = xValue;
				m_dYValue = yValue;

				// The reference check stops the caller's own instance from being disposed when it
				// is the one already stored.
				if (m_label != null && !object.ReferenceEquals(m_label, label))
				{
					m_label.Dispose();
				}
				m_label = label;
				if (m_label != null)
				{
					// YEC runs only on a non-null label. Passing null leaves the marker without a
					// label.
					m_label.YEC(this);
				}
				// Passing a null symbol disposes the current symbol and leaves m_symbol null. The
				// null-guarded members then return their fallback values, while SymbolData and
				// ConvertShapeType need a symbol to be present.
				if (m_symbol != null && !ReferenceEquals(m_symbol, symbol))
				{
					m_symbol.Dispose();
				}
				m_symbol = symbol;
				if (m_symbol != null)
				{
					m_symbol.YEC(this);
				}
			}

			/// <summary>
			/// Free resources.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				// Cached draw data is released only on explicit disposal. The base class still
				// gets its call in both cases.
				if (disposing)
				{
					DrawData.Dispose(m_drawDataRectSymbol);
					DrawData.Dispose(m_drawDataHollowSymbol);
				}

				base.Dispose(disposing);
			}

			void Initialize()
			{
				m_bVisible = true;

				// SizeAll signals that the marker moves freely in both directions. SizeWE signals
				// that only its X follows the mouse.
				if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
					m_cursorDragging = Cursors.SizeAll;
				else
					m_cursorDragging = MouseCursors.SizeWE;
			}

			/// <summary>
			/// One IE instance is reused, and every style field is copied into it on each read, so
			/// symbol edits take effect without rebuilding. Callers get the same object each time,
			/// so a later read overwrites what an earlier caller holds. This property requires a
			/// non-null m_symbol.
			/// </summary>
			internal override A.IE SymbolData
			{
				get
				{
					if (m_symbolDataStatic == null)
						m_symbolDataStatic = new A.IE();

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
					// The shape is passed through ConvertShapeType, so hollow Y-axis shapes are
					// drawn as the basic hollow shapes.
					m_symbolDataStatic.P = ConvertShapeType();

					return m_symbolDataStatic;
				}
			}

			/// <summary>
			/// Converts the marker shape enum to the renderer's Shape. Any value that is not listed
			/// falls back to Rectangle.
			/// </summary>
			internal override Shape ConvertShapeType()
			{
				switch (m_symbol.m_enumShape)
				{
					case SeriesMarkerPointShape.Bitmap:	return Shape.Bitmap;
					case SeriesMarkerPointShape.Circle:	return Shape.Circle;
					case SeriesMarkerPointShape.Cross: return Shape.Cross;
					case SeriesMarkerPointShape.CrossAim: return Shape.CrossAim;
					case SeriesMarkerPointShape.Flag: return Shape.Flag;
					case SeriesMarkerPointShape.FlagLightning: return Shape.FlagLightning;
					case SeriesMarkerPointShape.HollowActiveSideband: return Shape.HollowActiveSideband;
					case SeriesMarkerPointShape.HollowBasic: return Shape.HollowBasic;
					case SeriesMarkerPointShape.HollowBasicActive: return Shape.HollowBasicActive;
					case SeriesMarkerPointShape.HollowHarmonic:	return Shape.HollowHarmonic;
					case SeriesMarkerPointShape.HollowSideband: return Shape.HollowSideband;
					case SeriesMarkerPointShape.HollowTailed: return Shape.HollowTailed;
					case SeriesMarkerPointShape.HollowTailedActive:	return Shape.HollowTailedActive;
					// The hollow Y-axis variants have no renderer shape of their own. They reuse
					// HollowBasic and HollowBasicActive, and the Y-axis behaviour is handled by
					// IsHollowYAxisShape.
					case SeriesMarkerPointShape.HollowYAxis: return Shape.HollowBasic;
					case SeriesMarkerPointShape.HollowYAxisActive: return Shape.HollowBasicActive;
					case SeriesMarkerPointShape.Rectangle: return Shape.Rectangle;
					case SeriesMarkerPointShape.Triangle: return Shape.Triangle;
					default: return Shape.Rectangle;
				}
			}

			/// <summary>
			/// Returns true only for Flag and FlagLightning. It also returns false when the marker
			/// has no symbol.
			/// </summary>
			internal override bool HaveFlag()
			{
				if (m_symbol != null)
				{
					return ((m_symbol.m_enumShape == SeriesMarkerPointShape.Flag) ||
						(m_symbol.m_enumShape == SeriesMarkerPointShape.FlagLightning));
				}
				return false;
			}

			/// <summary>
			/// EFC and SolvePosition use this test to switch on hollow Y-axis behaviour. That
			/// behaviour zeroes drag offsets, adds the line hit band and realigns Y to the data.
			/// </summary>
			internal bool IsHollowYAxisShape()
			{
				if (m_symbol != null)
				{
					return ((m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxis) ||
						(m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxisActive));
				}
				return false;
			}

			/// <summary>
			/// Returns 0 when there is no symbol, so layout code treats the marker as having no
			/// width.
			/// </summary>
			internal override float GetShapeWidth()
			{
				if (m_symbol != null)
				{
					return m_symbol.m_fWidth;
				}
				return 0;
			}

			/// <summary>
			/// Returns 0 when there is no symbol.
			/// </summary>
			internal override float GetShapeHeight()
			{
				if (m_symbol != null)
				{
					return m_symbol.m_fHeight;
				}
				return 0;
			}

			
			/// <summary>
			/// The texture id is stored on the symbol. Without a symbol the getter returns -1 and
			/// the setter does nothing.
			/// </summary>
			internal override int SymbolTextureID
			{
				get
				{
					if (m_symbol != null)
					{
						return m_symbol.J;
					}
					return -1;
				}
				set
				{
					if (m_symbol != null)
					{
						m_symbol.J = value;
					}
				}
			}
			#region Mouse functionality
			/// <summary>
			/// Create new symbol for legend box.
			/// </summary>
			protected override void CreateSymbol()
			{
				// The base symbol is created first, and then m_symbol is replaced by a 10 by 10
				// rectangle. Its colours are red, black and yellow, with a rightward linear
				// gradient.
				base.CreateSymbol();

				m_symbol = new SeriesMarkerPointShapeStyle(this);
				m_symbol.m_color1 = Color.Red;
				m_symbol.m_color2 = Color.Black;
				m_symbol.m_color3 = Color.Yellow;
				m_symbol.m_enumLinearGradientDirection = Direction.Right;
				m_symbol.m_enumShape = SeriesMarkerPointShape.Rectangle;
				m_symbol.m_fHeight = 10.0f;
				m_symbol.m_fWidth = 10.0f;
			}

			/// <summary>
			/// Invalidate the bounds for this item legend box.
			/// </summary>
			internal override void InvalidateBounds(bool negateSymbolOnly = false)
			{
				// When only the symbol is invalidated, both cached draw data objects are disposed
				// and set to null so the next draw rebuilds them.
				if (negateSymbolOnly)
				{
					DrawData.DisposeAndNull(ref m_drawDataHollowSymbol);
					DrawData.DisposeAndNull(ref m_drawDataRectSymbol);
				}
				base.InvalidateBounds(negateSymbolOnly);
			}

			/// <summary>
			/// Is Mouse over detection target area located.
			/// </summary>
			/// <remarks>Consider DPI to user inputted x and y.</remarks>
			public override bool IsMouseOver(int x, int y, bool useDIP = false)
			{
				// The flag is set before the base test, so a mouse down that hits the base area
				// leaves it true.
				if (m_mouseEventType == MouseEventType.MouseDown)
				{
					m_bHollowSymbol = true;
				}

				// A hit on the base area returns at once and skips the hollow-line checks below.
				if (base.IsMouseOver(x, y, useDIP) == true)
				{
					return true;
				}

				if (m_mouseEventType == MouseEventType.MouseDown)
				{
					m_bHollowSymbol = false;
				}

				// Only the hollow Y-axis shapes get extra hit areas: a vertical band around the
				// hollow line and the rectangle symbol's draw data.
				if (((m_symbol != null) && (m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxis)) ||
					((m_symbol != null) && (m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxisActive)))
				{
					int l_selectionAreaWidth = 0;
					if (EP != null)
					{
						if (EP.m_majorTickStyle != null)
						{
							// The band half-width is half the major tick length of EP. For
							// example, a tick length of 7 gives 3.
							l_selectionAreaWidth = EP.m_majorTickStyle.m_iLineLength / 2;
						}
					}
					// The band is at least 2 pixels scaled by DpiXFactor. For example, a factor of
					// 1.5 raises a half-width of 1 to 3.
					if (l_selectionAreaWidth < 2 * DpiHelper.DpiXFactor)
					{
						l_selectionAreaWidth = (int)(2 * DpiHelper.DpiXFactor);
					}

					// Only x is compared, so any y matches. For example, with m_iHollowLineX = 100
					// and a half-width of 3, x from 97 to 103 is a hit.
					if (((-l_selectionAreaWidth <= (m_iHollowLineX - x)) && ((m_iHollowLineX - x) <= l_selectionAreaWidth)))
						return true;

					//Check bounds of symbol drawing
					if (ExtensionsClass.SB(O, false) && O.m_rd != null)
					{
						// Hit-tests the cached rectangle draw data. A null cache is handled by
						// IsMouseOverDrawData.
						return O.m_rd.IsMouseOverDrawData(m_drawDataRectSymbol, x, y);
					}
				}
				return false;
			}

			/// <summary>
			/// Mouse interaction.
			/// </summary>
			/// <returns>true,if changed.</returns>
			override internal bool EFC(MouseEventArgs e, MouseEventType mouseEventType, A.MB mouseArgs, bool itemMouseMove, bool mouseMovePressed, bool ignoreMouseMoveEvents)
			{
				// The old values are captured before any processing, so change detection compares
				// against the position before this event.
				double dXOld = m_dXValue;
				double dYOld = m_dYValue;

				// A marker with no owner series cannot be dragged.
				if (M == null)
				{
					return false;
				}
				// The base processing result is what gets returned, whether or not the position
				// changes.
				bool l_bOutputChanged = base.EFC(e,
					mouseEventType, mouseArgs, itemMouseMove, mouseMovePressed, ignoreMouseMoveEvents);

				// This cast requires the owner to be a SeriesBaseXY.
				Arction.WinForms.Charting.SeriesXY.SeriesBaseXY l_series = (Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)M;
				if (l_series.DP == null)
				{
					return false;
				}
				if (l_series.EP == null)
				{
					return false;
				}
				// DP and EP are refreshed from the series on every call, so a marker built without
				// an owner picks them up here.
				DP = l_series.DP;
				EP = l_series.EP;
				int xCoord, yCoord;

				// When a drag starts on a hollow Y-axis shape, the offsets added to mouse
				// positions are cleared. FCB is cleared only in AtXValue mode, and GCB is always
				// cleared.
				if (MO == MouseItemBase.ObjectMouseState.Selecting && LO == MouseItemBase.ObjectMouseState.Drag && IsHollowYAxisShape())
				{
					if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue)
					{
						FCB = 0;
					}
					GCB = 0;
				}

				if (LO == MouseItemBase.ObjectMouseState.Drag)
				{
					// The start pixel is converted back to values with MLE. X is clipped when
					// m_bClipInsideGraph is set, and the result is stored in BP for
					// ApplyDragPosition.
					GetMouseStartPosition(out xCoord, out yCoord);  //Mouse start position
					double dX;
					DP.MLE(xCoord, out dX, m_bClipInsideGraph);
					double dY;
					EP.MLE(yCoord, out dY);
					BP.X = dX;
					BP.Y = dY;

					int iYSerieIndex;
					// Only sweeping scroll mode picks a Y series index from the pixel with HLE.
					// Any other mode uses index 0.
					if (DP.m_enumScrollMode == XAxisScrollMode.Sweeping)
					{
						iYSerieIndex = DP.HLE(xCoord);
					}
					else
					{
						iYSerieIndex = 0;
					}

					A.FE l_yRangeAssigned;
					// If ILE finds no range, the first entry of RYB.A is used for index 0, or the
					// first entry of RYB.C for index 1.
					if (!DP.ILE(xCoord, iYSerieIndex, out l_yRangeAssigned))
					{
						if ((iYSerieIndex == 0) && (0 < DP.RYB.A.Count))
						{
							l_yRangeAssigned = DP.RYB.A[0];
						}
						else if ((iYSerieIndex == 1) && (0 < DP.RYB.C.Count))
						{
							l_yRangeAssigned = DP.RYB.C[0];
						}
					}
					// Without a range the position is left unchanged. NO is raised only when MO
					// and LO differ.
					if (A.FE.M(l_yRangeAssigned, null))
					{
						NO |= !(MO == LO);
						return l_bOutputChanged;
					}

					// The A and C bounds of the range become the view X limits used when a
					// freeform series is snapped.
					ApplyDragPosition(l_yRangeAssigned.A, l_yRangeAssigned.C);
					// Equals treats NaN as equal to NaN, so moving from NaN to NaN is not a
					// change. Hidden markers never raise PositionChanged.
					if ((!m_dXValue.Equals(dXOld) || !m_dYValue.Equals(dYOld)) && m_bVisible == true)
					{
						UInt32 l_uiCommandID = 0;
						bool CancelRendering = false;

						if (PositionChanged != null)
						{
							PositionChangedSeriesEventMarkerEventArgs args = new PositionChangedSeriesEventMarkerEventArgs();
							args.CancelRendering = CancelRendering;
							args.Marker = this;
							args.X = m_dXValue;
							args.Y = m_dYValue;
							PositionChanged(this, args);
							CancelRendering = args.CancelRendering;
						}

						if (CancelRendering)
						{
							l_uiCommandID |= 0x8000;
						}
						NO |= (CancelRendering == false);

						if (LO == ObjectMouseState.Drag)
						{
							//Enforce reassembling of curves for visible items so we can catch mouse movements that occur slowly both ways (dragg back and forth)
							NO = true;
						}
					}
					else
					{
						// If nothing changed, a redraw is flagged only when MO and LO differ.
						NO |= !(MO == LO);
					}
				}

				return l_bOutputChanged;
			}

			/// <summary>
			/// BP holds the dragged values. The direct AtXValue and AtYValue copies run first, and
			/// snapping below then overwrites whichever coordinate its mode owns.
			/// </summary>
			private void ApplyDragPosition(double viewMinimumX, double viewMaximumX)
			{
				if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue)
				{
					m_dXValue = BP.X;
				}
				if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
				{
					m_dYValue = BP.Y;
				}
				//Adapt live data.
				if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints ||
					m_enumVertPosition == SeriesEventMarkerVerticalPosition.TrackSeries)
				{
					// Freeform series are searched in pixel space. The search flag is true only in
					// AtXValue mode.
					if (M is Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries)
					{
						Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries l_serie = M as Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries;

						LineSeriesCoordinateSolveResult l_yOnSerieLine = SolveFreeformPoint(viewMinimumX, viewMaximumX, l_serie, m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue);
						if (l_yOnSerieLine.SolveStatus == LineSeriesSolveStatus.OK)
						{
							// MinIndex indexes m_aPoints or m_aPointsWithErrors, depending on
							// m_pointsType.
							if (l_serie.m_pointsType == PointsType.Points)
							{
								if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
								{
									m_dXValue = l_serie.m_aPoints[l_yOnSerieLine.MinIndex].X;
								}
								if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.TrackSeries)
								{
									m_dYValue = l_serie.m_aPoints[l_yOnSerieLine.MinIndex].Y;
								}
							}
							else
							{
								if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
								{
									m_dXValue = l_serie.m_aPointsWithErrors[l_yOnSerieLine.MinIndex].X;
								}

								if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.TrackSeries)
								{
									m_dYValue = l_serie.m_aPointsWithErrors[l_yOnSerieLine.MinIndex].Y;
								}
							}
						}
					}
					else if (M is A.KI)
					{
						int l_indexSample = -1;
						A.KI line = M as A.KI;
						// For sample data the next sample replaces NAE's index only when it is
						// strictly closer. For example, BP.X = 2.6 with samples at 2 and 3 gives
						// distances 0.6 and 0.4, so the next sample wins, and a tie keeps the
						// first.
						if (M is Arction.WinForms.Charting.SeriesXY.SampleDataSeries)
						{
							Arction.WinForms.Charting.SeriesXY.SampleDataSeries serie = M as Arction.WinForms.Charting.SeriesXY.SampleDataSeries;
							l_indexSample = serie.NAE(BP.X);
							if (l_indexSample + 1 < serie.NZ)
							{
								double distance0 = Math.Abs(BP.X - line.DHC(l_indexSample + 1));
								if (distance0 < Math.Abs(BP.X - line.DHC(l_indexSample)))
								{
									l_indexSample++;
								}
							}
						}
						else
						{
							// Other KI series find their index with WAE, using the result of FHC.
							l_indexSample = Arction.WinForms.Charting.SeriesXY.SeriesBaseXY.WAE(line, BP.X, line.FHC());
						}
						// A negative index means no sample was found, and the values set above are
						// kept.
						if (0 <= l_indexSample)
						{
							if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
							{
								m_dXValue = line.DHC(l_indexSample);
							}
							if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.TrackSeries)
							{
								m_dYValue = line.EHC(l_indexSample);
							}
						}
					}
				}
			}

			/// <summary>
			/// The result starts as NoPointsFound, with MinIndex set to -1 and float.MinValue
			/// coordinates. Only a successful TXD search fills it in.
			/// </summary>
			private LineSeriesCoordinateSolveResult SolveFreeformPoint(double viewMinimumX, double viewMaximumX,
				Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries l_serie, bool useNearestSlightlyOnTheLeftOfpoints)
			{
				LineSeriesCoordinateSolveResult l_yOnSerieLine = new LineSeriesCoordinateSolveResult();
				l_yOnSerieLine.CoordBottom =
				l_yOnSerieLine.CoordTop = float.MinValue;
				l_yOnSerieLine.MinIndex = -1;
				l_yOnSerieLine.NearestX = float.MinValue;
				l_yOnSerieLine.PointCount = 0;
				l_yOnSerieLine.SolveStatus = LineSeriesSolveStatus.NoPointsFound;

				double l_closestPointX = double.MinValue;
				double l_closestPointY = double.MinValue;
				int l_minIndex = -1;

				int iPixelX, iPixelY;

				/*
				 *	In case XValue or YValue are non-finite double values, use the original mouse position instead.
				 */
				if (CP)
				{
					if (!ChartTools.IB(BP.X) && !ChartTools.IB(BP.Y))
					{
						iPixelX = (int)l_serie.DP.XMD(BP.X, viewMinimumX, viewMaximumX);
						iPixelY = (int)l_serie.EP.ValueToCoord(BP.Y);
					}
					else
					{
						iPixelX = NE + SO;
						iPixelY = OE + TO;
					}
				}
				else
				{
					//Does not support is values are NaN or non finite
					iPixelX = (int)l_serie.DP.XMD(m_dXValue, viewMinimumX, viewMaximumX);
					iPixelY = (int)l_serie.EP.ValueToCoord(m_dYValue);
				}
				// On success the found Y value is converted to a pixel. CoordTop and CoordBottom
				// match because there is a single point, and NearestX is the point's X pixel.
				if (l_serie.TXD(iPixelX, iPixelY,
					out l_closestPointX, out l_closestPointY, out l_minIndex, false, useNearestSlightlyOnTheLeftOfpoints))
				{
					l_yOnSerieLine.CoordBottom =
					l_yOnSerieLine.CoordTop = l_serie.EP.ValueToCoord(l_closestPointY);
					l_yOnSerieLine.MinIndex = l_minIndex;
					l_yOnSerieLine.NearestX = l_serie.DP.XMD(l_closestPointX, viewMinimumX, viewMaximumX);
					l_yOnSerieLine.PointCount = 1;
					l_yOnSerieLine.SolveStatus = LineSeriesSolveStatus.OK;
				}
				return l_yOnSerieLine;
			}

			/// <summary>
			/// Gives the pixel a drag starts from. In CP mode it is the sum of NE, FCB and SO, and
			/// of OE, GCB and TO, with FCB and GCB truncated to int.
			/// </summary>
			internal void GetMouseStartPosition(out int xCoord, out int yCoord)
			{
				if (CP)
				{
					xCoord = NE + (int)FCB + SO;
					yCoord = OE + (int)GCB + TO;
				}
				else
				{
					// Copy mouse operation (state and position).
					xCoord = (int)DP.XMD(m_dXValue, false);
					yCoord = (int)EP.XMD(m_dYValue);
				}
			}

			protected override void SetItemDragPosition(int x, int y, bool FinalPosition)
			{
				// Nothing happens unless O passes SB and has an XY view.
				if (ExtensionsClass.SB(O, false) && O.m_viewXY != null)
				{
					ViewXY vm = O.m_viewXY;
					// DP and EP are filled from the series when missing. The method stops if the
					// series still lacks either one.
					if ((DP == null) || (EP == null))
					{
						// Object has not been initialized correctly.  
						if (M is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)
						{
							Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series = M as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY;
							DP = series.DP;
							EP = series.EP;
							if (DP == null)
							{
								return;
							}
							if (EP == null)
							{
								return;
							}
						}
					}
					if ((DP != null) && (EP != null))
					{
						double dX;
						// FCB is added to x before conversion, and X is clipped when
						// m_bClipInsideGraph is set.
						DP.MLE(x + (int)FCB, out dX, m_bClipInsideGraph);
						int yClipped = y + (int)GCB;
						// With clipping on, y is clamped between the top margin and O.at minus the
						// bottom margin. For example, a top of 20, O.at of 400 and a bottom of 30
						// give a range of 20 to 370.
						if (m_bClipInsideGraph)
						{
							if (yClipped < vm.m_iMarginTop)
							{
								yClipped = vm.m_iMarginTop;
							}
							else if (O.at - vm.m_iMarginBottom < yClipped)
							{
								yClipped = O.at - vm.m_iMarginBottom;
							}
						}
						double dY;
						EP.MLE(yClipped, out dY);

						// BP is replaced, not edited in place, with the converted value pair.
						BP = new PointDouble2D(dX, dY);
					}
				}
			}

			/// <summary>
			/// Get event marker owner series.
			/// </summary>
			public Arction.WinForms.Charting.SeriesXY.SeriesBaseXY GetOwnerSeries()
			{
				// A null owner returns null. An owner that is not a SeriesBaseXY throws
				// InvalidCastException.
				return (Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)this.M;
			}

			/// <summary>
			/// Solve target geometry location.
			/// </summary>
			internal bool SolvePosition(LightningChartUltimate.OC solveTrackingPoint, ViewXY vm, Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series, AxisX x, double viewXMinimum, double viewXMaximum, int iYSerieIndex, int iXSerieIndex, int startSampleIndex, float minViewX, float maxViewX, float MainMinY, float MainHeight, double highlightSpacingPixelsX, double visibleSamplesRangeX_Minimum, double visibleSamplesRangeXMaximum, bool needCalcRecords, ref bool variableSpacingSamplesFound, ref bool pointsCountingTooBig, out bool isFilledShape, out float xCoord, out float yCoord, out float yCoordBottom)
			{
				// The outputs are preset to float.MinValue, so a false return leaves sentinel
				// coordinates.
				isFilledShape = false;
				xCoord = yCoord = yCoordBottom = float.MinValue;


				/*
				 * Validate, assume all good.
				 */
				if (!m_bVisible)
				{
					// Hidden markers are not laid out.
					return false;
				}
				if (series.DP != x)  //Marker must be asssigned to a view with series x being attached.
				{
					return false;
				}
				// X must pass the IB check. Y is checked only in AtYValue mode, because the other
				// modes derive Y elsewhere.
				if (ChartTools.IB(m_dXValue) ||
					(m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue && ChartTools.IB(m_dYValue)))
				{
					return false;
				}
				// The marker X must pass the KME test for this axis and Y series index.
				if (!Arction.WinForms.Charting.Axes.AxisX.KME(x, iYSerieIndex, m_dXValue, true))
				{
					return false;
				}

				DP = series.DP;
				EP = series.EP;

				// pointFound starts as NoPointsFound, so the Y tracking stage knows whether
				// snapping has already found a point.
				LineSeriesCoordinateSolveResult pointFound = new LineSeriesCoordinateSolveResult();
				pointFound.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				pointFound.CoordTop = float.MinValue;
				pointFound.CoordBottom = float.MinValue;
				pointFound.NearestX = float.MinValue;

				bool useClosestNodeFound = false;

				/*
				 * XValue assignment
				 */
				if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
				{
					double closestX = 0;
					// Freeform series snap through the pixel search, with the search flag false.
					if (M is Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries)
					{
						pointFound = SolveFreeformPoint(viewXMinimum, viewXMaximum, (Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries)M, false);
					}
					else
					{
						int iClosestSampleIndex = 0;
						pointFound = new LineSeriesCoordinateSolveResult();
						if (M is A.KI)
						{
							A.KI line = (A.KI)M;

							/*
							 * Optimized for sampled data sets
							 */
							if (M is Arction.WinForms.Charting.SeriesXY.SampleDataSeries)
							{
								Arction.WinForms.Charting.SeriesXY.SampleDataSeries l_serieSS = (Arction.WinForms.Charting.SeriesXY.SampleDataSeries)M;
								// Uses the same nearest-sample rule as ApplyDragPosition: the next
								// sample is taken only when it is strictly closer.
								iClosestSampleIndex = l_serieSS.NAE(m_dXValue);
								if (iClosestSampleIndex + 1 < l_serieSS.NZ)
								{
									double distance0 = Math.Abs(m_dXValue - line.DHC(iClosestSampleIndex + 1));
									if (distance0 < Math.Abs(m_dXValue - line.DHC(iClosestSampleIndex)))
									{
										iClosestSampleIndex++;
									}
								}
							}
							else
							{
								iClosestSampleIndex = Arction.WinForms.Charting.SeriesXY.SeriesBaseXY.WAE(line, m_dXValue, line.FHC());
							}
							if (0 <= iClosestSampleIndex)
							{
								closestX = line.DHC(iClosestSampleIndex);
								// Top and bottom both get the sample's Y pixel.
								pointFound.CoordTop = pointFound.CoordBottom = EP.XMD(line.EHC(iClosestSampleIndex));
							}
							else
							{
								pointFound.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
							}
						}
						if (0 <= iClosestSampleIndex)
						{
							pointFound.MinIndex = iClosestSampleIndex;
							pointFound.NearestX = x.XMD(closestX, viewXMinimum, viewXMaximum);
							pointFound.PointCount = 1;
							pointFound.SolveStatus = LineSeriesSolveStatus.OK;
						}
						else
						{
							// If no sample can be snapped to, the marker is not drawn.
							return false;
						}
					}

					// The snapped pixel is used only when iYSerieIndex is 0 and iXSerieIndex is 1.
					// In every other case LLE positions the X value.
					if (pointFound.SolveStatus == LineSeriesSolveStatus.OK && iYSerieIndex == 0 && iXSerieIndex == 1)
					{
						xCoord = pointFound.NearestX;

						// Without clipping the marker always passes. With clipping it passes if,
						// in None scroll mode, xCoord lies in [minViewX, maxViewX), or if the
						// symbol's half-width overlaps that range. For example, a range of 50 to
						// 500 with width 10 accepts 46, because 46 + 5 = 51.
						if (!m_bClipInsideGraph || (
							(x.m_enumScrollMode == XAxisScrollMode.None &&
							minViewX <= xCoord && xCoord < maxViewX) ||
							(minViewX <= (xCoord + (SymbolData.A / 2)) &&
							(xCoord - (SymbolData.A / 2)) <= maxViewX)))
						{
							// In CP mode BP.X takes the snapped data X, so the next drag starts
							// from the point the marker snapped to.
							if (CP)
							{
								if (M is Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries)
								{
									Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries l_serieFree = (Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries)M;
									if (l_serieFree.m_pointsType == PointsType.Points)
									{
										BP.X = l_serieFree.m_aPoints[pointFound.MinIndex].X;
									}
									else
									{
										BP.X = l_serieFree.m_aPointsWithErrors[pointFound.MinIndex].X;
									}
								}
								else
								{
									BP.X = closestX;
								}
							}
						}
						else
						{
							// A snapped marker outside the view is not drawn.
							return false;
						}
					}
					else
					{
						xCoord = (float)x.LLE(viewXMinimum, visibleSamplesRangeX_Minimum, visibleSamplesRangeXMaximum, m_dXValue, highlightSpacingPixelsX, startSampleIndex, minViewX, maxViewX);
					}
				}
				else
				{
					xCoord = (float)x.LLE(viewXMinimum, visibleSamplesRangeX_Minimum, visibleSamplesRangeXMaximum, m_dXValue, highlightSpacingPixelsX, startSampleIndex, minViewX, maxViewX);
				}

				/*
				 * YValue assignment
				 */
				
				bool foundSeriesIsITrackable = series is ITrackable;
				bool foundSeriesIsHighLowSeriesBase = series is HighLowSeriesBase;
				// Y depends only on the vertical mode. Modes not handled below fall back to the
				// plot centre.
				switch (m_enumVertPosition)
				{
					case SeriesEventMarkerVerticalPosition.TrackSeries:
						if (series is Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries)
						{
							Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries l_serieFree = (Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries)series;
							// True only for AtXValue on a freeform series with a visible line and
							// a hollow Y-axis symbol. It is passed as the search flag.
							bool tryInterPolatePointInCaseOnePointLine = m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue &&
								l_serieFree.m_bLineVisible &&
								m_symbol != null &&
								(m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxis || m_symbol.m_enumShape == SeriesMarkerPointShape.HollowYAxisActive) ? true : false;

							//Find out if yValue exists on drawn lines.
							if (pointFound.SolveStatus != LineSeriesSolveStatus.OK)
							{
								// A point already found by X snapping is reused rather than
								// searched for again.
								pointFound = SolveFreeformPoint(viewXMinimum, viewXMaximum,
									(Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries)series, tryInterPolatePointInCaseOnePointLine);
							}
							if (pointFound.SolveStatus == LineSeriesSolveStatus.OK)
							{
								if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
								{
									xCoord = pointFound.NearestX;
								}
								yCoord = pointFound.CoordTop;
							}
						}
						else if (foundSeriesIsITrackable)
						{
							// Tracking happens only when clipping is off or the X value is inside
							// the view range. Otherwise the last tracked Y is kept.
							if (!m_bClipInsideGraph || (m_dXValue >= viewXMinimum && m_dXValue <= viewXMaximum))
							{
								if (useClosestNodeFound == false)
									pointFound = solveTrackingPoint(xCoord, iYSerieIndex, -1);
								if (pointFound.SolveStatus == LineSeriesSolveStatus.OK)
								{
									// High-low series use the top. Other series use the midpoint;
									// for example, a top of 120 and a bottom of 180 give 150.
									if (foundSeriesIsHighLowSeriesBase)
									{
										// Use high value also.
										yCoord = pointFound.CoordTop;
									}
									else
									{
										yCoord = (pointFound.CoordTop + pointFound.CoordBottom) / 2.0f;
									}

									m_fCoordBottom = yCoord;
								}
							}
							else
							{
								yCoord = m_fCoordBottom;
							}

							// When records are requested, a tracked series sets
							// variableSpacingSamplesFound.
							if (needCalcRecords)
							{
								variableSpacingSamplesFound = true;
							}
						}
						else
						{
							// Series that are neither freeform nor ITrackable cannot be tracked.
							// The coordinates fall to 0 and pointsCountingTooBig is set.
							yCoord = yCoordBottom = 0;
							xCoord = 0;
							pointsCountingTooBig = true;
						}


						// On point-line series the hollow Y-axis shapes are realigned to the data
						// after tracking.
						if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase && IsHollowYAxisShape() == true)
						{
							//Adjust hollow marker y-position to align to data.

							if (pointFound.SolveStatus != LineSeriesSolveStatus.OK && !(series is Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries))
							{
								// Marker should snap to actual data.
								pointFound = solveTrackingPoint(xCoord, iYSerieIndex, -1);
							}
							if (pointFound.SolveStatus == LineSeriesSolveStatus.OK)
							{
								// SnapToPoints keeps the found point's X pixel, and other modes
								// keep the computed X.
								float l_resultX = (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints) ?
									pointFound.NearestX : xCoord;  //Mind point data exactly.
								xCoord = l_resultX;

								if (series is Arction.WinForms.Charting.SeriesXY.HighLowSeriesBase)
								{
									float pointX = l_resultX;
									// MZC updates pointX, yCoord and yCoordBottom by reference,
									// and the bottom value then becomes the marker Y.
									O.MZC(series as Arction.WinForms.Charting.SeriesXY.HighLowSeriesBase, ref pointX, pointFound, true, ref yCoord, ref yCoordBottom, viewXMinimum, viewXMaximum);
									yCoord = yCoordBottom;
									isFilledShape = (yCoordBottom == yCoord) ? false : true;
								}
								else if (series is Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries)
								{
									yCoord = pointFound.CoordBottom;
								}
								else
								{
									//X marker must snap to actual data.
									float pointX = l_resultX;
									// For other point-line series, MZC returns the Y pixel
									// directly.
									yCoord = O.MZC(series as Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase, ref pointX, pointFound, (m_enumVertPosition == SeriesEventMarkerVerticalPosition.TrackSeries), viewXMinimum, viewXMaximum);
								}
							}
						}
						break;
					case SeriesEventMarkerVerticalPosition.AtYValue:
						// The stored Y value is converted to a pixel through EP.
						yCoord = (float)EP.XMD(m_dYValue);
						break;
					case SeriesEventMarkerVerticalPosition.ZeroLevel:
						// The marker sits at the pixel of Y value 0.
						yCoord = (float)EP.XMD(0d);
						break;
					case SeriesEventMarkerVerticalPosition.YAxisTop:
						yCoord = MainMinY;
						break;
					case SeriesEventMarkerVerticalPosition.YAxisCenter:
						// The marker sits at the plot centre. For example, MainMinY 40 and
						// MainHeight 300 give 190.
						yCoord = MainMinY + MainHeight / 2;
						break;
					case SeriesEventMarkerVerticalPosition.YAxisBottom:
						// The marker sits at the plot bottom. With the same numbers this gives
						// 340.
						yCoord = MainMinY + MainHeight;
						break;
					default:
						yCoord = MainMinY + MainHeight / 2;
						break;
				}

				if (CP)
				{
					// In CP mode, Y comes from BP for AtYValue and for series that cannot be
					// tracked, so a dragged Y is kept.
					if ((!foundSeriesIsITrackable && !(series is Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries)) ||
						m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
					{
						yCoord = (float)EP.XMD(BP.Y);
					}
				}
				else
				{
					// Copy mouse operation (state and position).
					double dX;
					// Outside CP, BP is rebuilt from the final pixels before the offset is added,
					// so BP holds the position without the offset.
					x.MLE((int)xCoord, out dX, m_bClipInsideGraph);
					double dY;
					EP.MLE(yCoord, out dY);
					BP = new PointDouble2D(dX, dY);
				}

				/*
				 * Calculate coordinate with event marker offset applied.
				 */
				if (m_offset != null)
				{
					// The pixel offset is added last and shifts the top and bottom Y equally.
					xCoord = xCoord + m_offset.m_iX;
					yCoord = yCoord + m_offset.m_iY;
					yCoordBottom = yCoordBottom + m_offset.m_iY;
				}

				// NO is cleared only after a successful solve.
				NO = false;
				return true;
			}			

			/// <summary>
			/// Get type name.
			/// </summary>
			public override string ToString()
			{
				return "";
			}

			#endregion

			#region Microsoft Property Browser support

			/// <summary>
			/// Vertical position.
			/// </summary>
			[Description("Vertical position.")]
			[DefaultValue(SeriesEventMarkerVerticalPosition.AtYValue)]
			public SeriesEventMarkerVerticalPosition VerticalPosition
			{
				get
				{
					return m_enumVertPosition;
				}
				set
				{
					// TrackSeries is refused when the owner is neither ITrackable nor a freeform
					// series. An informational message is reported through GJC and the old mode is
					// kept. A null owner accepts any mode.
					if ((M != null) && !(M is Arction.WinForms.Charting.SeriesXY.ITrackable) && !(M is Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries))
					{
						if (value == SeriesEventMarkerVerticalPosition.TrackSeries)
						{
							//Not allowed. Do not process.
							if (ExtensionsClass.SB(O, false))
							{
								O.GJC(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, A.HM.C(2199), "");
							}
							return;
						}
					}

					m_enumVertPosition = value;

					// Switching to AtYValue in CP mode resynchronises BP with the stored values
					// before the next drag.
					if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
					{
						if (CP)
						{
							BP = new PointDouble2D(m_dXValue, m_dYValue);
						}
						m_cursorDragging = Cursors.SizeAll;
					}
					else
					{
						m_cursorDragging = MouseCursors.SizeWE;
					}

					// WEC runs after every accepted assignment, even when the mode is unchanged.
					WEC(this, this);
				}
			}

			/// <summary>
			/// Horizontal position.
			/// </summary>
			[Description("Horizontal position.")]
			[DefaultValue(SeriesEventMarkerHorizontalPosition.SnapToPoints)]
			public SeriesEventMarkerHorizontalPosition HorizontalPosition
			{
				get
				{
					return m_enumHorizPosition;
				}
				set
				{
					// Any value is accepted. Because both setters assign the drag cursor,
					// whichever setter runs last decides it.
					m_enumHorizPosition = value;
					// AtXValue gives the SizeAll cursor. Other modes give SizeWE.
					if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue)
					{
						if (CP)
						{
							BP = new PointDouble2D(m_dXValue, m_dYValue);
						}
						m_cursorDragging = Cursors.SizeAll;
					}
					else
					{
						m_cursorDragging = MouseCursors.SizeWE;
					}
					WEC(this, this);
				}
			}

			/// <summary>
			/// X value of marker.
			/// </summary>
			[DefaultValue(typeof(double), "0")]
			[Description("X value of marker.")]
			public double XValue
			{
				get
				{
					return m_dXValue;
				}
				set
				{
					bool dValueChanged = false;
					// Equals treats NaN as equal to NaN. The value is stored either way, but only
					// a real change fires the event.
					if (!m_dXValue.Equals(value))
					{
						dValueChanged = true;
					}

					m_dXValue = value;

					// In CP mode BP.X follows the new value, so drags start from it.
					if (CP)
					{
						BP.X = m_dXValue;
					}

					if (dValueChanged)
					{
						UInt32 l_uiCommandID = 0;
						bool CancelRendering = false;
						// A handler may set CancelRendering. It is read back after the call.
						if (PositionChanged != null)
						{
							PositionChangedSeriesEventMarkerEventArgs args = new PositionChangedSeriesEventMarkerEventArgs();
							args.CancelRendering = CancelRendering;
							args.Marker = this;
							args.X = m_dXValue;
							args.Y = m_dYValue;
							PositionChanged(this, args);
							CancelRendering = args.CancelRendering;
						}

						if (CancelRendering)
						{
							// A cancelled rendering sets bit 0x8000 in the command id passed to
							// WEC.
							l_uiCommandID |= 0x8000;
						}
						WEC(this, this, l_uiCommandID);
					}
				}
			}

			/// <summary>
			/// Y value of marker.
			/// </summary>
			[DefaultValue(typeof(double), "0")]
			[Description("Y value of marker.")]
			public double YValue
			{
				get
				{
					return m_dYValue;
				}
				set
				{
					bool dValueChanged = false;
					// Same rule as XValue: a NaN to NaN assignment does not count as a change.
					if (!m_dYValue.Equals(value))
					{
						dValueChanged = true;
					}

					m_dYValue = value;

					// In CP mode BP.Y follows the new value.
					if (CP)
					{
						BP.Y = m_dYValue;
					}

					if (dValueChanged)
					{
						UInt32 l_uiCommandID = 0;
						bool CancelRendering = false;
						// The event carries both current values, not only Y.
						if (PositionChanged != null)
						{
							PositionChangedSeriesEventMarkerEventArgs args = new PositionChangedSeriesEventMarkerEventArgs();
							args.CancelRendering = CancelRendering;
							args.Marker = this;
							args.X = m_dXValue;
							args.Y = m_dYValue;
							PositionChanged(this, args);
							CancelRendering = args.CancelRendering;
						}

						if (CancelRendering)
						{
							// A cancelled rendering sets bit 0x8000 in the command id passed to
							// WEC.
							l_uiCommandID |= 0x8000;
						}
						WEC(this, this, l_uiCommandID);
					}
				}
			}
			#endregion
		}
	}
}

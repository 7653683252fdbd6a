/*
 * Builds and draws one 3D axis: its line quad, the two mouse-scale quads, the major and minor tick
 * lines, the tick labels, and the title and units texts. When VY is null, it only hands back the
 * title and units text objects already cached on the axis. Otherwise, if the axis is flagged (SD)
 * or set to blink on mouse-over, it rebuilds everything. It picks two box corners by dimension and
 * location, works out offsets and shift vectors, has ZTC derive every vertex, and stores the
 * results on axis fields before clearing SD. On every call with a view, it submits the cached line
 * objects to m_rd, draws the title and units backgrounds through OMC, and returns the cached text.
 */
using A;
using SharpDX;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using Arction.WPF.LightningChartUltimate.Axes;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WPF.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		/// <summary>
		/// Produces the axis geometry and text for one axis. The out parameters return the tick
		/// label list (RD), the units and title text objects (WD, VD) and their shadow lists (YD,
		/// XD). These are always copies of the axis fields as they stand at the end of the call, so
		/// callers see the same objects the axis keeps for later frames.
		/// </summary>
		private void CUC(Axis3DBase axis, out List<HH> axisTextStrings, out HH unitsTextObj, out List<HH> unitsTextShadows, out HH titleTextObj, out List<HH> titleTextShadows)
		{
			// With no VY view object, nothing is rebuilt or drawn; the cached title and units
			// objects are passed through as they are.
			bool flag = this.VY == null;
			if (flag)
			{
				// The label list is returned as null in this branch, even when RD still holds
				// labels from an earlier build.
				axisTextStrings = null;
				unitsTextObj = axis.WD;
				unitsTextShadows = axis.YD;
				titleTextObj = axis.VD;
				titleTextShadows = axis.XD;
			}
			else
			{
				// A rebuild happens when SD is set, or on every call while mouse interaction is on
				// with Blink highlighting. Blink mode therefore recomputes colors and geometry
				// each time, even though SD is cleared at the end.
				bool flag2 = axis.SD || (axis.m_bMouseInteraction && axis.m_mouseHighlight == MouseOverHighlight.Blink);
				if (flag2)
				{
					bool ownersMissing = axis.A == null || axis.B == null;
					if (ownersMissing)
					{
						// SetSubNodeOwners on m_view3D is called only when either owner reference
						// A or B is missing, before any geometry is built.
						axis.SetSubNodeOwners(this.m_view3D);
					}
					// MRB supplies the corner set used below; each axis location reads two of its
					// vertices (A, B, C, F, G, H, I, J) as the axis endpoints.
					GH xyzVertexes = this.VY.MRB();
					unitsTextObj = null;
					titleTextObj = null;
					unitsTextShadows = null;
					titleTextShadows = null;
					// The cached title and units objects are cleared first. If the title or units
					// turn out to be invisible, they stay null, and the drawing and output steps
					// further down see null.
					axis.VD = null;
					axis.XD = null;
					axis.WD = null;
					axis.YD = null;
					// Three new line objects replace the old ones: OD holds the axis quad, while
					// MD and ND hold the negative and positive mouse-scale quads. All three use
					// primitive kind EI.A.
					DJ line_mouse = new DJ();
					axis.OD = line_mouse;
					DJ mouse_high_scale_negative = new DJ();
					axis.MD = mouse_high_scale_negative;
					DJ mouse_high_scale_positive = new DJ();
					axis.ND = mouse_high_scale_positive;
					line_mouse.A = EI.A;
					mouse_high_scale_negative.A = EI.A;
					mouse_high_scale_positive.A = EI.A;
					// Six vertices per object form two triangles, one rectangle, filled in further
					// below.
					int vertexCountLine = 6;
					float axisLength = 0f;
					// Tick labels are rebuilt from scratch; each in-range major tick adds one
					// entry to RD.
					axis.RD.Clear();
					line_mouse.B = new EE[vertexCountLine];
					mouse_high_scale_negative.B = new EE[vertexCountLine];
					mouse_high_scale_positive.B = new EE[vertexCountLine];
					// Starting colors: the axis quad takes m_axisColor, and both scale quads take
					// the drag nib color. The highlight block below may override one of them.
					int lineColorArgb = axis.m_axisColor.ToArgb();
					int mouseHighScaleNegativeColorArgb = axis.m_axisDragNib.m_color.ToArgb();
					int mouseHighScalePositiveColorArgb = axis.m_axisDragNib.m_color.ToArgb();
					bool flag3 = axis.m_mouseHighlight != MouseOverHighlight.None;
					if (flag3)
					{
						// Each highlight flag is true when either OE or PE names that part; the
						// parts are compared by value in both enums.
						bool axisXHighlight = axis.OE == Axis3DBase.C.C || axis.PE == Axis3DBase.F.C;
						bool axisYHighlight = axis.OE == Axis3DBase.C.F || axis.PE == Axis3DBase.F.F;
						bool axisZHighlight = axis.OE == Axis3DBase.C.B || axis.PE == Axis3DBase.F.B;
						bool flag4 = axis.m_mouseHighlight == MouseOverHighlight.Blink;
						if (flag4)
						{
							// QZ counts blink rebuilds; here the highlight color comes from BZ
							// instead of DefaultColors.I.
							this.QZ += 1u;
							// The X match recolors the negative scale quad. Only when it fails is
							// the Y match checked for the positive quad, so at most one scale quad
							// changes. Neither applies when PE is F.B.
							bool flag5 = axisXHighlight && axis.PE != Axis3DBase.F.B;
							if (flag5)
							{
								mouseHighScaleNegativeColorArgb = this.BZ.ToArgb();
							}
							else
							{
								bool flag6 = axisYHighlight && axis.PE != Axis3DBase.F.B;
								if (flag6)
								{
									mouseHighScalePositiveColorArgb = this.BZ.ToArgb();
								}
							}
							// The axis quad itself is recolored for the Z match, unless PE names
							// F.F or F.C.
							bool flag7 = axisZHighlight && axis.PE != Axis3DBase.F.F && axis.PE != Axis3DBase.F.C;
							if (flag7)
							{
								lineColorArgb = this.BZ.ToArgb();
							}
						}
						else
						{
							// Non-blink highlighting follows the same three rules but always uses
							// the fixed color DefaultColors.I.
							bool flag8 = axisXHighlight && axis.PE != Axis3DBase.F.B;
							if (flag8)
							{
								mouseHighScaleNegativeColorArgb = DefaultColors.I.ToArgb();
							}
							else
							{
								bool flag9 = axisYHighlight && axis.PE != Axis3DBase.F.B;
								if (flag9)
								{
									mouseHighScalePositiveColorArgb = DefaultColors.I.ToArgb();
								}
							}
							bool flag10 = axisZHighlight && axis.PE != Axis3DBase.F.F && axis.PE != Axis3DBase.F.C;
							if (flag10)
							{
								lineColorArgb = DefaultColors.I.ToArgb();
							}
						}
					}
					// For a reversed axis, the two scale colors are written crosswise. This
					// matches the swap of the DE/EE hit boxes further down, so each color stays
					// with the same hit box.
					for (int l = 0; l < vertexCountLine; l++)
					{
						line_mouse.B[l].G = lineColorArgb;
						bool bReversed = axis.m_bReversed;
						if (bReversed)
						{
							mouse_high_scale_negative.B[l].G = mouseHighScalePositiveColorArgb;
							mouse_high_scale_positive.B[l].G = mouseHighScaleNegativeColorArgb;
						}
						else
						{
							mouse_high_scale_negative.B[l].G = mouseHighScaleNegativeColorArgb;
							mouse_high_scale_positive.B[l].G = mouseHighScalePositiveColorArgb;
						}
					}
					int lineCount = 0;
					Vector3 axis_begin_or_end;
					axis_begin_or_end = default(Vector3);
					Vector3 axis_end_or_begin;
					axis_end_or_begin = default(Vector3);
					Vector3 titleDelta;
					titleDelta = default(Vector3);
					Vector3 unitsDelta;
					unitsDelta = default(Vector3);
					// x1IsBegin is never changed, so XF.O below is always called with true.
					bool x1IsBegin = true;
					float axisOffset = 0f;
					float tickLength = 0f;
					float majorTickLength = 0f;
					float tickOffset = 0f;
					float minorTickLength = 0f;
					float offsetX = 0f;
					float offsetY = 0f;
					float offsetZ = 0f;
					// Axis thickness is converted to float once; the alignment rules below shift
					// the axis by all or half of it.
					float axisThickness = (float)axis.m_dAxisThickness;
					bool titleIsOutside = false;
					bool unitsIsOutside = false;
					float titleOffsetToAxis = 0f;
					float unitsOffsetToAxis = 0f;
					// Title and units alignment and distance are read only when a title object
					// exists. Otherwise both stay "inside" with zero distance, so the title and
					// units shift vectors are zero.
					bool flag14 = axis.m_title != null;
					if (flag14)
					{
						AxisTitle3D title = axis.m_title;
						bool flag15 = title != null;
						if (flag15)
						{
							titleIsOutside = (title.Alignment == AxisTitleAlignment3D.OutsideBeginning || title.Alignment == AxisTitleAlignment3D.OutsideCenter || title.Alignment == AxisTitleAlignment3D.OutsideEnd);
							titleOffsetToAxis = (float)axis.m_title.m_dDistanceToAxis;
						}
						AxisTitle3D units = axis.m_units;
						bool flag16 = units != null;
						if (flag16)
						{
							unitsIsOutside = (units.Alignment == AxisTitleAlignment3D.OutsideBeginning || units.Alignment == AxisTitleAlignment3D.OutsideCenter || units.Alignment == AxisTitleAlignment3D.OutsideEnd);
							unitsOffsetToAxis = (float)axis.m_units.m_dDistanceToAxis;
						}
					}
					// A missing tick style leaves its length at 0, and ZTC then receives 0 for
					// that tick.
					bool flag17 = axis.m_majorTickStyle != null;
					if (flag17)
					{
						majorTickLength = (float)axis.m_majorTickStyle.m_iLineLength;
					}
					bool flag18 = axis.m_minorTickStyle != null;
					if (flag18)
					{
						minorTickLength = (float)axis.m_minorTickStyle.m_iLineLength;
					}
					// The branches below cover every dimension, location and orientation plane.
					// Each one sets the endpoints, fixed offsets, text plane, axis offset, tick
					// length and offset, and the title and units shift. A branch that tests Inside
					// for the full-thickness shift calls BUC with Inside; one that tests Outside
					// calls AUC with Outside.
					Plane3D axisTextPlane = Plane3D.XY;
					bool flag19 = axis.m_dimension == AxisDimension3D.X;
					if (flag19)
					{
						// X axis: its length is the view's X extent, and the Y and Z of each tick
						// come from the begin corner; X is filled per tick later.
						AxisX3D axisX = axis as AxisX3D;
						axisLength = this.VY.m_dimensions.m_fX;
						bool flag20 = axisX.m_location == AxisXLocation3D.TopFront;
						if (flag20)
						{
							axis_begin_or_end = xyzVertexes.A;
							axis_end_or_begin = xyzVertexes.B;
							offsetY = xyzVertexes.A.Y;
							offsetZ = xyzVertexes.A.Z;
							// XY orientation with Inside alignment shifts the axis by the full
							// thickness; AtCorner shifts it by half; Outside leaves it at 0. For
							// example, a thickness of 4 gives -4, -2 or 0.
							bool flag21 = axisX.m_orientationPlane == World3DPlane.XY;
							if (flag21)
							{
								axisTextPlane = Plane3D.XY;
								bool flag22 = axis.m_alignment == AxisAlignment3D.Inside;
								if (flag22)
								{
									axisOffset = -axisThickness;
								}
								else
								{
									bool flag23 = axis.m_alignment == AxisAlignment3D.AtCorner;
									if (flag23)
									{
										axisOffset = -axisThickness / 2f;
									}
								}
								// BUC returns the tick length and tick offset for this placement
								// through its out parameters.
								this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
								// Outside text moves up by the distance and inside text moves
								// down. For example, a distance of 10 gives (0, 10, 0) or (0, -10,
								// 0).
								bool flag24 = titleIsOutside;
								if (flag24)
								{
									titleDelta = new Vector3(0f, titleOffsetToAxis, 0f);
								}
								else
								{
									titleDelta = new Vector3(0f, -titleOffsetToAxis, 0f);
								}
								bool flag25 = unitsIsOutside;
								if (flag25)
								{
									unitsDelta = new Vector3(0f, unitsOffsetToAxis, 0f);
								}
								else
								{
									unitsDelta = new Vector3(0f, -unitsOffsetToAxis, 0f);
								}
							}
							else
							{
								// Any orientation other than XY puts the text in the XZ plane. The
								// Outside alignment takes the thickness shift here, and the title
								// and units move along Z, negative when outside.
								axisTextPlane = Plane3D.XZ;
								bool flag26 = axis.m_alignment == AxisAlignment3D.Outside;
								if (flag26)
								{
									axisOffset = -axisThickness;
								}
								else
								{
									bool flag27 = axis.m_alignment == AxisAlignment3D.AtCorner;
									if (flag27)
									{
										axisOffset = -axisThickness / 2f;
									}
								}
								this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
								bool flag28 = titleIsOutside;
								if (flag28)
								{
									titleDelta = new Vector3(0f, 0f, -titleOffsetToAxis);
								}
								else
								{
									titleDelta = new Vector3(0f, 0f, titleOffsetToAxis);
								}
								bool flag29 = unitsIsOutside;
								if (flag29)
								{
									unitsDelta = new Vector3(0f, 0f, -unitsOffsetToAxis);
								}
								else
								{
									unitsDelta = new Vector3(0f, 0f, unitsOffsetToAxis);
								}
							}
						}
						else
						{
							// TopBack uses corners G and H. In both planes, Inside alignment takes
							// the thickness shift and outside text moves in the positive
							// direction.
							bool flag30 = axisX.m_location == AxisXLocation3D.TopBack;
							if (flag30)
							{
								axis_begin_or_end = xyzVertexes.G;
								axis_end_or_begin = xyzVertexes.H;
								offsetY = xyzVertexes.G.Y;
								offsetZ = xyzVertexes.G.Z;
								bool flag31 = axisX.m_orientationPlane == World3DPlane.XY;
								if (flag31)
								{
									axisTextPlane = Plane3D.XY;
									bool flag32 = axis.m_alignment == AxisAlignment3D.Inside;
									if (flag32)
									{
										axisOffset = -axisThickness;
									}
									else
									{
										bool flag33 = axis.m_alignment == AxisAlignment3D.AtCorner;
										if (flag33)
										{
											axisOffset = -axisThickness / 2f;
										}
									}
									this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
									bool flag34 = titleIsOutside;
									if (flag34)
									{
										titleDelta = new Vector3(0f, titleOffsetToAxis, 0f);
									}
									else
									{
										titleDelta = new Vector3(0f, -titleOffsetToAxis, 0f);
									}
									bool flag35 = unitsIsOutside;
									if (flag35)
									{
										unitsDelta = new Vector3(0f, unitsOffsetToAxis, 0f);
									}
									else
									{
										unitsDelta = new Vector3(0f, -unitsOffsetToAxis, 0f);
									}
								}
								else
								{
									// In the XZ plane of TopBack, outside text moves toward +Z,
									// the opposite of TopFront's XZ case.
									axisTextPlane = Plane3D.XZ;
									bool flag36 = axis.m_alignment == AxisAlignment3D.Inside;
									if (flag36)
									{
										axisOffset = -axisThickness;
									}
									else
									{
										bool flag37 = axis.m_alignment == AxisAlignment3D.AtCorner;
										if (flag37)
										{
											axisOffset = -axisThickness / 2f;
										}
									}
									this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
									bool flag38 = titleIsOutside;
									if (flag38)
									{
										titleDelta = new Vector3(0f, 0f, titleOffsetToAxis);
									}
									else
									{
										titleDelta = new Vector3(0f, 0f, -titleOffsetToAxis);
									}
									bool flag39 = unitsIsOutside;
									if (flag39)
									{
										unitsDelta = new Vector3(0f, 0f, unitsOffsetToAxis);
									}
									else
									{
										unitsDelta = new Vector3(0f, 0f, -unitsOffsetToAxis);
									}
								}
							}
							else
							{
								// BottomFront uses corners C and F. Outside alignment takes the
								// shift, and outside text moves toward -Y, mirroring the top
								// locations.
								bool flag40 = axisX.m_location == AxisXLocation3D.BottomFront;
								if (flag40)
								{
									axis_begin_or_end = xyzVertexes.C;
									axis_end_or_begin = xyzVertexes.F;
									offsetY = xyzVertexes.C.Y;
									offsetZ = xyzVertexes.C.Z;
									bool flag41 = axisX.m_orientationPlane == World3DPlane.XY;
									if (flag41)
									{
										axisTextPlane = Plane3D.XY;
										bool flag42 = axis.m_alignment == AxisAlignment3D.Outside;
										if (flag42)
										{
											axisOffset = -axisThickness;
										}
										else
										{
											bool flag43 = axis.m_alignment == AxisAlignment3D.AtCorner;
											if (flag43)
											{
												axisOffset = -axisThickness / 2f;
											}
										}
										this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
										bool flag44 = titleIsOutside;
										if (flag44)
										{
											titleDelta = new Vector3(0f, -titleOffsetToAxis, 0f);
										}
										else
										{
											titleDelta = new Vector3(0f, titleOffsetToAxis, 0f);
										}
										bool flag45 = unitsIsOutside;
										if (flag45)
										{
											unitsDelta = new Vector3(0f, -unitsOffsetToAxis, 0f);
										}
										else
										{
											unitsDelta = new Vector3(0f, unitsOffsetToAxis, 0f);
										}
									}
									else
									{
										// BottomFront in the XZ plane: Outside shift, AUC, and
										// text toward -Z when outside.
										axisTextPlane = Plane3D.XZ;
										bool flag46 = axis.m_alignment == AxisAlignment3D.Outside;
										if (flag46)
										{
											axisOffset = -axisThickness;
										}
										else
										{
											bool flag47 = axis.m_alignment == AxisAlignment3D.AtCorner;
											if (flag47)
											{
												axisOffset = -axisThickness / 2f;
											}
										}
										this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
										bool flag48 = titleIsOutside;
										if (flag48)
										{
											titleDelta = new Vector3(0f, 0f, -titleOffsetToAxis);
										}
										else
										{
											titleDelta = new Vector3(0f, 0f, titleOffsetToAxis);
										}
										bool flag49 = unitsIsOutside;
										if (flag49)
										{
											unitsDelta = new Vector3(0f, 0f, -unitsOffsetToAxis);
										}
										else
										{
											unitsDelta = new Vector3(0f, 0f, unitsOffsetToAxis);
										}
									}
								}
								else
								{
									bool flag50 = axisX.m_location == AxisXLocation3D.BottomBack;
									if (flag50)
									{
										axis_begin_or_end = xyzVertexes.I;
										axis_end_or_begin = xyzVertexes.J;
										offsetY = xyzVertexes.I.Y;
										offsetZ = xyzVertexes.I.Z;
										bool flag51 = axisX.m_orientationPlane == World3DPlane.XY;
										if (flag51)
										{
											axisTextPlane = Plane3D.XY;
											bool flag52 = axis.m_alignment == AxisAlignment3D.Outside;
											if (flag52)
											{
												axisOffset = -axisThickness;
											}
											else
											{
												bool flag53 = axis.m_alignment == AxisAlignment3D.AtCorner;
												if (flag53)
												{
													axisOffset = -axisThickness / 2f;
												}
											}
											this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
											bool flag54 = titleIsOutside;
											if (flag54)
											{
												titleDelta = new Vector3(0f, -titleOffsetToAxis, 0f);
											}
											else
											{
												titleDelta = new Vector3(0f, titleOffsetToAxis, 0f);
											}
											bool flag55 = unitsIsOutside;
											if (flag55)
											{
												unitsDelta = new Vector3(0f, -unitsOffsetToAxis, 0f);
											}
											else
											{
												unitsDelta = new Vector3(0f, unitsOffsetToAxis, 0f);
											}
										}
										else
										{
											// BottomBack in the XZ plane: Inside alignment shifts,
											// BUC is called, and outside text moves toward +Z.
											axisTextPlane = Plane3D.XZ;
											bool flag56 = axis.m_alignment == AxisAlignment3D.Inside;
											if (flag56)
											{
												axisOffset = -axisThickness;
											}
											else
											{
												bool flag57 = axis.m_alignment == AxisAlignment3D.AtCorner;
												if (flag57)
												{
													axisOffset = -axisThickness / 2f;
												}
											}
											this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
											bool flag58 = titleIsOutside;
											if (flag58)
											{
												titleDelta = new Vector3(0f, 0f, titleOffsetToAxis);
											}
											else
											{
												titleDelta = new Vector3(0f, 0f, -titleOffsetToAxis);
											}
											bool flag59 = unitsIsOutside;
											if (flag59)
											{
												unitsDelta = new Vector3(0f, 0f, unitsOffsetToAxis);
											}
											else
											{
												unitsDelta = new Vector3(0f, 0f, -unitsOffsetToAxis);
											}
										}
									}
								}
							}
						}
					}
					else
					{
						// Y axis: its length is the view's Y extent, and the X and Z offsets come
						// from the second corner; Y is filled per tick later.
						bool flag60 = axis.m_dimension == AxisDimension3D.Y;
						if (flag60)
						{
							AxisY3D axisY = axis as AxisY3D;
							axisLength = this.VY.m_dimensions.m_fY;
							// FrontLeft runs from corner C to corner A.
							bool flag61 = axisY.m_location == AxisYLocation3D.FrontLeft;
							if (flag61)
							{
								axis_begin_or_end = xyzVertexes.C;
								axis_end_or_begin = xyzVertexes.A;
								offsetX = xyzVertexes.A.X;
								offsetZ = xyzVertexes.A.Z;
								// A ZY orientation draws the text in the XY plane with sideways
								// shifts along X; any other orientation uses the YZ plane with
								// shifts along Z.
								bool flag62 = axisY.m_orientationPlane == World3DPlane.ZY;
								if (flag62)
								{
									axisTextPlane = Plane3D.XY;
									bool flag63 = axis.m_alignment == AxisAlignment3D.Outside;
									if (flag63)
									{
										axisOffset = -axisThickness;
									}
									else
									{
										bool flag64 = axis.m_alignment == AxisAlignment3D.AtCorner;
										if (flag64)
										{
											axisOffset = -axisThickness / 2f;
										}
									}
									this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
									bool flag65 = titleIsOutside;
									if (flag65)
									{
										titleDelta = new Vector3(-titleOffsetToAxis, 0f, 0f);
									}
									else
									{
										titleDelta = new Vector3(titleOffsetToAxis, 0f, 0f);
									}
									bool flag66 = unitsIsOutside;
									if (flag66)
									{
										unitsDelta = new Vector3(-unitsOffsetToAxis, 0f, 0f);
									}
									else
									{
										unitsDelta = new Vector3(unitsOffsetToAxis, 0f, 0f);
									}
								}
								else
								{
									// FrontLeft in the YZ plane: Outside alignment shifts the
									// axis, and outside text moves toward -Z.
									axisTextPlane = Plane3D.YZ;
									bool flag67 = axis.m_alignment == AxisAlignment3D.Outside;
									if (flag67)
									{
										axisOffset = -axisThickness;
									}
									else
									{
										bool flag68 = axis.m_alignment == AxisAlignment3D.AtCorner;
										if (flag68)
										{
											axisOffset = -axisThickness / 2f;
										}
									}
									this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
									bool flag69 = titleIsOutside;
									if (flag69)
									{
										titleDelta = new Vector3(0f, 0f, -titleOffsetToAxis);
									}
									else
									{
										titleDelta = new Vector3(0f, 0f, titleOffsetToAxis);
									}
									bool flag70 = unitsIsOutside;
									if (flag70)
									{
										unitsDelta = new Vector3(0f, 0f, -unitsOffsetToAxis);
									}
									else
									{
										unitsDelta = new Vector3(0f, 0f, unitsOffsetToAxis);
									}
								}
							}
							else
							{
								// FrontRight runs from corner F to corner B. Its ZY case uses
								// Inside alignment and BUC, and outside text moves toward +X.
								bool flag71 = axisY.m_location == AxisYLocation3D.FrontRight;
								if (flag71)
								{
									axis_begin_or_end = xyzVertexes.F;
									axis_end_or_begin = xyzVertexes.B;
									offsetX = xyzVertexes.B.X;
									offsetZ = xyzVertexes.B.Z;
									bool flag72 = axisY.m_orientationPlane == World3DPlane.ZY;
									if (flag72)
									{
										axisTextPlane = Plane3D.XY;
										bool flag73 = axis.m_alignment == AxisAlignment3D.Inside;
										if (flag73)
										{
											axisOffset = -axisThickness;
										}
										else
										{
											bool flag74 = axis.m_alignment == AxisAlignment3D.AtCorner;
											if (flag74)
											{
												axisOffset = -axisThickness / 2f;
											}
										}
										this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
										bool flag75 = titleIsOutside;
										if (flag75)
										{
											titleDelta = new Vector3(titleOffsetToAxis, 0f, 0f);
										}
										else
										{
											titleDelta = new Vector3(-titleOffsetToAxis, 0f, 0f);
										}
										bool flag76 = unitsIsOutside;
										if (flag76)
										{
											unitsDelta = new Vector3(unitsOffsetToAxis, 0f, 0f);
										}
										else
										{
											unitsDelta = new Vector3(-unitsOffsetToAxis, 0f, 0f);
										}
									}
									else
									{
										// FrontRight in the YZ plane takes the same Outside/AUC
										// rule and the -Z text shift as FrontLeft.
										axisTextPlane = Plane3D.YZ;
										bool flag77 = axis.m_alignment == AxisAlignment3D.Outside;
										if (flag77)
										{
											axisOffset = -axisThickness;
										}
										else
										{
											bool flag78 = axis.m_alignment == AxisAlignment3D.AtCorner;
											if (flag78)
											{
												axisOffset = -axisThickness / 2f;
											}
										}
										this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
										bool flag79 = titleIsOutside;
										if (flag79)
										{
											titleDelta = new Vector3(0f, 0f, -titleOffsetToAxis);
										}
										else
										{
											titleDelta = new Vector3(0f, 0f, titleOffsetToAxis);
										}
										bool flag80 = unitsIsOutside;
										if (flag80)
										{
											unitsDelta = new Vector3(0f, 0f, -unitsOffsetToAxis);
										}
										else
										{
											unitsDelta = new Vector3(0f, 0f, unitsOffsetToAxis);
										}
									}
								}
								else
								{
									bool flag81 = axisY.m_location == AxisYLocation3D.BackLeft;
									if (flag81)
									{
										axis_begin_or_end = xyzVertexes.I;
										axis_end_or_begin = xyzVertexes.G;
										offsetX = xyzVertexes.G.X;
										offsetZ = xyzVertexes.G.Z;
										bool flag82 = axisY.m_orientationPlane == World3DPlane.ZY;
										if (flag82)
										{
											axisTextPlane = Plane3D.XY;
											bool flag83 = axis.m_alignment == AxisAlignment3D.Outside;
											if (flag83)
											{
												axisOffset = -axisThickness;
											}
											else
											{
												bool flag84 = axis.m_alignment == AxisAlignment3D.AtCorner;
												if (flag84)
												{
													axisOffset = -axisThickness / 2f;
												}
											}
											this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
											bool flag85 = titleIsOutside;
											if (flag85)
											{
												titleDelta = new Vector3(-titleOffsetToAxis, 0f, 0f);
											}
											else
											{
												titleDelta = new Vector3(titleOffsetToAxis, 0f, 0f);
											}
											bool flag86 = unitsIsOutside;
											if (flag86)
											{
												unitsDelta = new Vector3(-unitsOffsetToAxis, 0f, 0f);
											}
											else
											{
												unitsDelta = new Vector3(unitsOffsetToAxis, 0f, 0f);
											}
										}
										else
										{
											// BackLeft in the YZ plane uses Inside alignment and
											// BUC, and outside text moves toward +Z.
											axisTextPlane = Plane3D.YZ;
											bool flag87 = axis.m_alignment == AxisAlignment3D.Inside;
											if (flag87)
											{
												axisOffset = -axisThickness;
											}
											else
											{
												bool flag88 = axis.m_alignment == AxisAlignment3D.AtCorner;
												if (flag88)
												{
													axisOffset = -axisThickness / 2f;
												}
											}
											this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
											bool flag89 = titleIsOutside;
											if (flag89)
											{
												titleDelta = new Vector3(0f, 0f, titleOffsetToAxis);
											}
											else
											{
												titleDelta = new Vector3(0f, 0f, -titleOffsetToAxis);
											}
											bool flag90 = unitsIsOutside;
											if (flag90)
											{
												unitsDelta = new Vector3(0f, 0f, unitsOffsetToAxis);
											}
											else
											{
												unitsDelta = new Vector3(0f, 0f, -unitsOffsetToAxis);
											}
										}
									}
									else
									{
										// BackRight runs from corner J to corner H. Both its
										// planes use Inside alignment and BUC, with outside text
										// toward +X or +Z.
										bool flag91 = axisY.m_location == AxisYLocation3D.BackRight;
										if (flag91)
										{
											axis_begin_or_end = xyzVertexes.J;
											axis_end_or_begin = xyzVertexes.H;
											offsetX = xyzVertexes.H.X;
											offsetZ = xyzVertexes.H.Z;
											bool flag92 = axisY.m_orientationPlane == World3DPlane.ZY;
											if (flag92)
											{
												axisTextPlane = Plane3D.XY;
												bool flag93 = axis.m_alignment == AxisAlignment3D.Inside;
												if (flag93)
												{
													axisOffset = -axisThickness;
												}
												else
												{
													bool flag94 = axis.m_alignment == AxisAlignment3D.AtCorner;
													if (flag94)
													{
														axisOffset = -axisThickness / 2f;
													}
												}
												this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
												bool flag95 = titleIsOutside;
												if (flag95)
												{
													titleDelta = new Vector3(titleOffsetToAxis, 0f, 0f);
												}
												else
												{
													titleDelta = new Vector3(-titleOffsetToAxis, 0f, 0f);
												}
												bool flag96 = unitsIsOutside;
												if (flag96)
												{
													unitsDelta = new Vector3(unitsOffsetToAxis, 0f, 0f);
												}
												else
												{
													unitsDelta = new Vector3(-unitsOffsetToAxis, 0f, 0f);
												}
											}
											else
											{
												axisTextPlane = Plane3D.YZ;
												bool flag97 = axis.m_alignment == AxisAlignment3D.Inside;
												if (flag97)
												{
													axisOffset = -axisThickness;
												}
												else
												{
													bool flag98 = axis.m_alignment == AxisAlignment3D.AtCorner;
													if (flag98)
													{
														axisOffset = -axisThickness / 2f;
													}
												}
												this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
												bool flag99 = titleIsOutside;
												if (flag99)
												{
													titleDelta = new Vector3(0f, 0f, titleOffsetToAxis);
												}
												else
												{
													titleDelta = new Vector3(0f, 0f, -titleOffsetToAxis);
												}
												bool flag100 = unitsIsOutside;
												if (flag100)
												{
													unitsDelta = new Vector3(0f, 0f, unitsOffsetToAxis);
												}
												else
												{
													unitsDelta = new Vector3(0f, 0f, -unitsOffsetToAxis);
												}
											}
										}
									}
								}
							}
						}
						else
						{
							// Z axis: its length is the view's Z extent, and the X and Y offsets
							// come from the begin corner; Z is filled per tick later.
							bool flag101 = axis.m_dimension == AxisDimension3D.Z;
							if (flag101)
							{
								AxisZ3D axisZ = axis as AxisZ3D;
								axisLength = this.VY.m_dimensions.m_fZ;
								// TopLeft runs from corner A to corner G. A ZX orientation puts
								// the text in the XZ plane and shifts it along X; any other
								// orientation uses the YZ plane and shifts it along Y.
								bool flag102 = axisZ.m_location == AxisZLocation3D.TopLeft;
								if (flag102)
								{
									axis_begin_or_end = xyzVertexes.A;
									axis_end_or_begin = xyzVertexes.G;
									offsetX = xyzVertexes.A.X;
									offsetY = xyzVertexes.A.Y;
									bool flag103 = axisZ.m_orientationPlane == World3DPlane.ZX;
									if (flag103)
									{
										axisTextPlane = Plane3D.XZ;
										bool flag104 = axis.m_alignment == AxisAlignment3D.Outside;
										if (flag104)
										{
											axisOffset = -axisThickness;
										}
										else
										{
											bool flag105 = axis.m_alignment == AxisAlignment3D.AtCorner;
											if (flag105)
											{
												axisOffset = -axisThickness / 2f;
											}
										}
										this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
										bool flag106 = titleIsOutside;
										if (flag106)
										{
											titleDelta = new Vector3(-titleOffsetToAxis, 0f, 0f);
										}
										else
										{
											titleDelta = new Vector3(titleOffsetToAxis, 0f, 0f);
										}
										bool flag107 = unitsIsOutside;
										if (flag107)
										{
											unitsDelta = new Vector3(-unitsOffsetToAxis, 0f, 0f);
										}
										else
										{
											unitsDelta = new Vector3(unitsOffsetToAxis, 0f, 0f);
										}
									}
									else
									{
										// TopLeft in the YZ plane: Inside alignment and BUC, with
										// outside text toward +Y.
										axisTextPlane = Plane3D.YZ;
										bool flag108 = axis.m_alignment == AxisAlignment3D.Inside;
										if (flag108)
										{
											axisOffset = -axisThickness;
										}
										else
										{
											bool flag109 = axis.m_alignment == AxisAlignment3D.AtCorner;
											if (flag109)
											{
												axisOffset = -axisThickness / 2f;
											}
										}
										this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
										bool flag110 = titleIsOutside;
										if (flag110)
										{
											titleDelta = new Vector3(0f, titleOffsetToAxis, 0f);
										}
										else
										{
											titleDelta = new Vector3(0f, -titleOffsetToAxis, 0f);
										}
										bool flag111 = unitsIsOutside;
										if (flag111)
										{
											unitsDelta = new Vector3(0f, unitsOffsetToAxis, 0f);
										}
										else
										{
											unitsDelta = new Vector3(0f, -unitsOffsetToAxis, 0f);
										}
									}
								}
								else
								{
									// TopRight runs from corner B to corner H. Both planes use
									// Inside alignment and BUC; outside text moves toward +X or
									// +Y.
									bool flag112 = axisZ.m_location == AxisZLocation3D.TopRight;
									if (flag112)
									{
										axis_begin_or_end = xyzVertexes.B;
										axis_end_or_begin = xyzVertexes.H;
										offsetX = xyzVertexes.B.X;
										offsetY = xyzVertexes.B.Y;
										bool flag113 = axisZ.m_orientationPlane == World3DPlane.ZX;
										if (flag113)
										{
											axisTextPlane = Plane3D.XZ;
											bool flag114 = axis.m_alignment == AxisAlignment3D.Inside;
											if (flag114)
											{
												axisOffset = -axisThickness;
											}
											else
											{
												bool flag115 = axis.m_alignment == AxisAlignment3D.AtCorner;
												if (flag115)
												{
													axisOffset = -axisThickness / 2f;
												}
											}
											this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
											bool flag116 = titleIsOutside;
											if (flag116)
											{
												titleDelta = new Vector3(titleOffsetToAxis, 0f, 0f);
											}
											else
											{
												titleDelta = new Vector3(-titleOffsetToAxis, 0f, 0f);
											}
											bool flag117 = unitsIsOutside;
											if (flag117)
											{
												unitsDelta = new Vector3(unitsOffsetToAxis, 0f, 0f);
											}
											else
											{
												unitsDelta = new Vector3(-unitsOffsetToAxis, 0f, 0f);
											}
										}
										else
										{
											axisTextPlane = Plane3D.YZ;
											bool flag118 = axis.m_alignment == AxisAlignment3D.Inside;
											if (flag118)
											{
												axisOffset = -axisThickness;
											}
											else
											{
												bool flag119 = axis.m_alignment == AxisAlignment3D.AtCorner;
												if (flag119)
												{
													axisOffset = -axisThickness / 2f;
												}
											}
											this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
											bool flag120 = titleIsOutside;
											if (flag120)
											{
												titleDelta = new Vector3(0f, titleOffsetToAxis, 0f);
											}
											else
											{
												titleDelta = new Vector3(0f, -titleOffsetToAxis, 0f);
											}
											bool flag121 = unitsIsOutside;
											if (flag121)
											{
												unitsDelta = new Vector3(0f, unitsOffsetToAxis, 0f);
											}
											else
											{
												unitsDelta = new Vector3(0f, -unitsOffsetToAxis, 0f);
											}
										}
									}
									// BottomLeft is tested on its own after the TopRight check
									// rather than in an else chain, and it uses corners C and I.
									// If no location matches, both endpoints keep their default
									// zero vectors.
									bool flag122 = axisZ.m_location == AxisZLocation3D.BottomLeft;
									if (flag122)
									{
										axis_begin_or_end = xyzVertexes.C;
										axis_end_or_begin = xyzVertexes.I;
										offsetX = xyzVertexes.C.X;
										offsetY = xyzVertexes.C.Y;
										bool flag123 = axisZ.m_orientationPlane == World3DPlane.ZX;
										if (flag123)
										{
											axisTextPlane = Plane3D.XZ;
											bool flag124 = axis.m_alignment == AxisAlignment3D.Outside;
											if (flag124)
											{
												axisOffset = -axisThickness;
											}
											else
											{
												bool flag125 = axis.m_alignment == AxisAlignment3D.AtCorner;
												if (flag125)
												{
													axisOffset = -axisThickness / 2f;
												}
											}
											this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
											bool flag126 = titleIsOutside;
											if (flag126)
											{
												titleDelta = new Vector3(-titleOffsetToAxis, 0f, 0f);
											}
											else
											{
												titleDelta = new Vector3(titleOffsetToAxis, 0f, 0f);
											}
											bool flag127 = unitsIsOutside;
											if (flag127)
											{
												unitsDelta = new Vector3(-unitsOffsetToAxis, 0f, 0f);
											}
											else
											{
												unitsDelta = new Vector3(unitsOffsetToAxis, 0f, 0f);
											}
										}
										else
										{
											// BottomLeft in the YZ plane: Outside alignment and
											// AUC, with outside text toward -Y.
											axisTextPlane = Plane3D.YZ;
											bool flag128 = axis.m_alignment == AxisAlignment3D.Outside;
											if (flag128)
											{
												axisOffset = -axisThickness;
											}
											else
											{
												bool flag129 = axis.m_alignment == AxisAlignment3D.AtCorner;
												if (flag129)
												{
													axisOffset = -axisThickness / 2f;
												}
											}
											this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
											bool flag130 = titleIsOutside;
											if (flag130)
											{
												titleDelta = new Vector3(0f, -titleOffsetToAxis, 0f);
											}
											else
											{
												titleDelta = new Vector3(0f, titleOffsetToAxis, 0f);
											}
											bool flag131 = unitsIsOutside;
											if (flag131)
											{
												unitsDelta = new Vector3(0f, -unitsOffsetToAxis, 0f);
											}
											else
											{
												unitsDelta = new Vector3(0f, unitsOffsetToAxis, 0f);
											}
										}
									}
									// BottomRight uses corners F and J. The ZX case uses Inside
									// alignment and BUC, while the YZ case uses Outside alignment
									// and AUC.
									bool flag132 = axisZ.m_location == AxisZLocation3D.BottomRight;
									if (flag132)
									{
										axis_begin_or_end = xyzVertexes.F;
										axis_end_or_begin = xyzVertexes.J;
										offsetX = xyzVertexes.F.X;
										offsetY = xyzVertexes.F.Y;
										bool flag133 = axisZ.m_orientationPlane == World3DPlane.ZX;
										if (flag133)
										{
											axisTextPlane = Plane3D.XZ;
											bool flag134 = axis.m_alignment == AxisAlignment3D.Inside;
											if (flag134)
											{
												axisOffset = -axisThickness;
											}
											else
											{
												bool flag135 = axis.m_alignment == AxisAlignment3D.AtCorner;
												if (flag135)
												{
													axisOffset = -axisThickness / 2f;
												}
											}
											this.BUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Inside);
											bool flag136 = titleIsOutside;
											if (flag136)
											{
												titleDelta = new Vector3(titleOffsetToAxis, 0f, 0f);
											}
											else
											{
												titleDelta = new Vector3(-titleOffsetToAxis, 0f, 0f);
											}
											bool flag137 = unitsIsOutside;
											if (flag137)
											{
												unitsDelta = new Vector3(unitsOffsetToAxis, 0f, 0f);
											}
											else
											{
												unitsDelta = new Vector3(-unitsOffsetToAxis, 0f, 0f);
											}
										}
										else
										{
											axisTextPlane = Plane3D.YZ;
											bool flag138 = axis.m_alignment == AxisAlignment3D.Outside;
											if (flag138)
											{
												axisOffset = -axisThickness;
											}
											else
											{
												bool flag139 = axis.m_alignment == AxisAlignment3D.AtCorner;
												if (flag139)
												{
													axisOffset = -axisThickness / 2f;
												}
											}
											this.AUC(axis, out tickLength, out tickOffset, AxisAlignment3D.Outside);
											bool flag140 = titleIsOutside;
											if (flag140)
											{
												titleDelta = new Vector3(0f, -titleOffsetToAxis, 0f);
											}
											else
											{
												titleDelta = new Vector3(0f, titleOffsetToAxis, 0f);
											}
											bool flag141 = unitsIsOutside;
											if (flag141)
											{
												unitsDelta = new Vector3(0f, -unitsOffsetToAxis, 0f);
											}
											else
											{
												unitsDelta = new Vector3(0f, unitsOffsetToAxis, 0f);
											}
										}
									}
								}
							}
						}
					}
					// Both endpoints go through VY.LRB with factor 0.25f before use. The title and
					// units positions and the label-side test later measure from these adjusted
					// points.
					axis_begin_or_end = this.VY.LRB(axis_begin_or_end, 0.25f);
					axis_end_or_begin = this.VY.LRB(axis_end_or_begin, 0.25f);
					Vector3 axisLineVertexBegin;
					Vector3 axisLineVertexEnd;
					Vector3 axisLineVertexBeginTick;
					Vector3 axisLineVertexEndTick;
					Vector3 mouseScaleVertexBeginMax;
					Vector3 mouseScaleVertexBeginMin;
					Vector3 mouseScaleVertexEndMin;
					Vector3 mouseScaleVertexEndMax;
					Vector3 mouseScaleVertexBeginTickMax;
					Vector3 mouseScaleVertexBeginTickMin;
					Vector3 mouseScaleVertexEndTickMin;
					Vector3 mouseScaleVertexEndTickMax;
					Vector3 majorTickVertexBegin;
					Vector3 majorTickVertexEnd;
					Vector3 minorTickVertexBegin;
					Vector3 minorTickVertexEnd;
					Vector3 boundsVertexBegin;
					Vector3 boundsVertexEnd;
					// ZTC turns the endpoints, text plane, thickness, axis offset and tick
					// measures into every vertex needed below: the axis quad corners, the scale
					// quad corners, the reference ends of the major and minor ticks, and the
					// bounds box.
					this.ZTC(axis, axis_begin_or_end, axis_end_or_begin, axisTextPlane, axisThickness, axisOffset, majorTickLength, tickLength, minorTickLength, tickOffset, out axisLineVertexBegin, out axisLineVertexEnd, out axisLineVertexBeginTick, out axisLineVertexEndTick, out mouseScaleVertexBeginMax, out mouseScaleVertexBeginMin, out mouseScaleVertexEndMin, out mouseScaleVertexEndMax, out mouseScaleVertexBeginTickMax, out mouseScaleVertexBeginTickMin, out mouseScaleVertexEndTickMin, out mouseScaleVertexEndTickMax, out majorTickVertexBegin, out majorTickVertexEnd, out minorTickVertexBegin, out minorTickVertexEnd, out boundsVertexBegin, out boundsVertexEnd);
					// Vertex order begin, end, endTick, endTick, beginTick, begin makes two
					// triangles that share the begin–endTick diagonal.
					line_mouse.B[lineCount++].C = axisLineVertexBegin;
					line_mouse.B[lineCount++].C = axisLineVertexEnd;
					line_mouse.B[lineCount++].C = axisLineVertexEndTick;
					line_mouse.B[lineCount++].C = axisLineVertexEndTick;
					line_mouse.B[lineCount++].C = axisLineVertexBeginTick;
					line_mouse.B[lineCount++].C = axisLineVertexBegin;
					// CE spans the axis quad diagonally, and FE the bounds vertices; both are
					// stored on the axis for later use.
					axis.CE = new BoundingBox(axisLineVertexBegin, axisLineVertexEndTick);
					axis.FE = new BoundingBox(boundsVertexBegin, boundsVertexEnd);
					// Scale quads get positions only when mouse scaling is allowed. Otherwise
					// their vertices keep only the colors and default positions, and they are
					// neither oriented nor drawn.
					bool bAllowMouseScaling = axis.m_bAllowMouseScaling;
					if (bAllowMouseScaling)
					{
						lineCount = 0;
						// Negative quad: triangles (BeginMax, EndMax, BeginMin) and (BeginMin,
						// EndMax, EndMin), together covering the Max–Min strip.
						mouse_high_scale_negative.B[lineCount++].C = mouseScaleVertexBeginMax;
						mouse_high_scale_negative.B[lineCount++].C = mouseScaleVertexEndMax;
						mouse_high_scale_negative.B[lineCount++].C = mouseScaleVertexBeginMin;
						mouse_high_scale_negative.B[lineCount++].C = mouseScaleVertexBeginMin;
						mouse_high_scale_negative.B[lineCount++].C = mouseScaleVertexEndMax;
						mouse_high_scale_negative.B[lineCount++].C = mouseScaleVertexEndMin;
						// For a reversed axis, the hit boxes DE and EE swap their source strips,
						// matching the crosswise colors set earlier.
						bool bReversed2 = axis.m_bReversed;
						if (bReversed2)
						{
							axis.DE = new BoundingBox(mouseScaleVertexBeginTickMax, mouseScaleVertexEndTickMin);
							axis.EE = new BoundingBox(mouseScaleVertexBeginMax, mouseScaleVertexEndMin);
						}
						else
						{
							axis.DE = new BoundingBox(mouseScaleVertexBeginMax, mouseScaleVertexEndMin);
							axis.EE = new BoundingBox(mouseScaleVertexBeginTickMax, mouseScaleVertexEndTickMin);
						}
						lineCount = 0;
						// The positive quad repeats the same triangle order on the Tick variants
						// of the scale vertices.
						mouse_high_scale_positive.B[lineCount++].C = mouseScaleVertexBeginTickMax;
						mouse_high_scale_positive.B[lineCount++].C = mouseScaleVertexEndTickMax;
						mouse_high_scale_positive.B[lineCount++].C = mouseScaleVertexBeginTickMin;
						mouse_high_scale_positive.B[lineCount++].C = mouseScaleVertexBeginTickMin;
						mouse_high_scale_positive.B[lineCount++].C = mouseScaleVertexEndTickMax;
						mouse_high_scale_positive.B[lineCount++].C = mouseScaleVertexEndTickMin;
						// XF.O is applied to each filled vertex array with x1IsBegin, which is
						// always true; the axis quad is handled right after.
						global::A.XF.O(mouse_high_scale_negative.B, x1IsBegin);
						global::A.XF.O(mouse_high_scale_positive.B, x1IsBegin);
					}
					global::A.XF.O(line_mouse.B, x1IsBegin);
					// XF.HB compares the first vertex's F value with the vector from camera
					// position QV to that vertex. Below π/2, the axis array, and the scale arrays
					// when scaling is on, go through XF.Q.
					bool solidTrianglesAreBackFacing = global::A.XF.HB(line_mouse.B[0].F, line_mouse.B[0].C - this.VY.m_camera.QV) < 1.5707963267948966;
					bool flag146 = solidTrianglesAreBackFacing;
					if (flag146)
					{
						global::A.XF.Q(line_mouse.B);
						bool bAllowMouseScaling2 = axis.m_bAllowMouseScaling;
						if (bAllowMouseScaling2)
						{
							global::A.XF.Q(mouse_high_scale_negative.B);
							global::A.XF.Q(mouse_high_scale_positive.B);
						}
					}
					// ME is a plane per axis class. For X it passes through y = -fY/2 with a +Y
					// normal; for Y through x = -fX/2 with a +X normal; for Z through z = fX/2
					// with a +Y normal. For example, fY = 100 puts the X plane at y = -50.
					bool flag147 = axis is AxisX3D;
					if (flag147)
					{
						axis.ME = new Plane(new Vector3(0f, -this.m_view3D.m_dimensions.m_fY / 2f, 0f), new Vector3(0f, 1f, 0f));
					}
					else
					{
						bool flag148 = axis is AxisY3D;
						if (flag148)
						{
							axis.ME = new Plane(new Vector3(-this.m_view3D.m_dimensions.m_fX / 2f, 0f, 0f), new Vector3(1f, 0f, 0f));
						}
						else
						{
							bool flag149 = axis is AxisZ3D;
							if (flag149)
							{
								axis.ME = new Plane(new Vector3(0f, 0f, this.m_view3D.m_dimensions.m_fX / 2f), new Vector3(0f, 1f, 0f));
							}
						}
					}
					// The computed format starts as a looked-up string. It reaches the labels only
					// when auto formatting replaces the number or time format below.
					string computatedAxisTickLabelsNumberFormat = global::A.DK.B(1651);
					string labelsNumberFormat = axis.m_strLabelsNumberFormat;
					// The axis endpoints are projected to screen points with VY.NRB, so tick
					// spacing is judged by on-screen length.
					Vector2 axisPoint1 = this.VY.NRB(axisLineVertexBegin);
					Vector2 axisPoint2 = this.VY.NRB(axisLineVertexEnd);
					string axisLabelTime = axis.m_strLabelsTimeFormat;
					bool isLogScale = axis.m_scaleType == ScaleType.Logarithmic;
					// A label font created lazily through VLD is used for both measuring and
					// building the label texts.
					Font axisTickTextFont = axis.m_labelsFont.m_fontWinforms;
					bool flag150 = axisTickTextFont == null;
					if (flag150)
					{
						axis.m_labelsFont.VLD();
						axisTickTextFont = axis.m_labelsFont.m_fontWinforms;
					}
					// Tick values VC come from one of four paths. Auto spacing (not log, not
					// custom) uses AUB, which also returns a format; custom ticks are filtered by
					// range; log scale uses CTB; anything else uses BTB.
					bool flag151 = axis.m_bAutoDivSpacing && !isLogScale && !axis.m_bCustomTicksEnabled;
					if (flag151)
					{
						axis.VC = axis.AUB(axisPoint1, axisPoint2, out computatedAxisTickLabelsNumberFormat);
						bool bAutoFormatLabels = axis.m_bAutoFormatLabels;
						if (bAutoFormatLabels)
						{
							// In this path, only the Time value type takes the computed format as
							// the time format; every other type, including DateTime, gets it as
							// the number format.
							bool flag152 = axis.m_valueType == AxisValueType.Time;
							if (flag152)
							{
								axisLabelTime = computatedAxisTickLabelsNumberFormat;
							}
							else
							{
								labelsNumberFormat = computatedAxisTickLabelsNumberFormat;
							}
						}
					}
					else
					{
						// The widest label ZTB is measured with m_rd.FJ. XF.F then combines that
						// size, the label angle and the screen-space axis vector, and adding 0.5
						// before the int cast rounds the result for QC, e.g. 37.6 becomes 38.
						string maxLabel = axis.ZTB();
						Rectangle sizeMaxString = this.m_rd.FJ(maxLabel, axisTickTextFont);
						Vector2 axisLength2 = new Vector2(axisPoint1.X - axisPoint2.X, axisPoint1.Y - axisPoint2.Y);
						axis.QC = (int)(global::A.XF.F(sizeMaxString, axis.m_dLabelsAngle, axisLength2) + 0.5);
						bool bCustomTicksEnabled = axis.m_bCustomTicksEnabled;
						double[] vc;
						int usedCustomObjs;
						int i1;
						if (bCustomTicksEnabled)
						{
							// Custom tick values outside Minimum..Maximum are dropped. For
							// example, {-5, 0, 50, 120} with range 0..100 keeps {0, 50}, and the
							// array shrinks from 4 to 2.
							int customObjects = axis.ZC.Count;
							vc = new double[customObjects];
							usedCustomObjs = 0;
							for (i1 = 0; i1 < customObjects; i1++)
							{
								double customValue = axis.ZC[i1].m_dValue;
								bool flag153 = axis.m_dMinimum <= customValue && customValue <= axis.m_dMaximum;
								if (flag153)
								{
									vc[usedCustomObjs++] = customValue;
								}
							}
							bool flag154 = usedCustomObjs != customObjects;
							if (flag154)
							{
								Array.Resize<double>(ref vc, usedCustomObjs);
							}
							axis.VC = vc;
						}
						else
						{
							bool flag155 = isLogScale;
							if (flag155)
							{
								axis.VC = axis.CTB();
							}
							else
							{
								// BTB receives the projected axis length truncated to whole
								// pixels, with 0.0 as its second argument.
								axis.VC = axis.BTB((int)axisLength2.Length(), 0.0);
								bool bAutoFormatLabels2 = axis.m_bAutoFormatLabels;
								if (bAutoFormatLabels2)
								{
									// div_count is at least 2, so the step (Maximum -
									// Minimum)/(div_count - 1) never divides by zero. For example,
									// range 0..100 with 6 values gives a step of 20 for GTB, which
									// fills the format by reference.
									int div_count = 2;
									bool flag156 = axis.VC != null;
									if (flag156)
									{
										div_count = axis.VC.Length;
									}
									bool flag157 = div_count < 2;
									if (flag157)
									{
										div_count = 2;
									}
									double decimalPoints = 0.0;
									axis.GTB((axis.m_dMaximum - axis.m_dMinimum) / (double)(div_count - 1), ref computatedAxisTickLabelsNumberFormat, ref decimalPoints);
									// Here both Time and DateTime axes take the computed format as
									// the time format; all other types take it as the number
									// format.
									bool flag158 = axis.m_valueType == AxisValueType.Time || axis.m_valueType == AxisValueType.DateTime;
									if (flag158)
									{
										axisLabelTime = computatedAxisTickLabelsNumberFormat;
									}
									else
									{
										labelsNumberFormat = computatedAxisTickLabelsNumberFormat;
									}
								}
							}
						}
					}
					// With no values, axisLineCount stays 0 and an empty major tick list is built.
					int axisLineCount = 0;
					bool flag159 = axis.VC != null;
					if (flag159)
					{
						axisLineCount = axis.VC.Length;
					}
					// Each value needs two line endpoints. The array starts at full size and is
					// trimmed after out-of-range values are skipped.
					int axisTickCount = axisLineCount * 2;
					axis.PD = new DJ();
					BE[] axisTickLines = new BE[axisTickCount];
					axis.PD.C = axisTickLines;
					// Tick lines use primitive kind EI.C with BE vertices, unlike the EI.A quads
					// above.
					axis.PD.A = EI.C;
					int axisTickLinesCount = 0;
					// One dotSize rectangle is passed by reference to every label HH, so the
					// labels share it.
					RectangleF dotSize = RectangleF.Empty;
					int majorTickStyle_color_Argb = 0;
					bool flag160 = axis.m_majorTickStyle != null;
					if (flag160)
					{
						majorTickStyle_color_Argb = axis.m_majorTickStyle.m_color.ToArgb();
					}
					// The label side and the offset vector are decided once, from the first
					// in-range tick, and reused for all later labels.
					bool labelAtBegin = true;
					bool labelSideResolved = false;
					Vector3 tickOffsetVector;
					tickOffsetVector = default(Vector3);
					for (int i2 = 0; i2 < axisLineCount; i2++)
					{
						double axisValue = axis.VC[i2];
						// Values outside Minimum..Maximum produce neither a tick nor a label.
						bool flag161 = axis.m_dMinimum <= axisValue && axisValue <= axis.m_dMaximum;
						if (flag161)
						{
							// XTB maps the value to a distance along the axis, and only the offset
							// of this axis's own dimension is replaced. The other two offsets stay
							// at the corner values chosen earlier.
							float offset = axis.XTB(axisValue, axisLength);
							bool flag162 = axis.m_dimension == AxisDimension3D.X;
							if (flag162)
							{
								offsetX = offset;
							}
							else
							{
								bool flag163 = axis.m_dimension == AxisDimension3D.Y;
								if (flag163)
								{
									offsetY = offset;
								}
								else
								{
									bool flag164 = axis.m_dimension == AxisDimension3D.Z;
									if (flag164)
									{
										offsetZ = offset;
									}
								}
							}
							// Major tick endpoints are the ZTC reference ends shifted by the
							// offsets and passed through VY.LRB with factor 0.5f; minor ticks use
							// 0.25f.
							Vector3 begin_point_3D = this.VY.LRB(new Vector3(majorTickVertexBegin.X + offsetX, majorTickVertexBegin.Y + offsetY, majorTickVertexBegin.Z + offsetZ), 0.5f);
							Vector3 end_point_3D = this.VY.LRB(new Vector3(majorTickVertexEnd.X + offsetX, majorTickVertexEnd.Y + offsetY, majorTickVertexEnd.Z + offsetZ), 0.5f);
							axisTickLines[axisTickLinesCount++] = new BE(begin_point_3D.X, begin_point_3D.Y, begin_point_3D.Z, majorTickStyle_color_Argb);
							axisTickLines[axisTickLinesCount++] = new BE(end_point_3D.X, end_point_3D.Y, end_point_3D.Z, majorTickStyle_color_Argb);
							bool flag165 = axis.m_bLabelsVisible;
							if (flag165)
							{
								bool flag166 = !labelSideResolved;
								if (flag166)
								{
									// The label goes on the tick end that lies farther from the
									// adjusted axis start point. The tick direction pointing
									// toward that end, normalized and scaled by m_iLabelTickGap,
									// becomes the offset; e.g. a gap of 5 puts labels 5 units
									// beyond the tick end.
									labelAtBegin = (SharpDX.Vector3.DistanceSquared(axis_begin_or_end, begin_point_3D) > SharpDX.Vector3.DistanceSquared(axis_begin_or_end, end_point_3D));
									labelSideResolved = true;
									Vector3 tickVector;
									if (labelAtBegin)
									{
										tickVector = begin_point_3D - end_point_3D;
									}
									else
									{
										tickVector = end_point_3D - begin_point_3D;
									}
									tickVector.Normalize();
									tickOffsetVector = (float)axis.m_iLabelTickGap * tickVector;
								}
								Vector3 tickLabelPointPos;
								bool flag167 = labelAtBegin;
								if (flag167)
								{
									tickLabelPointPos = begin_point_3D + tickOffsetVector;
								}
								else
								{
									tickLabelPointPos = end_point_3D + tickOffsetVector;
								}
								Vector2 projectedPoint = this.VY.NRB(tickLabelPointPos);
								// The per-value text from MTB is used when it is non-empty; null
								// or empty text falls back to FormatAxisValue with the time and
								// number formats chosen above.
								string labelText = axis.MTB(axisValue);
								bool flag168 = labelText == null || labelText.Length == 0;
								if (flag168)
								{
									labelText = axis.FormatAxisValue(axisValue, axisLabelTime, labelsNumberFormat);
								}
								// The projected label position is rounded to whole pixels before
								// the text object is built.
								PointFloat axisLabelPoint = new PointFloat((float)((int)Math.Round((double)projectedPoint.X)), (float)((int)Math.Round((double)projectedPoint.Y)));
								axis.RD.Add(new HH(axis, null, labelText, axisLabelPoint, axisTickTextFont, axis.m_labelsFontColor, Alignment.Center, Alignment.Center, axis.m_dLabelsAngle, ref dotSize));
							}
						}
					}
					// The array is trimmed so the renderer gets only written endpoints, since
					// skipped values leave unfilled slots.
					bool flag169 = axisTickLines.Length > axisTickLinesCount;
					if (flag169)
					{
						Array.Resize<BE>(ref axisTickLines, axisTickLinesCount);
					}
					// Minor ticks are rebuilt only when their style exists, is visible and custom
					// ticks are off. HUC derives their values from the major values VC, and QD is
					// otherwise left as it was.
					bool flag170 = axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled;
					if (flag170)
					{
						axis.UD = this.HUC(axis.VC, axis);
						int subTickCountLength = axis.UD.Length;
						axis.QD = new DJ();
						BE[] subTickLines = new BE[subTickCountLength * 2];
						axis.QD.C = subTickLines;
						axis.QD.A = EI.C;
						int lineCount2 = 0;
						int minorTickStyle_color_Argb = axis.m_minorTickStyle.m_color.ToArgb();
						for (int i = 0; i < subTickCountLength; i++)
						{
							double minorTick = axis.UD[i];
							// Minor values go through the same range check, XTB offset and
							// per-dimension substitution as the major ticks, but without labels.
							bool flag171 = axis.m_dMinimum <= minorTick && minorTick <= axis.m_dMaximum;
							if (flag171)
							{
								float offset2 = axis.XTB(minorTick, axisLength);
								bool flag172 = axis.m_dimension == AxisDimension3D.X;
								if (flag172)
								{
									offsetX = offset2;
								}
								else
								{
									bool flag173 = axis.m_dimension == AxisDimension3D.Y;
									if (flag173)
									{
										offsetY = offset2;
									}
									else
									{
										bool flag174 = axis.m_dimension == AxisDimension3D.Z;
										if (flag174)
										{
											offsetZ = offset2;
										}
									}
								}
								Vector3 begin_point_3D = this.VY.LRB(new Vector3(minorTickVertexBegin.X + offsetX, minorTickVertexBegin.Y + offsetY, minorTickVertexBegin.Z + offsetZ), 0.25f);
								Vector3 end_point_3D = this.VY.LRB(new Vector3(minorTickVertexEnd.X + offsetX, minorTickVertexEnd.Y + offsetY, minorTickVertexEnd.Z + offsetZ), 0.25f);
								subTickLines[lineCount2++] = new BE(begin_point_3D.X, begin_point_3D.Y, begin_point_3D.Z, minorTickStyle_color_Argb);
								subTickLines[lineCount2++] = new BE(end_point_3D.X, end_point_3D.Y, end_point_3D.Z, minorTickStyle_color_Argb);
							}
						}
						bool flag175 = subTickLines.Length > lineCount2;
						if (flag175)
						{
							Array.Resize<BE>(ref subTickLines, lineCount2);
						}
					}
					// The title is placed against the axis endpoints shifted by titleDelta. The
					// screen-line angle from CalcAngleOfLineVectorFloat is in radians; it is
					// negated, converted to degrees and added to the title's own angle.
					bool flag176 = axis.m_title != null && axis.m_title.m_bVisible;
					if (flag176)
					{
						Vector3 titleBeginPoint = axis_begin_or_end + titleDelta;
						Vector3 titleEndPoint = axis_end_or_begin + titleDelta;
						Vector2 titleBeginPointProjected = this.VY.NRB(titleBeginPoint);
						Vector2 titleEndPointProjected = this.VY.NRB(titleEndPoint);
						double angle = -180.0 * ChartTools.CalcAngleOfLineVectorFloat(new PointFloat(titleBeginPointProjected.X, titleBeginPointProjected.Y), new PointFloat(titleEndPointProjected.X, titleEndPointProjected.Y)) / 3.141592653589793 + axis.m_title.m_dAngle;
						// Unless upside-down text is allowed, one +360 turns a negative angle
						// positive, and angles strictly between 90 and 270 are flipped by 180. For
						// example, -150 becomes 210, then 30.
						bool flag177 = !axis.m_title.m_bAllowUpsideDown;
						if (flag177)
						{
							bool flag178 = angle < 0.0;
							if (flag178)
							{
								angle += 360.0;
							}
							bool flag179 = angle > 90.0 && angle < 270.0;
							if (flag179)
							{
								angle -= 180.0;
							}
						}
						Vector3 titleLocationOnAxis = default(Vector3);
						// Beginning alignments anchor the title at the shifted start, End
						// alignments at the shifted end, and anything else at the midpoint.
						bool flag180 = axis.m_title.m_alignment == AxisTitleAlignment3D.InsideBeginning || axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideBeginning;
						if (flag180)
						{
							titleLocationOnAxis = titleBeginPoint;
						}
						else
						{
							bool flag181 = axis.m_title.m_alignment == AxisTitleAlignment3D.InsideEnd || axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideEnd;
							if (flag181)
							{
								titleLocationOnAxis = titleEndPoint;
							}
							else
							{
								titleLocationOnAxis = (titleBeginPoint + titleEndPoint) / 2f;
							}
						}
						// The measured title size GC is computed only while it is empty. After
						// that the cached size is reused, and HH receives GC by reference.
						bool flag201 = axis.m_title.GC == RectangleF.Empty;
						if (flag201)
						{
							bool flag182 = axis.m_title.m_font.m_fontWinforms == null;
							if (flag182)
							{
								axis.m_title.m_font.VLD();
							}
							axis.m_title.GC = this.m_rd.FJ(axis.m_title.m_strTitleText, axis.m_title.m_font.m_fontWinforms);
						}
						Vector2 titlePos = this.VY.NRB(titleLocationOnAxis);
						PointFloat titlePointFloat = new PointFloat(titlePos.X, titlePos.Y);
						bool flag183 = axis.m_title.m_font.m_fontWinforms == null;
						if (flag183)
						{
							axis.m_title.m_font.VLD();
						}
						axis.VD = new HH(axis.m_title, axis.m_title, axis.m_title.m_strTitleText, titlePointFloat, axis.m_title.m_font.m_fontWinforms, axis.m_title.m_color, Alignment.Center, Alignment.Center, angle, ref axis.m_title.GC);
						axis.XD = new List<HH>();
						// The shadow texts come from m_shadow.VRB applied to the new title object
						// and are kept in a fresh list XD.
						axis.XD.AddRange(axis.m_title.m_shadow.VRB(axis.VD));
					}
					// Units follow the title's placement rules, except that the upside-down flip
					// below is always applied, with no setting that turns it off.
					bool flag184 = axis.m_units != null && axis.m_units.m_bVisible;
					if (flag184)
					{
						Vector3 unitsBeginPoint = axis_begin_or_end + unitsDelta;
						Vector3 unitsEndPoint = axis_end_or_begin + unitsDelta;
						Vector2 unitsBeginPointProjected = this.VY.NRB(unitsBeginPoint);
						Vector2 unitsEndPointProjected = this.VY.NRB(unitsEndPoint);
						double angle2 = -180.0 * ChartTools.CalcAngleOfLineVectorFloat(new PointFloat(unitsBeginPointProjected.X, unitsBeginPointProjected.Y), new PointFloat(unitsEndPointProjected.X, unitsEndPointProjected.Y)) / 3.141592653589793 + axis.m_units.m_dAngle;
						bool flag185 = angle2 < 0.0;
						if (flag185)
						{
							angle2 += 360.0;
						}
						bool flag186 = angle2 > 90.0 && angle2 < 270.0;
						if (flag186)
						{
							angle2 -= 180.0;
						}
						Vector3 unitsLocationOnAxis = default(Vector3);
						bool flag187 = axis.m_units.m_alignment == AxisTitleAlignment3D.InsideBeginning || axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideBeginning;
						if (flag187)
						{
							unitsLocationOnAxis = unitsBeginPoint;
						}
						else
						{
							bool flag188 = axis.m_units.m_alignment == AxisTitleAlignment3D.InsideEnd || axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideEnd;
							if (flag188)
							{
								unitsLocationOnAxis = unitsEndPoint;
							}
							else
							{
								unitsLocationOnAxis = (unitsBeginPoint + unitsEndPoint) / 2f;
							}
						}
						bool flag202 = axis.m_units.GC == RectangleF.Empty;
						if (flag202)
						{
							bool flag189 = axis.m_units.m_font.m_fontWinforms == null;
							if (flag189)
							{
								axis.m_units.m_font.VLD();
							}
							axis.m_units.GC = this.m_rd.FJ(axis.m_units.m_strTitleText, axis.m_units.m_font.m_fontWinforms);
						}
						Vector2 unitsPos = this.VY.NRB(unitsLocationOnAxis);
						PointFloat unitsPointFloat = new PointFloat(unitsPos.X, unitsPos.Y);
						bool flag190 = axis.m_units.m_font.m_fontWinforms == null;
						if (flag190)
						{
							axis.m_units.m_font.VLD();
						}
						axis.WD = new HH(axis.m_units, axis.m_units, axis.m_units.m_strTitleText, unitsPointFloat, axis.m_units.m_font.m_fontWinforms, axis.m_units.m_color, Alignment.Center, Alignment.Center, angle2, ref axis.m_units.GC);
						axis.YD = new List<HH>();
						axis.YD.AddRange(axis.m_units.m_shadow.VRB(axis.WD));
					}
					// Clearing SD means later calls skip the rebuild and only redraw the stored
					// objects, unless Blink highlighting forces another rebuild.
					axis.SD = false;
				}
				// The axis quad is drawn with the axis material QE. The material is then set back
				// to VY.DC so the tick lines use the view's material.
				this.m_rd.TD.Material = axis.m_material.QE;
				this.m_rd.XI(axis.OD);
				this.m_rd.TD.Material = this.VY.DC;
				// The same condition used for building guards the draw of QD, so minor ticks are
				// drawn only when they were eligible to be built.
				bool flag191 = axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled;
				if (flag191)
				{
					this.m_rd.XI(axis.QD);
				}
				bool flag192 = axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible;
				if (flag192)
				{
					this.m_rd.XI(axis.PD);
				}
				bool bAllowMouseScaling3 = axis.m_bAllowMouseScaling;
				if (bAllowMouseScaling3)
				{
					// The scale quads are drawn with the axis material, which is then restored to
					// VY.DC.
					this.m_rd.TD.Material = axis.m_material.QE;
					this.m_rd.XI(axis.MD);
					this.m_rd.XI(axis.ND);
					this.m_rd.TD.Material = this.VY.DC;
				}
				bool flag193 = axis.VD != null && axis.m_title != null;
				if (flag193)
				{
					RectangleF textBackground = new RectangleF(axis.VD.B.X - axis.m_title.GC.Width / 2f, axis.VD.B.Y - axis.m_title.GC.Height / 2f, axis.m_title.GC.Width, axis.m_title.GC.Height);
					this.OMC(textBackground, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleF.Empty, axis.VD.I, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);
				}
				bool flag194 = axis.WD != null && axis.m_units != null;
				if (flag194)
				{
					// The units background is built the same way from the units text position and
					// its measured size.
					RectangleF textBackground2 = new RectangleF(axis.WD.B.X - axis.m_units.GC.Width / 2f, axis.WD.B.Y - axis.m_units.GC.Height / 2f, axis.m_units.GC.Width, axis.m_units.GC.Height);
					this.OMC(textBackground2, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.WD.I, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);
				}
				// The outputs are read back from the axis fields, so an invisible title or units
				// yields null after a rebuild.
				axisTextStrings = axis.RD;
				titleTextObj = axis.VD;
				unitsTextShadows = axis.YD;
				unitsTextObj = axis.WD;
				titleTextShadows = axis.XD;
			}
		}
	}
}

/*
 * Builds the geometry for a polyline with optional end decorations, and chooses which Direct3D 9
 * surface rendering goes to. CreateLineWithArrows returns the line and each head as separate XI
 * shapes. Where a triangular head sits, the line end is pulled back to the head. SetLineColor
 * recolors whichever line buffer a DJ holds. GetRenderSurface picks PD, ND or a cached render
 * target of TD, depending on flags set by Direct3D9DeviceReset and Direct3D9DeviceResize.
 * IsHardwareDeviceSupported probes one adapter for a hardware device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Threading;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.CrossCutting.Exceptions;
using SharpDX;
using SharpDX.Direct3D9;

namespace A
{
	internal partial class JJ : Component
	{
		/// <summary>
		/// All three outputs start null and stay null when points is null, has fewer than two
		/// entries, or lineStyle is null. Arrow and Caliper heads are triangles whose tip is the
		/// end point, and the line end moves back to the triangle base. Circle and Square heads are
		/// centered on the end point and leave the line unchanged. Any other style gives no head.
		/// </summary>
		internal void CreateLineWithArrows(PointFloat[] points, LineStyle lineStyle, ArrowStyle beginArrow, ArrowStyle endArrow, float endArrowRatio, out XI line, out XI beginArrowShape, out XI endArrowShape)
		{
			line = null;
			beginArrowShape = null;
			endArrowShape = null;
			bool flag = points == null || points.Length < 2 || lineStyle == null;
			if (!flag)
			{
				int num = points.Length;
				PointFloat pointFloat = points[0];
				PointFloat pointFloat2 = points[1];
				// Packed once as ARGB and stored in the F of every triangle vertex.
				int num2 = lineStyle.m_color.ToArgb();
				bool flag2 = beginArrow == ArrowStyle.Arrow || beginArrow == ArrowStyle.Caliper;
				if (flag2)
				{
					// The base is three line widths wide, and num4 is the height of an equilateral
					// triangle with that side. Width 2 gives num3 = 6 and num4 = sqrt(36 - 9) ≈
					// 5.196.
					float num3 = lineStyle.m_fWidth * 3f;
					float num4 = (float)Math.Sqrt((double)(num3 * num3 - num3 / 2f * num3 / 2f));
					PointFloat pointOnBegin;
					// When this returns false, no head is built and points[0] stays the line
					// start. Otherwise the point it yields for distance num4 becomes the start.
					bool flag3 = ChartTools.SolvePointBetweenPoints(points[0], points[1], num4, out pointOnBegin);
					if (flag3)
					{
						pointFloat = pointOnBegin;
						YI[] array = new YI[3]
						{
							new YI(),
							new YI(),
							new YI()
						};
						array[0].B = points[0].X;
						array[0].C = points[0].Y;
						array[0].F = num2;
						float num5 = ChartTools.CalcAngleOfLineVectorFloat(points[0], points[1]);
						// Rotating by the segment angle minus π/2 turns local +Y onto the computed
						// angle, and the translation then moves the origin to the tip. Local
						// (±num3/2, num4) therefore land on the two base corners.
						Matrix matrix = Matrix.RotationZ(num5 - 1.57079637f) * Matrix.Translation(array[0].B, array[0].C, 0f);
						Vector2 vector = new Vector2(num3 / 2f, num4);
						vector = Vector2.TransformCoordinate(vector, matrix);
						array[1].B = vector.X;
						array[1].C = vector.Y;
						array[1].F = num2;
						Vector2 vector2 = new Vector2(-num3 / 2f, num4);
						vector2 = Vector2.TransformCoordinate(vector2, matrix);
						array[2].B = vector2.X;
						array[2].C = vector2.Y;
						array[2].F = num2;
						beginArrowShape = new XI();
						beginArrowShape.A = DI.G;
						// With M set, the raw YI array goes into C; otherwise the result of LF.H
						// goes into B.
						bool isDirectXUsed = this.M;
						if (isDirectXUsed)
						{
							beginArrowShape.C = array;
						}
						else
						{
							beginArrowShape.B = LF.H(array);
						}
						bool flag4 = beginArrow == ArrowStyle.Caliper;
						if (flag4)
						{
							// A caliper adds a solid rectangle at the tip, built with num3 and
							// rotated by the negated segment angle in degrees. UI merges it with
							// the triangle into one shape.
							PointShapeStyle pointShapeStyle = new PointShapeStyle(null, Shape.Rectangle, lineStyle.m_color, lineStyle.m_color, lineStyle.m_color, lineStyle.m_color, 1f, num3, 0f, (float)MathRoutines.RadiansAsDegrees((double)(-(double)num5)), GradientFillPoint.Solid, Direction.None, null);
							XI xi = this.AI(new PointFloat[]
							{
								points[0]
							}, pointShapeStyle, false, false);
							List<XI> list = new List<XI>();
							list.Add(beginArrowShape);
							list.Add(xi);
							beginArrowShape = UI(list);
						}
					}
				}
				else
				{
					bool flag5 = beginArrow == ArrowStyle.Circle;
					if (flag5)
					{
						PointShapeStyle pointShapeStyle2 = new PointShapeStyle(null);
						pointShapeStyle2.m_color1 = lineStyle.m_color;
						pointShapeStyle2.m_enumGradientFill = GradientFillPoint.Solid;
						pointShapeStyle2.m_enumShape = Shape.Circle;
						pointShapeStyle2.m_fHeight = lineStyle.m_fWidth * 3f;
						pointShapeStyle2.m_fWidth = lineStyle.m_fWidth * 3f;
						beginArrowShape = this.AI(new PointFloat[]
						{
							points[0]
						}, pointShapeStyle2, true, false);
					}
					else
					{
						bool flag6 = beginArrow == ArrowStyle.Square;
						if (flag6)
						{
							PointShapeStyle pointShapeStyle3 = new PointShapeStyle(null);
							pointShapeStyle3.m_color1 = lineStyle.m_color;
							pointShapeStyle3.m_enumGradientFill = GradientFillPoint.Solid;
							pointShapeStyle3.m_enumShape = Shape.Rectangle;
							pointShapeStyle3.m_fHeight = lineStyle.m_fWidth * 3f;
							pointShapeStyle3.m_fWidth = lineStyle.m_fWidth * 3f;
							beginArrowShape = this.AI(new PointFloat[]
							{
								points[0]
							}, pointShapeStyle3, true, false);
						}
					}
				}
				bool flag7 = endArrow == ArrowStyle.Arrow || endArrow == ArrowStyle.Caliper;
				if (flag7)
				{
					float num6 = lineStyle.m_fWidth * 3f;
					float num7 = (float)Math.Sqrt((double)(num6 * num6 - num6 / 2f * num6 / 2f));
					// endArrowRatio lengthens the head and narrows its base, and num7 is taken
					// from the base before num6 is divided. Width 2 with ratio 2 gives num7 ≈
					// 10.39 and num6 = 3, while ratio 1 matches the begin head.
					num7 *= endArrowRatio;
					num6 /= endArrowRatio;
					PointFloat point3;
					bool flag8 = ChartTools.SolvePointBetweenPoints(points[num - 1], points[num - 2], num7, out point3);
					if (flag8)
					{
						pointFloat2 = point3;
						YI[] array2 = new YI[3]
						{
							new YI(),
							new YI(),
							new YI()
						};
						array2[0].B = points[num - 1].X;
						array2[0].C = points[num - 1].Y;
						array2[0].F = num2;
						float num8 = ChartTools.CalcAngleOfLineVectorFloat(points[num - 1], points[num - 2]);
						Matrix matrix2 = Matrix.RotationZ(num8 - 1.57079637f) * Matrix.Translation(array2[0].B, array2[0].C, 0f);
						Vector2 vector3 = new Vector2(num6 / 2f, num7);
						vector3 = Vector2.TransformCoordinate(vector3, matrix2);
						array2[1].B = vector3.X;
						array2[1].C = vector3.Y;
						array2[1].F = num2;
						Vector2 vector4 = new Vector2(-num6 / 2f, num7);
						vector4 = Vector2.TransformCoordinate(vector4, matrix2);
						array2[2].B = vector4.X;
						array2[2].C = vector4.Y;
						array2[2].F = num2;
						endArrowShape = new XI();
						endArrowShape.A = DI.G;
						bool isDirectXUsed2 = this.M;
						if (isDirectXUsed2)
						{
							endArrowShape.C = array2;
						}
						else
						{
							endArrowShape.B = LF.H(array2);
						}
						bool flag9 = endArrow == ArrowStyle.Caliper;
						if (flag9)
						{
							// This is the same bar as the begin caliper, using the ratio-scaled
							// num6 and an extra 180 degrees of rotation.
							PointShapeStyle pointShapeStyle4 = new PointShapeStyle(null, Shape.Rectangle, lineStyle.m_color, lineStyle.m_color, lineStyle.m_color, lineStyle.m_color, 1f, num6, 0f, (float)MathRoutines.RadiansAsDegrees((double)(-(double)num8)) + 180f, GradientFillPoint.Solid, Direction.None, null);
							XI xi2 = this.AI(new PointFloat[]
							{
								points[num - 1]
							}, pointShapeStyle4, false, false);
							List<XI> list2 = new List<XI>();
							list2.Add(endArrowShape);
							list2.Add(xi2);
							endArrowShape = UI(list2);
						}
					}
				}
				else
				{
					bool flag10 = endArrow == ArrowStyle.Circle;
					if (flag10)
					{
						PointShapeStyle pointShapeStyle5 = new PointShapeStyle(null);
						pointShapeStyle5.m_color1 = lineStyle.m_color;
						pointShapeStyle5.m_enumGradientFill = GradientFillPoint.Solid;
						pointShapeStyle5.m_enumShape = Shape.Circle;
						// Here the ratio works the other way from the arrow: height is divided and
						// width multiplied, so width 2 with ratio 2 gives a 3 by 12 shape.
						pointShapeStyle5.m_fHeight = lineStyle.m_fWidth * 3f / endArrowRatio;
						pointShapeStyle5.m_fWidth = lineStyle.m_fWidth * 3f * endArrowRatio;
						endArrowShape = this.AI(new PointFloat[]
						{
							points[num - 1]
						}, pointShapeStyle5, true, false);
					}
					else
					{
						bool flag11 = endArrow == ArrowStyle.Square;
						if (flag11)
						{
							PointShapeStyle pointShapeStyle6 = new PointShapeStyle(null);
							pointShapeStyle6.m_color1 = lineStyle.m_color;
							pointShapeStyle6.m_enumGradientFill = GradientFillPoint.Solid;
							pointShapeStyle6.m_enumShape = Shape.Rectangle;
							pointShapeStyle6.m_fHeight = lineStyle.m_fWidth * 3f / endArrowRatio;
							pointShapeStyle6.m_fWidth = lineStyle.m_fWidth * 3f * endArrowRatio;
							endArrowShape = this.AI(new PointFloat[]
							{
								points[num - 1]
							}, pointShapeStyle6, true, false);
						}
					}
				}
				// The input array is copied, not changed. Only its first and last entries are
				// replaced by the possibly shortened ends before ZG builds the line.
				PointFloat[] array3 = new PointFloat[num];
				Array.Copy(points, 0, array3, 0, num);
				array3[0] = pointFloat;
				array3[num - 1] = pointFloat2;
				line = this.ZG(array3, false, lineStyle, false, false);
			}
		}

		/// <summary>
		/// Only the first non-null member, in the order J, C, B, is updated. With J set, the Color
		/// goes to I.m_color; otherwise the ARGB int goes into H of every BE or G of every EE. With
		/// all three null, nothing changes.
		/// </summary>
		internal void SetLineColor(DJ lineData, System.Drawing.Color color)
		{
			int num = color.ToArgb();
			bool flag = lineData.J != null;
			if (flag)
			{
				lineData.I.m_color = color;
			}
			else
			{
				bool flag2 = lineData.C != null;
				if (flag2)
				{
					BE[] lines = lineData.C;
					int num2 = lines.Length;
					for (int i = 0; i < num2; i++)
					{
						lines[i].H = num;
					}
				}
				else
				{
					bool flag3 = lineData.B != null;
					if (flag3)
					{
						EE[] linesDirectXFormat = lineData.B;
						int num3 = linesDirectXFormat.Length;
						for (int j = 0; j < num3; j++)
						{
							linesDirectXFormat[j].G = num;
						}
					}
				}
			}
		}

		/// <summary>
		/// MD wins over LD. Otherwise HE is reused, and fetched again from TD only when it is null
		/// or disposed.
		/// </summary>
		internal Surface GetRenderSurface()
		{
			Surface result;
			if (this.MD)
			{
				result = this.PD;
			}
			else
			{
				if (this.LD)
				{
					result = this.ND;
				}
				else
				{
					bool flag = this.HE == null || this.HE.IsDisposed;
					if (flag)
					{
						this.HE = this.TD.GetRenderTarget(0);
					}
					result = this.HE;
				}
			}
			return result;
		}

		/// <summary>
		/// SD is true only when the size differs from the stored ED and FD. Setting MD makes
		/// GetRenderSurface return PD afterwards.
		/// </summary>
		internal void Direct3D9DeviceReset(int iWidth, int iHeight)
		{
			this.SD = (this.ED != iWidth || this.FD != iHeight);
			this.ED = iWidth;
			this.FD = iHeight;
			this.MD = true;
		}

		/// <summary>
		/// This tracks size the same way as Direct3D9DeviceReset, but clears MD so GetRenderSurface
		/// goes to ND or HE.
		/// </summary>
		internal void Direct3D9DeviceResize(int iWidth, int iHeight)
		{
			this.SD = (this.ED != iWidth || this.FD != iHeight);
			this.ED = iWidth;
			this.FD = iHeight;
			this.MD = false;
		}

		/// <summary>
		/// WE is set even when there is no m_d3dImageWPF. Each call subscribes MF again, so calls
		/// need pairing with UnregisterForUploadingImageToChart.
		/// </summary>
		internal void RegisterForUploadingImageToChart()
		{
			bool flag = this.J.m_d3dImageWPF != null;
			if (flag)
			{
				this.J.m_d3dImageWPF.IsFrontBufferAvailableChanged += this.MF;
			}
			this.WE = 1;
		}

		internal void UnregisterForUploadingImageToChart()
		{
			bool flag = this.J.m_d3dImageWPF != null;
			if (flag)
			{
				this.J.m_d3dImageWPF.IsFrontBufferAvailableChanged -= this.MF;
			}
			this.WE = 0;
		}

		internal bool IsHardwareRenderingMode()
		{
			return this.O == DeviceType.Hardware;
		}

		/// <summary>
		/// Direct3DEx is tried first, and plain Direct3D is used if creating it throws. Adapter 0
		/// is checked unless the handle is non-zero and there is more than one adapter. In that
		/// case the first adapter whose Monitor equals the result of FF is used, and an exception
		/// during that search keeps adapter 0.
		/// </summary>
		internal static bool IsHardwareDeviceSupported(IntPtr windowHandle)
		{
			Direct3D direct3D = null;
			try
			{
				direct3D = new Direct3DEx();
			}
			catch
			{
				direct3D = new Direct3D();
			}
			int num = 0;
			try
			{
				bool flag = windowHandle.ToInt64() != 0L && 1 < direct3D.AdapterCount;
				if (flag)
				{
					IntPtr intPtr = JJ.FF(windowHandle, 2u);
					for (int i = 0; i < direct3D.AdapterCount; i++)
					{
						bool flag2 = intPtr == direct3D.Adapters[i].Monitor;
						if (flag2)
						{
							num = i;
							break;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			DisplayMode adapterDisplayMode = direct3D.GetAdapterDisplayMode(num);
			// Asks for a windowed hardware device with an A8R8G8B8 back buffer in the adapter's
			// current display format.
			bool result = direct3D.CheckDeviceType(num, DeviceType.Hardware, adapterDisplayMode.Format, Format.A8R8G8B8, true);
			direct3D.Dispose();
			return result;
		}

		/// <summary>
		/// Each member is a distinct single bit, so values can be combined with OR; for example,
		/// First | Third is 5.
		/// </summary>
		internal enum UpdateFlags : int
		{
			First = 1,
			Second = 2,
			Third = 4,
			Fourth = 8,
			Fifth = 16,
			Sixth = 32
		}
	}
}

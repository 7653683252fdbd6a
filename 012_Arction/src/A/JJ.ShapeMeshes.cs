using System;
using SharpDX; // Vector2
using PointFloat = Arction.WPF.LightningChartUltimate.PointFloat;
using PointShapeStyle = Arction.WPF.LightningChartUltimate.PointShapeStyle;
using GradientFillPoint = Arction.WPF.LightningChartUltimate.GradientFillPoint;
using Direction = Arction.WPF.LightningChartUltimate.Direction;

namespace A
{
	/// <summary>
	/// This class provides triangles for drawing points as shapes.
	/// </summary>
	internal partial class JJ : SharpDX.Component
	{
		#region Methods


		#region Generate Vertices

		/// <summary>
		/// Generate triangle mesh for a cross shape made of four blades, with optional border.
		/// </summary>
		/// <param name="aaPoints">Point coordinates (X,Y)</param>
		/// <returns>array of vertex (triangles) to draw shape</returns>
		internal static YI[] GenerateCrossMesh(PointFloat[] aaPoints, PointShapeStyle pointShapeStyle)
		{
			// point color
			int color1_argb = pointShapeStyle.m_color1.ToArgb();
			// additional point color
			int color2_argb = pointShapeStyle.m_color2.ToArgb();
			// A solid fill uses one color for the whole blade, so the tip colors are set to the
			// center color.
			if (pointShapeStyle.m_enumGradientFill == GradientFillPoint.Solid)
			{
				color2_argb = color1_argb;
			}
			// border color
			int border_color_argb = pointShapeStyle.m_colorBorder.ToArgb();
			int unShapeNum = aaPoints.Length;
			// number of blades
			int _constBladeNum = 4;
			// constant number of vertices for triangle
			int _constTriangleNum_ = 3;
			// border width coefficient
			float fBorderCoeff = pointShapeStyle.m_fBorderWidth / pointShapeStyle.m_fHeight * 2f;
			// is border necessary
			bool bIsBorder = false;
			if (pointShapeStyle.m_fBorderWidth > 0)
				bIsBorder = true;

			// one blade, from the center outwards
			Vector2[] aa_blade = new Vector2[_constTriangleNum_];
			aa_blade[0].X = 0;
			aa_blade[0].Y = 0;
			aa_blade[1].X = -0.35f;
			aa_blade[1].Y = -1;
			aa_blade[2].X = 0.35f;
			aa_blade[2].Y = -1;

			Matrix scaling = Matrix.Scaling(pointShapeStyle.m_fWidth / 2f, pointShapeStyle.m_fHeight / 2f, 0);
			Matrix bladeRotation = Matrix.Identity;
			// rotation coefficients, to set shape with m_fAngle
			Matrix rotation = Matrix.RotationZ(-pointShapeStyle.m_fAngle * (float)Math.PI / 180);

			Vector2[] aa_triangleBezier = new Vector2[_constBladeNum * _constTriangleNum_];
			// 90° between blades, so the four blades form a cross.
			float fBladeAngle = 2 * (float)Math.PI / _constBladeNum;
			for (int i = 0; i < _constBladeNum; i++)
			{
				for (int k = 0; k < _constTriangleNum_; k++)
				{
					// The matrix order is: spin the blade into its slot, then scale to width and
					// height, then apply m_fAngle. Scaling after the spin lets a non-square size
					// stretch the horizontal and vertical blades differently.
					aa_triangleBezier[i * _constTriangleNum_ + k] = Vector2.TransformCoordinate(aa_blade[k], bladeRotation * scaling * rotation);
				}
				// Updated after the writes, so blade 0 uses the identity and blade i is turned by
				// i * 90°.
				bladeRotation = Matrix.RotationZ((i + 1) * fBladeAngle);
			}

			// border, outer corners of each blade
			Vector2[] aa_triangleBezierBorder = null;
			if (bIsBorder)
			{
				// Uses the same spin, scale and rotation as the blades, but lengthened by (1 +
				// fBorderCoeff), so each border corner lies straight outward from its blade
				// corner.
				Matrix scalingBorder = Matrix.Scaling(pointShapeStyle.m_fWidth / 2f * (1 + fBorderCoeff), pointShapeStyle.m_fHeight / 2f * (1 + fBorderCoeff), 0);
				// Only the two outer corners of each blade are needed. The apex is shared with the
				// fill.
				int _constBorderVertexNum = _constTriangleNum_ - 1;
				aa_triangleBezierBorder = new Vector2[_constBladeNum * _constBorderVertexNum];
				bladeRotation = Matrix.Identity;
				for (int i = 0; i < _constBladeNum; i++)
				{
					aa_triangleBezierBorder[i * _constBorderVertexNum] = Vector2.TransformCoordinate(aa_blade[1], bladeRotation * scalingBorder * rotation);
					aa_triangleBezierBorder[i * _constBorderVertexNum + 1] = Vector2.TransformCoordinate(aa_blade[2], bladeRotation * scalingBorder * rotation);
					bladeRotation = Matrix.RotationZ((i + 1) * fBladeAngle);
				}
			}

			// how many vertices to visualize
			int verticesCount = unShapeNum * _constBladeNum * 3;
			if (bIsBorder)
				verticesCount += unShapeNum * _constBladeNum * 2 * 3;

			YI[] a = new YI[verticesCount];
			int nAvertix = 0;
			for (int i = 0; i < unShapeNum; i++)
			{
				// add border triangles data
				if (bIsBorder)
				{
					// nTip = 1 + 3k points at corner 1 of blade k in aa_triangleBezier, and j = 2k
					// at the matching border corner. Each blade's quad, from its outer edge to the
					// enlarged edge, is split into two triangles.
					int nTip = 1;
					int j = 0;
					for (int k = 0; k < _constBladeNum; k++)
					{
						// triangle part 1
						// write X, Y, color
						a[nAvertix].B = aaPoints[i].X + aa_triangleBezierBorder[j].X;
						a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierBorder[j].Y;
						a[nAvertix].F = border_color_argb;
						nAvertix++;

						a[nAvertix].B = aaPoints[i].X + aa_triangleBezierBorder[j + 1].X;
						a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierBorder[j + 1].Y;
						a[nAvertix].F = border_color_argb;
						nAvertix++;

						a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[nTip + 1].X;
						a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[nTip + 1].Y;
						a[nAvertix].F = border_color_argb;
						nAvertix++;

						// triangle part 2
						// write X, Y, color
						a[nAvertix].B = aaPoints[i].X + aa_triangleBezierBorder[j].X;
						a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierBorder[j].Y;
						a[nAvertix].F = border_color_argb;
						nAvertix++;

						a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[nTip + 1].X;
						a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[nTip + 1].Y;
						a[nAvertix].F = border_color_argb;
						nAvertix++;

						a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[nTip].X;
						a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[nTip].Y;
						a[nAvertix].F = border_color_argb;
						nAvertix++;

						j = j + 2;
						nTip = nTip + 3;
					}
				}

				// blades
				for (int h = 0; h < _constBladeNum; h++)
				{
					// write X, Y, color
					a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[h * _constTriangleNum_].X;
					a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[h * _constTriangleNum_].Y;
					a[nAvertix].F = color1_argb;
					nAvertix++;

					a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[h * _constTriangleNum_ + 1].X;
					a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[h * _constTriangleNum_ + 1].Y;
					a[nAvertix].F = color2_argb;
					nAvertix++;

					a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[h * _constTriangleNum_ + 2].X;
					a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[h * _constTriangleNum_ + 2].Y;
					a[nAvertix].F = color2_argb;
					nAvertix++;
				}
			}
			return a;
		}

		/// <summary>
		/// Builds a ring-shaped outline of a triangle: an outer triangle at the full marker size
		/// and an inner one shrunk by fOriginalWidth on each side. The ring between them is filled
		/// with six triangles, 18 vertices per point, all in m_color1. The inner corners are
		/// returned through aa, already scaled and rotated but not offset by any point position.
		/// </summary>
		private YI[] GenerateCountourTriangleMesh(PointFloat[] aaPoints, PointShapeStyle pointShapeStyle, float fOriginalWidth, out Vector2[] aa)
		{
			// number of sides for triangle shape
			int _constTriangleBezierPlanes = 3;
			// triangle contour color
			int border_color_argb = pointShapeStyle.m_color1.ToArgb();
			// Start corner, pointing along negative Y. Rotating it by 120°, 240° and 360° gives
			// corners 0, 1 and 2, so corner 2 ends up back at (0, -1).
			Vector2 v = new Vector2(0, -1);
			// scaling coefficients, to make shape with m_fWidth and m_fHeight
			float fScalingCoefficient = 2 * 0.31830989f;
			Matrix scaling = Matrix.Scaling(pointShapeStyle.m_fWidth * fScalingCoefficient, pointShapeStyle.m_fHeight * fScalingCoefficient, 0);
			// The inner triangle uses the size minus two outline widths. Example: height 20 with
			// fOriginalWidth 3 gives an inner height of 14. If the outline is wider than half the
			// size, the inner scale goes negative and the inner triangle flips.
			Matrix scalingOriginal = Matrix.Scaling((pointShapeStyle.m_fWidth - fOriginalWidth * 2.0f) * fScalingCoefficient, (pointShapeStyle.m_fHeight - fOriginalWidth * 2.0f) * fScalingCoefficient, 0);
			// rotation coefficients, to set shape with m_fAngle
			Matrix rotation = Matrix.RotationZ(-pointShapeStyle.m_fAngle * (float)Math.PI / 180);

			Vector2[] aa_triangleBezierScaled = new Vector2[_constTriangleBezierPlanes];
			Vector2[] aaOriginalVertices = new Vector2[_constTriangleBezierPlanes];
			for (int i = 0; i < _constTriangleBezierPlanes; i++)
			{
				// calculate x_i, y_i coordinate via angel (phi)
				float fAngle = (i + 1) * 2f * (float)Math.PI / _constTriangleBezierPlanes;
				// [ http://mathworld.wolfram.com/Rotation2D.html ]
				Matrix temp = Matrix.RotationZ(fAngle);

				aa_triangleBezierScaled[i] = Vector2.TransformCoordinate(v, temp);
				// SharpDX multiplies row vectors, so scaling is applied before the shape rotation.
				// Swapping the factors would stretch along rotated axes instead.
				aa_triangleBezierScaled[i] = Vector2.TransformCoordinate(aa_triangleBezierScaled[i], scaling * rotation);

				aaOriginalVertices[i] = Vector2.TransformCoordinate(v, temp);
				aaOriginalVertices[i] = Vector2.TransformCoordinate(aaOriginalVertices[i], scalingOriginal * rotation);
			}
			// The caller receives the same array used below, not a copy.
			aa = aaOriginalVertices;


			int unShapeNum = aaPoints.Length;
			int nAvertix = 0;
			// Six triangles of three vertices each for every point. The index writes below must
			// stay in step with this size.
			YI[] a = new YI[unShapeNum * 6 * 3];
			for (int i = 0; i < unShapeNum; i++)
			{
				// triangle 1
				a[nAvertix].B = aaPoints[i].X + aa_triangleBezierScaled[0].X;
				a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierScaled[0].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aaOriginalVertices[1].X;
				a[nAvertix].C = aaPoints[i].Y + aaOriginalVertices[1].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aaOriginalVertices[0].X;
				a[nAvertix].C = aaPoints[i].Y + aaOriginalVertices[0].Y;
				a[nAvertix++].F = border_color_argb;

				// triangle 2
				a[nAvertix].B = aaPoints[i].X + aa_triangleBezierScaled[0].X;
				a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierScaled[0].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aa_triangleBezierScaled[1].X;
				a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierScaled[1].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aaOriginalVertices[1].X;
				a[nAvertix].C = aaPoints[i].Y + aaOriginalVertices[1].Y;
				a[nAvertix++].F = border_color_argb;

				// triangle 3
				a[nAvertix].B = aaPoints[i].X + aa_triangleBezierScaled[0].X;
				a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierScaled[0].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aaOriginalVertices[0].X;
				a[nAvertix].C = aaPoints[i].Y + aaOriginalVertices[0].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aaOriginalVertices[2].X;
				a[nAvertix].C = aaPoints[i].Y + aaOriginalVertices[2].Y;
				a[nAvertix++].F = border_color_argb;

				// triangle 4
				a[nAvertix].B = aaPoints[i].X + aa_triangleBezierScaled[0].X;
				a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierScaled[0].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aaOriginalVertices[2].X;
				a[nAvertix].C = aaPoints[i].Y + aaOriginalVertices[2].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aa_triangleBezierScaled[2].X;
				a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierScaled[2].Y;
				a[nAvertix++].F = border_color_argb;

				// triangle 5
				a[nAvertix].B = aaPoints[i].X + aaOriginalVertices[2].X;
				a[nAvertix].C = aaPoints[i].Y + aaOriginalVertices[2].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aaOriginalVertices[1].X;
				a[nAvertix].C = aaPoints[i].Y + aaOriginalVertices[1].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aa_triangleBezierScaled[1].X;
				a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierScaled[1].Y;
				a[nAvertix++].F = border_color_argb;

				// triangle 6
				a[nAvertix].B = aaPoints[i].X + aaOriginalVertices[2].X;
				a[nAvertix].C = aaPoints[i].Y + aaOriginalVertices[2].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aa_triangleBezierScaled[1].X;
				a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierScaled[1].Y;
				a[nAvertix++].F = border_color_argb;

				a[nAvertix].B = aaPoints[i].X + aa_triangleBezierScaled[2].X;
				a[nAvertix].C = aaPoints[i].Y + aa_triangleBezierScaled[2].Y;
				a[nAvertix++].F = border_color_argb;
			}
			return a;
		}


		/// <summary>
		/// Generate triangle mesh for triangle shape.
		/// </summary>
		/// <param name="aaPoints">Point coordinates (X,Y)</param>
		/// <returns>array of vertex (triangles) to draw shape</returns>
		private YI[] GenerateTriangleMesh(PointFloat[] aaPoints, PointShapeStyle pointShapeStyle)
		{
			// number of sides for triangle shape
			int _constTriangleBezierPlanes = 3;
			// The same construction as in GenerateCountourTriangleMesh. Corners end up at 120°,
			// 240° and 360° from (0, -1).
			Vector2 v = new Vector2(0, -1);
			// scaling coefficients, to make shape with m_fWidth and m_fHeight
			float fScalingCoefficient = 2 * 0.31830989f;
			Matrix scaling = Matrix.Scaling(pointShapeStyle.m_fWidth * fScalingCoefficient, pointShapeStyle.m_fHeight * fScalingCoefficient, 0);
			// rotation coefficients, to set shape with m_fAngle
			Matrix rotation = Matrix.RotationZ(-pointShapeStyle.m_fAngle * (float)Math.PI / 180);

			Vector2[] aa_triangleBezier = new Vector2[_constTriangleBezierPlanes];
			for (int i = 0; i < _constTriangleBezierPlanes; i++)
			{
				// [ http://mathworld.wolfram.com/Rotation2D.html ]
				Matrix temp = Matrix.RotationZ((i + 1) * 2 * 3.1415927f / _constTriangleBezierPlanes);
				aa_triangleBezier[i] = Vector2.TransformCoordinate(v, temp);
				aa_triangleBezier[i] = Vector2.TransformCoordinate(aa_triangleBezier[i], scaling * rotation);
			}

			// Only corner offsets are passed. BuildTriangleMesh adds each point position.
			return BuildTriangleMesh(aaPoints, pointShapeStyle, aa_triangleBezier);
		}

		/// <summary>
		/// Build triangle vertices for each point from the triangle corners.
		/// </summary>
		/// <param name="aaPoints">Point coordinates (X,Y)</param>
		/// <param name="aa_triangleBezier">Scaled and rotated corners of the triangle</param>
		/// <returns>array of vertex (triangles) to draw shape</returns>
		private static YI[] BuildTriangleMesh(PointFloat[] aaPoints, PointShapeStyle pointShapeStyle, Vector2[] aa_triangleBezier)
		{
			// number of sides for triangle shape
			int _constTriangleBezierPlanes = 3;
			int unShapeNum = aaPoints.Length;
			YI[] a = null;
			int nAvertix = 0;
			// Linear, solid, or two equal colors need only one triangle per point with colors per
			// corner. Any other fill is drawn as a fan from the center, so a radial gradient can
			// shade from the center outward.
			if (pointShapeStyle.m_enumGradientFill == GradientFillPoint.Linear || pointShapeStyle.m_enumGradientFill == GradientFillPoint.Solid || pointShapeStyle.m_color1 == pointShapeStyle.m_color2)
			{
				// point color
				int color1_argb = pointShapeStyle.m_color1.ToArgb();
				// additional point color
				int color2_argb = pointShapeStyle.m_color2.ToArgb();
				// Linear with Direction.None and Solid both collapse to a single color.
				if ((pointShapeStyle.m_enumGradientFill == GradientFillPoint.Linear && pointShapeStyle.m_enumLinearGradientDirection == Direction.None) || pointShapeStyle.m_enumGradientFill == GradientFillPoint.Solid)
				{
					color2_argb = color1_argb;
				}

				// colors of corners 0, 1 and 2; Down and Vertical by default
				int colorCorner0 = color2_argb;
				int colorCorner1 = color2_argb;
				int colorCorner2 = color1_argb;
				if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Up)
				{
					colorCorner0 = color1_argb;
					colorCorner1 = color1_argb;
					colorCorner2 = color2_argb;
				}
				else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Right || pointShapeStyle.m_enumLinearGradientDirection == Direction.Horizontal)
				{
					colorCorner0 = color2_argb;
					colorCorner1 = color1_argb;
					colorCorner2 = color1_argb;
				}
				else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Left)
				{
					colorCorner0 = color1_argb;
					colorCorner1 = color2_argb;
					colorCorner2 = color1_argb;
				}

				a = new YI[unShapeNum * 3];
				for (int i = 0; i < unShapeNum; i++)
				{
					// write X, Y, color
					a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[0].X;
					a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[0].Y;
					a[nAvertix].F = colorCorner0;
					nAvertix++;

					a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[1].X;
					a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[1].Y;
					a[nAvertix].F = colorCorner1;
					nAvertix++;

					a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[2].X;
					a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[2].Y;
					a[nAvertix].F = colorCorner2;
					nAvertix++;
				}
			}
			else
			{
				// center color and edge color
				int color1_argb = pointShapeStyle.m_color1.ToArgb();
				int color2_argb = pointShapeStyle.m_color2.ToArgb();
				// Three fan triangles of three vertices each per point. The center gets color1 and
				// the corners get color2.
				a = new YI[unShapeNum * _constTriangleBezierPlanes * 3];
				for (int i = 0; i < unShapeNum; i++)
				{
					for (int h = 0; h < _constTriangleBezierPlanes; h++)
					{
						// triangle mesh for draw part of shape
						// write X, Y, color
						a[nAvertix].B = aaPoints[i].X;
						a[nAvertix].C = aaPoints[i].Y;
						a[nAvertix].F = color1_argb;
						nAvertix++;

						a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[h].X;
						a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[h].Y;
						a[nAvertix].F = color2_argb;
						nAvertix++;

						// Wraps the last edge back to corner 0 so the fan closes. Example with 3
						// corners: edges (0,1), (1,2), (2,0).
						int indexShift = h + 1;
						if (h == _constTriangleBezierPlanes - 1)
							indexShift = 0;
						// with index shifting, so to be alwayes there
						// write X, Y, color
						a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[indexShift].X;
						a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[indexShift].Y;
						a[nAvertix].F = color2_argb;
						nAvertix++;
					}
				}
			}

			return a;
		}

		/// <summary>
		/// Generate triangle mesh for rectangle shape.
		/// </summary>
		/// <param name="aaPoints">Point coordinates (X,Y)</param>
		/// <returns>array of vertex (triangles) to draw shape</returns>
		private YI[] GenerateRectangleMesh(PointFloat[] aaPoints, PointShapeStyle pointShapeStyle)
		{
			// real shape have (4 triangles * 3 sides) in this case need 4 planes (4 * 3 sides)
			int _constTriangleBezierPlanesShapePlanes = 4;
			// scaling coefficients, to make shape with m_fWidth and m_fHeight
			float fScalingCoefficient = 2 * 0.5f / 2;
			Matrix scaling = Matrix.Scaling(pointShapeStyle.m_fWidth * fScalingCoefficient, pointShapeStyle.m_fHeight * fScalingCoefficient, 0);
			// rotation coefficients, to set shape with m_fAngle
			Matrix rotation = Matrix.RotationZ(-pointShapeStyle.m_fAngle * (float)Math.PI / 180);

			// Corner order is (1,-1), (1,1), (-1,1), (-1,-1). The fan and the two-triangle split
			// below both rely on this order.
			Vector2[] aa_triangleBezier = new Vector2[_constTriangleBezierPlanesShapePlanes];
			aa_triangleBezier[0].X = 1;
			aa_triangleBezier[0].Y = -1;
			aa_triangleBezier[1].X = 1;
			aa_triangleBezier[1].Y = 1;
			aa_triangleBezier[2].X = -1;
			aa_triangleBezier[2].Y = 1;
			aa_triangleBezier[3].X = -1;
			aa_triangleBezier[3].Y = -1;
			for (int i = 0; i < _constTriangleBezierPlanesShapePlanes; i++)
			{
				// use scaling and rotation cooeficients to gets correct shape
				aa_triangleBezier[i] = Vector2.TransformCoordinate(aa_triangleBezier[i], scaling * rotation);
			}

			return BuildRectangleMesh(aaPoints, pointShapeStyle, aa_triangleBezier);
		}

		/// <summary>
		/// Build rectangle vertices for each point from the rectangle corners.
		/// </summary>
		/// <param name="aaPoints">Point coordinates (X,Y)</param>
		/// <param name="aa_triangleBezier">Scaled and rotated corners of the rectangle</param>
		/// <returns>array of vertex (triangles) to draw shape</returns>
		private static YI[] BuildRectangleMesh(PointFloat[] aaPoints, PointShapeStyle pointShapeStyle, Vector2[] aa_triangleBezier)
		{
			// point color
			int color1_argb = pointShapeStyle.m_color1.ToArgb();
			// additional point color
			int color2_argb = pointShapeStyle.m_color2.ToArgb();
			int unShapeNum = aaPoints.Length;
			int _constTriangleBezierPlanesShapePlanes = 4;
			YI[] a = null;

			// The color is collapsed before the branch test, so equal colors and solid fills share
			// the two-triangle path.
			if ((pointShapeStyle.m_enumGradientFill == GradientFillPoint.Linear && pointShapeStyle.m_enumLinearGradientDirection == Direction.None) || pointShapeStyle.m_enumGradientFill == GradientFillPoint.Solid)
			{
				color2_argb = color1_argb;
			}

			if (pointShapeStyle.m_enumGradientFill == GradientFillPoint.Linear || pointShapeStyle.m_enumGradientFill == GradientFillPoint.Solid || pointShapeStyle.m_color1 == pointShapeStyle.m_color2)
			{
				// colors of corners 0..3
				int colorCorner0 = color1_argb;
				int colorCorner1 = color2_argb;
				int colorCorner2 = color2_argb;
				int colorCorner3 = color1_argb;
				// The initial values equal the Down/Vertical case, so any direction not listed,
				// such as None, shades like Down.
				if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Down || pointShapeStyle.m_enumLinearGradientDirection == Direction.Vertical)
				{
					colorCorner0 = color1_argb;
					colorCorner1 = color2_argb;
					colorCorner2 = color2_argb;
					colorCorner3 = color1_argb;
				}
				else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Up)
				{
					colorCorner0 = color2_argb;
					colorCorner1 = color1_argb;
					colorCorner2 = color1_argb;
					colorCorner3 = color2_argb;
				}
				else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Right || pointShapeStyle.m_enumLinearGradientDirection == Direction.Horizontal)
				{
					colorCorner0 = color2_argb;
					colorCorner1 = color2_argb;
					colorCorner2 = color1_argb;
					colorCorner3 = color1_argb;
				}
				else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Left)
				{
					colorCorner0 = color1_argb;
					colorCorner1 = color1_argb;
					colorCorner2 = color2_argb;
					colorCorner3 = color2_argb;
				}

				// triangle 1
				float vx_3 = aa_triangleBezier[3].X;
				float vx_0 = aa_triangleBezier[0].X;
				float vx_2 = aa_triangleBezier[2].X;
				float vy_3 = aa_triangleBezier[3].Y;
				float vy_0 = aa_triangleBezier[0].Y;
				float vy_2 = aa_triangleBezier[2].Y;

				// triangle 2
				float vx_0_ = aa_triangleBezier[0].X;
				float vx_1_ = aa_triangleBezier[1].X;
				float vx_2_ = aa_triangleBezier[2].X;
				float vy_0_ = aa_triangleBezier[0].Y;
				float vy_1_ = aa_triangleBezier[1].Y;
				float vy_2_ = aa_triangleBezier[2].Y;

				int _constTriangleBezierPlanesGradient = 2;
				int _constTriangleNum_ = 3; // constant number of vertices for triangle
				a = new YI[aaPoints.Length * _constTriangleBezierPlanesGradient * _constTriangleNum_];
				int nAvertix = 0;
				for (int i = 0; i < unShapeNum; i++)
				{
					// triangle part 1
					// write X, Y, color
					a[nAvertix].B = aaPoints[i].X + vx_3;
					a[nAvertix].C = aaPoints[i].Y + vy_3;
					a[nAvertix].F = colorCorner3;
					nAvertix++;

					a[nAvertix].B = aaPoints[i].X + vx_0;
					a[nAvertix].C = aaPoints[i].Y + vy_0;
					a[nAvertix].F = colorCorner0;
					nAvertix++;

					a[nAvertix].B = aaPoints[i].X + vx_2;
					a[nAvertix].C = aaPoints[i].Y + vy_2;
					a[nAvertix].F = colorCorner2;
					nAvertix++;

					// triangle part 2
					// write X, Y, color
					a[nAvertix].B = aaPoints[i].X + vx_0_;
					a[nAvertix].C = aaPoints[i].Y + vy_0_;
					a[nAvertix].F = colorCorner0;
					nAvertix++;

					a[nAvertix].B = aaPoints[i].X + vx_1_;
					a[nAvertix].C = aaPoints[i].Y + vy_1_;
					a[nAvertix].F = colorCorner1;
					nAvertix++;

					a[nAvertix].B = aaPoints[i].X + vx_2_;
					a[nAvertix].C = aaPoints[i].Y + vy_2_;
					a[nAvertix].F = colorCorner2;
					nAvertix++;
				}
			}
			else
			{
				// center color and edge color
				int colorCenter_argb = pointShapeStyle.m_color1.ToArgb();
				int colorEdge_argb = pointShapeStyle.m_color2.ToArgb();
				// Four fan triangles, 12 vertices per point, in the radial case.
				a = new YI[unShapeNum * _constTriangleBezierPlanesShapePlanes * 3];
				int nAvertix = 0;
				for (int i = 0; i < unShapeNum; i++)
				{
					for (int h = 0; h < _constTriangleBezierPlanesShapePlanes; h++)
					{
						// triangle mesh for draw part of shape
						// write X, Y, color
						a[nAvertix].B = aaPoints[i].X;
						a[nAvertix].C = aaPoints[i].Y;
						a[nAvertix].F = colorCenter_argb;
						nAvertix++;
						// write X, Y, color
						a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[h].X;
						a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[h].Y;
						a[nAvertix].F = colorEdge_argb;
						nAvertix++;

						int indexShift = h + 1;
						if (h == _constTriangleBezierPlanesShapePlanes - 1)
							indexShift = 0;

						// with index shifting, so to be alwayes there
						// write X, Y, color
						a[nAvertix].B = aaPoints[i].X + aa_triangleBezier[indexShift].X;
						a[nAvertix].C = aaPoints[i].Y + aa_triangleBezier[indexShift].Y;
						a[nAvertix].F = colorEdge_argb;
						nAvertix++;
					}
				}
			}
			return a;
		}

		/// <summary>
		/// Rectangle markers with one color per point. intColorArray supplies each point's color1
		/// by index and must have at least XYarray.Length entries. m_color2 is still the shared
		/// second color.
		/// </summary>
		internal XI GenerateShapeMesh(PointFloat[] XYarray, PointShapeStyle pointShapeStyle, int[] intColorArray)
		{
			YI[] a = null;
			// number of vertices
			int unShapeNum = XYarray.Length;
			// number of sides for shape
			int _constTriangleBezierPlanesShapePlanes = 4;
			int nAvertix = 0;
			float fScalingCoefficient = 2 * 0.5f / 2;
			Matrix scaling = Matrix.Scaling(pointShapeStyle.m_fWidth * fScalingCoefficient, pointShapeStyle.m_fHeight * fScalingCoefficient, 0);
			// rotation coefficients, to set shape with m_fAngle
			Matrix rotation = Matrix.RotationZ(-pointShapeStyle.m_fAngle * (float)Math.PI / 180);

			Vector2[] aa_triangleBezier = new Vector2[_constTriangleBezierPlanesShapePlanes];
			aa_triangleBezier[0].X = 1;
			aa_triangleBezier[0].Y = -1;
			aa_triangleBezier[1].X = 1;
			aa_triangleBezier[1].Y = 1;
			aa_triangleBezier[2].X = -1;
			aa_triangleBezier[2].Y = 1;
			aa_triangleBezier[3].X = -1;
			aa_triangleBezier[3].Y = -1;
			for (int i = 0; i < _constTriangleBezierPlanesShapePlanes; i++)
			{
				// use scaling and rotation cooeficients to gets correct shape
				aa_triangleBezier[i] = Vector2.TransformCoordinate(aa_triangleBezier[i], scaling * rotation);
			}

			if (pointShapeStyle.m_enumGradientFill == GradientFillPoint.Linear || pointShapeStyle.m_enumGradientFill == GradientFillPoint.Solid || pointShapeStyle.m_color1 == pointShapeStyle.m_color2)
			{
				// triangle 1
				float vx_3 = aa_triangleBezier[3].X;
				float vx_0 = aa_triangleBezier[0].X;
				float vx_2 = aa_triangleBezier[2].X;
				float vy_3 = aa_triangleBezier[3].Y;
				float vy_0 = aa_triangleBezier[0].Y;
				float vy_2 = aa_triangleBezier[2].Y;

				// triangle 2
				float vx_0_ = aa_triangleBezier[0].X;
				float vx_1_ = aa_triangleBezier[1].X;
				float vx_2_ = aa_triangleBezier[2].X;
				float vy_0_ = aa_triangleBezier[0].Y;
				float vy_1_ = aa_triangleBezier[1].Y;
				float vy_2_ = aa_triangleBezier[2].Y;

				int _constTriangleBezierPlanesGradient = 2;
				int _constTriangleNum_ = 3; // constant number of vertices for triangle
				a = new YI[XYarray.Length * _constTriangleBezierPlanesGradient * _constTriangleNum_];
				nAvertix = 0;

				int color1_argb;
				// Read once. It is overwritten per point only when the fill collapses to a single
				// color, and in that case it is reassigned on every iteration, so no point
				// inherits another point's color.
				int color2_argb = pointShapeStyle.m_color2.ToArgb();
				for (int i = 0; i < unShapeNum; i++)
				{
					// A per-point color replaces m_color1. The branch test above still compares
					// m_color1 and m_color2, not this color.
					color1_argb = intColorArray[i];
					if ((pointShapeStyle.m_enumGradientFill == GradientFillPoint.Linear && pointShapeStyle.m_enumLinearGradientDirection == Direction.None) || pointShapeStyle.m_enumGradientFill == GradientFillPoint.Solid)
					{
						color2_argb = color1_argb;
					}

					// colors of corners 0..3
					int colorCorner0 = color1_argb;
					int colorCorner1 = color2_argb;
					int colorCorner2 = color2_argb;
					int colorCorner3 = color1_argb;

					// additional point color
					if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Down || pointShapeStyle.m_enumLinearGradientDirection == Direction.Vertical)
					{
						colorCorner0 = color1_argb;
						colorCorner1 = color2_argb;
						colorCorner2 = color2_argb;
						colorCorner3 = color1_argb;
					}
					else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Up)
					{
						colorCorner0 = color2_argb;
						colorCorner1 = color1_argb;
						colorCorner2 = color1_argb;
						colorCorner3 = color2_argb;
					}
					else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Right || pointShapeStyle.m_enumLinearGradientDirection == Direction.Horizontal)
					{
						colorCorner0 = color2_argb;
						colorCorner1 = color2_argb;
						colorCorner2 = color1_argb;
						colorCorner3 = color1_argb;
					}
					else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Left)
					{
						colorCorner0 = color1_argb;
						colorCorner1 = color1_argb;
						colorCorner2 = color2_argb;
						colorCorner3 = color2_argb;
					}

					// 1st triangle
					// triangle mesh for draw part of shape
					// write X, Y, color
					a[nAvertix].B = XYarray[i].X + vx_3;
					a[nAvertix].C = XYarray[i].Y + vy_3;
					a[nAvertix].F = colorCorner3;
					nAvertix++;

					a[nAvertix].B = XYarray[i].X + vx_0;
					a[nAvertix].C = XYarray[i].Y + vy_0;
					a[nAvertix].F = colorCorner0;
					nAvertix++;

					a[nAvertix].B = XYarray[i].X + vx_2;
					a[nAvertix].C = XYarray[i].Y + vy_2;
					a[nAvertix].F = colorCorner2;
					nAvertix++;

					// 2nd triangle
					// write X, Y, color
					a[nAvertix].B = XYarray[i].X + vx_0_;
					a[nAvertix].C = XYarray[i].Y + vy_0_;
					a[nAvertix].F = colorCorner0;
					nAvertix++;

					a[nAvertix].B = XYarray[i].X + vx_1_;
					a[nAvertix].C = XYarray[i].Y + vy_1_;
					a[nAvertix].F = colorCorner1;
					nAvertix++;

					a[nAvertix].B = XYarray[i].X + vx_2_;
					a[nAvertix].C = XYarray[i].Y + vy_2_;
					a[nAvertix].F = colorCorner2;
					nAvertix++;
				}
			}
			else
			{
				// additional point color
				int color2_argb = pointShapeStyle.m_color2.ToArgb();
				a = new YI[unShapeNum * _constTriangleBezierPlanesShapePlanes * 3];
				nAvertix = 0;
				for (int i = 0; i < unShapeNum; i++)
				{
					// The center takes the point's own color and the edges take the shared
					// m_color2.
					int color1_argb = intColorArray[i];
					for (int h = 0; h < _constTriangleBezierPlanesShapePlanes; h++)
					{
						// triangle mesh for draw part of shape
						// write X, Y, color
						a[nAvertix].B = XYarray[i].X;
						a[nAvertix].C = XYarray[i].Y;
						a[nAvertix].F = color1_argb;
						nAvertix++;
						// write X, Y, color
						a[nAvertix].B = XYarray[i].X + aa_triangleBezier[h].X;
						a[nAvertix].C = XYarray[i].Y + aa_triangleBezier[h].Y;
						a[nAvertix].F = color2_argb;
						nAvertix++;

						int indexShift = h + 1;
						if (h == _constTriangleBezierPlanesShapePlanes - 1)
							indexShift = 0;
						// with index shifting, so to be alwayes there
						// write X, Y, color
						a[nAvertix].B = XYarray[i].X + aa_triangleBezier[indexShift].X;
						a[nAvertix].C = XYarray[i].Y + aa_triangleBezier[indexShift].Y;
						a[nAvertix].F = color2_argb;
						nAvertix++;
					}
				}
			}
			XI result = new XI();
			// Tags the mesh kind. TrimMesh uses this tag to pick which buffers to shorten.
			result.A = DI.G;
			// Depending on M, the vertices are stored either after passing through LF.H, in B, or
			// unchanged, in C. Only one of the two is set.
			if (M == false)
				result.B = LF.H(a);
			else
				result.C = a;
			return result;
		}

		/// <summary>
		/// Generate textured triangle mesh for picture shape.
		/// </summary>
		/// <param name="aaPoints">Point coordinates (X,Y)</param>
		/// <returns>array of vertex (triangles) to draw shape</returns>
		private LE[] GeneratePictureTriangleMesh(PointFloat[] aaPoints, PointShapeStyle pointShapeStyle)
		{
			// real shape have (4 triangles * 3 sides) in this case need 4 planes (4 * 3 sides)
			int _constTriangleBezierPlanesShapePlanes = 4;
			// point color
			int color_argb = pointShapeStyle.m_colorBitmapImageTint.ToArgb();
			// scaling coefficients, to make shape with m_fWidth and m_fHeight
			float fScalingCoefficient = 2 * 0.5f / 2;
			Matrix scaling = Matrix.Scaling(pointShapeStyle.m_fWidth * fScalingCoefficient, pointShapeStyle.m_fHeight * fScalingCoefficient, 0);
			// rotation coefficients, to set shape with m_fAngle
			Matrix rotation = Matrix.RotationZ(-pointShapeStyle.m_fAngle * (float)Math.PI / 180);

			Vector2[] aa_triangleBezier = new Vector2[_constTriangleBezierPlanesShapePlanes];
			aa_triangleBezier[0].X = 1;
			aa_triangleBezier[0].Y = -1;
			aa_triangleBezier[1].X = 1;
			aa_triangleBezier[1].Y = 1;
			aa_triangleBezier[2].X = -1;
			aa_triangleBezier[2].Y = 1;
			aa_triangleBezier[3].X = -1;
			aa_triangleBezier[3].Y = -1;
			for (int i = 0; i < _constTriangleBezierPlanesShapePlanes; i++)
			{
				// use scaling and rotation cooeficients to gets correct shape
				aa_triangleBezier[i] = Vector2.TransformCoordinate(aa_triangleBezier[i], scaling * rotation);
			}

			int unShapeNum = aaPoints.Length;

			LE[] a = null;
			int nAvertix = 0;
			// two triangles needed for simple rectangle
			int _constTriangleBezierPlanesGradient = 2;
			int _constTriangleNum_ = 3; // constant number of vertices for triangle

			// triangle 1
			float vx_3 = aa_triangleBezier[3].X;
			float vx_0 = aa_triangleBezier[0].X;
			float vx_2 = aa_triangleBezier[2].X;
			float vy_3 = aa_triangleBezier[3].Y;
			float vy_0 = aa_triangleBezier[0].Y;
			float vy_2 = aa_triangleBezier[2].Y;

			// triangle 2
			float vx_0_ = aa_triangleBezier[0].X;
			float vx_1_ = aa_triangleBezier[1].X;
			float vx_2_ = aa_triangleBezier[2].X;
			float vy_0_ = aa_triangleBezier[0].Y;
			float vy_1_ = aa_triangleBezier[1].Y;
			float vy_2_ = aa_triangleBezier[2].Y;

			a = new LE[aaPoints.Length * _constTriangleBezierPlanesGradient * _constTriangleNum_];
			nAvertix = 0;

			// texture coordinates, per vertex
			float u_left = 0.0f;
			float u_right = 1.0f;
			float v_top = 0.0f;
			float v_bottom = 1.0f;

			for (int i = 0; i < unShapeNum; i++)
			{
				float x = aaPoints[i].X;
				float y = aaPoints[i].Y;

				// triangle part 1
				a[nAvertix++] = new LE(x + vx_3, y + vy_3, 0, 1, color_argb, u_left, v_top);
				a[nAvertix++] = new LE(x + vx_0, y + vy_0, 0, 1, color_argb, u_right, v_top);
				a[nAvertix++] = new LE(x + vx_2, y + vy_2, 0, 1, color_argb, u_left, v_bottom);
				// triangle part 2
				a[nAvertix++] = new LE(x + vx_0_, y + vy_0_, 0, 1, color_argb, u_right, v_top);
				a[nAvertix++] = new LE(x + vx_1_, y + vy_1_, 0, 1, color_argb, u_right, v_bottom);
				a[nAvertix++] = new LE(x + vx_2_, y + vy_2_, 0, 1, color_argb, u_left, v_bottom);
			}
			return a;
		}

		/// <summary>
		/// Search angel between two vectors
		/// </summary>
		/// <param name="vectorA">Vector form the beginning of coordinate system to main point A</param>
		/// <param name="vectorB">Vector form the beginning of coordinate system to main point B</param>
		/// <returns>The angle between vectors [0 ; PI]</returns>
		/// [ http://en.wikipedia.org/wiki/Angle_between_two_vectors ]
		private double AngleBetween(Vector2 vectorA, Vector2 vectorB)
		{
			// Divides by the product of lengths, so a zero-length vector gives NaN. Rounding can
			// also push the ratio just past ±1, which makes Acos return NaN.
			double dFindAngle = Math.Acos(Vector2.Dot(vectorA, vectorB) / (vectorA.Length() * vectorB.Length()));
			// NaN is reported as 0, so a degenerate vector reads as "no angle" instead of
			// spreading NaN.
			if (double.IsNaN(dFindAngle))
			{
				return 0;
			}
			else
				return dFindAngle;
		}

		/// <summary>
		/// Remove the given number of leading values from the buffers of the mesh
		/// </summary>
		/// <param name="mesh">class, to reduce values in vertex/index buffer</param>
		/// <param name="count">how many leading values to remove from vertex/index buffer</param>
		/// <returns>updated mesh class (XI)</returns>
		internal XI TrimMesh(XI mesh, int count)
		{
			// avoid null references
			if (mesh == null)
				return null;

			// Zero or a negative count leaves the mesh unchanged.
			if (count <= 0)
				return mesh;

			// These kinds keep vertices in C and indices in B. Either may be null or empty, and
			// each is trimmed separately.
			if (mesh.A == DI.A || mesh.A == DI.B || mesh.A == DI.G)
			{
				if (mesh.C != null && mesh.C.Length > 0)
				{
					int _vertexBuffer_len = mesh.C.Length;
					int _vertexBuffer_new_len = _vertexBuffer_len - count;
					// Removing as many or more elements than exist leaves an empty array, not
					// null.
					if (_vertexBuffer_new_len <= 0)
					{
						mesh.C = new YI[0];
					}
					else
					{
						YI[] _oneVertexBuffer_new = new YI[_vertexBuffer_new_len];
						// The tail is copied into a new array and the field is replaced. Any other
						// holder of the old array still sees the full data.
						Array.Copy(mesh.C, count, _oneVertexBuffer_new, 0, _vertexBuffer_len - count);
						mesh.C = _oneVertexBuffer_new;
					}
				}

				// indexBuffer
				if (mesh.B != null && mesh.B.Length > 0)
				{
					int _oneIndexBuffer_len = mesh.B.Length;
					int _oneIndexBuffer_new_len = _oneIndexBuffer_len - count;
					if (_oneIndexBuffer_new_len <= 0)
					{
						mesh.B = new AJ[0];
					}
					else
					{
						AJ[] _indexBuffer_new = new AJ[_oneIndexBuffer_new_len];
						Array.Copy(mesh.B, count, _indexBuffer_new, 0, _oneIndexBuffer_len - count);
						mesh.B = _indexBuffer_new;
					}
				}
			}
			else if (mesh.A == DI.C || mesh.A == DI.F)
			{
				if (mesh.F != null && mesh.F.Length > 0)
				{
					int _oneCentrPointVertexBuffer_len = mesh.F.Length;
					int _oneCentrPointVertexBuffer_new_len = _oneCentrPointVertexBuffer_len - count;
					if (_oneCentrPointVertexBuffer_new_len <= 0)
					{
						mesh.F = new Vector2[0];
					}
					else
					{
						Vector2[] _centrPointBuffer_new = new Vector2[_oneCentrPointVertexBuffer_new_len];
						Array.Copy(mesh.F, count, _centrPointBuffer_new, 0, _oneCentrPointVertexBuffer_len - count);
						mesh.F = _centrPointBuffer_new;
					}
				}
			}
			else if (mesh.A == DI.H && mesh.H != null && mesh.H.Length > 0)
			{
				int _oneVertexBuffer_len = mesh.H.Length;
				int _oneVertexBuffer_new_len = _oneVertexBuffer_len - count;
				if (_oneVertexBuffer_new_len <= 0)
				{
					mesh.H = new LE[0];
				}
				else
				{
					LE[] _oneVertexBuffer_new = new LE[_oneVertexBuffer_new_len];
					Array.Copy(mesh.H, count, _oneVertexBuffer_new, 0, _oneVertexBuffer_len - count);
					mesh.H = _oneVertexBuffer_new;
				}
			}

			return mesh;
		}

		#endregion Generate Vertices


		#endregion Methods
	}
}

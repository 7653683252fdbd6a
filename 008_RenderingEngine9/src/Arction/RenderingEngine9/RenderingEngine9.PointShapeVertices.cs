/*
 * Builds Direct3D9 vertex data for one point marker at pixel position (x, y) and stores it in a
 * dyhwb draw-data object passed by reference. UpdatePointShapeDrawData takes one of two paths. If
 * only the position changed, it shifts the existing object. Otherwise it picks a triangulation by
 * Shape: a textured quad, a circle with a sector ring, a rectangle or triangle with separate
 * border and fill, or the cross, spike and flag helpers. The private helpers return flat triangle
 * lists of dyhwf, where each three entries form one triangle and corner offsets are added to each
 * marker centre. For rectangles and triangles, border triangles come before fill triangles in the
 * final array. The swuia flag decides whether that array stays in hdrvx or goes through yegzy into
 * hdrve.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;
namespace Arction.RenderingEngine9
{
	public partial class RenderingEngine9 : RenderingEngineBase
	{
		/// <summary>
		/// dd is replaced in place. It can come back disposed and null (texture marker with
		/// negative id), as a new or reused dyhwb, or unchanged when no vertices were produced.
		/// </summary>
		public override void UpdatePointShapeDrawData(ref DrawData dd, int x, int y, PointShapeData pointShapeData)
		{
			// The fast path needs an existing dyhwb, and yegxy gets only the offset from the
			// stored position2D. For example, stored (100, 50) and new (110, 45) give (10, -5);
			// nothing is rebuilt.
			if (dd is dyhwb && pointShapeData.OnlyPositionChanged)
			{
				yegxy(dd as dyhwb, x - pointShapeData.position2D.X, y - pointShapeData.position2D.Y);
				return;
			}
			Shape shape = pointShapeData.shape;
			int textureId = pointShapeData.textureID;
			bool antialiasing = pointShapeData.antialiasing;
			float width = pointShapeData.width;
			float height = pointShapeData.height;
			int color1 = pointShapeData.color1;
			int color2 = pointShapeData.color2;
			int color3 = pointShapeData.color3;
			GradientFillPoint gradientFillPoint = pointShapeData.gradientFillPoint;
			Direction gradientDirection = pointShapeData.gradientDirection;
			float borderWidth = pointShapeData.borderWidth;
			int colorBorder = pointShapeData.colorBorder;
			float angle = pointShapeData.angle;
			int colorBitmapTint = pointShapeData.colorBitmapTint;
			float bodyThickness = pointShapeData.bodyThickness;
			// The UV item is looked up for every shape, not only texture markers; the as cast
			// yields null when the item is not a dyhwm.
			dyhwm textureUV = m_TextureUVContainer.GetItem(textureId) as dyhwm;
			if (shape == Shape.TextureMarkerCircle)
			{
				// A negative texture id ends with dd disposed and set to null, so the caller gets
				// no draw data for this marker.
				if (textureId < 0)
				{
					DrawData.DisposeAndNull(ref dd);
					return;
				}
				dyhxa[] textureVertices = yehaw(new PointFloat[] { new PointFloat(x, y) }, width, height, borderWidth, angle, colorBitmapTint);
				int length = textureVertices.Length;
				// Each vertex is snapped to a half-pixel grid by truncating toward zero and then
				// adding 0.5 to x and subtracting 0.5 from y. For example, (10.7, 20.3) becomes
				// (10.5, 19.5), and x = -3.2 becomes -2.5.
				for (int i = 0; i < length; i++)
				{
					textureVertices[i].oprcx = (int)textureVertices[i].oprcx + 0.5f;
					textureVertices[i].oprcy = (int)textureVertices[i].oprcy - 0.5f;
				}
				// An existing dyhwb is not reused here. A reference on textureId is added first,
				// then the old object is disposed and a new one is built below with hdrva set to
				// textureId.
				dyhwb m_MarkerDrawData = dd as dyhwb;
				if (m_MarkerDrawData != null)
				{
					m_TextureUVContainer.AddRef(textureId, 1);
					m_MarkerDrawData.Dispose();
					m_MarkerDrawData = null;
				}
				if (m_MarkerDrawData == null)
				{
					m_MarkerDrawData = new dyhwb(this);
					m_MarkerDrawData.hdrva = textureId;
				}
				else if (m_MarkerDrawData.hdrva != textureId)
				{
					yegyc(m_MarkerDrawData.hdruz as dyhwm, 1);
					m_TextureUVContainer.DisposeItem(m_MarkerDrawData.hdrva);
					yegyb(textureUV, 1);
					m_TextureUVContainer.AddRef(textureId, 1);
				}
				// The texture path stores its vertices in hdrwb and clears hdrve, so the
				// colored-vertex buffer from an earlier shape does not stay attached.
				m_MarkerDrawData.hdruz = textureUV;
				m_MarkerDrawData.hdrve = null;
				m_MarkerDrawData.hdrwb = textureVertices;
				m_MarkerDrawData.hdrvc = dyhwc.etttx;
				dd = m_MarkerDrawData;
				return;
			}
			dyhwf[] fillVertices = null;
			dyhwf[] borderVertices = null;
			dyhwf[] vertices = null;
			// Outer size adds the border on both sides; width 10 with borderWidth 2 gives
			// outerWidth 14. The border builders get this outer size, while the fill builders get
			// the plain width and height.
			float outerWidth = width + 2f * borderWidth;
			float outerHeight = height + 2f * borderWidth;
			GradientFillPoint fillPoint = gradientFillPoint;
			// drawData is null when dd is null or not a dyhwb; a new one is then created only if
			// vertices come out non-empty.
			dyhwb drawData = dd as dyhwb;
			if (shape == Shape.Circle)
			{
				if (borderWidth > 0f)
				{
					Vector2[] sectorVectors;
					// TriangulateSector builds the border ring at the outer size in colorBorder.
					// Through sectorVectors it also returns the directions that
					// TriangulateCircleList uses, so the fill meets the ring's inner edge.
					PointFloatColored[] sectorVertices = TriangulateSector(new PointFloat(x, y), textureUV, antialiasing, outerWidth, outerHeight, borderWidth, angle, out sectorVectors, colorBorder);
					// The fill circle uses three vertices (one triangle) per sector vector. The
					// ring vertices follow it in the same array, so for the circle the border
					// comes after the fill.
					int circleVertexCount = sectorVectors.Length * 3;
					// The existing hdrvx array is reused only when its length matches exactly,
					// which avoids a new allocation each update. The reused array is the one the
					// draw data already holds, so it is overwritten in place.
					if (drawData != null && drawData.hdrvx != null && drawData.hdrvx.Length == circleVertexCount + sectorVertices.Length)
					{
						fillVertices = drawData.hdrvx;
					}
					else
					{
						fillVertices = new dyhwf[circleVertexCount + sectorVertices.Length];
					}
					// fillVertices is passed by ref, and the circle triangles fill the first
					// circleVertexCount slots; the loop below writes the ring into the rest.
					TriangulateCircleList<dyhwf>(new PointFloat(x, y), textureUV, antialiasing, width, height, borderWidth, angle, sectorVectors, ref fillVertices, color1, color2, fillPoint);
					for (int i = 0; i < sectorVertices.Length; i++)
					{
						// Only position and color are copied from the sector points into the ring
						// slots.
						fillVertices[i + circleVertexCount].ysllo = sectorVertices[i].X;
						fillVertices[i + circleVertexCount].ysllp = sectorVertices[i].Y;
						fillVertices[i + circleVertexCount].ysllq = sectorVertices[i].Color;
					}
				}
				else
				{
					// Without a border, yegxo builds the whole circle from the plain width and
					// height.
					fillVertices = yegxo(new PointFloat[] { new PointFloat(x, y) }, shape, textureUV, antialiasing, width, height, borderWidth, angle, (ArgbColorArray)color1, (ArgbColorArray)color2, gradientFillPoint);
				}
			}
			else if (shape == Shape.RectangleRotated)
			{
				if (borderWidth > 0f)
				{
					// innerCorners comes back from the border builder and becomes the fill's
					// corner set. The fill therefore starts exactly at the border's inner edge,
					// and the border triangles leave that area uncovered.
					Vector2[] innerCorners;
					borderVertices = CreateRectangleBorderVertices(new PointFloat[] { new PointFloat(x, y) }, shape, textureUV, antialiasing, outerWidth, outerHeight, borderWidth, angle, out innerCorners, (ArgbColorArray)colorBorder);
					fillVertices = CreateRectangleFillVertices(new PointFloat(x, y), shape, textureUV, antialiasing, width, height, borderWidth, angle, innerCorners, color1, color2, fillPoint, gradientDirection);
				}
				else
				{
					// With no border, the rectangle fill is built from its own corners at the
					// plain size.
					fillVertices = CreateRectangleVertices(new PointFloat[] { new PointFloat(x, y) }, shape, textureUV, antialiasing, width, height, borderWidth, angle, (ArgbColorArray)color1, (ArgbColorArray)color2, fillPoint, gradientDirection);
				}
			}
			else if (shape == Shape.TriangleRotated)
			{
				if (borderWidth > 0f)
				{
					Vector2[] innerCorners;
					borderVertices = CreateTriangleBorderVertices(new PointFloat[] { new PointFloat(x, y) }, shape, textureUV, antialiasing, outerWidth, outerHeight, borderWidth, angle, out innerCorners, (ArgbColorArray)colorBorder);
					fillVertices = CreateTriangleFillVertices(new PointFloat[] { new PointFloat(x, y) }, shape, textureUV, antialiasing, width, height, borderWidth, angle, innerCorners, (ArgbColorArray)color1, (ArgbColorArray)color2, fillPoint, gradientDirection);
				}
				else
				{
					fillVertices = CreateTriangleVertices(new PointFloat[] { new PointFloat(x, y) }, shape, textureUV, antialiasing, width, height, borderWidth, angle, (ArgbColorArray)color1, (ArgbColorArray)color2, fillPoint, gradientDirection);
				}
			}
			else if (shape == Shape.Cross)
			{
				// The cross and spike helpers return colored points that already contain every
				// color and the border. They are copied one to one into a fresh dyhwf array on
				// each call.
				PointFloatColored[] crossVertices = TriangulateCrossList(new PointFloat(x, y), width, height, angle, borderWidth, shape, gradientFillPoint, color1, color2, color3, colorBorder, bodyThickness);
				int crossVertexCount = crossVertices.Length;
				fillVertices = new dyhwf[crossVertexCount];
				for (int i = 0; i < crossVertexCount; i++)
				{
					fillVertices[i].ysllo = crossVertices[i].X;
					fillVertices[i].ysllp = crossVertices[i].Y;
					fillVertices[i].ysllq = crossVertices[i].Color;
				}
			}
			else if (shape == Shape.MultiSpike)
			{
				// MultiSpike passes colorBorder as its own argument into yegxm, which also
				// receives the border width.
				fillVertices = yegxm(new PointFloat[] { new PointFloat(x, y) }, shape, textureUV, antialiasing, width, height, borderWidth, (ArgbColorArray)colorBorder, angle, (ArgbColorArray)color1, (ArgbColorArray)color2, gradientFillPoint);
			}
			else if (shape == Shape.Spike2Colors || shape == Shape.Spike3Colors)
			{
				PointFloatColored[] spikeVertices = TriangulateFlagList(new PointFloat(x, y), shape, width, height, borderWidth, angle, (ArgbColorArray)color1, (ArgbColorArray)color2, (ArgbColorArray)color3, (ArgbColorArray)colorBorder, bodyThickness);
				int spikeVertexCount = spikeVertices.Length;
				fillVertices = new dyhwf[spikeVertexCount];
				for (int i = 0; i < spikeVertexCount; i++)
				{
					fillVertices[i].ysllo = spikeVertices[i].X;
					fillVertices[i].ysllp = spikeVertices[i].Y;
					fillVertices[i].ysllq = spikeVertices[i].Color;
				}
			}
			else if (shape == Shape.FlagRight)
			{
				// Flag shapes get only color1; color2, color3, border width and border color play
				// no part in these calls.
				fillVertices = yehbr(new PointFloat[] { new PointFloat(x, y) }, shape, width, height, angle, color1);
			}
			else if (shape == Shape.FlagLeft)
			{
				fillVertices = yehbo(new PointFloat[] { new PointFloat(x, y) }, shape, width, height, angle, color1);
			}
			else if (shape == Shape.FlagStraight)
			{
				fillVertices = yehbq(new PointFloat[] { new PointFloat(x, y) }, shape, width, height, angle, color1);
			}
			else if (shape == Shape.FlagDownRight)
			{
				fillVertices = yehbp(new PointFloat[] { new PointFloat(x, y) }, shape, width, height, angle, color1);
			}
			else if (shape == Shape.FlagDown)
			{
				fillVertices = yehbs(new PointFloat[] { new PointFloat(x, y) }, shape, width, height, angle, color1);
			}
			else if (shape == Shape.FlagUp)
			{
				fillVertices = yehbt(new PointFloat[] { new PointFloat(x, y) }, shape, width, height, angle, color1);
			}
			else if (shape == Shape.FlagUpRight)
			{
				fillVertices = yehbu(new PointFloat[] { new PointFloat(x, y) }, shape, width, height, angle, color1);
			}
			// Border triangles go first and fill triangles after. For example, a rectangle with a
			// border gives 24 + 6 = 30 vertices, and a rotated triangle with a radial fill gives
			// 18 + 3 = 21.
			if (borderVertices != null)
			{
				vertices = new dyhwf[borderVertices.Length + fillVertices.Length];
				borderVertices.CopyTo(vertices, 0);
				fillVertices.CopyTo(vertices, borderVertices.Length);
			}
			else
			{
				vertices = fillVertices;
			}
			// A shape not handled above, or an empty result, leaves fillVertices null or empty; dd
			// is then returned exactly as it came in.
			if (vertices != null && vertices.Length != 0)
			{
				if (drawData == null)
				{
					drawData = new dyhwb(this);
				}
				// The colored-vertex path has no texture vertices, so hdrwb is cleared so data
				// from an earlier texture marker is not kept.
				drawData.hdrwb = null;
				// When swuia is set, the managed array is kept in hdrvx; only in that mode can the
				// circle branch reuse it on the next call. Otherwise yegzy receives the vertices
				// and hdrve by reference, and hdrvx is cleared.
				if (swuia)
				{
					drawData.hdrve = null;
					drawData.hdrvx = vertices;
				}
				else
				{
					yegzy(vertices, ref drawData.hdrve);
					drawData.hdrvx = null;
				}
				// The draw mode in hdrvc is chosen from the numeric value of the Shape enum:
				// values up to 6 get etttr, all others etttv.
				if ((int)shape <= 6)
				{
					drawData.hdrvc = dyhwc.etttr;
				}
				else
				{
					drawData.hdrvc = dyhwc.etttv;
				}
				dd = drawData;
			}
		}

		/// <summary>
		/// Builds a rectangular ring for each point: the outer rectangle at width by height, and an
		/// inner one inset by borderWidth on every side. It returns 24 vertices per point and also
		/// hands the rotated inner corners back to the caller.
		/// </summary>
		private dyhwf[] CreateRectangleBorderVertices(PointFloat[] points, Shape shape, TextureUVBase textureUV, bool antialiasing, float width, float height, float borderWidth, float angle, out Vector2[] innerCorners, ArgbColorArray colors)
		{
			dyhwf[] markerVertexArray = null;
			int pointCount = points.Length;
			int cornerCount = 4;
			innerCorners = new Vector2[cornerCount];
			Vector2[] outerCorners = new Vector2[cornerCount];
			// Corner order is 0 (+x, -y), 1 (+x, +y), 2 (-x, +y), 3 (-x, -y). For width 14, height
			// 10 and border 2, outer corners are (±7, ±5) and inner corners are (±5, ±3).
			outerCorners[0].X = width / 2f;
			outerCorners[0].Y = -height / 2f;
			outerCorners[1].X = width / 2f;
			outerCorners[1].Y = height / 2f;
			outerCorners[2].X = -width / 2f;
			outerCorners[2].Y = height / 2f;
			outerCorners[3].X = -width / 2f;
			outerCorners[3].Y = -height / 2f;
			innerCorners[0].X = (width - borderWidth * 2f) / 2f;
			innerCorners[0].Y = -(height - borderWidth * 2f) / 2f;
			innerCorners[1].X = (width - borderWidth * 2f) / 2f;
			innerCorners[1].Y = (height - borderWidth * 2f) / 2f;
			innerCorners[2].X = -(width - borderWidth * 2f) / 2f;
			innerCorners[2].Y = (height - borderWidth * 2f) / 2f;
			innerCorners[3].X = -(width - borderWidth * 2f) / 2f;
			innerCorners[3].Y = -(height - borderWidth * 2f) / 2f;
			// Rotation is skipped when angle is a multiple of 360. Degrees are converted to
			// radians with the sign flipped, the same convention as the RotationZ matrices in the
			// other builders.
			if (angle % 360f != 0f)
			{
				float m_cos = (float)Math.Cos((double)(-angle * 3.14159274f / 180f));
				float m_sin = (float)Math.Sin((double)(-angle * 3.14159274f / 180f));
				for (int i = 0; i < cornerCount; i++)
				{
					// This is a standard 2D rotation by -angle applied to both corner sets. At
					// angle 90, cos is about 0 and sin is -1, so (x, y) becomes (y, -x); (7, -5)
					// becomes (-5, -7).
					float m_x = outerCorners[i].X * m_cos - outerCorners[i].Y * m_sin;
					float m_y = outerCorners[i].X * m_sin + outerCorners[i].Y * m_cos;
					outerCorners[i].X = m_x;
					outerCorners[i].Y = m_y;
					m_x = innerCorners[i].X * m_cos - innerCorners[i].Y * m_sin;
					m_y = innerCorners[i].X * m_sin + innerCorners[i].Y * m_cos;
					innerCorners[i].X = m_x;
					innerCorners[i].Y = m_y;
				}
			}
			// Outer corners take slots 0 to 3 and inner corners slots 4 to 7, matching the named
			// indices below.
			Vector2[] corners = new Vector2[cornerCount * 2];
			for (int i = 0; i < 4; i++)
			{
				corners[i] = outerCorners[i];
			}
			for (int i = 0; i < 4; i++)
			{
				corners[i + 4] = innerCorners[i];
			}
			int outer0 = 0;
			int outer1 = 1;
			int outer2 = 2;
			int outer3 = 3;
			int inner0 = 4;
			int inner1 = 5;
			int inner2 = 6;
			int inner3 = 7;
			// Eight triangles, two per side, each joining an outer edge to the matching inner
			// edge. The sides are 0-1, 3-0, 3-2 and 1-2 in that order, so the inner area is left
			// open for the fill.
			int[] cornerIndices = new int[] { inner0, outer1, inner1, inner0, outer0, outer1, outer3, inner0, inner3, outer3, outer0, inner0, outer3, inner3, inner2, outer3, inner2, outer2, inner2, inner1, outer1, inner2, outer1, outer2 };
			int triangleCount = 8;
			int verticesPerTriangle = 3;
			// One point gives 24 entries; each point's vertices all take colors[i], so the border
			// is a single color per point.
			markerVertexArray = new dyhwf[points.Length * triangleCount * verticesPerTriangle];
			int vertexIndex = 0;
			int indexCount = cornerIndices.Length;
			for (int i = 0; i < pointCount; i++)
			{
				for (int j = 0; j < indexCount; j++)
				{
					markerVertexArray[vertexIndex].ysllo = points[i].X + corners[cornerIndices[j]].X;
					markerVertexArray[vertexIndex].ysllp = points[i].Y + corners[cornerIndices[j]].Y;
					markerVertexArray[vertexIndex].ysllq = colors[i];
					vertexIndex++;
				}
			}
			return markerVertexArray;
		}

		/// <summary>
		/// Scales a unit square with corners (±1, ±1) to half width and half height, rotates it by
		/// -angle, and hands the resulting offsets to yegxq together with the colors and gradient
		/// settings.
		/// </summary>
		private dyhwf[] CreateRectangleVertices(PointFloat[] points, Shape shape, TextureUVBase textureUV, bool antialiasing, float width, float height, float borderWidth, float angle, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint, Direction direction)
		{
			int cornerCount = 4;
			Matrix scaling = Matrix.Scaling(width / 2f, height / 2f, 0f);
			Matrix rotation = Matrix.RotationZ(-angle * 3.14159274f / 180f);
			Vector2[] corners = new Vector2[cornerCount];
			corners[0].X = 1f;
			corners[0].Y = -1f;
			corners[1].X = 1f;
			corners[1].Y = 1f;
			corners[2].X = -1f;
			corners[2].Y = 1f;
			corners[3].X = -1f;
			corners[3].Y = -1f;
			for (int i = 0; i < cornerCount; i++)
			{
				// With SharpDX's row-vector convention, scaling * rotation scales first and then
				// rotates. The corner order matches CreateRectangleBorderVertices, so both
				// builders share one layout.
				corners[i] = Vector2.TransformCoordinate(corners[i], scaling * rotation);
			}
			return yegxq(points, color1, color2, fillPoint, direction, corners);
		}

		/// <summary>
		/// Builds a triangular ring per point: an outer triangle scaled from width and height, and
		/// an inner one scaled from the size minus twice borderWidth. It returns 18 vertices per
		/// point plus the inner corners.
		/// </summary>
		private dyhwf[] CreateTriangleBorderVertices(PointFloat[] points, Shape shape, TextureUVBase textureUV, bool antialiasing, float width, float height, float borderWidth, float angle, out Vector2[] innerCorners, ArgbColorArray colors)
		{
			int cornerCount = 3;
			Vector2 topDirection = new Vector2(0f, -1f);
			float single = 1f / 1.57079637f;
			Matrix outerScaling = Matrix.Scaling(width * single, height * single, 0f);
			Matrix innerScaling = Matrix.Scaling((width - borderWidth * 2f) * single, (height - borderWidth * 2f) * single, 0f);
			Matrix rotation = Matrix.RotationZ(-angle * 3.14159274f / 180f);
			Vector2[] outerCorners = new Vector2[cornerCount];
			Vector2[] innerCornerArray = new Vector2[cornerCount];
			for (int i = 0; i < cornerCount; i++)
			{
				// Corner i starts at (0, -1) and is rotated by (i + 1) × 120 degrees. Before
				// scaling, this puts corner 0 at about (0.866, 0.5), corner 1 at (-0.866, 0.5) and
				// corner 2 back at (0, -1).
				Matrix cornerRotation = Matrix.RotationZ((i + 1) * 2f * 3.14159274f / cornerCount);
				outerCorners[i] = Vector2.TransformCoordinate(topDirection, cornerRotation);
				// Width and height are each divided by 1.57079637f before the -angle rotation. For
				// example, width 10 puts outer corner 2 near (0, -6.37) when angle is 0.
				outerCorners[i] = Vector2.TransformCoordinate(outerCorners[i], outerScaling * rotation);
				innerCornerArray[i] = Vector2.TransformCoordinate(topDirection, cornerRotation);
				innerCornerArray[i] = Vector2.TransformCoordinate(innerCornerArray[i], innerScaling * rotation);
			}
			innerCorners = innerCornerArray;
			Vector2[] corners = new Vector2[cornerCount * 2];
			for (int i = 0; i < cornerCount; i++)
			{
				corners[i] = outerCorners[i];
				corners[i + cornerCount] = innerCornerArray[i];
			}
			// Six triangles, two per side (0-1, 0-2 and 1-2), each joining an outer edge (indices
			// 0 to 2) to the inner edge (indices 3 to 5).
			int[] cornerIndices = new int[] { 0, 4, 3, 0, 1, 4, 0, 3, 5, 0, 5, 2, 5, 4, 1, 5, 1, 2 };
			int pointCount = points.Length;
			int vertexIndex = 0;
			dyhwf[] markerVertexArray = new dyhwf[pointCount * 6 * 3];
			for (int i = 0; i < pointCount; i++)
			{
				for (int j = 0; j < cornerIndices.Length; j++)
				{
					markerVertexArray[vertexIndex].ysllo = points[i].X + corners[cornerIndices[j]].X;
					markerVertexArray[vertexIndex].ysllp = points[i].Y + corners[cornerIndices[j]].Y;
					markerVertexArray[vertexIndex].ysllq = colors[i];
					vertexIndex++;
				}
			}
			return markerVertexArray;
		}

		/// <summary>
		/// Fills a triangle given three corner offsets in one of two ways. A radial fill point or
		/// equal colors produce one triangle per point with a color per corner. Any other case
		/// produces a three-triangle fan from the centre, colored color1 there and color2 at the
		/// edges.
		/// </summary>
		private dyhwf[] CreateTriangleFillVertices(PointFloat[] points, Shape shape, TextureUVBase textureUV, bool antialiasing, float width, float height, float borderWidth, float angle, Vector2[] corners, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint, Direction direction)
		{
			int cornerCount = 3;
			int pointCount = points.Length;
			dyhwf[] markerVertexArray = null;
			int vertexIndex = 0;
			if (fillPoint == GradientFillPoint.RadialCenter || fillPoint == GradientFillPoint.RadialMidPoint || (int)color1 == (int)color2)
			{
				ArgbColorArray startColor = color1;
				ArgbColorArray endColor = color2;
				// RadialCenter with no direction, or RadialMidPoint, gives a solid fill.
				// RadialCenter with some direction keeps both colors and spreads them over the
				// corners as chosen below.
				if ((fillPoint == GradientFillPoint.RadialCenter && direction == Direction.None) || fillPoint == GradientFillPoint.RadialMidPoint)
				{
					endColor = startColor;
				}
				ArgbColorArray corner0Color = startColor;
				ArgbColorArray corner1Color = endColor;
				ArgbColorArray corner2Color = endColor;
				// By default (for example Left), corner 0 takes the start color and corners 1 and
				// 2 take the end color. Right swaps these, Up and Down make corner 1 the only
				// end-color corner, and RightDown makes corner 2 the only one.
				if (direction == Direction.Right)
				{
					corner0Color = endColor;
					corner1Color = startColor;
					corner2Color = startColor;
				}
				else if (direction == Direction.Up || direction == Direction.Down)
				{
					corner0Color = startColor;
					corner1Color = endColor;
					corner2Color = startColor;
				}
				else if (direction == Direction.RightDown)
				{
					corner0Color = startColor;
					corner1Color = startColor;
					corner2Color = endColor;
				}
				markerVertexArray = new dyhwf[pointCount * 3];
				for (int i = 0; i < pointCount; i++)
				{
					markerVertexArray[vertexIndex].ysllo = points[i].X + corners[0].X;
					markerVertexArray[vertexIndex].ysllp = points[i].Y + corners[0].Y;
					markerVertexArray[vertexIndex].ysllq = corner0Color[i];
					vertexIndex++;
					markerVertexArray[vertexIndex].ysllo = points[i].X + corners[1].X;
					markerVertexArray[vertexIndex].ysllp = points[i].Y + corners[1].Y;
					markerVertexArray[vertexIndex].ysllq = corner1Color[i];
					vertexIndex++;
					markerVertexArray[vertexIndex].ysllo = points[i].X + corners[2].X;
					markerVertexArray[vertexIndex].ysllp = points[i].Y + corners[2].Y;
					markerVertexArray[vertexIndex].ysllq = corner2Color[i];
					vertexIndex++;
				}
			}
			else
			{
				ArgbColorArray centerColor = color1;
				ArgbColorArray edgeColor = color2;
				// Nine vertices per point. Each fan triangle is the centre, corner j and the next
				// corner, with corner 2 wrapping back to 0.
				markerVertexArray = new dyhwf[pointCount * cornerCount * 3];
				for (int i = 0; i < pointCount; i++)
				{
					for (int j = 0; j < cornerCount; j++)
					{
						markerVertexArray[vertexIndex].ysllo = points[i].X;
						markerVertexArray[vertexIndex].ysllp = points[i].Y;
						markerVertexArray[vertexIndex].ysllq = centerColor[i];
						vertexIndex++;
						markerVertexArray[vertexIndex].ysllo = points[i].X + corners[j].X;
						markerVertexArray[vertexIndex].ysllp = points[i].Y + corners[j].Y;
						markerVertexArray[vertexIndex].ysllq = edgeColor[i];
						vertexIndex++;
						int nextCorner = j + 1;
						if (j == cornerCount - 1)
						{
							nextCorner = 0;
						}
						markerVertexArray[vertexIndex].ysllo = points[i].X + corners[nextCorner].X;
						markerVertexArray[vertexIndex].ysllp = points[i].Y + corners[nextCorner].Y;
						markerVertexArray[vertexIndex].ysllq = edgeColor[i];
						vertexIndex++;
					}
				}
			}
			return markerVertexArray;
		}

		/// <summary>
		/// Computes the same triangle corners as the outer set in CreateTriangleBorderVertices,
		/// with no inner set, and lets CreateTriangleFillVertices build the triangles.
		/// </summary>
		private dyhwf[] CreateTriangleVertices(PointFloat[] points, Shape shape, TextureUVBase textureUV, bool antialiasing, float width, float height, float borderWidth, float angle, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint, Direction direction)
		{
			int cornerCount = 3;
			Vector2 topDirection = new Vector2(0f, -1f);
			float single = 1f / 1.57079637f;
			Matrix scaling = Matrix.Scaling((width * single), (height * single), 0f);
			Matrix rotation = Matrix.RotationZ(-angle * 3.14159274f / 180f);
			Vector2[] corners = new Vector2[cornerCount];
			for (int i = 0; i < cornerCount; i++)
			{
				corners[i] = Vector2.TransformCoordinate(topDirection, Matrix.RotationZ((i + 1) * 2f * 3.14159274f / cornerCount));
				corners[i] = Vector2.TransformCoordinate(corners[i], scaling * rotation);
			}
			return CreateTriangleFillVertices(points, shape, textureUV, antialiasing, width, height, borderWidth, angle, corners, color1, color2, fillPoint, direction);
		}

		/// <summary>
		/// Fills one rectangle from four corner offsets in the order of
		/// CreateRectangleBorderVertices' inner corners. It returns either two per-corner-colored
		/// triangles or a four-triangle fan from the centre.
		/// </summary>
		private dyhwf[] CreateRectangleFillVertices(PointFloat point, Shape shape, TextureUVBase textureUV, bool antialiasing, float width, float height, float borderWidth, float angle, Vector2[] corners, int color1, int color2, GradientFillPoint fillPoint, Direction direction)
		{
			int startColor = color1;
			int endColor = color2;
			int pointCount = 1;
			int cornerCount = 4;
			dyhwf[] markerVertexArray = null;
			// As with the triangle fill, a radial center with no direction or a radial midpoint
			// makes both colors equal.
			if ((fillPoint == GradientFillPoint.RadialCenter && direction == Direction.None) || fillPoint == GradientFillPoint.RadialMidPoint)
			{
				endColor = startColor;
			}
			if (fillPoint == GradientFillPoint.RadialCenter || fillPoint == GradientFillPoint.RadialMidPoint || color1 == color2)
			{
				int corner3Color = startColor;
				int corner2Color = endColor;
				int corner0Color = startColor;
				int corner1Color = endColor;
				// In the default, Left and Center cases, corners 0 and 3 (the -y edge before
				// rotation) take the start color and 1 and 2 take the end color. Right swaps
				// these. Up and Down color the -x corners 2 and 3 with the start color. RightDown
				// gives 0 and 1 the start color.
				if (direction == Direction.Left || direction == Direction.Center)
				{
					corner3Color = startColor;
					corner2Color = endColor;
					corner0Color = startColor;
					corner1Color = endColor;
				}
				else if (direction == Direction.Right)
				{
					corner3Color = endColor;
					corner2Color = startColor;
					corner0Color = endColor;
					corner1Color = startColor;
				}
				else if (direction == Direction.Up || direction == Direction.Down)
				{
					corner3Color = startColor;
					corner2Color = startColor;
					corner0Color = endColor;
					corner1Color = endColor;
				}
				else if (direction == Direction.RightDown)
				{
					corner3Color = endColor;
					corner2Color = endColor;
					corner0Color = startColor;
					corner1Color = startColor;
				}
				// The quad is split along the diagonal from corner 0 to corner 2 into triangles
				// (3, 0, 2) and (0, 1, 2). Both triangles share that diagonal's colors, so the
				// gradient stays continuous.
				float x1 = corners[3].X;
				float x2 = corners[0].X;
				float x3 = corners[2].X;
				float y1 = corners[3].Y;
				float y2 = corners[0].Y;
				float y3 = corners[2].Y;
				float x4 = corners[0].X;
				float x5 = corners[1].X;
				float x6 = corners[2].X;
				float y4 = corners[0].Y;
				float y5 = corners[1].Y;
				float y6 = corners[2].Y;
				int triangleCount = 2;
				int verticesPerTriangle = 3;
				markerVertexArray = new dyhwf[triangleCount * verticesPerTriangle];
				int vertexIndex = 0;
				markerVertexArray[vertexIndex].ysllo = point.X + x1;
				markerVertexArray[vertexIndex].ysllp = point.Y + y1;
				markerVertexArray[vertexIndex].ysllq = corner3Color;
				vertexIndex++;
				markerVertexArray[vertexIndex].ysllo = point.X + x2;
				markerVertexArray[vertexIndex].ysllp = point.Y + y2;
				markerVertexArray[vertexIndex].ysllq = corner0Color;
				vertexIndex++;
				markerVertexArray[vertexIndex].ysllo = point.X + x3;
				markerVertexArray[vertexIndex].ysllp = point.Y + y3;
				markerVertexArray[vertexIndex].ysllq = corner2Color;
				vertexIndex++;
				markerVertexArray[vertexIndex].ysllo = point.X + x4;
				markerVertexArray[vertexIndex].ysllp = point.Y + y4;
				markerVertexArray[vertexIndex].ysllq = corner0Color;
				vertexIndex++;
				markerVertexArray[vertexIndex].ysllo = point.X + x5;
				markerVertexArray[vertexIndex].ysllp = point.Y + y5;
				markerVertexArray[vertexIndex].ysllq = corner1Color;
				vertexIndex++;
				markerVertexArray[vertexIndex].ysllo = point.X + x6;
				markerVertexArray[vertexIndex].ysllp = point.Y + y6;
				markerVertexArray[vertexIndex].ysllq = corner2Color;
				vertexIndex++;
			}
			else
			{
				// The fan gives 12 vertices: for each of the four sides, the centre in color1 and
				// that side's two corners in color2, with corner 3 wrapping back to corner 0.
				int centerColor = color1;
				int edgeColor = color2;
				markerVertexArray = new dyhwf[pointCount * cornerCount * 3];
				int vertexIndex = 0;
				for (int i = 0; i < cornerCount; i++)
				{
					markerVertexArray[vertexIndex].ysllo = point.X;
					markerVertexArray[vertexIndex].ysllp = point.Y;
					markerVertexArray[vertexIndex].ysllq = centerColor;
					vertexIndex++;
					markerVertexArray[vertexIndex].ysllo = point.X + corners[i].X;
					markerVertexArray[vertexIndex].ysllp = point.Y + corners[i].Y;
					markerVertexArray[vertexIndex].ysllq = edgeColor;
					vertexIndex++;
					int nextCorner = i + 1;
					if (i == cornerCount - 1)
					{
						nextCorner = 0;
					}
					markerVertexArray[vertexIndex].ysllo = point.X + corners[nextCorner].X;
					markerVertexArray[vertexIndex].ysllp = point.Y + corners[nextCorner].Y;
					markerVertexArray[vertexIndex].ysllq = edgeColor;
					vertexIndex++;
				}
			}
			return markerVertexArray;
		}
	}
}

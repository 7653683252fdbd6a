/*
 * Builds triangle-list vertex arrays of YI entries (position in B and C, packed ARGB colour in F)
 * for circular and elliptic arc bands and for per-point flag, ellipse and cross markers. The two
 * arc builders step along the arc and emit two triangles per segment between an inner and an outer
 * edge, giving inner and outer vertices their own colours. They wrap the result in an XI whose
 * storage depends on the instance flag M. The marker builders compute one template shape around
 * the origin and rotate it by the style angle, then copy it to every input point by adding the
 * point's coordinates, so each array holds point count times triangles per marker times three
 * vertices. The circular band also returns an outline polygon and a bounding rectangle through its
 * ref parameters.
 */
using System;

using Arction.WPF.LightningChartUltimate;

namespace A
{
	internal partial class JJ : SharpDX.Component
	{
		/// <summary>
		/// Builds a circular ring segment from startAngle to endAngle in radians, with outer radius
		/// `radius` and inner radius radius - thickness, and returns null for a radius below 1.
		/// Besides the returned vertices, it replaces `outline` with a closed polygon along the
		/// band's edges and `bounds` with the box around every emitted corner.
		/// </summary>
		internal XI CreateArcBand(PointFloat center, double startAngle, double endAngle, double innerMargin, double outerMargin, double radius, System.Drawing.Color innerColor, System.Drawing.Color outerColor, double thickness, ref PointFloat[] outline, ref System.Drawing.RectangleF bounds)
		{
			if (radius < 1.0)
			{
				return null;
			}
			// 2πr / sqrt(2r) simplifies to π·sqrt(2r), so the count grows with the square root of
			// the radius. For example, radius 50 gives 314.16 / 10 = 31.4, truncated to 31, and
			// radius 1 gives 4.44, truncated to 4.
			int segmentCount = (int)(6.283185307179586 * radius / Math.Sqrt(2.0 * radius));
			if (segmentCount < 1)
			{
				return null;
			}
			// Clears the lowest bit so the count is even, turning 31 into 30. Because a radius of
			// at least 1 yields at least 4, the result never becomes 0.
			segmentCount &= 2147483646;
			// Each edge has its own angular range, with its margin cut from both ends, so
			// different inner and outer margins slant the band's ends. Both edges use the same
			// segment count, so their steps differ: 0 to 1 rad with innerMargin 0.1 and 30
			// segments gives an inner step of 0.8/30.
			double innerStart = startAngle + innerMargin;
			double innerEnd = endAngle - innerMargin;
			double innerStep = (innerEnd - innerStart) / (double)segmentCount;
			double outerStart = startAngle + outerMargin;
			double outerEnd = endAngle - outerMargin;
			double outerStep = (outerEnd - outerStart) / (double)segmentCount;
			// Six vertices, or two triangles, per segment. The outline holds segmentCount + 1
			// points for each edge.
			YI[] vertices = new YI[segmentCount * 6];
			outline = new PointFloat[segmentCount * 2 + 2];
			double outerRadius = radius;
			// A thickness at or above the radius clamps the inner radius to 0, which collapses the
			// inner edge onto the center and produces a pie wedge.
			double innerRadius = outerRadius - thickness;
			if (innerRadius < 0.0)
			{
				innerRadius = 0.0;
			}
			int innerArgb = innerColor.ToArgb();
			int outerArgb = outerColor.ToArgb();
			float centerX = center.X;
			float centerY = center.Y;
			double innerAngle = innerStart;
			double outerAngle = outerStart;
			// Starting points of both edges. Y subtracts the sine, so on a surface where y grows
			// downward, increasing angles run counterclockwise.
			float prevOuterX = (float)((double)centerX + Math.Cos(outerAngle) * outerRadius);
			float prevOuterY = (float)((double)centerY - Math.Sin(outerAngle) * outerRadius);
			float prevInnerX = (float)((double)centerX + Math.Cos(innerAngle) * innerRadius);
			float prevInnerY = (float)((double)centerY - Math.Sin(innerAngle) * innerRadius);
			// Outer points are written into the outline from the top index downward, so after the
			// inner edge, which is written forward, the polygon comes back along the outer edge in
			// reverse.
			int outlineIndex = segmentCount * 2;
			float outerX = 0f;
			float outerY = 0f;
			float innerX = 0f;
			float innerY = 0f;
			// The bounds start at the float extremes so that the first point compared always
			// replaces them.
			float minX = 3.4028235E+38f;
			float minY = 3.4028235E+38f;
			float maxX = -3.4028235E+38f;
			float maxY = -3.4028235E+38f;
			int i;
			for (i = 0; i < segmentCount; i++)
			{
				// The final segment snaps to the exact end angles instead of adding the step once
				// more. This keeps rounding from the repeated additions from leaving the band
				// short of, or past, its end.
				if (i == segmentCount - 1)
				{
					innerAngle = innerEnd;
					outerAngle = outerEnd;
				}
				else
				{
					innerAngle += innerStep;
					outerAngle += outerStep;
				}
				outerX = (float)((double)centerX + Math.Cos(outerAngle) * outerRadius);
				outerY = (float)((double)centerY - Math.Sin(outerAngle) * outerRadius);
				innerX = (float)((double)centerX + Math.Cos(innerAngle) * innerRadius);
				innerY = (float)((double)centerY - Math.Sin(innerAngle) * innerRadius);
				// First triangle: previous inner, current inner, previous outer. Inner vertices
				// carry innerColor and outer vertices carry outerColor, so the two edges of the
				// band can be coloured differently.
				vertices[i * 6].B = prevInnerX;
				vertices[i * 6].C = prevInnerY;
				vertices[i * 6].F = innerArgb;
				vertices[i * 6 + 1].B = innerX;
				vertices[i * 6 + 1].C = innerY;
				vertices[i * 6 + 1].F = innerArgb;
				vertices[i * 6 + 2].B = prevOuterX;
				vertices[i * 6 + 2].C = prevOuterY;
				vertices[i * 6 + 2].F = outerArgb;
				// Second triangle: current inner, current outer, previous outer. Together the two
				// triangles cover the quad between the segment's four corners.
				vertices[i * 6 + 3].B = innerX;
				vertices[i * 6 + 3].C = innerY;
				vertices[i * 6 + 3].F = innerArgb;
				vertices[i * 6 + 4].B = outerX;
				vertices[i * 6 + 4].C = outerY;
				vertices[i * 6 + 4].F = outerArgb;
				vertices[i * 6 + 5].B = prevOuterX;
				vertices[i * 6 + 5].C = prevOuterY;
				vertices[i * 6 + 5].F = outerArgb;
				// outline[i] receives the segment's starting inner point, so indices 0 to
				// segmentCount-1 hold the inner edge up to its second-to-last point. The last
				// inner point is added after the loop.
				outline[i].X = prevInnerX;
				outline[i].Y = prevInnerY;
				outline[outlineIndex].X = outerX;
				outline[outlineIndex].Y = outerY;
				// On the first pass, the two top entries are set to the starting outer and inner
				// points, which closes the polygon back at its start. Because this block runs
				// after the write above, its values are the ones that remain at index
				// segmentCount*2.
				if (i == 0)
				{
					outline[segmentCount * 2].X = prevOuterX;
					outline[segmentCount * 2].Y = prevOuterY;
					outline[segmentCount * 2 + 1].X = prevInnerX;
					outline[segmentCount * 2 + 1].Y = prevInnerY;
				}
				outlineIndex--;
				// All four corners of the segment are folded into the running min/max, so every
				// emitted vertex position is covered.
				if (prevOuterX < minX)
				{
					minX = prevOuterX;
				}
				if (prevOuterY < minY)
				{
					minY = prevOuterY;
				}
				if (outerX < minX)
				{
					minX = outerX;
				}
				if (outerY < minY)
				{
					minY = outerY;
				}
				if (prevInnerX < minX)
				{
					minX = prevInnerX;
				}
				if (prevInnerY < minY)
				{
					minY = prevInnerY;
				}
				if (innerX < minX)
				{
					minX = innerX;
				}
				if (innerY < minY)
				{
					minY = innerY;
				}
				if (maxX < prevOuterX)
				{
					maxX = prevOuterX;
				}
				if (maxY < prevOuterY)
				{
					maxY = prevOuterY;
				}
				if (maxX < outerX)
				{
					maxX = outerX;
				}
				if (maxY < outerY)
				{
					maxY = outerY;
				}
				if (maxX < prevInnerX)
				{
					maxX = prevInnerX;
				}
				if (maxY < prevInnerY)
				{
					maxY = prevInnerY;
				}
				if (maxX < innerX)
				{
					maxX = innerX;
				}
				if (maxY < innerY)
				{
					maxY = innerY;
				}
				// The current edge points become the next segment's starting corners, so
				// neighbouring segments share exact coordinates and no gaps open between them.
				prevOuterX = outerX;
				prevOuterY = outerY;
				prevInnerX = innerX;
				prevInnerY = innerY;
			}
			// Puts the inner edge's final point at index segmentCount, between the forward inner
			// run and the reversed outer run.
			outline[segmentCount].X = innerX;
			outline[segmentCount].Y = innerY;
			// Width and height come from the extremes; for example, a minimum X of 10 and a
			// maximum X of 110 give a width of 100.
			bounds = new System.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
			// The instance flag M decides the storage. When M is set, the raw vertex array goes
			// into C and B stays null; otherwise B receives LF.H of the vertices and C stays null.
			// A always gets DI.G.
			return new XI
			{
				A = global::A.DI.G,
				B = this.M ? null : global::A.LF.H(vertices),
				C = (this.M ? vertices : null)
			};
		}

		/// <summary>
		/// Elliptic variant: it builds the band between an outer ellipse of the given width and
		/// height and an inner ellipse shrunk by thickness, both turned by `rotation` radians.
		/// Unlike CreateArcBand, it has no margins, no outline or bounds output, no radius guard
		/// and no rounding of the count to even.
		/// </summary>
		internal XI CreateEllipticArcBand(PointFloat center, double startAngle, double endAngle, double rotation, float width, float height, System.Drawing.Color innerColor, System.Drawing.Color outerColor, float thickness)
		{
			// Half the bounding-box diagonal is used as an approximate radius in the same count
			// formula as the circular band. Width 60 and height 80 give sqrt(10000)/2 = 50, which
			// yields 31 segments.
			double approxRadius = Math.Sqrt((double)(width * width + height * height)) / 2.0;
			int segmentCount = (int)(6.283185307179586 * approxRadius / Math.Sqrt(2.0 * approxRadius));
			if (segmentCount < 1)
			{
				return null;
			}
			// The step is uniform in the ellipse's parameter angle. When width and height differ,
			// that angle is not the true polar angle of the point.
			double angleStep = (endAngle - startAngle) / (double)segmentCount;
			YI[] vertices = new YI[segmentCount * 6];
			double outerRadiusX = (double)(width / 2f);
			double outerRadiusY = (double)(height / 2f);
			// Thickness reduces the diameters, so each radius shrinks by thickness/2: width 60
			// with thickness 10 gives an outer radius of 30 and an inner radius of 25.
			// CreateArcBand instead subtracts the full thickness from the radius.
			double innerRadiusX = (double)((width - thickness) / 2f);
			double innerRadiusY = (double)((height - thickness) / 2f);
			if (innerRadiusX < 0.0)
			{
				innerRadiusX = 0.0;
			}
			if (innerRadiusY < 0.0)
			{
				innerRadiusY = 0.0;
			}
			int innerArgb = innerColor.ToArgb();
			int outerArgb = outerColor.ToArgb();
			float innerRadiusYSingle = (float)innerRadiusY;
			float innerRadiusXSingle = (float)innerRadiusX;
			float centerX = center.X;
			float centerY = center.Y;
			// The rotation cosine and sine are computed once in float and reused for every point;
			// only the angle terms are recomputed inside the loop.
			float cosAngle = (float)Math.Cos(startAngle);
			float sinAngle = (float)Math.Sin(startAngle);
			float cosRotation = (float)Math.Cos(rotation);
			float sinRotation = (float)Math.Sin(rotation);
			// Each point is the parametric ellipse point (rx·cos t, ry·sin t) rotated by the
			// rotation angle and added to the center. As in the circular band, Y is negated.
			float prevOuterX = (float)((double)centerX + outerRadiusX * (double)cosAngle * (double)cosRotation - outerRadiusY * (double)sinAngle * (double)sinRotation);
			float prevOuterY = (float)((double)centerY - outerRadiusX * (double)cosAngle * (double)sinRotation - outerRadiusY * (double)sinAngle * (double)cosRotation);
			float prevInnerX = (float)((double)centerX + (double)innerRadiusXSingle * (double)cosAngle * (double)cosRotation - (double)innerRadiusYSingle * (double)sinAngle * (double)sinRotation);
			float prevInnerY = (float)((double)centerY - (double)innerRadiusXSingle * (double)cosAngle * (double)sinRotation - (double)innerRadiusYSingle * (double)sinAngle * (double)cosRotation);
			for (int i = 0; i < segmentCount; i++)
			{
				// startAngle itself serves as the running angle. Because the step is added on
				// every pass, the last point reaches endAngle only up to rounding.
				startAngle += angleStep;
				cosAngle = (float)Math.Cos(startAngle);
				sinAngle = (float)Math.Sin(startAngle);
				float outerX = (float)((double)centerX + outerRadiusX * (double)cosAngle * (double)cosRotation - outerRadiusY * (double)sinAngle * (double)sinRotation);
				float outerY = (float)((double)centerY - outerRadiusX * (double)cosAngle * (double)sinRotation - outerRadiusY * (double)sinAngle * (double)cosRotation);
				float innerX = (float)((double)centerX + (double)innerRadiusXSingle * (double)cosAngle * (double)cosRotation - (double)innerRadiusYSingle * (double)sinAngle * (double)sinRotation);
				float innerY = (float)((double)centerY - (double)innerRadiusXSingle * (double)cosAngle * (double)sinRotation - (double)innerRadiusYSingle * (double)sinAngle * (double)cosRotation);
				// Uses the same two-triangle layout and inner/outer colouring as the circular
				// band, so both outputs share one vertex order.
				vertices[i * 6].B = prevInnerX;
				vertices[i * 6].C = prevInnerY;
				vertices[i * 6].F = innerArgb;
				vertices[i * 6 + 1].B = innerX;
				vertices[i * 6 + 1].C = innerY;
				vertices[i * 6 + 1].F = innerArgb;
				vertices[i * 6 + 2].B = prevOuterX;
				vertices[i * 6 + 2].C = prevOuterY;
				vertices[i * 6 + 2].F = outerArgb;
				vertices[i * 6 + 3].B = innerX;
				vertices[i * 6 + 3].C = innerY;
				vertices[i * 6 + 3].F = innerArgb;
				vertices[i * 6 + 4].B = outerX;
				vertices[i * 6 + 4].C = outerY;
				vertices[i * 6 + 4].F = outerArgb;
				vertices[i * 6 + 5].B = prevOuterX;
				vertices[i * 6 + 5].C = prevOuterY;
				vertices[i * 6 + 5].F = outerArgb;
				prevOuterX = outerX;
				prevOuterY = outerY;
				prevInnerX = innerX;
				prevInnerY = innerY;
			}
			// Packaged into an XI in the same way as CreateArcBand, with the storage chosen by M.
			return new XI
			{
				A = global::A.DI.G,
				B = (this.M ? null : global::A.LF.H(vertices)),
				C = (this.M ? vertices : null)
			};
		}

		/// <summary>
		/// Builds one flag marker per point: a pole 1 unit wide rising from the point, a
		/// rectangular flag at its top right, and optionally a border and a two-triangle lightning
		/// symbol. The result is a flat triangle list of points.Length × triangleCount × 3
		/// vertices, with no vertices shared between markers.
		/// </summary>
		internal static YI[] CreateFlagShapes(PointFloat[] points, PointShapeStyle style)
		{
			float poleWidth = 1f;
			// The base is four triangles, two for the flag and two for the pole. The border and
			// the symbol add to this count before the array is sized, and the write loop must emit
			// exactly this many.
			int triangleCount = 4;
			bool hasLightning = false;
			bool hasBorder = false;
			SharpDX.Vector2 lightning1 = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 lightning2 = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 lightning3 = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 lightning4 = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 lightning5 = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 lightning6 = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 poleTopLeft = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 poleTopRight = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 poleBottomRight = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 poleBottomLeft = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 flagTopLeft = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 flagTopRight = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 flagBottomRight = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 flagBottomLeft = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 borderPoleTopLeft = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 borderPoleTopRight = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 borderPoleBottomRight = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 borderPoleBottomLeft = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 borderFlagTopLeft = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 borderFlagTopRight = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 borderFlagBottomRight = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 borderFlagBottomLeft = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 poleJointTop = default(SharpDX.Vector2);
			SharpDX.Vector2 flagJointTop = default(SharpDX.Vector2);
			SharpDX.Vector2 flagJointBottom = default(SharpDX.Vector2);
			SharpDX.Vector2 poleJointBottom = default(SharpDX.Vector2);
			// Converts the style angle from degrees to radians and negates it, which matches the
			// y-down coordinates used here.
			SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ(-style.m_fAngle * 3.1415927f / 180f);
			// The pole and flag widths add up to m_fWidth, and the flag takes half of m_fHeight.
			// For example, width 11 and height 20 give a 10 × 10 flag on a pole 20 high.
			float flagWidth = style.m_fWidth - poleWidth;
			float flagHeight = style.m_fHeight / 2f;
			// Template coordinates around the origin: the pole spans y from -m_fHeight to 0, so
			// the anchor point sits at the pole's foot and the flag lies above it.
			poleTopLeft = new SharpDX.Vector2(-poleWidth / 2f, -style.m_fHeight);
			poleTopRight = new SharpDX.Vector2(poleWidth / 2f, -style.m_fHeight);
			poleBottomRight = new SharpDX.Vector2(poleWidth / 2f, 0f);
			poleBottomLeft = new SharpDX.Vector2(-poleWidth / 2f, 0f);
			flagTopLeft = poleTopRight;
			flagTopRight = new SharpDX.Vector2(flagTopLeft.X + flagWidth, flagTopLeft.Y);
			flagBottomRight = new SharpDX.Vector2(flagTopRight.X, flagTopLeft.Y + flagHeight);
			flagBottomLeft = new SharpDX.Vector2(flagTopLeft.X, flagTopLeft.Y + flagHeight);
			// The border adds 14 triangles, or 42 vertices. The outer rectangles grow by
			// borderWidth on every side, and the flag's left edge moves right by borderWidth,
			// opening a gap between pole and flag.
			if (style.m_fBorderWidth > 0f)
			{
				triangleCount += 14;
				hasBorder = true;
				float borderWidth = style.m_fBorderWidth;
				borderPoleTopLeft = new SharpDX.Vector2(poleTopLeft.X - borderWidth, poleTopLeft.Y - borderWidth);
				borderPoleTopRight = new SharpDX.Vector2(poleTopRight.X + borderWidth, poleTopRight.Y - borderWidth);
				borderPoleBottomRight = new SharpDX.Vector2(poleBottomRight.X + borderWidth, poleBottomRight.Y + borderWidth);
				borderPoleBottomLeft = new SharpDX.Vector2(poleBottomLeft.X - borderWidth, poleBottomLeft.Y + borderWidth);
				borderFlagTopLeft = borderPoleTopRight;
				borderFlagTopRight = new SharpDX.Vector2(flagTopRight.X + borderWidth, flagTopRight.Y - borderWidth);
				borderFlagBottomRight = new SharpDX.Vector2(borderFlagTopRight.X, flagBottomRight.Y + borderWidth);
				borderFlagBottomLeft = new SharpDX.Vector2(borderFlagTopLeft.X, borderFlagBottomRight.Y);
				flagTopLeft.X = flagTopLeft.X + borderWidth;
				flagBottomLeft.X = flagBottomLeft.X + borderWidth;
				// The joint corners frame that gap, from the pole's right side to the shifted
				// flag's left side, between the flag's top and bottom levels. The gap is later
				// filled in the border colour.
				poleJointTop.X = poleTopRight.X;
				poleJointTop.Y = poleTopRight.Y;
				flagJointTop.X = flagTopLeft.X;
				flagJointTop.Y = flagTopLeft.Y;
				flagJointBottom.X = flagBottomLeft.X;
				flagJointBottom.Y = flagBottomLeft.Y;
				poleJointBottom.X = poleBottomRight.X;
				poleJointBottom.Y = flagBottomLeft.Y;
			}
			// The symbol is added only for FlagLightning and only when the flag has a positive
			// width and height. Otherwise triangleCount and hasLightning stay unchanged and no
			// symbol vertices are written.
			if (style.m_enumShape == Shape.FlagLightning)
			{
				if (flagWidth > 0f)
				{
					if (flagHeight > 0f)
					{
						triangleCount += 2;
						hasLightning = true;
						// The symbol is fitted into the flag at an 18:28 width-to-height ratio.
						// Its height first matches the flag; if that makes it wider than the flag,
						// the width is clamped and the height recomputed. For example, a flag 20
						// wide and 14 high gives a symbol width of 9 and a scale of 0.5.
						float symbolWidth = 18f;
						float symbolHeight = 28f;
						float aspectRatio = symbolWidth / symbolHeight;
						float scaledHeight = flagHeight;
						float scaledWidth = scaledHeight * aspectRatio;
						if (scaledWidth > flagWidth)
						{
							scaledWidth = flagWidth;
							scaledHeight = scaledWidth / aspectRatio;
						}
						// Centers the symbol on the flag. With a border, flagTopLeft has already
						// been shifted, so the center follows the shifted flag.
						SharpDX.Vector2 symbolCenter = new SharpDX.Vector2((flagTopRight.X + flagTopLeft.X) / 2f, (flagTopLeft.Y + flagBottomLeft.Y) / 2f);
						float scale = scaledWidth / symbolWidth;
						// Six fixed template points, scaled and offset, are emitted later as two
						// triangles: 1-2-3 and 4-5-6.
						lightning1 = new SharpDX.Vector2(-0.25f * scale, 1f * scale) + symbolCenter;
						lightning2 = new SharpDX.Vector2(-8f * scale, 3f * scale) + symbolCenter;
						lightning3 = new SharpDX.Vector2(2f * scale, -11f * scale) + symbolCenter;
						lightning4 = new SharpDX.Vector2(0.25f * scale, -1f * scale) + symbolCenter;
						lightning5 = new SharpDX.Vector2(8f * scale, -3f * scale) + symbolCenter;
						lightning6 = new SharpDX.Vector2(-2f * scale, 11f * scale) + symbolCenter;
					}
				}
			}
			// Colour roles: m_color1 is the flag, m_color2 the pole, m_color3 the symbol and
			// m_colorBorder the border.
			int flagArgb = style.m_color1.ToArgb();
			int poleArgb = style.m_color2.ToArgb();
			int symbolArgb = style.m_color3.ToArgb();
			int borderArgb = style.m_colorBorder.ToArgb();
			int pointCount = points.Length;
			YI[] vertices = new YI[pointCount * triangleCount * 3];
			// The rotation is applied once to the template and skipped at angle 0. Border and
			// symbol points are transformed only when those parts exist.
			if (style.m_fAngle != 0f)
			{
				poleTopLeft = SharpDX.Vector2.TransformCoordinate(poleTopLeft, rotation);
				poleTopRight = SharpDX.Vector2.TransformCoordinate(poleTopRight, rotation);
				poleBottomRight = SharpDX.Vector2.TransformCoordinate(poleBottomRight, rotation);
				poleBottomLeft = SharpDX.Vector2.TransformCoordinate(poleBottomLeft, rotation);
				flagTopLeft = SharpDX.Vector2.TransformCoordinate(flagTopLeft, rotation);
				flagTopRight = SharpDX.Vector2.TransformCoordinate(flagTopRight, rotation);
				flagBottomRight = SharpDX.Vector2.TransformCoordinate(flagBottomRight, rotation);
				flagBottomLeft = SharpDX.Vector2.TransformCoordinate(flagBottomLeft, rotation);
				if (hasBorder)
				{
					borderPoleTopLeft = SharpDX.Vector2.TransformCoordinate(borderPoleTopLeft, rotation);
					borderPoleTopRight = SharpDX.Vector2.TransformCoordinate(borderPoleTopRight, rotation);
					borderPoleBottomRight = SharpDX.Vector2.TransformCoordinate(borderPoleBottomRight, rotation);
					borderPoleBottomLeft = SharpDX.Vector2.TransformCoordinate(borderPoleBottomLeft, rotation);
					borderFlagTopLeft = SharpDX.Vector2.TransformCoordinate(borderFlagTopLeft, rotation);
					borderFlagTopRight = SharpDX.Vector2.TransformCoordinate(borderFlagTopRight, rotation);
					borderFlagBottomRight = SharpDX.Vector2.TransformCoordinate(borderFlagBottomRight, rotation);
					borderFlagBottomLeft = SharpDX.Vector2.TransformCoordinate(borderFlagBottomLeft, rotation);
					poleJointTop = SharpDX.Vector2.TransformCoordinate(poleJointTop, rotation);
					flagJointTop = SharpDX.Vector2.TransformCoordinate(flagJointTop, rotation);
					flagJointBottom = SharpDX.Vector2.TransformCoordinate(flagJointBottom, rotation);
					poleJointBottom = SharpDX.Vector2.TransformCoordinate(poleJointBottom, rotation);
				}
				if (hasLightning)
				{
					lightning1 = SharpDX.Vector2.TransformCoordinate(lightning1, rotation);
					lightning2 = SharpDX.Vector2.TransformCoordinate(lightning2, rotation);
					lightning3 = SharpDX.Vector2.TransformCoordinate(lightning3, rotation);
					lightning4 = SharpDX.Vector2.TransformCoordinate(lightning4, rotation);
					lightning5 = SharpDX.Vector2.TransformCoordinate(lightning5, rotation);
					lightning6 = SharpDX.Vector2.TransformCoordinate(lightning6, rotation);
				}
			}
			SharpDX.Vector2[] borderOffsets = null;
			if (hasBorder)
			{
				// Three offsets per border triangle, 14 triangles in all, matching the 14 added to
				// triangleCount. They fill the strips between the bordered outlines and the shapes
				// inside them, and the last two triangles cover the joint gap between pole and
				// flag.
				SharpDX.Vector2[] offsets = new SharpDX.Vector2[42];
				offsets[0] = borderPoleTopLeft;
				offsets[1] = borderFlagTopRight;
				offsets[2] = flagTopRight;
				offsets[3] = borderPoleTopLeft;
				offsets[4] = flagTopRight;
				offsets[5] = poleTopLeft;
				offsets[6] = borderFlagTopRight;
				offsets[7] = borderFlagBottomRight;
				offsets[8] = flagTopRight;
				offsets[9] = flagTopRight;
				offsets[10] = borderFlagBottomRight;
				offsets[11] = flagBottomRight;
				offsets[12] = flagBottomRight;
				offsets[13] = borderFlagBottomRight;
				offsets[14] = borderFlagBottomLeft;
				offsets[15] = poleJointBottom;
				offsets[16] = flagBottomRight;
				offsets[17] = borderFlagBottomLeft;
				offsets[18] = borderFlagBottomLeft;
				offsets[19] = borderPoleBottomRight;
				offsets[20] = poleBottomRight;
				offsets[21] = poleJointBottom;
				offsets[22] = borderFlagBottomLeft;
				offsets[23] = poleBottomRight;
				offsets[24] = poleBottomRight;
				offsets[25] = borderPoleBottomRight;
				offsets[26] = borderPoleBottomLeft;
				offsets[27] = poleBottomLeft;
				offsets[28] = poleBottomRight;
				offsets[29] = borderPoleBottomLeft;
				offsets[30] = borderPoleTopLeft;
				offsets[31] = poleBottomLeft;
				offsets[32] = borderPoleBottomLeft;
				offsets[33] = borderPoleTopLeft;
				offsets[34] = poleTopLeft;
				offsets[35] = poleBottomLeft;
				offsets[36] = poleJointTop;
				offsets[37] = flagTopLeft;
				offsets[38] = flagBottomLeft;
				offsets[39] = poleJointTop;
				offsets[40] = flagBottomLeft;
				offsets[41] = poleJointBottom;
				borderOffsets = offsets;
			}
			int borderVertexCount = (borderOffsets != null) ? borderOffsets.Length : 0;
			int index = 0;
			// For each point, the border comes first, then the flag, the pole and the symbol, so
			// the filled parts come later in the array than the border around them.
			for (int i = 0; i < pointCount; i++)
			{
				PointFloat point;
				point.X = points[i].X;
				point.Y = points[i].Y;
				if (hasBorder)
				{
					for (int j = 0; j < borderVertexCount; j++)
					{
						vertices[index].F = borderArgb;
						vertices[index].B = point.X + borderOffsets[j].X;
						vertices[index].C = point.Y + borderOffsets[j].Y;
						index++;
					}
				}
				// The colour is written into the next six slots before their positions; the
				// position writes then advance index one slot at a time.
				for (int k = 0; k < 6; k++)
				{
					vertices[index + k].F = flagArgb;
				}
				// The flag quad is emitted as two triangles, top-left, top-right, bottom-right and
				// bottom-right, bottom-left, top-left.
				vertices[index].B = point.X + flagTopLeft.X;
				vertices[index].C = point.Y + flagTopLeft.Y;
				index++;
				vertices[index].B = point.X + flagTopRight.X;
				vertices[index].C = point.Y + flagTopRight.Y;
				index++;
				vertices[index].B = point.X + flagBottomRight.X;
				vertices[index].C = point.Y + flagBottomRight.Y;
				index++;
				vertices[index].B = point.X + flagBottomRight.X;
				vertices[index].C = point.Y + flagBottomRight.Y;
				index++;
				vertices[index].B = point.X + flagBottomLeft.X;
				vertices[index].C = point.Y + flagBottomLeft.Y;
				index++;
				vertices[index].B = point.X + flagTopLeft.X;
				vertices[index].C = point.Y + flagTopLeft.Y;
				index++;
				for (int l = 0; l < 6; l++)
				{
					vertices[index + l].F = poleArgb;
				}
				// The pole quad is emitted in the same corner order as the flag.
				vertices[index].B = point.X + poleTopLeft.X;
				vertices[index].C = point.Y + poleTopLeft.Y;
				index++;
				vertices[index].B = point.X + poleTopRight.X;
				vertices[index].C = point.Y + poleTopRight.Y;
				index++;
				vertices[index].B = point.X + poleBottomRight.X;
				vertices[index].C = point.Y + poleBottomRight.Y;
				index++;
				vertices[index].B = point.X + poleBottomRight.X;
				vertices[index].C = point.Y + poleBottomRight.Y;
				index++;
				vertices[index].B = point.X + poleBottomLeft.X;
				vertices[index].C = point.Y + poleBottomLeft.Y;
				index++;
				vertices[index].B = point.X + poleTopLeft.X;
				vertices[index].C = point.Y + poleTopLeft.Y;
				index++;
				if (hasLightning)
				{
					for (int m = 0; m < 6; m++)
					{
						vertices[index + m].F = symbolArgb;
					}
					vertices[index].B = point.X + lightning1.X;
					vertices[index].C = point.Y + lightning1.Y;
					index++;
					vertices[index].B = point.X + lightning2.X;
					vertices[index].C = point.Y + lightning2.Y;
					index++;
					vertices[index].B = point.X + lightning3.X;
					vertices[index].C = point.Y + lightning3.Y;
					index++;
					vertices[index].B = point.X + lightning4.X;
					vertices[index].C = point.Y + lightning4.Y;
					index++;
					vertices[index].B = point.X + lightning5.X;
					vertices[index].C = point.Y + lightning5.Y;
					index++;
					vertices[index].B = point.X + lightning6.X;
					vertices[index].C = point.Y + lightning6.Y;
					index++;
				}
			}
			return vertices;
		}

		/// <summary>
		/// Builds a filled ellipse per point as a triangle fan, where each segment is a triangle
		/// from the point to two consecutive rim points.
		/// </summary>
		private YI[] CreateEllipseShapes(PointFloat[] points, PointShapeStyle style)
		{
			// The segment count grows with the square root of width plus height: 8 × 8 gives 4 +
			// 2·4 = 12 segments, and a size of 0 gives the minimum of 4.
			int segmentCount = 4 + 2 * (int)Math.Sqrt((double)(style.m_fHeight + style.m_fWidth));
			int centerArgb = style.m_color1.ToArgb();
			int edgeArgb = style.m_color2.ToArgb();
			// With uniform fill, the rim takes the center colour, which removes the gradient from
			// m_color1 at the center to m_color2 at the rim.
			if (style.m_enumGradientFill == GradientFill.Uniform)
			{
				edgeArgb = centerArgb;
			}
			int pointCount = points.Length;
			YI[] vertices = null;
			SharpDX.Vector2 unitVector = new SharpDX.Vector2(1f, 0f);
			SharpDX.Matrix scaling = SharpDX.Matrix.Scaling(style.m_fWidth / 2f, style.m_fHeight / 2f, 0f);
			SharpDX.Matrix segmentRotation = SharpDX.Matrix.Identity;
			SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ(-style.m_fAngle * 3.1415927f / 180f);
			// The rim is computed once around the origin and reused for every point.
			SharpDX.Vector2[] outline = new SharpDX.Vector2[segmentCount];
			for (int i = 0; i < segmentCount; i++)
			{
				// For SharpDX row vectors the matrices apply from left to right: the unit vector
				// is turned to the segment's angle, stretched to half the width and height, then
				// turned by the style angle. segmentRotation is updated after use, so entry 0 uses
				// the identity and entry i uses angle 2πi/segmentCount.
				outline[i] = SharpDX.Vector2.TransformCoordinate(unitVector, segmentRotation * scaling * rotation);
				segmentRotation = SharpDX.Matrix.RotationZ((float)(i + 1) * 2f * 3.1415927f / (float)segmentCount);
			}
			vertices = new YI[pointCount * segmentCount * 3];
			int index = 0;
			for (int j = 0; j < pointCount; j++)
			{
				for (int k = 0; k < segmentCount; k++)
				{
					vertices[index].B = points[j].X;
					vertices[index].C = points[j].Y;
					vertices[index].F = centerArgb;
					index++;
					vertices[index].B = points[j].X + outline[k].X;
					vertices[index].C = points[j].Y + outline[k].Y;
					vertices[index].F = edgeArgb;
					index++;
					// The last segment wraps back to rim point 0, which closes the fan.
					int next = k + 1;
					if (k == segmentCount - 1)
					{
						next = 0;
					}
					vertices[index].B = points[j].X + outline[next].X;
					vertices[index].C = points[j].Y + outline[next].Y;
					vertices[index].F = edgeArgb;
					index++;
				}
			}
			return vertices;
		}

		/// <summary>
		/// Builds a plus-shaped marker per point with a fixed arm thickness of 3 units. The arms
		/// reach half of m_fWidth and half of m_fHeight from the center, an optional border can be
		/// added, and everything is rotated by the style angle.
		/// </summary>
		internal static YI[] CreateCrossShapes(PointFloat[] points, PointShapeStyle style)
		{
			float armHalfWidth = 1.5f;
			float halfHeight = style.m_fHeight / 2f;
			float halfWidth = style.m_fWidth / 2f;
			int centerArgb = style.m_color1.ToArgb();
			int edgeArgb = style.m_color2.ToArgb();
			if (style.m_enumGradientFill == GradientFill.Uniform)
			{
				edgeArgb = centerArgb;
			}
			bool hasBorder = style.m_fBorderWidth > 0f;
			int borderArgb = style.m_colorBorder.ToArgb();
			float borderWidth = style.m_fBorderWidth;
			int pointCount = points.Length;
			YI[] vertices = null;
			// Twelve corners trace the plus outline in order, alternating between inner corners at
			// ±1.5 and the ends of the arms. The fill below fans from the center across
			// consecutive corner pairs.
			int cornerCount = 12;
			SharpDX.Vector2[] corners = new SharpDX.Vector2[cornerCount];
			corners[0].X = -armHalfWidth;
			corners[0].Y = -armHalfWidth;
			corners[1].X = -armHalfWidth;
			corners[1].Y = -halfHeight;
			corners[2].X = armHalfWidth;
			corners[2].Y = -halfHeight;
			corners[3].X = armHalfWidth;
			corners[3].Y = -armHalfWidth;
			corners[4].X = halfWidth;
			corners[4].Y = -armHalfWidth;
			corners[5].X = halfWidth;
			corners[5].Y = armHalfWidth;
			corners[6].X = armHalfWidth;
			corners[6].Y = armHalfWidth;
			corners[7].X = armHalfWidth;
			corners[7].Y = halfHeight;
			corners[8].X = -armHalfWidth;
			corners[8].Y = halfHeight;
			corners[9].X = -armHalfWidth;
			corners[9].Y = armHalfWidth;
			corners[10].X = -halfWidth;
			corners[10].Y = armHalfWidth;
			corners[11].X = -halfWidth;
			corners[11].Y = -armHalfWidth;
			// Unlike the flag, the cross applies the rotation even at angle 0, where it leaves the
			// corners unchanged.
			SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ(-style.m_fAngle * 3.1415927f / 180f);
			for (int i = 0; i < cornerCount; i++)
			{
				// The ref local writes each rotated corner back into the array in place.
				ref SharpDX.Vector2 corner = ref corners[i];
				corner = SharpDX.Vector2.TransformCoordinate(corners[i], rotation);
			}
			SharpDX.Vector2[] borderCorners = null;
			int borderCornerCount = cornerCount;
			// The border outline uses the same 12-corner order, with the arm half-thickness, half
			// width and half height each enlarged by borderWidth. For example, half width 5 with
			// border 2 puts the side arm ends at ±7 instead of ±5.
			if (hasBorder)
			{
				float borderArmHalfWidth = armHalfWidth + borderWidth;
				float borderHalfWidth = halfWidth + borderWidth;
				float borderHalfHeight = halfHeight + borderWidth;
				borderCorners = new SharpDX.Vector2[borderCornerCount];
				borderCorners[0].X = -borderArmHalfWidth;
				borderCorners[0].Y = -borderArmHalfWidth;
				borderCorners[1].X = -borderArmHalfWidth;
				borderCorners[1].Y = -borderHalfHeight;
				borderCorners[2].X = borderArmHalfWidth;
				borderCorners[2].Y = -borderHalfHeight;
				borderCorners[3].X = borderArmHalfWidth;
				borderCorners[3].Y = -borderArmHalfWidth;
				borderCorners[4].X = borderHalfWidth;
				borderCorners[4].Y = -borderArmHalfWidth;
				borderCorners[5].X = borderHalfWidth;
				borderCorners[5].Y = borderArmHalfWidth;
				borderCorners[6].X = borderArmHalfWidth;
				borderCorners[6].Y = borderArmHalfWidth;
				borderCorners[7].X = borderArmHalfWidth;
				borderCorners[7].Y = borderHalfHeight;
				borderCorners[8].X = -borderArmHalfWidth;
				borderCorners[8].Y = borderHalfHeight;
				borderCorners[9].X = -borderArmHalfWidth;
				borderCorners[9].Y = borderArmHalfWidth;
				borderCorners[10].X = -borderHalfWidth;
				borderCorners[10].Y = borderArmHalfWidth;
				borderCorners[11].X = -borderHalfWidth;
				borderCorners[11].Y = -borderArmHalfWidth;
				for (int j = 0; j < borderCornerCount; j++)
				{
					ref SharpDX.Vector2 corner = ref borderCorners[j];
					corner = SharpDX.Vector2.TransformCoordinate(borderCorners[j], rotation);
				}
			}
			int fillTriangleCount = cornerCount;
			int borderTriangleCount = 0;
			if (hasBorder)
			{
				// 24 border triangles, two per outline edge, cover the strip between each border
				// edge and its matching inner edge.
				borderTriangleCount = 24;
			}
			vertices = new YI[pointCount * (fillTriangleCount + borderTriangleCount) * 3];
			int index = 0;
			for (int k = 0; k < pointCount; k++)
			{
				if (hasBorder)
				{
					// The border triangle list is rebuilt for each point but holds the same
					// template offsets every time, since only corners and borderCorners feed it.
					SharpDX.Vector2[] borderTriangles = new SharpDX.Vector2[]
					{
						borderCorners[1],
						borderCorners[2],
						corners[2],
						borderCorners[1],
						corners[2],
						corners[1],
						borderCorners[2],
						borderCorners[3],
						corners[2],
						corners[2],
						borderCorners[3],
						corners[3],
						borderCorners[3],
						borderCorners[4],
						corners[4],
						borderCorners[3],
						corners[4],
						corners[3],
						borderCorners[4],
						borderCorners[5],
						corners[4],
						corners[4],
						borderCorners[5],
						corners[5],
						corners[5],
						borderCorners[5],
						borderCorners[6],
						corners[6],
						corners[5],
						borderCorners[6],
						borderCorners[6],
						borderCorners[7],
						corners[7],
						corners[6],
						borderCorners[6],
						corners[7],
						corners[8],
						borderCorners[7],
						borderCorners[8],
						corners[8],
						corners[7],
						borderCorners[7],
						borderCorners[9],
						corners[8],
						borderCorners[8],
						corners[9],
						corners[8],
						borderCorners[9],
						corners[10],
						borderCorners[9],
						borderCorners[10],
						corners[10],
						corners[9],
						borderCorners[9],
						borderCorners[11],
						corners[10],
						borderCorners[10],
						borderCorners[11],
						corners[11],
						corners[10],
						borderCorners[11],
						borderCorners[0],
						corners[11],
						borderCorners[0],
						corners[0],
						corners[11],
						borderCorners[1],
						corners[1],
						borderCorners[0],
						corners[1],
						corners[0],
						borderCorners[0]
					};
					// Border vertices are added before the fill, so they come earlier in the array
					// than the fill they surround.
					foreach (SharpDX.Vector2 offset in borderTriangles)
					{
						vertices[index].B = points[k].X + offset.X;
						vertices[index].C = points[k].Y + offset.Y;
						vertices[index].F = borderArgb;
						index++;
					}
				}
				// Fill fan: the center takes m_color1, the corners take the edge colour, and the
				// last triangle wraps back to corner 0.
				for (int m = 0; m < fillTriangleCount; m++)
				{
					vertices[index].B = points[k].X;
					vertices[index].C = points[k].Y;
					vertices[index].F = centerArgb;
					index++;
					vertices[index].B = points[k].X + corners[m].X;
					vertices[index].C = points[k].Y + corners[m].Y;
					vertices[index].F = edgeArgb;
					index++;
					int next = m + 1;
					if (m == cornerCount - 1)
					{
						next = 0;
					}
					vertices[index].B = points[k].X + corners[next].X;
					vertices[index].C = points[k].Y + corners[next].Y;
					vertices[index].F = edgeArgb;
					index++;
				}
			}
			return vertices;
		}
	}
}

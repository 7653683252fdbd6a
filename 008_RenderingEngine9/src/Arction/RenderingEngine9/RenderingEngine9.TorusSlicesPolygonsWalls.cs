/*
 * Builds triangle geometry for 3D chart parts as part of RenderingEngine9: a ring slice with a
 * rounded-rectangle cross-section swept around the Y axis and closed by flat end caps, filled
 * polygons and walls made from flat vertex lists, plus two helpers that read built triangle data
 * back. Each builder returns a DrawDataTriangle whose Triangles array holds one vertex per entry,
 * with three consecutive entries per triangle. The polygon helper writes transformed copies of the
 * vertex positions into caller-owned arrays, reusing them when their length matches. The wall
 * helper reports squared camera distances for a wall's vertices. The polygon and wall builders
 * fill their arrays with Parallel.For, and each iteration writes only its own index.
 */
using System;

using SharpDX;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

using System.Threading.Tasks;

using System.ComponentModel.Composition;

namespace Arction.RenderingEngine9
{
	public partial class RenderingEngine9 : RenderingEngineBase
	{
		/// <summary>
		/// Sweeps a rounded-rectangle cross-section around the Y axis from startAngle to endAngle
		/// in sectorCount steps and closes both ends with flat caps. Every vertex gets zero normals
		/// and the same color. The profile spans radiusInner to radiusOuter in X and center.Y ±
		/// height/2 in Y; center.X and center.Z are added only as vertices are emitted. The out
		/// vectors give a point at the slice's middle angle and two points turned a quarter turn
		/// back from startAngle and forward from endAngle.
		/// </summary>
		public override DrawData MakePieSliceDrawData3DTorus(
			float 		radiusOuter, 
			float 		radiusInner,	
			float 		height,
			float 		cornerRadiusOuter,
			int 		sectorCount, 
			int 		roundCount,
			double 	startAngle,
			double 	endAngle,
			Vector3 	center,
			ColorRD 	color,
			out Vector3 vectorCenter, 
			out Vector3 vectorDirectionStart,
			out Vector3 vectorDirectionEnd)
		{
			// A single packed color is shared by every vertex of the slice.
			int argbColor = color.ToArgb();

			// This limits the corner radius, and the check below caps it at half the height, so
			// the bottom and top corner arcs on one side cannot cross. Example: height 10 and
			// radius 8 leave this test false (10 < 4), then the next check sets the radius to 5.
			if (height < cornerRadiusOuter / 2) cornerRadiusOuter = height / 2;

			// With roundCount 0 the arc step a1 would be infinite, so each quarter arc gets at
			// least one segment.
			if (roundCount < 1) roundCount = 1;

			double xCenter = center.X;
			double zCenter = center.Z;

			// y0 and y1 are the bottom and top of the profile, centered on center.Y.
			float y0 = center.Y - height / 2;
			float y1 = center.Y + height / 2;

			if ((y1 - y0) / 2 < cornerRadiusOuter) cornerRadiusOuter = (float)((y1 - y0) / 2);

			// y0i and y1i are the heights of the corner-arc centers, inset from the bottom and top
			// by the corner radius.
			float  y0i = (float)(y0 + cornerRadiusOuter);
			float  y1i = (float)(y1 - cornerRadiusOuter);

			// The profile is built in the plane z = 0 and reaches its place on the ring only
			// through the Y rotations below.
			float  z0 = 0f;

			// a0 is the angle swept by one sector, and a1 is the step along one quarter arc. With
			// roundCount 2, a1 is π/4, so each arc gets points at 0, π/4 and π/2 past its start
			// angle.
			double a0 = (endAngle - startAngle) / sectorCount;
			double a1 = Math.PI / roundCount / 2;

			// vaBase is the closed profile outline: four quarter arcs of roundCount + 1 points
			// each, ordered inner-bottom, outer-bottom, outer-top, inner-top. With roundCount 2 it
			// has 12 points and count ends at 12. The cap and sector code below depends on these
			// index ranges.
			Vector3[] vaBase = new Vector3[(roundCount + 1) * 4];
			float x, y;
			int count = 0;

			//inner
			Vector3 v0 = new Vector3((float)(radiusInner + cornerRadiusOuter), (float)y0i, (float)z0);
			// v0 above is the center of the inner-bottom arc, and v1 is the point below it on the
			// bottom edge. The later v pairs follow the same pattern for the other corners and are
			// used only for the end caps.
			Vector3 v1 = new Vector3((float)(radiusInner + cornerRadiusOuter), (float)(y0), (float)z0);
			double  a0r = Math.PI;

			// The inner-bottom arc runs from angle π to 3π/2 around (radiusInner + r, y0i), going
			// from the inner side down to the bottom edge.
			for (int j = 0; j < roundCount + 1; j++)
			{
				// The final point is snapped to the exact end angle so rounding accumulated in a0r
				// cannot leave the arc short or overshot. The next arc starts at this same angle.
				if (j == roundCount) a0r = Math.PI * 3 / 2;
				x = (float)(radiusInner + cornerRadiusOuter) + (float)(Math.Cos(a0r) * cornerRadiusOuter);
				y = y0i + (float)(Math.Sin(a0r) * cornerRadiusOuter);
				vaBase[count++] = new Vector3(x, y, (float)z0);

				a0r += a1;
			}

			//outer
			Vector3 v2 = new Vector3((float)(radiusOuter - cornerRadiusOuter), (float)y0i, (float)z0);
			Vector3 v3 = new Vector3((float)(radiusOuter - cornerRadiusOuter), (float)(y0), (float)z0);
			// The outer-bottom arc runs from 3π/2 around (radiusOuter - r, y0i). Its last point is
			// forced to angle 0, the same direction as 2π.
			a0r = Math.PI * 3 / 2;
			for (int i = 0; i < roundCount + 1; i++)
			{
				if (i == roundCount) a0r = 0;
				x = (float)(radiusOuter - cornerRadiusOuter) + (float)(Math.Cos(a0r) * cornerRadiusOuter);
				y = y0i + (float)(Math.Sin(a0r) * cornerRadiusOuter);
				vaBase[count++] = new Vector3(x, y, (float)z0);

				a0r += a1;
			}

			//outer
			y0i = (float)(y0 + cornerRadiusOuter);
			y1i = (float)(y1 - cornerRadiusOuter);
			Vector3 v4 = new Vector3((float)(radiusOuter - cornerRadiusOuter), (float)y1i, (float)z0);
			Vector3 v5 = new Vector3((float)(radiusOuter - cornerRadiusOuter), (float)(y1), (float)z0);
			// The outer-top arc runs from 0 to π/2 around (radiusOuter - r, y1i).
			a0r = 0;
			for (int i = 0; i < roundCount + 1; i++)
			{
				if (i == roundCount) a0r = Math.PI / 2;
				x = (float)(radiusOuter - cornerRadiusOuter) + (float)(Math.Cos(a0r) * cornerRadiusOuter);
				y = y1i + (float)(Math.Sin(a0r) * cornerRadiusOuter);
				vaBase[count++] = new Vector3(x, y, (float)z0);

				a0r += a1;
			}

			//inner
			Vector3 v6 = new Vector3((float)(radiusInner + cornerRadiusOuter), (float)y1i, (float)z0);
			Vector3 v7 = new Vector3((float)(radiusInner + cornerRadiusOuter), (float)(y1), (float)z0);
			// The inner-top arc runs from π/2 to π around (radiusInner + r, y1i). It ends on the
			// inner side, so the last profile point lies directly above the first.
			a0r = Math.PI / 2;
			for (int j = 0; j < roundCount + 1; j++)
			{
				if (j == roundCount) a0r = Math.PI;
				x = (float)(radiusInner + cornerRadiusOuter) + (float)(Math.Cos(a0r) * cornerRadiusOuter);
				y = y1i + (float)(Math.Sin(a0r) * cornerRadiusOuter);
				vaBase[count++] = new Vector3(x, y, (float)z0);

				a0r += a1;
			}

			//transform current angle
			double currentAngle = startAngle;
			// The profile rotated to startAngle is the first ring, and each sector below joins the
			// current ring to the next one.
			Matrix mx = Matrix.RotationY((float)currentAngle);

			Vector3[] vaBaseCurrentAngle = new Vector3[vaBase.Length];
			Vector3.TransformCoordinate(vaBase, ref mx, vaBaseCurrentAngle);

			//start
			Vector3[] v3a1 = new Vector3[] { v0, v2, v4, v6 };
			// v3a1 holds the four arc centers and v3a2 holds the four edge points at y0 and y1.
			// Both are rotated to startAngle and to endAngle to build the two caps.
			Vector3[] v3a2 = new Vector3[] { v1, v3, v5, v7 };

			//start
			Vector3[] v3a1TCA = new Vector3[v3a1.Length];
			Vector3.TransformCoordinate(v3a1, ref mx, v3a1TCA);
			Vector3[] v3a2TCA = new Vector3[v3a2.Length];
			Vector3.TransformCoordinate(v3a2, ref mx, v3a2TCA);
			//end
			mx = Matrix.RotationY((float)endAngle);
			Vector3[] v3a1TEA = new Vector3[v3a1.Length];
			Vector3.TransformCoordinate(v3a1, ref mx, v3a1TEA);
			Vector3[] v3a2TEA = new Vector3[v3a2.Length];
			Vector3.TransformCoordinate(v3a2, ref mx, v3a2TEA);

			//center
			Matrix mxCenter = Matrix.RotationY((float)(startAngle + endAngle)/2);
			// The center matrix uses the mean of the start and end angles. vs lies at X = center.X
			// + radiusOuter at mid height and is turned a quarter turn back from startAngle and a
			// quarter turn forward from endAngle.
			mx = Matrix.RotationY((float)(startAngle - Math.PI/2));
			Vector3 vs = new Vector3(center.X + radiusOuter, (y1 + y0) / 2, 0);
			Vector3.TransformCoordinate(ref vs, ref mx, out vectorDirectionStart);
			mx = Matrix.RotationY((float)(endAngle + Math.PI/2));
			Vector3.TransformCoordinate(ref vs, ref mx, out vectorDirectionEnd);
			// The center point lies midway between the inner and outer radius at mid height,
			// offset by center.X before being rotated to the middle angle.
			vectorCenter = new Vector3(center.X + radiusInner + (radiusOuter - radiusInner) / 2, (y0 + y1) / 2, 0);
			Vector3.TransformCoordinate(ref vectorCenter, ref mxCenter, out vectorCenter);




			// Each entry is one vertex, three per triangle. A cap needs four fans of roundCount
			// triangles (12·roundCount entries) plus three two-triangle quads (18). A sector needs
			// four flat quads (24) plus four arcs of roundCount quads (24·roundCount). Example:
			// roundCount 2 and sectorCount 3 give 2·42 + 3·72 = 300 entries.
			DrawTriangle[] tris = new DrawTriangle[2 * (roundCount * 4 * 3 + 18) + sectorCount * (24 + roundCount * 4 * 6)];

			int tri = 0;
			int triCurrent = 0;
			// The start cap fills each corner as a fan from its arc center over that arc's points.
			// triCurrent advances once per triangle and once more between arcs, because each arc
			// has roundCount + 1 points but only roundCount segments.
			for (int i = 0; i < roundCount; i++)
			{
				tris[tri++] = new DrawTriangle(v3a1TCA[0].X + (float)xCenter, v3a1TCA[0].Y, v3a1TCA[0].Z + (float)zCenter, 0,0,0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				triCurrent++;
			}
			triCurrent++;
			for (int i = 0; i < roundCount; i++)
			{
				tris[tri++] = new DrawTriangle(v3a1TCA[1].X + (float)xCenter, v3a1TCA[1].Y, v3a1TCA[1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				triCurrent++;
			}
			triCurrent++;
			for (int i = 0; i < roundCount; i++)
			{
				tris[tri++] = new DrawTriangle(v3a1TCA[2].X + (float)xCenter, v3a1TCA[2].Y, v3a1TCA[2].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				triCurrent++;
			}
			triCurrent++;
			for (int i = 0; i < roundCount; i++)
			{
				tris[tri++] = new DrawTriangle(v3a1TCA[3].X + (float)xCenter, v3a1TCA[3].Y, v3a1TCA[3].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				triCurrent++;
			}
			// This quad fills the inner strip between the arc centers v0 and v6 and the inner side
			// of the profile, from the last point (count - 1, angle π on the inner-top arc) to the
			// first point (index 0).
			triCurrent = count - 1;

			tris[tri++] = new DrawTriangle(v3a1TCA[0].X + (float)xCenter, v3a1TCA[0].Y, v3a1TCA[0].Z + (float)zCenter, 0,0,0, argbColor);
			tris[tri++] = new DrawTriangle(v3a1TCA[3].X + (float)xCenter, v3a1TCA[3].Y, v3a1TCA[3].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[0].X + (float)xCenter, vaBaseCurrentAngle[0].Y, vaBaseCurrentAngle[0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a1TCA[0].X + (float)xCenter, v3a1TCA[0].Y, v3a1TCA[0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);

			// This middle rectangle spans the full height between the bottom and top edge points.
			tris[tri++] = new DrawTriangle(v3a2TCA[0].X + (float)xCenter, v3a2TCA[0].Y, v3a2TCA[0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TCA[1].X + (float)xCenter, v3a2TCA[1].Y, v3a2TCA[1].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TCA[2].X + (float)xCenter, v3a2TCA[2].Y, v3a2TCA[2].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TCA[0].X + (float)xCenter, v3a2TCA[0].Y, v3a2TCA[0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TCA[2].X + (float)xCenter, v3a2TCA[2].Y, v3a2TCA[2].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TCA[3].X + (float)xCenter, v3a2TCA[3].Y, v3a2TCA[3].Z + (float)zCenter, 0, 0, 0, argbColor);

			// Index 2·roundCount + 1 is the last outer-bottom point and the next index is the
			// first outer-top point, both on the outer side. This quad closes the cap between the
			// outer arc centers and the outer wall.
			triCurrent = (roundCount * 2) + 1;
			tris[tri++] = new DrawTriangle(v3a1TCA[1].X + (float)xCenter, v3a1TCA[1].Y, v3a1TCA[1].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a1TCA[2].X + (float)xCenter, v3a1TCA[2].Y, v3a1TCA[2].Z + (float)zCenter, 0, 0, 0, argbColor);

			tris[tri++] = new DrawTriangle(v3a1TCA[2].X + (float)xCenter, v3a1TCA[2].Y, v3a1TCA[2].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);

			Vector3[] vaBaseLast = new Vector3[vaBase.Length];

			for (double a = 0; a < sectorCount; a++)
			{
				// On the last sector the angle is reset so that currentAngle + a0 equals endAngle
				// exactly, letting the final ring meet the end cap despite accumulated rounding.
				if (a == sectorCount - 1) currentAngle = endAngle - a0;
				mx = Matrix.RotationY((float)(currentAngle + a0));
				// A new array is needed on every pass. vaBaseCurrentAngle takes this reference at
				// the end of the pass, so writing the next ring into the same array would
				// overwrite the ring it is being joined to.
				vaBaseLast = new Vector3[vaBase.Length];
				Vector3.TransformCoordinate(vaBase, ref mx, vaBaseLast);

				triCurrent = 0;
				// This is the inner side strip. The profile closes from its last point (count - 1)
				// back to index 0, so this quad joins those two points on the current and next
				// rings.
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter,0,0,0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[count - 1].X + (float)xCenter, vaBaseLast[count - 1].Y, vaBaseLast[count - 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[count - 1].X + (float)xCenter, vaBaseCurrentAngle[count - 1].Y, vaBaseCurrentAngle[count - 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[count - 1].X + (float)xCenter, vaBaseLast[count - 1].Y, vaBaseLast[count - 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				// Each arc loop emits one quad per segment as two triangles between indices
				// triCurrent and triCurrent + 1 on both rings. After this inner-bottom arc,
				// triCurrent is roundCount.
				for (int i = 0; i < roundCount; i++)
				{
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 1].X + (float)xCenter, vaBaseLast[triCurrent + 1].Y, vaBaseLast[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
					triCurrent++;
				}
				// This is the flat bottom band between the end of the inner-bottom arc
				// (roundCount) and the start of the outer-bottom arc (roundCount + 1).
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 1].X + (float)xCenter, vaBaseLast[triCurrent + 1].Y, vaBaseLast[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 1].X + (float)xCenter, vaBaseLast[triCurrent + 1].Y, vaBaseLast[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				// The increment comes first because the previous quad ended on triCurrent. This
				// loop covers the outer-bottom arc from roundCount + 1 to 2·roundCount + 1.
				for (int i = 0; i < roundCount; i++)
				{
					triCurrent++;
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 1].X + (float)xCenter, vaBaseLast[triCurrent + 1].Y, vaBaseLast[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				}
				// This is the outer side band, from index 2·roundCount + 1 to 2·roundCount + 2.
				triCurrent++;
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 1].X + (float)xCenter, vaBaseLast[triCurrent + 1].Y, vaBaseLast[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				// This loop covers the outer-top arc, ending at 3·roundCount + 2.
				for (int i = 0; i < roundCount; i++)
				{
					triCurrent++;
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 1].X + (float)xCenter, vaBaseLast[triCurrent + 1].Y, vaBaseLast[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				}
				// This is the top band from the end of the outer-top arc to the start of the
				// inner-top arc at 3·roundCount + 3.
				triCurrent++;
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 1].X + (float)xCenter, vaBaseLast[triCurrent + 1].Y, vaBaseLast[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 1].X + (float)xCenter, vaBaseLast[triCurrent + 1].Y, vaBaseLast[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				// This is the inner-top arc. Its last quad ends at count - 1, the point where the
				// inner side strip starts.
				for (int i = 0; i < roundCount; i++)
				{
					triCurrent++;
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 0].X + (float)xCenter, vaBaseLast[triCurrent + 0].Y, vaBaseLast[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
					tris[tri++] = new DrawTriangle(vaBaseLast[triCurrent + 1].X + (float)xCenter, vaBaseLast[triCurrent + 1].Y, vaBaseLast[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				}

				// The next ring becomes the current one, so after the loop vaBaseCurrentAngle
				// holds the ring at endAngle that the end cap uses.
				vaBaseCurrentAngle = vaBaseLast;

				currentAngle += a0;
			}

			// The end cap uses the same fans, strips and rectangle as the start cap, built from
			// the endAngle copies. The vertex order in each triangle is reversed, so it winds the
			// opposite way.
			triCurrent = 0;
			for (int i = 0; i < roundCount; i++)
			{
				tris[tri++] = new DrawTriangle(v3a1TEA[0].X + (float)xCenter, v3a1TEA[0].Y, v3a1TEA[0].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				triCurrent++;
			}
			triCurrent++;
			for (int i = 0; i < roundCount; i++)
			{
				tris[tri++] = new DrawTriangle(v3a1TEA[1].X + (float)xCenter, v3a1TEA[1].Y, v3a1TEA[1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				triCurrent++;
			}
			triCurrent++;
			for (int i = 0; i < roundCount; i++)
			{
				tris[tri++] = new DrawTriangle(v3a1TEA[2].X + (float)xCenter, v3a1TEA[2].Y, v3a1TEA[2].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				triCurrent++;
			}
			triCurrent++;
			for (int i = 0; i < roundCount; i++)
			{
				tris[tri++] = new DrawTriangle(v3a1TEA[3].X + (float)xCenter, v3a1TEA[3].Y, v3a1TEA[3].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
				tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
				triCurrent++;
			}
			triCurrent = count - 1;

			tris[tri++] = new DrawTriangle(v3a1TEA[0].X + (float)xCenter, v3a1TEA[0].Y, v3a1TEA[0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a1TEA[3].X + (float)xCenter, v3a1TEA[3].Y, v3a1TEA[3].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[0].X + (float)xCenter, vaBaseCurrentAngle[0].Y, vaBaseCurrentAngle[0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a1TEA[0].X + (float)xCenter, v3a1TEA[0].Y, v3a1TEA[0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TEA[0].X + (float)xCenter, v3a2TEA[0].Y, v3a2TEA[0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TEA[2].X + (float)xCenter, v3a2TEA[2].Y, v3a2TEA[2].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TEA[1].X + (float)xCenter, v3a2TEA[1].Y, v3a2TEA[1].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TEA[0].X + (float)xCenter, v3a2TEA[0].Y, v3a2TEA[0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TEA[3].X + (float)xCenter, v3a2TEA[3].Y, v3a2TEA[3].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a2TEA[2].X + (float)xCenter, v3a2TEA[2].Y, v3a2TEA[2].Z + (float)zCenter, 0, 0, 0, argbColor);

			triCurrent = (roundCount * 2) + 1;
			tris[tri++] = new DrawTriangle(v3a1TEA[1].X + (float)xCenter, v3a1TEA[1].Y, v3a1TEA[1].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a1TEA[2].X + (float)xCenter, v3a1TEA[2].Y, v3a1TEA[2].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(v3a1TEA[2].X + (float)xCenter, v3a1TEA[2].Y, v3a1TEA[2].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 1].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 1].Y, vaBaseCurrentAngle[triCurrent + 1].Z + (float)zCenter, 0, 0, 0, argbColor);
			tris[tri++] = new DrawTriangle(vaBaseCurrentAngle[triCurrent + 0].X + (float)xCenter, vaBaseCurrentAngle[triCurrent + 0].Y, vaBaseCurrentAngle[triCurrent + 0].Z + (float)zCenter, 0, 0, 0, argbColor);


			// The finished vertex array goes through FillBufPartOpaque before being returned, as
			// in the polygon builder below.
			DrawDataTriangle ddTriangle = new DrawDataTriangle(this);
			ddTriangle.DrawDataType = DrawDataType3D.Triangles;
			ddTriangle.Triangles = tris;
			FillBufPartOpaque(ddTriangle.Triangles, true);
			return ddTriangle;
		}

		/// <summary>
		/// Turns a flat list of world points into one vertex each, in input order, so each
		/// consecutive three form a triangle; all share iColor and zero normals. When the
		/// material's diffuse alpha is below 255, a second DrawData is returned through
		/// ddClockwise. It holds a copied array passed through ReverseIfCounterClockWise; otherwise
		/// ddClockwise is null.
		/// </summary>
		public override DrawData MakePolygon3DDrawData(PointDouble3D[] aPointsW, int iColor, Material material, out DrawData ddClockwise)
		{
			//Fill triangles.
			DrawDataTriangle ddMain = new DrawDataTriangle(this);
			ddMain.DrawDataType = DrawDataType3D.Triangles;
			// This counts vertex entries, one per input point.
			int triangleCount = aPointsW.Length;
			ddMain.Triangles = new DrawTriangle[triangleCount];
			// Each iteration writes only its own index, so the parallel loop needs no locking.
			System.Threading.Tasks.Parallel.For(
				0, triangleCount, EngineOptions.ParallelOptions,
				(i) =>
				{
					PointDouble3D pW = aPointsW[i];
					ddMain.Triangles[i] = new DrawTriangle((float)pW.X, (float)pW.Y, (float)pW.Z, 0, 0, 0, iColor);
				});
			FillBufPartOpaque(ddMain.Triangles, true);

			// Only a diffuse alpha below 255 produces the second DrawData. At 255, callers receive
			// null in ddClockwise and must handle it.
			if (material.Diffuse.A < 255)
			{
				DrawDataTriangle ddClockwiseMain = new DrawDataTriangle(this);
				ddClockwiseMain.DrawDataType = ddMain.DrawDataType;
				ddClockwiseMain.Triangles = new DrawTriangle[triangleCount];
				// Copying into a separate array keeps ddMain's array as built while the copy is
				// reordered.
				System.Array.Copy(ddMain.Triangles, 0, ddClockwiseMain.Triangles, 0, triangleCount);

				ReverseIfCounterClockWise(ddClockwiseMain.Triangles);
				ddClockwise = ddClockwiseMain;
			}
			else
			{
				ddClockwise = null;
			}

			return ddMain;
		}

		/// <summary>
		/// Writes the vertex positions of a triangle DrawData, transformed by worldTransform, into
		/// one of two output arrays. The textured array is used when TriangleList is set; otherwise
		/// the non-textured array is filled from Triangles. The unused output is set to null. If dd
		/// is not a DrawDataTriangle, or both lists are null, both outputs stay as passed in.
		/// </summary>
		public override void UpdatePolygon3DMousePoints(DrawData dd, ref Matrix worldTransform, ref Vector3[] aV3NormalTextured, ref Vector3[] aV3NormalNonTextured)
		{
			DrawDataTriangle ddt = dd as DrawDataTriangle;
			if (ddt == null)
			{
				return;
			}

			Vector3 p;
			// TriangleList takes precedence, and Triangles is not examined while it is set.
			if (ddt.TriangleList != null)
			{
				aV3NormalNonTextured = null;

				int length = ddt.TriangleList.Length;
				// The output array is reused when its length already matches and reallocated
				// otherwise, including when it is null.
				if (aV3NormalTextured == null || length != aV3NormalTextured.Length)
				{
					aV3NormalTextured = new Vector3[length];
				}

				DrawTriangleVertexTextured[] tl = ddt.TriangleList;
				// Components are written into the existing elements, so a reused array keeps the
				// same reference for the caller.
				for (int i = 0; i < length; i++)
				{
					Vector3.Transform(ref tl[i].Pt, ref worldTransform, out p);
					aV3NormalTextured[i].X = p.X;
					aV3NormalTextured[i].Y = p.Y;
					aV3NormalTextured[i].Z = p.Z;
				}

				return;
			}

			if (ddt.Triangles != null)
			{
				aV3NormalTextured = null;

				int length = ddt.Triangles.Length;
				// The same reuse rule as for the textured array applies here.
				if (aV3NormalNonTextured == null || length != aV3NormalNonTextured.Length)
				{
					aV3NormalNonTextured = new Vector3[length];
				}

				DrawTriangle[] tl = ddt.Triangles;
				for (int i = 0; i < length; i++)
				{
					Vector3.Transform(ref tl[i].Pt, ref worldTransform, out p);
					aV3NormalNonTextured[i].X = p.X;
					aV3NormalNonTextured[i].Y = p.Y;
					aV3NormalNonTextured[i].Z = p.Z;
				}
			}
		}

		/// <summary>
		/// Builds one DrawDataTriangle from two vertex lists. Normals are first calculated for
		/// aRegularVerts; the regular vertices then fill the start of the array. The grid vertices
		/// follow from index countMain with the normals they already carry, and a null grid list
		/// adds nothing. Each vertex keeps its own color through ColorToArgb.
		/// </summary>
		public override DrawData MakeWallDrawDataFromTriangleList(
			PointFloat3DNormal[] aRegularVerts, PointFloat3DNormal[] aGridWallVerts)
		{
			//Calculate normalts
			CalculateNormalsForNonIndexedTrianglesForPointFloat3D(aRegularVerts, true, true);

			//Create DrawData for triangles.
			DrawDataTriangle ddMain = new DrawDataTriangle(this);
			ddMain.DrawDataType = DrawDataType3D.Triangles;
			int countMain = aRegularVerts.Length;
			int countGrid = 0;
			if (aGridWallVerts != null) countGrid = aGridWallVerts.Length;
			ddMain.Triangles = new DrawTriangle[countMain + countGrid];

			System.Threading.Tasks.Parallel.For(
			0, countMain, EngineOptions.ParallelOptions,
			(x) =>{
				PointFloat3DNormal pW = aRegularVerts[x];
				ddMain.Triangles[x] = new DrawTriangle(pW.X, pW.Y, pW.Z, pW.Nx, pW.Ny, pW.Nz, ColorToArgb(pW.Color));
			});

			// Grid entries are offset by countMain, so the two parallel loops write separate index
			// ranges.
			int iForgridData = countMain;
			System.Threading.Tasks.Parallel.For(
				0, countGrid, EngineOptions.ParallelOptions,
				(x) =>{
					PointFloat3DNormal pW = aGridWallVerts[x];
					ddMain.Triangles[iForgridData + x] = new DrawTriangle(pW.X, pW.Y, pW.Z, pW.Nx, pW.Ny, pW.Nz, ColorToArgb(pW.Color));
			});

			return ddMain;
		}

		/// <summary>
		/// Scans every vertex of a triangle DrawData and sets fRefDistance to the smallest squared
		/// distance from camLocation. The return value is the squared distance of the last vertex
		/// scanned, or NaN for an empty array. If dd is not a DrawDataTriangle, it returns NaN and
		/// leaves fRefDistance untouched. Example: squared distances 4, 1, 9 give fRefDistance 1
		/// and a return of 9.
		/// </summary>
		public override float CalculateWallDistance(DrawData dd, ref Vector3 camLocation, ref float fRefDistance)
		{
			DrawDataTriangle ddMain = dd as DrawDataTriangle;
			if (ddMain != null)
			{
				float distance = float.NaN;
				DrawTriangle[] aTriangles = ddMain.Triangles;
				int count = aTriangles.Length;

				// Starting at float.MaxValue lets any smaller finite distance replace it.
				fRefDistance = float.MaxValue;
				for (int i = 0; i < count; i++)
				{
					// Squared distances skip the square root and keep the same ordering as true
					// distances, so the nearest vertex is the same either way.
					distance = Vector3.DistanceSquared(camLocation, aTriangles[i].Pt);
					//nearest distance value is calculated for part of wall reference
					//this reference is used for compare with wall parts
					if (distance < fRefDistance)
						fRefDistance = distance;
				}
				return distance;
			}
			return float.NaN;
		}
	}
}

/*
 * Builds triangle-list vertex data for flat bar silhouettes, triangle fans, loose triangles and
 * rectangles. Each method computes Vertex9D2 positions and packed ARGB colours, then stores them
 * in a DrawData2DPrimitivePolyline. That object is either new or, in the ref overloads, the
 * caller's own when it already has that type. Where swuia is set, the Vertex9D2 array goes into
 * vertexData as is; otherwise most methods turn it into vertices through ConvertToVertex2D, while
 * MakeTriangleListDrawData writes Vertex2D entries directly. Winding comes from vertex order
 * alone: clockwise false swaps two vertices of each triangle.
 */
using System;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using PrimitiveType = Arction.RenderingEngine9.dyhwc;

namespace Arction.RenderingEngine9
{
	/// <summary>
	/// Class that implements Arction.RenderingEngine interace using DirectX9 API.
	/// 
	/// Requires: SharpDX (http://sharpdx.org/)
	/// </summary>
	public partial class RenderingEngine9 : RenderingEngineBase
	{
		/// <summary>
		/// Draws the silhouette of a 3D bar shape centred on centerPoint as one triangle list. The
		/// EndStep shapes add a darker band on top of it. The box spans centerPoint ± half the
		/// size, and Y grows downward here, so top is the smaller Y.
		/// </summary>
		public override DrawData Make3DBarShape2DDrawData(Arction.RenderingDefinitions.PointFloat centerPoint, Arction.RenderingDefinitions.SizeFloat size, BarShape3D shape, Arction.RenderingDefinitions.ColorRD color)
		{
			DrawData2DPrimitivePolyline drawData = null;
			PrimitiveType primitiveType = PrimitiveType.TriangleList;
			Vertex9D2[] verts = null;
			// Packed colour for the vertices; the EndStep cases overwrite it midway with a darker
			// shade.
			int c = color.ToArgb();

			drawData = new DrawData2DPrimitivePolyline(this);
			drawData.primitiveType = primitiveType;

			// One-element array, used only by the two generator calls in the Pyramid cases.
			var centerPointArr = new[]
			{
				centerPoint,
			};

			// Write cursor for the hand-built cases; each of them allocates exactly as many slots
			// as it writes, so idx ends at the array length.
			var idx = 0;
			// Default box: with centre (0,0) and size 40x50 this gives right 20, left -20, bottom
			// 25, top -25.
			float right = centerPoint.X + size.Width / 2;
			float left = right - size.Width;
			float bottom = centerPoint.Y + size.Height / 2;
			float top = bottom - size.Height;

			switch (shape)
			{
				case BarShape3D.Step:
					{
						verts = new Vertex9D2[18];

						right = centerPoint.X + size.Width / 2; //just to be sure of correct initial values
						left = right - size.Width;
						bottom = centerPoint.Y + size.Height / 2;
						top = bottom - size.Height;
						// Corners are clipped by a quarter of the width and a fifth of the height.
						// In the 40x50 example, cstep and rstep are both 10, so cL is 10 and cR is
						// -10 (one step inside the right and left edges), and rL is 15 and rR is
						// -15 (inside bottom and top).
						var cstep = size.Width / 4;
						var rstep = size.Height / 5;

						var cL = right - cstep;
						var cR = left + cstep;
						var rL = bottom - rstep;
						var rR = top + rstep;

						// Six triangles tile the octagon through those eight points: the first two
						// fill the right wedge, the middle two the column between cR and cL, and
						// the last two the left wedge.
						verts[idx++] = new Vertex9D2(right, rR, c);
						verts[idx++] = new Vertex9D2(right, rL, c);
						verts[idx++] = new Vertex9D2(cL, bottom, c);
						verts[idx++] = new Vertex9D2(right, rR, c);
						verts[idx++] = new Vertex9D2(cL, bottom, c);
						verts[idx++] = new Vertex9D2(cL, top, c);
						verts[idx++] = new Vertex9D2(cL, bottom, c);
						verts[idx++] = new Vertex9D2(cR, bottom, c);
						verts[idx++] = new Vertex9D2(cL, top, c);

						verts[idx++] = new Vertex9D2(cR, top, c);
						verts[idx++] = new Vertex9D2(cL, top, c);
						verts[idx++] = new Vertex9D2(cR, bottom, c);
						verts[idx++] = new Vertex9D2(cR, bottom, c);
						verts[idx++] = new Vertex9D2(left, rL, c);
						verts[idx++] = new Vertex9D2(cR, top, c);
						verts[idx++] = new Vertex9D2(left, rL, c);
						verts[idx++] = new Vertex9D2(left, rR, c);
						verts[idx++] = new Vertex9D2(cR, top, c);
					}
					break;
				// One triangle with its apex at the top centre and a base half the box width along
				// the bottom edge.
				case BarShape3D.CylinderUp:
					verts = new Vertex9D2[3];
					verts[idx++] = new Vertex9D2(centerPoint.X, centerPoint.Y - size.Height / 2, c);
					verts[idx++] = new Vertex9D2(centerPoint.X + size.Width / 4, centerPoint.Y + size.Height / 2, c);
					verts[idx++] = new Vertex9D2(centerPoint.X - size.Width / 4, centerPoint.Y + size.Height / 2, c);
					break;
				case BarShape3D.EndStepUp:
					{
						verts = new Vertex9D2[60];

						// The grid steps are a seventh of the width and a twentieth of the height.
						// cL/cL2 sit one and two steps in from the right edge, cR/cR2 from the
						// left; rL/rL2 sit up from the bottom, rR to rR5 down from the top.
						// Example: width 70, height 200, centre (0,0) gives cstep 10, rstep 10, cL
						// 25, cL2 15, rR5 -50.
						var cstep = size.Width / 7;
						var rstep = size.Height / 20;

						right = centerPoint.X + size.Width / 2; //just to be sure of correct initial values
						left = right - size.Width;
						bottom = centerPoint.Y + size.Height / 2;
						top = bottom - size.Height;

						var cL = right - cstep;
						var cL2 = right - 2 * cstep;
						var cR = left + cstep;
						var cR2 = left + 2 * cstep;
						var rL = bottom - rstep;
						var rL2 = bottom - 2 * rstep;
						var rR = top + rstep;
						var rR2 = top + 2 * rstep;
						var rR3 = top + 3 * rstep;
						var rR4 = top + 4 * rstep;
						var rR5 = top + 5 * rstep;

						#region triangles (outline)
						//top and right
						verts[idx++] = new Vertex9D2(right, rR3, c);
						verts[idx++] = new Vertex9D2(right, rL2, c);
						verts[idx++] = new Vertex9D2(cL, rR4, c);

						verts[idx++] = new Vertex9D2(cL, rR4, c);
						verts[idx++] = new Vertex9D2(right, rL2, c);
						verts[idx++] = new Vertex9D2(cL, rL, c);

						verts[idx++] = new Vertex9D2(cL, rR4, c);
						verts[idx++] = new Vertex9D2(cL, rL, c);
						verts[idx++] = new Vertex9D2(cL2, rR5, c);

						verts[idx++] = new Vertex9D2(cL2, rR5, c);
						verts[idx++] = new Vertex9D2(cL, rL, c);
						verts[idx++] = new Vertex9D2(cL2, bottom, c);

						verts[idx++] = new Vertex9D2(cL2, rR5, c);
						verts[idx++] = new Vertex9D2(cL2, bottom, c);
						verts[idx++] = new Vertex9D2(cR2, rR5, c);

						verts[idx++] = new Vertex9D2(cR2, rR5, c);
						verts[idx++] = new Vertex9D2(cL2, bottom, c);
						verts[idx++] = new Vertex9D2(cR2, bottom, c);

						verts[idx++] = new Vertex9D2(cR2, rR5, c);
						verts[idx++] = new Vertex9D2(cR2, bottom, c);
						verts[idx++] = new Vertex9D2(cR, rR4, c);

						verts[idx++] = new Vertex9D2(cR, rR4, c);
						verts[idx++] = new Vertex9D2(cR2, bottom, c);
						verts[idx++] = new Vertex9D2(cR, rL, c);

						verts[idx++] = new Vertex9D2(cR, rR4, c);
						verts[idx++] = new Vertex9D2(cR, rL, c);
						verts[idx++] = new Vertex9D2(left, rR3, c);

						verts[idx++] = new Vertex9D2(left, rR3, c);
						verts[idx++] = new Vertex9D2(cR, rL, c);
						verts[idx++] = new Vertex9D2(left, rL2, c);
						#endregion

						#region left and top
						//left and top
						c = Arction.RenderingDefinitions.ColorRD.FromArgb(3 * color.R / 4, 3 * color.G / 4, 3 * color.B / 4).ToArgb();


						// The darker colour set just above scales R, G and B to three quarters,
						// e.g. 200 becomes 150. The first 30 vertices, in the base colour, cover
						// rows rR3 down to bottom with bevelled corners. These 30 cover top down
						// to the cL2–cR2 ledge at rR5, so both groups cover the band between rR3
						// and rR5.
						verts[idx++] = new Vertex9D2(cL, rR4, c);
						verts[idx++] = new Vertex9D2(cL2, rR5, c);
						verts[idx++] = new Vertex9D2(cR2, rR5, c);

						verts[idx++] = new Vertex9D2(cL, rR4, c);
						verts[idx++] = new Vertex9D2(cR2, rR5, c);
						verts[idx++] = new Vertex9D2(cR, rR4, c);

						verts[idx++] = new Vertex9D2(right, rR3, c);
						verts[idx++] = new Vertex9D2(cL, rR4, c);
						verts[idx++] = new Vertex9D2(cR, rR4, c);

						verts[idx++] = new Vertex9D2(right, rR3, c);
						verts[idx++] = new Vertex9D2(cR, rR4, c);
						verts[idx++] = new Vertex9D2(left, rR3, c);

						verts[idx++] = new Vertex9D2(right, rR2, c);
						verts[idx++] = new Vertex9D2(right, rR3, c);
						verts[idx++] = new Vertex9D2(left, rR3, c);

						verts[idx++] = new Vertex9D2(right, rR2, c);
						verts[idx++] = new Vertex9D2(left, rR3, c);
						verts[idx++] = new Vertex9D2(left, rR2, c);

						verts[idx++] = new Vertex9D2(right, rR2, c);
						verts[idx++] = new Vertex9D2(left, rR2, c);
						verts[idx++] = new Vertex9D2(cL, rR, c);

						verts[idx++] = new Vertex9D2(cL, rR, c);
						verts[idx++] = new Vertex9D2(left, rR2, c);
						verts[idx++] = new Vertex9D2(cR, rR, c);

						verts[idx++] = new Vertex9D2(cL, rR, c);
						verts[idx++] = new Vertex9D2(cR, rR, c);
						verts[idx++] = new Vertex9D2(cL2, top, c);

						verts[idx++] = new Vertex9D2(cL2, top, c);
						verts[idx++] = new Vertex9D2(cR, rR, c);
						verts[idx++] = new Vertex9D2(cR2, top, c);
						#endregion
					}
					break;
				// Delegates to the shape generator with the single centre point, the same colour
				// at both gradient ends and Direction.Up, and uses the returned array unchanged.
				case BarShape3D.PyramidUp:
					{
						Vertex9D2[] vertAndRadii = GenerateShapesByWidthHeight(centerPointArr, Shape.Pyramid, null, true, size.Width, size.Height, 0, 0, (ArgbColorArray)c, (ArgbColorArray)c, GradientFillPoint.Center, Direction.Up);
						verts = vertAndRadii;
					}
					break;
				// Apex at the bottom centre, base across the full box width along the top edge.
				case BarShape3D.CylinderDown:
					verts = new Vertex9D2[3];
					verts[idx++] = new Vertex9D2(centerPoint.X, centerPoint.Y + size.Height / 2, c);
					verts[idx++] = new Vertex9D2(centerPoint.X - size.Width / 2, centerPoint.Y - size.Height / 2, c);
					verts[idx++] = new Vertex9D2(centerPoint.X + size.Width / 2, centerPoint.Y - size.Height / 2, c);
					break;
				// Same layout as CylinderDown, but the base is half the box width.
				case BarShape3D.PyramidDown:
					verts = new Vertex9D2[3];
					verts[idx++] = new Vertex9D2(centerPoint.X, centerPoint.Y + size.Height / 2, c);
					verts[idx++] = new Vertex9D2(centerPoint.X - size.Width / 4, centerPoint.Y - size.Height / 2, c);
					verts[idx++] = new Vertex9D2(centerPoint.X + size.Width / 4, centerPoint.Y - size.Height / 2, c);
					break;
				case BarShape3D.EndStepDown:
					{
						verts = new Vertex9D2[60];

						// A narrower grid than EndStepUp. The outer edges sit a third of the width
						// from centre, the column step is a fifteenth of the width, and rL2 is one
						// unit further from the bottom. Example: width 30, height 200, centre
						// (0,0) gives right 10, left -10, cstep 2, cL 8, cL2 6, rstep 10, rL2 79.
						var cstep = size.Width / 15;
						var rstep = size.Height / 20;

						right = centerPoint.X + size.Width / 3; //just to be sure of correct initial values
						left = centerPoint.X - size.Width / 3;
						bottom = centerPoint.Y + size.Height / 2;
						top = bottom - size.Height;

						var cL = right - cstep;
						var cL2 = right - 2 * cstep;
						var cR = left + cstep;
						var cR2 = left + 2 * cstep;
						var rL = bottom - rstep;
						var rL2 = bottom - 2 * rstep - 1;
						var rR = top + rstep;
						var rR2 = top + 2 * rstep;
						var rR3 = top + 3 * rstep;
						var rR4 = top + 4 * rstep;
						var rR5 = top + 5 * rstep;

						#region triangles (outline)
						//top and right
						verts[idx++] = new Vertex9D2(right, rR3, c);
						verts[idx++] = new Vertex9D2(right, rL2, c);
						verts[idx++] = new Vertex9D2(cL, rR4, c);

						verts[idx++] = new Vertex9D2(cL, rR4, c);
						verts[idx++] = new Vertex9D2(right, rL2, c);
						verts[idx++] = new Vertex9D2(cL, rL, c);

						verts[idx++] = new Vertex9D2(cL, rR4, c);
						verts[idx++] = new Vertex9D2(cL, rL, c);
						verts[idx++] = new Vertex9D2(cL2, rR5, c);

						verts[idx++] = new Vertex9D2(cL2, rR5, c);
						verts[idx++] = new Vertex9D2(cL, rL, c);
						verts[idx++] = new Vertex9D2(cL2, bottom, c);

						verts[idx++] = new Vertex9D2(cL2, rR5, c);
						verts[idx++] = new Vertex9D2(cL2, bottom, c);
						verts[idx++] = new Vertex9D2(cR2, rR5, c);

						verts[idx++] = new Vertex9D2(cR2, rR5, c);
						verts[idx++] = new Vertex9D2(cL2, bottom, c);
						verts[idx++] = new Vertex9D2(cR2, bottom, c);

						verts[idx++] = new Vertex9D2(cR2, rR5, c);
						verts[idx++] = new Vertex9D2(cR2, bottom, c);
						verts[idx++] = new Vertex9D2(cR, rR4, c);

						verts[idx++] = new Vertex9D2(cR, rR4, c);
						verts[idx++] = new Vertex9D2(cR2, bottom, c);
						verts[idx++] = new Vertex9D2(cR, rL, c);

						verts[idx++] = new Vertex9D2(cR, rR4, c);
						verts[idx++] = new Vertex9D2(cR, rL, c);
						verts[idx++] = new Vertex9D2(left, rR3, c);

						verts[idx++] = new Vertex9D2(left, rR3, c);
						verts[idx++] = new Vertex9D2(cR, rL, c);
						verts[idx++] = new Vertex9D2(left, rL2, c);
						#endregion

						#region left and bottom
						// Same darkening as EndStepUp. Then right and left each move one unit
						// inward, so only the darker triangles that use them (9 and -9 in the
						// example) sit inside the base outline. The vertex order otherwise repeats
						// EndStepUp's.
						c = Arction.RenderingDefinitions.ColorRD.FromArgb(3 * color.R / 4, 3 * color.G / 4, 3 * color.B / 4).ToArgb();

						right--;
						left++;

						verts[idx++] = new Vertex9D2(cL, rR4, c);
						verts[idx++] = new Vertex9D2(cL2, rR5, c);
						verts[idx++] = new Vertex9D2(cR2, rR5, c);

						verts[idx++] = new Vertex9D2(cL, rR4, c);
						verts[idx++] = new Vertex9D2(cR2, rR5, c);
						verts[idx++] = new Vertex9D2(cR, rR4, c);

						verts[idx++] = new Vertex9D2(right, rR3, c);
						verts[idx++] = new Vertex9D2(cL, rR4, c);
						verts[idx++] = new Vertex9D2(cR, rR4, c);

						verts[idx++] = new Vertex9D2(right, rR3, c);
						verts[idx++] = new Vertex9D2(cR, rR4, c);
						verts[idx++] = new Vertex9D2(left, rR3, c);

						verts[idx++] = new Vertex9D2(right, rR2, c);
						verts[idx++] = new Vertex9D2(right, rR3, c);
						verts[idx++] = new Vertex9D2(left, rR3, c);

						verts[idx++] = new Vertex9D2(right, rR2, c);
						verts[idx++] = new Vertex9D2(left, rR3, c);
						verts[idx++] = new Vertex9D2(left, rR2, c);

						verts[idx++] = new Vertex9D2(right, rR2, c);
						verts[idx++] = new Vertex9D2(left, rR2, c);
						verts[idx++] = new Vertex9D2(cL, rR, c);

						verts[idx++] = new Vertex9D2(cL, rR, c);
						verts[idx++] = new Vertex9D2(left, rR2, c);
						verts[idx++] = new Vertex9D2(cR, rR, c);

						verts[idx++] = new Vertex9D2(cL, rR, c);
						verts[idx++] = new Vertex9D2(cR, rR, c);
						verts[idx++] = new Vertex9D2(cL2, top, c);

						verts[idx++] = new Vertex9D2(cL2, top, c);
						verts[idx++] = new Vertex9D2(cR, rR, c);
						verts[idx++] = new Vertex9D2(cR2, top, c);
						#endregion
					}
					break;
				// Uses the flat-shape generator with GradientFillPoint.Flat and no direction
				// argument; its array is stored as is.
				case BarShape3D.PyramidFlat:
					{
						Vertex9D2[] vertAndRadii = GenerateFlatShapesByWidthHeight(centerPointArr, Shape.PyramidFlat, null, true, size.Width, size.Height, 0, 0, (ArgbColorArray)c, (ArgbColorArray)c, GradientFillPoint.Flat);
						verts = vertAndRadii;
					}
					break;
				// Apex at the top centre, base across the full box width along the bottom edge.
				case BarShape3D.CubeFlat:
					verts = new Vertex9D2[3];
					verts[idx++] = new Vertex9D2(centerPoint.X, centerPoint.Y - size.Height / 2, c);
					verts[idx++] = new Vertex9D2(centerPoint.X + size.Width / 2, centerPoint.Y + size.Height / 2, c);
					verts[idx++] = new Vertex9D2(centerPoint.X - size.Width / 2, centerPoint.Y + size.Height / 2, c);
					break;
			}

			// The vertices are stored once: as vertexData when swuia is set, otherwise converted
			// into vertices.
			if (swuia)
				drawData.vertexData = verts;
			else
				drawData.vertices = ConvertToVertex2D(verts);

			return drawData;
		}

		/// <summary>
		/// Builds a fan from center through consecutive points: triangle i is (center, pf[i],
		/// pf[i+1]), so four points give three triangles. No triangle joins the last point back to
		/// pf[0]. With clockwise false the two outer vertices swap places, reversing the winding.
		/// </summary>
		public override DrawData MakeCenteredTriangleDrawData(Arction.RenderingDefinitions.PointFloat center, Arction.RenderingDefinitions.PointFloat[] pf, Arction.RenderingDefinitions.ColorRD color, bool clockwise)
		{
			DrawData2DPrimitivePolyline drawData = new DrawData2DPrimitivePolyline(this);
			int nVertices = pf.Length;
			Vertex9D2[] vertices = new Vertex9D2[nVertices * 3];


			drawData.primitiveType = PrimitiveType.TriangleList;

			int c = color.ToArgb();
			if (clockwise == true)
			{
				for (int i = 0; i < nVertices - 1; i++)
				{
					vertices[i * 3] = new Vertex9D2(center.X, center.Y, c);
					vertices[i * 3 + 1] = new Vertex9D2(pf[i].X, pf[i].Y, c);
					vertices[i * 3 + 2] = new Vertex9D2(pf[i + 1].X, pf[i + 1].Y, c);
				}
			}
			else
			{
				for (int i = 0; i < nVertices - 1; i++)
				{
					vertices[i * 3] = new Vertex9D2(center.X, center.Y, c);
					vertices[i * 3 + 1] = new Vertex9D2(pf[i + 1].X, pf[i + 1].Y, c);
					vertices[i * 3 + 2] = new Vertex9D2(pf[i].X, pf[i].Y, c);
				}
			}

			if (swuia)
				drawData.vertexData = vertices;
			else
				drawData.vertices = ConvertToVertex2D(vertices);

			return drawData;
		}

		/// <summary>
		/// Copies points and per-point colours in groups of three, one triangle per group. The
		/// Vertex9D2 array already in vertexData is reused when its length equals pf.Length;
		/// otherwise a new one is made. Only n / 3 whole triangles are written, so with 7 points
		/// the seventh slot keeps its previous or default value.
		/// </summary>
		public override void MakeTriangleDrawData(ref DrawData ddRef, Arction.RenderingDefinitions.PointFloat[] pf, Arction.RenderingDefinitions.ColorRD[] color, bool clockwise)
		{
			DrawData2DPrimitivePolyline drawData = ddRef as DrawData2DPrimitivePolyline;
			if (drawData == null)
			{
				drawData = new DrawData2DPrimitivePolyline(this);
				ddRef = drawData;
			}

			drawData.primitiveType = PrimitiveType.TriangleList;

			int n = pf.Length;

			Vertex9D2[] vertices = null;
			if (drawData.vertexData != null && drawData.vertexData.Length == n)
				vertices = drawData.vertexData;
			else
				vertices = new Vertex9D2[n];

			if (clockwise == true)
			{
				for (int i = 0; i < n / 3; i++)
				{
					vertices[i * 3].X = pf[i * 3].X; vertices[i * 3].Y = pf[i * 3].Y; vertices[i * 3].Color = color[i * 3].ToArgb();
					vertices[i * 3 + 1].X = pf[i * 3 + 1].X; vertices[i * 3 + 1].Y = pf[i * 3 + 1].Y; vertices[i * 3 + 1].Color = color[i * 3 + 1].ToArgb();
					vertices[i * 3 + 2].X = pf[i * 3 + 2].X; vertices[i * 3 + 2].Y = pf[i * 3 + 2].Y; vertices[i * 3 + 2].Color = color[i * 3 + 2].ToArgb();
				}
			}
			else
			{
				// Keeps each first vertex and swaps the second and third together with their
				// colours, turning (A,B,C) into (A,C,B).
				for (int i = 0; i < n / 3; i++)
				{
					vertices[i * 3].X = pf[i * 3].X; vertices[i * 3].Y = pf[i * 3].Y; vertices[i * 3].Color = color[i * 3].ToArgb();
					vertices[i * 3 + 1].X = pf[i * 3 + 2].X; vertices[i * 3 + 1].Y = pf[i * 3 + 2].Y; vertices[i * 3 + 1].Color = color[i * 3 + 2].ToArgb();
					vertices[i * 3 + 2].X = pf[i * 3 + 1].X; vertices[i * 3 + 2].Y = pf[i * 3 + 1].Y; vertices[i * 3 + 2].Color = color[i * 3 + 1].ToArgb();
				}
			}

			if (swuia)
			{
				drawData.vertexData = vertices;
			}
			else
			{
				// drawData.vertices is passed by ref, so the conversion result lands in that
				// field.
				ConvertToVertex2D(vertices, ref drawData.vertices);
			}
		}

		/// <summary>
		/// Single-colour variant: every written vertex gets the same packed colour. primitiveType
		/// is set only when a new DrawData is created, and each call allocates a fresh Vertex9D2
		/// array.
		/// </summary>
		public override void MakeTriangleDrawData(ref DrawData ddRef, Arction.RenderingDefinitions.PointFloat[] pf, int color, bool clockwise)
		{
			var xyPoints = pf;
			var drawData = ddRef as DrawData2DPrimitivePolyline;
			if (drawData == null)
			{
				drawData = new DrawData2DPrimitivePolyline(this);
				ddRef = drawData;
				drawData.primitiveType = PrimitiveType.TriangleList;
			}

			var nVertices = xyPoints.Length;
			var dd = new Vertex9D2[nVertices];

			if (clockwise == true)
			{
				// Below 1000 vertices a plain loop is used; otherwise Parallel.For runs one
				// iteration per triangle. Iteration i writes only slots i*3 to i*3+2 and reads
				// only the matching inputs, so no two iterations touch the same element.
				if (nVertices < 1000)
				{
					for (int i = 0; i < nVertices / 3; i++)
					{
						dd[i * 3].X = xyPoints[i * 3].X; dd[i * 3].Y = xyPoints[i * 3].Y; dd[i * 3].Color = color;
						dd[i * 3 + 1].X = xyPoints[i * 3 + 1].X; dd[i * 3 + 1].Y = xyPoints[i * 3 + 1].Y; dd[i * 3 + 1].Color = color;
						dd[i * 3 + 2].X = xyPoints[i * 3 + 2].X; dd[i * 3 + 2].Y = xyPoints[i * 3 + 2].Y; dd[i * 3 + 2].Color = color;
					}
				}
				else
				{
					System.Threading.Tasks.Parallel.For(0, nVertices / 3, ParallelSettings.Options, (i) =>
					{
						dd[i * 3].X = xyPoints[i * 3].X; dd[i * 3].Y = xyPoints[i * 3].Y; dd[i * 3].Color = color;
						dd[i * 3 + 1].X = xyPoints[i * 3 + 1].X; dd[i * 3 + 1].Y = xyPoints[i * 3 + 1].Y; dd[i * 3 + 1].Color = color;
						dd[i * 3 + 2].X = xyPoints[i * 3 + 2].X; dd[i * 3 + 2].Y = xyPoints[i * 3 + 2].Y; dd[i * 3 + 2].Color = color;
					});

				}
			}
			else
			{
				// Same split as above, with the second and third vertex of each triangle swapped
				// to reverse the winding.
				if (nVertices < 1000)
				{
					for (int i = 0; i < nVertices / 3; i++)
					{
						dd[i * 3].X = xyPoints[i * 3].X; dd[i * 3].Y = xyPoints[i * 3].Y; dd[i * 3].Color = color;
						dd[i * 3 + 1].X = xyPoints[i * 3 + 2].X; dd[i * 3 + 1].Y = xyPoints[i * 3 + 2].Y; dd[i * 3 + 1].Color = color;
						dd[i * 3 + 2].X = xyPoints[i * 3 + 1].X; dd[i * 3 + 2].Y = xyPoints[i * 3 + 1].Y; dd[i * 3 + 2].Color = color;
					}
				}
				else
				{
					System.Threading.Tasks.Parallel.For(0, nVertices / 3, ParallelSettings.Options, (i) =>
					{
						dd[i * 3].X = xyPoints[i * 3].X; dd[i * 3].Y = xyPoints[i * 3].Y; dd[i * 3].Color = color;
						dd[i * 3 + 1].X = xyPoints[i * 3 + 2].X; dd[i * 3 + 1].Y = xyPoints[i * 3 + 2].Y; dd[i * 3 + 1].Color = color;
						dd[i * 3 + 2].X = xyPoints[i * 3 + 1].X; dd[i * 3 + 2].Y = xyPoints[i * 3 + 1].Y; dd[i * 3 + 2].Color = color;
					});

				}
			}

			if (swuia)
				drawData.vertexData = dd;
			else
				drawData.vertices = ConvertToVertex2D(dd);
		}

		public override void MakeTriangleDrawData(ref DrawData ddRef, Arction.RenderingDefinitions.PointFloat[] pf, ColorRD color, bool clockwise)
		{
			// Delegates with color.Color, passing ddRef, pf and the winding flag through
			// unchanged.
			this.MakeTriangleDrawData(ref ddRef, pf, color.Color, clockwise);
		}

		/// <summary>
		/// Make triangle list drawData.
		/// </summary>
		/// <param name="ddRef"></param>
		/// <param name="verts">Every three points are treated as a triangle</param>
		/// <param name="color"></param>
		public override void MakeTriangleListDrawData(ref DrawData ddRef, Arction.RenderingDefinitions.PointFloat[] verts, int color)
		{
			// Null or empty input hands ddRef to DrawData.DisposeAndNull and returns without
			// building anything.
			var xyPoints = verts;
			if (xyPoints == null || xyPoints.Length < 1)
			{
				DrawData.DisposeAndNull(ref ddRef);
				return;
			}

			var drawData = ddRef as DrawData2DPrimitivePolyline;
			if (drawData == null)
			{
				//create
				drawData = new DrawData2DPrimitivePolyline(this);
				drawData.primitiveType = PrimitiveType.TriangleList;
				ddRef = drawData;
			}

			// Points are copied in their given order with no winding option. A count that is not a
			// multiple of three is passed through as is.
			var nVertices = xyPoints.Length;

			// Only one representation is kept. The swuia branch fills a new Vertex9D2 array and
			// clears vertices. The other branch writes Vertex2D entries directly, without
			// ConvertToVertex2D, and clears vertexData.
			if (swuia)
			{
				var vertices = new Vertex9D2[nVertices];//create sw Vertex

				if (nVertices < 1000)
				{
					for (int i = 0; i < nVertices; i++)
					{
						vertices[i].X = xyPoints[i].X; vertices[i].Y = xyPoints[i].Y; vertices[i].Color = color;
					}
				}
				else
				{
					System.Threading.Tasks.Parallel.For(0, nVertices, ParallelSettings.Options, (i) =>
					{
						vertices[i].X = xyPoints[i].X; vertices[i].Y = xyPoints[i].Y; vertices[i].Color = color;
					});
				}
				drawData.vertexData = vertices;
				drawData.vertices = null; //release memory

			}
			else
			{
				//vertices
				if (drawData.vertices == null || drawData.vertices.Length != nVertices)
				{
					// The existing Vertex2D array is reused when its length matches, so repeated
					// calls with the same point count allocate nothing here. RHW is set to 1 on
					// every entry.
					drawData.vertices = new Vertex2D[nVertices];//create hw Vertex
				}

				if (nVertices < 1000)
				{
					for (int i = 0; i < nVertices; i++)
					{
						drawData.vertices[i].X = xyPoints[i].X; drawData.vertices[i].Y = xyPoints[i].Y; drawData.vertices[i].Color = color; drawData.vertices[i].RHW = 1;
					}
				}
				else
				{
					System.Threading.Tasks.Parallel.For(0, nVertices, ParallelSettings.Options, (i) =>
					{
						drawData.vertices[i].X = xyPoints[i].X; drawData.vertices[i].Y = xyPoints[i].Y; drawData.vertices[i].Color = color; drawData.vertices[i].RHW = 1;
					});
				}
				drawData.vertexData = null; //release memory
			}
		}

		/// <param name="angle">Human understandable in degrees</param>
		public override void MakeRectangle(Arction.RenderingDefinitions.PointFloat anchor, Arction.RenderingDefinitions.PointFloat center, float width, float height, float angle, Arction.RenderingDefinitions.ColorRD colorLeft, Arction.RenderingDefinitions.ColorRD colorRight, ref DrawData drawData)
		{
			var polyline = drawData as DrawData2DPrimitivePolyline;
			if (polyline == null)
			{
				polyline = new DrawData2DPrimitivePolyline(this);
				drawData = polyline;
			}

			// Corners are built around a local origin with Y up, rotated by angle in radians, then
			// offset from center with Y flipped (center.Y - vec.Y). A positive angle therefore
			// turns the rectangle counter-clockwise on the Y-down screen.
			var t = Matrix.RotationZ(angle * (float)Math.PI / 180);
			var dd = new Vertex9D2[6];

			polyline.primitiveType = PrimitiveType.TriangleList;

			// anchor chooses which point of the rectangle lands on center, as fractions of width
			// and height; (0.5, 0.5) centres it. With (0, 0), anchX is width/2 and anchY is
			// -height/2, so local x runs 0..width and y -height..0. That puts center at the
			// top-left corner at angle 0.
			var anchX = (0.5f - anchor.X) * width;
			var anchY = (anchor.Y - 0.5f) * height;

			var x1 = -width / 2 + anchX; var x2 = width / 2 + anchX;
			var y1 = -height / 2 + anchY; var y2 = height / 2 + anchY;

			// The triangles are (x1,y1),(x1,y2),(x2,y1) and (x1,y2),(x2,y2),(x2,y1). The x1 side
			// takes colorLeft and the x2 side colorRight, so the gradient follows the rectangle's
			// own width and turns with it.
			var vec = new SharpDX.Vector2(x1, y1);
			vec = SharpDX.Vector2.TransformCoordinate(vec, t);
			dd[0] = new Vertex9D2(center.X + vec.X, center.Y - vec.Y, colorLeft.ToArgb());

			vec = new SharpDX.Vector2(x2, y1);
			vec = SharpDX.Vector2.TransformCoordinate(vec, t);
			dd[2] = new Vertex9D2(center.X + vec.X, center.Y - vec.Y, colorRight.ToArgb());

			vec = new SharpDX.Vector2(x1, y2);
			vec = SharpDX.Vector2.TransformCoordinate(vec, t);
			// The (x1,y2) corner is shared by both triangles, so it fills slots 1 and 3.
			dd[1] = new Vertex9D2(center.X + vec.X, center.Y - vec.Y, colorLeft.ToArgb());
			dd[3] = new Vertex9D2(center.X + vec.X, center.Y - vec.Y, colorLeft.ToArgb());

			// (x2,y1) is transformed again for slot 5, giving the same position as slot 2.
			vec = new SharpDX.Vector2(x2, y1);
			vec = SharpDX.Vector2.TransformCoordinate(vec, t);
			dd[5] = new Vertex9D2(center.X + vec.X, center.Y - vec.Y, colorRight.ToArgb());

			vec = new SharpDX.Vector2(x2, y2);
			vec = SharpDX.Vector2.TransformCoordinate(vec, t);
			dd[4] = new Vertex9D2(center.X + vec.X, center.Y - vec.Y, colorRight.ToArgb());

			if (swuia)
			{
				polyline.vertexData = dd;
			}
			else
			{
				ConvertToVertex2D(dd, ref polyline.vertices);
			}
		}

		/// <param name="angle">Angle measured in degrees</param>
		public override void MakeRectangle(Arction.RenderingDefinitions.RectangleRD rectF, double angle, Arction.RenderingDefinitions.ColorRD colorLeft, Arction.RenderingDefinitions.ColorRD colorRight, ref DrawData drawData)
		{
			var polyline = drawData as DrawData2DPrimitivePolyline;
			if (polyline == null)
			{
				polyline = new DrawData2DPrimitivePolyline(this);
				drawData = polyline;
			}

			var dd = new Vertex9D2[6];

			polyline.primitiveType = PrimitiveType.TriangleList;

			// The remainder keeps the sign, so 450 becomes 90 and -90 stays -90. Other angles that
			// match no branch keep the default colours and the unrotated rectangle.
			angle = angle % 360;

			float x, y;

			// Colours are assigned per corner. By default the left corners take colorLeft and the
			// right corners colorRight, giving a left-to-right gradient. Quarter turns reassign
			// these colours instead of rotating the geometry.
			var cLeft = colorLeft.ToArgb();
			var cRight = colorRight.ToArgb();
			var cBottomL = colorLeft.ToArgb();
			var cBottomR = colorRight.ToArgb();


			if (angle != 0)
			{
				// At 90 degrees the top corners take colorRight and the bottom corners colorLeft,
				// so the gradient runs from bottom to top.
				if (angle == 90)
				{
					cLeft = colorRight.ToArgb();
					cRight = colorRight.ToArgb();
					cBottomL = colorLeft.ToArgb();
					cBottomR = colorLeft.ToArgb();
					// For quarter turns the origin is moved so that a box of swapped size would
					// share the original center. With Left=0, Width=100 and Height=20, x becomes
					// 40. Width and Height are swapped to match.
					x = rectF.Left + rectF.Width / 2 - rectF.Height / 2;
					y = rectF.Top - rectF.Width / 2 + rectF.Height / 2;
					rectF = new RectangleRD(x, y, rectF.Height, rectF.Width);
				}
				else if (angle == 180 || angle == -180)
				{
					// At 180 degrees the left and right colours swap, reversing the gradient.
					cLeft = colorRight.ToArgb();
					cRight = colorLeft.ToArgb();
					cBottomL = colorRight.ToArgb();
					cBottomR = colorLeft.ToArgb();
				}
				else if (angle == 270 || angle == -90)
				{
					cLeft = colorLeft.ToArgb();
					cRight = colorLeft.ToArgb();
					cBottomL = colorRight.ToArgb();
					cBottomR = colorRight.ToArgb();
					// Same centre-keeping width/height swap as the 90 case, with colorLeft on the
					// top corners and colorRight on the bottom ones.
					x = rectF.Left + rectF.Width / 2 - rectF.Height / 2;
					y = rectF.Top - rectF.Width / 2 + rectF.Height / 2;
					rectF = new RectangleRD(x, y, rectF.Height, rectF.Width);
				}
			}

			// The two triangles split along the top-right to bottom-left diagonal: (top-left,
			// top-right, bottom-left) and (bottom-left, top-right, bottom-right).
			dd[0] = new Vertex9D2(rectF.X, rectF.Y, cLeft);
			dd[1] = new Vertex9D2(rectF.X + rectF.Width, rectF.Y, cRight);
			dd[2] = new Vertex9D2(rectF.X, rectF.Y + rectF.Height, cBottomL);
			dd[3] = new Vertex9D2(rectF.X, rectF.Y + rectF.Height, cBottomL);
			dd[4] = new Vertex9D2(rectF.X + rectF.Width, rectF.Y, cRight);
			dd[5] = new Vertex9D2(rectF.X + rectF.Width, rectF.Y + rectF.Height, cBottomR);

			if (swuia)
			{
				polyline.vertexData = dd;
			}
			else
			{
				polyline.vertices = ConvertToVertex2D(dd);
			}
		}

		/// <param name="rectF"></param>
		/// <param name="angle">Angle measured in DEGREES</param>
		/// <param name="colorRect"></param>
		public override DrawData MakeRectangleRotatedDrawData(Arction.RenderingDefinitions.RectangleRD rectF, double angle, Arction.RenderingDefinitions.ColorRD colorRect)
		{
			// Always creates a new DrawData and gives all six vertices the same colour.
			DrawData2DPrimitivePolyline drawData = new DrawData2DPrimitivePolyline(this);
			Vertex9D2[] vertices = new Vertex9D2[6];

			drawData.primitiveType = PrimitiveType.TriangleList;

			angle = angle % 360;
			var angleRad = (-angle / 180) * Math.PI; //rotation direction is clockwise - revert angle direction so it's right.
			float _cos_ = (float)Math.Cos(angleRad);
			float _sin_ = (float)Math.Sin(angleRad);

			// Each corner is rotated about the rectangle's centre with the standard 2D rotation.
			// Example: rectangle (0, 0, 100, 20) at 90 degrees gives angleRad -π/2, cos about 0,
			// sin -1 and centre (50, 10). The upper-left offset (-50, -10) then maps to about (40,
			// 60).
			var cX = rectF.X + rectF.Width / 2;
			var cY = rectF.Y + rectF.Height / 2;

			//upper-left
			var x = cX + ((rectF.X) - cX) * _cos_ - ((rectF.Y) - cY) * _sin_;
			var y = cY + ((rectF.X) - cX) * _sin_ + ((rectF.Y) - cY) * _cos_;
			//upper-right
			var x2 = cX + ((rectF.X + rectF.Width) - cX) * _cos_ - ((rectF.Y) - cY) * _sin_;
			var y2 = cY + ((rectF.X + rectF.Width) - cX) * _sin_ + ((rectF.Y) - cY) * _cos_;

			//lower-left
			var x3 = cX + ((rectF.X) - cX) * _cos_ - ((rectF.Y + rectF.Height) - cY) * _sin_;
			var y3 = cY + ((rectF.X) - cX) * _sin_ + ((rectF.Y + rectF.Height) - cY) * _cos_;
			//lower-right
			var x4 = cX + ((rectF.X + rectF.Width) - cX) * _cos_ - ((rectF.Y + rectF.Height) - cY) * _sin_;
			var y4 = cY + ((rectF.X + rectF.Width) - cX) * _sin_ + ((rectF.Y + rectF.Height) - cY) * _cos_;

			// The two triangles split along the upper-left to lower-right diagonal: (UL, UR, LR)
			// and (UL, LR, LL).
			vertices[0] = new Vertex9D2(x, y, colorRect.ToArgb());
			vertices[1] = new Vertex9D2(x2, y2, colorRect.ToArgb());
			vertices[2] = new Vertex9D2(x4, y4, colorRect.ToArgb());

			vertices[3] = new Vertex9D2(x, y, colorRect.ToArgb());
			vertices[4] = new Vertex9D2(x4, y4, colorRect.ToArgb());
			vertices[5] = new Vertex9D2(x3, y3, colorRect.ToArgb());

			if (swuia)
			{
				drawData.vertexData = vertices;
			}
			else
			{
				drawData.vertices = ConvertToVertex2D(vertices);
			}
			return drawData;
		}

	}
}

/*
 * Builds and converts mesh geometry for a Direct3D 11 renderer as RenderData11 objects. The
 * primitive generators (box, sphere, cylinder, torus) fill position/color/normal vertex arrays for
 * triangle lists, with normals computed per face or per vertex. UpdateMeshDrawData walks a linked
 * chain of EngineMesh nodes and expands each node's index lists against the shared object-file
 * data into non-indexed vertex arrays. It then compiles each array with CompileDrawData2 and
 * disposes whatever draw data the node held before. The remaining members clone meshes, flatten
 * indexed triangle lists and gather world-transformed vertex positions from either mesh
 * representation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.Direct3D;
using D3DBuffer11 = SharpDX.Direct3D11.Buffer;
using D3DDevice11 = SharpDX.Direct3D11.Device;
using DXGIFormat = SharpDX.DXGI.Format;
using DXGIUsage = SharpDX.DXGI.Usage;
using MapFlags = SharpDX.Direct3D11.MapFlags;
using System.Drawing.Imaging;
using System.Drawing;
using SharpDX.Collections;
using System.Linq;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine11
{
	public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
	{
		/// <summary>
		/// Dispatches on the runtime type. An array of RenderData11 gets a new array with each
		/// element cloned, a single RenderData11 is cloned directly, and an EngineMesh goes through
		/// CopyMesh. Any other object, including null, yields null.
		/// </summary>
		public override object CloneMesh(object mesh)
		{
			RenderData11[] rds = mesh as RenderData11[];
			if (rds != null)
			{
				RenderData11[] rdc = new RenderData11[rds.Length];
				for (int i = 0; i < rds.Length; i++)
				{
					rdc[i] = rds[i].Clone();
				}
				return rdc;
			}
			RenderData11 rd = mesh as RenderData11;
			if (rd != null)
			{
				return rd.Clone();
			}
			if (mesh is EngineMesh)
			{
				return CopyMesh(mesh);
			}
			return null;
		}

		/// <summary>
		/// The fastVertexFormat flag is ignored; this forwards to the single-argument overload.
		/// </summary>
		public override DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData ddSrc, bool fastVertexFormat)
		{
			return ConvertIndexedTriangleListToNonIndexedTriangleList(ddSrc);
		}

		/// <summary>
		/// Expands an indexed triangle list into a plain list where vertex i of the result is the
		/// source vertex named by index i. The result has as many vertices as the source had
		/// indices and no index array. Non-RenderData11 input returns null.
		/// </summary>
		public override DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData source)
		{
			RenderData11 s = source as RenderData11;

			if (s == null)
			{
				return null;
			}

			RenderData11 rd = new RenderData11(this);

			rd.rdPrimitiveTopology = PrimitiveTopology.TriangleList;

			// Only the first non-null vertex array is used, checked in the order PTN, PN, PT, P.
			// If that format has no index array, the returned object has only its topology set and
			// no vertex data.
			if (s.rdVertexArrayPTN != null)
			{
				if (s.rdIndexArray != null)
				{
					int i;
					int iCount = s.rdIndexArray.Length;
					rd.rdVertexArrayPTN = new VPosTex1Nor3[iCount];
					rd.rdVertexStructSize = 36;
					rd.rdVertexFormat = RenderData11.EVertexFormat.VPosTex1Nor3;
					rd.rdVertexCount = iCount;
					for (i = 0; i < iCount; i++)
					{
						// Shared vertices are duplicated. For example, indices {0,1,2,2,1,3} over
						// 4 source vertices give 6 output vertices, with source vertices 1 and 2
						// each copied twice.
						rd.rdVertexArrayPTN[i] = s.rdVertexArrayPTN[(int)s.rdIndexArray[i]];
					}
				}
			}
			else if (s.rdVertexArrayPN != null)
			{
				if (s.rdIndexArray != null)
				{
					int i;
					int iCount = s.rdIndexArray.Length;
					rd.rdVertexStructSize = 28;
					rd.rdVertexFormat = RenderData11.EVertexFormat.VPos1UI1Nor3;
					rd.rdVertexCount = iCount;
					rd.rdVertexArrayPN = new VPos1UI1Nor3[iCount];
					for (i = 0; i < iCount; i++)
					{
						rd.rdVertexArrayPN[i] = s.rdVertexArrayPN[(int)s.rdIndexArray[i]];
					}
				}
			}
			else if (s.rdVertexArrayPT != null)
			{
				if (s.rdIndexArray != null)
				{
					int i;
					int iCount = s.rdIndexArray.Length;
					rd.rdVertexStructSize = 28;
					rd.rdVertexFormat = RenderData11.EVertexFormat.VPositTex1UI1;
					rd.rdVertexCount = iCount;
					rd.rdVertexArrayPT = new VPosTex1UI1[iCount];
					for (i = 0; i < iCount; i++)
					{
						rd.rdVertexArrayPT[i] = s.rdVertexArrayPT[(int)s.rdIndexArray[i]];
					}
				}
			}
			else if (s.rdVertexArrayP != null)
			{
				if (s.rdIndexArray != null)
				{
					int i;
					int iCount = s.rdIndexArray.Length;
					rd.rdVertexStructSize = 16;
					rd.rdVertexFormat = RenderData11.EVertexFormat.VPos;
					rd.rdVertexCount = iCount;
					rd.rdVertexArrayP = new Vector3Value[iCount];
					for (i = 0; i < iCount; i++)
					{
						rd.rdVertexArrayP[i] = s.rdVertexArrayP[(int)s.rdIndexArray[i]];
					}
				}
			}

			return rd;
		}

		/// <summary>
		/// Builds an axis-aligned box centred on the origin, extending ±width/2 in X, ±height/2 in
		/// Y and ±depth/2 in Z. It is returned as an indexed triangle list of 24 vertices and 36
		/// indices.
		/// </summary>
		public override DrawData CreateBox(float width, float height, float depth)
		{
			RenderData11 d3d = new RenderData11(this);

			d3d.rdPrimitiveTopology = PrimitiveTopology.TriangleList;

			int vertexCount = 0;
			float halfwidth, halfheight, halfdepth;
			// Each of the six faces gets its own four vertices, so corners are repeated with a
			// different normal per face; this keeps the faces flat-shaded rather than smoothed
			// across edges.
			VPos1UI1Nor3[] vertices = new VPos1UI1Nor3[24];
			halfwidth = width / 2;
			halfheight = height / 2;
			halfdepth = depth / 2;

			// face
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, -halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 0, -1);
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 0, -1);
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, -halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 0, -1);
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 0, -1);

			// right
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, -halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(1, 0, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(1, 0, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, -halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(1, 0, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(1, 0, 0);

			// back
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, -halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 0, 1);
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 0, 1);
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, -halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 0, 1);
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 0, 1);

			// left
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, -halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(-1, 0, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(-1, 0, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, -halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(-1, 0, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(-1, 0, 0);

			// top
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 1, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 1, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 1, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, 1, 0);

			// bottom
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, -halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, -1, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(halfwidth, -halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, -1, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, -halfheight, -halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, -1, 0);
			vertices[vertexCount].pos = new SharpDX.Vector3(-halfwidth, -halfheight, halfdepth);
			vertices[vertexCount++].nor = new SharpDX.Vector3(0, -1, 0);

			// Every vertex gets the same diffuse value, so any per-vertex coloring must be applied
			// after creation.
			int iColor = ColorRD.White.ToArgb();
			for (int i = 0; i < vertexCount; i++)
			{
				vertices[i].diff = iColor; // same color for whole box
			}


			// Each group of six indices covers one face's four vertices as two triangles (0,1,2)
			// and (2,1,3). The pattern is shifted by 4 per face, matching the face order written
			// above.
			uint[] indices = new uint[] {
			0, 1, 2, 2, 1, 3,
			4, 5, 6, 6, 5, 7,
			8, 9, 10, 10, 9, 11,
			12, 13, 14, 14, 13, 15,
			16, 17, 18, 18, 17, 19,
			20, 21, 22, 22, 21, 23};

			d3d.rdIndexArray = indices;
			d3d.rdVertexCount = vertexCount;
			d3d.rdVertexStructSize = 28;
			d3d.rdVertexFormat = RenderData11.EVertexFormat.VPos1UI1Nor3;
			d3d.rdVertexArrayPN = vertices;

			return d3d;
		}

		/// <summary>
		/// Generates a UV sphere: a north pole vertex, stacks-1 latitude rings of slices vertices
		/// each, and a south pole vertex. These are connected by cap fans at both poles and two
		/// triangles per quad between adjacent rings. Normals are the normalized positions, so
		/// shading is smooth.
		/// </summary>
		public override DrawData CreateSphere(float radius, int slices, int stacks)
		{
			RenderData11 d3d = new RenderData11(this);
			d3d.rdPrimitiveTopology = PrimitiveTopology.TriangleList;
			d3d.rdVertexStructSize = 28;
			d3d.rdVertexFormat = RenderData11.EVertexFormat.VPos1UI1Nor3;

			int vertexCount = 0;
			int iColor = ColorRD.White.ToArgb();
			// The array is sized with more rings than are filled. For stacks=4 and slices=8 it
			// allocates 2+5*8=42 entries but writes 1+3*8+1=26, so the Array.Resize below trims it
			// to the count actually written.
			VPos1UI1Nor3[] vertices = new VPos1UI1Nor3[2 + (stacks + 1) * slices];
			// Two caps of slices triangles each, plus (stacks-2) bands of 2*slices triangles. For
			// stacks=4 and slices=8 that is 48+96=144 indices, which matches the final value of
			// index.
			uint[] indices = new uint[slices * 3 * 2 + (stacks - 2) * 6 * slices];

			vertices[vertexCount].pos = new Vector3(0, radius, 0);
			vertices[vertexCount].diff = iColor;
			vertices[vertexCount++].nor = new Vector3(0, 1, 0);

			// The stack angle runs from the north pole (0) towards the south pole (π). Ring k sits
			// at y=radius*cos(kπ/stacks) with horizontal radius radius*sin(kπ/stacks).
			double doubStackAngle = Math.PI / stacks;
			double doubSliceAngle = (Math.PI * 2) / slices;

			float x, y, z;
			float stackAngle, sliceAngle;
			float xz;

			// Rings are written in order from north to south, so ring r (0-based) starts at vertex
			// 1+r*slices; the band and south-cap index formulas below depend on this layout.
			for (int stack = 1; stack < stacks; stack++)
			{
				stackAngle = (float)(stack * doubStackAngle);
				y = (float)(radius * Math.Cos(stackAngle));
				xz = (float)(Math.Sin(stackAngle) * radius);
				for (int slice = 0; slice < slices; slice++)
				{
					sliceAngle = (float)(slice * doubSliceAngle);
					x = (float)(xz * Math.Cos(sliceAngle));
					z = (float)(xz * Math.Sin(sliceAngle));
					vertices[vertexCount].pos = new Vector3(x, y, z);
					vertices[vertexCount].diff = iColor;
					vertices[vertexCount++].nor = Vector3.Normalize(new Vector3(x, y, z));
				}
			}
			vertices[vertexCount].pos = new Vector3(0, -radius, 0);
			vertices[vertexCount].diff = iColor;
			vertices[vertexCount++].nor = new Vector3(0, -1, 0);

			// Shrinks the array so that its Length equals rdVertexCount. Code that iterates the
			// array by Length then sees no unused trailing vertices.
			if (vertices.Length != vertexCount)
				Array.Resize(ref vertices, vertexCount);

			int index = 0;
			// North cap fan. Vertex 0 is the pole and vertices 1..slices form the first ring. On
			// the last slice the "next" vertex wraps back to 1 so the fan closes. For example,
			// with slices=8 the final triangle is (0,1,8).
			for (int slice = 1; slice <= slices; slice++)
			{
				indices[index++] = 0;
				if (slice == slices)
				{
					indices[index++] = 1;
				}
				else
				{
					indices[index++] = (uint)(slice + 1);
				}
				indices[index++] = (uint)(slice);
			}

			// Each band joins ring `stack` to ring `stack+1` with two triangles per slice. Here
			// next_next_stack_index is the vertex directly below the current one in the next ring.
			int baseIndex = 1;
			int ringVertexCount = slices;
			for (int stack = 0; stack < stacks - 2; stack++)
			{
				for (int slice = 0; slice < slices; slice++)
				{
					int nextSliceIndex = 0;
					int next_next_stack_index = baseIndex + ((stack + 1) * ringVertexCount) + slice;
					int nextStackIndex = 0;
					// On the last slice the neighbour indices wrap back to the start of their own
					// ring instead of running into the next ring.
					if (slice == slices - 1)
					{
						nextSliceIndex = baseIndex + (stack * ringVertexCount);
						nextStackIndex = baseIndex + ((stack + 1) * ringVertexCount);
					}
					else
					{
						nextSliceIndex = baseIndex + (stack * ringVertexCount) + slice + 1;
						nextStackIndex = baseIndex + ((stack + 1) * ringVertexCount) + slice + 1;
					}
					indices[index++] = (uint)(baseIndex + (stack * ringVertexCount) + slice);
					indices[index++] = (uint)(nextSliceIndex);
					indices[index++] = (uint)(next_next_stack_index);

					indices[index++] = (uint)(next_next_stack_index);
					indices[index++] = (uint)(nextSliceIndex);
					indices[index++] = (uint)(nextStackIndex);
				}
			}

			// The south pole is the last vertex and the final ring occupies the slices vertices
			// just before it. The fan wraps on the last slice by pairing the ring's last vertex
			// (southPoleIndex-1) with its first (baseIndex).
			int southPoleIndex = vertexCount - 1;
			baseIndex = southPoleIndex - ringVertexCount;
			for (int slice = 0; slice < slices; slice++)
			{
				indices[index++] = (uint)(southPoleIndex);
				if (slice == slices - 1)
				{
					indices[index++] = (uint)(southPoleIndex - 1);
					indices[index++] = (uint)(baseIndex);
				}
				else
				{
					indices[index++] = (uint)(baseIndex + slice);
					indices[index++] = (uint)(baseIndex + slice + 1);
				}
			}


			d3d.rdIndexArray = indices;
			// The index count is set explicitly here to the number of indices actually written.
			d3d.rdIndexCount = index;

			d3d.rdVertexArrayPN = vertices;
			d3d.rdVertexStructSize = 28;
			d3d.rdVertexFormat = RenderData11.EVertexFormat.VPos1UI1Nor3;
			d3d.rdVertexCount = vertexCount;

			return d3d;
		}

		/// <summary>
		/// Public form that uses the same start and end color, so the cylinder is uniformly
		/// colored.
		/// </summary>
		public override DrawData CreateCylinder(float radius1, float radius2, float length, int slices, int stacks)
		{
			int color = ColorRD.White.ToArgb();
			return CreateCylinder(radius1, radius2, length, slices, stacks, color, color);
		}

		/// <summary>
		/// Builds a cylinder or truncated cone along Z from -length/2 (radiusStart) to +length/2
		/// (radiusEnd), one angular wedge per slice. Each wedge gets a start-cap triangle, four
		/// vertices and two triangles per stack on the side, and an end-cap triangle. Colors run
		/// from colorStart to colorEnd along the length.
		/// </summary>
		internal DrawData CreateCylinder(float radiusStart, float radiusEnd, float length, int slices, int stacks, int colorStart, int colorEnd)
		{
			RenderData11 d3d = new RenderData11(this);
			d3d.rdPrimitiveTopology = PrimitiveTopology.TriangleList;

			// Per slice this writes 3+4*stacks+3 vertices and 3+6*stacks+3 indices, which is
			// exactly what the two arrays below are sized for. index is both the next vertex slot
			// and the value pushed into the index array, since no vertex is shared between
			// triangles.
			uint index = 0;
			int indexArrayIndex = 0;
			float half_length = length / 2;

			// vertex array to hold all vertices
			VPos1UI1Nor3[] vertices = new VPos1UI1Nor3[6 * slices + slices * stacks * 4];

			// index array to hold all vertice indexes
			uint[] indices = new uint[6 * slices + slices * stacks * 6];

			double angle = 0;
			// Angular width of one wedge. With slices=4 it is π/2.
			double cAngle = (Math.PI * 2) / slices;

			float Cos;
			float Sin;
			float NextCos;
			float NextSin;

			float startX, startY, endX, endY;
			float lastX, coneStartX, coneStartY;
			float radiusUnit;
			int conecolor, previousConeColor;
			float lastColorRate = 0;

			// end cap's normal is always points to axis

			for (int i = 0; i < slices; i++)
			{

				// The last wedge runs from -cAngle to 0 instead of continuing from the accumulated
				// angle. This closes the ring exactly at angle 0. With slices=4 the wedges are
				// [0,π/2], [π/2,π], [π,3π/2] and finally [-π/2,0].
				if (i == slices - 1)
					angle = -cAngle;

				// for every angle calculate cosine and sine
				Cos = (float)Math.Cos(angle);
				NextCos = (float)Math.Cos(angle + cAngle);
				Sin = (float)Math.Sin(angle);
				NextSin = (float)Math.Sin(angle + cAngle);

				// define one triangle of an end cover
				// add index of the first vertex
				indices[indexArrayIndex++] = index;

				// then add the vertex
				vertices[index].pos = new Vector3(0, 0, -half_length);
				// Start-cap triangle, ordered (centre, next rim point, current rim point) at
				// z=-half_length, with every normal pointing along -Z.
				vertices[index].diff = colorStart;
				vertices[index++].nor = new Vector3(0, 0, -1);

				// same thing for second
				startX = NextCos * radiusStart;
				startY = NextSin * radiusStart;
				indices[indexArrayIndex++] = index;
				vertices[index].pos = new Vector3(startX, startY, -half_length);
				vertices[index].diff = colorStart;
				vertices[index++].nor = new Vector3(0, 0, -1);

				// and same thing for the third
				startX = Cos * radiusStart;
				startY = Sin * radiusStart;
				indices[indexArrayIndex++] = index;
				vertices[index].pos = new Vector3(startX, startY, -half_length);
				vertices[index].diff = colorStart;
				vertices[index++].nor = new Vector3(0, 0, -1);

				// now define all sides of the cone
				// first calculate radius unit
				radiusUnit = (radiusEnd - radiusStart) / stacks;

				// radiusUnit is how much the radius changes per stack; it is negative when the
				// shape narrows towards the end. lastX tracks the radius at the bottom edge of the
				// current stack.
				lastX = radiusStart;
				float stackHeight = length / stacks;
				float stackStart = -half_length;
				coneStartX = NextCos * radiusStart;
				coneStartY = NextSin * radiusStart;
				float z1 = stackStart + stackHeight;
				conecolor = colorStart;
				// With a single stack these initial values are never overwritten, so the bottom
				// edge is colorStart and the top edge is colorEnd.
				previousConeColor = colorEnd;

				for (int j = 0; j < stacks; j++)
				{
					// The final stack is snapped so that its top radius is exactly radiusEnd and
					// its top is exactly +half_length. Without this, the repeated float additions
					// could leave a seam against the end cap.
					if (j == stacks - 1)
					{
						lastX = radiusEnd - radiusUnit;
						stackStart = half_length - stackHeight;
						z1 = half_length;
					}
					else
					{
						z1 = stackStart + stackHeight;
					}

					// The bottom edge of stack j uses the lerp factor j/(stacks-1) and the top
					// edge uses (j+1)/(stacks-1), clamped to colorEnd. With stacks=3: stack 0 goes
					// from start to the midpoint, stack 1 from the midpoint to end, and stack 2 is
					// end to end.
					if (1 < stacks)
					{
						if (j == 0)
							conecolor = colorStart;
						else
						{
							lastColorRate = j / (float)(stacks - 1);
							conecolor = ColorLerp(colorStart, colorEnd, lastColorRate);
						}
						lastColorRate = (j + 1) / (float)(stacks - 1);
						if (1.0f <= lastColorRate)
							previousConeColor = colorEnd;
						else
							previousConeColor = ColorLerp(colorStart, colorEnd, lastColorRate);
					}

					// first triangle
					indices[indexArrayIndex++] = index;
					// vertex array
					vertices[index].pos = new Vector3(startX, startY, stackStart);
					vertices[index++].diff = conecolor;

					// On the first stack the second bottom vertex is the next-angle rim point at
					// radiusStart. Later stacks reuse the next-angle top point of the previous
					// stack (coneStartX/Y), so adjacent stacks share exact coordinates.
					if (j == 0)
					{
						endX = NextCos * lastX;
						endY = NextSin * lastX;
					}
					else
					{
						endX = coneStartX;
						endY = coneStartY;
					}

					indices[indexArrayIndex++] = index;
					vertices[index].pos = new Vector3(endX, endY, stackStart);
					vertices[index++].diff = conecolor;


					// startX/Y now hold the current-angle point at the top radius; the next stack
					// reads them as its first bottom vertex.
					startX = endX = Cos * (lastX + radiusUnit);
					startY = endY = Sin * (lastX + radiusUnit);

					indices[indexArrayIndex++] = index;
					vertices[index].pos = new Vector3(endX, endY, z1);
					vertices[index++].diff = previousConeColor;

					// collect indices to compute normal from them
					indices[indexArrayIndex++] = index - 1;
					// These two indices, together with the one pushed below, form the second
					// triangle (v2,v1,v3) of the quad whose first triangle is (v0,v1,v2).
					indices[indexArrayIndex++] = index - 2;


					// The next-angle top point is kept in coneStartX/Y so the next stack can reuse
					// it as its second bottom vertex.
					coneStartX = endX = NextCos * (lastX + radiusUnit);
					coneStartY = endY = NextSin * (lastX + radiusUnit);

					indices[indexArrayIndex++] = index;
					vertices[index].pos = new Vector3(endX, endY, z1);
					vertices[index].diff = previousConeColor;
					vertices[index++].nor = new Vector3(0, 0, 0);

					// compute normal
					Vector3 normal = RE2GetVertexNormal(ref vertices, (int)index - 4);
					// When RE2GetVertexNormal yields the zero vector, the normal is instead taken
					// from the second triangle as (v2-v3)×(v1-v3), normalized. That triangle still
					// has area when the first one collapses, for example where one edge has zero
					// radius.
					if (normal.X == 0 && normal.Y == 0 && normal.Z == 0)
					{
						Vector3 a = new Vector3(vertices[indices[indexArrayIndex - 3]].pos.X - vertices[indices[indexArrayIndex - 1]].pos.X,
							vertices[indices[indexArrayIndex - 3]].pos.Y - vertices[indices[indexArrayIndex - 1]].pos.Y,
							vertices[indices[indexArrayIndex - 3]].pos.Z - vertices[indices[indexArrayIndex - 1]].pos.Z);
						Vector3 b = new Vector3(vertices[indices[indexArrayIndex - 2]].pos.X - vertices[indices[indexArrayIndex - 1]].pos.X,
							vertices[indices[indexArrayIndex - 2]].pos.Y - vertices[indices[indexArrayIndex - 1]].pos.Y,
							vertices[indices[indexArrayIndex - 2]].pos.Z - vertices[indices[indexArrayIndex - 1]].pos.Z);
						normal = Vector3.Normalize(Vector3.Cross(a, b));
					}

					// All four vertices of the quad share one normal, so each side stack is
					// flat-shaded.
					for (uint vertex = index - 4; vertex < index; vertex++)
						vertices[vertex].nor = normal;

					lastX = lastX + radiusUnit;
					stackStart = stackStart + stackHeight;
				}

				// definie a face triangle
				startX = NextCos * radiusEnd;
				// End-cap triangle at z=+half_length, ordered (next rim point, centre, current rim
				// point). This winding is the reverse of the start cap, matching the opposite
				// normal.
				startY = NextSin * radiusEnd;
				indices[indexArrayIndex++] = index;
				vertices[index].pos = new Vector3(startX, startY, half_length);
				vertices[index].diff = colorEnd;
				vertices[index++].nor = new Vector3(0, 0, 1); // normal points to axis

				indices[indexArrayIndex++] = index;
				vertices[index].pos = new Vector3(0, 0, half_length);
				vertices[index].diff = colorEnd;
				vertices[index++].nor = new Vector3(0, 0, 1); // normal points to axis

				startX = Cos * radiusEnd;
				startY = Sin * radiusEnd;
				indices[indexArrayIndex++] = index;
				vertices[index].pos = new Vector3(startX, startY, half_length);
				vertices[index].diff = colorEnd;
				vertices[index++].nor = new Vector3(0, 0, 1); // normal points to axis

				// After the last slice this increment is unused because that slice already forced
				// its own angle.
				angle += cAngle;
			}

			d3d.rdIndexArray = indices;
			// The vertex count is taken from the number of slots actually written, which equals
			// the array length.
			d3d.rdVertexCount = (int)index;
			d3d.rdVertexStructSize = 28;
			d3d.rdVertexFormat = RenderData11.EVertexFormat.VPos1UI1Nor3;
			d3d.rdVertexArrayPN = vertices;

			return d3d;
		}

		/// <summary>
		/// Builds a torus as one flat-shaded quad per (ring, side) pair. A point is placed at
		/// (cos(ring)*(inner+r*cos(side)), sin(ring)*(inner+r*cos(side)), r*sin(side)), where r is
		/// half the difference of the scaled radii. Each quad has its own four vertices.
		/// </summary>
		public override DrawData CreateTorus(float innerRadius, float outerRadius, int sides, int rings)
		{
			// vertex array to hold all vertices
			VPos1UI1Nor3[] vertices;

			// index array to hold all vertice indexes
			uint[] indices;

			// index of the next vertex
			uint index = 0;

			// position in the indices array
			int indexArrayIndex = 0;

			// rotation along the tube ring
			float ringAngle = 0.0f;

			// rotation around the torus tube
			float sidesAngle = 0.0f;

			float tri1X, tri1Y, tri1Z;
			float tri2X, tri2Y, tri2Z;
			float tri3X, tri3Y, tri3Z;
			// because of wrapping of the torus we have to add extra vertices
			int dx = sides + 1;
			// The inner loop runs sides+1 times but skips j=0, so each ring emits exactly `sides`
			// quads. Each quad covers the angle interval starting at the j-th computed angle.
			int dy = rings;

			int color;

			// Both radii are enlarged by a factor of 1.4 before use. The tube radius is half their
			// difference, and the tube is centred at the scaled inner radius rather than midway
			// between the two radii.
			innerRadius = innerRadius * 1.4f;
			outerRadius = outerRadius * 1.4f;

			// calculate the radius of the torus (fatness of the torus tube ring)
			float radius = (outerRadius - innerRadius) / 2;

			RenderData11 d3d = new RenderData11(this);
			d3d.rdPrimitiveTopology = PrimitiveTopology.TriangleList;

			// Only 4 vertices are written per quad, so 4*sides*rings of these slots are filled;
			// rdVertexCount below records that number. The index array holds 6 per quad and is
			// filled completely.
			vertices = new VPos1UI1Nor3[6 * sides * rings];

			indices = new uint[6 * sides * rings];

			color = ColorRD.White.ToArgb();

			// Rings use angles ringStep*i, except the last ring, which uses -ringStep. With
			// rings=4 the ring intervals start at 0, π/2, π and -π/2, which together cover the
			// full circle without drifting past it.
			float ringStep = (float)(Math.PI * 2) / rings;
			float sidesStep = (float)(Math.PI * 2) / sides;

			// these loop generates vertice and normal data
			for (int i = 0; i < dy; i++)
			{
				// all tube rings are rotated over the ringAngle
				if (i == rings - 1)
					ringAngle = -ringStep;
				else
					ringAngle = ringStep * i;

				// Side angles follow the same scheme, with j=sides giving 2π. With sides=4 the
				// quads start at π/2, π, -π/2 and 2π (equivalent to 0), so all four quarter-turns
				// are covered once.
				for (int j = 0; j < dx; j++)
				{
					// all tube sides are rotated over the sidesAngle
					if (j == sides - 1)
						sidesAngle = -sidesStep;
					else
						sidesAngle = sidesStep * j;

					// calculate x, y, z of the current triangle
					float torusX = (float)Math.Cos(ringAngle) * (innerRadius + radius * (float)Math.Cos(sidesAngle));
					// torusX/Y/Z is v0, the quad corner at the current ring and side angles.
					float torusY = (float)Math.Sin(ringAngle) * (innerRadius + radius * (float)Math.Cos(sidesAngle));
					float torusZ = (float)Math.Sin(sidesAngle) * radius;

					// current tube has two triangles
					if (j != 0)
					{
						// define the triangle vertex
						indices[indexArrayIndex++] = index;
						vertices[index].pos = new Vector3(torusX, torusY, torusZ);
						vertices[index++].diff = color;

						// v1 is v0 advanced by one ring step along the ring.
						tri1X = (float)(Math.Cos(ringAngle + ringStep) * (innerRadius + radius * (float)Math.Cos(sidesAngle)));
						tri1Y = (float)(Math.Sin(ringAngle + ringStep) * (innerRadius + radius * (float)Math.Cos(sidesAngle)));
						tri1Z = (float)Math.Sin(sidesAngle) * radius;

						// define the triangle vertex
						indices[indexArrayIndex++] = index;
						vertices[index].pos = new Vector3(tri1X, tri1Y, tri1Z);
						vertices[index++].diff = color;

						tri2X = (float)Math.Cos(ringAngle) * (innerRadius + radius * (float)Math.Cos(sidesAngle + sidesStep));
						tri2Y = (float)Math.Sin(ringAngle) * (innerRadius + radius * (float)Math.Cos(sidesAngle + sidesStep));
						tri2Z = (float)Math.Sin(sidesAngle + sidesStep) * radius;

						// define the triangle vertex
						indices[indexArrayIndex++] = index;
						vertices[index].pos = new Vector3(tri2X, tri2Y, tri2Z);
						vertices[index++].diff = color;

						// since we have a vertex array we have to calculate normals only for the
						// first triangle because all the other triangles use the same coordinates
						// just different order
						Vector3 n = RE2GetVertexNormal(ref vertices, (int)index - 3);
						// The normal of triangle (v0,v1,v2) is assigned to all three vertices and,
						// below, to v3 as well, so the whole quad is flat-shaded.
						vertices[index - 3].nor = n;
						vertices[index - 2].nor = n;
						vertices[index - 1].nor = n;

						// add extra for duplicated vertice
						indices[indexArrayIndex++] = index - 2;

						// v3 is the corner advanced by both a ring step and a side step. The
						// pushed indices give the second triangle (v1,v3,v2), reusing v1 and v2
						// rather than adding duplicate vertices.
						tri3X = (float)Math.Cos(ringAngle + ringStep) * (innerRadius + radius * (float)Math.Cos(sidesAngle + sidesStep));
						tri3Y = (float)Math.Sin(ringAngle + ringStep) * (innerRadius + radius * (float)Math.Cos(sidesAngle + sidesStep));
						tri3Z = (float)Math.Sin(sidesAngle + sidesStep) * radius;

						// define the triangle vertex
						indices[indexArrayIndex++] = index;
						vertices[index].pos = new Vector3(tri3X, tri3Y, tri3Z);
						vertices[index].diff = color;
						vertices[index++].nor = n;

						// add extra for duplicated vertice
						indices[indexArrayIndex++] = index - 2;
					}
				}
			}

			d3d.rdIndexArray = indices;
			// The vertex count is the number actually written, which is smaller than the array's
			// Length.
			d3d.rdVertexCount = (int)index;
			d3d.rdVertexStructSize = 28;
			d3d.rdVertexFormat = RenderData11.EVertexFormat.VPos1UI1Nor3;
			d3d.rdVertexArrayPN = vertices;
			return d3d;
		}

		/// <summary>
		/// Allocates an empty VolumeData11 and fills it through UpdateVolume with the same
		/// arguments, so creation and later updates share one code path.
		/// </summary>
		public override VolumeData CreateVolume(byte[] bytes, int width, int height, int AmountOfSlices)
		{
			VolumeData11 d3d = new VolumeData11(this);
			UpdateVolume(d3d, bytes, width, height, AmountOfSlices);
			return d3d;
		}

		/// <summary>
		/// Walks the EngineMesh chain from rootMesh through Next. Each node gets a freshly compiled
		/// RenderData11 built from the root's ObjectFileData and winding flag. Untextured nodes use
		/// position/color/normal vertices; textured nodes use position/texcoord/normal vertices.
		/// Line lists always become position/color lines.
		/// </summary>
		public override void UpdateMeshDrawData(EngineMesh rootMesh)
		{
			// color is shared across all iterations. Once an untextured node sets it to -1, any
			// later textured node in the chain also uses -1 as its default diffuse value.
			int color = ColorRD.White.Color;
			EngineMesh currentMesh = rootMesh;
			ObjectFileDataBase objectFileData = rootMesh.ObjectFileData;
			bool clockwise = rootMesh.Clockwise;
			while (currentMesh != null)
			{
				if (currentMesh.Material.texture == null)
				{
					RenderData11 rd = new RenderData11(this);

					rd.rdIndexArray = null;
					// -1 as an int has all 32 bits set; it is the diffuse value used when the
					// object file supplies no per-vertex colors.
					color = -1;
					if (currentMesh.MeshType == MeshType.TriangleList)
					{
						rd.rdPrimitiveTopology = PrimitiveTopology.TriangleList;
						// VerticeIndex is consumed in groups of three, one triangle at a time,
						// producing one output vertex per index entry. Its count must therefore be
						// a multiple of three, or the reads at vi+1 and vi+2 go past the end.
						int vertexCount = currentMesh.VerticeIndex.Count;
						VPos1UI1Nor3[] vertices = new VPos1UI1Nor3[vertexCount];
						Vector3 normal = new Vector3();
						for (int vi = 0; vi < vertexCount; vi += 3)
						{
							int vi0 = currentMesh.VerticeIndex[vi];
							for (int i = 0; i < 3; i++)
							{
								VPos1UI1Nor3 rdVertices = new VPos1UI1Nor3();
								int vi2 = vi + i;
								int rdi = currentMesh.VerticeIndex[vi2];
								rdVertices.pos = new Vector3(objectFileData.Vertices[rdi].X, objectFileData.Vertices[rdi].Y, objectFileData.Vertices[rdi].Z);
								if (objectFileData.VerticeColors != null)
									rdVertices.diff = objectFileData.VerticeColors[rdi];
								else
									rdVertices.diff = color;

								// Without a NormalIndex entry, the position index doubles as the
								// normal index. This assumes Normals is laid out in parallel with
								// Vertices; out-of-range values fall through to the computed face
								// normal.
								int ni = rdi;
								if (currentMesh.NormalIndex != null)
								{
									if (vi2 < currentMesh.NormalIndex.Count)
										ni = currentMesh.NormalIndex[vi2];
								}

								if (objectFileData.Normals != null && ni < objectFileData.Normals.Length)
								{
									rdVertices.nor = objectFileData.Normals[ni];
									if (!rdVertices.nor.IsNormalized)
										rdVertices.nor.Normalize();
									normal = rdVertices.nor;
								}
								else if (i == 0)
								{
									// The face normal is computed only for the triangle's first
									// vertex. The other two vertices reuse it through `normal`
									// when they have no normal of their own. The clockwise flag
									// swaps the cross-product operands, which reverses the
									// normal's direction.
									int vi1 = currentMesh.VerticeIndex[vi + 1];
									int vi3 = currentMesh.VerticeIndex[vi + 2];
									if (clockwise)
										rdVertices.nor = Vector3.Cross(objectFileData.Vertices[vi0] - objectFileData.Vertices[vi1], objectFileData.Vertices[vi0] - objectFileData.Vertices[vi3]);
									else
										rdVertices.nor = Vector3.Cross(objectFileData.Vertices[vi0] - objectFileData.Vertices[vi3], objectFileData.Vertices[vi0] - objectFileData.Vertices[vi1]);
									rdVertices.nor.Normalize();
									// A degenerate triangle gives a zero cross product. In that
									// case the last good normal is reused; before any normal has
									// been found, that is the zero vector.
									if (rdVertices.nor.X == 0 && rdVertices.nor.Y == 0 && rdVertices.nor.Z == 0)
										rdVertices.nor = normal;
									normal = rdVertices.nor;
								}
								else
									rdVertices.nor = normal;
								vertices[vi2] = rdVertices;
							}
						}
						// setting RenderData.RDVertexArray = vertices won't copy sources array, but assign it
						rd.rdVertexArrayPN = vertices;
						rd.rdVertexCount = rd.rdVertexArrayPN.Length;
						rd.rdVertexStructSize = 28;
						rd.rdVertexFormat = RenderData11.EVertexFormat.VPos1UI1Nor3;
					}
					else if (currentMesh.MeshType == MeshType.LineList)
					{
						rd.rdPrimitiveTopology = PrimitiveTopology.LineList;
						List<Vector3ColorInt> list = new List<Vector3ColorInt>();
						int i;
						int len = currentMesh.VerticeIndex.Count;
						for (i = 0; i < len; i++)
						{
							Vector3ColorInt v = new Vector3ColorInt();
							v.Position = objectFileData.Vertices[currentMesh.VerticeIndex[i]]; // rather copies a structure than a reference
							v.Color = color;
							list.Add(v);
						}
						rd.rdVertexArrayPC = list.ToArray();
						rd.rdVertexCount = rd.rdVertexArrayPC.Length;
						rd.rdVertexStructSize = 16;
						rd.rdVertexFormat = RenderData11.EVertexFormat.VPosColor;
					}
					// The new vertex data is marked dirty and compiled before the old draw data is
					// disposed, so the node always holds a usable object; the previous one is
					// disposed only when it is replaced.
					rd.MarkVertexDataDirty();
					CompileDrawData2(ref rd, false);
					if (currentMesh.DrawData != null)
					{
						// Note: to reconstruct index buffer, we have to Dispose previous drawdata
						currentMesh.DrawData.Dispose();
					}
					currentMesh.DrawData = rd;
				}
				else
				{
					RenderData11 rd = new RenderData11(this);

					// A texture resource is created from the material bitmap on every rebuild, so
					// calling this repeatedly creates a new view each time.
					rd.rdShaderResourceView = CreateTexture(currentMesh.Material.texture, 255);
					rd.rdIndexArray = null;
					int vertexCount = currentMesh.VerticeIndex.Count; // note: currentMesh.VerticeCount returns Vertices.Length
					if (currentMesh.MeshType == MeshType.TriangleList)
					{
						rd.rdPrimitiveTopology = PrimitiveTopology.TriangleList;
						List<VPosTex1Nor3> list = new List<VPosTex1Nor3>();
						Vector3 normal = new Vector3();
						for (int vi = 0; vi < vertexCount; vi += 3)
						{
							int vi0 = currentMesh.VerticeIndex[vi];
							for (int i = 0; i < 3; i++)
							{
								VPosTex1Nor3 rdVertices = new VPosTex1Nor3();
								int vi2 = vi + i;
								int rdi = currentMesh.VerticeIndex[vi2];
								rdVertices.pos = objectFileData.Vertices[rdi];
								// Texture coordinates are applied only when TUIndex has an entry
								// for this position and it points inside TU; otherwise tu keeps
								// its default value.
								if (currentMesh.TUIndex != null && vi2 < currentMesh.TUIndex.Count)
								{
									int tui = currentMesh.TUIndex[vi2];
									if (tui < objectFileData.TU.Length)
										rdVertices.tu = objectFileData.TU[tui];
								}
								if (objectFileData.VerticeColors != null)
									rdVertices.diff = objectFileData.VerticeColors[rdi];
								else
									rdVertices.diff = color;

								// Unlike the untextured branch, there is no fallback to the
								// position index. Without a NormalIndex entry, ni stays at
								// int.MaxValue, the Normals lookup is skipped, and the computed
								// face normal is used instead.
								int ni = int.MaxValue;
								if (currentMesh.NormalIndex != null)
								{
									if (vi2 < currentMesh.NormalIndex.Count)
										ni = currentMesh.NormalIndex[vi2];
								}

								if (objectFileData.Normals != null && ni < objectFileData.Normals.Length)
								{
									rdVertices.nor = objectFileData.Normals[ni];
									if (!rdVertices.nor.IsNormalized)
										rdVertices.nor.Normalize();
									normal = rdVertices.nor;
								}
								else if (i == 0)
								{
									int vi1 = currentMesh.VerticeIndex[vi + 1];
									int vi3 = currentMesh.VerticeIndex[vi + 2];
									if (clockwise)
										rdVertices.nor = Vector3.Cross(objectFileData.Vertices[vi0] - objectFileData.Vertices[vi1], objectFileData.Vertices[vi0] - objectFileData.Vertices[vi3]);
									else
										rdVertices.nor = Vector3.Cross(objectFileData.Vertices[vi0] - objectFileData.Vertices[vi3], objectFileData.Vertices[vi0] - objectFileData.Vertices[vi1]);
									rdVertices.nor.Normalize();
									if (rdVertices.nor.X == 0 && rdVertices.nor.Y == 0 && rdVertices.nor.Z == 0)
										rdVertices.nor = normal;
									normal = rdVertices.nor;
								}
								else
									rdVertices.nor = normal;
								list.Add(rdVertices);
							}
						}
						// setting RenderData.RDVertexArray = vertices won't copy sources array, but assign it
						rd.rdVertexArrayPTN = list.ToArray();
						rd.rdVertexCount = rd.rdVertexArrayPTN.Length;
						rd.rdVertexStructSize = 36;
						rd.rdVertexFormat = RenderData11.EVertexFormat.VPosTex1Nor3;
					}
					else if (currentMesh.MeshType == MeshType.LineList)
					{
						rd.rdPrimitiveTopology = PrimitiveTopology.LineList;
						List<Vector3ColorInt> list = new List<Vector3ColorInt>();
						int i;
						// Textured line lists ignore the texture coordinates and produce the same
						// position/color vertices as the untextured branch.
						for (i = 0; i < vertexCount; i++)
						{
							Vector3ColorInt rdVertices = new Vector3ColorInt();
							rdVertices.Position = objectFileData.Vertices[currentMesh.VerticeIndex[i]];
							rdVertices.Color = color;
							list.Add(rdVertices);
						}
						rd.rdVertexArrayPC = list.ToArray();
						rd.rdVertexCount = rd.rdVertexArrayPC.Length;
						rd.rdVertexStructSize = 16;
						rd.rdVertexFormat = RenderData11.EVertexFormat.VPosColor;
					}
					rd.MarkVertexDataDirty();
					CompileDrawData2(ref rd, false);
					if (currentMesh.DrawData != null)
					{
						currentMesh.DrawData.Dispose();
					}
					currentMesh.DrawData = rd;
				}

				currentMesh = currentMesh.Next;
			}
		}

		/// <summary>
		/// Returns separate X, Y and Z arrays of vertex positions transformed by wMatrix.
		/// EngineMesh input is delegated to GetEngineMeshPoints. For anything other than a
		/// non-empty RenderData11 array, all three outputs stay null.
		/// </summary>
		public override void GetMeshPoints(object mesh, Matrix wMatrix, out float[] aX, out float[] aY, out float[] aZ)
		{
			if (mesh is EngineMesh)
			{
				GetEngineMeshPoints(mesh as EngineMesh, wMatrix, out aX, out aY, out aZ);
				return;
			}
			RenderData11[] rds = mesh as RenderData11[];
			aX = null;
			aY = null;
			aZ = null;
			// The arrays are sized from the sum of rdVertexCount over all elements. Elements with
			// neither a PN nor a PTN vertex array still count towards that size but write nothing,
			// so the slots at the end stay zero.
			if (rds != null && rds.Length > 0)
			{
				int count = 0;
				int j;
				for (j = 0; j < rds.Length; j++)
				{
					count += rds[j].rdVertexCount;
				}

				aX = new float[count];
				aY = new float[count];
				aZ = new float[count];

				int i2 = 0;
				for (j = 0; j < rds.Length; j++)
				{
					RenderData11 rd = rds[j];
					if (rd.rdVertexArrayPN != null && rd.rdVertexArrayPN.Length > 0)
					{
						int i;
						for (i = 0; i < rd.rdVertexCount; i++)
						{
							// Vector3.Transform treats the position as having w=1. Only X, Y and Z
							// of the result are kept and there is no division by w, so this suits
							// affine world matrices.
							Vector4 pos = Vector3.Transform(rd.rdVertexArrayPN[i].pos, wMatrix);
							aX[i2] = pos.X;
							aY[i2] = pos.Y;
							aZ[i2] = pos.Z;
							i2++;
						}
					}
					else if (rd.rdVertexArrayPTN != null && rd.rdVertexArrayPTN.Length > 0)
					{
						int i;
						// This branch iterates over the array's Length rather than rdVertexCount,
						// unlike the PN branch above.
						for (i = 0; i < rd.rdVertexArrayPTN.Length; i++)
						{
							Vector4 pos = Vector4.Transform(new Vector4(rd.rdVertexArrayPTN[i].pos, 1), wMatrix);
							aX[i2] = pos.X;
							aY[i2] = pos.Y;
							aZ[i2] = pos.Z;
							i2++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Assigns the bitmap to the given node's material and rebuilds draw data for that node and
		/// every node after it in the chain. A null mesh does nothing.
		/// </summary>
		public override void UpdateMeshBitmap(EngineMesh mesh, IBitmapData bitmap)
		{
			if (mesh != null)
			{
				EngineMesh parent = mesh;
				parent.Material.texture = bitmap;
				UpdateMeshDrawData(parent);
			}
		}
	}
}

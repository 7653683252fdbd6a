/*
 * Builds and maintains the DirectX9 draw data for 2D intensity grids and 3D surface grids, and
 * hit-tests draw data against a mouse position. MakeIntensityDrawData turns a column-major grid of
 * rendering points into a row-major vertex array with one of two triangle index lists per cell.
 * Depending on the options, it also stores the result in static vertex/index buffer slots and
 * builds node markers. The swulm device feature chooses 32-bit or 16-bit indices, so every index
 * list passes through indices32ToUInt16 when it is not Direct3D9. The InsertRowBack methods shift
 * surface Y values one row back and then refresh normals, while IsMouseOverDrawData tests lines,
 * triangles and the IntensitySeries vertex arrays built above.
 */
using System;
using SharpDX.Mathematics.Interop;
using SharpDX.DXGI;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.Direct3D9;
using Device = SharpDX.Direct3D9.Device;
using SharpDX;
using SDXM = SharpDX.Mathematics.Interop.RawMatrix;
using SDXV2 = SharpDX.Mathematics.Interop.RawVector2;
using SDXV3 = SharpDX.Mathematics.Interop.RawVector3;
using SDXV4 = SharpDX.Mathematics.Interop.RawVector4;
using SDXQ = SharpDX.Mathematics.Interop.RawQuaternion;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using DrawData = Arction.RenderingEngine9.SeriesDrawData;
using PrimitiveType = Arction.RenderingEngine9.dyhwc;
using MessageSeverity = Arction.RenderingDefinitions.MessageSeverity;

namespace Arction.RenderingEngine9
{
	/// <summary>
	/// Rendering engine for .NET using DirectX9 graphics adapter.
	/// </summary>
	public partial class RenderingEngine9 : RenderingEngineBase
	{
		#region MakeIntensityDrawData XY

		/// <summary>
		/// Builds intensity, cross-triangulated and node draw data for one grid, or stores the
		/// surface into static buffer slots when speed optimization allows it. All out values start
		/// as null and -1. A memory or SharpDX failure during index work sets intensityGridIsTooBig
		/// and emits an error instead of throwing.
		/// </summary>
		public override void MakeIntensityDrawData(double xAxisMin, double xAxisMax, bool xAxisReversed, int sweepPageIndex,
			float graphSegmentTop, float graphSegmentHeight,
			int iVertexCols, int iVertexRows, out Arction.RenderingEngine.DrawData ddIntensity, out Arction.RenderingEngine.DrawData ddCross, out Arction.RenderingEngine.DrawData ddNodes,
			int iVertexCount, int iTriangleCount, out int vertexStrideSize, bool mouseInteraction,
			IntensitySeriesOptimization optimization, IntensityFillStyle fillStyle, ContourLineTypeXY contourLineType,
			SurfaceWireframeType wireframeType, bool columnFirst, bool useCrossTriangulating, bool showNodes, int toneColor,
			IntensityRenderingPoint[][] renderingPoints,
			ref object vbStaticSurface0, ref object ibStaticSurface0, ref object vbStaticSurface1, ref object ibStaticSurface1, ref object ibStaticSurfaceCross0, ref object ibStaticSurfaceCross1,
			ref int staticSurfaceDrawDataType, ref bool intensityGridIsTooBig)
		{
			// A grid of N vertex columns has N-1 cell columns, so 3×2 vertices give 2×1 cells and
			// 2 cells' worth of quads.
			int iCellCols = iVertexCols - 1;
			int iCellRows = iVertexRows - 1;
			ddNodes = null;
			ddCross = null;
			ddIntensity = null;
			// Stays -1 unless the static-surface branch stores a vertex buffer and reports its
			// stride.
			vertexStrideSize = -1;

			bool IndexBuffer = IntensitySeries_IsIndexedDrawing(iVertexCols, iVertexRows);
			// A static surface needs both a speed optimization and indexed drawing. Mouse
			// interaction turns it off again just below.
			bool staticSurface = (optimization == Arction.RenderingDefinitions.IntensitySeriesOptimization.OptimizeSpeed || optimization == Arction.RenderingDefinitions.IntensitySeriesOptimization.OptimizeSpeedAndMemory) && IndexBuffer;
			if (mouseInteraction)
				staticSurface = false;	// setting to false here so it will be calculated always when mouse interaction happens and we need access to vertex data

			bool contourLines = contourLineType == ContourLineTypeXY.Join || contourLineType == ContourLineTypeXY.Spline;
			// With solid fill, no Join/Spline contours and no mouse interaction, nothing is built
			// and all three draw data outputs remain null.
			if ((fillStyle != IntensityFillStyle.SolidColored) || contourLines || mouseInteraction)
			{
				DrawData data = new DrawData(this);

				// iVertexCount must be at least iVertexRows*iVertexCols, because the loop below
				// writes one vertex per grid point.
				data.triangleVertices = new TriangleVertex[iVertexCount];
				data.primitiveType = PrimitiveType.IntensitySeries;

				// Determine surface color, which is constant if not height colored surface
				if (fillStyle == IntensityFillStyle.SolidColored || fillStyle == IntensityFillStyle.Height3D)
				{
					// The tone color is written first, so only the Intensity style overwrites it
					// per vertex below.
					for (int i = 0; i < iVertexCount; i++)
						data.triangleVertices[i].Color = toneColor;
				}

				bool intensityColored = (fillStyle == IntensityFillStyle.Intensity);

				// 2) Create vertex array
				int k = 0;
				// Vertices are stored row by row, at k = i*iVertexCols + j, while the input is
				// indexed [column][row]. With 3 columns, renderingPoints[2][1] lands at k = 5. RHW
				// carries the data value, and the later index and node loops rely on this same
				// ordering.
				for (int i = 0; i < iVertexRows; i++)
				{
					for (int j = 0; j < iVertexCols; j++)
					{
						// 2.1) Get X and Y coordinate of surface vertex
						data.triangleVertices[k].X = renderingPoints[j][i].X;
						data.triangleVertices[k].Y = renderingPoints[j][i].Y;
						data.triangleVertices[k].Z = 1;	// 2D plane, so always the same for all vertexes

						// 2.3) Store value of surface vertex
						data.triangleVertices[k].RHW = renderingPoints[j][i].Value;

						// 2.5) Define intensity colored surface
						if (intensityColored)
							data.triangleVertices[k].Color = renderingPoints[j][i].Color;

						k++;
					}
				}

				// (generating index array)
				int l = 0;
				// Each cell takes 6 indices, so iTriangleCount*3 must cover iCellRows*iCellCols*6.
				// Otherwise the index writes below run past the array.
				int iMaxIndices = iTriangleCount * 3;
				try
				{
					uint[] indices = new uint[iMaxIndices];
					if (optimization == IntensitySeriesOptimization.OptimizeSpeed || optimization == IntensitySeriesOptimization.OptimizeSpeedAndMemory)
					{
						// This only emits a warning. The index list is still built at full size.
						if (iMaxIndices > swuln)
							this.EmitEngineMessage(MessageSeverity.Warning, EngineMessageType.OptimizationMemoryAllocation, string.Format("Large intensity series with {0} primitives. Device only supports {1}. Use indexed drawing for better performance.", iMaxIndices, swuln), string.Empty, this, this, DateTime.Now);
					}

					// The reversed X axis flips the winding of every triangle, so the faces keep a
					// consistent orientation after the mirror.
					bool bColumnFirst = xAxisReversed;
					// 3) Create index buffer
					// 3.1) Triangulate using default triangulation

					// Construct triangle list
					for (int i = 0; i < iCellRows; i++)
					{
						for (int j = 0; j < iCellCols; j++)
						{
							// For a cell, a = i*cols+j is its top-left vertex, a+1 its right
							// neighbour, a+cols the vertex below, and a+cols+1 the diagonal. Slots
							// l and l+3 always hold a and the vertex below.
							indices[l] = (uint)((i * iVertexCols) + j);
							indices[l + 3] = (uint)(((i + 1) * iVertexCols) + j);
							if (bColumnFirst)
							{
								// The reversed winding gives triangles (a, below, a+1) and (below,
								// diagonal, a+1). For cols=3 and cell (0,0) that is 0,3,1 and
								// 3,4,1.
								indices[l + 2] = (uint)((i * iVertexCols) + j + 1);
								indices[l + 1] = (uint)(((i + 1) * iVertexCols) + j);
								indices[l + 5] = (uint)((i * iVertexCols) + j + 1);
								indices[l + 4] = (uint)(((i + 1) * iVertexCols) + j + 1);
							}
							else
							{
								// The default winding gives triangles (a, a+1, below) and (below,
								// a+1, diagonal). For cols=3 and cell (0,0) that is 0,1,3 and
								// 3,1,4, splitting the quad along the a+1 to below diagonal.
								indices[l + 1] = (uint)((i * iVertexCols) + j + 1);
								indices[l + 2] = (uint)(((i + 1) * iVertexCols) + j);
								indices[l + 4] = (uint)((i * iVertexCols) + j + 1);
								indices[l + 5] = (uint)(((i + 1) * iVertexCols) + j + 1);
							}
							// Six indices are used per cell, so l ends at iCellRows*iCellCols*6.
							l += 6;
						}
					}

					// Create uint32 cross triangle index buffer
					l = 0;
					uint[] indicesCross = null;
					if (useCrossTriangulating)
					{
						// The cross list has the same size as the default list but splits every
						// quad along the other diagonal, from a to the diagonal vertex.
						indicesCross = new uint[iMaxIndices];
						// Construct triangle list
						for (int i = 0; i < iCellRows; i++)
						{
							for (int j = 0; j < iCellCols; j++)
							{
								// Both cross triangles start at a. With the default winding,
								// cols=3 and cell (0,0) give 0,1,4 and 0,4,3. The reversed winding
								// gives 0,4,1 and 0,3,4.
								indicesCross[l] = (uint)((i * iVertexCols) + j);
								indicesCross[l + 3] = (uint)((i * iVertexCols) + j);
								if (bColumnFirst)
								{
									indicesCross[l + 2] = (uint)((i * iVertexCols) + j + 1);
									indicesCross[l + 1] = (uint)(((i + 1) * iVertexCols) + j + 1);
									indicesCross[l + 5] = (uint)(((i + 1) * iVertexCols) + j + 1);
									indicesCross[l + 4] = (uint)(((i + 1) * iVertexCols) + j);
								}
								else
								{
									indicesCross[l + 1] = (uint)((i * iVertexCols) + j + 1);
									indicesCross[l + 2] = (uint)(((i + 1) * iVertexCols) + j + 1);
									indicesCross[l + 4] = (uint)(((i + 1) * iVertexCols) + j + 1);
									indicesCross[l + 5] = (uint)(((i + 1) * iVertexCols) + j);
								}
								l += 6;
							}
						}
					}

					// Direct3D9 devices keep 32-bit indices. Any other swulm value gets a
					// truncated 16-bit copy.
					if (swulm == D3DDeviceFeatures.Direct3D9)
						data.indices32 = indices;
					else
						data.indices16 = indices32ToUInt16(indices);

					// Before converting to non-indexed triangles, copy the indexed surface drawdata to new DrawData
					var IntensitySeriesDrawDataCross = data.triangleVertices;

					// The vertex array is captured before this call because data may be replaced
					// by the converted non-indexed copy. The cross data must start from the
					// original indexed vertices that indicesCross refers to.
					if (IndexBuffer == false)
						data = ConvertIndexedTriangleListToNonIndexedTriangleList(data, false) as DrawData;

					// Create new DrawData for new surface as grid
					if (useCrossTriangulating)
					{
						// The cross data shares the captured vertex array and differs from the
						// main data only in its index list.
						DrawData dataCross = new DrawData(this);
						dataCross.triangleVertices = IntensitySeriesDrawDataCross;
						dataCross.primitiveType = PrimitiveType.IntensitySeries;
						if (swulm == D3DDeviceFeatures.Direct3D9)
							dataCross.indices32 = indicesCross;
						else
							dataCross.indices16 = indices32ToUInt16(indicesCross);

						// The same indexed/non-indexed choice is applied to the cross data, so
						// both outputs draw in the same way.
						if (IndexBuffer == false)
							dataCross = ConvertIndexedTriangleListToNonIndexedTriangleList(dataCross, false) as DrawData;

						ddCross = dataCross;
					}

					// Create static surface
					if (staticSurface)
					{
						// Page 0 writes the slot-0 buffers, and any other page index writes the
						// slot-1 buffers. Two sets of buffers exist so each sweep page keeps its
						// own surface.
						if (sweepPageIndex == 0)
						{
							vbStaticSurface0 = StoreVertexBufferDataFromVertices(vbStaticSurface0, data, false,
								out vertexStrideSize);
							ibStaticSurface0 = StoreIndexBufferDataFromIndices(ibStaticSurface0, data, false);
							// This relies on ddCross having been assigned above, because the cross
							// index buffer is taken from it.
							if (useCrossTriangulating)
								ibStaticSurfaceCross0 = StoreIndexBufferDataFromIndices(ibStaticSurfaceCross0, ddCross, false);
						}
						else
						{
							vbStaticSurface1 = StoreVertexBufferDataFromVertices(vbStaticSurface1, data, false,
								out vertexStrideSize);
							ibStaticSurface1 = StoreIndexBufferDataFromIndices(ibStaticSurface1, data, false);
							if (useCrossTriangulating)
								ibStaticSurfaceCross1 = StoreIndexBufferDataFromIndices(ibStaticSurfaceCross1, ddCross, false);
						}
						// The caller receives type 7 together with the stored buffers in place of
						// intensity draw data.
						staticSurfaceDrawDataType = 7;
						// Clearing data makes ddIntensity null, so a static surface is drawn only
						// from the stored buffers. ddCross is still returned.
						data = null;
					}

					// 3.5) Generate surface nodes
					if (showNodes)
					{
						// Nodes follow the same row-major order as the vertices, with one point
						// and one color per grid vertex.
						var nodesPoints = new PointFloat[iVertexCount];
						var nodesColors = new int[iVertexCount];
						int nodeIndex = 0;
						for (int i = 0; i < iVertexRows; i++)
						{
							for (int j = 0; j < iVertexCols; j++)
							{
								nodesPoints[nodeIndex].X = renderingPoints[j][i].X;
								nodesPoints[nodeIndex].Y = renderingPoints[j][i].Y;
								nodesColors[nodeIndex] = renderingPoints[j][i].Color;
								nodeIndex++;
							}
						}
						// Each node becomes a 5×5 marker at 45 degrees, colored by its own point
						// color.
						ddNodes = MakeMultiColorRectListDrawData(nodesPoints, 5, 5, 0, 45, Shape.Rectangle, GradientFillPoint.Middle, Direction.Angled_Quarter, ColorRD.White, ColorRD.Black,
							ColorRD.Gray, ColorRD.Black, nodesColors);
					}

					// This is reached only when nothing above threw. After a caught failure
					// ddIntensity stays null, while outputs assigned earlier, such as ddCross,
					// keep their values.
					ddIntensity = data;
				}
				catch (OutOfMemoryException OOM)
				{
					// The flag is only ever set to true here, never cleared, so resetting it is
					// left to whoever holds the ref.
					intensityGridIsTooBig = true;
					EmitEngineMessage(MessageSeverity.Error, EngineMessageType.OutOfMemory, EngineMessageType.OutOfMemory.ToString<EngineMessageType>(), "Allocating new memory resulted in OutOfVideoMemory: " + OOM.ToString(), this, null, DateTime.Now);
				}
				catch (SharpDX.SharpDXException FOM)
				{
					intensityGridIsTooBig = true;
					// Will be thrown when device runs out of memory during rendering
					EmitEngineMessage(MessageSeverity.Error, EngineMessageType.OutOfMemory, EngineMessageType.OutOfMemory.ToString<EngineMessageType>(), "Device reported OutOfVideoMemory: " + FOM.ToString(), this, null, DateTime.Now);
				}
			}
		}
		#endregion

		#region UpdateIntensityGridPixelTexture
		/// <summary>
		/// Refreshes the grid's pixel texture from its source object and returns the texture ID, or
		/// -1 when there is no usable texture or its size does not match cols×rows.
		/// </summary>
		public override void UpdateIntensityGridPixelTexture(Arction.RenderingEngine.DrawData drawData, out int texture, int cols, int rows)
		{
			DrawData data = null;

			data = drawData as DrawData;

			if (data != null
			&& data.triangleTextures != null
			&& !data.triangleTextures.IsDisposed)
			{
				// The refresh runs before the size check, so the texture is updated even when -1
				// is returned.
				data.triangleTextures.UpdateFromObject();

				var texMem = data.triangleTextures as TextureManaged;
				var tex = texMem.TextureRef;
				if (tex != null && !tex.IsDisposed)
				{
					var desc = tex.GetLevelDescription(0);
					// Only mip level 0 is compared. Its width must equal cols and its height must
					// equal rows.
					if (desc.Width == cols && desc.Height == rows)
					{ 
						// Set correct texture
						texture = m_TextureUVContainer.GetID(data.triangleTextures);
						// The ID from the container is written to both the texture and the draw
						// data, so later draws find the same texture.
						data.triangleTextures.ID = texture;
						data.textureID = texture;
					}
					else
						texture = -1;
				}
				else
					texture = -1;
			}
			else
				texture = -1;
		} 
		#endregion


		#region InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData
		/// <summary>
		/// Scrolls an indexed grid one row back: each row takes the Y of the row after it. The last
		/// row then receives up to newDataCopyCount new Y values from coordsWY[j]. Columns beyond
		/// newDataCopyCount keep the Y they were copied from the old last row.
		/// </summary>
		public override void InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData(Arction.RenderingEngine.DrawData drawData, int colCount, int rowCount, int newDataCopyCount, bool suppressLighting, bool oppositeNormals, ref float[] coordsWY)
		{
			// Anything that is not mesh draw data is ignored, leaving the grid unchanged.
			var data = drawData as MeshDrawData;
			if (data == null)
				return;

			int index = 0;
			int indexLast = 0;
			// Copy Y from previous row forwards
			for (int i = 1; i < rowCount; i++)
			{
				// Rows are walked upward from 1, so each source row is read before it becomes a
				// destination. Row 0's old Y values are the ones dropped. With colCount=3, vertex
				// 3 goes to 0 and vertex 6 goes to 3.
				for (int j = 0; j < colCount; j++)
				{
					index = (i * colCount + j);
					indexLast = ((i -1) * colCount) + j;
					// Copy Y from the next row's vertex
					data.meshVertices[indexLast].Position.Y = data.meshVertices[index].Position.Y;
				}
			}
			// Add new row data to the display series, which is at row = rowCount - 1
			for (int j = 0; j < newDataCopyCount; j++)
			{
				// The last row starts at (rowCount-1)*colCount. newDataCopyCount must not exceed
				// colCount or the length of coordsWY.
				indexLast = (rowCount - 1) * colCount + j;
				// Set new Y data
				data.meshVertices[indexLast].Position.Y = coordsWY[j];
			}


			// The lighting pass takes 32-bit indices, so a 16-bit list is widened first. Otherwise
			// indices32 is passed as it is.
			uint[] indices = data.indices32;
			if (data.indices16 != null)
				indices = ushort2Uint32(data.indices16);
			// Fix normals
			if (!suppressLighting)
				FillGridLightingArray(data.meshVertices, indices, oppositeNormals);
		} 
		#endregion

		#region InsertRowBackAndScrollToSurfaceGrid3DTriangleDrawData
		public override void InsertRowBackAndScrollToSurfaceGrid3DTriangleDrawData(Arction.RenderingEngine.DrawData drawData, int colCount, int rowCount, int newDataCopyCount, bool suppressLighting, bool oppositeNormals, int cellRow, float[] coordsAtRow, ref float[] coordsWY)
		{
			// This variant works on non-indexed meshes, where every cell owns six consecutive
			// vertices, so there are colCount-1 cells per row and rowCount-1 cell rows.
			var data = drawData as MeshDrawData;
			if (data == null)
				return;

			int index = 0;
			int indexLast = 0;
			// Copy Y from previous row forwards
			for (int i = 1; i < rowCount-1; i++)
			{
				for (int j = 0; j < colCount-1; j++)
				{
					// Cell (i,j) starts at vertex (i*(colCount-1)+j)*6. With colCount=3, cell
					// (1,0) starts at 12 and is copied into cell (0,0) at 0.
					index = (i * (colCount - 1) + j) * 6;
					indexLast = ((i - 1) * (colCount - 1) + j) * 6;
					// All six vertices of a cell move together, so both triangles keep the same
					// shape relative to each other.
					for (int k = 0; k < 6; k++)
					{
						// Copy Y from the next row's vertex
						data.meshVertices[indexLast + k].Position.Y = data.meshVertices[index + k].Position.Y;
					}
				}
			}
			// Add new row data to the display series at the given cell row
			for (int j = 0; j < colCount - 1; j++)
			{
				// Vertices 0, 1 and 4 take the row edge from coordsAtRow, and 2, 3 and 5 take the
				// new row from coordsWY. The order of the six slots must match how the triangles
				// were built.
				indexLast = (cellRow * (colCount - 1) + j) * 6;
				// Set new Y-values
				data.meshVertices[indexLast].Position.Y = coordsAtRow[j];
				// coordsAtRow and coordsWY both need at least colCount entries, because j+1
				// reaches colCount-1. The write goes to cellRow, which need not be the last cell
				// row.
				data.meshVertices[indexLast + 1].Position.Y = coordsAtRow[j+1];

				data.meshVertices[indexLast + 2].Position.Y = coordsWY[j];
				data.meshVertices[indexLast + 3].Position.Y = coordsWY[j];
				// Slot 4 repeats slot 1 rather than reading coordsAtRow again, so the two
				// triangles share the same edge value.
				data.meshVertices[indexLast + 4].Position.Y = data.meshVertices[indexLast + 1].Position.Y;
				data.meshVertices[indexLast + 5].Position.Y = coordsWY[j + 1];
			}

			// Fix normals
			if (!suppressLighting)
				FillGridLightingArray(data.meshVertices, oppositeNormals);
		} 
		#endregion


		#region helpers

		internal static ushort[] indices32ToUInt16(uint[] ints)
		{
			// Each value is cast, so only its low 16 bits survive. For example, 65537 becomes 1,
			// and any index above 65535 then points to a different vertex.
			int count = ints.Length;
			ushort[] shorts = new ushort[count];
			for (int i = 0; i < count; i++)
			{
				shorts[i] = (ushort)ints[i];
			}
			return shorts;
		}
		#endregion

		#region IsMouseOverDrawData

		/// <summary>
		/// Returns true when (x, y) lies on any line or triangle of a supported primitive type.
		/// Other types and other draw data classes return false.
		/// </summary>
		public override bool IsMouseOverDrawData(Arction.RenderingEngine.DrawData data, float x, float y)
		{
			// A NaN X means there is no valid mouse position, so there is no hit.
			if (float.IsNaN(x))
				return false;

			var dd9 = data as DrawData;
			if (dd9 != null)
			{
				// In each case the vertex arrays are tried in a fixed order: lineVertices3, then
				// lineVertices, then lineVertices5 where present. Only the first non-empty array
				// is tested.
				switch (dd9.primitiveType)
				{
					case PrimitiveType.LineList:
						if (dd9.lineVertices3 != null && dd9.lineVertices3.Length > 1)
						{
							var verts3 = dd9.lineVertices3;
							
							// A line list pairs vertices (0,1), (2,3) and so on, so an odd
							// trailing vertex is ignored.
							int iLines = verts3.Length / 2;
							Vector2 p1, p2, p;
							float ang;
							// The hit zone is half the line weight on each side plus 1 unit. A
							// weight of 4 accepts points up to 3 units from the line and up to 1
							// unit past either end.
							float hw = (float)dd9.lineWeight / 2;
							// Each segment is moved to start at the origin, and the point is
							// turned by the negative of the angle returned for p1 to p2.
							// Along-line distance then becomes p.X and sideways distance becomes
							// p.Y.
							for (int l = 0; l < iLines * 2; l += 2)
							{
								p1.X = verts3[l].X;
								p1.Y = verts3[l].Y;
								p2.X = verts3[l + 1].X;
								p2.Y = verts3[l + 1].Y;
								p.X = x;
								p.Y = y;

								ang = RenderingEngineBase.CalcAngleOfLineVectorFloat(p1.X, p1.Y, p2.X, p2.Y);
								p2.X -= p1.X;
								p2.Y -= p1.Y;
								p.X -= p1.X;
								p.Y -= p1.Y;

								// Rotate point to match along x-axis
								Matrix azimuthRot = Matrix.RotationZ(-ang);
								// After this transform, p2.Length() is the segment length that p.X
								// is compared against.
								p = Vector2.TransformCoordinate(p, azimuthRot);

								// Make comparison
								if (p.X >= -1 && p.X <= p2.Length() + 1 && p.Y >= -hw - 1 && p.Y <= hw + 1)
									return true;
							}
						}
						else if (dd9.lineVertices != null && dd9.lineVertices.Length > 1)
						{
							var verts2 = dd9.lineVertices;
							int iLines = verts2.Length / 2;
							Vector2 p1, p2, p;
							float ang;
							float hw = (float)dd9.lineWeight / 2;
							for (int l = 0; l < iLines * 2; l += 2)
							{
								p1.X = verts2[l].x;
								p1.Y = verts2[l].y;
								p2.X = verts2[l + 1].x;
								p2.Y = verts2[l + 1].y;
								p.X = x;
								p.Y = y;

								ang = RenderingEngineBase.CalcAngleOfLineVectorFloat(p1.X, p1.Y, p2.X, p2.Y);
								p2.X -= p1.X;
								p2.Y -= p1.Y;
								p.X -= p1.X;
								p.Y -= p1.Y;

								// Rotate point to match along x-axis
								Matrix azimuthRot = Matrix.RotationZ(-ang);
								p = Vector2.TransformCoordinate(p, azimuthRot);

								// Make comparison
								if (p.X >= -1 && p.X <= p2.Length() + 1 && p.Y >= -hw - 1 && p.Y <= hw + 1)
									return true;
							}
						}
						break;
					case PrimitiveType.LineStrip:
						if (dd9.lineVertices3 != null && dd9.lineVertices3.Length > 1)
						{
							var verts4 = dd9.lineVertices3;

							// A strip joins each vertex to the one before it, so n vertices give
							// n-1 segments.
							int iLines = verts4.Length;
							Vector2 p1, p2, p;
							float ang;
							float hw = (float)dd9.lineWeight / 2;
							for (int l = 1; l < iLines; l++)
							{
								p1.X = verts4[l - 1].X;
								p1.Y = verts4[l - 1].Y;
								p2.X = verts4[l].X;
								p2.Y = verts4[l].Y;
								p.X = x;
								p.Y = y;

								ang = RenderingEngineBase.CalcAngleOfLineVectorFloat(p1.X, p1.Y, p2.X, p2.Y);
								p2.X -= p1.X;
								p2.Y -= p1.Y;
								p.X -= p1.X;
								p.Y -= p1.Y;

								// Rotate point to match along x-axis
								Matrix azimuthRot = Matrix.RotationZ(-ang);
								p = Vector2.TransformCoordinate(p, azimuthRot);

								// Make comparison
								if (p.X >= -1 && p.X <= p2.Length() + 1 && p.Y >= -hw - 1 && p.Y <= hw + 1)
									return true;
							}
						}
						else if (dd9.lineVertices != null && dd9.lineVertices.Length > 1)
						{
							var verts5 = dd9.lineVertices;

							int iLines = verts5.Length;
							Vector2 p1, p2, p;
							float ang;
							float hw = (float)dd9.lineWeight / 2;
							for (int l = 1; l < iLines; l++)
							{
								p1.X = verts5[l - 1].x;
								p1.Y = verts5[l - 1].y;
								p2.X = verts5[l].x;
								p2.Y = verts5[l].y;
								p.X = x;
								p.Y = y;

								ang = RenderingEngineBase.CalcAngleOfLineVectorFloat(p1.X, p1.Y, p2.X, p2.Y);
								p2.X -= p1.X;
								p2.Y -= p1.Y;
								p.X -= p1.X;
								p.Y -= p1.Y;

								// Rotate point to match along x-axis
								Matrix azimuthRot = Matrix.RotationZ(-ang);
								p = Vector2.TransformCoordinate(p, azimuthRot);

								// Make comparison
								if (p.X >= -1 && p.X <= p2.Length() + 1 && p.Y >= -hw - 1 && p.Y <= hw + 1)
									return true;
							}
						}
						else if (dd9.lineVertices5 != null && dd9.lineVertices5.Length > 1)
						{
							// This array keeps its X and Y in lineVertsXI0 and lineVertsXI1.
							var verts5 = dd9.lineVertices5;

							int iLines = verts5.Length;
							Vector2 p1, p2, p;
							float ang;
							float hw = (float)dd9.lineWeight / 2;
							for (int l = 1; l < iLines; l++)
							{
								p1.X = verts5[l - 1].lineVertsXI0;
								p1.Y = verts5[l - 1].lineVertsXI1;
								p2.X = verts5[l].lineVertsXI0;
								p2.Y = verts5[l].lineVertsXI1;
								p.X = x;
								p.Y = y;

								ang = RenderingEngineBase.CalcAngleOfLineVectorFloat(p1.X, p1.Y, p2.X, p2.Y);
								p2.X -= p1.X;
								p2.Y -= p1.Y;
								p.X -= p1.X;
								p.Y -= p1.Y;

								// Rotate point to match along x-axis
								Matrix azimuthRot = Matrix.RotationZ(-ang);
								p = Vector2.TransformCoordinate(p, azimuthRot);

								// Make comparison
								if (p.X >= -1 && p.X <= p2.Length() + 1 && p.Y >= -hw - 1 && p.Y <= hw + 1)
									return true;
							}
						}
						break;
					case PrimitiveType.LineList2D:
						// The 2D variants cast each vertex to Vector2 and use the same segment
						// test as above.
						if (dd9.lineVertices2D != null && dd9.lineVertices2D.Length > 1)
						{
							var verts2D = dd9.lineVertices2D;
							int iLines = verts2D.Length / 2;
							Vector2 p1, p2, p;
							float ang;
							float hw = (float)dd9.lineWeight / 2;
							for (int l = 0; l < iLines * 2; l += 2)
							{
								p1 = (Vector2)verts2D[l];
								p2 = (Vector2)verts2D[l + 1];
								p.X = x;
								p.Y = y;

								ang = RenderingEngineBase.CalcAngleOfLineVectorFloat(p1.X, p1.Y, p2.X, p2.Y);
								p2.X -= p1.X;
								p2.Y -= p1.Y;
								p.X -= p1.X;
								p.Y -= p1.Y;

								// Rotate point to match along x-axis
								Matrix azimuthRot = Matrix.RotationZ(-ang);
								p = Vector2.TransformCoordinate(p, azimuthRot);

								// Make comparison
								if (p.X >= -1 && p.X <= p2.Length() + 1 && p.Y >= -hw - 1 && p.Y <= hw + 1)
									return true;
							}
						}
						break;
					case PrimitiveType.LineStrip2D:
						if (dd9.lineVertices2D != null && dd9.lineVertices2D.Length > 1)
						{
							var verts2D = dd9.lineVertices2D;
							int iLines = verts2D.Length;
							Vector2 p1, p2, p;
							float ang;
							float hw = (float)dd9.lineWeight / 2;
							for (int l = 1; l < iLines; l++)
							{
								p1 = (Vector2)verts2D[l - 1];
								p2 = (Vector2)verts2D[l];
								p.X = x;
								p.Y = y;

								ang = RenderingEngineBase.CalcAngleOfLineVectorFloat(p1.X, p1.Y, p2.X, p2.Y);
								p2.X -= p1.X;
								p2.Y -= p1.Y;
								p.X -= p1.X;
								p.Y -= p1.Y;

								// Rotate point to match along x-axis
								Matrix azimuthRot = Matrix.RotationZ(-ang);
								p = Vector2.TransformCoordinate(p, azimuthRot);

								// Make comparison
								if (p.X >= -1 && p.X <= p2.Length() + 1 && p.Y >= -hw - 1 && p.Y <= hw + 1)
									return true;
							}
						}
						break;
					case PrimitiveType.TriangleList:
						// Each three consecutive vertices form one triangle.
						if (dd9.lineVertices3 != null && dd9.lineVertices3.Length >= 3)
						{
							var verts1 = dd9.lineVertices3;
							SharpDX.Vector3 p1 = new SharpDX.Vector3(0, 0, 0);
							SharpDX.Vector3 p2 = new SharpDX.Vector3(0, 0, 0);
							SharpDX.Vector3 p3 = new SharpDX.Vector3(0, 0, 0);

							SharpDX.Vector3 p = new SharpDX.Vector3(x, y, 0);

							int iTotalTriangles = verts1.Length;
							// A partial last triangle is left out of the test.
							for (int i = 0; i + 2 < iTotalTriangles; i += 3)
							{
								p1.X = verts1[i].X;
								p1.Y = verts1[i].Y;
								p2.X = verts1[i + 1].X;
								p2.Y = verts1[i + 1].Y;
								p3.X = verts1[i + 2].X;
								p3.Y = verts1[i + 2].Y;

								// The last argument passes a tolerance of 1 to the triangle test.
								if (RenderingEngineBase.CheckIfPointIsInsideTriangle(p1, p2, p3, p, 1f))
									return true;
							}
						}
						else if (dd9.lineVertices != null && dd9.lineVertices.Length >= 3)
						{
							var verts2 = dd9.lineVertices;
							SharpDX.Vector3 p1 = new SharpDX.Vector3(0, 0, 0);
							SharpDX.Vector3 p2 = new SharpDX.Vector3(0, 0, 0);
							SharpDX.Vector3 p3 = new SharpDX.Vector3(0, 0, 0);

							SharpDX.Vector3 p = new SharpDX.Vector3(x, y, 0);

							int iTotalTriangles = verts2.Length;
							for (int i = 0; i + 2 < iTotalTriangles; i += 3)
							{
								p1.X = verts2[i].x;
								p1.Y = verts2[i].y;
								p2.X = verts2[i + 1].x;
								p2.Y = verts2[i + 1].y;
								p3.X = verts2[i + 2].x;
								p3.Y = verts2[i + 2].y;

								if (RenderingEngineBase.CheckIfPointIsInsideTriangle(p1, p2, p3, p, 1f))
									return true;
							}
						}
						else if (dd9.lineVertices5 != null && dd9.lineVertices5.Length >= 3)
						{
							var verts3 = dd9.lineVertices5;
							SharpDX.Vector3 p1 = new SharpDX.Vector3(0, 0, 0);
							SharpDX.Vector3 p2 = new SharpDX.Vector3(0, 0, 0);
							SharpDX.Vector3 p3 = new SharpDX.Vector3(0, 0, 0);

							// Here the test uses the four corners of a 2×2 square around the
							// point, so a hit needs any one corner inside the triangle.
							SharpDX.Vector3 topleft = new SharpDX.Vector3(x - 1, y - 1, 0);
							SharpDX.Vector3 topright = new SharpDX.Vector3(x + 1, y - 1, 0);
							SharpDX.Vector3 bottomright = new SharpDX.Vector3(x + 1, y + 1, 0);
							SharpDX.Vector3 bottomleft = new SharpDX.Vector3(x - 1, y + 1, 0);

							int iTotalTriangles = verts3.Length;
							for (int i = 0; i + 2 < iTotalTriangles; i += 3)
							{
								p1.X = verts3[i].lineVertsXI0;
								p1.Y = verts3[i].lineVertsXI1;
								p2.X = verts3[i + 1].lineVertsXI0;
								p2.Y = verts3[i + 1].lineVertsXI1;
								p3.X = verts3[i + 2].lineVertsXI0;
								p3.Y = verts3[i + 2].lineVertsXI1;

								if (RenderingEngineBase.CheckIfPointIsInsideTriangle(p1, p2, p3, topleft) ||
									 RenderingEngineBase.CheckIfPointIsInsideTriangle(p1, p2, p3, topright) ||
									 RenderingEngineBase.CheckIfPointIsInsideTriangle(p1, p2, p3, bottomright) ||
									 RenderingEngineBase.CheckIfPointIsInsideTriangle(p1, p2, p3, bottomleft))
									return true;
							}
						}
						break;
					case PrimitiveType.IntensitySeries:
						// The intensity vertices are read as consecutive triangles of three, with
						// the same four-corner test as the lineVertices5 triangles.
						if (dd9.triangleVertices != null && dd9.triangleVertices.Length >= 3)
						{
							var verts = dd9.triangleVertices;
							SharpDX.Vector3 p1 = new SharpDX.Vector3(0, 0, 0);
							SharpDX.Vector3 p2 = new SharpDX.Vector3(0, 0, 0);
							SharpDX.Vector3 p3 = new SharpDX.Vector3(0, 0, 0);

							SharpDX.Vector3 topleft = new SharpDX.Vector3(x - 1, y - 1, 0);
							SharpDX.Vector3 topright = new SharpDX.Vector3(x + 1, y - 1, 0);
							SharpDX.Vector3 bottomright = new SharpDX.Vector3(x + 1, y + 1, 0);
							SharpDX.Vector3 bottomleft = new SharpDX.Vector3(x - 1, y + 1, 0);

							int iTotalTriangles = verts.Length;
							for (int i = 0; i < iTotalTriangles; i += 3)
							{
								p1.X = verts[i].X;
								p1.Y = verts[i].Y;
								p2.X = verts[i + 1].X;
								p2.Y = verts[i + 1].Y;
								p3.X = verts[i + 2].X;
								p3.Y = verts[i + 2].Y;

								if (RenderingEngineBase.CheckIfPointIsInsideTriangle(p1, p2, p3, topleft) ||
									 RenderingEngineBase.CheckIfPointIsInsideTriangle(p1, p2, p3, topright) ||
									 RenderingEngineBase.CheckIfPointIsInsideTriangle(p1, p2, p3, bottomright) ||
									 RenderingEngineBase.CheckIfPointIsInsideTriangle(p1, p2, p3, bottomleft))
									return true;
							}
						}
						break;
					default:
						break;
				}
			}

			// This is reached when no segment or triangle matched, or when the data was not of the
			// expected draw data class.
			return false;
		} 
		#endregion
	}
}

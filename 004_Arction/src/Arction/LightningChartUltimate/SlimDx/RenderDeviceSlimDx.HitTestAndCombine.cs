/*
 * Tests whether a mouse position lies on a piece of 2D draw data, trims vertices from the front of
 * draw data, and merges several draw data objects into one. Each method branches on DrawDataType
 * to pick its vertex array: PrimitiveVertices or FastPrimitiveVertices for line and triangle
 * primitives, DxLineVertices for the DX line types, and TextureVertices for textured triangles.
 * Hit testing only reads the draw data, while DropDrawDataFromFront replaces arrays on the object
 * it is given. The two CombineDrawData overloads size one new array from the sum of the inputs and
 * then copy them in list order. m_bFastVerticesSupported decides which primitive array they use,
 * and the second overload also shifts X for all but the last list entry.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;

namespace Arction.LightningChartUltimate.SlimDx
{
	internal partial class RenderDeviceSlimDx
	{
		/// <summary>
		/// Checks, if mouse is over given draw data on given render device?
		/// </summary>
		/// <param name="dd"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		internal bool IsMouseOverDrawData(DrawDataSlimDX dd, float x, float y)
		{
			// Without a render device the method reports no hit, before the draw data is even
			// examined.
			if(m_dxDevice == null) return false;
			// A null dd, or a Type not listed in the switch, falls through to the final false.
			if(dd != null)
			{
				switch(dd.Type)
				{
					case DrawDataType.LineListPrimitives:
						#region Line list
						// PrimitiveVertices is used when it has at least two vertices;
						// FastPrimitiveVertices is examined only when that array is null or holds
						// fewer than two.
						if(dd.PrimitiveVertices != null && dd.PrimitiveVertices.Length > 1)
						{
							// Vertices are taken in pairs, each pair a separate segment; with an
							// odd count, e.g. 7 vertices, max is 3 and the last vertex is never
							// tested.
							int max = dd.PrimitiveVertices.Length / 2;
							// The hit band across the segment is half the line width on each side,
							// widened by a further 1-pixel tolerance in the test below.
							float halfWidth = dd.LineStyle.m_fWidth / 2;
							for(int i = 0; i < max * 2; i += 2)
							{
								Vector2 a = new Vector2(dd.PrimitiveVertices[i].X, dd.PrimitiveVertices[i].Y);
								Vector2 b = new Vector2(dd.PrimitiveVertices[i + 1].X, dd.PrimitiveVertices[i + 1].Y);
								Vector2 mouse = new Vector2(x, y);
								// The angle is computed from the original endpoints, before the
								// vectors are moved so the segment starts at the origin.
								float fRotationAngleRad = ChartTools.CalcAngleOfLineVectorFloat(new PointFloat(a), new PointFloat(b));
								// b becomes the segment vector and mouse the offset from the
								// segment start, so the segment now runs from the origin.
								b = b - a;
								mouse = mouse - a;
								a = a - a;
								// Rotating the offset by minus the angle ChartTools reports for a
								// to b gives coordinates that the box test below treats as X along
								// the segment and Y across it.
								mouse = Vector2.TransformCoordinate(mouse, Matrix.RotationZ(-fRotationAngleRad));
								// Hit if the rotated point lies in a box from -1 to length+1 along
								// the segment and within halfWidth+1 on either side. Example:
								// a=(10,10), b=(20,10), width 4, and an angle of 0 for this
								// horizontal segment give length 10 and halfWidth 2; mouse (15,12)
								// becomes (5,2), inside -1..11 and -3..3, so the result is true.
								if(mouse.X >= -1 && mouse.X <= b.Length() + 1 && mouse.Y >= -halfWidth - 1 && mouse.Y <= halfWidth + 1)
								{
									// The first segment hit ends the search; later segments are
									// not tested.
									return true;
								}
							}
						}
                        else if (dd.FastPrimitiveVertices != null && dd.FastPrimitiveVertices.Length > 1)
						{
							// Same pairwise segment test as above, run on the fast vertex array.
							int max = dd.FastPrimitiveVertices.Length / 2;
							float halfWidth = dd.LineStyle.m_fWidth / 2;
							for(int i = 0; i < max * 2; i += 2)
							{
								Vector2 a = new Vector2(dd.FastPrimitiveVertices[i].X, dd.FastPrimitiveVertices[i].Y);
								Vector2 b = new Vector2(dd.FastPrimitiveVertices[i + 1].X, dd.FastPrimitiveVertices[i + 1].Y);
								Vector2 mouse = new Vector2(x, y);
								float fRotationAngleRad = ChartTools.CalcAngleOfLineVectorFloat(new PointFloat(a), new PointFloat(b));
								b = b - a;
								mouse = mouse - a;
								a = a - a;
								mouse = Vector2.TransformCoordinate(mouse, Matrix.RotationZ(-fRotationAngleRad));
								if(mouse.X >= -1 && mouse.X <= b.Length() + 1 && mouse.Y >= -halfWidth - 1 && mouse.Y <= halfWidth + 1)
								{
									return true;
								}
							}
						}
						break;
						#endregion
					case DrawDataType.LineStripPrimitives:
						#region Line strip
						// A strip needs at least two vertices to form one segment.
						if(dd.PrimitiveVertices != null && dd.PrimitiveVertices.Length > 1)
						{
							int max = dd.PrimitiveVertices.Length;
							float halfWidth = dd.LineStyle.m_fWidth / 2;
							// Each vertex from index 1 is joined to the one before it, so n
							// vertices give n-1 connected segments; 4 vertices test 0-1, 1-2 and
							// 2-3.
							for(int i = 1; i < max; i += 1)
							{
								Vector2 a = new Vector2(dd.PrimitiveVertices[i - 1].X, dd.PrimitiveVertices[i - 1].Y);
								Vector2 b = new Vector2(dd.PrimitiveVertices[i].X, dd.PrimitiveVertices[i].Y);
								Vector2 mouse = new Vector2(x, y);
								float fRotationAngleRad = ChartTools.CalcAngleOfLineVectorFloat(new PointFloat(a), new PointFloat(b));
								b = b - a;
								mouse = mouse - a;
								a = a - a;
								mouse = Vector2.TransformCoordinate(mouse, Matrix.RotationZ(-fRotationAngleRad));
								if(mouse.X >= -1 && mouse.X <= b.Length() + 1 && mouse.Y >= -halfWidth - 1 && mouse.Y <= halfWidth + 1)
								{
									return true;
								}
							}
						}
                        else if (dd.FastPrimitiveVertices != null && dd.FastPrimitiveVertices.Length > 1)
						{
							// The fast array is used under the same fallback rule as in the line
							// list case.
							int max = dd.FastPrimitiveVertices.Length;
							float halfWidth = dd.LineStyle.m_fWidth / 2;
							for(int i = 1; i < max; i += 1)
							{
								Vector2 a = new Vector2(dd.FastPrimitiveVertices[i - 1].X, dd.FastPrimitiveVertices[i - 1].Y);
								Vector2 b = new Vector2(dd.FastPrimitiveVertices[i].X, dd.FastPrimitiveVertices[i].Y);
								Vector2 mouse = new Vector2(x, y);
								float fRotationAngleRad = ChartTools.CalcAngleOfLineVectorFloat(new PointFloat(a), new PointFloat(b));
								b = b - a;
								mouse = mouse - a;
								a = a - a;
								mouse = Vector2.TransformCoordinate(mouse, Matrix.RotationZ(-fRotationAngleRad));
								if(mouse.X >= -1 && mouse.X <= b.Length() + 1 && mouse.Y >= -halfWidth - 1 && mouse.Y <= halfWidth + 1)
								{
									return true;
								}
							}
						}
						break;
						#endregion
					case DrawDataType.LinesDxLine:
						#region Line list
						if(dd.DxLineVertices != null && dd.DxLineVertices.Length > 1)
						{
							// DX line vertices are already Vector2, so no conversion is needed;
							// pairs form separate segments as in the line list case.
							int max = dd.DxLineVertices.Length / 2;
							float halfWidth = dd.LineStyle.m_fWidth / 2;
							for(int i = 0; i < max * 2; i += 2)
							{
								Vector2 a = dd.DxLineVertices[i];
								Vector2 b = dd.DxLineVertices[i + 1];
								Vector2 mouse = new Vector2(x, y);
								float fRotationAngleRad = ChartTools.CalcAngleOfLineVectorFloat(new PointFloat(a), new PointFloat(b));
								b = b - a;
								mouse = mouse - a;
								a = a - a;
								mouse = Vector2.TransformCoordinate(mouse, Matrix.RotationZ(-fRotationAngleRad));
								if(mouse.X >= -1 && mouse.X <= b.Length() + 1 && mouse.Y >= -halfWidth - 1 && mouse.Y <= halfWidth + 1)
								{
									return true;
								}
							}
						}
						break;
						#endregion
					case DrawDataType.LineStripDxLine:
						#region Line strip
						if(dd.DxLineVertices != null && dd.DxLineVertices.Length > 1)
						{
							// Same strip walk as above, reading DxLineVertices; this type has no
							// fast-array fallback.
							int max = dd.DxLineVertices.Length;
							float halfWidth = dd.LineStyle.m_fWidth / 2;
							for(int i = 1; i < max; i += 1)
							{
								Vector2 a = dd.DxLineVertices[i - 1];
								Vector2 b = dd.DxLineVertices[i];
								Vector2 mouse = new Vector2(x, y);
								float fRotationAngleRad = ChartTools.CalcAngleOfLineVectorFloat(new PointFloat(a), new PointFloat(b));
								b = b - a;
								mouse = mouse - a;
								a = a - a;
								mouse = Vector2.TransformCoordinate(mouse, Matrix.RotationZ(-fRotationAngleRad));
								if(mouse.X >= -1 && mouse.X <= b.Length() + 1 && mouse.Y >= -halfWidth - 1 && mouse.Y <= halfWidth + 1)
								{
									return true;
								}
							}
						}
						break;
						#endregion
					case DrawDataType.TriangleListPrimitives:
						#region Triangle list
						// At least three vertices are needed to make one triangle.
						if(dd.PrimitiveVertices != null && dd.PrimitiveVertices.Length >= 3)
						{
							Vector3 a;
							Vector3 b;
							Vector3 c;
							// The four corners of a 2x2 square centred on the mouse act as probes,
							// and the mouse counts as over a triangle when any corner is inside,
							// which adds about a pixel of tolerance around edges. All points sit
							// at Z = 0, so the test is purely 2D.
							Vector3 mouse1 = new Vector3(x - 1, y - 1, 0);
							Vector3 mouse2 = new Vector3(x + 1, y - 1, 0);
							Vector3 mouse3 = new Vector3(x + 1, y + 1, 0);
							Vector3 mouse4 = new Vector3(x - 1, y + 1, 0);
							int max = dd.PrimitiveVertices.Length;
							// Vertices are read three at a time, and i + 2 < max stops before a
							// partial triangle; with 8 vertices the triangles starting at 0 and 3
							// are tested and vertices 6 and 7 are ignored.
							for(int i = 0; i + 2 < max; i += 3)
							{
								a = new Vector3(dd.PrimitiveVertices[i].X, dd.PrimitiveVertices[i].Y, 0);
								b = new Vector3(dd.PrimitiveVertices[i + 1].X, dd.PrimitiveVertices[i + 1].Y, 0);
								c = new Vector3(dd.PrimitiveVertices[i + 2].X, dd.PrimitiveVertices[i + 2].Y, 0);
								// The || chain stops at the first corner found inside.
								if(CheckIfPointIsInsideTriangle(a, b, c, mouse1) ||
									CheckIfPointIsInsideTriangle(a, b, c, mouse2) ||
									CheckIfPointIsInsideTriangle(a, b, c, mouse3) ||
									CheckIfPointIsInsideTriangle(a, b, c, mouse4))
								{
									return true;
								}
							}
						}
                        else if (dd.FastPrimitiveVertices != null && dd.FastPrimitiveVertices.Length >= 3)
						{
							Vector3 a;
							Vector3 b;
							Vector3 c;
							Vector3 mouse1 = new Vector3(x - 1, y - 1, 0);
							Vector3 mouse2 = new Vector3(x + 1, y - 1, 0);
							Vector3 mouse3 = new Vector3(x + 1, y + 1, 0);
							Vector3 mouse4 = new Vector3(x - 1, y + 1, 0);
							int max = dd.FastPrimitiveVertices.Length;
							for(int i = 0; i + 2 < max; i += 3)
							{
								a = new Vector3(dd.FastPrimitiveVertices[i].X, dd.FastPrimitiveVertices[i].Y, 0);
								b = new Vector3(dd.FastPrimitiveVertices[i + 1].X, dd.FastPrimitiveVertices[i + 1].Y, 0);
								c = new Vector3(dd.FastPrimitiveVertices[i + 2].X, dd.FastPrimitiveVertices[i + 2].Y, 0);
								if(CheckIfPointIsInsideTriangle(a, b, c, mouse1) ||
									CheckIfPointIsInsideTriangle(a, b, c, mouse2) ||
									CheckIfPointIsInsideTriangle(a, b, c, mouse3) ||
									CheckIfPointIsInsideTriangle(a, b, c, mouse4))
								{
									return true;
								}
							}
						}
						break;
						#endregion
					case DrawDataType.TexturedTriangleListPrimitives:
						#region Textured triangle list
						// Textured triangles are tested the same way, using only the X and Y of
						// each textured vertex.
						if(dd.TextureVertices != null && dd.TextureVertices.Length >= 3)
						{
							Vector3 a;
							Vector3 b;
							Vector3 c;
							Vector3 mouse1 = new Vector3(x - 1, y - 1, 0);
							Vector3 mouse2 = new Vector3(x + 1, y - 1, 0);
							Vector3 mouse3 = new Vector3(x + 1, y + 1, 0);
							Vector3 mouse4 = new Vector3(x - 1, y + 1, 0);
							int max = dd.TextureVertices.Length;
							for(int i = 0; i + 2 < max; i += 3)
							{
								a = new Vector3(dd.TextureVertices[i].X, dd.TextureVertices[i].Y, 0);
								b = new Vector3(dd.TextureVertices[i + 1].X, dd.TextureVertices[i + 1].Y, 0);
								c = new Vector3(dd.TextureVertices[i + 2].X, dd.TextureVertices[i + 2].Y, 0);
								if(CheckIfPointIsInsideTriangle(a, b, c, mouse1) ||
									CheckIfPointIsInsideTriangle(a, b, c, mouse2) ||
									CheckIfPointIsInsideTriangle(a, b, c, mouse3) ||
									CheckIfPointIsInsideTriangle(a, b, c, mouse4))
								{
									return true;
								}
							}
						}
						break;
						#endregion
				}
			}
			// Reached when nothing was hit, when dd is null, or when its type has no usable vertex
			// array.
			return false;
		}

		/// <summary>
		/// Drops first draw primitives from given draw data.
		/// </summary>
		/// <param name="drawData"></param>
		/// <param name="dropPrimitiveCount"></param>
		/// <returns></returns>
		internal DrawDataSlimDX DropDrawDataFromFront(DrawDataSlimDX drawData, int dropPrimitiveCount)
		{
			// A null input returns null, and a non-positive count returns the draw data untouched.
			if(drawData == null) return null;
			if(dropPrimitiveCount <= 0) return drawData;
			// For these primitive types both PrimitiveVertices and FastPrimitiveVertices are
			// trimmed, each independently of the other.
			if(drawData.Type == DrawDataType.LineListPrimitives
				|| drawData.Type == DrawDataType.LineStripPrimitives
				|| drawData.Type == DrawDataType.TriangleListPrimitives)
			{
				// A null or empty array is left as it is.
				if(drawData.FastPrimitiveVertices != null && drawData.FastPrimitiveVertices.Length > 0)
				{
					int oldMax = drawData.FastPrimitiveVertices.Length;
					// The count removes array elements, not pairs or triangles. Example: 10
					// vertices with a count of 4 leave 6, copied from indices 4 to 9; a count of
					// 10 or more gives an empty array instead of a negative length.
					int max = oldMax - dropPrimitiveCount;
					if(max <= 0)
					{
						drawData.FastPrimitiveVertices = new FastColored2DVertexSlimDX[0];
					}
					else
					{
						FastColored2DVertexSlimDX[] newArray = new FastColored2DVertexSlimDX[max];
						Array.Copy(drawData.FastPrimitiveVertices, dropPrimitiveCount, newArray, 0, oldMax - dropPrimitiveCount);
						// The trimmed copy replaces the array on the same object, so the caller's
						// draw data is changed in place and also returned.
						drawData.FastPrimitiveVertices = newArray;
					}
				}
				if(drawData.PrimitiveVertices != null && drawData.PrimitiveVertices.Length > 0)
				{
					int oldMax = drawData.PrimitiveVertices.Length;
					int max = oldMax - dropPrimitiveCount;
					if(max <= 0)
					{
						drawData.PrimitiveVertices = new Colored2DVertexSlimDX[0];
					}
					else
					{
						Colored2DVertexSlimDX[] newArray = new Colored2DVertexSlimDX[max];
						Array.Copy(drawData.PrimitiveVertices, dropPrimitiveCount, newArray, 0, oldMax - dropPrimitiveCount);
						drawData.PrimitiveVertices = newArray;
					}
				}
				return drawData;
			}
			else if(drawData.Type == DrawDataType.LinesDxLine
				|| drawData.Type == DrawDataType.LineStripDxLine)
			{
				// DX line types keep their vertices only in DxLineVertices, so only that array is
				// trimmed.
				if(drawData.DxLineVertices != null && drawData.DxLineVertices.Length > 0)
				{
					int oldMax = drawData.DxLineVertices.Length;
					int max = oldMax - dropPrimitiveCount;
					if(max <= 0)
					{
						drawData.DxLineVertices = new Vector2[0];
					}
					else
					{
						Vector2[] newArray = new Vector2[max];
						Array.Copy(drawData.DxLineVertices, dropPrimitiveCount, newArray, 0, oldMax - dropPrimitiveCount);
						drawData.DxLineVertices = newArray;
					}
				}
				return drawData;
			}
			else if(drawData.Type == DrawDataType.TexturedTriangleListPrimitives)
			{
				// Textured triangles are trimmed through TextureVertices with the same
				// element-count rule.
				if(drawData.TextureVertices != null && drawData.TextureVertices.Length > 0)
				{
					int oldMax = drawData.TextureVertices.Length;
					int max = oldMax - dropPrimitiveCount;
					if(max <= 0)
					{
						drawData.TextureVertices = new TransformedColoredTextured[0];
					}
					else
					{
						TransformedColoredTextured[] newArray = new TransformedColoredTextured[max];
						Array.Copy(drawData.TextureVertices, dropPrimitiveCount, newArray, 0, oldMax - dropPrimitiveCount);
						drawData.TextureVertices = newArray;
					}
				}
				return drawData;
			}
			// Any other Type is returned unchanged.
			return drawData;
		}

        /// <summary>
        /// Combines draw data into one draw data object.
        /// </summary>
        /// <param name="listDD">List of draw data objects as a list.</param>
        /// <returns></returns>
        internal DrawDataSlimDX CombineDrawData(List<DrawDataSlimDX> listDD)
        {
            // An empty list or a null first entry gives null, and a single entry is returned
            // itself rather than a copy. listDD itself must not be null, because Count is read
            // before any check.
            if (listDD.Count == 0) return null;
            if (listDD[0] == null) return null;
            if (listDD.Count == 1) return listDD[0];
            DrawDataSlimDX dd = new DrawDataSlimDX();

            // The first entry sets the result's Type and LineStyle and decides which vertex array
            // is read from every other entry; the other entries' own Type is not checked.
            DrawDataSlimDX firstDD = listDD[0];
            dd.Type = firstDD.Type;
            dd.LineStyle = firstDD.LineStyle;
            if (firstDD.Type == DrawDataType.LineListPrimitives
                || firstDD.Type == DrawDataType.LineStripPrimitives
                || firstDD.Type == DrawDataType.TriangleListPrimitives)
            {
                // Calculate total amount of vertices
                int newMax = 0;
                // The first pass sums vertex counts so the combined array is allocated once; null
                // entries and null arrays add nothing.
                foreach (DrawDataSlimDX currentDD in listDD)
                {
                    if (currentDD != null)
                    {
                        // m_bFastVerticesSupported selects one array kind for the whole merge; the
                        // other kind is left unset on the result and ignored on the inputs.
                        if (m_bFastVerticesSupported)
                        {
                            if (currentDD.FastPrimitiveVertices != null) newMax += currentDD.FastPrimitiveVertices.Length;
                        }
                        else
                        {
                            if (currentDD.PrimitiveVertices != null) newMax += currentDD.PrimitiveVertices.Length;
                        }
                    }
                }
                // On OutOfMemoryException a full garbage collection is forced and the allocation
                // is tried once more.
                try
                {
                    if (m_bFastVerticesSupported)
                    {
                        dd.FastPrimitiveVertices = new FastColored2DVertexSlimDX[newMax];
                    }
                    else
                    {
                        dd.PrimitiveVertices = new Colored2DVertexSlimDX[newMax];
                    }
                }
                catch (OutOfMemoryException)
                {
                    GC.Collect();
                    try
                    {
                        if (m_bFastVerticesSupported)
                        {
                            dd.FastPrimitiveVertices = new FastColored2DVertexSlimDX[newMax];
                        }
                        else
                        {
                            dd.PrimitiveVertices = new Colored2DVertexSlimDX[newMax];
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        if (i != null)
                        {
                            i(ErrorType.MemoryAllocationError, ChartTools.ErrorTypeToString(ErrorType.MemoryAllocationError), "Unable to combine vertex draw data.", this, dd, DateTime.Now);
                        }
                        // After the second failure the method returns null, so callers must expect
                        // null even for a list with several entries.
                        return null;
                    }
                }
                // Now copy data to arrays
                int oldMax;
                // count is the write offset into the combined array and grows by each copied
                // length. Because this pass skips the same entries as the sizing pass, it ends at
                // newMax. Example: entries holding 4, null and 6 vertices give newMax 10, written
                // at offsets 0 and 4.
                int count = 0;
                foreach (DrawDataSlimDX currentDD in listDD)
                {
                    if (currentDD != null)
                    {
                        if (m_bFastVerticesSupported)
                        {
                            if (currentDD.FastPrimitiveVertices != null)
                            {
                                oldMax = currentDD.FastPrimitiveVertices.Length;
                                Array.Copy(currentDD.FastPrimitiveVertices, 0, dd.FastPrimitiveVertices, count, oldMax);
                                count += oldMax;
                            }
                        }
                        else
                        {
                            if (currentDD.PrimitiveVertices != null)
                            {
                                oldMax = currentDD.PrimitiveVertices.Length;
                                Array.Copy(currentDD.PrimitiveVertices, 0, dd.PrimitiveVertices, count, oldMax);
                                count += oldMax;
                            }
                        }
                    }
                }
                return dd;
            }
            else if (firstDD.Type == DrawDataType.LinesDxLine
                || firstDD.Type == DrawDataType.LineStripDxLine)
            {
                // Calculate total amount of direct x line vertices
                int newMax = 0;
                // DxLineVertices lengths are summed the same way to size the merged DX line array.
                foreach (DrawDataSlimDX currentDD in listDD)
                {
                    if (currentDD != null && currentDD.DxLineVertices != null)
                    {
                        newMax += currentDD.DxLineVertices.Length;
                    }
                }
                dd.DxLineVertices = new Vector2[newMax];
                try
                {
                    dd.DxLineVertices = new Vector2[newMax];
                }
                catch (OutOfMemoryException)
                {
                    GC.Collect();
                    try
                    {
                        dd.DxLineVertices = new Vector2[newMax];
                    }
                    catch (OutOfMemoryException)
                    {
                        if (i != null)
                        {
                            i(ErrorType.MemoryAllocationError, ChartTools.ErrorTypeToString(ErrorType.MemoryAllocationError), "Unable to combine DirectX line draw data.", this, dd, DateTime.Now);
                        }
                        return null;
                    }
                }
                // Now copy data to arrays
                int count = 0;
                // Entries are appended in list order, so for LineStripDxLine the last vertex of
                // one entry and the first of the next become neighbours and form an extra
                // connecting segment in the combined strip.
                foreach (DrawDataSlimDX currentDD in listDD)
                {
                    if (currentDD != null && currentDD.DxLineVertices != null)
                    {
                        int oldMax = currentDD.DxLineVertices.Length;
                        Array.Copy(currentDD.DxLineVertices, 0, dd.DxLineVertices, count, oldMax);
                        count += oldMax;
                    }
                }
            }
            else if (firstDD.Type == DrawDataType.TexturedTriangleListPrimitives)
            {
                // The combined object carries only the first entry's Texture; textures of the
                // other entries are not carried over.
                dd.Texture = firstDD.Texture;

                // Calculate total amount of texture vertices
                int newMax = 0;
                foreach (DrawDataSlimDX currentDD in listDD)
                {
                    if (currentDD != null && currentDD.TextureVertices != null)
                    {
                        newMax += currentDD.TextureVertices.Length;
                    }
                }
                try
                {
                    dd.TextureVertices = new TransformedColoredTextured[newMax];
                }
                catch (OutOfMemoryException)
                {
                    GC.Collect();
                    try
                    {
                        dd.TextureVertices = new TransformedColoredTextured[newMax];
                    }
                    catch (OutOfMemoryException)
                    {
                        if (i != null)
                        {
                            i(ErrorType.MemoryAllocationError, ChartTools.ErrorTypeToString(ErrorType.MemoryAllocationError), "Unable to combine vertex draw data.", this, dd, DateTime.Now);
                        }
                        return null;
                    }
                }
                // Now copy data to arrays
                int count = 0;
                foreach (DrawDataSlimDX currentDD in listDD)
                {
                    if (currentDD != null && currentDD.TextureVertices != null)
                    {
                        int oldMax = currentDD.TextureVertices.Length;
                        Array.Copy(currentDD.TextureVertices, 0, dd.TextureVertices, count, oldMax);
                        count += oldMax;
                    }
                }
            }
            // The DX line and textured branches end here with the filled result; a Type handled by
            // no branch returns dd with Type and LineStyle set but no vertices.
            return dd;
        }

        /// <summary>
        /// Combines draw data into one draw data object.
        /// </summary>
        /// <param name="listDD">List of draw data objects as a list.</param>
        /// <param name="oldShiftX">If not zero, added to X of all but the last draw data object.</param>
        /// <returns></returns>
        internal DrawDataSlimDX CombineDrawData(List<DrawDataSlimDX> listDD, float oldShiftX)
        {
            // Unlike the overload above, a null list also returns null. An empty list, a null
            // first entry and a single entry behave the same, and a single entry comes back
            // without any shift.
            if (listDD == null || listDD.Count == 0) return null;
            if (listDD[0] == null) return null;
            int amount = listDD.Count;
            if (amount == 1) return listDD[0];
            DrawDataSlimDX dd = new DrawDataSlimDX();

            DrawDataSlimDX firstDD = listDD[0];
            dd.Type = firstDD.Type;
            dd.LineStyle = firstDD.LineStyle;
            // Texture is copied from the first entry for every type here, not only for textured
            // triangles.
            dd.Texture = firstDD.Texture;
            if (firstDD.Type == DrawDataType.LineListPrimitives
                || firstDD.Type == DrawDataType.LineStripPrimitives
                || firstDD.Type == DrawDataType.TriangleListPrimitives)
            {
                // Calculate total amount of vertices
                int newMax = 0;
                // The sizing pass matches the overload above, including the choice of array by
                // m_bFastVerticesSupported.
                foreach (DrawDataSlimDX currentDD in listDD)
                {
                    if (currentDD != null)
                    {
                        if (m_bFastVerticesSupported)
                        {
                            if (currentDD.FastPrimitiveVertices != null) newMax += currentDD.FastPrimitiveVertices.Length;
                        }
                        else
                        {
                            if (currentDD.PrimitiveVertices != null) newMax += currentDD.PrimitiveVertices.Length;
                        }
                    }
                }
                try
                {
                    if (m_bFastVerticesSupported)
                    {
                        dd.FastPrimitiveVertices = new FastColored2DVertexSlimDX[newMax];
                    }
                    else
                    {
                        dd.PrimitiveVertices = new Colored2DVertexSlimDX[newMax];
                    }
                }
                catch (OutOfMemoryException)
                {
                    GC.Collect();
                    try
                    {
                        if (m_bFastVerticesSupported)
                        {
                            dd.FastPrimitiveVertices = new FastColored2DVertexSlimDX[newMax];
                        }
                        else
                        {
                            dd.PrimitiveVertices = new Colored2DVertexSlimDX[newMax];
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        if (i != null)
                        {
                            i(ErrorType.MemoryAllocationError, ChartTools.ErrorTypeToString(ErrorType.MemoryAllocationError), "Unable to combine vertex draw data.", this, dd, DateTime.Now);
                        }
                        return null;
                    }
                }
                // Now copy data to arrays
                int oldMax;
                int count = 0;
                // An indexed loop is used because the shift depends on each entry's position in
                // the list.
                for (int index = 0; index < amount; index++)
                {
                    DrawDataSlimDX currentDD = listDD[index];
                    if (currentDD != null)
                    {
                        if (m_bFastVerticesSupported)
                        {
                            if (currentDD.FastPrimitiveVertices != null)
                            {
                                oldMax = currentDD.FastPrimitiveVertices.Length;
                                // Every entry except the one at the last list position gets
                                // oldShiftX added to X. Because the check uses list position, a
                                // null last entry means every non-null entry is shifted. Example:
                                // three entries with oldShiftX 5 give the first two X+5 and copy
                                // the third as is; a zero shift always takes the block copy.
                                if (index < amount - 1 && oldShiftX != 0)
                                {
                                    // The shift needs an element-by-element copy because
                                    // Array.Copy only moves values unchanged.
                                    for (int ii = 0; ii < oldMax; ii++)
                                    {
                                        dd.FastPrimitiveVertices[count] = currentDD.FastPrimitiveVertices[ii];
                                        // Only X is shifted; Y and the other vertex fields are
                                        // copied as they are.
                                        dd.FastPrimitiveVertices[count].X += oldShiftX;
                                        count++;
                                    }
                                }
                                else
                                {
                                    Array.Copy(currentDD.FastPrimitiveVertices, 0, dd.FastPrimitiveVertices, count, oldMax);
                                    count += oldMax;
                                }
                            }
                        }
                        else
                        {
                            if (currentDD.PrimitiveVertices != null)
                            {
                                oldMax = currentDD.PrimitiveVertices.Length;
                                if (index < amount - 1 && oldShiftX != 0)
                                {
                                    for (int ii = 0; ii < oldMax; ii++)
                                    {
                                        dd.PrimitiveVertices[count] = currentDD.PrimitiveVertices[ii];
                                        dd.PrimitiveVertices[count].X += oldShiftX;
                                        count++;
                                    }
                                }
                                else
                                {
                                    Array.Copy(currentDD.PrimitiveVertices, 0, dd.PrimitiveVertices, count, oldMax);
                                    count += oldMax;
                                }
                            }
                        }
                    }
                }
                return dd;
            }
            else if (firstDD.Type == DrawDataType.LinesDxLine
                || firstDD.Type == DrawDataType.LineStripDxLine)
            {
                // Calculate total amount of direct x line vertices
                int newMax = 0;
                foreach (DrawDataSlimDX currentDD in listDD)
                {
                    if (currentDD != null && currentDD.DxLineVertices != null)
                    {
                        newMax += currentDD.DxLineVertices.Length;
                    }
                }
                // DX line vertices are sized exactly as in the overload above.
                dd.DxLineVertices = new Vector2[newMax];
                try
                {
                    dd.DxLineVertices = new Vector2[newMax];
                }
                catch (OutOfMemoryException)
                {
                    GC.Collect();
                    try
                    {
                        dd.DxLineVertices = new Vector2[newMax];
                    }
                    catch (OutOfMemoryException)
                    {
                        if (i != null)
                        {
                            i(ErrorType.MemoryAllocationError, ChartTools.ErrorTypeToString(ErrorType.MemoryAllocationError), "Unable to combine DirectX line draw data.", this, dd, DateTime.Now);
                        }
                        return null;
                    }
                }
                // Now copy data to arrays
                int count = 0;
                for (int index = 0; index < amount; index++)
                {
                    DrawDataSlimDX currentDD = listDD[index];
                    if (currentDD != null && currentDD.DxLineVertices != null)
                    {
                        int oldMax = currentDD.DxLineVertices.Length;
                        // The same position-based shift rule applies to DX line vertices.
                        if (index < amount - 1 && oldShiftX != 0)
                        {
                            for (int ii = 0; ii < oldMax; ii++)
                            {
                                dd.DxLineVertices[count] = currentDD.DxLineVertices[ii];
                                dd.DxLineVertices[count].X += oldShiftX;
                                count++;
                            }
                        }
                        else
                        {
                            Array.Copy(currentDD.DxLineVertices, 0, dd.DxLineVertices, count, oldMax);
                            count += oldMax;
                        }
                    }
                }
            }
            else if (firstDD.Type == DrawDataType.TexturedTriangleListPrimitives)
            {
                // Calculate total amount of texture vertices
                int newMax = 0;
                foreach (DrawDataSlimDX currentDD in listDD)
                {
                    if (currentDD != null && currentDD.TextureVertices != null)
                    {
                        newMax += currentDD.TextureVertices.Length;
                    }
                }
                try
                {
                    dd.TextureVertices = new TransformedColoredTextured[newMax];
                }
                catch (OutOfMemoryException)
                {
                    GC.Collect();
                    try
                    {
                        dd.TextureVertices = new TransformedColoredTextured[newMax];
                    }
                    catch (OutOfMemoryException)
                    {
                        if (i != null)
                        {
                            i(ErrorType.MemoryAllocationError, ChartTools.ErrorTypeToString(ErrorType.MemoryAllocationError), "Unable to combine vertex draw data.", this, dd, DateTime.Now);
                        }
                        return null;
                    }
                }
                // Now copy data to arrays
                int count = 0;
                for (int index = 0; index < amount; index++)
                {
                    DrawDataSlimDX currentDD = listDD[index];
                    if (currentDD != null && currentDD.TextureVertices != null)
                    {
                        int oldMax = currentDD.TextureVertices.Length;
                        // Textured vertices get the same X shift and no change to any other field.
                        if (index < amount - 1 && oldShiftX != 0)
                        {
                            for (int ii = 0; ii < oldMax; ii++)
                            {
                                dd.TextureVertices[count] = currentDD.TextureVertices[ii];
                                dd.TextureVertices[count].X += oldShiftX;
                                count++;
                            }
                        }
                        else
                        {
                            Array.Copy(currentDD.TextureVertices, 0, dd.TextureVertices, count, oldMax);
                            count += oldMax;
                        }
                    }
                }
            }
            // The DX line and textured branches return here, as does a first entry whose Type no
            // branch handles.
            return dd;
        }
	}
}

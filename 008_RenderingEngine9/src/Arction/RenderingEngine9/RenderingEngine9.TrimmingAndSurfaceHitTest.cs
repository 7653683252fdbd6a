/*
 * Hit-tests surface triangles against a pick ray, trims the vertex arrays of draw data against an
 * X limit, builds recolored copies of triangle draw data, builds surface wireframe draw data from
 * a column-major grid of rendering points, and rewrites per-vertex colors inside a locked vertex
 * buffer. Each public method first casts the incoming base object to DrawData_Internal,
 * DrawData3D_Internal or VertexBuffer_Colored, and returns early, or returns null, when the cast
 * fails. The trimming and highlight methods never edit an existing array in place. They allocate a
 * new array and assign it to the draw data field, so any earlier reference to the old array keeps
 * its old contents. The hit test dispatches to the _OLD helpers, and the wireframe builder hands
 * its colored-mesh case to MakeLineDrawData, so their results depend on those methods.
 */
namespace Arction.RenderingEngine9
{
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Microsoft.Win32;
    using SharpDX;
    using SharpDX.Direct3D;
    using SharpDX.Direct3D9;
    using SharpDX.Mathematics.Interop;
    using System;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Threading;

    public partial class RenderingEngine9 : RenderingEngineBase
    {
        /// <summary>
        /// Picks one hit-test helper from the buffers present on the draw data and forwards its
        /// outputs unchanged. The geometry source is chosen first: the DX9 surface triangle buffer,
        /// then the raw vertex array, then no geometry at all. Within that source, the first
        /// non-null color buffer wins, so a colored buffer hides any gradient buffers that are also
        /// set.
        /// </summary>
        override public void IsMouseOverSurfaceSeries3D(Arction.RenderingEngine.DrawData drawData, int x, int y, SharpDX.Ray pickRay, int iIndicesPerRow, out float distance, out int mouseHitColumn, out int mouseHitRow)
        {
            DrawData3D_Internal drawDat = drawData as DrawData3D_Internal;
            
            // Set out tp default.
            distance = Single.NaN;
            // Column and row of -1, with a NaN distance, is what the caller sees whenever nothing
            // matches: the cast fails, or no branch below finds an accepted buffer and draw type.
            mouseHitColumn = -1;
            mouseHitRow = -1;

            if (drawDat == null)
            {
                return;
            }

            #region DXVertexbuffer9

            // This source takes priority over vertexArray: if both are set, the raw vertex array
            // is ignored.
            if (drawDat.SurfaceTrisDataVertexBuffer9 != null)
            {
                // The checks run in order: colored, then gradientTriangleVertexBuffer9 (the
                // gradient variant), then gradientTriangleVertexBuffer10 (the mesh variant). If
                // all three are null, the method ends with the default outputs.
                if (drawDat.TriangleColorsVertexBuffer != null)
                {
                    IsMouseOverSurfaceSeries3D_Colored_OLD(drawDat.TriangleColorsVertexBuffer, drawDat.SurfaceTrisDataVertexBuffer9, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }
                else if (drawDat.gradientTriangleVertexBuffer9 != null)
                {
                    IsMouseOverSurfaceSeries3D_Gradient_OLD(drawDat.gradientTriangleVertexBuffer9, drawDat.SurfaceTrisDataVertexBuffer9, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }
                else if (drawDat.gradientTriangleVertexBuffer10 != null)
                {
                    IsMouseOverSurfaceSeries3D_Mesh_OLD(drawDat.gradientTriangleVertexBuffer10, drawDat.SurfaceTrisDataVertexBuffer9, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }                
            }
            else if (drawDat.vertexArray != null)
            {
                if (drawDat.TriangleColorsVertexBuffer != null)
                {
                    // The raw vertex array is passed through ConvertRawVertexdToVertexD on every
                    // call to match the helper's geometry parameter, instead of being stored
                    // converted.
                    IsMouseOverSurfaceSeries3D_Colored_OLD(drawDat.TriangleColorsVertexBuffer, ConvertRawVertexdToVertexD(drawDat.vertexArray), pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }
                else if (drawDat.gradientTriangleVertexBuffer9 != null)
                {
                    IsMouseOverSurfaceSeries3D_Gradient_OLD(drawDat.gradientTriangleVertexBuffer9, ConvertRawVertexdToVertexD(drawDat.vertexArray), pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }
                else if (drawDat.gradientTriangleVertexBuffer10 != null)
                {
                    IsMouseOverSurfaceSeries3D_Mesh_OLD(drawDat.gradientTriangleVertexBuffer10, ConvertRawVertexdToVertexD(drawDat.vertexArray), pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }
            }
            else
            {
                // With no geometry array, the helpers get null geometry, and each buffer is
                // accepted only together with a specific draw type. When the type does not match,
                // the method returns with the default outputs instead of trying the next buffer.
                if (drawDat.TriangleColorsVertexBuffer != null)
                {
                    if (drawDat.drawDataType == DrawDataType3D.TriangleDrawDataArray)
                    {
                        IsMouseOverSurfaceSeries3D_Colored_OLD(drawDat.TriangleColorsVertexBuffer, null, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                        return;
                    }
                }
                else if (drawDat.gradientTriangleVertexBuffer9 != null)
                {
                    if (drawDat.drawDataType == DrawDataType3D.GradientTriangleDrawDataArray)
                    {
                        IsMouseOverSurfaceSeries3D_Gradient_OLD(drawDat.gradientTriangleVertexBuffer9, null, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                        return;
                    }
                }
                else if (drawDat.gradientTriangleVertexBuffer10 != null)
                {
                    // The mesh buffer is accepted here with TriangleDrawDataArray, the same type
                    // the colored branch requires, not GradientTriangleDrawDataArray.
                    if (drawDat.drawDataType == DrawDataType3D.TriangleDrawDataArray)
                    {
                        IsMouseOverSurfaceSeries3D_Mesh_OLD(drawDat.gradientTriangleVertexBuffer10, null, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                        return;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Scans each array from its start and drops the leading run of elements whose X is greater
        /// than xLimit: single vertices, whole triangles or whole segment pairs, depending on the
        /// draw type. The scan stops at the first element that fails the test, so later elements
        /// above the limit are kept. The survivors are copied into a new array that replaces the
        /// field.
        /// </summary>
        override public void DeleteRenderingDataAfterX(Arction.RenderingEngine.DrawData data, float xLimit)
        {
            DrawData_Internal drawData = data as DrawData_Internal;
            if (drawData == null)
            {
                return;
            }

            {
                // Draw types not listed fall through to default and are left untouched.
                switch (drawData.drawDataType)
                {
                    case DrawDataType.LineDrawDataArray:
                    case DrawDataType.LineDrawDataArray_Antialiased:
                    case DrawDataType.LineDrawDataArray_Dashed:
                        {
                            // vertexArray has precedence. dynamicLineVertices is trimmed only when
                            // vertexArray is null, and if both are null, nothing happens.
                            if (drawData.vertexArray != null)
                            {
                                RawVertexD[] oldArray = drawData.vertexArray;
                                int iLength = oldArray.Length;

                                int iCutEndIndexLength = 0;

                                // Example with xLimit 4 and X values [5, 6, 2, 7]: the count
                                // reaches 2 and the scan stops at 2, so the result is [2, 7], and
                                // the later 7 survives.
                                for (int i = 0; i < iLength; ++i)
                                {
                                    // The test is written as a negated greater-than, so an X equal
                                    // to xLimit, and also a NaN X, ends the scan.
                                    if (!(oldArray[i].X > xLimit))
                                    {
                                        break;
                                    }
                                    ++iCutEndIndexLength;
                                }


                                // Make sure we cut lines properly. Keep it even.
                                if (drawData.drawDataType == DrawDataType.LineDrawDataArray_Dashed)
                                {
                                    // Index shifts needs to be modulus of 2.
                                    if (iCutEndIndexLength % 2 != 0)
                                    {
                                        // Example: three leading vertices above the limit give a
                                        // count of 3, which is reduced to 2. One vertex above the
                                        // limit stays, so the remaining vertices still start on a
                                        // pair boundary.
                                        --iCutEndIndexLength;
                                    }
                                }

                                // When nothing is removed, a full-length copy is still allocated
                                // and assigned.
                                int iNewArrayLength = iLength - iCutEndIndexLength;
                                RawVertexD[] newArray = new RawVertexD[iNewArrayLength];
                                Array.Copy(oldArray, iCutEndIndexLength, newArray, 0, iNewArrayLength);

                                drawData.vertexArray = newArray;
                            }
                            else if (drawData.dynamicLineVertices != null)
                            {
                                // The dynamic line path applies exactly the same leading-run and
                                // even-count rules to the DynamicLine array.
                                DynamicLine[] oldArray = drawData.dynamicLineVertices;
                                int iLength = oldArray.Length;

                                int iCutEndIndexLength = 0;

                                for (int i = 0; i < iLength; ++i)
                                {
                                    if (!(oldArray[i].X > xLimit))
                                    {
                                        break;
                                    }
                                    ++iCutEndIndexLength;
                                }


                                // Make sure we cut lines properly. Keep it even.
                                if (drawData.drawDataType == DrawDataType.LineDrawDataArray_Dashed)
                                {
                                    // Index shifts needs to be modulus of 2.
                                    if (iCutEndIndexLength % 2 != 0)
                                    {
                                        --iCutEndIndexLength;
                                    }
                                }

                                int iNewArrayLength = iLength - iCutEndIndexLength;
                                DynamicLine[] newArray = new DynamicLine[iNewArrayLength];
                                Array.Copy(oldArray, iCutEndIndexLength, newArray, 0, iNewArrayLength);

                                drawData.dynamicLineVertices = newArray;
                            }
                        }
                        break;

                    case DrawDataType.TriangleDrawDataArray:
                        {
                            if (drawData.vertexArray != null)
                            {
                                RawVertexD[] oldArray = drawData.vertexArray;
                                int iLength = oldArray.Length;
                                // Integer division groups vertices in threes. With 10 vertices,
                                // only 3 triangles are tested, and the 10th vertex is never
                                // examined and is always kept.
                                int iLengthTrisToCheck = iLength / 3;

                                int forLoopLength = iLengthTrisToCheck;
                                int iCutEndIndexLength = 0;

                                for (int i = 0; i < forLoopLength; ++i)
                                {
                                    // A triangle is removed only when all three of its X values
                                    // exceed the limit. One vertex at or below the limit stops the
                                    // whole scan.
                                    if (!((oldArray[i * 3].X > xLimit) && (oldArray[i * 3 + 1].X > xLimit) && (oldArray[i * 3 + 2].X > xLimit)))
                                    {
                                        break;
                                    }
                                    ++iCutEndIndexLength;
                                }

                                // The count is in triangles, so it is scaled by 3 to get vertices.
                                // Example: 2 removed triangles from 10 vertices leave 4 vertices,
                                // copied from index 6.
                                int iNewArrayLength = iLength - (iCutEndIndexLength * 3);
                                RawVertexD[] newArray = new RawVertexD[iNewArrayLength];
                                Array.Copy(oldArray, (iCutEndIndexLength * 3), newArray, 0, iNewArrayLength);

                                drawData.vertexArray = newArray;
                            }
                            else if (drawData.dynamicLineVertices != null)
                            {
                                DynamicLine[] oldArray = drawData.dynamicLineVertices;
                                int iLength = oldArray.Length;
                                int iLengthTrisToCheck = iLength / 3;

                                int forLoopLength = iLengthTrisToCheck;
                                int iCutEndIndexLength = 0;

                                for (int i = 0; i < forLoopLength; ++i)
                                {
                                    if (!((oldArray[i * 3].X > xLimit) && (oldArray[i * 3 + 1].X > xLimit) && (oldArray[i * 3 + 2].X > xLimit)))
                                    {
                                        break;
                                    }
                                    ++iCutEndIndexLength;
                                }

                                int iNewArrayLength = iLength - (iCutEndIndexLength * 3);
                                DynamicLine[] newArray = new DynamicLine[iNewArrayLength];
                                Array.Copy(oldArray, (iCutEndIndexLength * 3), newArray, 0, iNewArrayLength);

                                drawData.dynamicLineVertices = newArray;
                            }
                        }
                        break;
                    case DrawDataType.GradientTriangleDrawDataArray:
                        {
                            // vertices2D is read without a null check, so this type requires a
                            // non-null array or the Length access throws a NullReferenceException.
                            // Trimming here is per vertex, not per triangle.
                            RawVector2[] oldArray = drawData.vertices2D;
                            int iLength = oldArray.Length;

                            int iCutEndIndexLength = 0;

                            for (int i = 0; i < iLength; ++i)
                            {
                                if (!(oldArray[i].X > xLimit))
                                {
                                    break;
                                }
                                ++iCutEndIndexLength;
                            }

                            int iNewArrayLength = iLength - iCutEndIndexLength;
                            RawVector2[] newArray = new RawVector2[iNewArrayLength];
                            Array.Copy(oldArray, iCutEndIndexLength, newArray, 0, iNewArrayLength);

                            drawData.vertices2D = newArray;
                        }
                        break;
                    case DrawDataType.WideLineDrawDataArray:
                        {
                            RawVector2[] oldArray = drawData.vertices2D;
                            int iLength = oldArray.Length;
                            // Vertices are tested in consecutive pairs. An odd trailing vertex is
                            // never tested and is always kept.
                            int iLengthLinesToCheck = iLength / 2;

                            int iCutEndIndexLength = 0;

                            for (int i = 0; i < iLengthLinesToCheck; ++i)
                            {
                                // A pair is removed only when both endpoints exceed the limit.
                                if (!((oldArray[i * 2].X > xLimit) && (oldArray[i * 2 + 1].X > xLimit)))
                                {
                                    break;
                                }
                                ++iCutEndIndexLength;
                            }

                            // Example: 8 vertices with the first 2 pairs fully above the limit
                            // leave 4 vertices, copied from index 4.
                            int iNewArrayLength = iLength - (iCutEndIndexLength * 2);
                            RawVector2[] newArray = new RawVector2[iNewArrayLength];
                            Array.Copy(oldArray, (iCutEndIndexLength * 2), newArray, 0, iNewArrayLength);

                            drawData.vertices2D = newArray;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // Remove all points with X value smaller than given.
        override public void DeleteRenderingDataBeforeX(Arction.RenderingEngine.DrawData data, float xLimit)
        {
            // Removes the leading run of vertices, triangles or segment pairs whose X is strictly
            // less than xLimit, stopping at the first element that is not, which is the mirror
            // image of the after-X trim above. An X equal to the limit is kept, and a NaN X stops
            // the scan because the comparison is false.
            DrawData_Internal drawData = data as DrawData_Internal;
            if (drawData == null)
            {
                return;
            }

            {
                // Unlisted draw types are left as they are. As in the after-X trim, vertexArray is
                // handled in preference to dynamicLineVertices.
                switch (drawData.drawDataType)
                {
                    case DrawDataType.LineDrawDataArray:
                    case DrawDataType.LineDrawDataArray_Antialiased:
                    case DrawDataType.LineDrawDataArray_Dashed:
                        {
                            if (drawData.vertexArray != null)
                            {
                                RawVertexD[] oldArray = drawData.vertexArray;
                                int iLength = oldArray.Length;

                                int iCutStartIndexLength = 0;

                                for (int i = 0; i < iLength; ++i)
                                {
                                    // Example with xLimit 4 and X values [1, 2, 5, 3]: two
                                    // vertices are cut and [5, 3] remains. The 3 survives because
                                    // the scan already stopped at 5.
                                    if (oldArray[i].X < xLimit)
                                    {
                                        ++iCutStartIndexLength;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                // Make sure we cut lines properly. Keep it even.
                                if (drawData.drawDataType == DrawDataType.LineDrawDataArray_Dashed)
                                {
                                    // Index shifts needs to be modulus of 2.
                                    if (iCutStartIndexLength % 2 != 0)
                                    {
                                        // Example: a count of 5 becomes 4, so one vertex below the
                                        // limit is kept in order to keep pair alignment.
                                        --iCutStartIndexLength;
                                    }
                                }

                                int iNewArrayLength = iLength - iCutStartIndexLength;
                                // The field is assigned the new, zero-filled array first, and
                                // Array.Copy then fills it from the old array held in the local.
                                drawData.vertexArray = new RawVertexD[iNewArrayLength];
                                Array.Copy(oldArray, iCutStartIndexLength, drawData.vertexArray, 0, iNewArrayLength);
                            }
                            else if (drawData.dynamicLineVertices != null)
                            {
                                DynamicLine[] oldArray = drawData.dynamicLineVertices;
                                int iLength = oldArray.Length;

                                int iCutStartIndexLength = 0;

                                for (int i = 0; i < iLength; ++i)
                                {
                                    if (oldArray[i].X < xLimit)
                                    {
                                        ++iCutStartIndexLength;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                // Make sure we cut lines properly. Keep it even.
                                if (drawData.drawDataType == DrawDataType.LineDrawDataArray_Dashed)
                                {
                                    // Index shifts needs to be modulus of 2.
                                    if (iCutStartIndexLength % 2 != 0)
                                    {
                                        --iCutStartIndexLength;
                                    }
                                }

                                int iNewArrayLength = iLength - iCutStartIndexLength;
                                drawData.dynamicLineVertices = new DynamicLine[iNewArrayLength];
                                Array.Copy(oldArray, iCutStartIndexLength, drawData.dynamicLineVertices, 0, iNewArrayLength);
                            }
                        }
                        break;

                    case DrawDataType.TriangleDrawDataArray:
                        {
                            if (drawData.vertexArray != null)
                            {
                                RawVertexD[] oldArray = drawData.vertexArray;
                                int iLength = oldArray.Length;
                                // Only whole triangles are tested. Up to two trailing vertices
                                // beyond a multiple of three are never examined and are always
                                // kept.
                                int iLengthTrisToCheck = iLength / 3;

                                int forLoopLength = iLengthTrisToCheck;
                                int iCutStartIndexLength = 0;

                                for (int i = 0; i < forLoopLength; ++i)
                                {
                                    // All three vertices must lie below the limit. One vertex at
                                    // or above it ends the scan.
                                    if ((oldArray[i * 3].X < xLimit) && (oldArray[i * 3 + 1].X < xLimit) && (oldArray[i * 3 + 2].X < xLimit))
                                    {
                                        ++iCutStartIndexLength;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                // Example: 12 vertices with 3 leading triangles below the limit
                                // leave 3 vertices, copied from index 9.
                                int iNewArrayLength = iLength - (iCutStartIndexLength * 3);
                                drawData.vertexArray = new RawVertexD[iNewArrayLength];
                                Array.Copy(oldArray, (iCutStartIndexLength * 3), drawData.vertexArray, 0, iNewArrayLength);
                            }
                            else if (drawData.dynamicLineVertices != null)
                            {
                                DynamicLine[] oldArray = drawData.dynamicLineVertices;
                                int iLength = oldArray.Length;
                                int iLengthTrisToCheck = iLength / 3;

                                int forLoopLength = iLengthTrisToCheck;
                                int iCutStartIndexLength = 0;

                                for (int i = 0; i < forLoopLength; ++i)
                                {
                                    if ((oldArray[i * 3].X < xLimit) && (oldArray[i * 3 + 1].X < xLimit) && (oldArray[i * 3 + 2].X < xLimit))
                                    {
                                        ++iCutStartIndexLength;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                int iNewArrayLength = iLength - (iCutStartIndexLength * 3);
                                drawData.dynamicLineVertices = new DynamicLine[iNewArrayLength];
                                Array.Copy(oldArray, (iCutStartIndexLength * 3), drawData.dynamicLineVertices, 0, iNewArrayLength);
                            }
                        }
                        break;
                    case DrawDataType.GradientTriangleDrawDataArray:
                        {
                            RawVector2[] oldArray = drawData.vertices2D;
                            // As in the after-X trim, a null vertices2D makes the Length access
                            // throw. Trimming here is per vertex.
                            int iLength = oldArray.Length;

                            int iCutStartIndexLength = 0;

                            for (int i = 0; i < iLength; ++i)
                            {
                                if (oldArray[i].X < xLimit)
                                {
                                    ++iCutStartIndexLength;
                                }
                                else
                                {
                                    break;
                                }
                            }

                            int iNewArrayLength = iLength - iCutStartIndexLength;
                            drawData.vertices2D = new RawVector2[iNewArrayLength];
                            Array.Copy(oldArray, iCutStartIndexLength, drawData.vertices2D, 0, iNewArrayLength);
                        }
                        break;
                    case DrawDataType.WideLineDrawDataArray:
                        {
                            RawVector2[] oldArray = drawData.vertices2D;
                            int iLength = oldArray.Length;
                            // Pairs are tested together. An odd last vertex is never tested and is
                            // always kept.
                            int iLengthLinesToCheck = iLength / 2;

                            int iCutStartIndexLength = 0;

                            for (int i = 0; i < iLengthLinesToCheck; ++i)
                            {
                                if ((oldArray[i * 2].X < xLimit) && (oldArray[i * 2 + 1].X < xLimit))
                                {
                                    ++iCutStartIndexLength;
                                }
                                else
                                {
                                    break;
                                }
                            }

                            // Example: 6 vertices with one removed pair leave 4, copied from index
                            // 2.
                            int iNewArrayLength = iLength - (iCutStartIndexLength * 2);
                            drawData.vertices2D = new RawVector2[iNewArrayLength];
                            Array.Copy(oldArray, (iCutStartIndexLength * 2), drawData.vertices2D, 0, iNewArrayLength);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns a new triangle draw data with the same positions as the input and one color, the
        /// ARGB value of colorHighlight, on every vertex. The input is left unchanged.
        /// </summary>
        override public Arction.RenderingEngine.DrawData MakeHighlightedTriangleDrawData(Arction.RenderingEngine.DrawData data, ColorRD colorHighlight, double dGradientPositionPercents)
        {
            DrawData_Internal sampleData = data as DrawData_Internal;
            if (sampleData == null)
            {
                return null;
            }

            {
                // Make a copy with new colors set.
                // This is used to show clicked area from the surface.
                if (sampleData.drawDataType != DrawDataType.TriangleDrawDataArray)
                {
                    // Every other draw type returns null, as does a failed cast.
                    return null;
                }

                // The new object gets only the draw type and the copied arrays. All other fields
                // keep whatever the constructor sets.
                DrawData_Internal newDrawData = new DrawData_Internal(this);
                newDrawData.drawDataType = sampleData.drawDataType;

                // The color is converted to a packed ARGB int once and captured by both parallel
                // loops.
                int ValueInt = colorHighlight.ToArgb();

                // Single colored vertex data triangleVertex
                if (sampleData.vertexArray != null)
                {
                    int iLength = sampleData.vertexArray.Length;

                    // Allocate.
                    newDrawData.vertexArray = new RawVertexD[iLength];

                    // Each iteration writes only the element at its own index, so the parallel
                    // iterations never write to the same element. RenderingOptions.parallelOptions
                    // controls how the loop is scheduled.
                    System.Threading.Tasks.Parallel.For(0, iLength, RenderingOptions.parallelOptions, (jThis) =>
                    {
                        // Copy.
                        newDrawData.vertexArray[jThis].X = sampleData.vertexArray[jThis].X;
                        newDrawData.vertexArray[jThis].Y = sampleData.vertexArray[jThis].Y;
                        newDrawData.vertexArray[jThis].Z = sampleData.vertexArray[jThis].Z;
                        newDrawData.vertexArray[jThis].Color = ValueInt;
                    });
                }

                // Dynamic line vertex data.
                if (sampleData.dynamicLineVertices != null)
                {
                    // This check is independent of the one above, so if both arrays are present,
                    // both are copied and recolored.
                    int iLength = sampleData.dynamicLineVertices.Length;

                    // Allocate.
                    newDrawData.dynamicLineVertices = new DynamicLine[iLength];

                    System.Threading.Tasks.Parallel.For(0, iLength, RenderingOptions.parallelOptions, (jThis) =>
                    {
                        // Copy.
                        newDrawData.dynamicLineVertices[jThis].Color = ValueInt;
                        newDrawData.dynamicLineVertices[jThis].X = sampleData.dynamicLineVertices[jThis].X;
                        newDrawData.dynamicLineVertices[jThis].Y = sampleData.dynamicLineVertices[jThis].Y;
                        newDrawData.dynamicLineVertices[jThis].Z = sampleData.dynamicLineVertices[jThis].Z;
                    });
                }

                return newDrawData;
            }
        }

        /// <summary>
        /// Builds new draw data for the surface wireframe from renderingPoints, which is indexed as
        /// [column][row], with iVertexCols by iVertexRows points. Mesh types produce one two-vertex
        /// segment per neighbouring pair of grid points. Perimeter types produce every grid point
        /// in row-major order as a line vertex array. A type that belongs to neither group returns
        /// null.
        /// </summary>
        override public DrawData RebuildWireframeInner(IntensityRenderingPoint[][] renderingPoints, int iVertexCols, int iVertexRows, SurfaceWireframeType wireframeType, ColorRD lineColor, float width, LinePattern linePattern, int linePatternScale, LineAntialias lineAA)
        {
            DrawData_Internal newWireframeResultInternal = null;

            // Per-point colors from renderingPoints are used only in the MakeLineDrawData mesh
            // path and in the non-closed perimeter path. Everywhere else, lineColor applies.
            bool bUseGradientValueForColor = (wireframeType == SurfaceWireframeType.WireframeMeshColored || wireframeType == SurfaceWireframeType.PerimeterLinesColored);
            int linesSingleColor = lineColor.ToArgb();

            // Need to update the indicator wireframe.
            if (wireframeType == SurfaceWireframeType.WireframeMesh || wireframeType == SurfaceWireframeType.WireframeMeshColored || wireframeType == SurfaceWireframeType.WireframeMeshContour)
            {
                // Any width above 1, or any pattern, sends all three mesh types to the wide-line
                // representation, including the colored and contour types. Colors then come only
                // from lineColor.
                if (width > 1 || linePattern != LinePattern.NoPattern)
                {
                    newWireframeResultInternal = new DrawData_Internal(this);
                    newWireframeResultInternal.drawDataType = DrawDataType.WideLineDrawDataArray;
                    newWireframeResultInternal.lineWidth = width;
                    newWireframeResultInternal.lineColor = System.Drawing.Color.FromArgb(linesSingleColor);
                    newWireframeResultInternal.linePattern = linePattern;
                    newWireframeResultInternal.linePatternScale = linePatternScale;
                    newWireframeResultInternal.lineAntialias = lineAA;

                    // N = (X*Y-X + X*Y-Y)
                    int iWireframeLineCount = (iVertexRows * (iVertexCols - 1)) + (iVertexCols * (iVertexRows - 1));

                    // The segment count is rows*(cols-1) horizontal segments plus cols*(rows-1)
                    // vertical ones, with two vertices each. Example: 3 columns by 2 rows gives
                    // 2*2 + 3*1 = 7 segments and 14 vertices. Both dimensions must be at least 1,
                    // or the count can turn negative and the array allocation throws an
                    // OverflowException.
                    newWireframeResultInternal.vertices2D = new RawVector2[iWireframeLineCount * 2];

                    int j = 0;

                    // Horizontal segments come first, row by row, joining each column to the
                    // previous column in the same row.
                    for (int jRow = 0; jRow < iVertexRows; ++jRow)
                    {
                        for (int iCol = 1; iCol < iVertexCols; ++iCol)
                        {
                            newWireframeResultInternal.vertices2D[j].X = renderingPoints[iCol - 1][jRow].X;
                            newWireframeResultInternal.vertices2D[j].Y = renderingPoints[iCol - 1][jRow].Y;

                            newWireframeResultInternal.vertices2D[j + 1].X = renderingPoints[iCol][jRow].X;
                            newWireframeResultInternal.vertices2D[j + 1].Y = renderingPoints[iCol][jRow].Y;

                            j += 2;
                        }
                    }

                    // Vertical segments follow, column by column. After both loops, j equals
                    // exactly iWireframeLineCount * 2, so the array is filled with no gaps.
                    for (int iColFor = 0; iColFor < iVertexCols; ++iColFor)
                    {
                        for (int jRow = 1; jRow < iVertexRows; ++jRow)
                        {
                            newWireframeResultInternal.vertices2D[j].X = renderingPoints[iColFor][jRow - 1].X;
                            newWireframeResultInternal.vertices2D[j].Y = renderingPoints[iColFor][jRow - 1].Y;

                            newWireframeResultInternal.vertices2D[j + 1].X = renderingPoints[iColFor][jRow].X;
                            newWireframeResultInternal.vertices2D[j + 1].Y = renderingPoints[iColFor][jRow].Y;

                            j += 2;
                        }
                    }
                }
                else if (wireframeType == SurfaceWireframeType.WireframeMeshContour)
                {
                    // Single color.
                    newWireframeResultInternal = new DrawData_Internal(this);
                    // This branch is reached only for the contour type with a width of at most 1
                    // and no pattern. It stores segment vertices with their Value, rather than a
                    // color, in the dashed line type.
                    newWireframeResultInternal.drawDataType = DrawDataType.LineDrawDataArray_Dashed;

                    // N = (X*Y-X + X*Y-Y)
                    int iWireframeLineCount = (iVertexRows * (iVertexCols - 1)) + (iVertexCols * (iVertexRows - 1));

                    newWireframeResultInternal.gradientVertexTripletArray = new VertexD[iWireframeLineCount * 2];

                    {
                        int j = 0;

                        for (int jRow = 0; jRow < iVertexRows; ++jRow)
                        {
                            for (int iCol = 1; iCol < iVertexCols; ++iCol)
                            {
                                newWireframeResultInternal.gradientVertexTripletArray[j].X = renderingPoints[iCol - 1][jRow].X;
                                newWireframeResultInternal.gradientVertexTripletArray[j].Y = renderingPoints[iCol - 1][jRow].Y;
                                // Each vertex gets W = 1 and carries the point's Value, so that
                                // value stays attached to every segment endpoint.
                                newWireframeResultInternal.gradientVertexTripletArray[j].W = 1f;
                                newWireframeResultInternal.gradientVertexTripletArray[j].Value = renderingPoints[iCol - 1][jRow].Value;

                                newWireframeResultInternal.gradientVertexTripletArray[j + 1].X = renderingPoints[iCol][jRow].X;
                                newWireframeResultInternal.gradientVertexTripletArray[j + 1].Y = renderingPoints[iCol][jRow].Y;
                                newWireframeResultInternal.gradientVertexTripletArray[j + 1].W = 1f;
                                newWireframeResultInternal.gradientVertexTripletArray[j + 1].Value = renderingPoints[iCol][jRow].Value;

                                j += 2;
                            }
                        }

                        for (int iColFor = 0; iColFor < iVertexCols; ++iColFor)
                        {
                            for (int jRow = 1; jRow < iVertexRows; ++jRow)
                            {
                                newWireframeResultInternal.gradientVertexTripletArray[j].X = renderingPoints[iColFor][jRow - 1].X;
                                newWireframeResultInternal.gradientVertexTripletArray[j].Y = renderingPoints[iColFor][jRow - 1].Y;
                                newWireframeResultInternal.gradientVertexTripletArray[j].W = 1f;
                                newWireframeResultInternal.gradientVertexTripletArray[j].Value = renderingPoints[iColFor][jRow - 1].Value;

                                newWireframeResultInternal.gradientVertexTripletArray[j + 1].X = renderingPoints[iColFor][jRow].X;
                                newWireframeResultInternal.gradientVertexTripletArray[j + 1].Y = renderingPoints[iColFor][jRow].Y;
                                newWireframeResultInternal.gradientVertexTripletArray[j + 1].W = 1f;
                                newWireframeResultInternal.gradientVertexTripletArray[j + 1].Value = renderingPoints[iColFor][jRow].Value;

                                j += 2;
                            }
                        }
                    }
                }
                else
                {
                    // Cumbersome wireframe.
                    int iWireframeLineCount = (iVertexRows * (iVertexCols - 1)) + (iVertexCols * (iVertexRows - 1));

                    // This path handles thin, unpatterned WireframeMesh and WireframeMeshColored.
                    // It fills parallel position and color arrays with the same index order as the
                    // branches above, and then hands them to MakeLineDrawData.
                    PointFloat[] wireVertices = new PointFloat[iWireframeLineCount * 2];
                    int[] lineColorGradient = new int[iWireframeLineCount * 2];

                    int j = 0;

                    for (int jRow = 0; jRow < iVertexRows; ++jRow)
                    {
                        for (int iCol = 1; iCol < iVertexCols; ++iCol)
                        {
                            wireVertices[j].X = renderingPoints[iCol - 1][jRow].X;
                            wireVertices[j].Y = renderingPoints[iCol - 1][jRow].Y;
                            // For the colored type, each endpoint takes its own grid point's
                            // color, so one segment can carry two different colors. Otherwise,
                            // both endpoints get the single line color.
                            if (bUseGradientValueForColor == true)
                            {
                                lineColorGradient[j] = renderingPoints[iCol - 1][jRow].Color;
                            }
                            else
                            {
                                lineColorGradient[j] = linesSingleColor;
                            }

                            wireVertices[j + 1].X = renderingPoints[iCol][jRow].X;
                            wireVertices[j + 1].Y = renderingPoints[iCol][jRow].Y;
                            if (bUseGradientValueForColor == true)
                            {
                                lineColorGradient[j + 1] = renderingPoints[iCol][jRow].Color;
                            }
                            else
                            {
                                lineColorGradient[j + 1] = linesSingleColor;
                            }

                            j += 2;
                        }
                    }

                    for (int iColFor = 0; iColFor < iVertexCols; ++iColFor)
                    {
                        for (int jRow = 1; jRow < iVertexRows; ++jRow)
                        {
                            wireVertices[j].X = renderingPoints[iColFor][jRow - 1].X;
                            wireVertices[j].Y = renderingPoints[iColFor][jRow - 1].Y;

                            if (bUseGradientValueForColor == true)
                            {
                                lineColorGradient[j] = renderingPoints[iColFor][jRow - 1].Color;
                            }
                            else
                            {
                                lineColorGradient[j] = linesSingleColor;
                            }

                            wireVertices[j + 1].X = renderingPoints[iColFor][jRow].X;
                            wireVertices[j + 1].Y = renderingPoints[iColFor][jRow].Y;

                            if (bUseGradientValueForColor == true)
                            {
                                lineColorGradient[j + 1] = renderingPoints[iColFor][jRow].Color;
                            }
                            else
                            {
                                lineColorGradient[j + 1] = linesSingleColor;
                            }

                            j += 2;
                        }
                    }

                    // newWireframeResultInternal is still null here, so MakeLineDrawData receives
                    // a null reference by ref and its assigned result becomes the return value.
                    DrawData newWireframeResult = newWireframeResultInternal;

                    MakeLineDrawData(
                        wireVertices, //PointFloat[] m_pVertices, 
                        true, //bool smoothingEnabled,
                        1.0f, //float m_fWidth, 
                        LinePattern.NoPattern, //Pattern m_Pattern, 
                        1, //int patternScale,
                        LineAntialias.Disabled, //LineAntialias lineAA, 
                        linesSingleColor, //int ValueDefault, 
                        LineJointMitering.Miter, //LineJointMitering lineMiteringType, 
                        true, //bool bConvertPointsToSpaceInRenderer,
                        false, //bool bScissorEnabled, 
                        lineColorGradient, //int[] m_pValuesIndividual
                        ref newWireframeResult);

                    // If MakeLineDrawData leaves a result that is not DrawData_Internal, the cast
                    // yields null and the method returns null.
                    newWireframeResultInternal = newWireframeResult as DrawData_Internal;
                }
            }

            #region Perimeter lines

            // These types do not overlap the mesh types, so at most one of the two sections
            // assigns the result.
            if (wireframeType == SurfaceWireframeType.PerimeterLinesColored || wireframeType == SurfaceWireframeType.PerimeterLinesSingleColor  || wireframeType == SurfaceWireframeType.PerimeterLinesClosed)
			{
				if (wireframeType == SurfaceWireframeType.PerimeterLinesClosed)
				{
                    newWireframeResultInternal = new DrawData_Internal(this);
                    newWireframeResultInternal.drawDataType = DrawDataType.LineDrawDataArray;
                    // The closed variant emits every grid point, not only the border, with row as
                    // the outer loop and column as the inner loop. Example with 3 columns: the
                    // point at column 2, row 1 lands at index 1*3 + 2 = 5. Each vertex carries its
                    // Value and W = 1 instead of a color.
                    newWireframeResultInternal.gradientVertexTripletArray = new VertexD[iVertexRows * iVertexCols];

					int index = 0;
					
					for (int j = 0; j < iVertexRows; ++j)
					{
						for (int i = 0; i < iVertexCols; ++i)
						{
							newWireframeResultInternal.gradientVertexTripletArray[index].X = renderingPoints[i][ j].X;
							newWireframeResultInternal.gradientVertexTripletArray[index].Y = renderingPoints[i][ j].Y;
							newWireframeResultInternal.gradientVertexTripletArray[index].W = 1f;
							newWireframeResultInternal.gradientVertexTripletArray[index].Value = renderingPoints[i][ j].Value;
							++index;
						}
					}
				}
				else
				{
					// The remaining two perimeter types fill a colored vertex array in the same
					// row-major order, choosing the per-point color or the single color through
					// the flag set at the top.
					int LineArrayValueColor = linesSingleColor;

                    newWireframeResultInternal = new DrawData_Internal(this);
                    newWireframeResultInternal.drawDataType = DrawDataType.LineDrawDataArray;

                    newWireframeResultInternal.vertexArray = new RawVertexD[iVertexRows * iVertexCols];

					int index = 0;

					for (int j = 0; j < iVertexRows; ++j)
					{
						for (int i = 0; i < iVertexCols; ++i)
						{
							newWireframeResultInternal.vertexArray[index].X = renderingPoints[i][ j].X;
							newWireframeResultInternal.vertexArray[index].Y = renderingPoints[i][ j].Y;
                            if (bUseGradientValueForColor == true)
                            {
                                newWireframeResultInternal.vertexArray[index].Color = renderingPoints[i][j].Color;
                            }
                            else
                            {
                                newWireframeResultInternal.vertexArray[index].Color = LineArrayValueColor;
                            }
							++index;						
						}
					}

                    // When swuia is false, the vertex array is converted with makeDynamicLinesFast
                    // and then cleared. The result then holds only dynamicLineVertices, which is
                    // the array the trimming methods fall back to when vertexArray is null.
                    if (swuia)
                    {
                        // Still use the buffer.
                    }
                    else
                    {
                        newWireframeResultInternal.dynamicLineVertices = makeDynamicLinesFast(newWireframeResultInternal.vertexArray);
                        newWireframeResultInternal.vertexArray = null;
                    }
				}
			}

            #endregion

            return newWireframeResultInternal;
        }

        /// <summary>
        /// Builds a plane through the three vertices, intersects the pick ray with that unbounded
        /// plane, and returns the hit point together with its distance from viewPoint. The three
        /// distances are computed identically, so the average equals that single distance. A point
        /// outside the triangle's edges still yields a hit point, because only the plane is tested.
        /// </summary>
        static void IsMouseOverSurfaceSeries3D_Helper(ref SharpDX.Ray pickRay, ref SharpDX.Vector3 v1, ref SharpDX.Vector3 v2, ref SharpDX.Vector3 v3, ref SharpDX.Vector3 viewPoint, out SharpDX.Vector3 hitPoint, out float distanceFromView)
        {
            SharpDX.Plane triangle = new SharpDX.Plane(v1, v2, v3);

            SharpDX.Vector3 lineEnd = pickRay.Direction * 10.0f;

            bool hit = pickRay.Intersects(ref triangle, out hitPoint);

            float dist1 = SharpDX.Vector3.Distance(viewPoint, hitPoint);
            float dist2 = SharpDX.Vector3.Distance(viewPoint, hitPoint);
            float dist3 = SharpDX.Vector3.Distance(viewPoint, hitPoint);

            // Use average.
            distanceFromView = (dist1 + dist2 + dist3) / 3f;
        }
        
        /// <summary>
        /// Overwrites the 32-bit color field of each vertex in a colored vertex buffer with one
        /// value per grid cell, walking rows in the outer loop and columns in the inner loop.
        /// Vertex k therefore receives cell (row k / sizeX, column k % sizeX).
        /// </summary>
        override public void UpdateColorFieldsInVertexBuffer(object data, Int32[][] aData, Int32 sizeX, Int32 sizeY, Boolean bColumsFirst, Int32[,] color)
		{
			VertexBuffer_Colored iBuffer;
			
			iBuffer = data as VertexBuffer_Colored;
			// The buffer's Tag must be a BufferInfoSubclass whose Size covers sizeX * sizeY
			// vertices. A smaller buffer, or a failed cast, leaves the buffer untouched.
			if (iBuffer == null || ((BufferInfoSubclass)iBuffer.Tag).Size < sizeX * sizeY)
			{
				return;
			}
            {
                // The lock spans the Length recorded in the Tag, starting at byte 0.
                int iBufferLength_new = ((BufferInfoSubclass)iBuffer.Tag).Length;

                using (DataStream stream =  iBuffer.Lock(0, iBufferLength_new, 0))
				{
                    // This generic value is used to compute offset.
                    int vertexStride_bytes_new = VertexD.SizeInBytes;

                    // Color offset.
                    int iValue = 0;
                    // Writing starts 16 bytes into the first vertex and moves one vertex stride
                    // per cell, so only the field at that offset in each vertex changes.
                    int iOffset = 4 * 4;

                    // Write
                    for (int iRow = 0; iRow < sizeY; ++iRow)
                    {
                        for (int iColumn = 0; iColumn < sizeX; ++iColumn)
                        {
                            // aData takes precedence over color. bColumsFirst chooses whether
                            // aData is indexed [column][row] or [row][column], while color is
                            // always indexed [column, row].
                            if (aData != null)
                            {
                                if (bColumsFirst)
                                {
                                    iValue = aData[iColumn][iRow];
                                }
                                else
                                {
                                    iValue = aData[iRow][iColumn];
                                }
                            }
                            else
                            {

                                iValue = color[iColumn, iRow];
                            }

                            // Each write seeks to an absolute offset, so the position left by the
                            // previous Write never affects where the next value goes.
                            stream.Seek(iOffset, SeekOrigin.Begin);
                            stream.Write(iValue);

                            // Example with sizeX 3 and stride S: row 1, column 2 is vertex 5, and
                            // its color is written at byte 16 + 5*S.
                            iOffset += vertexStride_bytes_new;
                        }
                    }

                    // The buffer is unlocked inside the using block, before the data stream is
                    // disposed.
                    iBuffer.Unlock();
                }
            }
        }
    }
}

/*
 * Builds or refreshes Direct3D 11 draw data for 3D point series, polygons, pyramids and several
 * kinds of 2D rectangles in the partial RenderingEngine11 class. Each method either fills a
 * DrawDataD3D11 it creates itself, or reuses the one passed by reference and marks its vertex data
 * dirty. It then sets the primitive topology, the vertex array, the vertex count, the stride and
 * the DrawDataType, and the rectangle builders and the instanced point builder end by calling
 * UpdateDrawDataBuffers. 3D points take one of two paths: thick points drawn as a point list, or
 * instanced meshes whose vertex data comes from a shape mesh while the point coordinates become
 * per-instance offsets. The textured rectangle also keeps the shared texture reference count in
 * m_TextureUVContainer in step with the texture ID its drawdata holds.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Threading.Tasks;
using SharpDX.Mathematics.Interop;
using System.ComponentModel.Composition;
using static Arction.RenderingDefinitions.Extensions;
using System.Windows.Media.Media3D;

namespace Arction.RenderingEngine11
{
    /// <summary>
    /// Provides rendering engine for .NET 4.5.2 rendering solutions. 
    /// Uses Windows DirectX11 and SharpDX libraries.
    /// </summary>
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        /// <summary>
        /// Fills drawdata for a 3D point series from world coordinates and per-point colors. One
        /// path stores every point as a single vertex of a point list. The other path builds one
        /// shape mesh and keeps the coordinates, colors and sizes so each point can be drawn as an
        /// instance of that mesh.
        /// </summary>
        public override void MakePointDrawData3D(ref DrawData drawdata,
                                                 Vector3[] coordsW,
                                                 int[] colors,
                                                 Vector2[] sizes2D,
                                                 Vector3[] sizes3D,
                                                 PointShapeData psd,
                                                 bool useGeometryShader)
        {
            // vd is null when the caller passed null or a DrawData of another type, and in both
            // cases a new DrawDataD3D11 is created further down.
            var vd = drawdata as DrawDataD3D11;

            // No valid coordinates -> return.
            if (coordsW == null || coordsW.Length < 1)
            {
                // Releases the existing drawdata before the reference is cleared, so an empty
                // series leaves nothing behind to draw.
                if (vd != null)
                {
                    vd.Dispose();
                }
                // The caller sees null, meaning there is nothing to render for this series.
                drawdata = null;
                return;
            }

            // Create geomentry shader draw data, if geometry shader is used.
            if (useGeometryShader || (psd.ShapeType == ShapeType.User && psd.shape == Shape.Sphere && sizes2D == null))
            {
                // One vertex per point; colors must hold at least this many entries because
                // colors[i] is read for every index.
                var iNewCount = coordsW.Length;
                // Replace old DrawData, if it has a new type.
                if (vd == null)
                {
                    // No reusable drawdata exists, so a new one with a fresh vertex array is
                    // handed back through the ref parameter.
                    vd = new DrawDataD3D11(this);
                    vd.m_vertices = new Vector3ColorInt[iNewCount];
                    drawdata = vd;
                }
                // Otherwise use the old drawdata
                else
                {
                    // The vertex array is reallocated only when the point count changed, so the
                    // same point count reuses the same array.
                    if (vd.m_vertices == null || vd.m_vertices.Length != iNewCount)
                    {
                        vd.m_vertices = new Vector3ColorInt[iNewCount];
                    }
                }

                // Each vertex of the list stands for one whole point, so the vertex count equals
                // the point count.
                vd.m_type = PrimitiveTopology.PointList;
                vd.m_iVertexCount = iNewCount;
                // Each index is written by exactly one iteration, so the parallel fill needs no
                // locking.
                Parallel.For(0, iNewCount, LibGlobals.DefaultParallelOptions, i =>
                {
                    vd.m_vertices[i] = new Vector3ColorInt(coordsW[i], colors[i]);
                });

                // The float width and height are truncated to whole numbers before being stored,
                // e.g. a width of 4.7 becomes 4.
                vd.m_fUPointSize = (int)psd.width;
                vd.m_fVPointSize = (int)psd.height;
                vd.m_bIsThickPoint = true;
                // 16 bytes per vertex: three 4-byte position floats plus one 4-byte color int.
                vd.m_iIndexStride = sizeof(int) * 4; //[Pos3+Color1]*4byte
                vd.m_drawdataType = DrawDataD3D11.DrawDataType.ThickPoint;
                // Tells the buffer update step that the vertex array changed and must be uploaded
                // again.
                vd.VertexDataDirty = true;
                // Returns early so the mesh and instancing setup below is skipped for thick
                // points.
                return;
            }

            // We need meshes to draw points.
            DrawData tmpCoords = null;
            // User shapes build their mesh through UpdatePointShapeDrawData with zero sizes, and
            // every other shape builds it through CreateAndRotate3DPoint.
            if (psd.ShapeType == ShapeType.User)
            {
                tmpCoords = new DrawDataD3D11(this);
                // This call may set tmpCoords to null when it cannot build the requested shape.
                UpdatePointShapeDrawData(ref tmpCoords, 0, 0, psd);
                if (tmpCoords == null)
                {
                    // A coin that could not be built is retried as a sphere, and psd is a local
                    // copy, so the caller's shape data is not changed.
                    if (psd.shape == Shape.Coin)
                    {
                        psd.shape = Shape.Sphere;
                        UpdatePointShapeDrawData(ref tmpCoords, 0, 0, psd);
                    }
                    if (tmpCoords == null)
                    {
                        // With no mesh at all, the caller's reference is cleared and the series is
                        // not drawn.
                        drawdata = null;
                        return;
                    }
                }
            }
            else
            {
                // psd is passed by ref because this call may adjust the shape data as well as
                // filling tmpCoords.
                CreateAndRotate3DPoint(ref psd, ref tmpCoords);
            }

            // Only a missing or non-D3D11 drawdata is replaced; an existing one keeps its identity
            // and gets its fields overwritten below.
            if (vd == null)
            {
                vd = new DrawDataD3D11(this);
                drawdata = vd;
            }

            // Add colors to drawdata.
            vd.m_pVertexColors = colors;

            // These arrays are stored by reference, so vd reads whatever the caller's arrays hold,
            // not a snapshot taken here.
            vd.m_sizes2D = sizes2D;
            vd.m_coordsW = coordsW;
            vd.m_sizes3D = sizes3D;

            // Create 3D drawdata for points.
            var dd3 = tmpCoords as DrawDataD3D11;

            // The mesh geometry is taken over from the temporary drawdata field by field, and its
            // arrays are shared by reference rather than copied.
            vd.m_iVertexBufferField = dd3.m_iVertexBufferField;
            vd.m_pVertices = dd3.m_pVertices;
            vd.m_pIndices = dd3.m_pIndices;
            vd.m_iIndexCount = dd3.m_iIndexCount;
            vd.m_type = dd3.m_type;
            vd.m_pTexturedPoints2D = dd3.m_pTexturedPoints2D;
            vd.m_textureUVs3D = dd3.m_textureUVs3D;
            vd.m_pColoredPoints2D = dd3.m_pColoredPoints2D;
            vd.m_pVertexNormals = dd3.m_pVertexNormals;
            vd.m_vertices = dd3.m_vertices;
            vd.m_pVertexColors3D = dd3.m_pVertexColors3D;
            vd.m_pTexturedPoints3D = dd3.m_pTexturedPoints3D;
            vd.m_pPoints3D = dd3.m_pPoints3D;
            vd.m_iVertexCount = dd3.m_iVertexCount;
            vd.m_iTextureID = dd3.m_iTextureID;
            if (dd3.m_texUV != null)
            {
                // The texture UV object is replaced only when the mesh has one; otherwise vd keeps
                // the m_texUV it already held.
                vd.m_texUV = (TextureUV)dd3.m_texUV.ShallowCopy();
            }
            vd.m_iIndexStride = dd3.m_iIndexStride;

            // Instance data
            vd.m_iInstanceCount = coordsW.Length;
            // 12 equals the byte size of a Vector3 (three 4-byte floats), the element type of
            // m_coordsW.
            vd.m_iInstanceVertexStruct = 12;
            vd.m_drawdataType = dd3.m_drawdataType;
            // Both flags are raised so that the per-instance data and the mesh vertices are
            // rebuilt before the next draw.
            vd.InstanceDataDirty = true;
            vd.VertexDataDirty = true;
            // Clears the flag that the thick-point path sets, so a drawdata that switches paths
            // renders as instances.
            vd.m_bIsThickPoint = false;

            // Change texture coordinates to MGN compatible
            if (vd.m_pColoredPoints2D != null)
            {
                // Converts 2D colored mesh points into the 3D textured form with Y negated and Z
                // set to 0, e.g. (0.5, 0.25) becomes (0.5, -0.25, 0).
                vd.m_textureUVs3D = new VCTextureUV[vd.m_pColoredPoints2D.Length];
                for (int i = 0; i < vd.m_pColoredPoints2D.Length; i++)
                {
                    vd.m_textureUVs3D[i].m_V.X = vd.m_pColoredPoints2D[i].m_fX;
                    vd.m_textureUVs3D[i].m_V.Y = -vd.m_pColoredPoints2D[i].m_fY;
                    vd.m_textureUVs3D[i].m_V.Z = 0.0f;
                    vd.m_textureUVs3D[i].m_iColor = vd.m_pColoredPoints2D[i].m_iColor;
                    vd.m_textureUVs3D[i].m_UVWindow.X = 0.0f; // This feature is ignored in VC drawing
                    vd.m_textureUVs3D[i].m_UVWindow.Y = 0.0f; // This feature is ignored in VC drawing
                }
                // The 2D array is dropped after conversion so that only the 3D form remains, and
                // the instance data is marked for rebuilding.
                vd.m_pColoredPoints2D = null;
                vd.InvalidateInstanceData();
            }
            else if (vd.m_pTexturedPoints2D != null)
            {
                // Same conversion for textured 2D points, except that their texture coordinates
                // are carried into m_UVWindow instead of zeros.
                vd.m_textureUVs3D = new VCTextureUV[vd.m_pTexturedPoints2D.Length];
                for (int i = 0; i < vd.m_pTexturedPoints2D.Length; i++)
                {
                    vd.m_textureUVs3D[i].m_V.X = vd.m_pTexturedPoints2D[i].m_fX;
                    vd.m_textureUVs3D[i].m_V.Y = -vd.m_pTexturedPoints2D[i].m_fY;
                    vd.m_textureUVs3D[i].m_V.Z = 0.0f;
                    vd.m_textureUVs3D[i].m_iColor = vd.m_pTexturedPoints2D[i].m_iColor;
                    vd.m_textureUVs3D[i].m_UVWindow.X = vd.m_pTexturedPoints2D[i].m_texCoord.X;
                    vd.m_textureUVs3D[i].m_UVWindow.Y = vd.m_pTexturedPoints2D[i].m_texCoord.Y;
                }
                vd.m_pTexturedPoints2D = null;
                vd.InvalidateInstanceData();
            }
            if (psd.ShapeType == ShapeType.User)
            {
                // User shapes get a unit U/V scale and a zero W size.
                vd.m_fVPointSize = 1.0f;
                vd.m_fUPointSize = 1.0f;
                vd.m_fWSize = 0.0f;
            }
            else
            {
                // Built-in shapes take their per-instance scale from the 3D size in psd.
                vd.m_fWSize = psd.Size3D.Depth;
                vd.m_fUPointSize = psd.Size3D.Width;
                vd.m_fVPointSize = psd.Size3D.Height;
                if (!vd.m_bIsGeoShaderUsed)
                {
                    // The mesh vertices are recolored with psd.color1 only when the
                    // geometry-shader flag on vd is not set.
                    ChangeVerticeColors3D(vd, Arction.RenderingDefinitions.ColorRD.FromArgb(psd.color1));
                }
            }
            (tmpCoords as DrawDataD3D11).Dispose();
        }

        /// <summary>
        /// Make instanced point cloud from CPU data
        /// </summary>
        /// <param name="dd">Drawdata to update, if null new drawdata is created</param>
        /// <param name="aCoords">Array of coordinates with indice</param>
        /// <param name="mesh">Mesh of 3D shape</param>
        /// <param name="color">Color of all 3d marker instances</param>
        public override void MakeInstancedPointDrawData3D(ref DrawData dd,
                                                          PointFloat3DWithIndex[] aCoords,
                                                          object mesh,
                                                          ColorRD color,
                                                          bool dataBreakingEnabled,
                                                          bool dataBreakIsNaN)
        {
            var coords = aCoords;
            // Only a DrawDataD3D11 mesh is used; for any other object, null included, the method
            // returns and leaves dd unchanged.
            if (mesh is DrawDataD3D11)
            {
                DrawDataD3D11 meshDD = mesh as DrawDataD3D11;

                DrawDataD3D11 vd = dd as DrawDataD3D11;

                if (vd == null)
                {
                    vd = new DrawDataD3D11(this);
                    dd = vd;
                }
                // Preallocated, reuse dd
                else
                {
                    // Reused drawdata is marked dirty, and its old per-instance color offset
                    // buffer is released before CreateInstanceColors rebuilds it.
                    vd.MarkVertexDataDirty();
                    DisposeItem(ref vd.m_pGeometryColorInstanceOffsetsD3D11);
                }
                vd.m_drawdataType = meshDD.m_drawdataType;

                // The mesh topology, indices and vertices are shared by reference with meshDD, so
                // every marker instance draws the same geometry.
                vd.m_pIndices = meshDD.m_pIndices;
                vd.m_iIndexCount = meshDD.m_iIndexCount;
                vd.m_type = meshDD.m_type;
                vd.m_vertices = meshDD.m_vertices;
                vd.m_pVertexColors3D = meshDD.m_pVertexColors3D;

                vd.m_iVertexCount = meshDD.m_iVertexCount;
                vd.m_iIndexStride = meshDD.m_iIndexStride;
                vd.VertexDataDirty = true;

                // Generate offset array from point array
                vd.m_coordsW = new Vector3[coords.Length];
                // Only the position of each point is copied into the offset array; the index that
                // each point carries is not read here.
                Parallel.For(0, coords.Length, LibGlobals.DefaultParallelOptions, i =>
                {
                    vd.m_coordsW[i] = new Vector3(coords[i].Position.X, coords[i].Position.Y, coords[i].Position.Z);
                });
                // The offsets are derived from m_coordsW, so they must be created after the fill
                // above, then the colors, then the buffers.
                CreateInstanceOffsets(vd);
                CreateInstanceColors(ref vd);
                UpdateDrawDataBuffers(ref vd, false);

                // The instance count and the 12-byte offset stride (the size of one Vector3) are
                // set after the buffer update.
                vd.m_iInstanceCount = coords.Length;
                vd.m_iInstanceVertexStruct = 12;
            }
            // No valid mesh, no need to make drawdata.
            else
            {
                // Without a usable mesh, a reused dd keeps its previous contents.
                return;
            }
        }

        /// <summary>
        /// Builds a flat-shaded triangle list in which each three consecutive points form one
        /// triangle, so aPointsW should hold a multiple of three points. When the material is
        /// translucent, ddClockwise also receives a copy with inverted normals for the back faces;
        /// otherwise it is null.
        /// </summary>
        public override DrawData MakePolygon3DDrawData(PointDouble3D[] aPointsW, int iColor, Material material, out DrawData ddClockwise)
        {
            var vd = new DrawDataD3D11(this);
            vd.m_type = PrimitiveTopology.TriangleList;

            var iCount = aPointsW.Length;

            // DrawData
            vd.m_pVertexColors3D = new VCColoredPoint[iCount];
            vd.m_iVertexCount = iCount;
            // 28 bytes per vertex: seven 4-byte fields, namely three coordinate floats, one color
            // int and three normal floats.
            vd.m_iIndexStride = sizeof(float) * 7;
            vd.m_drawdataType = DrawDataD3D11.DrawDataType.Flat3D;
            Parallel.For(0, iCount, LibGlobals.DefaultParallelOptions, i =>
            {
                vd.m_pVertexColors3D[i].m_coord.X = (float)aPointsW[i].X;
                vd.m_pVertexColors3D[i].m_coord.Y = (float)aPointsW[i].Y;
                vd.m_pVertexColors3D[i].m_coord.Z = (float)aPointsW[i].Z;
                vd.m_pVertexColors3D[i].m_iColor = iColor;
                // Normals start at zero and are computed from the triangles by UpdateNormalsColors
                // just below.
                vd.m_pVertexColors3D[i].m_normal = new Vector3(0, 0, 0);
            });

            // The last argument tells the normal calculation whether the vertices form a triangle
            // list.
            UpdateNormalsColors(vd.m_pVertexColors3D,
                                true,
                                vd.m_type == PrimitiveTopology.TriangleList);

            // Also create inverted geometry to backface drawdata.
            if (material.m_diffuseColor.A < 255)
            {
                // Any diffuse alpha below 255 (i.e. translucent) gets a second drawdata for the
                // back faces.
                DrawDataD3D11 tmpData = new DrawDataD3D11(this);

                tmpData.m_type = vd.m_type;
                tmpData.m_pVertexColors3D = new VCColoredPoint[iCount];

                // VCColoredPoint elements are copied as values, so inverting the normals of the
                // copy leaves vd's normals unchanged.
                System.Array.Copy(vd.m_pVertexColors3D, tmpData.m_pVertexColors3D, iCount);

                InvertNormalsOfArray(ref tmpData.m_pVertexColors3D);

                tmpData.m_iVertexCount = iCount;
                tmpData.m_iIndexStride = sizeof(float) * 7;
                tmpData.m_drawdataType = DrawDataD3D11.DrawDataType.Flat3D;

                ddClockwise = tmpData;
            }
            else
            {
                // Opaque materials need no back-face drawdata.
                ddClockwise = null;
            }

            return vd;
        }

        /// <summary>
        /// Builds a flat-shaded square pyramid with six triangles (18 vertices): two for the base
        /// and four for the sides. The pyramid fills the width × height × depth box around center,
        /// with its apex above the middle of the base, e.g. width 2 at center.X 0 gives a base from
        /// -1 to 1 on X.
        /// </summary>
        public override DrawData MakePyramidDrawData3D(float width, float height, float depth, Vector3 center, ColorRD color, bool reversed)
        {
            int iColor = color.ToArgb();

            // Verts
            float xmin, xmax, ymin, ymax, zmin, zmax;
            // The apex sits at the horizontal center, on the top or bottom face of the box
            // depending on reversed.
            float cX, cZ;
            xmin = center.X - (width / 2.0f);
            xmax = center.X + (width / 2.0f);

            ymin = center.Y - (height / 2.0f);
            ymax = center.Y + (height / 2.0f);

            zmin = center.Z - (depth / 2.0f);
            zmax = center.Z + (depth / 2.0f);

            cX = center.X;
            cZ = center.Z;

            // 2 base triangles plus 4 side triangles, 3 vertices each, makes 18.
            int iVertexCount = 18;

            int pos = 0;

            VCColoredPoint[] verts = new VCColoredPoint[iVertexCount];

            // When reversed, the base lies at ymax and the apex points down to ymin.
            if (reversed)
            {
                verts[pos++] = new VCColoredPoint(xmin, ymax, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymax, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymax, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymax, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymax, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymax, zmax, ref iColor);


                verts[pos++] = new VCColoredPoint(cX, ymin, cZ, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymax, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymax, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(cX, ymin, cZ, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymax, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymax, zmin, ref iColor);

                verts[pos++] = new VCColoredPoint(cX, ymin, cZ, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymax, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymax, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(cX, ymin, cZ, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymax, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymax, zmax, ref iColor);
            }
            else
            {
                // When not reversed, the base lies at ymin and the apex rises to ymax.
                verts[pos++] = new VCColoredPoint(xmin, ymin, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymin, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymin, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymin, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymin, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymin, zmin, ref iColor);

                verts[pos++] = new VCColoredPoint(cX, ymax, cZ, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymin, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymin, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(cX, ymax, cZ, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymin, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymin, zmin, ref iColor);

                verts[pos++] = new VCColoredPoint(cX, ymax, cZ, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymin, zmin, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymin, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(cX, ymax, cZ, ref iColor);
                verts[pos++] = new VCColoredPoint(xmin, ymin, zmax, ref iColor);
                verts[pos++] = new VCColoredPoint(xmax, ymin, zmax, ref iColor);
            }

            var vd = new DrawDataD3D11(this);
            vd.m_type = PrimitiveTopology.TriangleList;

            vd.m_pVertexColors3D = verts;
            // pos is 18 after all the writes above, so the count matches the filled array.
            vd.m_iVertexCount = pos;
            vd.m_iIndexStride = sizeof(float) * 7;
            vd.m_drawdataType = DrawDataD3D11.DrawDataType.Flat3D;
            // Computes the vertex normals for the triangle list before the drawdata is returned.
            UpdateNormalsColors(vd.m_pVertexColors3D, true, vd.m_type == PrimitiveTopology.TriangleList);

            return vd;
        }

        /// <summary>
        /// Builds a rotated 2D rectangle from two triangles, with colorLeft on the local left edge
        /// and colorRight on the local right edge. The anchor chooses which point of the rectangle
        /// lands on center, and angle is in degrees.
        /// </summary>
        public override void MakeRectangle(PointFloat anchor, PointFloat center, float width, float height, float angle, ColorRD colorLeft, ColorRD colorRight, ref DrawData drawData)
        {
            var vd = drawData as DrawDataD3D11;
            if (vd == null)
            {
                vd = new DrawDataD3D11(this);
                drawData = vd;
            }
            else
            {
                vd.MarkVertexDataDirty();
            }

            // Converts the angle from degrees to radians for the Z rotation.
            Matrix mat = Matrix.RotationZ(angle * (float)Math.PI / 180.0f);
            VCColoredPoint2D[] verts = new VCColoredPoint2D[6];
            vd.m_type = PrimitiveTopology.TriangleList;
            // The anchor shifts the rectangle relative to center: anchor (0.5, 0.5) gives no
            // shift, while anchor (0, 0) with width 10 gives deltax 5, so the local X range
            // becomes 0..10.
            float deltax = (0.5f - anchor.X) * width;
            float deltay = (anchor.Y - 0.5f) * height;
            float fx1 = -width / 2.0f + deltax;
            float fy1 = -height / 2.0f + deltay;
            float fx2 = width / 2.0f + deltax;
            float fy2 = height / 2.0f + deltay;

            var coord = new Vector2(fx1, fy1);
            coord = Vector2.TransformCoordinate(coord, mat);
            // Local Y is subtracted from center.Y, so with no rotation and anchor (0, 0) the
            // rectangle spans center.Y to center.Y + height.
            verts[0] = new VCColoredPoint2D(center.X + coord.X, center.Y - coord.Y, colorLeft.ToArgb());

            coord = new Vector2(fx2, fy1);
            coord = Vector2.TransformCoordinate(coord, mat);
            // Vertices are written out of order so that (0, 1, 2) and (3, 4, 5) form the two
            // triangles of the list.
            verts[2] = new VCColoredPoint2D(center.X + coord.X, center.Y - coord.Y, colorRight.ToArgb());

            coord = new Vector2(fx1, fy2);
            coord = Vector2.TransformCoordinate(coord, mat);
            verts[1] = new VCColoredPoint2D(center.X + coord.X, center.Y - coord.Y, colorLeft.ToArgb());
            // The corner shared by both triangles is stored twice, in verts[1] and verts[3].
            verts[3] = new VCColoredPoint2D(center.X + coord.X, center.Y - coord.Y, colorLeft.ToArgb());

            coord = new Vector2(fx2, fy1);
            coord = Vector2.TransformCoordinate(coord, mat);
            // verts[5] recomputes the same corner as verts[2] so that the second triangle can
            // close on it.
            verts[5] = new VCColoredPoint2D(center.X + coord.X, center.Y - coord.Y, colorRight.ToArgb());

            coord = new Vector2(fx2, fy2);
            coord = Vector2.TransformCoordinate(coord, mat);
            verts[4] = new VCColoredPoint2D(center.X + coord.X, center.Y - coord.Y, colorRight.ToArgb());

            vd.m_pColoredPoints2D = verts;
            vd.m_iVertexCount = verts.Length;
            // 12 bytes per vertex: X and Y floats plus one color int.
            vd.m_iIndexStride = sizeof(float) * 3;
            vd.m_drawdataType = DrawDataD3D11.DrawDataType.Flat2D;

            UpdateDrawDataBuffers(ref vd, false);
        }

        /// <summary>
        /// Builds an axis-aligned 2D rectangle as a 4-vertex triangle strip with left and right
        /// edge colors. Angles of 90, 180, -180, 270 and -90 are shown by moving the colors and,
        /// for quarter turns, by swapping width and height around the same center; any other
        /// nonzero angle draws the rectangle unrotated with the plain left and right colors.
        /// </summary>
        public override void MakeRectangle(RectangleRD rectF, double angle, ColorRD colorLeft, ColorRD colorRight, ref DrawData drawData)
        {
            var dd = drawData as DrawDataD3D11;
            if (dd == null)
            {
                // Disposes a drawdata of another type before replacing it with a fresh four-point
                // strip.
                DrawData.DisposeAndNull(ref drawData);

                dd = new DrawDataD3D11(this);
                drawData = dd;
                dd.m_pColoredPoints2D = new VCColoredPoint2D[4];
                dd.m_iVertexCount = 4;
                dd.m_iIndexStride = sizeof(float) * 3;
                dd.m_drawdataType = DrawDataD3D11.DrawDataType.Flat2D;
                dd.m_type = PrimitiveTopology.TriangleStrip;
            }
            else
            {
                // Redefine the points array length if need to
                if (dd.m_iVertexCount != 4)
                {
                    // Reused drawdata with a different vertex count is reshaped to four points,
                    // and the fields are set again to match.
                    dd.m_pColoredPoints2D = new VCColoredPoint2D[4];
                    dd.m_iVertexCount = 4;
                    dd.m_iIndexStride = sizeof(float) * 3;
                    dd.m_drawdataType = DrawDataD3D11.DrawDataType.Flat2D;
                    dd.m_type = PrimitiveTopology.TriangleStrip;
                }
                dd.MarkVertexDataDirty();
            }

            // Values not between -360 and 360 degrees are going to produce sin and cos values that will probably be outside the desired bounds.'
            // Modulus it to fix this.'
            angle = angle % 360;
            // After the modulus, the angle keeps its sign, e.g. -450 becomes -90 and takes the 270
            // branch.
            ColorRD colorLeftBottom = colorLeft;
            ColorRD colorRightBottom = colorRight;
            ColorRD colorLeftTop = colorLeft;
            ColorRD colorRightTop = colorRight;

            // Rotation in very specific angles will create very simple shapes, which we can draw with just 4 points.'
            if (angle != 0)
            {
                // 90 degree rotation clockwise.'
                if (angle == 90)
                {
                    // For 90 degrees, the right color moves to the bottom edge and the left color
                    // moves to the top edge.
                    colorLeftBottom = colorRight;
                    colorRightBottom = colorRight;
                    colorLeftTop = colorLeft;
                    colorRightTop = colorLeft;

                    // Swaps width and height around the same center: X 0, Y 0, W 10, H 4 becomes X
                    // 3, Y -3, W 4, H 10, and the center stays at (5, 2).
                    float temp = rectF.Left + (rectF.Width / 2.0f) - (rectF.Height / 2.0f);
                    float temp2 = rectF.Top - (rectF.Width / 2.0f) + (rectF.Height / 2.0f);
                    float temp3 = rectF.Width;
                    rectF.X = temp;
                    rectF.Y = temp2;
                    rectF.Width = rectF.Height;
                    rectF.Height = temp3;
                }
                else if (angle == 180 || angle == -180)
                {
                    // For a half turn, the shape stays the same and only the left and right colors
                    // swap.
                    colorLeftBottom = colorRight;
                    colorRightBottom = colorLeft;
                    colorLeftTop = colorRight;
                    colorRightTop = colorLeft;
                }
                else if (angle == 270 || angle == -90)
                {
                    // For 270 (or -90) degrees, the colors are the reverse of the 90-degree case,
                    // with the same swap of width and height.
                    colorLeftBottom = colorLeft;
                    colorRightBottom = colorLeft;
                    colorLeftTop = colorRight;
                    colorRightTop = colorRight;


                    float temp = rectF.Left + (rectF.Width / 2.0f) - (rectF.Height / 2.0f);
                    float temp2 = rectF.Top - (rectF.Width / 2.0f) + (rectF.Height / 2.0f);
                    float temp3 = rectF.Width;
                    rectF.X = temp;
                    rectF.Y = temp2;
                    rectF.Width = rectF.Height;
                    rectF.Height = temp3;
                }
            }

            // Strip order (X, Y+H), (X, Y), (X+W, Y+H), (X+W, Y) yields two triangles that cover
            // the rectangle; the "top" colors go to the corners at Y + Height.
            dd.m_pColoredPoints2D[0].m_fX = rectF.X;
            dd.m_pColoredPoints2D[0].m_fY = rectF.Y + rectF.Height;
            dd.m_pColoredPoints2D[0].m_iColor = colorLeftTop.ToArgb();

            dd.m_pColoredPoints2D[1].m_fX = rectF.X;
            dd.m_pColoredPoints2D[1].m_fY = rectF.Y;
            dd.m_pColoredPoints2D[1].m_iColor = colorLeftBottom.ToArgb();

            dd.m_pColoredPoints2D[2].m_fX = rectF.X + rectF.Width;
            dd.m_pColoredPoints2D[2].m_fY = rectF.Y + rectF.Height;
            dd.m_pColoredPoints2D[2].m_iColor = colorRightTop.ToArgb();

            dd.m_pColoredPoints2D[3].m_fX = rectF.X + rectF.Width;
            dd.m_pColoredPoints2D[3].m_fY = rectF.Y;
            dd.m_pColoredPoints2D[3].m_iColor = colorRightBottom.ToArgb();


            UpdateDrawDataBuffers(ref dd, false);
        }

        /// <summary>
        /// Builds a new single-color 2D rectangle as a triangle strip, rotated by any angle about
        /// its own center.
        /// </summary>
        public override DrawData MakeRectangleRotatedDrawData(RectangleRD rectF, double angle, ColorRD colorRect)
        {
            DrawDataD3D11 drawData = new DrawDataD3D11(this);
            VCColoredPoint2D[] points = new VCColoredPoint2D[4];
            drawData.m_type = PrimitiveTopology.TriangleStrip;

            // Values not between -360 and 360 degrees are going to produce sin and cos values that will probably be outside the desired bounds.'
            // Modulus it to fix this.'
            angle = angle % 360;

            // The angle is negated before it is converted to radians, e.g. 90 gives -π/2, where
            // cos is 0 and sin is -1.
            double radians = -angle / 180.0f * System.Math.PI;


            float cosOfAngle = (float)System.Math.Cos(radians);
            float sinOfAngle = (float)System.Math.Sin(radians);

            // The rotation pivot is the middle of the rectangle.
            float oX = rectF.X + (rectF.Width / 2.0f);
            float oY = rectF.Y + (rectF.Height / 2.0f);

            // Each corner offset (dx, dy) from the center becomes (dx·cos − dy·sin, dx·sin +
            // dy·cos); for X 0, Y 0, W 10, H 4 at 90 degrees, corner (0, 0) maps to (3, 7).
            float xVariable1 = oX + ((float)(rectF.X - oX) * cosOfAngle - (float)(rectF.Y - oY) * sinOfAngle);
            float yVariable1 = oY + ((float)(rectF.X - oX) * sinOfAngle + (float)(rectF.Y - oY) * cosOfAngle);

            float xVariable2 = oX + ((float)(rectF.X + rectF.Width - oX) * cosOfAngle - (float)(rectF.Y - oY) * sinOfAngle);
            float yVariable2 = oY + ((float)(rectF.X + rectF.Width - oX) * sinOfAngle + (float)(rectF.Y - oY) * cosOfAngle);

            float xVariable3 = oX + ((float)(rectF.X - oX) * cosOfAngle - (float)(rectF.Y + rectF.Height - oY) * sinOfAngle);
            float yVariable3 = oY + ((float)(rectF.X - oX) * sinOfAngle + (float)(rectF.Y + rectF.Height - oY) * cosOfAngle);

            float xVariable4 = oX + ((float)(rectF.X + rectF.Width - oX) * cosOfAngle - (float)(rectF.Y + rectF.Height - oY) * sinOfAngle);
            float yVariable4 = oY + ((float)(rectF.X + rectF.Width - oX) * sinOfAngle + (float)(rectF.Y + rectF.Height - oY) * cosOfAngle);

            // The same strip order as the unrotated rectangle is used: bottom-left of the local
            // Y+H edge, then (X, Y), then the two corners on the right side.
            points[0] = new VCColoredPoint2D(xVariable3, yVariable3, colorRect.ToArgb());
            points[1] = new VCColoredPoint2D(xVariable1, yVariable1, colorRect.ToArgb());
            points[2] = new VCColoredPoint2D(xVariable4, yVariable4, colorRect.ToArgb());
            points[3] = new VCColoredPoint2D(xVariable2, yVariable2, colorRect.ToArgb());


            drawData.m_pColoredPoints2D = points;
            drawData.m_iVertexCount = points.Length;
            drawData.m_iIndexStride = sizeof(float) * 3;
            drawData.m_drawdataType = DrawDataD3D11.DrawDataType.Flat2D;

            UpdateDrawDataBuffers(ref drawData, false);
            return drawData;
        }

        /// <summary>
        /// Builds the bodies of stock series candles as one triangle list, six vertices per point,
        /// chosen by whether each candle closes above or below its open. An empty points array
        /// gives an empty vertex array.
        /// </summary>
        public override DrawData MakeRectangleDrawData(StockSeriesPointCoordinates[] points,
                        ColorRD colorFillUp, ColorRD colorFillUpG, ColorRD colorFillDown, ColorRD colorFillDownG,
                        GradientFill gradientFillTypeUp, GradientFill gradientFillTypeDown)
        {
            DrawDataD3D11 drawData = new DrawDataD3D11(this);
            drawData.m_type = PrimitiveTopology.TriangleList;

            int count = points.Length;
            // Two triangles of three vertices for each point.
            VCColoredPoint2D[] verts = new VCColoredPoint2D[count * 2 * 3];

            int j = 0;
            int argbU = 0, argbUG = 0;

            int argbFillUp = colorFillUp.ToArgb();
            int argbFillUpG = colorFillUpG.ToArgb();
            int argbFillDown = colorFillDown.ToArgb();
            int argbFillDownG = colorFillDownG.ToArgb();

            float fX = 0f, fY = 0f, fWidth = 0f, fHeight = 0f;
            for (int i = 0; i < count; i++)
            {
                StockSeriesPointCoordinates p = points[i];

                // Rising candles use the up colors, and all others, equal open and close included,
                // use the down colors.
                if (p.CloseAboveOpen)
                {
                    argbU = argbFillUp;
                    argbUG = argbFillUpG;

                    // Set goup color same as normal color if the gradient is off
                    if (gradientFillTypeUp == GradientFill.Off)
                    {
                        // With the gradient off, both edges get the same color, so the body is
                        // filled with one color.
                        argbUG = argbU;
                    }
                }
                else
                {
                    argbU = argbFillDown;
                    argbUG = argbFillDownG;

                    // Set goup color same as normal color if the gradient is off
                    if (gradientFillTypeDown == GradientFill.Off)
                    {
                        argbUG = argbU;
                    }
                }

                // This is a rectangle made of two triangles (6 vertices)
                RectangleRD rng = p.Range;

                fX = rng.X;
                fY = rng.Y;
                fWidth = rng.Width;
                fHeight = rng.Height;

                // The vertices at X get argbU and those at X + Width get argbUG, which gives a
                // left-to-right gradient across each body.
                verts[j].m_fX = fX;
                verts[j].m_fY = fY;
                verts[j++].m_iColor = argbU;

                verts[j].m_fX = fX + fWidth;
                verts[j].m_fY = fY;
                verts[j++].m_iColor = argbUG;

                verts[j].m_fX = fX;
                verts[j].m_fY = fY + fHeight;
                verts[j++].m_iColor = argbU;

                verts[j].m_fX = fX + fWidth;
                verts[j].m_fY = fY;
                verts[j++].m_iColor = argbUG;

                verts[j].m_fX = fX + fWidth;
                verts[j].m_fY = fY + fHeight;
                verts[j++].m_iColor = argbUG;

                verts[j].m_fX = fX;
                verts[j].m_fY = fY + fHeight;
                verts[j++].m_iColor = argbU;
            }

            drawData.m_pColoredPoints2D = verts;
            // The vertex count is always six times the number of points.
            drawData.m_iVertexCount = verts.Length;
            drawData.m_iIndexStride = sizeof(float) * 3;
            drawData.m_drawdataType = DrawDataD3D11.DrawDataType.Flat2D;

            UpdateDrawDataBuffers(ref drawData, false);
            return drawData;
        }

        /// <summary>
        /// Create textured rectangle drawdata.
        /// </summary>
        /// <param name="drawData">Target drawdata (if null, new is created and filled)</param>
        /// <param name="iTextureID">TextureID</param>
        /// <param name="transponedTexture">If true, then application 90 CW transformation is applied to texture coordinates</param>
        public override DrawData MakeRectangleTextureDrawData(ref DrawData drawData,
                        int textureID,
                        float xMin,
                        float xMax,
                        float yMin,
                        float yMax,
                        bool xAxisReversed,
                        bool yAxisReversed,
                        bool transponedTexture = false)
        {
            // A null or non-D3D11 drawData is replaced by a new one, which takes a reference on
            // the texture.
            DrawDataD3D11 dd = drawData as DrawDataD3D11;

            if (dd == null)
            {
                dd = new DrawDataD3D11(this);
                dd.m_iTextureID = textureID;

                // Add ref to shared texture if not null texture
                if (0 <= textureID)
                {
                    // Negative texture IDs take no reference in the shared texture container.
                    m_TextureUVContainer.AddRef(textureID, 1);
                }

                drawData = dd;
            }
            else
            {
                dd.MarkVertexDataDirty();
                // When the texture changes, the reference on the old texture is released and a
                // reference on the new one is taken, so the counts stay balanced.
                if (dd.m_iTextureID != textureID)
                {
                    m_TextureUVContainer.DisposeItem(dd.m_iTextureID);
                    dd.m_iTextureID = textureID;
                    if (0 <= textureID)
                        m_TextureUVContainer.AddRef(textureID, 1);
                }
            }

            dd.m_type = PrimitiveTopology.TriangleList;
            // Without a TextureUV for this ID, the U and V extents fall back to 1 below.
            var texUV = m_TextureUVContainer.GetItem(textureID) as TextureUV;

            VCTextureColoredPoint2D[] verts = new VCTextureColoredPoint2D[6];

            // Create texture coordinates for TriangleList
            int iColor = Arction.RenderingDefinitions.ColorRD.White.ToArgb();
            // fTx2 and fTy2 are the largest U and V of the texture, the values that the far edges
            // of the image map to.
            float fTx2 = texUV != null ? texUV.m_fU : 1.0f;
            float fTx1 = 0.0f;
            float fTy2 = texUV != null ? (texUV.m_fV) : 1.0f;
            float fTy1 = 0.0f;

            float xMax1 = fTx2;
            float yMin1 = fTy2;

            // Works with the ordered bounds, so the caller may pass xMin greater than xMax or yMin
            // greater than yMax.
            float xDiff = Math.Abs(xMax - xMin);
            float yDiff = Math.Abs(yMax - yMin);
            float xMinL = Math.Min(xMin, xMax);
            float xMaxL = Math.Max(xMin, xMax);
            float yMinL = Math.Min(yMin, yMax);
            float yMaxL = Math.Max(yMin, yMax);

            // The right and bottom edges of the area the image may cover inside the back buffer.
            float backW = m_iBackBufferW - m_iMarginRight;
            float backH = m_iBackBufferH - m_iMarginBottom;

            // Apply transformation if required
            if (transponedTexture)
            {
                float tLx = 0.0f;
                float tLy = 0.0f;
                float tRx = 0.0f;
                float tRy = 0.0f;
                float bLx = 0.0f;
                float bLy = 0.0f;
                float bRx = 0.0f;
                float bRy = 0.0f;

                // The transposed path takes its corner texture coordinates from the helper, and
                // the margin clipping of the other path is not applied here.
                Apply90CWTransformationToTextureCoordinates(
                    ref xMin, ref xMax, ref yMin, ref yMax,
                    xAxisReversed, yAxisReversed,
                    xMax1, yMin1, fTx1, fTy1, xMinL, xMaxL, yMinL, yMaxL,
                    out tLx, out tLy, out tRx, out tRy, out bLx, out bLy, out bRx, out bRy);

                // Two triangles, (0, 1, 2) and (3, 4, 5), share the corners (xMin, yMin) and
                // (xMax, yMax).
                verts[0] = new VCTextureColoredPoint2D(xMin, yMin, 0.0f, 1.0f, iColor, tLx, tLy);
                verts[1] = new VCTextureColoredPoint2D(xMax, yMin, 0.0f, 1.0f, iColor, tRx, tRy);
                verts[2] = new VCTextureColoredPoint2D(xMax, yMax, 0.0f, 1.0f, iColor, bRx, bRy);
                verts[3] = new VCTextureColoredPoint2D(xMin, yMin, 0.0f, 1.0f, iColor, tLx, tLy);
                verts[4] = new VCTextureColoredPoint2D(xMax, yMax, 0.0f, 1.0f, iColor, bRx, bRy);
                verts[5] = new VCTextureColoredPoint2D(xMin, yMax, 0.0f, 1.0f, iColor, bLx, bLy);
            }
            else
            {
                // Clipping at the left margin also advances U by the same fraction: xMinL 0,
                // margin 50, xDiff 200 and fTx2 1 give fTx1 0.25 and xMin 50.
                if (xMinL < m_iMarginLeft)
                {
                    fTx1 = ((m_iMarginLeft - xMinL) / xDiff) * fTx2;
                    xMin = m_iMarginLeft;
                }
                else
                {
                    fTx1 = 0f;
                    xMin = xMinL;
                }

                // The top margin clips the image in the same way as the left margin, but on V.
                if (yMinL < m_iMarginTop)
                {
                    fTy1 = ((m_iMarginTop - yMinL) / yDiff) * fTy2;
                    yMin = m_iMarginTop;
                }
                else
                {
                    fTy1 = 0f;
                    yMin = yMinL;
                }

                // Clipping at the right edge shortens U proportionally: backW 150, xMinL 0, xDiff
                // 200 and fTx2 1 give xMax1 0.75.
                if (xMaxL < backW)
                {
                    xMax1 = fTx2;
                    xMax = xMaxL;
                }
                else
                {
                    xMax1 = ((backW - xMinL) / xDiff) * fTx2;
                    xMax = backW;
                }

                // The bottom edge clips V in the same way that the right edge clips U.
                if (yMaxL < backH)
                {
                    yMin1 = fTy2;
                    yMax = yMaxL;
                }
                else
                {
                    yMin1 = ((backH - yMinL) / yDiff) * fTy2;
                    yMax = backH;
                }

                // A reversed X axis mirrors both U coordinates within 0..fTx2.
                if (xAxisReversed)
                {
                    fTx1 = fTx2 - fTx1;
                    xMax1 = fTx2 - xMax1;
                }
                // V is mirrored unless the Y axis is reversed, so a normal Y axis shows the image
                // upright.
                if (!yAxisReversed)
                {
                    fTy1 = fTy2 - fTy1;
                    yMin1 = fTy2 - yMin1;
                }

                // Horizontally flipped image uses reversed txcoord
                if (xMin > xMax)
                {
                    // Clipping can move xMin past xMax, e.g. when the whole image lies left of the
                    // left margin; the edges are swapped and the U coordinates are swapped with
                    // them.
                    float tmp = xMin;
                    xMin = xMax;
                    xMax = tmp;


                    verts[0] = new VCTextureColoredPoint2D(xMin, yMin, 0.0f, 1.0f, iColor, xMax1, fTy1);
                    verts[1] = new VCTextureColoredPoint2D(xMax, yMin, 0.0f, 1.0f, iColor, fTx1, fTy1);
                    verts[2] = new VCTextureColoredPoint2D(xMax, yMax, 0.0f, 1.0f, iColor, fTx1, yMin1);
                    verts[3] = new VCTextureColoredPoint2D(xMin, yMin, 0.0f, 1.0f, iColor, xMax1, fTy1);
                    verts[4] = new VCTextureColoredPoint2D(xMax, yMax, 0.0f, 1.0f, iColor, fTx1, yMin1);
                    verts[5] = new VCTextureColoredPoint2D(xMin, yMax, 0.0f, 1.0f, iColor, xMax1, yMin1);
                }
                else
                {
                    // Normal case: the left edge gets fTx1 and the right edge gets xMax1, the top
                    // edge gets fTy1 and the bottom edge gets yMin1.
                    verts[0] = new VCTextureColoredPoint2D(xMin, yMin, 0.0f, 1.0f, iColor, fTx1, fTy1);
                    verts[1] = new VCTextureColoredPoint2D(xMax, yMin, 0.0f, 1.0f, iColor, xMax1, fTy1);
                    verts[2] = new VCTextureColoredPoint2D(xMax, yMax, 0.0f, 1.0f, iColor, xMax1, yMin1);
                    verts[3] = new VCTextureColoredPoint2D(xMin, yMin, 0.0f, 1.0f, iColor, fTx1, fTy1);
                    verts[4] = new VCTextureColoredPoint2D(xMax, yMax, 0.0f, 1.0f, iColor, xMax1, yMin1);
                    verts[5] = new VCTextureColoredPoint2D(xMin, yMax, 0.0f, 1.0f, iColor, fTx1, yMin1);
                }
            }

            dd.m_pTexturedPoints2D = verts;
            dd.m_iVertexCount = verts.Length;
            dd.m_iIndexStride = sizeof(float) * 5;
            dd.m_drawdataType = DrawDataD3D11.DrawDataType.Textured;
            // The drawdata passed in is refreshed, and the same drawdata is also returned.
            UpdateDrawDataBuffers(ref dd, false);

            return dd;
        }
    }
}

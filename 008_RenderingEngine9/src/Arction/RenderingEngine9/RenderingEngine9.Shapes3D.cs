/*
 * Builds vertex data for 3D primitives on the Direct3D 9 engine: a flat rectangle in the XZ plane,
 * point clouds, instanced point shapes, boxes, plain and rounded cylinders, and cones. Each
 * builder allocates a MeshDrawData (aliased here as DrawData), fills one of its vertex arrays with
 * positions plus ARGB colours or texture coordinates, and sets the draw type that selects which
 * array is drawn. The surface builders emit plain triangle lists with three vertices per triangle
 * and no index buffer, and finish with CalculateTrianglesNormal so lighting has normals. The
 * sector-based builders fill disjoint slices of their output array from Parallel.For iterations.
 * The point-shape builder reuses or replaces the caller's DrawData passed by ref, and disposes a
 * temporary template once its data has been copied.
 */
using System;
using SharpDX;
using SharpDX.Direct3D9;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using DrawData = Arction.RenderingEngine9.MeshDrawData;

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        #region Initialization

        /// <summary>
        /// Builds a width by height rectangle lying in the XZ plane at Y = 0, centred on the
        /// origin, and returns it through dd. With useImage it becomes a textured triangle list;
        /// without it, a flat-coloured PerPolygon3D list in the material's diffuse colour. In both
        /// cases the triangle winding is adjusted so the face points toward cameraLocation.
        /// </summary>
        public override void MakeRectangleDrawData3D(double width, double height, int imageAlpha,
            bool useImage, BitmapFillLayout fillLayout, int imageWidth, int imageHeight, IBitmapData image,
            int tileCountWidth, int tileCountHeight, 
            Material material, SharpDX.Vector3 cameraLocation, 
            ref int texture, ref Arction.RenderingEngine.DrawData dd)
        {
            DrawData drawdata = new DrawData(this);
            drawdata.DrawType = DrawDataType3D.PerPolygon3D;

            // Half extents centre the rectangle on the origin; e.g. width 4 and height 2 put the
            // corners at X = ±2 and Z = ±1.
            float halfHeight = (float)(height / 2.0);
            float halfWidth = (float)(width / 2.0);

            // (v1X, v1Z) is the corner at minimum X and maximum Z, and (v2X, v2Z) the opposite
            // corner; the tile loop below starts at v1 and steps toward +X and -Z.
            float v1X = -halfWidth;
            float v1Z = halfHeight;
            float v2X = halfWidth;
            float v2Z = -halfHeight;

            // Two triangles share the diagonal from (v1X, v1Z) to (v2X, v2Z) and are wound the
            // same way, so the single facing check on vertex 0 further down holds for the whole
            // quad.
            SharpDX.Vector3[] vertices3D = new SharpDX.Vector3[]
            {
                new SharpDX.Vector3(v1X, 0, v1Z), new SharpDX.Vector3(v2X, 0, v1Z), new SharpDX.Vector3(v2X, 0, v2Z),//1
                new SharpDX.Vector3(v1X, 0, v1Z), new SharpDX.Vector3(v2X, 0, v2Z), new SharpDX.Vector3(v1X, 0, v2Z)//2
            };

           if (useImage)
            {
                // A limit of 1 makes the texture span the whole image once per axis; the branches
                // below may replace these limits with a tile count or with values derived from the
                // image size.
                float maxUImage = 1;
                float maxVImage = 1;
                // swujh selects the mapping. When it is set, the coordinate limits come from the
                // image's real pixel size and tiling repeats geometry. When it is clear, tiling is
                // done by scaling the texture coordinates on a single quad.
                if (swujh)
                {
                    // actual image size
                    SizeFloat s = image.GetSize();
                    // The floating-point size is truncated to whole pixels before the coordinate
                    // limits are derived from it.
                    int imageW = (int)s.Width;
                    int imageH = (int)s.Height;

                    // Computes the U and V limits that serve as the far texture coordinates for an
                    // image of this pixel size.
                    TextureCoordinateMaxForNonPow2(imageW, imageH, out maxUImage, out maxVImage);

                    // Texture coordinates for the six vertices, in the same order as vertices3D:
                    // (0,0) sits on the (v1X, v1Z) corner and (maxU, maxV) on the (v2X, v2Z)
                    // corner.
                    PointFloat[] uv = new PointFloat[]
                    {
                        new PointFloat(0, 0), new PointFloat(maxUImage, 0), new PointFloat(maxUImage, maxVImage),//1
                        new PointFloat(0, 0), new PointFloat(maxUImage, maxVImage), new PointFloat(0, maxVImage)//2
                    };


                    // Tile layout builds one six-vertex quad per tile, and each quad carries the
                    // full 0..max coordinate range. The image therefore appears once per tile
                    // while the coordinates never go past the limits.
                    if (fillLayout == BitmapFillLayout.Tile)
                    {
                        // Six vertices per tile; e.g. 2 by 3 tiles give 36 vertices.
                        int polyLen = tileCountWidth * tileCountHeight * 2 * 3;
                        drawdata.vertData = new DrawData.vertexdata3d[polyLen];
                        int ov = 0;
                        // Tile size in world units; e.g. width 4 over 2 tiles gives 2, so tile x =
                        // 1 spans X from 0 to 2.
                        float onetileWidth = (float)width / tileCountWidth;
                        float onetileHeight = (float)height / tileCountHeight;

                        // Tiles are emitted column by column. The outer loop walks X, the inner
                        // loop walks rows toward negative Z, and ov advances by six for each tile.
                        for (int x = 0; x < tileCountWidth; x++)
                        {
                            float p1x = v1X + x * onetileWidth;
                            float p2x = p1x + onetileWidth;
                            for (int y = 0; y < tileCountHeight; y++)
                            {
                                // p1y and p2y are Z values. Rows start at the maximum Z edge and
                                // move toward negative Z, matching the v1-to-v2 direction of the
                                // untiled quad.
                                float p1y = v1Z - y * onetileHeight;
                                float p2y = p1y - onetileHeight;

                                // These six writes repeat the vertices3D and uv pattern for one
                                // tile: (p1x,p1y), (p2x,p1y), (p2x,p2y), then (p1x,p1y),
                                // (p2x,p2y), (p1x,p2y), with Y fixed at 0.
                                drawdata.vertData[ov].vertex.X = p1x;
                                drawdata.vertData[ov].vertex.Y = 0;
                                drawdata.vertData[ov].vertex.Z = p1y;
                                drawdata.vertData[ov].textCoord.X = uv[0].X;
                                drawdata.vertData[ov].textCoord.Y = uv[0].Y;
                                ov++;

                                drawdata.vertData[ov].vertex.X = p2x;
                                drawdata.vertData[ov].vertex.Y = 0;
                                drawdata.vertData[ov].vertex.Z = p1y;
                                drawdata.vertData[ov].textCoord.X = uv[1].X;
                                drawdata.vertData[ov].textCoord.Y = uv[1].Y;
                                ov++;

                                drawdata.vertData[ov].vertex.X = p2x;
                                drawdata.vertData[ov].vertex.Y = 0;
                                drawdata.vertData[ov].vertex.Z = p2y;
                                drawdata.vertData[ov].textCoord.X = uv[2].X;
                                drawdata.vertData[ov].textCoord.Y = uv[2].Y;
                                ov++;

                                drawdata.vertData[ov].vertex.X = p1x;
                                drawdata.vertData[ov].vertex.Y = 0;
                                drawdata.vertData[ov].vertex.Z = p1y;
                                drawdata.vertData[ov].textCoord.X = uv[3].X;
                                drawdata.vertData[ov].textCoord.Y = uv[3].Y;
                                ov++;

                                drawdata.vertData[ov].vertex.X = p2x;
                                drawdata.vertData[ov].vertex.Y = 0;
                                drawdata.vertData[ov].vertex.Z = p2y;
                                drawdata.vertData[ov].textCoord.X = uv[4].X;
                                drawdata.vertData[ov].textCoord.Y = uv[4].Y;
                                ov++;

                                drawdata.vertData[ov].vertex.X = p1x;
                                drawdata.vertData[ov].vertex.Y = 0;
                                drawdata.vertData[ov].vertex.Z = p2y;
                                drawdata.vertData[ov].textCoord.X = uv[5].X;
                                drawdata.vertData[ov].textCoord.Y = uv[5].Y;
                                ov++;
                            }
                        }

                    }
                    else
                    {
                        // Non-tiled layout with swujh set: one quad whose texture runs from 0 to
                        // the computed limits exactly once across the whole rectangle.
                        drawdata.vertData = new DrawData.vertexdata3d[6];
                        for (int i = 0; i < 6; i++)
                        {
                            drawdata.vertData[i].vertex.X = vertices3D[i].X;
                            drawdata.vertData[i].vertex.Y = vertices3D[i].Y;
                            drawdata.vertData[i].vertex.Z = vertices3D[i].Z;
                            drawdata.vertData[i].textCoord.X = uv[i].X;
                            drawdata.vertData[i].textCoord.Y = uv[i].Y;
                        }
                    }
                }
                else
                {
                    // Without swujh, Tile uses the tile counts as coordinate limits on a single
                    // quad. E.g. 3 by 2 tiles give U up to 3 and V up to 2, so repetition comes
                    // from coordinates beyond 1 rather than from extra vertices.
                    if (fillLayout == BitmapFillLayout.Tile)
                    {
                        maxUImage = tileCountWidth;
                        maxVImage = tileCountHeight;
                    }
                    PointFloat[] uv = new PointFloat[]
                    {
                        new PointFloat(0, 0), new PointFloat(maxUImage, 0), new PointFloat(maxUImage, maxVImage),//1
                        new PointFloat(0, 0), new PointFloat(maxUImage, maxVImage), new PointFloat(0, maxVImage)//2
                    };

                    // This is the same six-vertex copy as the non-tiled branch above, pairing
                    // vertices3D[i] with uv[i].
                    drawdata.vertData = new DrawData.vertexdata3d[6];
                    for (int i = 0; i < 6; i++)
                    {
                        drawdata.vertData[i].vertex.X = vertices3D[i].X;
                        drawdata.vertData[i].vertex.Y = vertices3D[i].Y;
                        drawdata.vertData[i].vertex.Z = vertices3D[i].Z;
                        drawdata.vertData[i].textCoord.X = uv[i].X;
                        drawdata.vertData[i].textCoord.Y = uv[i].Y;
                    }
                }

                // Every textured variant is a plain triangle list, which replaces the PerPolygon3D
                // type set at the start.
                drawdata.DrawType = DrawDataType3D.TriangleList3D;

                // Normals must exist before the facing test below, because that test reads
                // vertexnormal on vertex 0.
                CalculateTrianglesNormal(drawdata.vertData, true);
                // vertex - cameraLocation points from the camera to the surface. An angle under 90
                // degrees means the normal points away from the camera, so the vertex order is
                // flipped to turn the face toward it. One vertex is enough because the whole
                // rectangle lies in Y = 0 with a single winding.
                if ((CalcAngleBetweenVectors(drawdata.vertData[0].vertexnormal, drawdata.vertData[0].vertex - cameraLocation)) < Math.PI / 2)
                {
                    FlipVerticeOrder3D(drawdata.vertData);
                }
            }
            else
            {
                // Untextured path: one flat colour for every vertex, taken once from the
                // material's diffuse colour as an ARGB integer.
                drawdata.DrawType = DrawDataType3D.PerPolygon3D;

                int colorhex = material.Diffuse.ToArgb();
                drawdata.vertDataPerPolygon = new DrawData.vertexdata3dPerPolygon[6];
                for (int i = 0; i < 6; i++)
                {
                    drawdata.vertDataPerPolygon[i].vertex.X = vertices3D[i].X;
                    drawdata.vertDataPerPolygon[i].vertex.Y = vertices3D[i].Y;
                    drawdata.vertDataPerPolygon[i].vertex.Z = vertices3D[i].Z;
                    drawdata.vertDataPerPolygon[i].colorHex = colorhex;
                }
                // Same camera facing test as the textured path, but using the per-triangle normal
                // instead of the per-vertex normal.
                CalculateTrianglesNormal(drawdata.vertDataPerPolygon, true);
                if ((CalcAngleBetweenVectors(drawdata.vertDataPerPolygon[0].trianglenormal, drawdata.vertDataPerPolygon[0].vertex - cameraLocation)) < Math.PI / 2)
                {
                    FlipVerticeOrder3D(drawdata.vertDataPerPolygon);
                }

            }

            // The ref parameter receives the newly built draw data in place of the object dd
            // referenced on entry.
            dd = drawdata;
        }
        #endregion

        /// <summary>
        /// Builds a point cloud with one vertex per coordinate, all sharing one ARGB colour. The
        /// vertex count comes from coordsW.Length; count only decides between parallel and
        /// sequential filling.
        /// </summary>
        public override Arction.RenderingEngine.DrawData MakePointDrawData3D(Arction.RenderingDefinitions.PointFloat3DWithIndex[] coordsW, ColorRD color, int count)
        {
            // coordsW and the converted colour are boxed into an object array, and every access
            // below casts them back out of it.
            object[] oh = new object[] { coordsW, color.ToArgb() };
            #region .
            DrawData drawdata = new DrawData(this);

            drawdata.DrawType = DrawDataType3D.PointData3D;

            // VerticeData
            int pointsCount = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0]).Length;
            drawdata.vertDataPerPoint = new DrawData.vertexDataPerPoint[pointsCount];

            int _color = (int)oh[1];
            // Parallel.For is used only when count exceeds c_ParallelForMinCount. Each iteration
            // writes element i alone, so no two iterations touch the same slot.
            if (c_ParallelForMinCount < count)
            {
                Parallel.For(0, pointsCount, ParallelSettings.Options, (i) =>
                {
                    drawdata.vertDataPerPoint[i].colorHex = _color;

                    drawdata.vertDataPerPoint[i].x = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].X;
                    drawdata.vertDataPerPoint[i].y = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].Y;
                    drawdata.vertDataPerPoint[i].z = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].Z;
                });
            }
            else
            {
                // The sequential fallback fills the array with the same content as the parallel
                // branch.
                for (int i = 0; i < pointsCount; i++)
                {
                    drawdata.vertDataPerPoint[i].colorHex = _color;

                    drawdata.vertDataPerPoint[i].x = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].X;
                    drawdata.vertDataPerPoint[i].y = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].Y;
                    drawdata.vertDataPerPoint[i].z = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].Z;
                }
            }

            return drawdata;
            #endregion
        }

        /// <summary>
        /// Same point cloud as the single-colour overload, except each point takes its colour from
        /// aColor at the same index, so aColor needs at least as many entries as coordsW.
        /// </summary>
        public override Arction.RenderingEngine.DrawData MakePointDrawData3D(Arction.RenderingDefinitions.PointFloat3DWithIndex[] coordsW, ColorRD[] aColor, int count)
        {
            object[] oh = new object[] { coordsW, aColor };
            #region .
            DrawData drawdata = new DrawData(this);

            drawdata.DrawType = DrawDataType3D.PointData3D;

            // VerticeData
            int pointsCount = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0]).Length;
            drawdata.vertDataPerPoint = new DrawData.vertexDataPerPoint[pointsCount];

            if (c_ParallelForMinCount < count)
            {
                Parallel.For(0, pointsCount, ParallelSettings.Options, (i) =>
                {
                    // Each point's colour is converted to ARGB here, per point, rather than once
                    // as in the single-colour overload.
                    drawdata.vertDataPerPoint[i].colorHex = ((ColorRD[])oh[1])[i].ToArgb();

                    drawdata.vertDataPerPoint[i].x = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].X;
                    drawdata.vertDataPerPoint[i].y = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].Y;
                    drawdata.vertDataPerPoint[i].z = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].Z;
                });
            }
            else
            {
                for (int i = 0; i < pointsCount; i++)
                {
                    drawdata.vertDataPerPoint[i].colorHex = ((ColorRD[])oh[1])[i].ToArgb();

                    drawdata.vertDataPerPoint[i].x = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].X;
                    drawdata.vertDataPerPoint[i].y = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].Y;
                    drawdata.vertDataPerPoint[i].z = ((Arction.RenderingDefinitions.PointFloat3DWithIndex[])oh[0])[i].Z;
                }
            }

            return drawdata;
            #endregion
        }

        /// <summary>
        /// Builds or updates instanced point-shape data in the caller's drawdata. An elliptical
        /// circle without per-point 2D sizes takes a fast path: positions and colours go into
        /// vertDataPerPoint, plus one four-corner quad. Every other case builds a template shape,
        /// copies it into target, and attaches coordsW, colors and the size arrays as per-instance
        /// data.
        /// </summary>
        public override void MakePointDrawData3D(ref Arction.RenderingEngine.DrawData drawdata, SharpDX.Vector3[] coordsW, int[] colors, SharpDX.Vector2[] sizes2D, SharpDX.Vector3[] sizes3D,
            PointShapeData psd, bool useGeometryShader)
        {
            // The as cast leaves target null when drawdata is null or is not this engine's
            // DrawData type.
            DrawData target = drawdata as DrawData;
            // Null or empty coordinates dispose any existing data and hand back null, so the
            // caller ends with nothing to draw.
            if (coordsW == null || coordsW.Length < 1)
            {
                if (target != null) target.Dispose();
                drawdata = null;
                return;
            }

            // The fast path is taken only when ShapeType is Circle, the shape is EllipseVertical
            // and no per-point 2D sizes are given, so one quad size from psd serves every point.
            if (psd.ShapeType == ShapeType.Circle &&
                psd.shape == Shape.EllipseVertical && sizes2D == null)
            {
                // An existing target is reused so its arrays can be kept; a new one is created
                // only when none was passed, and it is handed back through drawdata.
                if (target == null)
                {
                    target = new DrawData(this);

                    target.DrawType = DrawDataType3D.PointData3D;

                    target.vertVectorData = new SharpDX.Vector3[4];

                    drawdata = target;
                }
                // Clears any positions a previous general-path call stored in postransdata; on
                // this path, positions live in vertDataPerPoint instead.
                target.postransdata = null;
                if (target.vertVectorData == null || target.vertVectorData.Length < 4)
                {
                    target.vertVectorData = new SharpDX.Vector3[4];
                }

                // The per-point array is reallocated only when the point count changes, so
                // repeated updates with the same count reuse it. colors must have an entry for
                // every coordinate.
                if (target.vertDataPerPoint == null || target.vertDataPerPoint.Length != coordsW.Length)
                {
                    target.vertDataPerPoint = new DrawData.vertexDataPerPoint[coordsW.Length];
                }
                Parallel.For(0, coordsW.Length, ParallelSettings.Options, (i) =>
                {
                    target.vertDataPerPoint[i].x = coordsW[i].X;
                    target.vertDataPerPoint[i].y = coordsW[i].Y;
                    target.vertDataPerPoint[i].z = coordsW[i].Z;
                    target.vertDataPerPoint[i].colorHex = colors[i];
                });
                target.VertexDataDirty = true;

                // Update initial shape
                int iNow = 0;
                // Quad corners in the order (-w/2, +h/2), (-w/2, -h/2), (+w/2, +h/2), (+w/2,
                // -h/2); e.g. psd.width 10 and height 6 give X = ±5 and Y = ±3. Z is never
                // written, so it keeps the array's value, which is zero in a freshly allocated
                // array.
                float widthHalf = psd.width / 2.0f;
                float heightHalf = psd.height / 2.0f;
                target.vertVectorData[iNow].X = -widthHalf;
                target.vertVectorData[iNow].Y = heightHalf;
                iNow++;
                target.vertVectorData[iNow].X = -widthHalf;
                target.vertVectorData[iNow].Y = -heightHalf;
                iNow++;
                target.vertVectorData[iNow].X = widthHalf;
                target.vertVectorData[iNow].Y = heightHalf;
                iNow++;
                target.vertVectorData[iNow].X = widthHalf;
                target.vertVectorData[iNow].Y = -heightHalf;
                iNow++;
                target.VertexDataDirty = true;

                // Both dirty flags are raised because the per-point data and the quad were both
                // rewritten.
                target.InstanceDataDirty = true;
                return;
            }

            // General path: dd receives a template shape. For Circle shape types it is a 2D shape
            // built into a DrawDataPerPoint; for other types it comes from CreateAndRotate3DPoint.
            Arction.RenderingEngine.DrawData dd = null;
            if (psd.ShapeType == ShapeType.Circle)
            {
                dd = new DrawDataPerPoint(this);
                // Builds the circle template at position (0, 0); dd comes back null when the
                // requested shape cannot be built.
                UpdatePointShapeDrawData(ref dd, 0, 0, psd);
                if (dd == null)
                {
                    // A Circle shape that fails gets one retry as EllipseVertical. Any other
                    // failing shape, or a failed retry, ends with drawdata set to null.
                    if (psd.shape == Shape.Circle)
                    {
                        // Last chance. Must make sure we are able to draw the circle in 3d
                        psd.shape = Shape.EllipseVertical;
                        UpdatePointShapeDrawData(ref dd, 0, 0, psd);
                    }

                    if (dd == null)
                    {
                        // Can't do
                        drawdata = null;
                        return;
                    }
                }
            }
            else
            {
                CreateAndRotate3DPoint(ref psd, ref dd);
            }

            // Nothing on this path has replaced drawdata, so this yields the same object the
            // caller passed, or null.
            target = drawdata as DrawData;
            // Set when dd is only a template whose content gets copied into target, so that dd is
            // disposed at the end. It stays false when dd itself becomes the result.
            bool useDrawShapePoints = false;
            // 2D template: its data is converted into target's 3D arrays. The source is the first
            // non-null of vertDataPerPoint, DataPerPolygon, postransdata and colordata.
            if (dd is DrawDataPerPoint)
            {
                if (target == null)
                {
                    target = new DrawData(this);
                }
                useDrawShapePoints = true;

                DrawDataPerPoint d2 = (object)dd as DrawDataPerPoint;
                if (d2.vertDataPerPoint != null)
                {
                    // Y is negated in every conversion below, which mirrors the 2D template
                    // vertically. Z is copied in this branch but forced to 0 in the others, so
                    // those shapes stay flat in their local plane.
                    int n = d2.vertDataPerPoint.Length;
                    target.vertDataPerPoint = new DrawData.vertexDataPerPoint[n];
                    for (int i = 0; i < n; i++)
                    {
                        target.vertDataPerPoint[i].x = d2.vertDataPerPoint[i].x;
                        target.vertDataPerPoint[i].y = -d2.vertDataPerPoint[i].y;
                        target.vertDataPerPoint[i].z = d2.vertDataPerPoint[i].z;
                        target.vertDataPerPoint[i].colorHex = d2.vertDataPerPoint[i].color;
                    }
                    // Fan and strip layouts map to their 3D counterparts; any other 2D draw type
                    // leaves target.DrawType unchanged.
                    if (d2.DrawType == DrawDataType.TriangleFan2D)
                    {
                        target.DrawType = DrawDataType3D.TriangleFan3D;
                    }
                    else if (d2.DrawType == DrawDataType.TriangleStrip2D)
                    {
                        target.DrawType = DrawDataType3D.TriangleStrip3D;
                    }
                }
                else if (d2.DataPerPolygon != null)
                {
                    // Textured template: positions, UVs and normals are copied. target then gets a
                    // shallow copy of the texture object and the same texture index.
                    int n = d2.DataPerPolygon.Length;
                    target.vertDataTextured = new DrawData.vertexdata3dTextured[n];
                    for (int i = 0; i < n; i++)
                    {
                        target.vertDataTextured[i].vertex.X = d2.DataPerPolygon[i].vertexX;
                        target.vertDataTextured[i].vertex.Y = -d2.DataPerPolygon[i].vertexY;
                        target.vertDataTextured[i].vertex.Z = 0;
                        target.vertDataTextured[i].textCoord.X = d2.DataPerPolygon[i].textureU;
                        target.vertDataTextured[i].textCoord.Y = d2.DataPerPolygon[i].textureV;
                        target.vertDataTextured[i].vertexnormal = d2.DataPerPolygon[i].normal;
                    }
                    target.Texture = d2.Texture.ShallowCopy();
                    target.TextureIndex = d2.TextureIndex;
                }
                else if (d2.postransdata != null)
                {
                    // Position-only template: colours travel with each vertex into vertPerPoly.
                    int n = d2.postransdata.Length;
                    target.vertPerPoly = new DrawData.vertexDataPerPoly[n];
                    for (int i = 0; i < n; i++)
                    {
                        target.vertPerPoly[i].x = d2.postransdata[i].x;
                        target.vertPerPoly[i].y = -d2.postransdata[i].y;
                        target.vertPerPoly[i].z = 0f;
                        target.vertPerPoly[i].colorHex = d2.postransdata[i].color;
                    }
                }
                else if (d2.colordata != null)
                {
                    int n = d2.colordata.Length;
                    target.vertDataPerPoint = new DrawData.vertexDataPerPoint[n];
                    for (int i = 0; i < n; i++)
                    {
                        target.vertDataPerPoint[i].x = d2.colordata[i].x;
                        target.vertDataPerPoint[i].y = -d2.colordata[i].y;
                        target.vertDataPerPoint[i].z = 0f;
                        target.vertDataPerPoint[i].colorHex = d2.colordata[i].color;
                    }
                }
                drawdata = target;
                // A non-negative TextureIndex means target refers to a texture slot. AddRef
                // records one more reference to that index in m_TextureUVContainer on target's
                // behalf.
                if (0 <= target.TextureIndex)
                {
                    if (d2.Texture != null)
                    {
                        target.Texture = d2.Texture.ShallowCopy();
                    }
                    target.TextureIndex = d2.TextureIndex;
                    m_TextureUVContainer.AddRef(target.TextureIndex, 1);
                }
            }
            else if (dd is DrawData)
            {
                // 3D template. With no caller object, dd itself becomes the result and is not
                // disposed. Otherwise its arrays are assigned into the existing target and dd is
                // marked for disposal.
                if (target == null)
                {
                    target = (object)dd as DrawData;
                }
                else
                {
                    // Copy here
                    DrawData temp = (object)dd as DrawData;
                    // These are array references, not clones, so target and temp point at the same
                    // arrays.
                    target.vertData = temp.vertData;
                    target.vertDataTransparent = temp.vertDataTransparent;
                    target.vertDataPerPoint = temp.vertDataPerPoint;
                    target.vertPerPoly = temp.vertPerPoly;
                    target.vertDataPerPolygon = temp.vertDataPerPolygon;
                    if (0 <= temp.TextureIndex)
                    {
                        if (temp.Texture != null)
                        {
                            target.Texture = temp.Texture.ShallowCopy();
                        }
                        target.TextureIndex = temp.TextureIndex;
                        m_TextureUVContainer.AddRef(target.TextureIndex, 1);
                    }

                    target.DrawType = temp.DrawType;
                    useDrawShapePoints = true;
                }
            }

            // Per-instance data for every general-path result: coordsW become instance positions
            // in postransdata, alongside per-point colours and 2D and 3D sizes. Any of the last
            // three may be null and is stored as given.
            target.vertColorData = colors;
            target.vertVector2Data = sizes2D;
            target.postransdata = coordsW;
            target.vertVector3Data = sizes3D;

            target.VertexDataDirty = true;
            target.hasPointShape = 1.0f;
            target.hasTexturedFill = 1.0f;

            // Circles are drawn at an explicit size and are marked as not auto-sized. Every other
            // shape is marked auto-sizable, and when it has no per-point colours, psd.color1 is
            // written into its vertices.
            if (psd.ShapeType == ShapeType.Circle)
            {
                target.isAutosizedPointShape = 0.0f; // No. It's not auto sizable
            }
            else
            {
                target.isAutosizedPointShape = 1.0f; // Yes. This is auto sizable.
                if (target.vertColorData == null)
                {
                    ChangeVerticeColors3D(target, ColorRD.FromArgb(psd.color1));
                }
            }

            // The result is always target. A template that was only copied is disposed afterwards,
            // while one adopted as target is kept.
            drawdata = target;
            if (useDrawShapePoints)
            {
                ((object)dd as DrawDataBase).Dispose();
            }
            // postransdata holds coordsW, which cannot be null after the empty-input check at the
            // start, so useVertexData ends up true on this path.
            target.useVertexData = (target.postransdata != null);
        }
        /// <summary>
        /// Builds an axis-aligned box around center as 12 triangles (36 vertices) in one colour.
        /// Corners v0 to v3 lie on the face at center.Z - depth/2, and v4 to v7 on the face at
        /// +depth/2. Within each face the order runs (-X,-Y), (+X,-Y), (+X,+Y), (-X,+Y).
        /// </summary>
        public override Arction.RenderingEngine.DrawData MakeBoxDrawData3D(float width, float height, float depth, SharpDX.Vector3 center, Arction.RenderingDefinitions.ColorRD color)
        {
            #region .
            DrawData result = new DrawData(this);
            result.DrawType = DrawDataType3D.PerPolygon3D;
            int len = 12 * 3;
            DrawData.vertexdata3dPerPolygon[] box = new DrawData.vertexdata3dPerPolygon[len];
            int colorhex = color.ToArgb();
            // Colour is filled for all 36 entries first, so the face blocks below only need to set
            // positions.
            for (int i = 0; i < len; i++)
            {
                box[i].colorHex = colorhex;
            }

            // E.g. width 2, height 4 and depth 6 around the origin put v0 at (-1, -2, -3) and v6
            // at (1, 2, 3).
            SharpDX.Vector3 v0 = new SharpDX.Vector3(center.X - width / 2, center.Y - height / 2, center.Z - depth / 2);
            SharpDX.Vector3 v1 = new SharpDX.Vector3(center.X + width / 2, center.Y - height / 2, center.Z - depth / 2);
            SharpDX.Vector3 v2 = new SharpDX.Vector3(center.X + width / 2, center.Y + height / 2, center.Z - depth / 2);
            SharpDX.Vector3 v3 = new SharpDX.Vector3(center.X - width / 2, center.Y + height / 2, center.Z - depth / 2);
            SharpDX.Vector3 v4 = new SharpDX.Vector3(center.X - width / 2, center.Y - height / 2, center.Z + depth / 2);
            SharpDX.Vector3 v5 = new SharpDX.Vector3(center.X + width / 2, center.Y - height / 2, center.Z + depth / 2);
            SharpDX.Vector3 v6 = new SharpDX.Vector3(center.X + width / 2, center.Y + height / 2, center.Z + depth / 2);
            SharpDX.Vector3 v7 = new SharpDX.Vector3(center.X - width / 2, center.Y + height / 2, center.Z + depth / 2);

            // Each face adds two triangles of three vertices, so ov finishes at 36, exactly the
            // array length.
            int ov = 0;
            // Front
            box[ov++].vertex = v0;
            box[ov++].vertex = v3;
            box[ov++].vertex = v1;
            box[ov++].vertex = v3;
            box[ov++].vertex = v2;
            box[ov++].vertex = v1;
            // Back
            box[ov++].vertex = v5;
            box[ov++].vertex = v6;
            box[ov++].vertex = v4;
            box[ov++].vertex = v6;
            box[ov++].vertex = v7;
            box[ov++].vertex = v4;
            // Left
            box[ov++].vertex = v4;
            box[ov++].vertex = v7;
            box[ov++].vertex = v0;
            box[ov++].vertex = v7;
            box[ov++].vertex = v3;
            box[ov++].vertex = v0;
            // Right
            box[ov++].vertex = v2;
            box[ov++].vertex = v6;
            box[ov++].vertex = v5;
            box[ov++].vertex = v5;
            box[ov++].vertex = v1;
            box[ov++].vertex = v2;
            // Bottom
            box[ov++].vertex = v0;
            box[ov++].vertex = v5;
            box[ov++].vertex = v4;
            box[ov++].vertex = v5;
            box[ov++].vertex = v0;
            box[ov++].vertex = v1;
            // Top
            box[ov++].vertex = v3;
            box[ov++].vertex = v7;
            box[ov++].vertex = v2;
            box[ov++].vertex = v7;
            box[ov++].vertex = v6;
            box[ov++].vertex = v2;

            // Normals are computed only after all 36 positions are set, because they are derived
            // from the finished triangles.
            CalculateTrianglesNormal(box, true);
            result.vertDataPerPolygon = box;
            return result;
            #endregion
        }
        /// <summary>
        /// Builds a closed cylinder around center whose top and bottom edges are rounded with
        /// cornerRadius. A 2D profile in the XY plane is swept around the Y axis in sectorCount
        /// steps. Consecutive copies of the profile are joined by cap triangles, arc quads and a
        /// straight side quad.
        /// </summary>
        public override Arction.RenderingEngine.DrawData MakeRoundedCylinderDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount, SharpDX.Vector3 center, ColorRD color)
        {
            int colorhex = color.ToArgb();
            // cornerRadius is clamped first to radius and then to half the height; e.g. radius 1,
            // height 1 and cornerRadius 0.8 end at 0.5.
            if (radius < cornerRadius)
            {
                cornerRadius = radius;
            }
            // Each rounded corner gets at least one step, so every arc has distinct start and end
            // points.
            if (roundCount < 1) roundCount = 1;
            float heightStart = center.Y - height / 2;
            float heightEnd = center.Y + height / 2;
            if ((heightEnd - heightStart) / 2 < cornerRadius)
            {
                cornerRadius = (heightEnd - heightStart) / 2;
            }
            // These are the centre heights of the lower and upper corner arcs.
            float circleSectHeightA = (float)(heightStart + cornerRadius);
            float circleSectHeightB = (float)(heightEnd - cornerRadius);
            float xConstant = center.X;
            float zConstant = center.Z;
            // Angle per sector, 2π / sectorCount; e.g. 8 sectors give π/4.
            double circleSec = Math.PI / sectorCount * 2;

            // Angle per arc step. Each corner covers a quarter turn, so roundCount 2 gives π/4.
            double circleAlpha = (Math.PI / roundCount) / 2;

            // Profile layout: p[0] is the bottom centre on the axis, p[1..roundCount+1] the lower
            // arc, p[roundCount+2..2*roundCount+2] the upper arc, and p[2*roundCount+3] the top
            // centre. E.g. roundCount 2 gives 8 points.
            int pointCount = 1 + (roundCount + 1) * 2 + 1;
            SharpDX.Vector3[] p = new SharpDX.Vector3[pointCount];
            p[0] = new SharpDX.Vector3(0, heightStart, 0);
            p[pointCount - 1] = new SharpDX.Vector3(0, heightEnd, 0);
            float px = 0, py = 0;
            int pi = 1;
            // The lower arc starts at 1.5π, straight down, giving (radius - cornerRadius,
            // heightStart). It sweeps a quarter turn to the outer point (radius,
            // circleSectHeightA).
            double x = 1.5 * Math.PI;

            for (int i = 0; i < roundCount + 1; i++)
            {
                // The last step uses exactly 0 instead of the accumulated 1.5π + π/2, so cosine
                // and sine give exactly 1 and 0 and the arc ends precisely on the vertical side.
                if (i == roundCount)
                {
                    x = 0;
                }
                px = radius - cornerRadius + ((float)Math.Cos(x) * cornerRadius);
                py = circleSectHeightA + ((float)Math.Sin(x) * cornerRadius);
                p[pi++] = new SharpDX.Vector3(px, py, 0);
                x += circleAlpha;
            }
            // The upper arc runs from angle 0, the outer point at circleSectHeightB, to π/2,
            // ending at (radius - cornerRadius, heightEnd); e.g. roundCount 2 uses 0, π/4 and π/2.
            // The final angle is again set exactly.
            x = 0;
            for (int i = 0; i < roundCount + 1; i++)
            {
                if (i == roundCount)
                {
                    x = Math.PI / 2;
                }
                px = radius - cornerRadius + ((float)Math.Cos(x) * cornerRadius);
                py = circleSectHeightB + ((float)Math.Sin(x) * cornerRadius);
                p[pi++] = new SharpDX.Vector3(px, py, 0);
                x += circleAlpha;
            }

            // points starts as the profile rotated by 0 and then becomes each sector's
            // rotatedPoints in turn, so neighbouring sectors share identical edge vertices.
            double angle = 0;
            SharpDX.Vector3[] rotatedPoints = null;
            SharpDX.Matrix rotater = SharpDX.Matrix.RotationY((float)angle);
            SharpDX.Vector3[] points = new SharpDX.Vector3[p.Length];
            // Array, TransformMatrix, ResultBuffer
            SharpDX.Vector3.TransformCoordinate(p, ref rotater, points);
            // Per sector: 3 vertices for the bottom cap, 6 per lower arc step, 6 for the straight
            // side, 6 per upper arc step and 3 for the top cap, i.e. 12 * roundCount + 12. E.g. 8
            // sectors with roundCount 2 give 288 vertices.
            DrawData.vertexdata3dPerPolygon[] cylinder = new DrawData.vertexdata3dPerPolygon[sectorCount * (roundCount * 2 * 6 + 6 + 6)];
            int ov = 0;
            for (int i = 0; i < sectorCount; i++)
            {
                // Each sector rotates the original profile p by the absolute angle rather than
                // rotating the previous copy, so rounding errors do not build up from sector to
                // sector.
                rotater = SharpDX.Matrix.RotationY((float)(angle + circleSec));
                rotatedPoints = new SharpDX.Vector3[p.Length];
                SharpDX.Vector3.TransformCoordinate(p, ref rotater, rotatedPoints);

                // Bottom cap triangle from the axis point to the first arc point on both sector
                // edges. xConstant and zConstant move the profile from the Y axis to center, while
                // Y is already absolute.
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[0].X + xConstant, points[0].Y, points[0].Z + zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[1].X + xConstant, rotatedPoints[1].Y, rotatedPoints[1].Z + zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[1].X + xConstant, points[1].Y, points[1].Z + zConstant, 0, 0, 0, colorhex);

                int pj = 0;
                // Lower arc quads between profile points j+1 and j+2, each split into two
                // triangles across the current and the rotated edge.
                for (int j = 0; j < roundCount; j++)
                {
                    pj = j + 1;
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj].X + xConstant, points[pj].Y, points[pj].Z + zConstant, 0, 0, 0, colorhex);
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[pj].X + xConstant, rotatedPoints[pj].Y, rotatedPoints[pj].Z + zConstant, 0, 0, 0, colorhex);
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj + 1].X + xConstant, points[pj + 1].Y, points[pj + 1].Z + zConstant, 0, 0, 0, colorhex);
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj + 1].X + xConstant, points[pj + 1].Y, points[pj + 1].Z + zConstant, 0, 0, 0, colorhex);
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[pj].X + xConstant, rotatedPoints[pj].Y, rotatedPoints[pj].Z + zConstant, 0, 0, 0, colorhex);
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[pj + 1].X + xConstant, rotatedPoints[pj + 1].Y, rotatedPoints[pj + 1].Z + zConstant, 0, 0, 0, colorhex);
                }
                // After the loop, pj is roundCount, so this quad joins the lower arc's outer point
                // p[roundCount+1] to the upper arc's first point p[roundCount+2]. This quad is the
                // straight side wall.
                pj++;
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj].X + xConstant, points[pj].Y, points[pj].Z + zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[pj].X + xConstant, rotatedPoints[pj].Y, rotatedPoints[pj].Z + zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj + 1].X + xConstant, points[pj + 1].Y, points[pj + 1].Z + zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj + 1].X + xConstant, points[pj + 1].Y, points[pj + 1].Z + zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[pj].X + xConstant, rotatedPoints[pj].Y, rotatedPoints[pj].Z + zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[pj + 1].X + xConstant, rotatedPoints[pj + 1].Y, rotatedPoints[pj + 1].Z + zConstant, 0, 0, 0, colorhex);
                // Upper arc quads, stepping pj from roundCount+2 so the last quad ends at
                // p[2*roundCount+2].
                for (int j = 0; j < roundCount; j++)
                {
                    pj++;
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj].X + xConstant, points[pj].Y, points[pj].Z + zConstant, 0, 0, 0, colorhex);
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[pj].X + xConstant, rotatedPoints[pj].Y, rotatedPoints[pj].Z + zConstant, 0, 0, 0, colorhex);
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj + 1].X + xConstant, points[pj + 1].Y, points[pj + 1].Z + zConstant, 0, 0, 0, colorhex);
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj + 1].X + xConstant, points[pj + 1].Y, points[pj + 1].Z + zConstant, 0, 0, 0, colorhex);
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[pj].X + xConstant, rotatedPoints[pj].Y, rotatedPoints[pj].Z + zConstant, 0, 0, 0, colorhex);
                    cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[pj + 1].X + xConstant, rotatedPoints[pj + 1].Y, rotatedPoints[pj + 1].Z + zConstant, 0, 0, 0, colorhex);
                }
                // pj is now 2*roundCount+2, the last upper arc point, and pj+1 is the top centre,
                // which closes the top cap.
                pj++;
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj + 1].X + xConstant, points[pj + 1].Y, points[pj + 1].Z + zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(points[pj].X + xConstant, points[pj].Y, points[pj].Z + zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(rotatedPoints[pj].X + xConstant, rotatedPoints[pj].Y, rotatedPoints[pj].Z + zConstant, 0, 0, 0, colorhex);

                // The rotated edge becomes the starting edge of the next sector.
                points = rotatedPoints;
                angle += circleSec;
            }

            DrawData drawdata = new DrawData(this);
            drawdata.DrawType = DrawDataType3D.PerPolygon3D;
            drawdata.vertDataPerPolygon = cylinder;
            CalculateTrianglesNormal(drawdata.vertDataPerPolygon, true);
            return drawdata;
        }
        /// <summary>
        /// Builds a closed cylinder around center with sectorCount segments. Each sector
        /// contributes 12 vertices: two side triangles, one top cap triangle and one bottom cap
        /// triangle. Angles use sine for X and cosine for Z, so angle 0 lies at +Z from the centre.
        /// </summary>
        public override Arction.RenderingEngine.DrawData MakeCylinderDrawData3D(float radius, float height, int sectorCount, SharpDX.Vector3 center, ColorRD color)
        {
            int colorhex = color.ToArgb();
            float heightStart = center.Y - height / 2f;
            float heightEnd = center.Y + height / 2f;
            float xConstant = center.X;
            float zConstant = center.Z;
            // E.g. sectorCount 4 gives π/2, so sector 0 runs from (cx, cz + r) to (cx + r, cz).
            double circleSec = Math.PI / sectorCount * 2.0;
            int len = sectorCount * 12;
            DrawData.vertexdata3dPerPolygon[] cylinder = new DrawData.vertexdata3dPerPolygon[len];
            
            // Each iteration writes only its own slice, starting at sect * 12, so sectors can be
            // filled in parallel without overlapping.
            Parallel.For(0, sectorCount, ParallelSettings.Options, (sect) =>
            {
                float px1 = (float)(xConstant + radius * Math.Sin(circleSec * sect));
                float pz1 = (float)(zConstant + radius * Math.Cos(circleSec * sect));
                float px2 = (float)(xConstant + radius * Math.Sin(circleSec * (sect + 1.0)));
                float pz2 = (float)(zConstant + radius * Math.Cos(circleSec * (sect + 1.0)));

                int ov = sect * 12;

                // Side quad between the sector's two edge angles, written as two triangles
                // spanning heightStart to heightEnd.
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(px1, heightStart, pz1, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(px2, heightEnd, pz2, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(px1, heightEnd, pz1, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(px2, heightStart, pz2, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(px2, heightEnd, pz2, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(px1, heightStart, pz1, 0, 0, 0, colorhex);

                // Top cap triangle fanning out from the axis point at heightEnd.
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(px1, heightEnd, pz1, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(xConstant, heightEnd, zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(px2, heightEnd, pz2, 0, 0, 0, colorhex);

                // Bottom cap triangle at heightStart. Its rim points are in the reverse order of
                // the top cap, so the two caps are wound oppositely.
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(px2, heightStart, pz2, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(xConstant, heightStart, zConstant, 0, 0, 0, colorhex);
                cylinder[ov++] = new DrawData.vertexdata3dPerPolygon(px1, heightStart, pz1, 0, 0, 0, colorhex);
            });

            DrawData drawdata = new DrawData(this);
            drawdata.DrawType = DrawDataType3D.PerPolygon3D;
            drawdata.vertDataPerPolygon = cylinder;
            CalculateTrianglesNormal(drawdata.vertDataPerPolygon, true);
            return drawdata;
        }
        /// <summary>
        /// Builds the sector geometry around the origin with 6 vertices per sector, then moves
        /// every vertex through TransformMatrix. Normals are computed only after the transform, so
        /// they follow the placed geometry.
        /// </summary>
        public override Arction.RenderingEngine.DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, SharpDX.Matrix TransformMatrix, ColorRD color)
        {
            // Geometry is built at the origin; all placement comes from TransformMatrix.
            SharpDX.Vector3 center = new SharpDX.Vector3(0, 0, 0);
            int colorhex = color.ToArgb();
            float heightStart = center.Y - height / 2f;
            float heightEnd = center.Y + height / 2f;
            float xConstant = center.X;
            float zConstant = center.Z;
            double circleSec = Math.PI / sectorCount * 2.0;

            int n = sectorCount * 6;
            DrawData.vertexdata3dPerPolygon[] cone = new DrawData.vertexdata3dPerPolygon[n];

            Parallel.For(0, sectorCount, ParallelSettings.Options, (i) =>
            {
                float n1 = (float)(xConstant + radius * Math.Sin(circleSec * i));
                float n2 = (float)(zConstant + radius * Math.Cos(circleSec * i));
                float n3 = (float)(xConstant + radius * Math.Sin(circleSec * (i + 1.0)));
                float n4 = (float)(zConstant + radius * Math.Cos(circleSec * (i + 1.0)));

                // First triangle: the rim point at heightStart, the axis point at heightEnd, and
                // the same rim angle at heightEnd. Second triangle: the next rim angle at both
                // heights plus the current rim point at heightStart.
                cone[i * 6].vertex = new SharpDX.Vector3(n1, heightStart, n2);
                cone[i * 6].colorHex = colorhex;
                cone[i * 6 + 1].vertex = new SharpDX.Vector3(xConstant, heightEnd, zConstant);
                cone[i * 6 + 1].colorHex = colorhex;
                cone[i * 6 + 2].vertex = new SharpDX.Vector3(n1, heightEnd, n2);
                cone[i * 6 + 2].colorHex = colorhex;
                cone[i * 6 + 3].vertex = new SharpDX.Vector3(n3, heightStart, n4);
                cone[i * 6 + 3].colorHex = colorhex;
                cone[i * 6 + 4].vertex = new SharpDX.Vector3(n3, heightEnd, n4);
                cone[i * 6 + 4].colorHex = colorhex;
                cone[i * 6 + 5].vertex = new SharpDX.Vector3(n1, heightStart, n2);
                cone[i * 6 + 5].colorHex = colorhex;
            });

            // The transform runs sequentially after the parallel fill. TransformCoordinate applies
            // the full matrix, including the divide by w, to every vertex.
            SharpDX.Vector3 res2;
            for (int i = 0; i < n; i++)
            {
                SharpDX.Vector3.TransformCoordinate(ref cone[i].vertex, ref TransformMatrix, out res2);
                cone[i].vertex.X = res2.X;
                cone[i].vertex.Y = res2.Y;
                cone[i].vertex.Z = res2.Z;
            }

            DrawData drawdata = new DrawData(this);
            drawdata.DrawType = DrawDataType3D.PerPolygon3D;
            drawdata.vertDataPerPolygon = cone;
            CalculateTrianglesNormal(drawdata.vertDataPerPolygon, true);
            return drawdata;
        }
        /// <summary>
        /// Same per-sector layout as the matrix overload, but placed directly at center instead of
        /// transformed; reversed chooses the vertex order.
        /// </summary>
        public override Arction.RenderingEngine.DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, SharpDX.Vector3 center, ColorRD color, bool reversed)
        {
            int colorhex = color.ToArgb();
            float heightStart = center.Y - height / 2f;
            float heightEnd = center.Y + height / 2f;
            float xConstant = center.X;
            float zConstant = center.Z;
            double circleSec = Math.PI / sectorCount * 2.0;
            int len = sectorCount * 6;
            DrawData.vertexdata3dPerPolygon[] cone = new DrawData.vertexdata3dPerPolygon[len];

            Parallel.For(0, sectorCount, ParallelSettings.Options, (i) =>
            {
                float xL1 = (float)(xConstant + radius * Math.Sin(circleSec * i));
                float yL1 = (float)(zConstant + radius * Math.Cos(circleSec * i));
                float xL2 = (float)(xConstant + radius * Math.Sin(circleSec * (i + 1.0)));
                float yL2 = (float)(zConstant + radius * Math.Cos(circleSec * (i + 1.0)));

                // reversed uses the same order as the matrix overload. The non-reversed order
                // swaps the last two vertices of each triangle, giving both triangles the opposite
                // winding.
                if (reversed)
                {
                    cone[i * 6].vertex = new SharpDX.Vector3(xL1, heightStart, yL1);
                    cone[i * 6 + 1].vertex = new SharpDX.Vector3(xConstant, heightEnd, zConstant);
                    cone[i * 6 + 2].vertex = new SharpDX.Vector3(xL1, heightEnd, yL1);
                    cone[i * 6 + 3].vertex = new SharpDX.Vector3(xL2, heightStart, yL2);
                    cone[i * 6 + 4].vertex = new SharpDX.Vector3(xL2, heightEnd, yL2);
                    cone[i * 6 + 5].vertex = new SharpDX.Vector3(xL1, heightStart, yL1);
                }
                else
                {
                    cone[i * 6].vertex = new SharpDX.Vector3(xL1, heightStart, yL1);
                    cone[i * 6 + 1].vertex = new SharpDX.Vector3(xL1, heightEnd, yL1);
                    cone[i * 6 + 2].vertex = new SharpDX.Vector3(xConstant, heightEnd, zConstant);
                    cone[i * 6 + 3].vertex = new SharpDX.Vector3(xL2, heightStart, yL2);
                    cone[i * 6 + 4].vertex = new SharpDX.Vector3(xL1, heightStart, yL1);
                    cone[i * 6 + 5].vertex = new SharpDX.Vector3(xL2, heightEnd, yL2);
                }
                // Colour is set after the branch because it is the same for both vertex orders.
                cone[i * 6].colorHex = colorhex;
                cone[i * 6 + 1].colorHex = colorhex;
                cone[i * 6 + 2].colorHex = colorhex;
                cone[i * 6 + 3].colorHex = colorhex;
                cone[i * 6 + 4].colorHex = colorhex;
                cone[i * 6 + 5].colorHex = colorhex;
            });

            DrawData drawdata = new DrawData(this);
            drawdata.DrawType = DrawDataType3D.PerPolygon3D;
            drawdata.vertDataPerPolygon = cone;
            // Normals are computed from whichever vertex order the reversed flag selected.
            CalculateTrianglesNormal(drawdata.vertDataPerPolygon, true);
            return drawdata;
        }

    }
}

// The 3D members that 006's engine base declares abstract and the engine's files leave out, written on the engine's
// own builders: points (the point fillers), surfaces (the surface grid and color row builders, the row scroll of
// InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData), wireframes, contour lines, waterfalls, the zoom box, and
// the transforms of 3D draw data.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;
using Matrix = SharpDX.Matrix;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11
    {
        #region Points

        public override DrawData MakePointDrawData3D(PointFloat3DWithIndex[] coordsW, ColorRD color, int count)
        {
            if (coordsW == null || count <= 0)
                return null;
            UniformColorPointFiller filler = new UniformColorPointFiller { Points = coordsW, Color = color.ToArgb(), Vertices = new Vector3ColorInt[Math.Min(count, coordsW.Length)] };
            Parallel.For(0, filler.Vertices.Length, ParallelSettings.Options, filler.FillVertex);
            return PointListOf(filler.Vertices);
        }

        public override DrawData MakePointDrawData3D(PointFloat3DWithIndex[] coordsW, ColorRD[] aColor, int count)
        {
            if (coordsW == null || aColor == null || count <= 0)
                return null;
            ColoredPointFiller filler = new ColoredPointFiller { Points = coordsW, Colors = aColor, Vertices = new Vector3ColorInt[Math.Min(count, Math.Min(coordsW.Length, aColor.Length))] };
            Parallel.For(0, filler.Vertices.Length, ParallelSettings.Options, filler.FillVertex);
            return PointListOf(filler.Vertices);
        }

        private DrawData PointListOf(Vector3ColorInt[] vertices)
        {
            DrawData11 dd = new DrawData11(this) { m_vector3ColorVertices = vertices, m_topology = PrimitiveTopology.PointList };
            dd.UpdateDataInfo();
            return dd;
        }

        #endregion

        #region Surfaces

        /// <summary>
        /// A surface grid of iVertexCols x iVertexRows points (the columns' coordinate arrays) as an indexed triangle list,
        /// two triangles a cell: paletted by value, the vertices carry the values for the palette (m_normalVertices);
        /// otherwise their colors (the surface points' colors, or the base color) as extended vertices the row scroll
        /// moves. Normals point up on the primary side unless lighting is suppressed. A bitmap fill adds the image as the
        /// surface's texture.
        /// </summary>
        public override void MakeSurfaceSeriesDrawData3D(ref DrawData dd, ref DrawData ddSurfaceCache, SurfaceFillStyle m_fillStyle, int iVertexCount,
            ColorRD m_baseColor, IBitmapData image, int imageAlpha, bool bitmapFlipH, bool bitmapFlipV, int iVertexCols, int iVertexRows,
            ref Vector3[][] aGridCoordsW, ref int[] aSurfacePointColors, Vector2[][] aTextureVectors, int iTriangleCount, bool bUseVertexBuffers,
            ref int m_iCacheSurfaceSizeX, ref int m_iCacheSurfaceSizeZ, ref int m_iSizeX, ref int m_iSizeZ, bool m_bPrimarySurfaceSideLit,
            bool m_zAxism_bReversed, bool m_bSuppressLighting, bool bUseIndexedTriangleList, bool bIsSmoothShading, ref object m_vbStaticSurface,
            ref object m_ibStaticSurface, ref DrawDataType3D m_staticSurfaceDrawDataType, float[,] values)
        {
            if (aGridCoordsW == null || iVertexCols < 2 || iVertexRows < 2)
            {
                DrawData.DisposeAndNull(ref dd);
                return;
            }
            DrawDataLocal data = dd as DrawDataLocal;
            if (data == null)
            {
                DrawData.DisposeAndNull(ref dd);
                dd = data = new DrawDataLocal(this);
            }
            int cells = (iVertexCols - 1) * (iVertexRows - 1) * 6;
            SurfaceGridBuilder grid = new SurfaceGridBuilder
            {
                CellCountX = iVertexCols - 1, CellCountZ = iVertexRows - 1, ColumnCount = iVertexCols, Data = data, Values = values, Positions = aGridCoordsW,
                ComputeNormals = !m_bSuppressLighting, Engine = this, NormalLength = m_bPrimarySurfaceSideLit != m_zAxism_bReversed ? 1f : -1f,
                IndicesReady = data.indices != null && data.indices.Length == cells, UseColors = aSurfacePointColors != null
            };
            if (!grid.IndicesReady)
                data.indices = new uint[cells];
            grid.Indices = data.indices;
            int vertexCount = iVertexCols * iVertexRows;
            data.verticesEx = null;
            data.m_normalVertices = null;
            if (m_fillStyle == SurfaceFillStyle.PalettedByValue && values != null)
            {
                data.m_normalVertices = new tgkxr[vertexCount];
                Parallel.For(0, iVertexRows, ParallelSettings.Options, grid.FillValueRow);
                m_staticSurfaceDrawDataType = DrawDataType3D.TriangleListPrimitivesValue;
            }
            else
            {
                data.m_vector4ColorVertices = new tgkxq[vertexCount];
                SurfaceColorRowBuilder rows = new SurfaceColorRowBuilder { Colors = aSurfacePointColors, Grid = grid };
                Parallel.For(0, iVertexRows, ParallelSettings.Options, rows.FillRow);
                for (int i = 0; !grid.UseColors && i < vertexCount; i++)
                    data.m_vector4ColorVertices[i].iidqu = m_baseColor.ToArgb();
                data.verticesEx = Reinterpret<tgkxq, VertexBufferExtended>(data.m_vector4ColorVertices);
                data.m_vector4ColorVertices = null;
                m_staticSurfaceDrawDataType = DrawDataType3D.TriangleListPrimitives;
            }
            data.InputTopology = PrimitiveTopology.TriangleList;
            if (image != null && (m_fillStyle == SurfaceFillStyle.Bitmap || m_fillStyle == SurfaceFillStyle.Photo) && data.m_textureSlot < 0)
                data.m_textureSlot = CreateTexture(image, imageAlpha);
            m_iSizeX = m_iCacheSurfaceSizeX = iVertexCols;
            m_iSizeZ = m_iCacheSurfaceSizeZ = iVertexRows;
            data.MarkVertexDataDirty();
        }

        /// <summary>A new row of the surface: the rows scroll back and the new Y coordinates come in (InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData).</summary>
        public override void UpdateSurfaceGridSeries3DDrawData(ref DrawData sourceData, ref DrawData surface, ref DrawData surfaceCache, ref object vbStaticSurface,
            ref object ibStaticSurface, ref float[] aCoordsWY, ref DrawDataType3D drawDataType, ref float[,] aSurfaceData, int iColCount, int iRowCount,
            int iNewDataCopyCount, bool m_bSuppressLighting, bool bOppositeNormals, bool bUseVertexBuffers, bool bUseExistingIndexBuffers)
        {
            if (surface == null)
                return;
            InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData(surface, iColCount, iRowCount, iNewDataCopyCount, m_bSuppressLighting, bOppositeNormals, ref aCoordsWY);
            surface.MarkVertexDataDirty();
        }

        /// <summary>The surface's values (for the palette) from the data (or the fast value arrays), laid out columns first or rows first.</summary>
        public override void UpdateValueFieldsInVertexBuffer(object data, int sizeX, int sizeY, bool columnsFirst, ref double[][] aFastValuesData, ref float[,] aData)
        {
            DrawData11 dd = data as DrawData11;
            if (dd == null || dd.m_normalVertices == null)
                return;
            for (int x = 0; x < sizeX; x++)
                for (int y = 0; y < sizeY; y++)
                {
                    int index = columnsFirst ? x * sizeY + y : y * sizeX + x;
                    if (index < dd.m_normalVertices.Length)
                        dd.m_normalVertices[index].hppba = aFastValuesData != null ? (float)aFastValuesData[x][y] : aData[x, y];
                }
            dd.MarkVertexDataDirty();
        }

        /// <summary>
        /// The surface's wireframe: lines along the rows and the columns of the grid, moved by the offset, in the line color
        /// or the surface points' colors (or, with value colors, carrying the values), patterned as asked.
        /// </summary>
        public override void MakeSurfaceSeriesWireFrameDrawData3D(int iVertexCols, int iVertexRows, ref DrawData ddWireframe, ref Vector3[][] aGridCoordsW,
            ref int[] aSurfacePointColors, LineOptimization lineOptimization, int iLineColor, float lineWidth, LinePattern linePattern, int linePatternScale,
            Vector3 vWireframeOffset, bool bWireframeSourcePointColors, bool bWireframeValuePointColors, float[,] values)
        {
            DrawData.DisposeAndNull(ref ddWireframe);
            if (aGridCoordsW == null || iVertexCols < 1 || iVertexRows < 1)
                return;
            List<Vector3> points = new List<Vector3>();
            List<int> colors = new List<int>();
            List<float> lineValues = new List<float>();
            for (int row = 0; row < iVertexRows; row++)
                for (int column = 0; column < iVertexCols; column++)
                    foreach (int[] next in new[] { new[] { column + 1, row }, new[] { column, row + 1 } })
                    {
                        if (next[0] >= iVertexCols || next[1] >= iVertexRows)
                            continue;
                        foreach (int[] end in new[] { new[] { column, row }, next })
                        {
                            points.Add(aGridCoordsW[end[0]][end[1]] + vWireframeOffset);
                            colors.Add(bWireframeSourcePointColors && aSurfacePointColors != null ? aSurfacePointColors[end[0] + end[1] * iVertexCols] : iLineColor);
                            lineValues.Add(values != null ? values[end[0], end[1]] : 0);
                        }
                    }
            DrawDataCommon dd = new DrawDataCommon(this);
            if (bWireframeValuePointColors && values != null)
            {
                dd.ValueVertices = new VertexTypePositionNormalValue[points.Count];
                for (int i = 0; i < points.Count; i++)
                    dd.ValueVertices[i] = new VertexTypePositionNormalValue { Position = points[i], Value = lineValues[i] };
                dd.PrimitiveTypeEx = PrimitiveTopology.LineList;
                dd.VerticesCount = points.Count;
                dd.IndicesCount = 28;
                dd.MarkVertexDataDirty();
            }
            else
            {
                Vector3[] coords = points.ToArray();
                if (linePattern == LinePattern.Solid || linePattern == LinePattern.EMPTY)
                    SetHairLineVertices(dd, Array.ConvertAll(coords, p => new Vector3ColorInt(p, 0)));
                else
                    MakePatternedLineStrip(ref dd, ref coords, colors.ToArray(), linePattern, linePatternScale, true);
                for (int i = 0; (linePattern == LinePattern.Solid || linePattern == LinePattern.EMPTY) && i < dd.ColorVertices.Length; i++)
                    dd.ColorVertices[i].Color = colors[i];
            }
            dd.m_lineWidth = lineWidth;
            ddWireframe = dd;
        }

        /// <summary>The contour lines: each route as a line of its points, moved by the offset, in the step line color.</summary>
        public override void MakeSurfaceSeriesContourLineDrawData3D(ref DrawData dd, int lineCount, List<Vector3[]> listRouteVectors, int stepLineColor,
            double contourLineWidth, Vector3 wireframeOffset, double dLineWidthInWorldCoords = 0)
        {
            DrawData.DisposeAndNull(ref dd);
            if (listRouteVectors == null)
                return;
            List<Vector3ColorInt> vertices = new List<Vector3ColorInt>();
            foreach (Vector3[] route in listRouteVectors)
                for (int i = 0; route != null && i + 1 < route.Length; i++)
                {
                    vertices.Add(new Vector3ColorInt(route[i] + wireframeOffset, stepLineColor));
                    vertices.Add(new Vector3ColorInt(route[i + 1] + wireframeOffset, stepLineColor));
                }
            DrawDataCommon lines = new DrawDataCommon(this);
            SetHairLineVertices(lines, vertices.ToArray());
            lines.m_lineWidth = (float)contourLineWidth;
            dd = lines;
        }

        /// <summary>
        /// A waterfall: each row a ribbon from its base (the base grid) up to its points, colored by the points (or the
        /// base color), with normals unless lighting is suppressed; its wireframe the line along each row's points.
        /// </summary>
        public override void MakeWaterfallSeriesDrawData3D(ref DrawData dd, ref DrawData ddSurfaceCache, ref DrawData ddWireframe, SurfaceFillStyle m_fillStyle,
            WaterfallWireframeType wireframeType, bool isRegularWireframeStyle, bool isWireframeSourcePointColoring, int wireframeColor, float wireframeWidth,
            LinePattern wireframeLinePattern, int wireframeLinePatternScale, Vector3 wireframeOffset, LineOptimization wireframeLineOptimization, int iVertexCols,
            int iVertexRows, ref Vector3[][] aGridCoordsW, ref Vector3[][] aBaseGridCoordsW, ref PointDouble3DColored[,] aPoints, double baseLevel, ColorRD baseColor,
            bool m_bPrimarySurfaceSideLit, bool m_bSuppressLighting, ref object m_vbStaticSurface, ref object m_ibStaticSurface, ref DrawDataType3D m_staticSurfaceDrawDataType)
        {
            DrawData.DisposeAndNull(ref dd);
            DrawData.DisposeAndNull(ref ddWireframe);
            if (aGridCoordsW == null || aBaseGridCoordsW == null || iVertexCols < 2 || iVertexRows < 1)
                return;
            bool pointColors = aPoints != null && m_fillStyle == SurfaceFillStyle.FromSurfacePoints;
            List<VertexBufferExtended> ribbons = new List<VertexBufferExtended>();
            List<Vector3> wire = new List<Vector3>();
            for (int row = 0; row < iVertexRows; row++)
                for (int column = 0; column + 1 < iVertexCols; column++)
                {
                    int[] corner = { column, column + 1, column, column + 1, column + 1, column };
                    bool[] top = { true, true, false, true, false, false };
                    for (int i = 0; i < 6; i++)
                    {
                        Vector3 position = top[i] ? aGridCoordsW[corner[i]][row] : aBaseGridCoordsW[corner[i]][row];
                        int color = pointColors ? aPoints[corner[i], row].Color : baseColor.ToArgb();
                        ribbons.Add(new VertexBufferExtended { Position = position, Color = color });
                    }
                    wire.Add(aGridCoordsW[column][row] + wireframeOffset);
                    wire.Add(aGridCoordsW[column + 1][row] + wireframeOffset);
                }
            DrawDataLocal data = new DrawDataLocal(this) { verticesEx = ribbons.ToArray(), InputTopology = PrimitiveTopology.TriangleList };
            if (!m_bSuppressLighting)
                ComputeFacetNormals(data.verticesEx, !m_bPrimarySurfaceSideLit, true);
            dd = data;
            m_staticSurfaceDrawDataType = DrawDataType3D.TriangleListPrimitives;
            if (wireframeType == WaterfallWireframeType.None)
                return;
            DrawDataCommon lines = new DrawDataCommon(this);
            Vector3[] coords = wire.ToArray();
            MakePatternedLineStrip(ref lines, ref coords, wireframeColor, wireframeLinePattern == LinePattern.EMPTY ? LinePattern.Solid : wireframeLinePattern, wireframeLinePatternScale, true);
            lines.m_lineWidth = wireframeWidth;
            ddWireframe = lines;
        }

        #endregion

        #region Zoom box and transforms

        /// <summary>
        /// The 3D zoom box between the two corners: its faces in the color (dd) and, for the edge styles, its twelve edges
        /// in the edge color and pattern (ddEdge), with the zoom-out cross over the face of the plane when asked.
        /// </summary>
        public override void Create3DBoxTube(ref DrawData dd, ref DrawData ddEdge, ZoomBoxStyle style, bool showZoomOutCross, Vector3 frontTopLeft,
            Vector3 backBottomRight, int color, LinePattern linePattern, int patternScale, LineAntialias lineAA, int colorEdge, Plane3D plane)
        {
            DrawData.DisposeAndNull(ref dd);
            DrawData.DisposeAndNull(ref ddEdge);
            Vector3 a = frontTopLeft, b = backBottomRight;
            Vector3[] c = { new Vector3(a.X, a.Y, a.Z), new Vector3(b.X, a.Y, a.Z), new Vector3(b.X, b.Y, a.Z), new Vector3(a.X, b.Y, a.Z),
                new Vector3(a.X, a.Y, b.Z), new Vector3(b.X, a.Y, b.Z), new Vector3(b.X, b.Y, b.Z), new Vector3(a.X, b.Y, b.Z) };
            int[][] faces = { new[] { 0, 1, 2, 3 }, new[] { 5, 4, 7, 6 }, new[] { 4, 0, 3, 7 }, new[] { 1, 5, 6, 2 }, new[] { 4, 5, 1, 0 }, new[] { 3, 2, 6, 7 } };
            List<Vector3ColorInt> triangles = new List<Vector3ColorInt>();
            foreach (int[] face in faces)
                foreach (int corner in new[] { face[0], face[1], face[2], face[0], face[2], face[3] })
                    triangles.Add(new Vector3ColorInt(c[corner], color));
            DrawDataCommon box = new DrawDataCommon(this);
            SetHairLineVertices(box, triangles.ToArray());
            box.PrimitiveTypeEx = PrimitiveTopology.TriangleList;
            dd = box;
            if (style == ZoomBoxStyle.None)
                return;
            List<Vector3> edges = new List<Vector3>();
            foreach (int[] edge in new[] { new[] { 0, 1 }, new[] { 1, 2 }, new[] { 2, 3 }, new[] { 3, 0 }, new[] { 4, 5 }, new[] { 5, 6 }, new[] { 6, 7 }, new[] { 7, 4 },
                new[] { 0, 4 }, new[] { 1, 5 }, new[] { 2, 6 }, new[] { 3, 7 } })
                edges.AddRange(new[] { c[edge[0]], c[edge[1]] });
            if (showZoomOutCross)
            {
                int[] face = plane == Plane3D.XY ? faces[0] : plane == Plane3D.XZ ? faces[4] : faces[2];
                edges.AddRange(new[] { c[face[0]], c[face[2]], c[face[1]], c[face[3]] });
            }
            DrawDataCommon lines = new DrawDataCommon(this);
            Vector3[] coords = edges.ToArray();
            MakePatternedLineStrip(ref lines, ref coords, colorEdge, linePattern == LinePattern.EMPTY ? LinePattern.Solid : linePattern, patternScale, true);
            ddEdge = lines;
        }

        /// <summary>The draw data's 3D positions transformed by the matrix (<see cref="TransformDrawData3D"/>).</summary>
        public override void Transform3DDrawDataPositions(DrawData mesh, ref Matrix scaling)
        {
            TransformDrawData3D(mesh, ref scaling);
            mesh?.MarkVertexDataDirty();
        }

        /// <summary>The positions of a 3D polygon in world coordinates, for picking it: textured ones into the first array, the others into the second.</summary>
        public override void UpdatePolygon3DMousePoints(DrawData m_dd, ref Matrix worldTransform, ref Vector3[] m_aV3NormalTextured, ref Vector3[] m_aV3NormalNonTextured)
        {
            DrawDataD3D11 dd = m_dd as DrawDataD3D11;
            if (dd == null)
                return;
            Matrix world = worldTransform;
            if (dd.m_pTexturedPoints3D != null)
                m_aV3NormalTextured = Array.ConvertAll(dd.m_pTexturedPoints3D, v => Vector3.TransformCoordinate(v.m_V, world));
            if (dd.m_pVertexColors3D != null)
                m_aV3NormalNonTextured = Array.ConvertAll(dd.m_pVertexColors3D, v => Vector3.TransformCoordinate(v.m_coord, world));
        }

        #endregion
    }
}

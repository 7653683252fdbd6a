/*
 * Builds Direct3D 9 draw data for the engine. Loaded mesh chains become vertex and index arrays,
 * and boxes, zoom box tubes, spheres and cylinders are generated as indexed triangle lists.
 * UpdateMeshDrawData walks a mesh chain through Next and replaces each mesh's DrawData, using
 * positions, colors, normals and UVs from the root mesh's ObjectFileData. UpdateMeshBitmap needs
 * that DrawData to exist, and UpdateMeshColors reruns the builder. The primitive builders fill
 * DrawVertex3D arrays with explicit normals and choose 16-bit or 32-bit indices from swulm.
 */
using System;
using System.Collections.Generic;
using SharpDX.Direct3D9;
using System.Drawing;
using System.IO.Compression;
using System.Linq;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

using SharpDX;
using System.ComponentModel.Composition;

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : RenderingEngine.RenderingEngineBase
    {
        #region Draw Data update
        /// <summary>
        /// Rebuilds DrawData for rootMesh and every mesh reached through Next. A mesh with no
        /// texture becomes a colored object; otherwise it becomes a textured one. Triangle meshes
        /// are expanded so each index position gets its own vertex, which lets that vertex carry a
        /// per-face normal.
        /// </summary>
        public override void UpdateMeshDrawData(RenderingEngine.EngineMesh rootMesh)
        {
            RenderingEngine.EngineMesh mesh = rootMesh;
            // ObjectFileData and Clockwise are read from the root only, so every mesh in the chain
            // indexes into the same vertex, normal, color and UV tables and uses the same winding.
            RenderingEngine.ObjectFileDataBase objFileData = rootMesh.ObjectFileData;
            bool cw = rootMesh.Clockwise;
            while (mesh != null)
            {
                // A null texture selects the colored path. A set texture selects the textured path
                // below, which uploads the bitmap and builds UV vertices.
                if (mesh.Material.texture == null) //colored
                {
                    #region colored
                    DrawData3DObject draw = new DrawData3DObject(this);
                    // Used for every vertex when the file carries no per-vertex colors.
                    int defaultColor = mesh.Material.material.Diffuse.ToArgb();
                    // Only TriangleStrip meshes get shaded triangles. Any other mesh type is drawn
                    // as a point list of its indexed vertices.
                    if (mesh.MeshType == MeshType.TriangleStrip)
                    {
                        draw.drawDataType = DrawDataType3D.Triangle;
                        // The triangle loop below steps by three, so VerticeIndex is read as
                        // consecutive triples, one triangle each.
                        int verticeCount = mesh.VerticeIndex.Count;
                        #region indices
                        // Packed meshes also keep an index array copied from VerticeIndex, with
                        // the element type chosen by count: 40000 entries fit ushort, while 70000
                        // need uint. Unpacked meshes clear both arrays and keep only the expanded
                        // vertex data.
                        if (mesh.Packed)
                        {
                            // The count is compared with 65536, so any count below it fits a
                            // 16-bit index.
                            if (verticeCount < Math.Pow(2, (16)))
                            {
                                ushort[] yndices = new ushort[mesh.VerticeIndex.Count];
                                for (int n = 0; n < yndices.Length; ++n)
                                    yndices[n] = (ushort)mesh.VerticeIndex[n];
                                draw.Indices16Bit = yndices;
                            }
                            else
                            {
                                uint[] yndices = new uint[mesh.VerticeIndex.Count];
                                for (int n = 0; n < yndices.Length; ++n)
                                    yndices[n] = (uint)mesh.VerticeIndex[n];
                                draw.Indices32Bit = yndices;
                            }
                        }
                        else
                        {
                            draw.Indices32Bit = null;
                            draw.Indices16Bit = null;
                        }
                        #endregion
                        #region vertices
                        // One output vertex per index position, so a vertex shared by several
                        // triangles is duplicated and can hold a different normal in each.
                        DrawVertex3D[] vertexData = new DrawVertex3D[verticeCount];
                        // Carries the last normal used. The second and third corners of a triangle
                        // reuse it, and a degenerate triangle falls back to it.
                        Vector3 normal = new Vector3();
                        for (int n = 0; n < verticeCount; n += 3)
                        {
                            // First corner of the current triangle, used as the origin of both
                            // edge vectors when a face normal has to be computed.
                            int vertI = mesh.VerticeIndex[n];
                            for (int m = 0; m < 3; m++)
                            {
                                DrawVertex3D v;
                                v = new DrawVertex3D();
                                int n1 = n + m;
                                int vertIndex = mesh.VerticeIndex[n1];
                                v.Position = new Vector3(objFileData.Vertices[vertIndex].X, objFileData.Vertices[vertIndex].Y, objFileData.Vertices[vertIndex].Z);
                                if (objFileData.VerticeColors != null)
                                    v.Color = objFileData.VerticeColors[vertIndex];
                                else
                                    v.Color = defaultColor;

                                //Calculate face normals
                                int normI = int.MaxValue;
                                // The int.MaxValue start value stays when no normal index exists
                                // for this position, so the range test below fails and the
                                // face-normal path is taken.
                                if (mesh.NormalIndex != null && n1 < mesh.NormalIndex.Count)
                                    normI = mesh.NormalIndex[n1];

                                // A file normal is used only if its index lies inside the Normals
                                // table. It is normalized when needed and becomes the carried
                                // normal.
                                if (objFileData.Normals != null && normI < objFileData.Normals.Length)
                                {
                                    v.Normal = objFileData.Normals[normI];
                                    if (!v.Normal.IsNormalized) v.Normal.Normalize();
                                    normal = v.Normal;
                                }
                                else if (m == 0)
                                {
                                    //Calculate new normal
                                    int vertI2 = mesh.VerticeIndex[n + 1];
                                    int vertI3 = mesh.VerticeIndex[n + 2];
                                    // Clockwise winding swaps the order of the two edge vectors,
                                    // which flips the sign of the cross product. Example: corners
                                    // (0,0,0), (1,0,0), (0,1,0) give (0,0,1) with cw and (0,0,-1)
                                    // without.
                                    if (cw)
                                        v.Normal = Vector3.Cross(objFileData.Vertices[vertI] - objFileData.Vertices[vertI2], objFileData.Vertices[vertI] - objFileData.Vertices[vertI3]);
                                    else
                                        v.Normal = Vector3.Cross(objFileData.Vertices[vertI] - objFileData.Vertices[vertI3], objFileData.Vertices[vertI] - objFileData.Vertices[vertI2]);
                                    v.Normal.Normalize();
                                    // Collinear or repeated corners give a zero result, so the
                                    // previous normal is kept instead. For the very first triangle
                                    // that is the zero vector the carried normal started with.
                                    if (v.Normal.X == 0 && v.Normal.Y == 0 && v.Normal.Z == 0)
                                        v.Normal = normal;
                                    normal = v.Normal;
                                }
                                else
                                    v.Normal = normal;
                                vertexData[n1] = v;
                            }
                        }
                        draw.VertexData = vertexData;
                        #endregion
                    }
                    else
                    {
                        // Point list path: one VectorVertex per index, holding position and color
                        // only, with no normals and no index array.
                        draw.drawDataType = DrawDataType3D.PointList;
                        int verticeCount = mesh.VerticeIndex.Count;
                        VectorVertex[] twvData = new VectorVertex[verticeCount];
                        for (int n = 0; n < verticeCount; n++)
                        {
                            VectorVertex v;
                            v = new VectorVertex();
                            int n1 = mesh.VerticeIndex[n];
                            v.Position = objFileData.Vertices[n1];
                            if (objFileData.VerticeColors != null)
                                v.Color = objFileData.VerticeColors[n1];
                            else
                                v.Color = defaultColor;
                            twvData[n] = v;
                        }
                        draw.DrawVectorData = twvData;
                    }
                    // The previous draw data is disposed before the new object takes its place on
                    // the mesh.
                    if (mesh.DrawData != null)
                        mesh.DrawData.Dispose();
                    mesh.DrawData = draw;
                    #endregion
                }
                else //textured
                {
                    #region textured
                    DrawData3DObject draw = new DrawData3DObject(this);
                    // The bitmap is uploaded through CreateTexture, and the handle is kept in
                    // draw.texture, which UpdateMeshBitmap later releases and replaces.
                    draw.texture = CreateTexture(mesh.Material.texture, 255);
                    draw.drawDataType = DrawDataType3D.TriangleTextured;
                    RenderingEngine.EngineMesh mesh2 = mesh;
                    {
                        // Here the count comes from Vertices, while the loop reads VerticeIndex at
                        // every position up to it. VerticeIndex therefore has to hold at least
                        // Vertices.Count entries.
                        int verticeCount = mesh2.Vertices.Count;
                        #region indices
                        if (mesh2.Packed)
                        {
                            if (verticeCount < Math.Pow(2, (16)))
                            {
                                ushort[] yndices = new ushort[mesh2.VerticeIndex.Count];
                                for (int n = 0; n < yndices.Length; ++n)
                                    yndices[n] = (ushort)mesh2.VerticeIndex[n];
                                draw.Indices16Bit = yndices;
                            }
                            else
                            {
                                uint[] yndices = new uint[mesh2.VerticeIndex.Count];
                                for (int n = 0; n < yndices.Length; ++n)
                                    yndices[n] = (uint)mesh2.VerticeIndex[n];
                                draw.Indices32Bit = yndices;
                            }
                        }
                        else
                        {
                            draw.Indices32Bit = null;
                            draw.Indices16Bit = null;
                        }
                        #endregion
                        #region vertices
                        // Vertices are collected in a list and copied to TwVData after all triples
                        // are done.
                        var vertexData = new List<DrawVertex3DTextured>();
                        Vector3 normal = new Vector3();
                        for (int n = 0; n < verticeCount; n += 3)
                        {
                            int vertI = mesh2.VerticeIndex[n];
                            for (int m = 0; m < 3; m++)
                            {
                                DrawVertex3DTextured v;
                                v = new DrawVertex3DTextured();
                                int n1 = n + m;
                                int vertIndex = mesh2.VerticeIndex[n1];
                                v.Position = new Vector3(objFileData.Vertices[vertIndex].X, objFileData.Vertices[vertIndex].Y, objFileData.Vertices[vertIndex].Z);
                                // A UV is taken only when a texture index exists for this position
                                // and lies inside the TU table. Otherwise the vertex keeps its
                                // default UV.
                                if (mesh2.TUIndex != null && n1 < mesh2.TUIndex.Count)
                                {
                                    int tuIndex = mesh2.TUIndex[n1];
                                    if (tuIndex < objFileData.TU.Length)
                                        v.UV = objFileData.TU[tuIndex];
                                }

                                //calculate face normals
                                int normI = int.MaxValue;
                                // Same normal selection as the colored path. A file normal is used
                                // if indexed and in range; otherwise a face normal is computed on
                                // the first corner and reused for the other two.
                                if (mesh2.NormalIndex != null && n1 < mesh2.NormalIndex.Count)
                                    normI = mesh2.NormalIndex[n1];

                                if (objFileData.Normals != null && normI < objFileData.Normals.Length)
                                {
                                    v.Normal = objFileData.Normals[normI];
                                    if (!v.Normal.IsNormalized) v.Normal.Normalize();
                                    normal = v.Normal;
                                }
                                else if (m == 0)
                                {
                                    //Calculate new normal
                                    int vertI2 = mesh2.VerticeIndex[n + 1];
                                    int vertI3 = mesh2.VerticeIndex[n + 2];
                                    if (cw)
                                        v.Normal = Vector3.Cross(objFileData.Vertices[vertI] - objFileData.Vertices[vertI2], objFileData.Vertices[vertI] - objFileData.Vertices[vertI3]);
                                    else
                                        v.Normal = Vector3.Cross(objFileData.Vertices[vertI] - objFileData.Vertices[vertI3], objFileData.Vertices[vertI] - objFileData.Vertices[vertI2]);
                                    v.Normal.Normalize();
                                    if (v.Normal.X == 0 && v.Normal.Y == 0 && v.Normal.Z == 0)
                                        v.Normal = normal;
                                    normal = v.Normal;
                                }
                                else
                                    v.Normal = normal;
                                vertexData.Add(v);
                            }
                        }
                        draw.TwVData = vertexData.ToArray();
                        #endregion
                    }
                    if (mesh.DrawData != null)
                        mesh.DrawData.Dispose();
                    mesh.DrawData = draw;
                    #endregion
                }
                // Moves to the next mesh in the chain; the loop ends when Next is null.
                mesh = mesh.Next;
            }
        }

        /// <summary>
        /// Delegates to the base class helper. The object is cast with as, so anything other than
        /// an EngineMesh is passed on as null.
        /// </summary>
        public override void GetMeshPoints(object mesh, Matrix wMatrix, out float[] aX, out float[] aY, out float[] aZ)
        {
            RenderingEngine.RenderingEngineBase.GetEngineMeshPoints(mesh as RenderingEngine.EngineMesh, wMatrix, out aX, out aY, out aZ);
        }
        /// <summary>
        /// Swaps a mesh's texture without rebuilding its vertices. The material keeps the new
        /// bitmap, so a later UpdateMeshDrawData uploads it again. The existing texture handle is
        /// released before the new one is created.
        /// </summary>
        public override void UpdateMeshBitmap(RenderingEngine.EngineMesh mesh, IBitmapData bitmap)
        {
            if (mesh != null)
            {
                RenderingEngine.EngineMesh mesh2 = mesh;
                mesh2.Material.texture = bitmap;
                // Relies on DrawData already being a DrawData3DObject, as UpdateMeshDrawData
                // leaves it.
                DrawData3DObject draw = mesh2.DrawData as DrawData3DObject;
                // A negative handle is treated as no texture, so nothing is released.
                if (draw.texture >= 0)
                    DisposeTexture(draw.texture);
                draw.texture = CreateTexture(bitmap, 255);
            }
        }
        /// <summary>
        /// Stores the new colors on the mesh, then rebuilds draw data starting at this mesh. Every
        /// mesh after it in the Next chain is rebuilt too, using this mesh's ObjectFileData and
        /// winding.
        /// </summary>
        public override void UpdateMeshColors(RenderingEngine.EngineMesh mesh, int[] colors)
        {
            if (mesh != null)
            {
                RenderingEngine.EngineMesh m = mesh;
                m.UpdateColors(colors);
                UpdateMeshDrawData(m);
            }
        }
        #endregion

        #region Mesh creation helpers
        /// <summary>
        /// Returns the identity index sequence 0, 1, ..., v-1 as 16-bit values. For example, v = 4
        /// gives {0, 1, 2, 3}, and v = 0 gives an empty array.
        /// </summary>
        private ushort[] Ix16(int v)
        {
            ushort[] j = new ushort[v];
            for (ushort k = 0; k < v; k++)
            {
                j[k] = k;
            }
            return j;
        }
        /// <summary>
        /// Same identity sequence as Ix16, but as 32-bit indices with a uint counter.
        /// </summary>
        private UInt32[] Ix32(int v)
        {
            UInt32[] j = new UInt32[v];
            for (UInt32 k = 0; k < v; k++)
            {
                j[k] = k;
            }
            return j;
        }
        /// <summary>
        /// Reads Wavefront OBJ text into a flat, unindexed triangle list. v and vn lines fill
        /// position and normal tables, and each f line emits three vertices. Lines split on '\n'
        /// and fields on single spaces, so doubled spaces produce empty fields. Empty lines match
        /// no branch and are skipped.
        /// </summary>
        private DrawVertex3D[] ParseObj(string objStr)
        {
            List<DrawVertex3D> lData = new List<DrawVertex3D>();

            List<Vector3> lVertexObj = new List<Vector3>();
            List<Vector3> lNormalsObj = new List<Vector3>();
            foreach (string line in objStr.Split('\n'))
            {
                // Numbers are parsed with the invariant culture, so decimal text like "1.5" keeps
                // its point when parsed.
                String[] splitted = line.Split(' ');
                // The vn test runs before the v test because a vn or vt token also contains v. vt
                // lines are recognized and then ignored.
                if (splitted[0].Contains("vn"))
                    lNormalsObj.Add(new Vector3((float)float.Parse(splitted[1], System.Globalization.CultureInfo.InvariantCulture), (float)float.Parse(splitted[2], System.Globalization.CultureInfo.InvariantCulture), (float)float.Parse(splitted[3], System.Globalization.CultureInfo.InvariantCulture)));
                else if (splitted[0].Contains("vt"))
                { }
                else if (splitted[0].Contains("v"))
                    lVertexObj.Add(new Vector3((float)float.Parse(splitted[1], System.Globalization.CultureInfo.InvariantCulture), (float)float.Parse(splitted[2], System.Globalization.CultureInfo.InvariantCulture), (float)float.Parse(splitted[3], System.Globalization.CultureInfo.InvariantCulture)));
                else if (splitted[0].Contains("f"))
                {
                    // Only the first three corners of a face are read, so a quad or larger polygon
                    // contributes a single triangle.
                    for (int i = 1; i <= 3; i++)
                    {
                        // Each corner is v/vt/vn with 1-based indices, hence the minus one.
                        // Example: 3/1/2 takes the third position and the second normal. The vn
                        // part must be present here.
                        var indec = splitted[i].Split('/');
                        DrawVertex3D v;
                        v = new DrawVertex3D();
                        v.Position = lVertexObj[int.Parse(indec[0]) - 1];
                        v.Normal = lNormalsObj[int.Parse(indec[2]) - 1];
                        // Every parsed vertex gets the same fixed color.
                        v.Color = ColorRD.FromArgb(135, 135, 135).ToArgb();
                        lData.Add(v);
                    }
                }
            }
            return lData.ToArray();
        }
        /// <summary>
        /// Builds an axis-aligned box centered on the origin from 24 vertices, four per face. Each
        /// face therefore has its own flat normal instead of corners sharing one averaged normal.
        /// Half extents come from the sizes, so width 2 spans x from -1 to 1. All vertices are
        /// white.
        /// </summary>
        public override RenderingEngine.DrawData CreateBox(float width, float height, float depth)
        {
            DrawData3DObject dData = new DrawData3DObject(this);
            dData.drawDataType = DrawDataType3D.Triangle;
            int i = 0;
            float width2 = width / 2;
            float height2 = height / 2;
            float depth2 = depth / 2;
            DrawVertex3D[] data = new DrawVertex3D[24];
            // Faces are written in the order -Z, +X, +Z, -X, +Y, -Y, each as the four corners of
            // one quad.
            data[i].Position = new Vector3(-width2, -height2, -depth2);
            data[i++].Normal = new Vector3(0, 0, -1);
            data[i].Position = new Vector3(-width2, height2, -depth2);
            data[i++].Normal = new Vector3(0, 0, -1);
            data[i].Position = new Vector3(width2, -height2, -depth2);
            data[i++].Normal = new Vector3(0, 0, -1);
            data[i].Position = new Vector3(width2, height2, -depth2);
            data[i++].Normal = new Vector3(0, 0, -1);

            data[i].Position = new Vector3(width2, -height2, -depth2);
            data[i++].Normal = new Vector3(1, 0, 0);
            data[i].Position = new Vector3(width2, height2, -depth2);
            data[i++].Normal = new Vector3(1, 0, 0);
            data[i].Position = new Vector3(width2, -height2, depth2);
            data[i++].Normal = new Vector3(1, 0, 0);
            data[i].Position = new Vector3(width2, height2, depth2);
            data[i++].Normal = new Vector3(1, 0, 0);

            data[i].Position = new Vector3(width2, -height2, depth2);
            data[i++].Normal = new Vector3(0, 0, 1);
            data[i].Position = new Vector3(width2, height2, depth2);
            data[i++].Normal = new Vector3(0, 0, 1);
            data[i].Position = new Vector3(-width2, -height2, depth2);
            data[i++].Normal = new Vector3(0, 0, 1);
            data[i].Position = new Vector3(-width2, height2, depth2);
            data[i++].Normal = new Vector3(0, 0, 1);

            data[i].Position = new Vector3(-width2, -height2, depth2);
            data[i++].Normal = new Vector3(-1, 0, 0);
            data[i].Position = new Vector3(-width2, height2, depth2);
            data[i++].Normal = new Vector3(-1, 0, 0);
            data[i].Position = new Vector3(-width2, -height2, -depth2);
            data[i++].Normal = new Vector3(-1, 0, 0);
            data[i].Position = new Vector3(-width2, height2, -depth2);
            data[i++].Normal = new Vector3(-1, 0, 0);

            data[i].Position = new Vector3(-width2, height2, -depth2);
            data[i++].Normal = new Vector3(0, 1, 0);
            data[i].Position = new Vector3(-width2, height2, depth2);
            data[i++].Normal = new Vector3(0, 1, 0);
            data[i].Position = new Vector3(width2, height2, -depth2);
            data[i++].Normal = new Vector3(0, 1, 0);
            data[i].Position = new Vector3(width2, height2, depth2);
            data[i++].Normal = new Vector3(0, 1, 0);

            data[i].Position = new Vector3(width2, -height2, -depth2);
            data[i++].Normal = new Vector3(0, -1, 0);
            data[i].Position = new Vector3(width2, -height2, depth2);
            data[i++].Normal = new Vector3(0, -1, 0);
            data[i].Position = new Vector3(-width2, -height2, -depth2);
            data[i++].Normal = new Vector3(0, -1, 0);
            data[i].Position = new Vector3(-width2, -height2, depth2);
            data[i++].Normal = new Vector3(0, -1, 0);

            int defaultColor = ColorRD.White.ToArgb();
            for (int n = 0; n < i; n++)
                data[n].Color = defaultColor;

            uint[] indices;
            // Each quad a..a+3 becomes the triangles (a, a+1, a+2) and (a+2, a+1, a+3). Six faces
            // of two triangles give 36 indices.
            indices = new uint[] { 0, 1, 2,
                                 2, 1, 3,
                                 4, 5, 6,
                                 6, 5, 7,
                                 8, 9, 10,
                                 10, 9, 11,
                                 12, 13, 14, 
                                 14, 13, 15, 
                                 16, 17, 18,
                                 18, 17, 19,
                                 20, 21, 22,
                                 22, 21, 23 };
            // In 16-bit mode the 32-bit list is converted with ToU16; otherwise it is stored as
            // is.
            if (swulm == RenderingEngineType.DirectX9_16bit)
                dData.Indices16Bit = ToU16(indices);
            else
                dData.Indices32Bit = indices;
            dData.VertexData = data;
            return dData;
        }
        /// <summary>
        /// Builds or refreshes the zoom box faces and edge lines. A DrawData3DObject passed in dd
        /// is reused for the faces, while a missing one is created and written back. The edge data
        /// is replaced by a new line object on every call.
        /// </summary>
        public override void Create3DBoxTube(ref RenderingEngine.DrawData dd, ref RenderingEngine.DrawData ddEdge, ZoomBoxStyle style, bool showZoomOutCross, Vector3 frontTopLeft, Vector3 backBottomRight, Int32 color, LinePattern linePattern, int patternScale, LineAntialias lineAA, Int32 colorEdge, Plane3D plane)
        {
            DrawData3DObject dFace = null;
            DrawData3DObject dEdge = null;

            // Anything that is not a DrawData3DObject, null included, gets a new triangle object,
            // which the caller receives through dd.
            if (dd is DrawData3DObject)
                dFace = dd as DrawData3DObject;
            else
            {
                dFace = new DrawData3DObject(this);
                dFace.drawDataType = DrawDataType3D.Triangle;
                dd = dFace;
            }
            if (ddEdge is DrawData3DObject)
                dEdge = ddEdge as DrawData3DObject;
            else
            {
                dEdge = new DrawData3DObject(this);
                dEdge.drawDataType = DrawDataType3D.PointList;
                ddEdge = dEdge;
            }

            Vector3[] verticesFaces = null;
            Vector3[] normalsFaces = null;
            uint[] indicesFaces = null;
            Vector3[] verticesEdges = null;
            uint[] indicesEdges = null;
            // The plane picks which vertex builder fills the face and edge arrays; all three
            // builders share the same outputs.
            if (plane == Plane3D.XY)
                CreateBoxTube3DVerticesPlaneXY(style, showZoomOutCross, frontTopLeft, backBottomRight,
                out verticesFaces, out normalsFaces, out indicesFaces, out verticesEdges, out indicesEdges);
            else if (plane == Plane3D.XZ)
                CreateBoxTube3DVerticesPlaneXZ(style, showZoomOutCross, frontTopLeft, backBottomRight,
                out verticesFaces, out normalsFaces, out indicesFaces, out verticesEdges, out indicesEdges);
            else if (plane == Plane3D.YZ)
                CreateBoxTube3DVerticesPlaneYZ(style, showZoomOutCross, frontTopLeft, backBottomRight,
                out verticesFaces, out normalsFaces, out indicesFaces, out verticesEdges, out indicesEdges);

            // Face vertices take positions and normals from the builder plus one flat color. Face
            // indices are always stored as 32-bit here.
            int vertCount = verticesFaces.Length;
            dFace.VertexData = new DrawVertex3D[vertCount];
            for (int n = 0; n < vertCount; ++n)
            {
                dFace.VertexData[n].Position = verticesFaces[n];
                dFace.VertexData[n].Normal = normalsFaces[n];
                dFace.VertexData[n].Color = color;
            }
            dFace.Indices32Bit = indicesFaces;

            vertCount = verticesEdges.Length;
            if (dEdge.DrawVectorData == null || dEdge.DrawVectorData.Length != vertCount)
                dEdge.DrawVectorData = new VectorVertex[vertCount];
            // Edge corners go through ShiftTowardsCameraRemoveZFight with the eye position and 0.5
            // first. The lines are built from the shifted positions, not the ones shared with the
            // faces.
            verticesEdges = ShiftTowardsCameraRemoveZFight(
                     m_eyePosition, verticesEdges, 0.5f);
            // The edge index list is expanded into a flat point sequence. For example, indices {0,
            // 1, 1, 2} give corners 0, 1, 1, 2 in that order.
            vertCount = indicesEdges.Length;
            Vector3[] verts = new Vector3[vertCount];
            for (int n = 0; n < vertCount; ++n)
                verts[n] = verticesEdges[(int)indicesEdges[n]];
            // The old edge object is disposed, and ddEdge receives the object built by
            // MakeLineDrawData3D, so the caller's reference changes on each call.
            dEdge.Dispose();
            ddEdge = (DrawData3DObject)MakeLineDrawData3D(verts, true, 1f,
                LineOptimization.None, linePattern, patternScale, lineAA, (ColorRD)colorEdge, LineJointMitering.Full);
        }

        /// <summary>
        /// Builds a sphere centered on the origin with its poles on the Y axis. It has one top pole
        /// vertex, stacks - 1 rings of slices vertices each, and one bottom pole. Every vertex is
        /// white, with its normal along its position. Triangles form a fan at each pole and two per
        /// quad between adjacent rings.
        /// </summary>
        public override RenderingEngine.DrawData CreateSphere(float radius, int slices, int stacks)
        {
            DrawData3DObject dData = new DrawData3DObject(this);
            dData.drawDataType = DrawDataType3D.Triangle;
            float x;
            float y;
            float z;
            float sp;
            float st;
            float r;
            UInt32 positionN = 0;

            int defaultColor = ColorRD.White.ToArgb();
            // Sized for more vertices than are written, then trimmed by Array.Resize below.
            // Example: 4 stacks and 8 slices allocate 42 entries but write 2 + 3 * 8 = 26.
            DrawVertex3D[] data = new DrawVertex3D[2 + (stacks + 1) * slices];
            // Covers the top fan, the bottom fan and the bands between rings. With 8 slices and 4
            // stacks that is 8*3 + 2*8*6 + 8*3 = 144 indices.
            uint[] indices = new uint[slices * 3 * 2 + ((stacks - 2) * 6 * slices)];
            //Top of the Sphere
            data[positionN].Position = new Vector3(0, radius, 0);
            data[positionN].Color = defaultColor;
            data[positionN++].Normal = new Vector3(0, 1, 0);

            // Rings sit at polar angles i * PI / stacks measured from the top pole, so with 4
            // stacks the first ring is at 45 degrees.
            double stackAngle = System.Math.PI / stacks;
            double sliceAngle = (System.Math.PI * 2) / slices;
            //Stacks
            for (int i = 1; i < stacks; i++)
            {
                if (i == stacks)
                    st = (float)System.Math.PI;
                else
                    st = (float)((i) * stackAngle);

                // r is the ring's height on Y and z is the ring's radius. With radius 1 at 45
                // degrees, both are about 0.707.
                r = (float)(radius * System.Math.Cos(st));
                z = (float)(System.Math.Sin(st) * radius);
                //Slices
                for (int j = 0; j < slices; j++)
                {
                    if (j == slices)
                        sp = 0;
                    else
                        sp = (float)((j)* sliceAngle);

                    x = (float)(z * System.Math.Cos(sp));
                    y = (float)(z * System.Math.Sin(sp));
                    // The height r goes to Y, so each ring circle lies parallel to the X-Z plane.
                    data[positionN].Position = new Vector3(x, r, y);
                    data[positionN].Color = defaultColor;
                    // For a sphere centered on the origin, the normalized position is the outward
                    // surface normal.
                    data[positionN++].Normal = Vector3.Normalize(new Vector3(x, r, y));
                }
            }

            //Bottom of the Sphere
            data[positionN].Position = new Vector3(0, -radius, 0);
            data[positionN].Color = defaultColor;
            data[positionN++].Normal = new Vector3(0, -1, 0);
            // Trims the array to the vertices actually written, so data.Length - 1 below is the
            // bottom pole's index.
            System.Array.Resize(ref data, (int)positionN);

            //Create top indices
            int positionI = 0;
            // Top fan: triangle (0, j + 1, j) over ring vertices 1..slices, with the last one
            // wrapping back to vertex 1.
            for (UInt32 j = 1; j <= slices; j++)
            {
                //Top of the sphere triangles. 
                indices[positionI++] = 0;	    //Top of sphere
                if (j == slices)
                    indices[positionI++] = 1;
                else
                    indices[positionI++] = j + 1;
                indices[positionI++] = j;
            }
            //Create middle surface indices
            UInt32 baseVertex = 1;
            // Stride between rings, so ring i starts at vertex 1 + i * slices.
            UInt32 increm = (UInt32)slices;
            UInt32 incremPlus;
            UInt32 baseVertex2;
            UInt32 incremPlus2;
            // Bands between ring i and ring i + 1. There are stacks - 2 of them because there are
            // stacks - 1 rings.
            for (UInt32 i = 0; i < stacks - 2; i++)
            {
                for (UInt32 j = 0; j < slices; j++)
                {
                    baseVertex2 = 0;
                    incremPlus = baseVertex + (i + 1) * increm + j;
                    // The last quad of a band closes the ring by joining back to that ring's first
                    // vertex.
                    if (j == slices - 1)		//wrap around. 
                    {
                        baseVertex2 = (baseVertex + i * increm);
                        incremPlus2 = (baseVertex + (i + 1) * increm);
                    }
                    else
                    {
                        baseVertex2 = (baseVertex + i * increm + j + 1);
                        incremPlus2 = (baseVertex + (i + 1) * increm + j + 1);
                    }

                    // Two triangles per quad, (a, b, c) and (c, b, d). Here a and b are neighbours
                    // on ring i, and c and d are the matching vertices on ring i + 1.
                    indices[positionI++] = (baseVertex + i * increm + j);
                    indices[positionI++] = (baseVertex2);
                    indices[positionI++] = (incremPlus);
                    indices[positionI++] = (incremPlus);
                    indices[positionI++] = (baseVertex2);
                    indices[positionI++] = (incremPlus2);
                }
            }
            //Create bottom indices
            UInt32 numberOfVertices = (UInt32)((data.Length) - 1);
            // The last ring starts slices vertices before the bottom pole.
            baseVertex = numberOfVertices - increm;

            for (UInt32 j = 0; j < slices; j++)
            {
                //Bottom of the sphere triangles.
                indices[positionI++] = (numberOfVertices);
                // Bottom fan: triangle (pole, ring j, ring j + 1). The final one uses the ring's
                // last vertex, pole - 1, and wraps to the ring's first.
                if (j == slices - 1)
                {
                    indices[positionI++] = (numberOfVertices - 1);
                    indices[positionI++] = (baseVertex + 0);
                }
                else
                {
                    indices[positionI++] = (baseVertex + j);
                    indices[positionI++] = (baseVertex + j + 1);
                }
            }

            if (swulm == RenderingEngineType.DirectX9_16bit)
                dData.Indices16Bit = ToU16(indices);
            else
                dData.Indices32Bit = indices;
            dData.VertexData = data;
            dData.MarkVertexDataDirty();

            return dData;
        }
        /// <summary>
        /// Passes -1 for both colors to the full overload.
        /// </summary>
        public override RenderingEngine.DrawData CreateCylinder(float radius1, float radius2, float length, int slices, int stacks)
        {
            return CreateCylinder(radius1, radius2, length, slices, stacks, -1, -1);
        }
        /// <summary>
        /// Builds a tapered cylinder along the Z axis from -length/2 to +length/2, with radius2 at
        /// the negative end and radius1 at the positive end. Each slice writes one cap triangle at
        /// each end and stacks side quads between them. Every quad has its own four vertices and
        /// one flat normal. Side colors run from color1 toward color2 through ColorLerp.
        /// </summary>
        internal RenderingEngine.DrawData CreateCylinder(float radius1, float radius2, float length, int slices, int stacks,
            int color1, int color2)
        {
            DrawData3DObject dData = new DrawData3DObject(this);
            dData.drawDataType = DrawDataType3D.Triangle;
            UInt32 positionN = 0;
            int positionI = 0;

            int defaultColor = ColorRD.White.ToArgb();
            // Each slice needs 3 cap vertices per end plus 4 per stack. Example: 16 slices and 2
            // stacks give 6*16 + 16*2*4 = 224 vertices and 6*16 + 16*2*6 = 288 indices.
            DrawVertex3D[] data = new DrawVertex3D[6 * slices + (slices * stacks) * 4];
            UInt32[] indices = new UInt32[6 * slices + (slices * stacks) * 6];

            double angle = 0;
            double angleStep = ((System.Math.PI * 2) / slices);
            float halfLength = length / 2;

            float colorLerp = 0;
            for (int j = 0; j < slices; j++)
            {

                // The last slice starts at -angleStep, so it ends exactly at angle 0 where the
                // first slice began, not at an accumulated sum near 2 PI.
                if (j == slices - 1)
                    angle = -angleStep;

                float x1 = (float)System.Math.Cos(angle);
                float x2 = (float)System.Math.Cos(angle + angleStep);
                float z1 = (float)System.Math.Sin(angle);
                float z2 = (float)System.Math.Sin(angle + angleStep);

                // The cap at -halfLength uses radius2: the center, then the point at angle +
                // angleStep, then the point at angle.
                indices[positionI++] = positionN;
                data[positionN].Position = new Vector3(0, 0, -halfLength);
                data[positionN].Color = color1;
                data[positionN++].Normal = new Vector3(0, 0, -1);

                float xTop = x2 * radius2;
                float zTop = z2 * radius2;
                indices[positionI++] = positionN;
                data[positionN].Position = new Vector3(xTop, zTop, -halfLength);
                data[positionN].Color = color1;
                data[positionN++].Normal = new Vector3(0, 0, -1);

                float xBot = x1 * radius2;
                float zBot = z1 * radius2;
                indices[positionI++] = positionN;
                data[positionN].Position = new Vector3(xBot, zBot, -halfLength);
                data[positionN].Color = color1;
                data[positionN++].Normal = new Vector3(0, 0, -1);

                //Determine the bottom point indices
                float radiusLerpStep = (radius1 - radius2) / stacks;
                // Radius and height advance by equal steps per stack. Example: radius1 2, radius2
                // 1 and 2 stacks give a step of 0.5, so the radius goes from 1 to 1.5, then from
                // 1.5 to 2.
                float radiusLerp = radius2;
                float heightLerpStep = length / stacks;

                float x1BottomPos = xBot;
                float z1BottomPos = zBot;
                float x2BottomPos = xTop;
                float z2BottomPos = zTop;
                float z1BottomStep = -halfLength;
                float z2BottomStep = z1BottomStep + heightLerpStep;

                //Vertex color
                int verticeColor1 = color1;
                int verticeColor2;
                if (1 < stacks)
                    colorLerp = (float)(j) / (slices - 1);
                // With a single stack colorLerp is never changed from 0. The far edge of the side
                // then gets ColorLerp(color1, color2, 0), while the caps use color1 and color2
                // directly.
                verticeColor2 = ColorLerp(color1, color2, colorLerp);
                //end. Vertex color

                for (int i = 0; i < stacks; i++)
                {
                    // The last stack is pinned to end exactly at radius1 and +halfLength rather
                    // than at the summed steps, which can drift by rounding.
                    if (i == stacks - 1)
                    {
                        radiusLerp = radius1 - radiusLerpStep;
                        z1BottomStep = halfLength - heightLerpStep;
                        z2BottomStep = halfLength;
                    }
                    else
                        z2BottomStep = z1BottomStep + heightLerpStep;

                    //Vertex color
                    if (1 < stacks)
                    {
                        // Band i runs from fraction i/(stacks-1) to (i+1)/(stacks-1), and a
                        // fraction of 1 or more becomes color2. Example with 3 stacks: band 0
                        // spans 0 to 0.5, band 1 spans 0.5 to 1, and band 2 starts at 1 with
                        // color2 at its far edge.
                        if (i == 0)
                            verticeColor1 = color1;
                        else
                        {
                            colorLerp = (float)(i) / (stacks - 1);
                            verticeColor1 = ColorLerp(color1, color2, colorLerp);
                        }
                        colorLerp = (float)(i + 1) / (stacks - 1);
                        if (1.0f <= colorLerp)
                            verticeColor2 = color2;
                        else
                            verticeColor2 = ColorLerp(color1, color2, colorLerp);
                    }
                    //end. Vertex color

                    //First triangle
                    x1BottomPos = x2BottomPos;
                    z1BottomPos = z2BottomPos;
                    // Each stack emits four vertices n..n+3 and the indices n, n+1, n+2 then n+2,
                    // n+1, n+3. The repeated two are written as positionN - 1 and positionN - 2.
                    indices[positionI++] = positionN;
                    data[positionN].Position = new Vector3(x1BottomPos, z1BottomPos, z1BottomStep);
                    data[positionN++].Color = verticeColor1;

                    if (i == 0)
                    {
                        xBot = x1 * radiusLerp;
                        zBot = z1 * radiusLerp;
                    }
                    else
                    {
                        xBot = x1BottomPos;
                        zBot = z1BottomPos;
                    }
                    indices[positionI++] = positionN;
                    data[positionN].Position = new Vector3(xBot, zBot, z1BottomStep);
                    data[positionN++].Color = verticeColor1;

                    x2BottomPos = xBot = x1 * (radiusLerp + radiusLerpStep);
                    z2BottomPos = zBot = z1 * (radiusLerp + radiusLerpStep);
                    indices[positionI++] = positionN;
                    data[positionN].Position = new Vector3(xBot, zBot, z2BottomStep);
                    data[positionN++].Color = verticeColor2;

                    indices[positionI++] = positionN - 1;
                    indices[positionI++] = positionN - 2;

                    //Second triangle
                    xBot = x2 * (radiusLerp + radiusLerpStep);
                    zBot = z2 * (radiusLerp + radiusLerpStep);
                    indices[positionI++] = positionN;
                    data[positionN].Position = new Vector3(xBot, zBot, z2BottomStep);
                    data[positionN++].Color = verticeColor2;

                    // The quad's normal comes from CalcTupleNormal on its four vertices. If that
                    // is zero, it falls back to the cross product of the second triangle's edges,
                    // taken from its last corner. All four vertices get the result.
                    Vector3 normal = CalcTupleNormal(ref data, (int)positionN - 4);
                    if (normal.X == 0 && normal.Y == 0 && normal.Z == 0)
                    {
                        Vector3 a = new Vector3(data[indices[positionI - 3]].Position.X - data[indices[positionI - 1]].Position.X,
                                                     data[indices[positionI - 3]].Position.Y - data[indices[positionI - 1]].Position.Y,
                                                     data[indices[positionI - 3]].Position.Z - data[indices[positionI - 1]].Position.Z);
                        Vector3 b = new Vector3(data[indices[positionI - 2]].Position.X - data[indices[positionI - 1]].Position.X,
                                                     data[indices[positionI - 2]].Position.Y - data[indices[positionI - 1]].Position.Y,
                                                     data[indices[positionI - 2]].Position.Z - data[indices[positionI - 1]].Position.Z);
                        normal = Vector3.Normalize(Vector3.Cross(a, b));
                    }
                    for (UInt32 h = positionN - 4; h < positionN; ++h)
                        data[h].Normal = normal;
                    // Advances the inner radius and the start height for the next stack.
                    radiusLerp += radiusLerpStep;
                    z1BottomStep += heightLerpStep;
                }
                //Bottom pseudo triangles
                xBot = x1 * radius1;
                // The cap at +halfLength uses radius1: the point at angle, then the center, then
                // the point at angle + angleStep.
                zBot = z1 * radius1;
                indices[positionI++] = positionN;
                data[positionN].Position = new Vector3(xBot, zBot, halfLength);
                data[positionN].Color = color2;
                data[positionN++].Normal = new Vector3(0, 0, 1);

                indices[positionI++] = positionN;
                data[positionN].Position = new Vector3(0, 0, halfLength);
                data[positionN].Color = color2;
                data[positionN++].Normal = new Vector3(0, 0, 1);

                xBot = x2 * radius1;
                zBot = z2 * radius1;
                indices[positionI++] = positionN;
                data[positionN].Position = new Vector3(xBot, zBot, halfLength);
                data[positionN].Color = color2;
                data[positionN++].Normal = new Vector3(0, 0, 1);

                angle += angleStep;
            }

            // Same index width choice as the other builders: converted through ToU16 in 16-bit
            // mode, kept as 32-bit otherwise.
            if (swulm == RenderingEngineType.DirectX9_16bit)
                dData.Indices16Bit = ToU16(indices);
            else
                dData.Indices32Bit = indices;
            dData.VertexData = data;
            dData.MarkVertexDataDirty();

            return dData;
        }
        #endregion
    }
}

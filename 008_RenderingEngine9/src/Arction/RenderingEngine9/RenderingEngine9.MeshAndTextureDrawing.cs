/*
 * Builds and draws Direct3D 9 geometry for the rendering engine. It generates a capped,
 * color-graded truncated cone and a torus as indexed triangle lists in DrawData3DWith3D, and
 * rewrites vertex positions of draw data and of native Direct3D9 meshes. It draws EngineMesh
 * chains with opaque parts before transparent ones, and draws textures as screen-space quads or
 * surface copies. The generators fill MeshVertex and uint index arrays and store them as 16-bit or
 * 32-bit indices depending on swulm. Drawing methods set device state through swukp and
 * SetRenderState before each pass and reset what they changed, such as normal renormalization and
 * texture slot 0. Textures are looked up by integer handle in m_TextureUVContainer, and a mesh's
 * material texture is created the first time that mesh is drawn.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using SharpDX;
using Arction.RenderingEngine;

#pragma warning disable 0169
#pragma warning disable 0414
#pragma warning disable 0219
#pragma warning disable 0649

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : Arction.RenderingEngine.RenderingEngineBase
    {
        /// <summary>
        /// Builds a closed, color-graded truncated cone along the z axis. Each of the left angular
        /// segments gets a bottom cap triangle of radius widthHere at z = -width/2, then top
        /// stacked quads whose radius grows linearly to height, then a top cap triangle of radius
        /// height at z = +width/2. Example: widthHere 1, height 3, width 4 and top 2 give radii 1,
        /// 2 and 3 at z -2, 0 and 2. The bottom cap uses color and the top cap uses colorEnd.
        /// </summary>
        private object MyCreateTorusNoCullnoEnum(float widthHere, float height, float width, int left, int top, int color, int colorEnd)
        {
            DrawData3DWith3D mesh = new DrawData3DWith3D(this);
            mesh.DrawDataType = Arction.RenderingDefinitions.DrawDataType3D.TriangleList;

            float factorX;
            float factorY;

            int vertexNumCounter = 0;
            uint indNum = 0;

            float halfWidth = width / 2;

            // Each segment uses 3 bottom-cap vertices, 4 per layer and 3 top-cap vertices, so 6 +
            // 4*top vertices and 6 + 6*top indices; left = 8 and top = 2 give 112 vertices and 144
            // indices.
            MeshVertex[] v = new MeshVertex[6 * left + left * top * 4];
            uint[] ind = new uint[6 * left + left * top * 6];

            // index is the segment's start angle and is advanced by step at the end of each
            // segment.
            double index = 0;
            double step = (Math.PI * 2) / left;
            float factor = 0;
            for (int x = 0; x < left; x++)
            {
                // The last segment starts at -step so its far edge lands exactly on angle 0, where
                // the first segment starts, instead of on a sum of step values that can drift from
                // 2π and open a seam.
                if (x == left - 1)
                {
                    index = -step;
                }

                float x1 = (float)Math.Cos(index);
                float x2 = (float)Math.Cos(index + step);

                float y1 = (float)Math.Sin(index);
                float y2 = (float)Math.Sin(index + step);

                // Bottom cap triangle: center, then the far rim point, then the near rim point,
                // all with a -z normal.
                ind[vertexNumCounter++] = indNum;
                v[(int)indNum].Position = new SharpDX.Vector3(0, 0, -halfWidth);
                v[(int)indNum].Color = color;
                v[(int)indNum++].Normal = new Vector3(0, 0, -1);

                factorX = x2 * widthHere;
                factorY = y2 * widthHere;

                ind[vertexNumCounter++] = indNum;
                v[(int)indNum].Position = new SharpDX.Vector3(factorX, factorY, -halfWidth);
                v[(int)indNum].Color = color;
                v[(int)indNum++].Normal = new Vector3(0, 0, -1);

                // factorX/factorY are left at the near rim point of the bottom cap, which becomes
                // the first layer's starting corner through xVal2/yVal2.
                factorX = x1 * widthHere;
                factorY = y1 * widthHere;

                ind[vertexNumCounter++] = indNum;
                v[(int)indNum].Position = new SharpDX.Vector3(factorX, factorY, -halfWidth);
                v[(int)indNum].Color = color;
                v[(int)indNum++].Normal = new Vector3(0, 0, -1);

                // tmp1 is the radius gained per layer and zHelp the z length per layer; tmp2 is
                // the radius at the current layer's lower edge.
                float tmp1 = (height - widthHere) / top;
                float tmp2 = widthHere;
                float zHelp = (float)(width) / (top);
                float zVal = -halfWidth;
                float xVal2 = factorX;
                float yVal2 = factorY;
                float xHelp1 = factorX;
                float yHelp1 = factorY;

                float zVal2 = zVal + zHelp;

                int colorHere = color;
                int colorHereEnd = colorEnd;


                for (int i = 0; i < top; i++)
                {
                    // The last layer is pinned to end exactly at radius height and z = halfWidth,
                    // matching the top cap, rather than at values built up by repeated additions.
                    if (i == top - 1)
                    {
                        tmp2 = height - tmp1;
                        zVal = halfWidth - zHelp;

                        zVal2 = halfWidth;
                    }
                    else
                    {
                        zVal2 = zVal + zHelp;
                    }


                    // With more than one layer, colorHere is the lerp at the lower edge fraction
                    // i/(top-1) and colorHereEnd the lerp at (i+1)/(top-1), set to colorEnd at 1
                    // or above. Example top = 3: layer 0 gets color and the midpoint, layer 1 the
                    // midpoint and colorEnd, layer 2 the lerp at 1 and colorEnd. With one layer
                    // they keep color and colorEnd.
                    if (1 < top)
                    {
                        if (i == 0)
                        {
                            colorHere = color;
                        }
                        else
                        {
                            factor = (float)i / (top - 1);
                            colorHere = ColorLerp(color, colorEnd, factor);
                        }

                        factor = (float)(i + 1) / (top - 1);
                        if (1 <= factor)
                        {
                            colorHereEnd = colorEnd;
                        }
                        else
                        {
                            colorHereEnd = ColorLerp(color, colorEnd, factor);
                        }
                    }


                    factorX = xVal2;
                    factorY = yVal2;


                    // Quad corners: A near edge, lower z (the previous layer's upper near point);
                    // B far edge, lower z; C near edge, upper z; D far edge, upper z. Indices A,
                    // B, C then C, B, D form its two triangles.
                    ind[vertexNumCounter++] = indNum;
                    v[(int)indNum].Position = new SharpDX.Vector3(factorX, factorY, zVal);
                    v[(int)indNum++].Color = colorHereEnd;

                    if (i == 0)
                    {
                        factorX = x2 * tmp2;
                        factorY = y2 * tmp2;
                    }
                    else
                    {
                        factorX = xHelp1;
                        factorY = yHelp1;
                    }

                    ind[vertexNumCounter++] = indNum;
                    v[(int)indNum].Position = new SharpDX.Vector3(factorX, factorY, zVal);
                    v[(int)indNum++].Color = colorEnd;


                    // xVal2/yVal2 now hold the near edge at the upper radius; they place C here
                    // and become the next layer's A.
                    xVal2 = x1 * (tmp2 + tmp1);
                    yVal2 = y1 * (tmp2 + tmp1);


                    ind[vertexNumCounter++] = indNum;
                    v[(int)indNum].Position = new SharpDX.Vector3(xVal2, yVal2, zVal2);
                    v[(int)indNum++].Color = colorHere;

                    // The second triangle reuses C and B by index instead of adding new vertices.
                    ind[vertexNumCounter++] = indNum - 1;
                    ind[vertexNumCounter++] = indNum - 2;

                    // xHelp1/yHelp1 hold the far edge at the upper radius; they place D and become
                    // the next layer's B.
                    xHelp1 = x2 * (tmp2 + tmp1);
                    yHelp1 = y2 * (tmp2 + tmp1);



                    ind[vertexNumCounter++] = indNum;
                    v[(int)indNum].Position = new SharpDX.Vector3(xHelp1, yHelp1, zVal2);
                    v[(int)indNum++].Color = colorHere;


                    // The four new vertices share one flat normal from ComputeMeshNormal, starting
                    // at A. If it comes back as the zero vector, the normal is rebuilt from the
                    // second triangle as the normalized cross product (C - D) x (B - D).
                    SharpDX.Vector3 normal = ComputeMeshNormal(ref v, (int)indNum - 4);
                    if (normal.X == 0 && normal.Y == 0 && normal.Z == 0)
                    {
                        SharpDX.Vector3 a = new SharpDX.Vector3(v[ind[vertexNumCounter - 3]].Position.X - v[ind[vertexNumCounter - 1]].Position.X,
                                                        v[ind[vertexNumCounter - 3]].Position.Y - v[ind[vertexNumCounter - 1]].Position.Y,
                                                        v[ind[vertexNumCounter - 3]].Position.Z - v[ind[vertexNumCounter - 1]].Position.Z);

                        SharpDX.Vector3 b = new SharpDX.Vector3(v[ind[vertexNumCounter - 2]].Position.X - v[ind[vertexNumCounter - 1]].Position.X,
                                                        v[ind[vertexNumCounter - 2]].Position.Y - v[ind[vertexNumCounter - 1]].Position.Y,
                                                        v[ind[vertexNumCounter - 2]].Position.Z - v[ind[vertexNumCounter - 1]].Position.Z);

                        normal = SharpDX.Vector3.Normalize(SharpDX.Vector3.Cross(a, b));
                    }

                    for (uint i_ = (indNum - 4); i_ < indNum; i_++)
                    {
                        v[(int)i_].Normal = normal;
                    }

                    // Moves the lower edge up one layer for the next pass.
                    tmp2 += tmp1;
                    zVal += zHelp;
                }

                xVal2 = x2 * height;
                yVal2 = y2 * height;


                // Top cap triangle: far rim point, center, near rim point, the reverse winding of
                // the bottom cap, matching its +z normal.
                ind[vertexNumCounter++] = indNum;
                v[(int)indNum].Position = new SharpDX.Vector3(xVal2, yVal2, halfWidth);
                v[(int)indNum].Color = colorEnd;
                v[(int)indNum++].Normal = new Vector3(0, 0, 1);


                ind[vertexNumCounter++] = indNum;
                v[(int)indNum].Position = new SharpDX.Vector3(0, 0, halfWidth);
                v[(int)indNum].Color = colorEnd;
                v[(int)indNum++].Normal = new Vector3(0, 0, 1);


                xVal2 = x1 * height;
                yVal2 = y1 * height;


                ind[vertexNumCounter++] = indNum;
                v[(int)indNum].Position = new SharpDX.Vector3(xVal2, yVal2, halfWidth);
                v[(int)indNum].Color = colorEnd;
                v[(int)indNum++].Normal = new Vector3(0, 0, 1);

                index += step;
            }

            // When swulm is zero the indices are stored in 16-bit form through ToShortIndices;
            // otherwise the 32-bit array is stored as is.
            if (swulm == 0)
            {
                mesh.ShortIndices = ToShortIndices(ind);
            }
            else
            {
                mesh.Indices = ind;
            }
            mesh.Vertices = v;
            return mesh;
        }

        /// <summary>
        /// Builds a white torus around the z axis. Both radii are scaled by 1.4; innerRadius
        /// becomes the distance from the axis to the tube's center, and half their difference
        /// becomes the tube radius. Example: 1 and 2 become 1.4 and 2.8, tube radius 0.7, so the
        /// surface lies 0.7 to 2.1 from the axis. Each ring-by-side cell is a quad of 4 vertices
        /// and 6 indices with one flat normal.
        /// </summary>
        public override Arction.RenderingEngine.DrawData CreateTorus(float innerRadius, float outerRadius, int sides, int rings)
        {
            float angle1 = 0;
            float angle2 = 0;

            int vertexNumCounter = 0;
            uint indNum = 0;

            float xVal1, yVal1, zVal1;
            float xVal2, yVal2, zVal2;


            // The side loop runs sides + 1 times but skips x = 0, so each ring gets exactly sides
            // quads.
            int rq = sides + 1;
            int qq = rings;

            innerRadius *= 1.4f;
            outerRadius *= 1.4f;

            float diff = ((outerRadius - innerRadius) / 2);

            DrawData3DWith3D mesh = new DrawData3DWith3D(this);
            mesh.DrawDataType = Arction.RenderingDefinitions.DrawDataType3D.TriangleList;

            MeshVertex[] v = new MeshVertex[6 * sides * rings];
            uint[] ind = new uint[6 * sides * rings];

            int color = Arction.RenderingDefinitions.ColorRD.White.ToArgb();
            float ringStep = (float)(Math.PI * 2) / rings;
            float sideStep = (float)(Math.PI * 2) / sides;

            for (int y = 0; y < qq; y++)
            {
                // The last ring starts at -ringStep so its far edge is exactly angle 0, closing
                // the ring seam.
                if (y == rings - 1)
                {
                    angle1 = -ringStep;
                }
                else
                {
                    angle1 = ringStep * y;
                }

                for (int x = 0; x < rq; x++)
                {
                    // Quad start angles per x: with sides = 4 the loop gives step, 2·step, -step
                    // (in place of 3·step) and 4·step (equal to 0), so the four quads cover the
                    // full tube circle once with a closed seam.
                    if (x == sides - 1)
                    {
                        angle2 = -sideStep;
                    }
                    else
                    {
                        angle2 = sideStep * x;
                    }

                    // Point on the torus: angle1 turns around the z axis, angle2 around the tube;
                    // distance from the axis is innerRadius + diff·cos(angle2) and height is
                    // diff·sin(angle2).
                    xVal1 = (float)Math.Cos(angle1) * (innerRadius + diff * (float)Math.Cos(angle2));
                    yVal1 = (float)Math.Sin(angle1) * (innerRadius + diff * (float)Math.Cos(angle2));
                    zVal1 = (float)Math.Sin(angle2) * diff;

                    if (x != 0)
                    {
                        // First triangle: P0 at (angle1, angle2), P1 one ring step on, P2 one side
                        // step on. The normal comes from these three and is shared by all four
                        // quad vertices.
                        ind[vertexNumCounter++] = indNum;
                        v[(int)indNum].Position = new SharpDX.Vector3(xVal1, yVal1, zVal1);
                        v[(int)indNum++].Color = color;

                        xVal2 = (float)(Math.Cos(angle1 + ringStep) * (innerRadius + diff * (float)Math.Cos(angle2)));
                        yVal2 = (float)(Math.Sin(angle1 + ringStep) * (innerRadius + diff * (float)Math.Cos(angle2)));
                        zVal2 = (float)Math.Sin(angle2) * diff;

                        ind[vertexNumCounter++] = indNum;
                        v[(int)indNum].Position = new SharpDX.Vector3(xVal2, yVal2, zVal2);
                        v[(int)indNum++].Color = color;

                        xVal1 = (float)Math.Cos(angle1) * (innerRadius + diff * (float)Math.Cos(angle2 + sideStep));
                        yVal1 = (float)Math.Sin(angle1) * (innerRadius + diff * (float)Math.Cos(angle2 + sideStep));
                        zVal1 = (float)Math.Sin(angle2 + sideStep) * diff;

                        ind[vertexNumCounter++] = indNum;
                        v[(int)indNum].Position = new SharpDX.Vector3(xVal1, yVal1, zVal1);
                        v[(int)indNum++].Color = color;

                        SharpDX.Vector3 normal = ComputeMeshNormal(ref v, (int)indNum - 3);
                        v[(int)indNum - 3].Normal = normal;
                        v[(int)indNum - 2].Normal = normal;
                        v[(int)indNum - 1].Normal = normal;

                        // Second triangle: P1, the new P3 one ring and one side step on, then P2,
                        // reusing P1 and P2 by index.
                        ind[vertexNumCounter++] = indNum - 2;

                        xVal2 = (float)Math.Cos(angle1 + ringStep) * (innerRadius + diff * (float)Math.Cos(angle2 + sideStep));
                        yVal2 = (float)Math.Sin(angle1 + ringStep) * (innerRadius + diff * (float)Math.Cos(angle2 + sideStep));
                        zVal2 = (float)Math.Sin(angle2 + sideStep) * diff;

                        ind[vertexNumCounter++] = indNum;
                        v[(int)indNum].Position = new SharpDX.Vector3(xVal2, yVal2, zVal2);
                        v[(int)indNum].Color = color;
                        v[(int)indNum++].Normal = normal;

                        ind[vertexNumCounter++] = indNum - 2;
                    }
                }
            }

            if (swulm == 0)
            {
                mesh.ShortIndices = ToShortIndices(ind);
            }
            else
            {
                mesh.Indices = ind;
            }
            mesh.Vertices = v;
            mesh.MarkVertexDataDirty();

            return mesh;
        }

        /// <summary>
        /// Always returns null; no volume data is built.
        /// </summary>
        public override Arction.RenderingEngine.VolumeData CreateVolume(byte[] bytes, int width, int height, int AmountOfSlices)
        {
            return null;
        }

        /// <summary>
        /// Applies the matrix to every position of DrawData3DWith3D data that has vertices; other
        /// data types and empty vertex arrays are left untouched. TransformNormal uses only the 3x3
        /// part of the matrix, so any translation in it has no effect.
        /// </summary>
        public override void Transform3DDrawDataPositions(Arction.RenderingEngine.DrawData mesh, ref SharpDX.Matrix scaling)
        {
            if (mesh is DrawData3DWith3D)
            {
                DrawData3DWith3D mesh3W3D = mesh as DrawData3DWith3D;

                if (mesh3W3D.Vertices != null && 0 < mesh3W3D.Vertices.Length)
                {
                    for (int i = 0; i < mesh3W3D.Vertices.Length; i++)
                    {
                        SharpDX.Vector3.TransformNormal(ref mesh3W3D.Vertices[i].Position, ref scaling, out mesh3W3D.Vertices[i].Position);
                    }

                    // The moved vertices then go with their triangles to
                    // Transfrom3DDrawDataWithTriangles, preferring 16-bit indices (expanded
                    // through GetVertexIndexTriangles) over 32-bit ones, and to
                    // Transfrom3DDrawDataWithSimpleTriangles when there are neither.
                    if (mesh3W3D.ShortIndices != null && 0 < mesh3W3D.ShortIndices.Length)
                    {
                        Transfrom3DDrawDataWithTriangles(mesh3W3D.Vertices, GetVertexIndexTriangles(mesh3W3D.ShortIndices), true);
                    }
                    else if (mesh3W3D.Indices != null && 0 < mesh3W3D.Indices.Length)
                    {
                        Transfrom3DDrawDataWithTriangles(mesh3W3D.Vertices, mesh3W3D.Indices, true);
                    }
                    else
                    {
                        Transfrom3DDrawDataWithSimpleTriangles(mesh3W3D.Vertices, true);
                    }

                    mesh3W3D.MarkVertexDataDirty();
                }
            }
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void ComputeMeshNormals(object mesh)
        {

        }

        public override object CloneMesh(object mesh)
        {
            return CopyMesh(mesh);
        }

        /// <summary>
        /// Rewrites the positions of a native Direct3D9 mesh in place. It locks the whole vertex
        /// buffer, reads every vertex, transforms its position with rotation and scale only
        /// (TransformNormal drops translation) and writes the array back. Without texture
        /// coordinates in the FVF the layout is position plus normal, two Vector3 at 24 bytes, so a
        /// 2400-byte buffer holds 100 vertices; otherwise the DrawData3DWithPosNorUv layout and
        /// size are used.
        /// </summary>
        internal static void TransformMeshPositions(SharpDX.Direct3D9.Mesh e, Matrix f)
        {
            SharpDX.Direct3D9.VertexBuffer g = e.VertexBuffer;

            if ((g.Description.Fvf & SharpDX.Direct3D9.VertexFormat.TextureCountMask) == 0)
            {
                using (SharpDX.DataStream h = g.Lock(0, g.Description.SizeInBytes, SharpDX.Direct3D9.LockFlags.None))
                {
                    int vertices = g.Description.SizeInBytes / 24;

                    VertexPositionNormal[] v = new VertexPositionNormal[vertices];
                    v = h.ReadRange<VertexPositionNormal>(vertices);

                    for (int i = 0; i < vertices; i++)
                    {
                        v[i].Position = SharpDX.Vector3.TransformNormal(v[i].Position, f);
                    }
                    // Rewinds the stream so the write overwrites the data just read, starting from
                    // the first vertex.
                    h.Position = 0;
                    h.WriteRange<VertexPositionNormal>(v);
                    g.Unlock();
                }
            }
            else
            {
                using (SharpDX.DataStream h = g.Lock(0, g.Description.SizeInBytes, SharpDX.Direct3D9.LockFlags.None))
                {
                    int vertices = g.Description.SizeInBytes / DrawData3DWithPosNorUv.SizeInBytes;

                    DrawData3DWithPosNorUv[] v = new DrawData3DWithPosNorUv[vertices];
                    v = h.ReadRange<DrawData3DWithPosNorUv>(vertices);

                    for (int i = 0; i < vertices; i++)
                    {
                        v[i].Position = SharpDX.Vector3.TransformNormal(v[i].Position, f);
                    }
                    h.Position = 0;
                    h.WriteRange<DrawData3DWithPosNorUv>(v);
                    g.Unlock();
                }
            }

            // Disposes the VertexBuffer object fetched at the start once the data has been written
            // back.
            g.Dispose();
        }

        /// <summary>
        /// Draws either a chain of EngineMesh objects linked through Next or a single
        /// DrawData3DWith3D; any other object is ignored. NormalizeNormals is on while drawing, so
        /// Direct3D renormalizes normals after transformation, and it is turned off before
        /// returning.
        /// </summary>
        public override void DrawMesh(object m)
        {
            if (m == null)
                return;

            if (m is EngineMesh)
            {
                List<EngineMesh> alb = new List<EngineMesh>();

                EngineMesh mesh = m as EngineMesh;

                swukp.SetRenderState(SharpDX.Direct3D9.RenderState.NormalizeNormals, true);
                while (mesh != null)
                {
                    SetMaterial(mesh.Material.material);
                    DrawData3DWith3D mesh3W3D = mesh.DrawData as DrawData3DWith3D;
                    // The texture is created from the material on first draw and its handle cached
                    // in TextureIndex; a negative index means none has been created yet.
                    if (mesh.Material.texture != null && mesh3W3D.TextureIndex < 0)
                    {
                        mesh3W3D.TextureIndex = CreateTexture(mesh.Material.texture, 255);
                    }

                    SetTexture(0, mesh3W3D.TextureIndex);

                    bool pushTransparent = false;
                    if (mesh3W3D != null && mesh3W3D.Vertices != null && mesh3W3D.Vertices.Length > 0)
                    {
                        // Transparency is judged from the first vertex's color alpha (top byte of
                        // the ARGB value; the uint cast keeps the shift from sign-extending) or
                        // from the material's diffuse alpha. Transparent meshes are set aside and
                        // drawn after all opaque ones, so they blend over geometry already drawn.
                        if (((uint)mesh3W3D.Vertices[0].Color >> 24) < 255 || mesh.Material.material.Diffuse.A < 255)
                        {
                            pushTransparent = true;
                            alb.Add(mesh);
                        }
                    }

                    if (!pushTransparent)
                    {
                        DrawWith3DDrawData(mesh.DrawData);
                    }
                    mesh = mesh.Next;
                }

                // Deferred transparent meshes are drawn in chain order through DrawWithDrawData.
                foreach (EngineMesh semsh in alb)
                {
                    SetMaterial(semsh.Material.material);
                    DrawData3DWith3D mesh3 = semsh.DrawData as DrawData3DWith3D;
                    SetTexture(0, mesh3.TextureIndex);
                    DrawWithDrawData(semsh.DrawData);
                }

                // Resets state for later draws: renormalization off and texture slot 0 emptied
                // with -1.
                swukp.SetRenderState(SharpDX.Direct3D9.RenderState.NormalizeNormals, false);
                SetTexture(0, -1);
            }
            else
            {
                DrawData3DWith3D mesh3 = m as DrawData3DWith3D;

                if (mesh3 != null)
                {
                    swukp.SetRenderState(SharpDX.Direct3D9.RenderState.NormalizeNormals, true);
                    DrawWith3DDrawData(mesh3);
                    swukp.SetRenderState(SharpDX.Direct3D9.RenderState.NormalizeNormals, false);
                }
            }
        }

        /// <summary>
        /// Draws a fill pass over meshFill and a wireframe pass over meshWireframe, each only when
        /// its flag is set. HighlightColor is written into each drawn mesh's material emissive
        /// before drawing. The shade mode is cast by value into Direct3D9's ShadeMode, so the two
        /// enums must share numeric values.
        /// </summary>
        public override void DrawEngineMesh(Arction.RenderingEngine.EngineMesh meshFill, Arction.RenderingEngine.EngineMesh meshWireframe,
            bool drawFill, bool drawWireframe, Arction.RenderingDefinitions.Cull cull, Arction.RenderingDefinitions.ShadeMode shadeMode, Arction.RenderingDefinitions.ColorRD HighlightColor)
        {
            swukp.SetRenderState(SharpDX.Direct3D9.RenderState.ShadeMode, (SharpDX.Direct3D9.ShadeMode)shadeMode);

            bool pushTransparent = false;
            if (drawFill)
            {
                // Fill pass: depth test and write on, culling as requested. Opaque meshes draw in
                // chain order; meshes with HasTransparentColors are kept in alb and drawn
                // afterwards, and pushTransparent records for the wireframe pass that any existed.
                swukp.SetRenderState(SharpDX.Direct3D9.RenderState.NormalizeNormals, true);

                // Filled triangles
                SetRenderState(RenderingDefinitions.RenderState.DepthTestEnable, true);
                SetRenderState(RenderingDefinitions.RenderState.DepthWriteEnable, true);

                List<EngineMesh> alb = new List<EngineMesh>();

                Arction.RenderingEngine.EngineMesh mesh = meshFill;

                SetRenderState(RenderingDefinitions.RenderState.Cull, cull);
                while (mesh != null)
                {
                    DrawData3DWith3D mesh3W3D = mesh.DrawData as DrawData3DWith3D;
                    if (mesh.Material.texture != null && mesh3W3D.TextureIndex < 0)
                    {
                        mesh3W3D.TextureIndex = CreateTexture(mesh.Material.texture, 255);
                    }

                    if (mesh.HasTransparentColors)
                    {
                        pushTransparent = true;
                        alb.Add(mesh);
                    }
                    else
                    {
                        mesh.Material.material.Emissive = HighlightColor;
                        SetMaterial(mesh.Material.material);
                        SetTexture(0, mesh3W3D.TextureIndex);

                        DrawWith3DDrawData(mesh.DrawData);
                    }
                    mesh = mesh.Next;
                }

                foreach (Arction.RenderingEngine.EngineMesh semsh in alb)
                {
                    semsh.Material.material.Emissive = HighlightColor;
                    SetMaterial(semsh.Material.material);
                    DrawData3DWith3D mesh3 = semsh.DrawData as DrawData3DWith3D;
                    SetTexture(0, mesh3.TextureIndex);

                    DrawWith3DDrawData(mesh3);
                }

                // Culling, depth test, renormalization and texture slot 0 are reset after the fill
                // pass.
                swukp.SetRenderState(SharpDX.Direct3D9.RenderState.NormalizeNormals, false);
                SetRenderState(RenderingDefinitions.RenderState.DepthTestEnable, false);
                SetRenderState(RenderingDefinitions.RenderState.Cull, Arction.RenderingDefinitions.Cull.None);
                SetTexture(0, -1);
            }

            if (drawWireframe)
            {
                swukp.SetRenderState(SharpDX.Direct3D9.RenderState.NormalizeNormals, true);

                // Wireframe lines don't write depth, so lines don't block one another in the depth
                // buffer.
                SetRenderState(RenderingDefinitions.RenderState.DepthWriteEnable, false);

                SetRenderState(RenderingDefinitions.RenderState.DepthTestEnable, true);

                // Wireframe based on triangle
                swukp.SetRenderState(SharpDX.Direct3D9.RenderState.FillMode, SharpDX.Direct3D9.FillMode.Wireframe);

                // Cases: no fill pass gives no culling with depth test on; a fill pass with
                // transparent meshes gives no culling and depth test off, so lines behind
                // see-through surfaces stay visible; an opaque fill pass keeps the fill's culling
                // with depth test on.
                if (!drawFill || pushTransparent)
                {
                    SetRenderState(RenderingDefinitions.RenderState.Cull, Arction.RenderingDefinitions.Cull.None);
                    SetRenderState(RenderingDefinitions.RenderState.DepthTestEnable, !pushTransparent);
                }
                else
                {
                    SetRenderState(RenderingDefinitions.RenderState.Cull, cull);
                    SetRenderState(RenderingDefinitions.RenderState.DepthTestEnable, true);
                }
                Arction.RenderingEngine.EngineMesh mesh = meshWireframe;

                while (mesh != null)
                {
                    DrawData3DWith3D mesh3 = mesh.DrawData as DrawData3DWith3D;
                    mesh.Material.material.Emissive = HighlightColor;
                    SetMaterial(mesh.Material.material);
                    SetTexture(0, mesh3.TextureIndex);
                    DrawWith3DDrawData(mesh.DrawData);
                    mesh = mesh.Next;
                }

                // Restores solid fill and turns depth test and depth write off.
                swukp.SetRenderState(SharpDX.Direct3D9.RenderState.NormalizeNormals, false);
                swukp.SetRenderState(SharpDX.Direct3D9.RenderState.FillMode, SharpDX.Direct3D9.FillMode.Solid);

                SetRenderState(RenderingDefinitions.RenderState.DepthTestEnable, false);
                SetRenderState(RenderingDefinitions.RenderState.DepthWriteEnable, false);
            }
        }

        /// <summary>
        /// A handle that doesn't map to a DrawData3DWithTexture yields null, which subDrawTexture
        /// ignores.
        /// </summary>
        public override void DrawTexture(int tex, int left, int top, int width, int height)
        {
            DrawData3DWithTexture texture = m_TextureUVContainer.GetItem(tex) as DrawData3DWithTexture;

            subDrawTexture(texture, left, top, width, height);
        }

        /// <summary>
        /// Draws the texture as a screen-space quad at left, top, width by height pixels. Four
        /// pre-transformed vertices (PositionRhw with z 0 and rhw 1, white color) form 2 triangles
        /// as a triangle strip. Returns without drawing when the texture, its Direct3D texture or
        /// the device is null.
        /// </summary>
        private void subDrawTexture(DrawData3DWithTexture myTexture, int left, int top, int width, int height)
        {

            if (myTexture == null || myTexture.Texture == null || swukp == null)
                return;

            swukp.SetTexture(0, myTexture.Texture);

            int green = Arction.RenderingDefinitions.ColorRD.White.ToArgb();
            int indCount = 2;

            FVF_VtxTex[] vt = new FVF_VtxTex[4];

            // m_fU and m_fV give the texture coordinates of the right and bottom edges. When
            // either isn't 1, the matching near coordinate is that value divided by the size plus
            // one; m_fU 0.5 and width 99 give a left u of 0.005.
            float fl_uSoze = myTexture.m_fU;
            float fl_vSoze = myTexture.m_fV;

            float left_ = 0;
            float top_ = 0;

            if (fl_uSoze != 1.0)
            {
                left_ = fl_uSoze / (width + 1);
            }
            if (fl_vSoze != 1.0)
            {
                top_ = fl_vSoze / (height + 1);
            }

            // Slots are filled out of order so slot 1 is top-right and slot 2 bottom-left, the
            // strip order that makes two triangles cover the rectangle.
            vt[0] = new FVF_VtxTex(left, top, 0f, 1f, green, left_, top_);
            vt[2] = new FVF_VtxTex(left, top + height, 0f, 1f, green, left_, fl_vSoze);
            vt[1] = new FVF_VtxTex(left + width, top, 0f, 1f, green, fl_uSoze, top_);
            vt[3] = new FVF_VtxTex(left + width, top + height, 0f, 1f, green, fl_uSoze, fl_vSoze);

            swukp.VertexFormat = SharpDX.Direct3D9.VertexFormat.PositionRhw | SharpDX.Direct3D9.VertexFormat.Diffuse | SharpDX.Direct3D9.VertexFormat.Texture1;

            swukp.DrawUserPrimitives<FVF_VtxTex>(SharpDX.Direct3D9.PrimitiveType.TriangleStrip, indCount, vt);

            // Unbinds the texture so it doesn't stay on stage 0 for later draws.
            swukp.SetTexture(0, null);
        }

        /// <summary>
        /// Same quad as subDrawTexture but over the full 0 to 1 texture range, swapping the u ends
        /// when mirrorX is set and the v ends when mirrorY is set; with mirrorX the left edge
        /// samples u = 1 and the right edge u = 0.
        /// </summary>
        public override void DrawTexture(int tex, int left, int top, int width, int height, bool mirrorX, bool mirrorY)
        {
            DrawData3DWithTexture myTexture = m_TextureUVContainer.GetItem(tex) as DrawData3DWithTexture;
            if (myTexture == null || myTexture.Texture == null || swukp == null)
                return;

            swukp.SetTexture(0, myTexture.Texture);

            int green = Arction.RenderingDefinitions.ColorRD.White.ToArgb();
            int indCount = 2;

            FVF_VtxTex[] vt = new FVF_VtxTex[4];

            float tmpLeftL = 0;
            float tmpRightL = 1;

            float tmpTopL = 0;
            float tmpBottomL = 1;
            if (mirrorX)
            {
                float tmpA = tmpRightL;
                tmpRightL = tmpLeftL;
                tmpLeftL = tmpA;
            }
            if (mirrorY)
            {
                float tmpB = tmpTopL;
                tmpTopL = tmpBottomL;
                tmpBottomL = tmpB;
            }


            vt[0] = new FVF_VtxTex(left, top, 0f, 1f, green, tmpLeftL, tmpTopL);
            vt[2] = new FVF_VtxTex(left, top + height, 0f, 1f, green, tmpLeftL, tmpBottomL);
            vt[1] = new FVF_VtxTex(left + width, top, 0f, 1f, green, tmpRightL, tmpTopL);
            vt[3] = new FVF_VtxTex(left + width, top + height, 0f, 1f, green, tmpRightL, tmpBottomL);

            swukp.VertexFormat = SharpDX.Direct3D9.VertexFormat.PositionRhw | SharpDX.Direct3D9.VertexFormat.Diffuse | SharpDX.Direct3D9.VertexFormat.Texture1;

            swukp.DrawUserPrimitives<FVF_VtxTex>(SharpDX.Direct3D9.PrimitiveType.TriangleStrip, indCount, vt);

            swukp.SetTexture(0, null);
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void DrawVolume(Arction.RenderingEngine.VolumeData inputData, bool backFaceRerender)
        {

        }

        /// <summary>
        /// Copies the rectCopy region of the texture's surface to the same region of the current
        /// render target without filtering. The copy happens only when the surface is exactly width
        /// by height; otherwise, or when the handle isn't a texture, it returns false.
        /// </summary>
        public override bool DrawMapTexture(int texture, int left, int top, int width, int height, ref Arction.RenderingDefinitions.RectangleRD rectCopy)
        {
            DrawData3DWithTexture target = m_TextureUVContainer.GetItem(texture) as DrawData3DWithTexture;

            if (target == null)
                return false;

            target.UpdateFromObject();

            // When no surface is held yet, the texture's level 0 surface is fetched and kept in
            // TextureSurface.
            SharpDX.Direct3D9.Surface thisSurf = target.Surface;
            if (thisSurf == null)
                thisSurf = target.TextureSurface = target.Texture.GetSurfaceLevel(0);


            SharpDX.Direct3D9.SurfaceDescription desc = thisSurf.Description;

            if (desc.Width == width && desc.Height == height)
            {
                // The destination is the surface of the render target stored under
                // GetRenderTarget's handle, or the device's render target 0 when the container has
                // none; only the latter is disposed after the copy.
                int rt = GetRenderTarget();

                DrawData3DWithTexture target2 = m_TextureUVContainer.GetItem(rt) as DrawData3DWithTexture;
                SharpDX.Direct3D9.Surface targetSurf = target2 != null ? target2.Surface : swukp.GetRenderTarget(0);

                // Rectangle edges are truncated to int and used as both source and destination, so
                // the region is neither moved nor scaled.
                SharpDX.Mathematics.Interop.RawRectangle sourceRect = new SharpDX.Mathematics.Interop.RawRectangle((int)rectCopy.Left, (int)rectCopy.Top, (int)rectCopy.Right, (int)rectCopy.Bottom);
                swukp.StretchRectangle(thisSurf, sourceRect, targetSurf, sourceRect, SharpDX.Direct3D9.TextureFilter.None);
                if (target2 == null)
                {
                    targetSurf.Dispose();
                }

                // Unless the aux or save surface flag is set, the render target item is disposed
                // in the container after the copy.
                if (!m_bUseAuxSurface && !m_bUseSaveSurface && 0 <= rt)
                {
                    m_TextureUVContainer.DisposeItem(rt);
                }

                return true;
            }

            return false;
        }
    }
}

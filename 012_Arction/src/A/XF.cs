// Written from its callers (012's 3D series, mesh models and pie slices; the pie slice calls it DrawRoutines):
// geometry routines that build primitive containers (DJ). Partial: 025 also names a class of namespace A XF.
using System;
using System.Collections.Generic;
using SharpDX;

namespace A
{
    internal partial class XF
    {
        #region Indices

        /// <summary>32-bit triangle indices as 16-bit ones (null stays null).</summary>
        internal static ushort[] T(uint[] indices)
        {
            if (indices == null)
            {
                return null;
            }
            ushort[] result = new ushort[indices.Length];
            for (int i = 0; i < indices.Length; i++)
            {
                result[i] = (ushort)indices[i];
            }
            return result;
        }

        /// <summary>16-bit triangle indices as 32-bit ones (null stays null).</summary>
        internal static uint[] U(ushort[] indices)
        {
            if (indices == null)
            {
                return null;
            }
            uint[] result = new uint[indices.Length];
            for (int i = 0; i < indices.Length; i++)
            {
                result[i] = indices[i];
            }
            return result;
        }

        #endregion

        #region Lighting

        // 012's vertices carry no normal of their own; the renderer lights the surfaces. The calls below keep the
        // callers' lighting steps and leave the vertices as they are.

        internal static void I(EE[] vertices, uint[] indices, bool reverseShading, int threadCount, bool useThreadPool)
        {
            // EE has no normal to write (position and colour only).
        }

        internal static void I(TexturedVertex[] vertices, uint[] indices, bool reverseShading, int threadCount, bool useThreadPool)
        {
            // TexturedVertex has no normal to write (position and texture coordinate only).
        }

        internal static void O(EE[] vertices, bool reverseShading)
        {
            // EE has no normal to write.
        }

        internal static void P(TexturedVertex[] vertices, bool reverseShading)
        {
            // TexturedVertex has no normal to write.
        }

        /// <summary>
        /// Fills the container's normals (J): each vertex gets the normalized sum of the normals of the triangles it
        /// belongs to.
        /// </summary>
        internal static DJ G(DJ container)
        {
            if (container == null)
            {
                return null;
            }
            Vector3[] positions = null;
            if (container.B != null)
            {
                positions = new Vector3[container.B.Length];
                for (int i = 0; i < positions.Length; i++)
                {
                    positions[i] = container.B[i].C;
                }
            }
            else if (container.F != null)
            {
                positions = new Vector3[container.F.Length];
                for (int i = 0; i < positions.Length; i++)
                {
                    positions[i] = container.F[i].B;
                }
            }
            if (positions == null)
            {
                return container;
            }
            uint[] indices = container.H ?? U(container.G);
            Vector3[] normals = new Vector3[positions.Length];
            int triangleCount = indices != null ? indices.Length / 3 : positions.Length / 3;
            for (int t = 0; t < triangleCount; t++)
            {
                int a = indices != null ? (int)indices[3 * t] : 3 * t;
                int b = indices != null ? (int)indices[3 * t + 1] : 3 * t + 1;
                int c = indices != null ? (int)indices[3 * t + 2] : 3 * t + 2;
                Vector3 normal = Vector3.Cross(positions[b] - positions[a], positions[c] - positions[a]);
                normals[a] += normal;
                normals[b] += normal;
                normals[c] += normal;
            }
            for (int i = 0; i < normals.Length; i++)
            {
                if (normals[i].LengthSquared() > 0f)
                {
                    normals[i].Normalize();
                }
            }
            container.J = normals;
            return container;
        }

        /// <summary>Normals of a mesh scaled by a model transform (the mesh keeps its own normals here).</summary>
        internal static void IB(SharpDX.Direct3D9.Mesh mesh, Matrix scaling)
        {
            // The engines draw 012's models from their own normals; the Direct3D 9 mesh (the stand-in's) holds none to scale.
        }

        #endregion

        #region Bar shapes

        /// <summary>A box bar of the given size standing on its centre point.</summary>
        internal static DJ V(float width, float height, float depth, Vector3 center, System.Drawing.Color color)
        {
            return Prism(4, width / 2f, width / 2f, height, depth / width, center, color.ToArgb(), Math.PI / 4);
        }

        /// <summary>A beveled bar (the bevel is not modelled: a box).</summary>
        internal static DJ DB(float width, float height, float depth, float cornerSizePercent, Vector3 center, System.Drawing.Color color)
        {
            return V(width, height, depth, center, color);
        }

        /// <summary>A cylinder of the given radius and height.</summary>
        internal static DJ BB(float radius, float height, int detail, Vector3 center, System.Drawing.Color color)
        {
            return Prism(Math.Max(3, detail), radius, radius, height, 1f, center, color.ToArgb(), 0);
        }

        /// <summary>A cone (upside down when reversed).</summary>
        internal static DJ CB(float radius, float height, int detail, Vector3 center, System.Drawing.Color color, bool reversed)
        {
            return reversed
                ? Prism(Math.Max(3, detail), 0f, radius, height, 1f, center, color.ToArgb(), 0)
                : Prism(Math.Max(3, detail), radius, 0f, height, 1f, center, color.ToArgb(), 0);
        }

        /// <summary>A rounded cylinder (the rounding is not modelled: a cylinder).</summary>
        internal static DJ AB(float radius, float height, float cornerSizePercent, int detail, int roundingDetail, Vector3 center, System.Drawing.Color color)
        {
            return BB(radius, height, detail, center, color);
        }

        /// <summary>A pyramid (upside down when reversed).</summary>
        internal static DJ EB(float width, float height, float depth, Vector3 center, System.Drawing.Color color, bool reversed)
        {
            float radius = width / 2f;
            return reversed
                ? Prism(4, 0f, radius, height, depth / width, center, color.ToArgb(), Math.PI / 4)
                : Prism(4, radius, 0f, height, depth / width, center, color.ToArgb(), Math.PI / 4);
        }

        /// <summary>
        /// A sphere of the given radius around the centre (stacks from pole to pole, slices around), e.g. the unit
        /// sphere the ellipsoid bars scale.
        /// </summary>
        internal static DJ SB(float radius, int slices, int stacks, Vector3 center, System.Drawing.Color color)
        {
            slices = Math.Max(3, slices);
            stacks = Math.Max(2, stacks);
            int argb = color.ToArgb();
            List<EE> vertices = new List<EE>();
            List<uint> indices = new List<uint>();
            for (int stack = 0; stack < stacks; stack++)
            {
                double phi0 = Math.PI * stack / stacks;
                double phi1 = Math.PI * (stack + 1) / stacks;
                for (int slice = 0; slice < slices; slice++)
                {
                    double theta0 = 2 * Math.PI * slice / slices;
                    double theta1 = 2 * Math.PI * (slice + 1) / slices;
                    Vector3 a = center + SpherePoint(radius, phi0, theta0);
                    Vector3 b = center + SpherePoint(radius, phi0, theta1);
                    Vector3 c = center + SpherePoint(radius, phi1, theta1);
                    Vector3 d = center + SpherePoint(radius, phi1, theta0);
                    if (stack == 0)
                        AddTriangle(vertices, indices, a, c, d, argb);
                    else if (stack == stacks - 1)
                        AddTriangle(vertices, indices, a, b, d, argb);
                    else
                        AddQuad(vertices, indices, a, b, c, d, argb);
                }
            }
            return Container(vertices, indices);
        }

        private static Vector3 SpherePoint(float radius, double phi, double theta)
        {
            return new Vector3((float)(radius * Math.Sin(phi) * Math.Cos(theta)), (float)(radius * Math.Cos(phi)), (float)(radius * Math.Sin(phi) * Math.Sin(theta)));
        }

        /// <summary>
        /// A prism of the given number of sides from bottom radius to top radius (0: a cone or pyramid), centred on
        /// the point in X and Z, standing from its Y; depthScale stretches it along Z.
        /// </summary>
        private static DJ Prism(int sides, float bottomRadius, float topRadius, float height, float depthScale, Vector3 center, int color, double startAngle)
        {
            List<EE> vertices = new List<EE>();
            List<uint> indices = new List<uint>();
            float corner = (float)Math.Sqrt(2.0);
            float scale = sides == 4 ? corner : 1f;
            for (int i = 0; i < sides; i++)
            {
                double a0 = startAngle + 2 * Math.PI * i / sides;
                double a1 = startAngle + 2 * Math.PI * (i + 1) / sides;
                Vector3 b0 = center + new Vector3((float)Math.Cos(a0) * bottomRadius * scale, 0f, (float)Math.Sin(a0) * bottomRadius * scale * depthScale);
                Vector3 b1 = center + new Vector3((float)Math.Cos(a1) * bottomRadius * scale, 0f, (float)Math.Sin(a1) * bottomRadius * scale * depthScale);
                Vector3 t0 = center + new Vector3((float)Math.Cos(a0) * topRadius * scale, height, (float)Math.Sin(a0) * topRadius * scale * depthScale);
                Vector3 t1 = center + new Vector3((float)Math.Cos(a1) * topRadius * scale, height, (float)Math.Sin(a1) * topRadius * scale * depthScale);
                AddQuad(vertices, indices, b0, b1, t1, t0, color);
                AddTriangle(vertices, indices, center, b1, b0, color);
                AddTriangle(vertices, indices, center + new Vector3(0f, height, 0f), t0, t1, color);
            }
            return Container(vertices, indices);
        }

        #endregion

        #region Pie slices

        /// <summary>A pie slice between the angles (degrees); its top, side and bottom parts are returned too.</summary>
        internal static DJ CreatePieSlice(float radius, float height, float rounding, int slices, int roundingSegments, double startAngle, double endAngle, Vector3 center, System.Drawing.Color color, out DJ top, out DJ side, out DJ bottom)
        {
            return CreateDonutSlice(radius, 0f, height, rounding, slices, roundingSegments, startAngle, endAngle, center, color, out top, out side, out bottom);
        }

        /// <summary>A ring slice from the inner to the outer radius between the angles (degrees); the rounding of the edges is not modelled.</summary>
        internal static DJ CreateDonutSlice(float radius, float innerRadius, float height, float rounding, int slices, int roundingSegments, double startAngle, double endAngle, Vector3 center, System.Drawing.Color color, out DJ top, out DJ side, out DJ bottom)
        {
            int argb = color.ToArgb();
            int segments = Math.Max(1, slices);
            List<EE> topVertices = new List<EE>(), sideVertices = new List<EE>(), bottomVertices = new List<EE>();
            List<uint> topIndices = new List<uint>(), sideIndices = new List<uint>(), bottomIndices = new List<uint>();
            Vector3 up = new Vector3(0f, height, 0f);
            for (int i = 0; i < segments; i++)
            {
                double a0 = (startAngle + (endAngle - startAngle) * i / segments) * Math.PI / 180.0;
                double a1 = (startAngle + (endAngle - startAngle) * (i + 1) / segments) * Math.PI / 180.0;
                Vector3 o0 = center + new Vector3((float)Math.Cos(a0) * radius, 0f, (float)Math.Sin(a0) * radius);
                Vector3 o1 = center + new Vector3((float)Math.Cos(a1) * radius, 0f, (float)Math.Sin(a1) * radius);
                Vector3 i0 = center + new Vector3((float)Math.Cos(a0) * innerRadius, 0f, (float)Math.Sin(a0) * innerRadius);
                Vector3 i1 = center + new Vector3((float)Math.Cos(a1) * innerRadius, 0f, (float)Math.Sin(a1) * innerRadius);
                AddQuad(topVertices, topIndices, i0 + up, o0 + up, o1 + up, i1 + up, argb);
                AddQuad(bottomVertices, bottomIndices, i1, o1, o0, i0, argb);
                AddQuad(sideVertices, sideIndices, o0, o1, o1 + up, o0 + up, argb);
                if (innerRadius > 0f)
                {
                    AddQuad(sideVertices, sideIndices, i1, i0, i0 + up, i1 + up, argb);
                }
                if (i == 0)
                {
                    AddQuad(sideVertices, sideIndices, i0, o0, o0 + up, i0 + up, argb);
                }
                if (i == segments - 1)
                {
                    AddQuad(sideVertices, sideIndices, o1, i1, i1 + up, o1 + up, argb);
                }
            }
            top = Container(topVertices, topIndices);
            side = Container(sideVertices, sideIndices);
            bottom = Container(bottomVertices, bottomIndices);
            List<EE> all = new List<EE>();
            List<uint> allIndices = new List<uint>();
            foreach (DJ part in new DJ[] { top, side, bottom })
            {
                uint offset = (uint)all.Count;
                all.AddRange(part.B);
                foreach (uint index in part.H)
                {
                    allIndices.Add(index + offset);
                }
            }
            return Container(all, allIndices);
        }

        #endregion

        #region Helpers

        private static void AddTriangle(List<EE> vertices, List<uint> indices, Vector3 a, Vector3 b, Vector3 c, int color)
        {
            uint first = (uint)vertices.Count;
            vertices.Add(new EE { C = a, G = color });
            vertices.Add(new EE { C = b, G = color });
            vertices.Add(new EE { C = c, G = color });
            indices.Add(first);
            indices.Add(first + 1);
            indices.Add(first + 2);
        }

        private static void AddQuad(List<EE> vertices, List<uint> indices, Vector3 a, Vector3 b, Vector3 c, Vector3 d, int color)
        {
            AddTriangle(vertices, indices, a, b, c, color);
            AddTriangle(vertices, indices, a, c, d, color);
        }

        /// <summary>A triangle-list container; the pie slice's vertex list (datapoints) holds the same positions.</summary>
        private static DJ Container(List<EE> vertices, List<uint> indices)
        {
            DJ container = new DJ();
            container.A = EI.A;
            container.B = vertices.ToArray();
            container.H = indices.ToArray();
            container.indices = container.H;
            container.stride = 1;
            container.datapoints = new DJ.PrimitivePoint[container.B.Length];
            for (int i = 0; i < container.B.Length; i++)
            {
                container.datapoints[i].point = container.B[i].C;
                container.datapoints[i].model = container.B[i].C;
            }
            return G(container);
        }

        #endregion
    }
}

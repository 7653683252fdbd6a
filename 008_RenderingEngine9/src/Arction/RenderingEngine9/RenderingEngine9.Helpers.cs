using System;
using System.Collections.Generic;
using System.IO;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;
using Effect = SharpDX.Direct3D9.Effect;
using Font = SharpDX.Direct3D9.Font;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Private members the engine's files call that its files do not define. Several are second names of
    /// methods the class has (other builds of the same source); those only call the method they stand for.
    /// </summary>
    public partial class RenderingEngine9
    {
        #region Device creation and disposal

        // yegxd: InitD3D9; yegyy: DisposeDevice; yegyz: InitializeDevice; yegyv: FreeResources;
        // yegza: GetSupportedAntiAliasFactor; yegyq: GetMultisampleType; yegzb: Create_AllInitialized;
        // yegzd: SetAntiAliasRenderStates; yegyp: Create_textureTargets; yegyr: CreateSaveSurface;
        // yegze: Dispose_SurfaceWPF; yegzf: Dispose_textureTargets; yegzg: Dispose_textureTargetpics;
        // yegxc: MonitorFromWindow; yegzh: CheckForMultisampling (depth-stencil format first).
        private bool yegxd(object renderTarget, EngineInitSettings initSettings, bool deviceRenew) { return InitD3D9(renderTarget, initSettings, deviceRenew); }
        private void yegyy() { DisposeDevice(); }
        private void yegyz(bool recreate) { InitializeDevice(recreate); }
        private void yegyv() { FreeResources(); }
        private uint yegza(Direct3D direct3D, uint requestedFactor, out int qualityLevels) { return GetSupportedAntiAliasFactor(direct3D, requestedFactor, out qualityLevels); }
        private MultisampleType yegyq(uint antiAliasFactor) { return GetMultisampleType(antiAliasFactor); }
        private void yegzb() { Create_AllInitialized(); }
        private void yegzd() { SetAntiAliasRenderStates(); }
        private void yegyp() { Create_textureTargets(); }
        private void yegyr() { CreateSaveSurface(); }
        private void yegze(bool disposeBackBuffer) { Dispose_SurfaceWPF(disposeBackBuffer); }
        private void yegzf() { Dispose_textureTargets(); }
        private void yegzg() { Dispose_textureTargetpics(); }
        private static IntPtr yegxc(IntPtr hwnd, uint flags) { return MonitorFromWindow(hwnd, flags); }
        private bool yegzh(Format depthStencilFormat, Format renderTargetFormat, MultisampleType multisampleType, out int qualityLevels, Direct3D direct3D) { return CheckForMultisampling(renderTargetFormat, depthStencilFormat, multisampleType, out qualityLevels, direct3D); }
        private bool GetRenderTargetNDepthSupportedInfo(Format depthStencilFormat, Format renderTargetFormat, MultisampleType multisampleType, out int qualityLevels, Direct3D direct3D) { return yegzh(depthStencilFormat, renderTargetFormat, multisampleType, out qualityLevels, direct3D); }

        // Names of the readable build for the same steps.
        private void DisposeD3D9Device(bool recreateLater) { DisposeDevice(); }
        private void DisposeDeviceResources() { DisposeDevice(); }
        private void DisposeBackBufferRTAA() { FreeSurfaces(); }
        private void DisposeBackBufferRTAA_WPF() { FreeSurfaces(); }
        private void CreateBackBufferRTAA() { CreateSurfaces(); }
        private void CreateBackBufferRTAA_WPF() { CreateSurfaces(); }
        private void CreateDefaultTextures() { Create_AllInitialized(); }
        private uint NegotiateSupportedAntiAliasAmount(Direct3D direct3D, uint requestedFactor, out int qualityLevels) { return GetSupportedAntiAliasFactor(direct3D, requestedFactor, out qualityLevels); }

        /// <summary>
        /// Multisample quality levels found when the anti-alias factor was last negotiated.
        /// </summary>
        private int m_AntiAliasType;

        /// <summary>
        /// Creates the Direct3D object: Direct3D 9Ex for the WPF control where the system has it (the D3DImage
        /// needs a shareable surface; swukq tells it was created), plain Direct3D 9 otherwise.
        /// </summary>
        private Direct3D yegym(bool wpfControl, RenderingEngine9 engine)
        {
            engine.swukq = false;
            if (wpfControl)
            {
                try
                {
                    var direct3DEx = new Direct3DEx();
                    engine.swukq = true;
                    return direct3DEx;
                }
                catch (SharpDXException)
                {
                }
                catch (DllNotFoundException)
                {
                }
            }
            return new Direct3D();
        }

        /// <summary>
        /// True when the adapter can give the engine a hardware device: there is an adapter and its
        /// capabilities can be read.
        /// </summary>
        private bool yegyn(IntPtr parentHandle, bool wpfControl, Direct3D direct3D)
        {
            if (direct3D == null || direct3D.AdapterCount < 1)
                return false;
            try
            {
                direct3D.GetDeviceCaps(0, SharpDX.Direct3D9.DeviceType.Hardware);
                return true;
            }
            catch (SharpDXException)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the render target swukj and the depth-stencil swukk the WPF control draws into when it uses
        /// the auxiliary surface (the size and multisampling of the back buffer).
        /// </summary>
        private void Create_textureTargets()
        {
            if (swukp == null || m_iBackBufferW < 1 || m_iBackBufferH < 1)
                return;
            Dispose_textureTargets();
            var multisampleType = GetMultisampleType(m_uiAntiAliasFactor);
            var multisampleQuality = swukd.MultiSampleQuality;
            swukj = Surface.CreateRenderTarget(swukp, m_iBackBufferW, m_iBackBufferH, Format.A8R8G8B8, multisampleType, multisampleQuality, false);
            swukk = Surface.CreateDepthStencil(swukp, m_iBackBufferW, m_iBackBufferH, Format.D24S8, multisampleType, multisampleQuality, false);
        }

        /// <summary>
        /// Replaces the device's depth-stencil buffer with one of the given size. The stencil masks draw with a
        /// small buffer and then restore the previous size.
        /// </summary>
        private void ResizeDepthStencilBuffer(int count, int width, int height)
        {
            if (swukp == null || width < 1 || height < 1)
                return;
            if (swukk != null && !swukk.IsDisposed && m_iDepthStencilBufferW == width && m_iDepthStencilBufferH == height)
                return;
            if (swukk != null && !swukk.IsDisposed)
                swukk.Dispose();
            swukk = Surface.CreateDepthStencil(swukp, width, height, Format.D24S8, MultisampleType.None, 0, false);
            swukp.DepthStencilSurface = swukk;
            m_iDepthStencilBufferW = width;
            m_iDepthStencilBufferH = height;
        }

        private Dictionary<string, Font> m_ResizedFonts;
        private List<string> m_ResizedFontsKeys;
        private object m_pMonitor;

        #endregion

        #region Effects

        /// <summary>
        /// Effects are used where the device runs shader model 3.
        /// </summary>
        private bool m_bEffectsEnabled { get { return swukc; } }

        /// <summary>
        /// Direct3D 9 has no shader model 4.
        /// </summary>
        private bool m_bCanUseShadersV4 { get { return false; } }

        private bool EffectAllocCountLessThan(int[] allocated, int[] requested) { return Array_of_lowerThanOrEqualTo(allocated, requested); }
        private Macro[] GetEffectAllocCountDefines(int[] tableAllocCounts) { return GetShaderMacros(tableAllocCounts); }
        private Effect LoadEffect(string shaderName, out Stream program, Macro[] defines, out string errors, bool useSinglePass, string singlePassShaderName)
        {
            return CompileAndLoadSharpDXEffectFile(shaderName, out errors, defines, out program, useSinglePass, singlePassShaderName);
        }

        #endregion

        #region Vertex conversion and normals

        /// <summary>
        /// Turns untransformed 2D vertices into the pre-transformed form the hardware path draws (Z 0, RHW 1).
        /// Null gives null.
        /// </summary>
        private static dyhwi[] ToVertexBuffer(dyhwg[] vertices)
        {
            if (vertices == null)
                return null;
            var result = new dyhwi[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                result[i].X = vertices[i].X;
                result[i].Y = vertices[i].Y;
                result[i].Z = 0f;
                result[i].RHW = 1f;
                result[i].Color = vertices[i].Color;
            }
            return result;
        }

        // The same conversion under the names of the other files.
        private static dyhwi[] gVertex_XYZColor_FromVertex_XYZColor2(dyhwg[] vertices) { return ToVertexBuffer(vertices); }
        private static dyhwi[] ConvertCustom2ToCustom3Array(dyhwg[] vertices) { return ToVertexBuffer(vertices); }
        private static void yegzz(dyhwg[] vertices, ref dyhwi[] target) { target = ToVertexBuffer(vertices); }

        /// <summary>
        /// Vertex2D form of untransformed vertices for the hardware path (RHW 1).
        /// </summary>
        private static Vertex2D[] ConvertToVertex2D(dyhwg[] vertices)
        {
            Vertex2D[] result = null;
            ConvertToVertex2D(vertices, ref result);
            return result;
        }

        /// <summary>
        /// Fills target from vertices, reusing target when its length matches.
        /// </summary>
        private static void ConvertToVertex2D(dyhwg[] vertices, ref Vertex2D[] target)
        {
            if (vertices == null)
            {
                target = null;
                return;
            }
            if (target == null || target.Length != vertices.Length)
                target = new Vertex2D[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                target[i].X = vertices[i].X;
                target[i].Y = vertices[i].Y;
                target[i].Color = vertices[i].Color;
                target[i].RHW = 1f;
            }
        }

        // Index narrowing under the names of the other files (values above 65535 wrap, as in indices32ToUInt16).
        private static ushort[] ToU16(uint[] indices) { return indices32ToUInt16(indices); }
        private static ushort[] ToShortIndices(uint[] indices) { return indices32ToUInt16(indices); }

        /// <summary>
        /// 32-bit copy of 16-bit indices.
        /// </summary>
        private static uint[] GetVertexIndexTriangles(ushort[] indices)
        {
            var result = new uint[indices.Length];
            for (int i = 0; i < indices.Length; i++)
                result[i] = indices[i];
            return result;
        }

        /// <summary>
        /// Normal of the triangle starting at vertex first, normalized; zero for a degenerate triangle.
        /// </summary>
        private static Vector3 CalcTupleNormal(ref dyhwr[] vertices, int first)
        {
            Vector3 normal = Vector3.Cross(vertices[first + 1].Position - vertices[first].Position, vertices[first + 2].Position - vertices[first].Position);
            if (normal.X != 0 || normal.Y != 0 || normal.Z != 0)
                normal.Normalize();
            return normal;
        }

        private static Vector3 ComputeMeshNormal(ref dyhwr[] vertices, int first) { return CalcTupleNormal(ref vertices, first); }

        /// <summary>
        /// Gives every triangle of a triangle list its flat normal; opposite turns the normals around.
        /// </summary>
        private static void CalculateNormals(dyhwr[] vertices, bool opposite)
        {
            if (vertices == null)
                return;
            for (int i = 0; i + 2 < vertices.Length; i += 3)
            {
                Vector3 normal = CalcTupleNormal(ref vertices, i);
                if (opposite)
                    normal = -normal;
                vertices[i].Normal = vertices[i + 1].Normal = vertices[i + 2].Normal = normal;
            }
        }

        private static void InvertNormals(dyhwr[] vertices)
        {
            if (vertices == null)
                return;
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].Normal = -vertices[i].Normal;
        }

        /// <summary>
        /// Recomputes the normals of an indexed triangle list after its positions moved: each vertex gets the
        /// normalized sum of the normals of the triangles that use it.
        /// </summary>
        private static void Transfrom3DDrawDataWithTriangles(dyhwr[] vertices, uint[] indices, bool recalculateNormals)
        {
            if (!recalculateNormals || vertices == null || indices == null)
                return;
            var sums = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < indices.Length; i += 3)
            {
                uint a = indices[i], b = indices[i + 1], c = indices[i + 2];
                Vector3 normal = Vector3.Cross(vertices[b].Position - vertices[a].Position, vertices[c].Position - vertices[a].Position);
                sums[a] += normal;
                sums[b] += normal;
                sums[c] += normal;
            }
            for (int i = 0; i < vertices.Length; i++)
            {
                if (sums[i].X != 0 || sums[i].Y != 0 || sums[i].Z != 0)
                    vertices[i].Normal = Vector3.Normalize(sums[i]);
            }
        }

        /// <summary>
        /// Recomputes the flat normals of a triangle list (three vertices per triangle) after its positions moved.
        /// </summary>
        private static void Transfrom3DDrawDataWithSimpleTriangles(dyhwr[] vertices, bool recalculateNormals)
        {
            if (recalculateNormals)
                CalculateNormals(vertices, false);
        }

        #endregion

        #region 3D meshes

        /// <summary>
        /// Rotates a mesh and then moves it: positions by rotation and translation, normals by the rotation.
        /// </summary>
        private void TransformMesh(ref DrawData3DObject mesh, ref Matrix rotation, ref Matrix translation)
        {
            if (mesh == null || mesh.vertexArray1 == null)
                return;
            Matrix transform = rotation * translation;
            var vertices = mesh.vertexArray1;
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].Position = Vector3.TransformCoordinate(vertices[i].Position, transform);
                vertices[i].Normal = Vector3.TransformNormal(vertices[i].Normal, rotation);
            }
            mesh.MarkVertexDataDirty();
        }

        /// <summary>
        /// Joins meshes (their vertex1 arrays and indices) into one new mesh of the first one's kind; the indices
        /// of each mesh are moved past the vertices before it, and are 16-bit where the device takes 16-bit
        /// indices and they fit. The joined meshes, which nothing else holds, are disposed. Null entries are
        /// skipped; no mesh gives null.
        /// </summary>
        private Arction.RenderingEngine.DrawData MergeDrawData(List<DrawData3DObject> meshes)
        {
            int vertexCount = 0;
            int indexCount = 0;
            MeshDrawData first = null;
            foreach (var mesh in meshes)
            {
                if (mesh == null || mesh.vertexArray1 == null)
                    continue;
                if (first == null)
                    first = mesh;
                vertexCount += mesh.vertexArray1.Length;
                indexCount += mesh.indices32 != null ? mesh.indices32.Length : (mesh.indices16 != null ? mesh.indices16.Length : mesh.vertexArray1.Length);
            }
            if (first == null)
                return null;

            var result = new DrawData3DObject(this);
            result.dataType = first.dataType;
            result.vertexArray1 = new dyhwr[vertexCount];
            var indices = new uint[indexCount];
            int vertexOffset = 0;
            int indexOffset = 0;
            foreach (var mesh in meshes)
            {
                if (mesh == null || mesh.vertexArray1 == null)
                    continue;
                Array.Copy(mesh.vertexArray1, 0, result.vertexArray1, vertexOffset, mesh.vertexArray1.Length);
                if (mesh.indices32 != null)
                    foreach (uint index in mesh.indices32) indices[indexOffset++] = (uint)(index + vertexOffset);
                else if (mesh.indices16 != null)
                    foreach (ushort index in mesh.indices16) indices[indexOffset++] = (uint)(index + vertexOffset);
                else
                    for (int i = 0; i < mesh.vertexArray1.Length; i++) indices[indexOffset++] = (uint)(i + vertexOffset);
                vertexOffset += mesh.vertexArray1.Length;
                mesh.Dispose();
            }
            if (swulm == RenderingEngineType.DirectX9_16bit && vertexCount <= ushort.MaxValue + 1)
                result.indices16 = ToU16(indices);
            else
                result.indices32 = indices;
            result.MarkVertexDataDirty();
            return result;
        }

        /// <summary>
        /// Dashed 3D hair lines: the dash pairs of the pattern as separate lines in the mesh's point-and-line
        /// vertices, colored from colors (one per point).
        /// </summary>
        private void MakePatternedLineVertices(ref DrawData3DObject dd, ref Vector3[] coords, int[] colors, LinePattern linePattern, int patternScale, bool separateLines)
        {
            var dashes = CreatePatterned3DHairLine(coords, null, separateLines, linePattern, patternScale, colors);
            var vertices = new dyhwo[dashes.Length];
            for (int i = 0; i < dashes.Length; i++)
            {
                vertices[i].Position = dashes[i].Position;
                vertices[i].Color = dashes[i].Color;
            }
            dd.vertices = vertices;
        }

        #endregion

        #region Triangle normals

        /// <summary>
        /// Gives each triangle of a list (three vertices each) the flat normal of its winding; without
        /// recalculateNormals, triangles that already have a normal keep it.
        /// </summary>
        private static void CalculateTriangleNormals(dyhwr[] triangles, bool recalculateNormals)
        {
            if (triangles == null)
                return;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                if (!recalculateNormals && triangles[i].Normal != Vector3.Zero)
                    continue;
                Vector3 normal = CalcTupleNormal(ref triangles, i);
                triangles[i].Normal = triangles[i + 1].Normal = triangles[i + 2].Normal = normal;
            }
        }

        private static void CalculateTrianglesNormal(dyhwr[] triangles, bool recalculateNormals) { CalculateTriangleNormals(triangles, recalculateNormals); }

        /// <summary>
        /// The flat normals of textured triangles (vertexnormal).
        /// </summary>
        private static void CalculateTrianglesNormal(dyhwt[] triangles, bool recalculateNormals)
        {
            if (triangles == null)
                return;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                if (!recalculateNormals && triangles[i].vertexnormal != Vector3.Zero)
                    continue;
                Vector3 normal = Vector3.Cross(triangles[i + 1].vertex - triangles[i].vertex, triangles[i + 2].vertex - triangles[i].vertex);
                if (normal != Vector3.Zero)
                    normal.Normalize();
                triangles[i].vertexnormal = triangles[i + 1].vertexnormal = triangles[i + 2].vertexnormal = normal;
            }
        }

        /// <summary>
        /// The 3D polygons and pies are built with zero normals; this gives their triangles the flat normals.
        /// </summary>
        private static void FillBufPartOpaque(dyhwr[] triangles, bool recalculateNormals) { CalculateTriangleNormals(triangles, recalculateNormals); }

        /// <summary>
        /// Reverses the winding of each triangle (swaps its last two corners) and turns its normal around.
        /// </summary>
        private static void FlipVerticeOrder3D(dyhwr[] triangles)
        {
            if (triangles == null)
                return;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                var corner = triangles[i + 1];
                triangles[i + 1] = triangles[i + 2];
                triangles[i + 2] = corner;
                triangles[i].Normal = -triangles[i].Normal;
                triangles[i + 1].Normal = -triangles[i + 1].Normal;
                triangles[i + 2].Normal = -triangles[i + 2].Normal;
            }
        }

        private static void FlipVerticeOrder3D(dyhwt[] triangles)
        {
            if (triangles == null)
                return;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                var corner = triangles[i + 1];
                triangles[i + 1] = triangles[i + 2];
                triangles[i + 2] = corner;
                triangles[i].vertexnormal = -triangles[i].vertexnormal;
                triangles[i + 1].vertexnormal = -triangles[i + 1].vertexnormal;
                triangles[i + 2].vertexnormal = -triangles[i + 2].vertexnormal;
            }
        }

        /// <summary>
        /// Orders each triangle clockwise as seen along +Z (the view direction): a triangle whose winding
        /// normal has a negative Z gets its last two corners swapped.
        /// </summary>
        private static void ReverseIfCounterClockWise(dyhwr[] triangles)
        {
            if (triangles == null)
                return;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 normal = Vector3.Cross(triangles[i + 1].Position - triangles[i].Position, triangles[i + 2].Position - triangles[i].Position);
                if (normal.Z < 0)
                {
                    var corner = triangles[i + 1];
                    triangles[i + 1] = triangles[i + 2];
                    triangles[i + 2] = corner;
                }
            }
        }

        /// <summary>
        /// The wall points carry their color already packed as ARGB.
        /// </summary>
        private static int ColorToArgb(int color) { return color; }

        #endregion

        #region Markers

        // Second names of the marker and line builders: yegzo: CreateLineMesh; yegzv: MakeLineArray; yegzt:
        // CreatePatternedLinesMesh; yehbl: RemoveAlpha85To255; yegyb and yegyc: SetDDUsageEnabled and
        // SetDDUsageDisabled.
        private dyhwg[] yegzo(PointFloat[] points, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, LineJointMitering mitering, float[] values) { return CreateLineMesh(points, width, pattern, patternFactor, antialias, mitering, values); }
        private dyhwg[] yegzv(PointFloat[] points, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, LineJointMitering mitering, bool allowEndJoint, bool forceBeginJoint, float[] values) { return MakeLineArray(points, width, pattern, patternFactor, antialias, mitering, allowEndJoint, forceBeginJoint, values); }
        private dyhwg[] yegzt(PointFloat[] points, bool separateLines, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, float[] values) { return CreatePatternedLinesMesh(points, separateLines, width, pattern, patternFactor, antialias, values); }
        private static void yehbl(Texture texture, int alpha) { RemoveAlpha85To255(texture, alpha); }
        private static void yegyb(DxTexture texture, int uses) { SetDDUsageEnabled(texture, uses); }
        private static void yegyc(DxTexture texture, int uses) { SetDDUsageDisabled(texture, uses); }

        /// <summary>
        /// Pre-transformed form of flat marker vertices (Z 0, RHW 1).
        /// </summary>
        private static void yegzy(dyhwf[] vertices, ref dyhwi[] target)
        {
            if (vertices == null)
            {
                target = null;
                return;
            }
            if (target == null || target.Length != vertices.Length)
                target = new dyhwi[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                target[i].X = vertices[i].X;
                target[i].Y = vertices[i].Y;
                target[i].Z = 0f;
                target[i].RHW = 1f;
                target[i].Color = vertices[i].Color;
            }
        }

        /// <summary>
        /// Moves a marker that only changed its position: every vertex array it holds is shifted by dx, dy.
        /// </summary>
        private static void yegxy(SeriesDrawData marker, float dx, float dy)
        {
            if (marker == null)
                return;
            if (marker.vertexArray1 != null)
                for (int i = 0; i < marker.vertexArray1.Length; i++) { marker.vertexArray1[i].X += dx; marker.vertexArray1[i].Y += dy; }
            if (marker.vertexArray2 != null)
                for (int i = 0; i < marker.vertexArray2.Length; i++) { marker.vertexArray2[i].X += dx; marker.vertexArray2[i].Y += dy; }
            if (marker.vertexArray3 != null)
                for (int i = 0; i < marker.vertexArray3.Length; i++) { marker.vertexArray3[i].X += dx; marker.vertexArray3[i].Y += dy; }
            if (marker.vertexArray4 != null)
                for (int i = 0; i < marker.vertexArray4.Length; i++) { marker.vertexArray4[i].oprcx += dx; marker.vertexArray4[i].oprcy += dy; }
            marker.MarkVertexDataDirty();
        }

        /// <summary>
        /// Textured marker quads: two triangles (6 vertices) per position, width by height plus the border on
        /// each side, turned by angle degrees, the whole texture mapped on them and tinted with color.
        /// </summary>
        private static dyhxa[] yehaw(PointFloat[] positions, float width, float height, float borderWidth, float angle, int color)
        {
            float halfWidth = width / 2f + borderWidth;
            float halfHeight = height / 2f + borderWidth;
            var corners = new Vector2[] { new Vector2(-halfWidth, -halfHeight), new Vector2(halfWidth, -halfHeight), new Vector2(halfWidth, halfHeight), new Vector2(-halfWidth, halfHeight) };
            var uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) };
            Matrix rotation = Matrix.RotationZ(-angle * (float)Math.PI / 180f);
            for (int c = 0; c < 4; c++)
                corners[c] = Vector2.TransformCoordinate(corners[c], rotation);
            int[] order = new int[] { 0, 1, 2, 0, 2, 3 };
            var vertices = new dyhxa[positions.Length * 6];
            for (int p = 0; p < positions.Length; p++)
            {
                for (int k = 0; k < 6; k++)
                {
                    int c = order[k];
                    vertices[p * 6 + k] = new dyhxa(positions[p].X + corners[c].X, positions[p].Y + corners[c].Y, 0f, 1f, color, uv[c].X, uv[c].Y);
                }
            }
            return vertices;
        }

        /// <summary>
        /// A flag marker as flat triangles: the flag of the engine base (body and stick, in color) turned by the
        /// flag's direction plus angle degrees.
        /// </summary>
        private static dyhwf[] FlagVertices(PointFloat[] positions, Shape shape, float width, float height, float angle, int color, float direction)
        {
            var result = new List<dyhwf>();
            foreach (var position in positions)
            {
                var triangles = TriangulateFlagList(position, shape, width, height, 0f, angle + direction, (ArgbColorArray)color, (ArgbColorArray)color, (ArgbColorArray)color, (ArgbColorArray)color, 1f);
                foreach (var vertex in triangles)
                {
                    var v = new dyhwf();
                    v.X = vertex.X;
                    v.Y = vertex.Y;
                    v.Color = vertex.Color;
                    result.Add(v);
                }
            }
            return result.ToArray();
        }

        // The flags by direction (degrees counter-clockwise from a flag pointing right).
        private static dyhwf[] yehbr(PointFloat[] positions, Shape shape, float width, float height, float angle, int color) { return FlagVertices(positions, shape, width, height, angle, color, 0f); }
        private static dyhwf[] yehbu(PointFloat[] positions, Shape shape, float width, float height, float angle, int color) { return FlagVertices(positions, shape, width, height, angle, color, 45f); }
        private static dyhwf[] yehbt(PointFloat[] positions, Shape shape, float width, float height, float angle, int color) { return FlagVertices(positions, shape, width, height, angle, color, 90f); }
        private static dyhwf[] yehbq(PointFloat[] positions, Shape shape, float width, float height, float angle, int color) { return FlagVertices(positions, shape, width, height, angle, color, 90f); }
        private static dyhwf[] yehbo(PointFloat[] positions, Shape shape, float width, float height, float angle, int color) { return FlagVertices(positions, shape, width, height, angle, color, 180f); }
        private static dyhwf[] yehbs(PointFloat[] positions, Shape shape, float width, float height, float angle, int color) { return FlagVertices(positions, shape, width, height, angle, color, 270f); }
        private static dyhwf[] yehbp(PointFloat[] positions, Shape shape, float width, float height, float angle, int color) { return FlagVertices(positions, shape, width, height, angle, color, 315f); }

        /// <summary>
        /// Dash state carried from one line segment to the next: the pattern part being drawn, the pixels of it
        /// already used, and whether that part is drawn (parity) or a gap.
        /// </summary>
        internal class RuntimeInfo
        {
            internal int currentPatternPart;
            internal float pixelsSplit;
            internal bool parity = true;
        }

        /// <summary>
        /// Per-point work of the ring marker (yegxn): glovw receives glovt vertices per point, glovu the points,
        /// glovx and glovz the inner and outer ring, glovy the colors; glowa is the body of the loop.
        /// </summary>
        private sealed partial class wnjcf
        {
            internal int glovt;
            internal PointFloat[] glovu;
            internal int glovv;
            internal dyhwf[] glovw;
            internal Vector2[] glovx;
            internal ArgbColorArray glovy;
            internal Vector2[] glovz;
            internal Action<int> glowa;
        }

        /// <summary>
        /// Per-point work of the star marker (yegxm): xannp petals of xannq vertices (xanno, centred on the
        /// point), filled from xannr at the centre to xanns at the tips, with an outline ring (xannm, in xannn)
        /// when xannj is set. Each point owns xanni vertices of xannk, the outline first.
        /// </summary>
        private sealed class wnjce
        {
            public int xanni;
            public bool xannj;
            public dyhwf[] xannk;
            public PointFloat[] xannl;
            public Vector2[] xannm;
            public ArgbColorArray xannn;
            public Vector2[] xanno;
            public int xannp;
            public int xannq;
            public ArgbColorArray xannr;
            public ArgbColorArray xanns;

            internal void vbsbc(int index)
            {
                int vertex = index * xanni;
                PointFloat center = xannl[index];
                if (xannj)
                {
                    int tips = xannq - 1;
                    for (int petal = 0; petal < xannp; petal++)
                    {
                        Vector2 inner1 = xanno[petal * xannq + 1], inner2 = xanno[petal * xannq + 2];
                        Vector2 outer1 = xannm[petal * tips], outer2 = xannm[petal * tips + 1];
                        foreach (Vector2 corner in new Vector2[] { outer1, outer2, inner1, inner1, outer2, inner2 })
                        {
                            xannk[vertex].ysllo = center.X + corner.X;
                            xannk[vertex].ysllp = center.Y + corner.Y;
                            xannk[vertex].ysllq = xannn[index];
                            vertex++;
                        }
                    }
                }
                for (int petal = 0; petal < xannp; petal++)
                {
                    for (int corner = 0; corner < 3; corner++)
                    {
                        Vector2 offset = xanno[petal * xannq + corner];
                        xannk[vertex].ysllo = center.X + offset.X;
                        xannk[vertex].ysllp = center.Y + offset.Y;
                        xannk[vertex].ysllq = corner == 0 ? xannr[index] : xanns[index];
                        vertex++;
                    }
                }
            }
        }

        #endregion

        #region Point shapes

        // The point and annotation shapes keep untransformed vertices (VertexPositionColor) and their
        // pre-transformed form; the shape builders they name are the marker builders of the engine.
        private static dyhwi[] HelperVertexPositionColorsDefaultToColored(dyhwg[] vertices) { return ToVertexBuffer(vertices); }
        private static dyhwi[] PrealloculateTransformedDotData(dyhwg[] vertices) { return ToVertexBuffer(vertices); }
        private static dyhxa[] MallocBitmapPoints(PointFloat[] positions, float width, float height, float borderWidth, float angle, int colorTint) { return yehaw(positions, width, height, borderWidth, angle, colorTint); }

        /// <summary>
        /// Untransformed vertices (position and color) of flat marker vertices.
        /// </summary>
        private static dyhwg[] ToVertexPositionColor(dyhwf[] vertices)
        {
            if (vertices == null)
                return null;
            var result = new dyhwg[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
                result[i] = new dyhwg(vertices[i].X, vertices[i].Y, vertices[i].Color);
            return result;
        }

        private dyhwg[] MallocSquares(PointFloat[] points, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint, Direction direction) { return ToVertexPositionColor(CreateRectangleVertices(points, shape, texture, antialiasing, width, height, borderWidth, angle, color1, color2, fillPoint, direction)); }
        private dyhwg[] MallocSquares(PointFloat[] points, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, out Vector2[] innerCorners, ArgbColorArray colors) { return ToVertexPositionColor(CreateRectangleBorderVertices(points, shape, texture, antialiasing, width, height, borderWidth, angle, out innerCorners, colors)); }
        private dyhwg[] MallocTriangles(PointFloat[] points, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint, Direction direction) { return ToVertexPositionColor(CreateTriangleVertices(points, shape, texture, antialiasing, width, height, borderWidth, angle, color1, color2, fillPoint, direction)); }
        private dyhwg[] MallocTriangles(PointFloat[] points, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, out Vector2[] innerCorners, ArgbColorArray colors) { return ToVertexPositionColor(CreateTriangleBorderVertices(points, shape, texture, antialiasing, width, height, borderWidth, angle, out innerCorners, colors)); }
        private dyhwg[] MallocTriangles(PointFloat[] points, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, Vector2[] corners, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint, Direction direction) { return ToVertexPositionColor(CreateTriangleFillVertices(points, shape, texture, antialiasing, width, height, borderWidth, angle, corners, color1, color2, fillPoint, direction)); }
        private static dyhwg[] MallocPyramids(PointFloat[] points, float width, float height, float outerWidth, float outerHeight, float angle, ArgbColorArray colors, out Vector2[] shapeVertices) { return ToVertexPositionColor(yegxn(points, width, height, outerWidth, outerHeight, angle, colors, out shapeVertices)); }
        private dyhwg[] MallocTriangleTips(PointFloat[] points, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint) { return ToVertexPositionColor(yegxo(points, shape, texture, antialiasing, width, height, borderWidth, angle, color1, color2, fillPoint)); }
        private static dyhwg[] MallocHalfTriangleTips(PointFloat[] points, float width, float height, float borderWidth, float angle, ArgbColorArray color1, ArgbColorArray color2, ArgbColorArray borderColors, GradientFillPoint fillPoint) { return ToVertexPositionColor(yegxp(points, width, height, borderWidth, angle, color1, color2, borderColors, fillPoint)); }
        private dyhwg[] MallocHalfTriangles(PointFloat[] points, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, ArgbColorArray borderColors, float angle, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint) { return ToVertexPositionColor(yegxm(points, shape, texture, antialiasing, width, height, borderWidth, borderColors, angle, color1, color2, fillPoint)); }

        // The shapes without a border in one color: rectangles and lines as quads, ellipses, circles and rounds
        // as fans, crosses as the cross marker.
        private dyhwg[] MallocRectangleOrLine(PointFloat[] points, Shape shape, float width, float height, float angle, int color) { return MallocSquares(points, shape, null, false, width, height, 0f, angle, color, color, GradientFillPoint.Solid, Direction.None); }
        private dyhwg[] MallocRectangle(PointFloat[] points, Shape shape, float width, float height, float angle, int color) { return MallocRectangleOrLine(points, shape, width, height, angle, color); }
        private dyhwg[] MallocLine(PointFloat[] points, Shape shape, float width, float height, float angle, int color) { return MallocRectangleOrLine(points, shape, width, height, angle, color); }
        private dyhwg[] MallocEllipse(PointFloat[] points, Shape shape, float width, float height, float angle, int color) { return MallocTriangleTips(points, shape, null, false, width, height, 0f, angle, color, color, GradientFillPoint.Solid); }
        private dyhwg[] MallocCircle(PointFloat[] points, Shape shape, float width, float height, float angle, int color) { return MallocEllipse(points, shape, width, height, angle, color); }
        private dyhwg[] MallocRounds(PointFloat[] points, Shape shape, float width, float height, float angle, int color) { return MallocEllipse(points, shape, width, height, angle, color); }
        private dyhwg[] MallocCrosses(PointFloat[] points, Shape shape, float width, float height, float angle, int color) { return MallocHalfTriangleTips(points, width, height, 0f, angle, color, color, color, GradientFillPoint.Solid); }

        private static dyhwg[] FillArrayWithGradientFillForLines(PointFloat[] points, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint, Direction direction, Vector2[] corners) { return ToVertexPositionColor(yegxq(points, color1, color2, fillPoint, direction, corners)); }

        // The pyramid bar shapes are the triangle markers (pointing up, or flat).
        private dyhwg[] GenerateShapesByWidthHeight(PointFloat[] points, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint, Direction direction) { return MallocTriangles(points, shape, texture, antialiasing, width, height, borderWidth, angle, color1, color2, fillPoint, direction); }
        private dyhwg[] GenerateFlatShapesByWidthHeight(PointFloat[] points, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint fillPoint) { return MallocTriangles(points, shape, texture, antialiasing, width, height, borderWidth, angle, color1, color2, fillPoint, Direction.Up); }

        #endregion

        #region Drawing from memory, buffers and textures

        // The draw helpers of the other files are RenDrawMem (vertices from memory) and DrawIndexedSplit (indexed).
        private void DrawPrimitiveVertices<T>(PrimitiveType primitiveType, T[] vertices, bool setDeclaration) where T : struct { RenDrawMem(primitiveType, vertices, setDeclaration); }
        private void DrawPrimitives<T>(PrimitiveType primitiveType, T[] vertices, bool setDeclaration) where T : struct { RenDrawMem(primitiveType, vertices, setDeclaration); }
        private void yegyj<T>(PrimitiveType primitiveType, T[] vertices, bool setDeclaration) where T : struct { RenDrawMem(primitiveType, vertices, setDeclaration); }
        private void RenderIndexed<T>(PrimitiveType primitiveType, T[] vertices, bool setDeclaration) where T : struct { RenDrawMem(primitiveType, vertices, setDeclaration); }
        private void DrawIndexedPrimitiveVertices<T, TIndex>(PrimitiveType primitiveType, T[] vertices, TIndex[] indices) where T : struct where TIndex : struct { DrawIndexedSplit(primitiveType, vertices, indices); }
        /// <summary>
        /// Draws 3D draw data with the mesh drawing of the engine (DrawData3D); the flag is its draw option
        /// (drawing from memory when no vertex buffer exists).
        /// </summary>
        private void DrawWith3DVNDD(MeshDrawData dd, bool drawOption) { DrawData3D(dd, drawOption); }
        /// <summary>
        /// Pre-transformed form of the 2D shape vertices (Z 0, RHW 1).
        /// </summary>
        private static dyhwi[] vert2TO3d(Vertex2D[] vertices)
        {
            if (vertices == null)
                return null;
            var result = new dyhwi[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                result[i].X = vertices[i].X;
                result[i].Y = vertices[i].Y;
                result[i].Z = 0f;
                result[i].RHW = 1f;
                result[i].Color = vertices[i].Color;
            }
            return result;
        }

        private IBitmapData CaptureRenderTarget(ImageFileFormat imageFormat, int texture) { return TakeBitmap(imageFormat, texture); }
        private static dyhwi[] CvtIndexed32To16(dyhwg[] vertices) { return ToVertexBuffer(vertices); }
        private MultisampleType GetMultisampleLevel(uint antiAliasFactor) { return GetMultisampleType(antiAliasFactor); }

        // Vertex buffers the engine releases with the device (swuil).
        private void RegisterVertexBuffer(DxVertexBuffer buffer) { lock (swuks) { swuil.Add(buffer); } }
        private void vb_created(DxVertexBuffer buffer) { RegisterVertexBuffer(buffer); }
        private void MaterialChanged(DxVertexBuffer buffer) { RegisterVertexBuffer(buffer); }
        private void postpone_vb_release_1(DxVertexBuffer buffer) { UnregisterVertexBuffer(buffer); }
        private void ReleaseVertexBuffer(DxVertexBuffer buffer) { UnregisterVertexBuffer(buffer); }
        private void ReleaseIndexBuffer(DxIndexBuffer buffer) { UnregisterIndexBuffer(buffer); }

        /// <summary>
        /// Keeps a device texture in the engine's list (swuij), whose textures are released with the device.
        /// </summary>
        private void EnableTexturePool(TextureUVBase texture)
        {
            lock (swukr) { swuij.Add(texture); }
        }

        /// <summary>
        /// Copies 32-bit pixels (width by height, rows packed) into level 0 of a texture, row by row at the
        /// texture's pitch.
        /// </summary>
        private static void LockTexturePortion(Texture texture, byte[] bytes, int width, int height)
        {
            if (texture == null || bytes == null)
                return;
            DataStream stream;
            DataRectangle rectangle = texture.LockRectangle(0, LockFlags.None, out stream);
            int rowBytes = width * 4;
            for (int y = 0; y < height && (y + 1) * rowBytes <= bytes.Length; y++)
            {
                stream.Position = (long)y * rectangle.Pitch;
                stream.Write(bytes, y * rowBytes, rowBytes);
            }
            texture.UnlockRectangle(0);
            stream.Dispose();
        }

        #endregion

        #region Text

        // The text paths: GDI+ text drawn through bitmaps (the "high Windows" quality) and Direct3D font text.
        private void DrawStringGDI(string text, PointFloat location, SharedFont font, ColorRD color, Alignment horizontalAlign, Alignment verticalAlign) { DrawStringOfText(text, location, font, color, horizontalAlign, verticalAlign); }
        private void DrawRotatedStringGDI(string text, PointFloat location, PointFloat anchor, SharedFont font, ColorRD color, double angle, ref RectangleRD rectTextMeasured) { DrawStringOfTextsWithOffsetAndAngle(text, location, anchor, font, color, angle, ref rectTextMeasured); }
        private void DrawRotatedStringDX(string text, PointFloat location, PointFloat anchor, SharedFont font, ColorRD color, double angle, ref RectangleRD rectTextMeasured) { DrawStringOfTextsWithOffsetAndAngle_SharpDXText(text, location, anchor, font, color, angle, ref rectTextMeasured); }
        private void DrawRotatedStringBatchGDI(List<BatchTextDrawItem> items) { DrawStringOfTexts_BitmapText(items); }
        private void DrawRotatedStringBatchDX(List<BatchTextDrawItem> items, bool recreateStencilState) { DrawStringOfTexts_SharpDXText(items, recreateStencilState); }
        private void DrawRotatedContourStringBatchDX(List<BatchTextDrawItem> items, bool recreateStencilState) { DrawStringOfTexts_SharpDXText2(items, recreateStencilState); }

        /// <summary>
        /// One unrotated string through the Direct3D font path (as DrawStringOfText does for the bitmap path).
        /// </summary>
        private void DrawStringDX(string text, PointFloat location, SharedFont font, ColorRD color, Alignment horizontalAlign, Alignment verticalAlign)
        {
            RectangleRD rect = default(RectangleRD);
            var item = new BatchTextDrawItem(null, null, text, location, font, color, horizontalAlign, verticalAlign, 0, ref rect);
            DrawStringOfTexts_SharpDXText(new List<BatchTextDrawItem>() { item });
            item.Dispose();
        }

        /// <summary>
        /// The Direct3D font of a font description, created once and kept in the engine's font buffers.
        /// </summary>
        private Font GetSelectFontContainer(SharedFont font)
        {
            if (font == null || swukp == null)
                return null;
            if (swuhz == null)
                swuhz = new DirectXFontBuffers();
            Font result;
            if (!swuhz.Fonts.TryGetValue(font, out result) || result == null || result.IsDisposed)
            {
                result = new Font(swukp, font.ToPlatFont());
                swuhz.Fonts[font] = result;
            }
            return result;
        }

        private object GetFont(SharedFont font) { return GetSelectFontContainer(font); }

        #endregion

        #region Surfaces

        // Static (not dynamic) buffers of the surfaces.
        private object StoreVertexBufferDataFrom3DVertices(object vertexBuffer, Arction.RenderingEngine.DrawData drawData) { return StoreVertexBufferDataFrom3DVertices(vertexBuffer, drawData, false); }
        private object StoreIndexBufferDataFromIndices(object indexBuffer, Arction.RenderingEngine.DrawData drawData) { return StoreIndexBufferDataFromIndices(indexBuffer, drawData, false); }

        /// <summary>
        /// Releases a vertex buffer the engine registered.
        /// </summary>
        private void Dispose(DxVertexBuffer buffer) { UnregisterVertexBuffer(buffer); }

        private static dyhwi[] CopyRawVerticesToNonIndexedTriangleList(dyhwg[] vertices) { return ToVertexBuffer(vertices); }
        private static uint[] GetIndicesUint(ushort[] indices) { return GetVertexIndexTriangles(indices); }
        private static ushort[] ConvertIndicesToUShort(uint[] indices) { return ToU16(indices); }

        private uint[] yehal(ushort[] indices) { return GetVertexIndexTriangles(indices); }
        private void yehap(dyhwr[] vertices, uint[] indices, bool reverse) { GenerateTriangleListNormals(vertices, indices, reverse); }
        private void yehag(dyhwr[] vertices, bool reverse) { GenerateNonIndexedTriangleListSurfaceSeriesFlatNormal(vertices, reverse); }
        /// <summary>
        /// Where the ray meets the triangle and how far from the ray's origin (-1 when it misses); the caller has
        /// already turned away the triangles facing from the camera direction vCamera.
        /// </summary>
        private static void DistanceToTriangle(ref Ray ray, ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, ref Vector3 vCamera, out Vector3 collisionPoint, out float collisionDistance)
        {
            collisionDistance = ray.Intersects(ref p1, ref p2, ref p3, out collisionPoint) ? Vector3.Distance(ray.Position, collisionPoint) : -1f;
        }

        private static dyhwi[] makeDynamicLinesFast(dyhwg[] vertices) { return ToVertexBuffer(vertices); }
        private static Array ConvertRawVertexdToVertexD(Array vertices) { return vertices; }

        // The three surface hit tests of the other build (colored, value and textured vertices) are one test over
        // the surface's own vertices and indices; the vertex copy they are given is not needed.
        private void IsMouseOverSurfaceSeries3D_Colored_OLD(MeshDrawData surface, object vertices, Ray pickRay, int iIndicesPerRow, out int mouseHitColumn, out int mouseHitRow, out float distance) { HitTestSurface(surface, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance); }
        private void IsMouseOverSurfaceSeries3D_Gradient_OLD(MeshDrawData surface, object vertices, Ray pickRay, int iIndicesPerRow, out int mouseHitColumn, out int mouseHitRow, out float distance) { HitTestSurface(surface, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance); }
        private void IsMouseOverSurfaceSeries3D_Mesh_OLD(MeshDrawData surface, object vertices, Ray pickRay, int iIndicesPerRow, out int mouseHitColumn, out int mouseHitRow, out float distance) { HitTestSurface(surface, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance); }

        /// <summary>
        /// The nearest triangle of a surface the ray meets: its distance from the ray's origin, and the grid cell
        /// of its first index (iIndicesPerRow indices per row of cells, six per cell). Without a hit the distance
        /// is NaN and the cell -1.
        /// </summary>
        private static void HitTestSurface(MeshDrawData surface, Ray pickRay, int iIndicesPerRow, out int mouseHitColumn, out int mouseHitRow, out float distance)
        {
            mouseHitColumn = mouseHitRow = -1;
            distance = float.NaN;
            Vector3[] positions = MeshPositions(surface);
            if (positions == null)
                return;
            int count = surface.indices32 != null ? surface.indices32.Length : surface.indices16 != null ? surface.indices16.Length : positions.Length;
            for (int i = 0; i + 2 < count; i += 3)
            {
                Vector3 p1 = positions[Index(surface, i)], p2 = positions[Index(surface, i + 1)], p3 = positions[Index(surface, i + 2)];
                Vector3 hit;
                if (!pickRay.Intersects(ref p1, ref p2, ref p3, out hit))
                    continue;
                float d = Vector3.Distance(pickRay.Position, hit);
                if (float.IsNaN(distance) || d < distance)
                {
                    distance = d;
                    mouseHitRow = iIndicesPerRow > 0 ? i / iIndicesPerRow : 0;
                    mouseHitColumn = iIndicesPerRow > 0 ? (i % iIndicesPerRow) / 6 : i / 6;
                }
            }
        }

        private static int Index(MeshDrawData mesh, int i)
        {
            return mesh.indices32 != null ? (int)mesh.indices32[i] : mesh.indices16 != null ? mesh.indices16[i] : i;
        }

        /// <summary>
        /// An intensity grid is drawn indexed when its vertices fit the device's largest vertex index.
        /// </summary>
        private bool IntensitySeries_IsIndexedDrawing(int vertexCols, int vertexRows) { return (long)vertexCols * vertexRows <= swuln; }
        private static uint[] ushort2Uint32(ushort[] indices) { return GetVertexIndexTriangles(indices); }
        private static void FillGridLightingArray(dyhwr[] vertices, uint[] indices, bool reverse) { GenerateTriangleListNormals(vertices, indices, reverse); }
        private static void FillGridLightingArray(dyhwr[] vertices, bool reverse) { GenerateNonIndexedTriangleListSurfaceSeriesFlatNormal(vertices, reverse); }

        private void DrawTextureUV(DxTexture texture, int left, int top, int width, int height) { subDrawTexture(texture, left, top, width, height); }
        private void ApplyTextureStageStates(int blendOperation, int sourceBlend, int destinationBlend) { SetBlendStates(blendOperation, sourceBlend, destinationBlend); }

        /// <summary>
        /// The visible segments of a cursor outline (pairs of points) placed at each of the first iPointCount
        /// centers.
        /// </summary>
        private static CursorQuadVertex[] CreateQuadBasedBasicCursorShapesCommon(PointFloat[] centerPoints, Shape shape, Vector2[] points, bool[] visible, int iPointCount)
        {
            var segments = new List<CursorQuadVertex>();
            for (int c = 0; c < iPointCount; c++)
            {
                var center = new Vector2(centerPoints[c].X, centerPoints[c].Y);
                for (int i = 0; i + 1 < points.Length; i += 2)
                {
                    if (visible[i])
                        segments.Add(new CursorQuadVertex { Start = center + points[i], End = center + points[i + 1] });
                }
            }
            return segments.ToArray();
        }

        // The smoothed normals of a mesh split into parts for parallel work (wnjbb textured, wnjbc colored,
        // wnjbd surface vertices): each part adds the face normal of each of its triangles to the vertices of the
        // triangle, in its own array, and signals that it is done; the parts' arrays are then summed per vertex.
        private static void yehao(wnjbb part) { AddPartNormals(i => part.cnwxw[i].vertex, part.cnwxx, part.cnwxy, part.cnwxz, part.cnwya, part.cnwyb, part.cnwyc); }
        private static void yehar(wnjbc part) { AddPartNormals(i => part.vmqav[i].Position, part.vmqaw, part.vmqax, part.vmqay, part.vmqaz, part.vmqba, part.vmqbb); }
        private static void yehas(wnjbd part) { AddPartNormals(i => part.vertices[i].Position, part.indices, part.first, part.end, part.reverse, part.eqleb, part.done); }

        /// <summary>
        /// Adds the face normals of the triangles whose indices lie in [first, end) to normals, turned around
        /// when reverse is set, then sets done.
        /// </summary>
        private static void AddPartNormals(Func<int, Vector3> position, uint[] indices, int first, int end, bool reverse, Vector3[] normals, System.Threading.ManualResetEvent done)
        {
            for (int i = first; i + 2 < Math.Min(end, indices.Length); i += 3)
            {
                Vector3 p1 = position((int)indices[i]);
                Vector3 normal = Vector3.Cross(position((int)indices[i + 1]) - p1, position((int)indices[i + 2]) - p1);
                if (reverse)
                    normal = -normal;
                normals[indices[i]] += normal;
                normals[indices[i + 1]] += normal;
                normals[indices[i + 2]] += normal;
            }
            if (done != null)
                done.Set();
        }

        /// <summary>
        /// One part of a surface (dyhws vertices) split for parallel normal work, like wnjbb and wnjbc.
        /// </summary>
        internal struct wnjbd
        {
            internal dyhws[] vertices;
            internal uint[] indices;
            internal int first;
            internal int end;
            internal bool reverse;
            internal Vector3[] eqleb;
            internal System.Threading.ManualResetEvent done;
        }

        private MultisampleType GetMultiSamplingMode(uint antiAliasFactor) { return GetMultisampleType(antiAliasFactor); }

        /// <summary>
        /// 3D lines without joints (the surface wireframes and contour lines).
        /// </summary>
        private Arction.RenderingEngine.DrawData MakeLineDrawData3D(Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD[] aColors)
        {
            return MakeLineDrawData3D(coordsW, separateLines, width, lineOptimization, linePattern, patternScale, aa, aColors, LineJointMitering.None);
        }

        private Arction.RenderingEngine.DrawData MakeLineDrawData3D(Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD color)
        {
            return MakeLineDrawData3D(coordsW, separateLines, width, lineOptimization, linePattern, patternScale, aa, color, LineJointMitering.None);
        }

        private Arction.RenderingEngine.DrawData CombineDrawData(List<DrawData3DObject> listData)
        {
            return CombineDrawData(listData.ConvertAll(dd => (Arction.RenderingEngine.DrawData)dd), false, true);
        }

        /// <summary>
        /// Flat normals of the waterfall triangles, turned to the lit side.
        /// </summary>
        private static void setMesh3DWaterfallSurfaceNormalsRD(dyhwr[] vertices, bool primarySurfaceSideLit)
        {
            GenerateNonIndexedTriangleListSurfaceSeriesFlatNormal(vertices, !primarySurfaceSideLit);
        }

        /// <summary>
        /// A line without joint settings at its ends.
        /// </summary>
        private Arction.RenderingEngine.DrawData MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, LineJointMitering lineJointMitering)
        {
            return MakeLineDrawData(points, separateLines, width, linePattern, patternScale, aa, color, lineJointMitering, false, false);
        }

        /// <summary>
        /// Smooth normals of an indexed triangle list: each vertex gets the normalized sum of the normals of its
        /// triangles, turned around when reverse is set (the lit side is the other one).
        /// </summary>
        private static Vector3[] IndexedTriangleNormals(Vector3[] positions, uint[] indices, bool reverse)
        {
            var sums = new Vector3[positions.Length];
            if (indices != null)
            {
                for (int i = 0; i + 2 < indices.Length; i += 3)
                {
                    uint a = indices[i], b = indices[i + 1], c = indices[i + 2];
                    Vector3 normal = Vector3.Cross(positions[b] - positions[a], positions[c] - positions[a]);
                    sums[a] += normal;
                    sums[b] += normal;
                    sums[c] += normal;
                }
            }
            for (int i = 0; i < sums.Length; i++)
            {
                if (sums[i] != Vector3.Zero)
                    sums[i].Normalize();
                if (reverse)
                    sums[i] = -sums[i];
            }
            return sums;
        }

        /// <summary>
        /// Flat normals of a non-indexed triangle list (three vertices per triangle), turned around when reverse
        /// is set.
        /// </summary>
        private static Vector3[] FlatTriangleNormals(Vector3[] positions, bool reverse)
        {
            var normals = new Vector3[positions.Length];
            for (int i = 0; i + 2 < positions.Length; i += 3)
            {
                Vector3 normal = Vector3.Cross(positions[i + 1] - positions[i], positions[i + 2] - positions[i]);
                if (normal != Vector3.Zero)
                    normal.Normalize();
                if (reverse)
                    normal = -normal;
                normals[i] = normals[i + 1] = normals[i + 2] = normal;
            }
            return normals;
        }

        private static void GenerateTriangleListNormals(dyhwr[] vertices, uint[] indices, bool reverse)
        {
            var normals = IndexedTriangleNormals(Array.ConvertAll(vertices, v => v.Position), indices, reverse);
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].Normal = normals[i];
        }

        private static void GenerateNonIndexedTriangleListSurfaceSeriesFlatNormal(dyhwr[] vertices, bool reverse)
        {
            var normals = FlatTriangleNormals(Array.ConvertAll(vertices, v => v.Position), reverse);
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].Normal = normals[i];
        }

        private static void CalculateSurfaceSeriesNormalMap2Dtriangle(dyhwt[] vertices, uint[] indices, bool reverse)
        {
            var normals = IndexedTriangleNormals(Array.ConvertAll(vertices, v => v.vertex), indices, reverse);
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].vertexnormal = normals[i];
        }

        private static void CalculateSurfaceSeriesFlatNormalMap(dyhwt[] vertices, bool reverse)
        {
            var normals = FlatTriangleNormals(Array.ConvertAll(vertices, v => v.vertex), reverse);
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].vertexnormal = normals[i];
        }

        /// <summary>
        /// The value-colored surface vertices (position and value) carry no normal, so there is nothing to
        /// compute for them.
        /// </summary>
        private static void CalculateSurfaceSeriesNormalMap2DtrianglePositionN(dyhwn[] vertices, uint[] indices, bool reverse)
        {
            // The photo vertices (position and value, 16 bytes) have no normal to write.
        }

        private static void CalculateSurfaceSeriesFlatNormalMap2(dyhwn[] vertices, bool reverse)
        {
            // The photo vertices (position and value, 16 bytes) have no normal to write.
        }

        #endregion
    }
}

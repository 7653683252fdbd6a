// Methods of the engine that its files call and no file declares, written from their callers. Where a caller names
// a method the engine has under another name (the source names one thing several ways), the name here calls it.
using System;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11
    {
        /// <summary>Compiles or loads a shader entry point (the effects' name of <see cref="CompileShader(string, string, string, SharpDX.D3DCompiler.ShaderFlags, bool, SharpDX.Direct3D.ShaderMacro[], SharpDX.D3DCompiler.EffectFlags)"/>).</summary>
        internal SharpDX.D3DCompiler.CompilationResult iovxh(string filename, string entryPoint, string shaderModel, SharpDX.D3DCompiler.ShaderFlags compilerFlags,
            bool forceNonPrecompiledRead, SharpDX.Direct3D.ShaderMacro[] defines, SharpDX.D3DCompiler.EffectFlags effects)
            => CompileShader(filename, entryPoint, shaderModel, compilerFlags, forceNonPrecompiledRead, defines, effects);

        /// <summary>Compiles a shader with the file's default macros (<see cref="LoadShader"/>).</summary>
        internal SharpDX.D3DCompiler.CompilationResult CompileShader(string filename, string entryPoint, string shaderModel)
            => LoadShader(filename, entryPoint, shaderModel);

        /// <summary>Replaces the whole buffer with the array through the immediate context.</summary>
        internal void UpdateCpuWritableBuffer<T>(Buffer destBuffer, T[] data) where T : struct
            => UpdateCpuWritableBuffer(m_deviceContext, destBuffer, data);

        /// <summary>
        /// Resolves a multisampled texture into a new single-sample texture of the same size and format, which
        /// replaces the reference, so that a shader can read it through a Texture2D view.
        /// </summary>
        internal void Resolve(ref Texture2D texture)
        {
            Texture2DDescription description = texture.Description;
            description.SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0);
            description.BindFlags = BindFlags.ShaderResource;
            description.Usage = ResourceUsage.Default;
            description.CpuAccessFlags = CpuAccessFlags.None;
            Texture2D resolved = new Texture2D(m_device, description);
            m_deviceContext.ResolveSubresource(texture, 0, resolved, 0, description.Format);
            texture = resolved;
        }

        internal void bjupy(ref Texture2D texture) => Resolve(ref texture);

        /// <summary>The DeviceReset event's handlers.</summary>
        private EventHandler kmkbi => DeviceReset;

        /// <summary>Layout (text) coordinates to Direct3D pixels: the text DPI factor of the axis.</summary>
        private float FxLayoutToD3DLayout(float value, bool horizontal) => drhqy(value, horizontal);

        private DepthStencilState drhml(DepthStencilFunction function, DepthStencilStateDescription description) => GetDepthStencilState(function, description);

        private void drhjo(float fMultiply, PointFloat fOffset, bool geometryON, int vertexCount, float lineWidth, bool geomPatternStartAtEnd)
            => SetTransformData(fMultiply, fOffset, geometryON, vertexCount, lineWidth, geomPatternStartAtEnd);

        private void drhls(ref tgkww drawData) => SetInputLayout(ref drawData);

        private void drhlu(ref tgkww drawData, bool bind) => SetVerticesIfNeeded(ref drawData, bind);

        private void drhlk(global::Texture11 texture, byte[] data) => ChangeTextureBytes(texture, data);

        private IBitmapData drhob(Texture2D source, BitmapAntialiasOptions antialiasOptions) => BitmapToPointsDirectly2(source, antialiasOptions);

        private IBitmapData drhoa(tgkya bitmap, BitmapAntialiasOptions antialiasOptions) => BitmapToPointsDirectly2(bitmap, antialiasOptions);

        private void drhmm() => ReleaseAll();

        /// <summary>The text layer of Direct2D and DirectWrite (factories, target, text resources) is released.</summary>
        private void ReleaseTextLayerResources() => drhqu();

        private void drhpf() => CreateTextResources();

        private void drhph() => DisposeTextResources();

        private void drhpi() => DisposeTextBrush();

        private void drhpj() => InitializeTextBrush();

        private void drhpm(bool force) => CleanUpCachedTextBuffers(force);

        /// <summary>The text DPI follows the new DPI factor.</summary>
        private void UpdateResourcesForDpi() => drhqv();

        private static unsafe void drhmd(double[,] data, MultiSeriesCommonProperties properties, int series, float* target) => Setup2DDataBin(data, properties, series, target);

        private static unsafe void drhme(double[][,] data, MultiSeriesCommonProperties properties, int series, float* target) => Setup2DDataBg(data, properties, series, target);

        private static unsafe void drhmf(float[][] data, MultiSeriesCommonProperties properties, int series, float* target) => SetupBLDataBin(data, properties, series, target);

        private static void drhoi<T>(fjtox range, uint[] triangles, T[] vertices) where T : tgkxo, tgkxp => AccumulateFaceNormals(range, triangles, vertices);

        internal DrawData drhjf(float radiusStart, float radiusEnd, float length, int slices, int stacks, int colorStart, int colorEnd)
            => CreateCylinder(radiusStart, radiusEnd, length, slices, stacks, colorStart, colorEnd);

        internal DrawData drhjf(float radiusStart, float radiusEnd, float length, int slices, int stacks, ColorRD colorStart, ColorRD colorEnd)
            => CreateCylinder(radiusStart, radiusEnd, length, slices, stacks, colorStart.ToArgb(), colorEnd.ToArgb());

        /// <summary>Normals of an indexed triangle list, summed over the triangles of each vertex.</summary>
        private static void ComputeFacetNormalsAndWeightToVertices<T>(T[] vertices, uint[] indices, bool oppositeNormals) where T : tgkxo, tgkxp
            => CalculateDirectionOfLineVectorForClosedLines(vertices, indices, oppositeNormals);

        private int LoadTextureWithAlpha(byte[] bytes, int width, int height, int alphaLevel) => CreateTextureFromBytes(bytes, width, height, alphaLevel);

        /// <summary>Constant buffer sizes are multiples of 16 bytes: the size is rounded up.</summary>
        private static void RoundUpConstantBufferSize(ref int size)
        {
            size = (size + 15) / 16 * 16;
        }

        private static void GetSizeOfStructContainsOnlyValueTypes(ref int size) => RoundUpConstantBufferSize(ref size);

        private static void UpdateLightConstBufSize(ref int size) => RoundUpConstantBufferSize(ref size);

        /// <summary>Pixel shaders of model 4 and up: a device of feature level 10.0 or higher.</summary>
        private static bool IsPixelShaderSupported(Device device) => device.FeatureLevel >= SharpDX.Direct3D.FeatureLevel.Level_10_0;

        /// <summary>Table sizes an effect of the given flags takes: those of the color effect.</summary>
        private static int[] GetTableTypesCountFromEffectFlags(EffectFlags flags) => new int[CompiledEffect11.DefaultTableAllocCounts.Length];

        /// <summary>Corners of a width x height rectangle at the origin, transformed.</summary>
        internal static Vector2[] CalcRotatedCorners(ref Matrix3x2 transform, float width, float height)
        {
            Vector2[] corners = { new Vector2(0, 0), new Vector2(width, 0), new Vector2(width, height), new Vector2(0, height) };
            for (int i = 0; i < corners.Length; i++)
                corners[i] = Matrix3x2.TransformPoint(transform, corners[i]);
            return corners;
        }

        /// <summary>The rectangle that bounds the corners.</summary>
        internal static RectangleRD CalcRectFromCorners(ref Vector2[] corners)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (Vector2 corner in corners)
            {
                minX = Math.Min(minX, corner.X);
                minY = Math.Min(minY, corner.Y);
                maxX = Math.Max(maxX, corner.X);
                maxY = Math.Max(maxY, corner.Y);
            }
            return new RectangleRD(minX, minY, maxX - minX, maxY - minY);
        }
    }
}

/*
 * Drives a pixel shader that samples two textures, yTexture and uvTexture. It also feeds that
 * shader a constant block of sample radii, colour count and offsets, plus growable arrays of
 * transparency levels and colours. Apply pulls every value from the effect parameters, uploads the
 * buffers, and records the textures and a shader index. ApplyShaders compiles the pixel shaders on
 * first use and selects one by that index. ApplyPerPixelShaderConstants binds the buffers at their
 * reflected slots and builds new shader resource views for the textures in slots 0 and 1, which
 * UnbindResources clears again.
 */
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine11;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;
using ShaderReflection = SharpDX.D3DCompiler.ShaderReflection;

class UnderlyingMapLabelEffect : BaseEffect
{
    /// <summary>
    /// Five 4-byte fields make 20 bytes; the constant buffer that receives it is 32 bytes, two
    /// 16-byte registers.
    /// </summary>
    private struct DrawBlock
    {
        public float sampleRX;
        public float sampleRY;
        public int colorsLen;
        public float offsetX;
        public float offsetY;
    }

    [NonSerialized]
    internal Buffer constMem0;
    [NonSerialized]
    internal Buffer arrayTL;
    [NonSerialized]
    internal Buffer arrayColors;
    /// <summary>
    /// Set by Apply from effect parameters; this class never disposes the textures, only the views
    /// built over them.
    /// </summary>
    [NonSerialized]
    private Texture yTexture;
    [NonSerialized]
    private Texture uvTexture;
    /// <summary>
    /// Rebuilt by Refresh on every bind; the previous view is disposed either there or in Dispose.
    /// </summary>
    [NonSerialized]
    private ShaderResourceView yResourceView;
    [NonSerialized]
    private ShaderResourceView uvResourceView;
    /// <summary>
    /// Pixel-shader resource slots for the textures: 0 for y and 1 for uv.
    /// </summary>
    private int y_svposition;
    private int uv_svposition = 1;
    /// <summary>
    /// Shader index recorded by the last Apply; -1 leaves currentShader unchanged in ApplyShaders.
    /// </summary>
    private int currentIndex = -1;

    public UnderlyingMapLabelEffect(RenderingEngine11 engine, EffectFlags flags, bool renderPalettized, int[] controlPointsCollection) :
        base (engine, flags, controlPointsCollection)
    {
        // Palettized rendering offers two pixel shaders to choose from at draw time; otherwise
        // there is only one.
        if (renderPalettized)
        {
            shaderNames = new string[]
            {
                @"lk[lqdk[_»yay»T",
                @"lk[lqdk[_saa[T"
            };
        }
        else
        {
            shaderNames = new string[]
            {
                EncodedStrings.Get(17238)
            };
        }
    }

    /// <summary>
    /// Releases buffers and views only on an explicit dispose, but always clears every field,
    /// including the textures, which are dropped without being disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (disposing) 
        {
            if(constMem0 != null)
                constMem0.Dispose();
            if(arrayTL != null)
                arrayTL.Dispose();
            if(arrayColors != null)
                arrayColors.Dispose();
            if (yResourceView != null)
                yResourceView.Dispose();
            if (uvResourceView != null)
                uvResourceView.Dispose();
        }
        arrayTL = null;
        constMem0 = null;
        arrayColors = null;
        yResourceView = null;
        uvResourceView = null;
        yTexture = null;
        uvTexture = null;
    }
    /// <summary>
    /// The pixel shader index is the effect index, with no remapping.
    /// </summary>
    internal override int GetPixelShaderIndex(int effectIndex)
    {
        return effectIndex;
    }
    protected override string BaseName()
    {
        return EffectName;
    }
    internal static string EffectName
    {
        get
        {
            return @"text";
        }
    }
    public override int[] GetSimpleIndices()
    {
        return SimpleIndices;
    }
    internal static int[] SimpleIndices
    {
        get
        {
            return new int[] {6};
        }
    }
    protected override SharpDX.Direct3D.ShaderMacro[] GetEffectMacros(int[] cpCollection)
    {
        return GetMacros(cpCollection);
    }
    /// <summary>
    /// Unlike the other label effects, this writes the clamped value back into the caller's array:
    /// a first count of 4 becomes 6 both there and in the macro.
    /// </summary>
    internal static SharpDX.Direct3D.ShaderMacro[] GetMacros(int[] cpCollection)
    {
        int[] simpleIndices = SimpleIndices;
        if (cpCollection[0] < simpleIndices[0]) cpCollection[0] = simpleIndices[0];
        return new SharpDX.Direct3D.ShaderMacro[]
        {
            new SharpDX.Direct3D.ShaderMacro(@"kpknnameon", cpCollection[0].ToString())
        };
    }
    protected override EffectTypes GetEffectIndexEnum(int cpCount)
    {
        return EffectTypes.text;
    }
    internal override void Apply()
    {
        DrawBlock db = new DrawBlock();

        GetShaderParamValue<float>(@"_pfl«Wmh", ref db.sampleRX);
        GetShaderParamValue<float>(@"_pfl«Uwsq", ref db.sampleRY);

        GetShaderParamValue<int>(@"_sakkk^o_aqqiwih`nkXq", ref db.colorsLen);
        GetShaderParamValue<float>(EncodedStrings.Get(17104), ref db.offsetX);
        GetShaderParamValue<float>(EncodedStrings.Get(17137), ref db.offsetY);

        //get texture
        GetShaderParamValue<Texture>(@"_dayToswdIWh£xElvwIatl", ref yTexture);
        GetShaderParamValue<Texture>(@"_dayToswdIWh£]wIatl", ref uvTexture);
        GetShaderParamValue<int>(EncodedStrings.Get(17074), ref currentIndex);

        // 32 bytes is a multiple of 16, as constant buffers require, and is large enough for the
        // 20-byte DrawBlock.
        int sizeInBytes = 4 * 8; // every int and float is 4 bytes (32-bit) so 4*count.
        // It must be multiple of 16 bytes because we pass to memery array of Vector4, Vector4[].
        //create or update constant buffer 0
        if (sizeInBytes > 0)
        {
            if (constMem0 == null)
                constMem0 = new Buffer(engine.d3dDevice, sizeInBytes,
                    ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, sizeInBytes);
            engine.d3dDeviceContext.UpdateSubresource(ref db, constMem0, 0);
        }

        // Each level goes into the X of its own 16-byte vector: four levels give 64 bytes.
        float[] transparencyLevels = GetShaderParamArray<float>(EncodedStrings.Get(17056));
        int count = transparencyLevels.Length;
        SharpDX.Mathematics.Interop.RawVector4[] buffer = new SharpDX.Mathematics.Interop.RawVector4[count];
        SharpDX.Mathematics.Interop.RawColor4[] rcs;

        //float[] to Vector4[] converting
        for (int i = 0; i < count; ++i)
            buffer[i].X = transparencyLevels[i];

        sizeInBytes = 16 * buffer.Length;
        if (sizeInBytes > 0)
        {
            // The buffer only grows, so a shorter array reuses the larger allocation; an empty
            // array skips the upload entirely.
            if (arrayTL == null || arrayTL.Description.SizeInBytes < sizeInBytes)
            {
                if (arrayTL != null)
                    arrayTL.Dispose();

                arrayTL = new Buffer(engine.d3dDevice,
                    sizeInBytes,
                    ResourceUsage.Dynamic,
                    BindFlags.ConstantBuffer,
                    CpuAccessFlags.Write,
                    ResourceOptionFlags.None,
                    sizeInBytes);

            }

            engine.UpdateCpuWritableBuffer<SharpDX.Mathematics.Interop.RawVector4>(arrayTL, buffer);
        }

        // Colours are 16 bytes each, so they are uploaded without repacking, under the same
        // grow-only rule.
        rcs = GetShaderParamArray<SharpDX.Mathematics.Interop.RawColor4>(@"sakkk^o_aqqiwih`nk");
        sizeInBytes = 16 * rcs.Length;
        if (sizeInBytes > 0)
        {
            if (arrayColors == null || arrayColors.Description.SizeInBytes < sizeInBytes)
            {
                if (arrayColors != null)
                    arrayColors.Dispose();

                arrayColors = new Buffer(engine.d3dDevice,
                    sizeInBytes,
                    ResourceUsage.Dynamic,
                    BindFlags.ConstantBuffer,
                    CpuAccessFlags.Write,
                    ResourceOptionFlags.None,
                    sizeInBytes);
            }
            engine.UpdateCpuWritableBuffer<SharpDX.Mathematics.Interop.RawColor4>(arrayColors, rcs);
        }
    }
    /// <summary>
    /// Looks up each slot through shader reflection, but a failed lookup falls back to the default
    /// slot instead of -1, so an existing buffer is bound whether or not its name is found.
    /// </summary>
    internal override void ApplyPerPixelShaderConstants()
    {
        //bind the constant buffer to the device

        Dictionary<string, PixelShader> psDic;

        if (ps.TryGetValue(EffectIndex, out psDic)
            && psDic != null && 0 < psDic.Count)
        {
            PixelShader mainPixelShader = psDic[currentShader];
            ShaderReflection sr = reflections[currentShader];

            if (mainPixelShader != null)
            {
                if(constMem0 != null)
                {
                    int bindingPoint = 12;

                    if (sr != null)
                    {
                        try
                        {
                            bindingPoint = sr.GetResourceBindingDescription(@"≥lmsnveFpmloZio_la").BindPoint;//constMem only needs pixel
                        }
                        catch
                        {
                            bindingPoint = 12;
                        }
                    }

                    if(bindingPoint >= 0)
                        engine.d3dDeviceContext.PixelShader.SetConstantBuffer(bindingPoint, constMem0);
                }

                if (arrayTL != null)
                {
                    int bindingPoint = 5;

                    if (sr != null)
                    {
                        try
                        {
                            bindingPoint = sr.GetResourceBindingDescription(@"≥lmsnveTgism").BindPoint;
                        }
                        catch
                        {
                            bindingPoint = 5;
                        }
                    }

                    if (bindingPoint >= 0)
                        engine.d3dDeviceContext.PixelShader.SetConstantBuffer(bindingPoint, arrayTL);
                }

                if (arrayColors != null)
                {
                    int bindingPoint = 6;

                    if (sr != null)
                    {
                        try
                        {
                            bindingPoint = sr.GetResourceBindingDescription(@"≥lmsnveFpmloZio_pgismoloaWihx").BindPoint;
                        }
                        catch
                        {
                            bindingPoint = 6;
                        }
                    }
                    
                    if(bindingPoint >= 0)
                        engine.d3dDeviceContext.PixelShader.SetConstantBuffer(bindingPoint, arrayColors);
                }


                // A texture that has been disposed is skipped, so no view is built over a released
                // resource; each bind creates a new view.
                if (yTexture != null && !yTexture.IsDisposed)
                {
                    Refresh(yTexture, ref yResourceView);
                    engine.d3dDeviceContext.PixelShader.SetShaderResource(y_svposition, yResourceView);
                }

                if (uvTexture != null && !uvTexture.IsDisposed)
                {
                    Refresh(uvTexture, ref uvResourceView);
                    engine.d3dDeviceContext.PixelShader.SetShaderResource(uv_svposition, uvResourceView);
                }
            }
            else
                throw new Exception(@"Ãml`Â==Ãgokgfoml");
        }
    }
    /// <summary>
    /// Builds a single-mip 2D shader resource view over the texture and disposes the view passed in
    /// before replacing it. A multisampled texture is first resolved by the engine, and the
    /// resolved texture is stored back into the Texture object, so later calls start from it.
    /// </summary>
    private void Refresh(Texture texture, ref ShaderResourceView resourceView)
    {
        ShaderResourceViewDescription desc = new ShaderResourceViewDescription();

        desc.Buffer.ElementCount = 1;
        desc.Buffer.ElementOffset = 0;
        desc.Buffer.ElementWidth = 4;
        desc.Buffer.FirstElement = 0;

        ShaderResourceView svrView = resourceView;
        Texture2D tex2D = texture._2Dtex;

        // A sample count above 1 means multisampled; both branches use the Texture2D dimension,
        // and only the resolve step differs.
        if (tex2D.Description.SampleDescription.Count > 1)
        {
            engine.Resolve(ref tex2D);
            desc.Dimension = ShaderResourceViewDimension.Texture2D;
            texture._2Dtex = tex2D;
        }
        else
            desc.Dimension = ShaderResourceViewDimension.Texture2D;
        

        // The format is taken from the texture after any resolve.
        desc.Format = tex2D.Description.Format;
        desc.Texture2D.MipLevels = 1;
        desc.Texture2D.MostDetailedMip = 0;

        // The old view is disposed here, so no other holder may keep using it after a Refresh.
        if (svrView != null) svrView.Dispose();

        svrView = new ShaderResourceView(engine.d3dDevice, tex2D, desc);

        resourceView = svrView;
    }
    /// <summary>
    /// When no pixel shaders exist yet, compiles index 0, and also index 1 when the palettized pair
    /// of names was chosen.
    /// </summary>
    internal override void ApplyShaders()
    {
        if (ps.Keys.Count < 1)
        {
            InitPS(0);
            if (shaderNames.Length == 2)
                InitPS(1); // alternate is loaded on the fly if needed
        }

        // currentIndex must stay below the number of shader names: 0 or 1 for the palettized pair,
        // only 0 otherwise.
        if (currentIndex >= 0)
            currentShader = shaderNames[currentIndex];

        Dictionary<string, PixelShader> psDic;

        // The selected shader is set as both active and bound.
        if (ps.TryGetValue(EffectIndex, out psDic) && psDic != null && 0 < psDic.Count)
        {
            engine.ActivePixelShader = psDic[currentShader];
            engine.BoundPixelShader = psDic[currentShader];
        }
    }
    /// <summary>
    /// Clears slots 0 and 1 only while the textures still exist and are not disposed, the same test
    /// used when binding them.
    /// </summary>
    internal override void UnbindResources()
    {
        base.UnbindResources();

        if (yTexture != null && !yTexture.IsDisposed)
            engine.d3dDeviceContext.PixelShader.SetShaderResource(y_svposition, null);

        if (uvTexture != null && !uvTexture.IsDisposed)
            engine.d3dDeviceContext.PixelShader.SetShaderResource(uv_svposition, null);
    }
}

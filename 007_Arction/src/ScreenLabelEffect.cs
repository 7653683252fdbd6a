/*
 * Supplies a text effect's pixel shader with a 16-byte constant block, which holds two positions
 * and two int flags, and with growable arrays of transparency levels and colours. Apply reads
 * these values and uploads them. ApplyPerPixelShaderConstants then looks up each buffer's slot by
 * name in the shader's reflection data and binds it, skipping any buffer whose lookup fails.
 * ApplyShaders only selects an already compiled pixel shader for EffectIndex; it compiles nothing
 * and leaves the vertex shader alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine11;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;
using ShaderReflection = SharpDX.D3DCompiler.ShaderReflection;

class ScreenLabelEffect : BaseEffect
{
    /// <summary>
    /// Takes 16 bytes, one constant register: two floats, then two ints. Apply sets top, left and
    /// textureV; forceDepthOfTextZeroLayer stays zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct DrawBlock
    {
        public float top;
        public float left;
        public int textureV;
        public int forceDepthOfTextZeroLayer;
    }

    /// <summary>
    /// Created once at 16 bytes and rewritten on every Apply.
    /// </summary>
    [NonSerialized]
    internal Buffer constMem0;
    /// <summary>
    /// Grows when a longer transparency array arrives and is reused otherwise; arrayColors follows
    /// the same rule.
    /// </summary>
    [NonSerialized]
    internal Buffer arrayTL;
    [NonSerialized]
    internal Buffer arrayColors;

    public ScreenLabelEffect(RenderingEngine11 engine, EffectFlags flags, int[] controlPointsCollection) :
        base (engine, flags, controlPointsCollection)
    {
        // Every instance gets the same eight shader names.
        shaderNames = new string[]
        {
            @"oqnad[lqdk[xgq[`^h^_dgp",
            @"oqnad[lqdk[wkhjml[xgq[`^h^_dgp",
            @"oqnad[_knr¬[Tp[lqdk[xgq[`^h^_dgp",
            @"oqnad[_knr¬[Tp[lqdk[wkhjml[xgq[`^h^_dgp",
            @"pn_ai^rd[Tp[sakkk^o[lqdk",
            @"pn_ai^rd[Tp[sakkk^o[wkhjml[hv^ao[^pqre",
            @"pn_ai^rd[Tp[sakkk^o[lqdk[hv^ao[^pqre",
            @"pn_ai^rd[Tp[sakkk^o[lqdk[pnqjh`",
        };
    }

    /// <summary>
    /// Two particular shader names compile without optimization; every other name gets the highest
    /// optimization level.
    /// </summary>
    internal override SharpDX.D3DCompiler.ShaderFlags GetShaderFlags(string str)
    {
        if (str == EncodedStrings.Get(17447) || str == EncodedStrings.Get(17346))
            return SharpDX.D3DCompiler.ShaderFlags.SkipOptimization;

        return SharpDX.D3DCompiler.ShaderFlags.OptimizationLevel3;
    }

    /// <summary>
    /// Buffers are released only on an explicit dispose, but the fields are always cleared, so the
    /// next Apply recreates them.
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
        }
        arrayTL = null;
        constMem0 = null;
        arrayColors = null;
 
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
            return new int[] {21};
        }
    }
    protected override SharpDX.Direct3D.ShaderMacro[] GetEffectMacros(int[] cpCollection)
    {
        return GetMacros(cpCollection);
    }
    /// <summary>
    /// Raises the first control-point count to at least 21: 8 gives 21 and 30 gives 30. The
    /// caller's array is left unchanged, and an empty array throws IndexOutOfRangeException.
    /// </summary>
    internal static SharpDX.Direct3D.ShaderMacro[] GetMacros(int[] cpCollection)
    {
        int cpCount = cpCollection[0];
        if (cpCount < 21) cpCount = 21;
        return new SharpDX.Direct3D.ShaderMacro[]
        {
            new SharpDX.Direct3D.ShaderMacro(@"kpknnameon", cpCount.ToString())
        };
    }
    protected override EffectTypes GetEffectIndexEnum(int cpCount)
    {
        return EffectTypes.text;
    }
    internal override void Apply()
    {
        // Zero-initialized, so a field that is not read below reaches the shader as 0.
        DrawBlock db = new DrawBlock();

        GetShaderParamValue<float>(@"_lqpjd", ref db.top);
        GetShaderParamValue<float>(@"_klat", ref db.left);

        GetShaderParamValue<int>(@"_wkhjmlHv^ao_xq", ref db.textureV);

        // Four 4-byte fields give 16 bytes, exactly one register and the whole DrawBlock.
        int sizeInBytes = 4 * 4; // every int and float is 4 bytes (32-bit) so 4*count.
        //create or update constant buffer 0
        if (sizeInBytes > 0)
        {
            if (constMem0 == null)
                constMem0 = new Buffer(engine.d3dDevice, sizeInBytes,
                    ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, sizeInBytes);
            engine.d3dDeviceContext.UpdateSubresource(ref db, constMem0, 0);
        }

        // Each level goes into the X of its own 16-byte vector, because each element of a
        // constant-buffer array takes a full register: two levels give 32 bytes.
        float[] transparencyLevels = GetShaderParamArray<float>(EncodedStrings.Get(17579));
        int count = transparencyLevels.Length;
        SharpDX.Mathematics.Interop.RawVector4[] buffer = new SharpDX.Mathematics.Interop.RawVector4[count];
        SharpDX.Mathematics.Interop.RawColor4[] rcs;

        //float[] to Vector4[] converting
        for (int i = 0; i < count; ++i)
            buffer[i].X = transparencyLevels[i];

        sizeInBytes = 16 * buffer.Length;
        // Nothing is uploaded for an empty array, so the buffer keeps its earlier data.
        if (sizeInBytes > 0)
        {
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

        // A colour is 16 bytes, so the array is uploaded as it is, into a buffer that only grows.
        rcs = GetShaderParamArray<SharpDX.Mathematics.Interop.RawColor4>(EncodedStrings.Get(17486));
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
    /// Sets only the active pixel shader; the bound pixel shader and the vertex shader are left as
    /// the engine has them.
    /// </summary>
    internal override void ApplyShaders()
    {
        Dictionary<string, PixelShader> psDic;

        if (ps.TryGetValue(EffectIndex, out psDic) && psDic != null && 0 < psDic.Count)
        {
            engine.ActivePixelShader = psDic[currentShader];
        }
    }
    /// <summary>
    /// Binds nothing unless EffectIndex has compiled pixel shaders, and throws when the selected
    /// shader entry is null.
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
                //Do not set to NULL
                if (constMem0 != null)
                {
                    int bindingPoint = 12;

                    // When reflection data exists, the slot comes from the shader's own
                    // declaration by name, and the default of 12 applies only without reflection.
                    // A failed lookup sets -1, which leaves the buffer unbound.
                    if (sr != null)
                    {
                        try
                        {
                            bindingPoint = sr.GetResourceBindingDescription(@"≥lmsnveFpmloZio_la").BindPoint;//constMem only needs pixel
                        }
                        catch
                        {
                            bindingPoint = -1;
                        }
                    }
    
                    if(bindingPoint >= 0)
                        engine.d3dDeviceContext.PixelShader.SetConstantBuffer(bindingPoint, constMem0);
                }

                if (arrayTL != null)
                {
                    // Uses the same lookup for the transparency array, with 5 as the default slot.
                    int bindingPoint = 5;

                    if (sr != null)
                    {
                        try
                        {
                            bindingPoint = sr.GetResourceBindingDescription(EncodedStrings.Get(17511)).BindPoint;
                        }
                        catch
                        {
                            bindingPoint = -1;
                        }
                    }

                    if (bindingPoint >= 0)
                        engine.d3dDeviceContext.PixelShader.SetConstantBuffer(bindingPoint, arrayTL);
                }

                if (arrayColors != null)
                {
                    // Uses the same lookup for the colour array, with 6 as the default slot.
                    int bindingPoint = 6;

                    if (sr != null)
                    {
                        try
                        {
                            bindingPoint = sr.GetResourceBindingDescription(EncodedStrings.Get(17432)).BindPoint;
                        }
                        catch
                        {
                            bindingPoint = -1;
                        }
                    }

                    if (bindingPoint >= 0)
                        engine.d3dDeviceContext.PixelShader.SetConstantBuffer(bindingPoint, arrayColors);
                }
            }
            else
                throw new Exception(@"Ãml`Â==Ãgokgfoml");
        }
    }
}

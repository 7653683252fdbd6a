/*
 * Feeds the pixel shader of a text effect. Apply packs colours, edge positions and a texture flag
 * into a fixed 80-byte constant block. It also copies two variable-length arrays, transparency
 * levels and colours, into constant buffers that use 16 bytes per element and only ever grow.
 * ApplyShaders picks the vertex and pixel shader objects for the current EffectIndex and hands
 * them to the engine. ApplyPerPixelShaderConstants then binds whichever of the three buffers Apply
 * has created to pixel-shader slots 12, 5 and 6. Dispose releases the buffers and clears the
 * fields, so a later Apply builds new ones.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine11;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;
using ShaderReflection = SharpDX.D3DCompiler.ShaderReflection;

class FlatLabelEffect : BaseEffect
{
    /// <summary>
    /// Mirrors the shader's constant layout byte for byte: three 16-byte colours, four floats and
    /// four ints, 80 bytes in all, which is five 16-byte registers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct DrawBlock
    {
        public SharpDX.Mathematics.Interop.RawColor4 frontColor;
        public SharpDX.Mathematics.Interop.RawColor4 borderColor;
        public SharpDX.Mathematics.Interop.RawColor4 backColor;
        public float top;
        public float left;
        public float bottom;
        public float right;
        public int textureV;
        public int renderTextureAsIS;
        public int textAA;
        public int forceDepthOfTextZeroLayer;
    }

    /// <summary>
    /// Holds one DrawBlock; it is created once in Apply, rewritten on every call and bound to
    /// pixel-shader slot 12.
    /// </summary>
    [NonSerialized]
    internal Buffer constMem0;
    /// <summary>
    /// Holds the transparency levels, one per 16-byte vector, and is bound to slot 5. It is
    /// reallocated only when a longer array arrives, so it can be larger than the data last
    /// written.
    /// </summary>
    [NonSerialized]
    internal Buffer arrayTL;
    /// <summary>
    /// Holds the colour array and grows the same way as arrayTL; it is bound to slot 6.
    /// </summary>
    [NonSerialized]
    internal Buffer arrayColors;

    public FlatLabelEffect(RenderingEngine11 engine, EffectFlags flags, int[] controlPointsCollection) :
        base (engine, flags, controlPointsCollection)
    {
        // Every instance gets the same 24 shader names and one compiler argument; the flags and
        // control points reach only the base constructor.
        shaderNames = new string[]
        {
            @"lk[wkhjml[jxdo`",
            @"lk[wkh^nk`k",
            @"lk[lqdk[wkhjml[hv^ao[^pqre",
            @"lk[lqdk[wkh^nk`k[hv^ao[^pqre",
            @"pn_ai^rd[wkhjml[sakkk^o[lqdk",
            @"pn_ai^rd[wkh^nk`k[sakkk^o[lqdk",
            @"pn_ai^rd[wkhjml[sakkk^o[wkhjml[hv^ao[^pqre",
            @"pn_ai^rd[wkhjml[sakkk^o[lqdk[hv^ao[^pqre",
            @"pn_ai^rd[wkhjml[sakkk^o[lqdk[pnqjh`",
            @"pn_ai^rd[wkh^nk`k[sakkk^o[lqdk[hv^ao[^pqre",
            @"pn_ai^rd[wkh^nk`k[sakkk^o[lqdk[pnqjh`",
            @"pn_ai^rd[wkh^nk`k[sakkk^o[wkh^nk`k[hv^ao[^pqre",
            @"pn_ai^rd[wkh^nk`k[sakkk^o[wkh^nk`k[hv^ao[^pqre[pnqjh`",
            @"»»»»»Api`ld^ki`[dokk[wk[gel`¼¼¼¼¼",
            @"lk[lqdk[wkhjml[sakkk^o",
            @"pn_ai^rd[wkhjml[sakkk^o[lqdk",
            EncodedStrings.Get(22643),
            EncodedStrings.Get(22529),
            EncodedStrings.Get(18394),
            EncodedStrings.Get(18322),
            EncodedStrings.Get(18358),
            EncodedStrings.Get(18260),
            EncodedStrings.Get(18247),
            EncodedStrings.Get(18296),
        };
        
        compilerArguments = new string[]
            {
                EncodedStrings.Get(18195),
            };
    }

    /// <summary>
    /// Every shader of this effect is compiled without optimization, whatever name is passed.
    /// </summary>
    internal override SharpDX.D3DCompiler.ShaderFlags GetShaderFlags(string str)
    {
        return SharpDX.D3DCompiler.ShaderFlags.SkipOptimization;
    }

    /// <summary>
    /// Buffers are released only on an explicit dispose, but the fields are cleared on both paths,
    /// so a later Apply creates new buffers instead of touching released ones.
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
    /// <summary>
    /// A new one-element array is built on each read, so a caller can change it without affecting
    /// later reads.
    /// </summary>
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
    /// The first control-point count, raised to at least 6, becomes the macro value: 3 gives 6 and
    /// 10 gives 10. An empty array throws IndexOutOfRangeException.
    /// </summary>
    internal static SharpDX.Direct3D.ShaderMacro[] GetMacros(int[] cpCollection)
    {
        int cpCount = cpCollection[0];
        if (cpCount < 6) cpCount = 6;
        return new SharpDX.Direct3D.ShaderMacro[]
        {
            new SharpDX.Direct3D.ShaderMacro(@"kpknnameon", cpCount.ToString())
        };
    }
    protected override EffectTypes GetEffectIndexEnum(int cpCount)
    {
        return EffectTypes.text;
    }
    /// <summary>
    /// Maps the instance's EffectIndex, not the argument: 0 passes the argument through, 1 to 3
    /// give 21 to 23, and any other value gives -1.
    /// </summary>
    internal override int GetPixelShaderIndex(int effectIndex)
    {
        if (EffectIndex == 0)
            return effectIndex;
        if (EffectIndex == 1)
            return 21;
        if (EffectIndex == 2)
            return 22;
        if (EffectIndex == 3)
            return 23;
        return -1;
    }
    internal override void Apply()
    {
        // Starts zeroed, so textAA, renderTextureAsIS and forceDepthOfTextZeroLayer, which are
        // never read here, reach the shader as 0.
        DrawBlock db = new DrawBlock();

        GetShaderParamValue<SharpDX.Mathematics.Interop.RawColor4>(@"sakkk^o_llqdk_hvme", ref db.frontColor);
        GetShaderParamValue<SharpDX.Mathematics.Interop.RawColor4>(@"sakkk^o_wkhjml_hv^ao", ref db.borderColor);
        GetShaderParamValue<SharpDX.Mathematics.Interop.RawColor4>(@"sakkk^o_^nk`k_hv^ao", ref db.backColor);

        GetShaderParamValue<float>(@"_lqpjd", ref db.top);
        GetShaderParamValue<float>(@"_klat", ref db.left);
        GetShaderParamValue<float>(@"_`jmqld", ref db.bottom);
        GetShaderParamValue<float>(@"_qgla", ref db.right);

        GetShaderParamValue<int>(@"_wkhjmlHv^ao_xq", ref db.textureV);

        // Three colours give 48 bytes, four floats give 16 and four ints give 16, so 80 bytes,
        // which matches DrawBlock exactly. UpdateSubresource copies the whole struct, so this size
        // must change together with DrawBlock.
        int sizeInBytes = 16 * 3 + 4 * 4 + 4 * 4; // every int and float is 4 bytes (32-bit) so 4*count.
        // It must be multiple of 16 bytes because we pass to memery array of Vector4, Vector4[].
        //create or update constant buffer 0
        if (sizeInBytes > 0)
        {
            //16 bytes alignment needed because we pass array to Direct3D11 through generic method.
            if (constMem0 == null)
                constMem0 = new Buffer(engine.d3dDevice, sizeInBytes,
                    ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, sizeInBytes);
            engine.d3dDeviceContext.UpdateSubresource(ref db, constMem0, 0);
        }

        // Each element of a constant-buffer array occupies its own 16-byte register, so every
        // float goes into the X of its own vector and Y, Z and W stay zero: three levels give 48
        // bytes.
        float[] transparencyLevels = GetShaderParamArray<float>(EncodedStrings.Get(18003));
        int count = transparencyLevels.Length;
        sizeInBytes = 16 * count;
        SharpDX.Mathematics.Interop.RawVector4[] buffer = new SharpDX.Mathematics.Interop.RawVector4[sizeInBytes / 16];
        SharpDX.Mathematics.Interop.RawColor4[] rcs;

        //float[] to Vector4[] converting
        for (int i = 0; i < count; ++i)
            buffer[i].X = transparencyLevels[i];

        // An empty array uploads nothing, and the buffer keeps its earlier contents.
        if (sizeInBytes > 0)
        {
            // The buffer grows but never shrinks: a shorter array is written into the existing
            // larger buffer.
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

        // A colour is already 16 bytes, so the array is uploaded without repacking, under the same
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
    /// Nothing is bound when EffectIndex has no compiled pixel shaders; a null entry for
    /// currentShader throws.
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
                    // Slot 12 is fixed here; it is not read from the shader's reflection data.
                    int bindingPoint = 12;
                    engine.d3dDeviceContext.PixelShader.SetConstantBuffer(bindingPoint, constMem0);
                }

                if (arrayTL != null)
                {
                    int bindingPoint = 5;
                    engine.d3dDeviceContext.PixelShader.SetConstantBuffer(bindingPoint, arrayTL);
                }

                if (arrayColors != null)
                {
                    int bindingPoint = 6;
                    engine.d3dDeviceContext.PixelShader.SetConstantBuffer(bindingPoint, arrayColors);
                }
            }
            else
                throw new Exception(@"Ãml`Â==Ãgokgfoml");
        }
    }
    /// <summary>
    /// Makes sure vertex shader set 0 exists, then puts the vertex shader named currentVShader and
    /// the pixel shader named currentShader into both the bound and active slots of the engine.
    /// </summary>
    internal override void ApplyShaders()
    {
        if (!vs.ContainsKey(0))
            InitVS(0);

        Dictionary<string, VertexShader> vsDic;
        int psIndex;
        Dictionary<string, PixelShader> psDic;

        if (vs.TryGetValue(EffectIndex, out vsDic) && vsDic != null && 0 < vsDic.Count)
        {
            VertexShader v = vsDic[currentVShader];
            engine.BoundVertexShader = v;
            engine.ActiveVertexShader = v;
        }

        // The pixel shader is compiled under the index mapped by GetPixelShaderIndex, while the
        // selection below looks it up under EffectIndex.
        psIndex = GetPixelShaderIndex(EffectIndex);
        if (!ps.ContainsKey(psIndex))
            InitPS(psIndex);

        if (ps.TryGetValue(EffectIndex, out psDic) && psDic != null && 0 < psDic.Count)
        {
            PixelShader mainPixelShader = psDic[currentShader];
            engine.BoundPixelShader = mainPixelShader;
            engine.ActivePixelShader = mainPixelShader;
        }
    }
}

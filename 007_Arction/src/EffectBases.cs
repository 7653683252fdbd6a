// The bases of the engine's shader effects, written from the effect classes that derive from them. Each is the
// effect machinery of gwujl (named constants, shaders compiled per group and entry point, macro sets) under the
// names its effects use: BaseEffect (the label effects), ShaderEffect11 (MacroSizedEffect) and dsurz (the color map
// effects of GenericImageEffects.cs). Texture, dsurv and gwujh are the engine's texture wrapper Texture11 as an
// effect parameter.
global using Texture = Texture11;
global using dsurv = Texture11;
global using gwujh = Texture11;

using Arction.RenderingEngine11;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using EffectFlags = Arction.RenderingDefinitions.EffectFlags;

/// <summary>What an effect tells about its macros: their names and the values they are compiled with.</summary>
internal interface gwujk
{
    ShaderMacro[] wguww(int[] values);
    string wguwu();
}

/// <summary>Kind of a macro slot of a label effect: text is a count the shader is sized for (gwujl's MaxInt).</summary>
internal enum EffectTypes
{
    text = 1
}

internal abstract class BaseEffect : gwujl
{
    internal string[] compilerArguments;

    protected BaseEffect(RenderingEngine11 engine, EffectFlags flags, int[] controlPointsCollection) : base(engine, flags, controlPointsCollection)
    {
    }

    internal ref string[] shaderNames => ref pixelShaderNames;
    internal ref System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, PixelShader>> ps => ref pixelShaderCache;
    internal ref System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, VertexShader>> vs => ref vertexShaderCache;
    protected ref System.Collections.Generic.Dictionary<string, ShaderReflection> reflections => ref constHandle;
    internal ref string currentShader => ref currentPixelShaderName;
    internal ref string currentVShader => ref currentVertexShaderName;
    internal ref int EffectIndex => ref currentGroup;

    internal void InitPS(int index) => udkcg(index);
    internal void InitVS(int index) => udkch(index);
    internal bool GetShaderParamValue<T>(string name, ref T value) => udkbr(name, ref value);
    internal T[] GetShaderParamArray<T>(string name) => udkbs<T>(name);

    protected abstract string BaseName();
    public abstract int[] GetSimpleIndices();
    protected abstract ShaderMacro[] GetEffectMacros(int[] cpCollection);
    protected abstract EffectTypes GetEffectIndexEnum(int cpCount);
    internal virtual int GetPixelShaderIndex(int effectIndex) => effectIndex;
    internal virtual SharpDX.D3DCompiler.ShaderFlags GetShaderFlags(string entryPoint) => SharpDX.D3DCompiler.ShaderFlags.SkipOptimization;
    internal virtual void Apply()
    {
        // As gwujl's udkcj: an effect with no constants of its own uploads none (every label effect overrides this).
    }
    internal virtual void ApplyPerPixelShaderConstants()
    {
        // As gwujl's udkck: no constant buffers of its own to bind (every label effect overrides this).
    }
    internal virtual void ApplyShaders()
    {
        // As gwujl's udkcr: no shaders of its own to select, the engine's stay bound (every label effect overrides this).
    }
    internal virtual void UnbindResources()
    {
        // The base binds no views of its own; an effect clears the texture slots it bound in its override.
    }

    protected sealed override string wguwu() => BaseName();
    public sealed override int[] wguwv() => GetSimpleIndices();
    protected sealed override ShaderMacro[] udkcb(int[] values) => GetEffectMacros(values);
    protected sealed override con_param_type udkcc(int index) => (con_param_type)GetEffectIndexEnum(index);
    internal sealed override int udkci(int index) => GetPixelShaderIndex(index);
    internal sealed override SharpDX.D3DCompiler.ShaderFlags udkcd(string entryPoint) => GetShaderFlags(entryPoint);
    internal sealed override void udkcj() => Apply();
    internal sealed override void udkck() => ApplyPerPixelShaderConstants();
    internal sealed override void udkcr() => ApplyShaders();
}

internal abstract class ShaderEffect11 : gwujl
{
    /// <summary>Kind of a macro slot: Default is a count the shader is sized for (gwujl's MaxInt).</summary>
    internal enum ShaderKind
    {
        Default = 1
    }

    protected ShaderEffect11(RenderingEngine11 engine, EffectFlags flags) : base(engine, flags)
    {
    }

    protected abstract string GetEffectName();
    public abstract int[] GetDefaultParameters();
    protected abstract ShaderMacro[] CreateMacros(int[] parameters);
    protected abstract ShaderKind GetShaderKind(int pass);
    internal virtual SharpDX.D3DCompiler.ShaderFlags GetShaderFlags(string entryPoint) => SharpDX.D3DCompiler.ShaderFlags.SkipOptimization;

    protected sealed override string wguwu() => GetEffectName();
    public sealed override int[] wguwv() => GetDefaultParameters();
    protected sealed override ShaderMacro[] udkcb(int[] values) => CreateMacros(values);
    protected sealed override con_param_type udkcc(int index) => (con_param_type)GetShaderKind(index);
    internal sealed override SharpDX.D3DCompiler.ShaderFlags udkcd(string entryPoint) => GetShaderFlags(entryPoint);
}

namespace Arction.RenderingEngine11
{
    /// <summary>Kind of a macro slot of a color map effect: blany is a count the shader is sized for (gwujl's MaxInt).</summary>
    internal enum wskcc
    {
        blany = 1
    }

    internal abstract class dsurz : gwujl
    {
        protected dsurz(RenderingEngine11 engine, EffectFlags flags, int[] sampleCount) : base(engine, flags, sampleCount)
        {
        }

        internal ref string[] qgttz => ref pixelShaderNames;
        internal ref string[] qgtua => ref vertexShaderNames;
        internal ref RenderingEngine11 qgtsx => ref engine;
        internal ref System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, PixelShader>> qgtsp => ref pixelShaderCache;
        internal ref System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, VertexShader>> qgtsq => ref vertexShaderCache;
        protected ref System.Collections.Generic.Dictionary<string, ShaderReflection> qgtso => ref constHandle;
        internal ref int qgtst => ref currentGroup;
        internal ref string qgttx => ref currentPixelShaderName;
        internal ref string qgtty => ref currentVertexShaderName;

        internal bool jyrpt<T>(string name, ref T value) => udkbr(name, ref value);
        internal T[] jyrpu<T>(string name) => udkbs<T>(name);
        internal void jyrqi(int index) => udkcg(index);
        internal void jyrqj(int index) => udkch(index);

        protected abstract string wvwwe();
        public abstract int[] wvwwf();
        protected abstract ShaderMacro[] wvwwg(int[] sampleCounts);
        protected abstract wskcc wvwwh(int index);
        internal virtual int wvwwi(int iStageNum) => iStageNum;
        internal virtual void wvwwj()
        {
            // As gwujl's udkcj: an effect with no constants of its own uploads none (every color map effect overrides this).
        }
        internal virtual void wvwwk()
        {
            // As gwujl's udkck: no constant buffers of its own to bind (every color map effect overrides this).
        }
        internal virtual void wvwwl()
        {
            // As gwujl's udkcr: no shaders of its own to select, the engine's stay bound (every color map effect overrides this).
        }
        internal virtual SharpDX.D3DCompiler.ShaderFlags wpoti(string fileName) => SharpDX.D3DCompiler.ShaderFlags.SkipOptimization;
        internal virtual void twalt()
        {
            // The base binds no views of its own; an effect clears the texture slots it bound in its override.
        }

        protected sealed override string wguwu() => wvwwe();
        public sealed override int[] wguwv() => wvwwf();
        protected sealed override ShaderMacro[] udkcb(int[] values) => wvwwg(values);
        protected sealed override con_param_type udkcc(int index) => (con_param_type)wvwwh(index);
        internal sealed override int udkci(int index) => wvwwi(index);
        internal sealed override SharpDX.D3DCompiler.ShaderFlags udkcd(string entryPoint) => wpoti(entryPoint);
        internal sealed override void udkcj() => wvwwj();
        internal sealed override void udkck() => wvwwk();
        internal sealed override void udkcr() => wvwwl();
    }
}

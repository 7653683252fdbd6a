/// <summary>
/// Describes a Direct3D 11 shader effect whose compiled variant depends on two integer parameters,
/// each turned into a preprocessor macro. BuildMacros reads the first two parameters, raises each
/// to at least 100, and writes it as the definition of a named macro; for example {40, 250} yields
/// the definitions "100" and "250". Both CreateMacros and CreateDefaultMacros go through it, the
/// latter with the defaults {100, 100}. Every pass uses the default shader kind, and every entry
/// point compiles at optimization level 3.
/// </summary>
internal class MacroSizedEffect : ShaderEffect11 {
    private MacroSizedEffect() : base(new Arction.RenderingEngine11.RenderingEngine11(), (Arction.RenderingDefinitions.EffectFlags)64) {
    }
    protected override string GetEffectName() {
        return EffectName;
    }
    internal static string EffectName {
        get {
            return StringResources.Get(21780);
        }
    }
    public override int[] GetDefaultParameters() {
        return DefaultParameters;
    }
    internal static int[] DefaultParameters {
        get {
            return new int[]{100, 100};
        }
    }
    internal static SharpDX.Direct3D.ShaderMacro[] CreateDefaultMacros() {
        return BuildMacros(DefaultParameters);
    }
    protected override SharpDX.Direct3D.ShaderMacro[] CreateMacros(int[] parameters) {
        return BuildMacros(parameters);
    }
    public static SharpDX.Direct3D.ShaderMacro[] BuildMacros(int[] parameters) {
        SharpDX.Direct3D.ShaderMacro[] macros = new SharpDX.Direct3D.ShaderMacro[2];
        int first = parameters[0];
        if (first < 100) {
            first = 100;
        }
        macros[0].Name = StringResources.Get(21791);
        macros[0].Definition = first.ToString();
        int second = parameters[1];
        if (second < 100) {
            second = 100;
        }
        macros[1].Name = StringResources.Get(21811);
        macros[1].Definition = second.ToString();
        return macros;
    }
    protected override ShaderEffect11.ShaderKind GetShaderKind(int pass) {
        return ShaderEffect11.ShaderKind.Default;
    }
    internal override SharpDX.D3DCompiler.ShaderFlags GetShaderFlags(string entryPoint) {
        return SharpDX.D3DCompiler.ShaderFlags.OptimizationLevel3;
    }
}

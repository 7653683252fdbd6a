using System;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// The kinds of component. The engines of a project generate in this order: the environment
    /// first, then the structure from the blades down to the mooring.
    /// </summary>
    public enum ComponentTypes
    {
        Undefined,
        GlobalEnvironment,
        Wave,
        Wind,
        Current,
        SolutionParameters,
        Aerofoil,
        Blade,
        Turbine,
        Tower,
        Floater,
        Mooring
    }

    public enum ComponentCategories
    {
        Environmental,
        Structural
    }

    /// <summary>
    /// The analyses of a simulation, as flags: a keyword block goes into the file of each analysis
    /// it is marked for (All: every file).
    /// </summary>
    [Flags]
    public enum AnalysisTypes
    {
        InitialStatic = 1,
        QuasiStatic = 2,
        Dynamic = 4,
        All = InitialStatic | QuasiStatic | Dynamic
    }

    /// <summary>
    /// How far an engine has got: None and Partial may generate (again), Complete and Error are
    /// done.
    /// </summary>
    public enum GenerationStates
    {
        None,
        Partial,
        Complete,
        Error
    }

    public enum DefinitionTypes
    {
        Label,
        Parameter
    }

    /// <summary>
    /// A component's identity.
    /// </summary>
    public interface IComponentData
    {
        ComponentTypes ComponentType { get; }

        ComponentCategories ComponentCategory { get; }

        string Name { get; }
    }

    /// <summary>
    /// Turns a component into keyword content.
    /// </summary>
    public interface IComponentEngine
    {
        BaseComponentData ComponentData { get; }

        GenerationStates GenerationState { get; }

        void GenerateKeywordContent(System.Collections.Generic.List<ContentBlockDescriptor> keywordContent);
    }
}

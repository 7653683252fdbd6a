using System.ComponentModel;

// OutputFiles is an enumeration of the different data output options available in Orcawave. 

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.ORCAWAVE
{
    /// <summary>
    /// Different Orcawave data output options.
    /// </summary>
    public enum OutputFiles
    {
        [Description("Summary")]
        Summary = 0,
        [Description("Hydrostatics")]
        Hydrostatic,
        [Description("Added mass")]
        AddedMass,
        [Description("Damping")]
        Damping,
        [Description("Load RAOs (Haskind)")]
        RAOLoadHaskind,
        [Description("Load RAOs (diffraction)")]
        RAOLoadDiffraction,
        [Description("Displacement RAOs")]
        RAODisplacement,
        [Description("Mean drift loads (PI)")]
        NewmanQTFLoad
    }
}

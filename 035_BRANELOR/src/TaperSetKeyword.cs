using System;

using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Core;

/// <summary>
/// Keyword that describes a line taper.
/// This keyword adds one entry for each generated taper set when processed.
/// </summary>
internal sealed class TaperSetKeyword : GeometrySectionBase
{
    public TaperSetKeyword()
        : base(DecodeCache.DecodeString(-1542696902))
    {
    }

    /// <summary>
    /// Without bound storage nothing is added. Every call appends entries again, so calling twice
    /// adds the sets twice.
    /// </summary>
    public override void LoadTaperSets()
    {
        if (BoundStorage == null)
        {
            return;
        }

        // Add each generated taper set.
        foreach (Tuple<string, BRANELOR.Cyrarex.RKSolver.GeometricInfo> taperSet in BRANELOR.Cyrarex.RKSolver.FEMeshDef.GenerateTaperSets(BoundStorage))
        {
            this.UpdateGeomSetKeywords(taperSet.Item1, taperSet.Item2);
        }
    }
}

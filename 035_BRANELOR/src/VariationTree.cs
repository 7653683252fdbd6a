using System.Collections.Generic;

using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.MathsParser;

/// <summary>
/// Container class for matrix combination calculations.
/// </summary>
internal sealed class VariationTree
{
    public List<VariationGroupList> groups; //Each of these is combined separately.

    public VariationTree()
    {
        groups = new List<VariationGroupList>();
    }

    /// <summary>
    /// Every group list advances by exactly one level.
    /// </summary>
    internal void IncrementLevels()
    {
        foreach (VariationGroupList groupList in groups)
        {
            groupList.AdvanceVariations(1);
        }
    }
}

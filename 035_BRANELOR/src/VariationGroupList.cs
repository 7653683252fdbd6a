/*
 * Holds variation groups and exposes them as one sequence of variations per group, in list order.
 * AdvanceVariations sets every group to the same next level.
 */
using System.Collections.Generic;
using System.Linq;

using BRANELOR.Cyrarex.PreKey;

sealed class VariationGroupList
{
    public List<VariationGroup> variationGroups;

    public VariationGroupList()
    {
        variationGroups = new List<VariationGroup>();
    }

    public IEnumerable<IEnumerable<KeywordFileVariation>> GetVariationSequences()
    {
        List<IEnumerable<KeywordFileVariation>> sequences = new List<IEnumerable<KeywordFileVariation>>();
        foreach (VariationGroup group in variationGroups)
        {
            sequences.Add(group.variations.AsEnumerable());
        }
        return sequences;
    }

    internal void AdvanceVariations(int level)
    {
        foreach (VariationGroup group in variationGroups)
        {
            // Every group receives level + 1, so level 2 sets each group to 3.
            group.SetLevel(level + 1);
        }
    }
}

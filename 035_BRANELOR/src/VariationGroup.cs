/*
 * Holds a list of variations that are alternatives to each other, and can shift the line numbers
 * of every member together.
 */
using BRANELOR.Cyrarex.PreKey;
using System.Collections.Generic;

/// <summary>
/// Container class for combining BRANELOR.Cyrarex.PreKey.KeywordFileVariations.
/// </summary>
internal sealed class VariationGroup
{
    public List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> variations;

    public VariationGroup()
    {
        variations = new List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation>();
    }

    /// <summary>
    /// Shifts each member's line numbers by FromColIndex + 1, so index 0 shifts by 1 and index 2 by
    /// 3.
    /// </summary>
    internal void SetLevel(int FromColIndex)
    {
        foreach (BRANELOR.Cyrarex.PreKey.KeywordFileVariation variation in variations)
        {
            variation.ShiftLineNumbers(FromColIndex + 1);
        }
    }
}

using System.Collections.Generic;
using System.Linq;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.RKSolver;
using BRANELOR.Cyrarex.Util;

/// <summary>
/// Keyword holding a single floating point value.
/// </summary>
internal sealed class FloatValueKeyword : Keyword
{
    /// <summary>
    /// The value read from the keyword.
    /// </summary>
    private double buoyancyD;

    /// <summary>
    /// Initialisation.
    /// </summary>
    public FloatValueKeyword()
        : base(DecodeCache.DecodeString(-1542700557))
    {
        this.buoyancyD = 0;
    }

    /// <summary>
    /// Called when this keyword has been attached to a storage element.
    /// </summary>
    /// <param name="keywordStorageModel">
    /// The keyword storage model.
    /// </param>
    internal override void AttachStorage(KeywordStorage keywordStorageModel)
    {
        // The base call runs first so BoundStorage is set before UpdateGeometries reads it.
        base.AttachStorage(keywordStorageModel);

        if (keywordStorageModel != null)
        {
            this.UpdateGeometries();
        }
    }

    /// <summary>
    /// Reads the value from the attached storage.
    /// </summary>
    private void UpdateGeometries()
    {
        if (this.BoundStorage == null)
        {
            return;
        }

        List<KeywordLineStorage> keywordLines = this.BoundStorage.GetMatchedLineList();

        Dictionary<string, KeywordEntryStorage> a_keywordEntryDict = new Dictionary<string, KeywordEntryStorage>();
        // Reset so a reattach with no matching entry leaves zero rather than the previous value.
        this.buoyancyD = 0;

        // if we didn't define any valid line get out...
        if (keywordLines.Count == 1)
        {
            // Only the keyword line itself is present; there are no data lines to search.
            return;
        }

        // create a dictionary of "entry name":"entry"
        for (int lineIndex = 1; lineIndex < keywordLines.Count; lineIndex++)
        {
            // Later entries with the same name overwrite earlier ones on this line.
            foreach (KeywordEntryStorage entry in keywordLines[lineIndex].Content)
            {
                string entryName = entry.EntrySyntax.Name;
                a_keywordEntryDict[entryName] = entry;
            }

            // if we found an entry with the keyword we look for, get the value and quit...
            if (a_keywordEntryDict.ContainsKey(DecodeCache.DecodeString(-1542700596)))
            {
                KeywordEntryStorage entry = a_keywordEntryDict.ItemOrDefault(DecodeCache.DecodeString(-1542700596));
                if (entry != null)
                {
                    if (entry.EvaluatedValueAsFloat.HasValue)
                    {
                        // The cast to float drops precision before storing in a double, e.g. 0.1
                        // becomes about 0.100000001.
                        this.buoyancyD = (float)entry.EvaluatedValueAsFloat.Value;
                    }
                }

                // Only the first data line holding the entry counts; later lines are never read.
                return;
            }

            // Entries must not leak from one line into the test for the next.
            a_keywordEntryDict.Clear();
        }
    }

    /// <summary>
    /// Method to return values
    /// </summary>
    /// <returns>
    /// return the value read from the keyword
    /// </returns>
    internal double GetValue()
    {
        return this.buoyancyD;
    }
}

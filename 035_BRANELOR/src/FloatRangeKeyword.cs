using System.Collections.Generic;

using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Util;

/// <summary>
/// Reads the X and Y grid sizes in metres from its entries; both stay zero unless a row sets them.
/// </summary>
sealed class FloatRangeKeyword : Keyword
{
    public FloatRangeKeyword()
        : base("*ADT_PLY_MCA_FT_OUTPUT_DESCRIPTION")
    {
        outputGridSizeY_M = 0.0;
        outputGridSizeX_M = 0.0;
    }

    /// <summary>
    /// Values are read again on each attach, so they follow whichever storage is bound last.
    /// </summary>
    internal override void AttachStorage(BRANELOR.Cyrarex.Core.KeywordStorage keywordStorage)
    {
        base.AttachStorage(keywordStorage);

        // check if our grid size output keywords are defined in this keyword
        if (keywordStorage != null)
        {
            ReadValues();
        }

    }

    /// <summary>
    /// read the grid size values from the keyword entries
    /// </summary>
    private void ReadValues()
    {
        if (BoundStorage == null)
        {
            return;
        }

        // matched lines from the start, index = 0, should be the key name
        // from the second index should be the input parameters
        List<BRANELOR.Cyrarex.Core.KeywordLineStorage> lines = BoundStorage.GetMatchedLineList();
        Dictionary<string, BRANELOR.Cyrarex.Core.KeywordEntryStorage> entryDic = new Dictionary<string, BRANELOR.Cyrarex.Core.KeywordEntryStorage>();

        // Reset first so values from a storage attached before do not carry over.
        outputGridSizeY_M = 0.0;
        outputGridSizeX_M = 0.0;

        // if there's only one line, the grid size values should be zero, as default
        if (lines.Count == 1)
        {
            return;
        }

        // Line 0 is the keyword name, so parameter rows start at index 1. If several rows set the
        // same size, the last row wins.
        for (int index = 1; index < lines.Count; index++)
        {
            foreach (BRANELOR.Cyrarex.Core.KeywordEntryStorage entry in lines[index].Content)
            {
                string name = entry.EntrySyntax.Name;
                // A name repeated within one row keeps its last entry.
                entryDic[name] = entry;
            }

            if (entryDic.ContainsKey("GRID_SIZE_TEXT_FILE_M_X"))
            {
                BRANELOR.Cyrarex.Core.KeywordEntryStorage entry = entryDic.ItemOrDefault("GRID_SIZE_TEXT_FILE_M_X");
                if (entry != null)
                {
                    if (entry.EvaluatedValueAsFloat.HasValue)
                    {
                        // The value is cast through float, so some precision may be lost before it
                        // is stored as double.
                        outputGridSizeX_M = (float)entry.EvaluatedValueAsFloat.Value;
                    }
                }
            }

            if (entryDic.ContainsKey("GRID_SIZE_TEXT_FILE_M_Y"))
            {
                BRANELOR.Cyrarex.Core.KeywordEntryStorage entry = entryDic.ItemOrDefault("GRID_SIZE_TEXT_FILE_M_Y");
                if (entry != null)
                {
                    if (entry.EvaluatedValueAsFloat.HasValue)
                    {
                        outputGridSizeY_M = (float)entry.EvaluatedValueAsFloat.Value;
                    }
                }
            }

            // Cleared per row so a size found in an earlier row is not read again for later rows.
            entryDic.Clear();
        }
    }

    // Y grid size output definition (m)
    double outputGridSizeY_M = 0.0;
    internal double GetSecondValue()
    {
        return outputGridSizeY_M;
    }

    // X grid size output definition (m)
    double outputGridSizeX_M = 0.0;
    internal double GetFirstValue()
    {
        return outputGridSizeX_M;
    }

}

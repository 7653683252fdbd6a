/*
 * Accumulates lines through AddLine and returns them from GetKeywordNames, ignoring the keyword
 * file argument.
 */
using System.Collections.Generic;

using BRANELOR.Cyrarex.PreKey;

sealed class CollectedLinesSource : KeywordNameSource
{
    List<string> results = new List<string>();

    public CollectedLinesSource()
    {
    }

    public void AddLine(string result)
    {
        results.Add(result);
    }

    #region interface methods
    /// <summary>
    /// Returns the field's own list, so lines added later also appear in it.
    /// </summary>
    public override List<string> GetKeywordNames(KeywordFile keywordFile)
    {
        // simply the results
        return results;
    }
    #endregion

}

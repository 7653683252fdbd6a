/*
 * Keyword whose lines are added one at a time, each made by formatting two integers into a decoded
 * format string and appending the result to Lines.
 */
using System.Linq;

using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;
using BRANELOR.Cyrarex.RKSolver;
using BRANELOR.Cyrarex.Units;

/// <summary>
/// Keyword whose lines are built from pairs of values.
/// </summary>
internal sealed class RangeKeyword : BRANELOR.Cyrarex.PreKey.Keyword
{
    public RangeKeyword()
        : base(DecodeCache.DecodeString(-1542700648))
    {
    }

    /// <summary>
    /// Adds exactly one line per call, in call order, with no check on the values.
    /// </summary>
    internal void AddFormattedEntry(int first, int second)
    {
        string line = string.Format(DecodeCache.DecodeString(-1542700426), first, second);
        Lines.Add(line);
    }
}

/*
 * Keyword with a fixed decoded name that appends a line built from two strings only when an
 * identical line is not already present.
 */
using System;

using BRANELOR.Cyrarex.PreKey;

sealed class UniqueLineKeyword : Keyword
{
    public UniqueLineKeyword()
        : base(DecodeCache.DecodeString(-1542696838)) { }

    internal void AddUniqueLine(string first, string second)
    {
        string output = string.Format(DecodeCache.DecodeString(-1542696819), first, second);
        if (!Lines.Contains(output))
        {
            Lines.Add(output);
        }
    }
}

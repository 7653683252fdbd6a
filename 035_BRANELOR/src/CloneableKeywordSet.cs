using System.Linq;

using BRANELOR.Cyrarex.PreKey;

/// <summary>
/// Keyword section that can be copied row by row.
/// </summary>
sealed class CloneableKeywordSet : KeywordSectionBase
{
    internal CloneableKeywordSet(string key)
        : base(key)
    {
    }

    public CloneableKeywordSet()
        : base(DecodeCache.DecodeString(-1542695806))
    {
    }

    // returns a copy of this instance
    public CloneableKeywordSet Clone()
    {
        // The copy always uses the default key, even when this instance was built with another.
        CloneableKeywordSet output = new CloneableKeywordSet();
        output.sectionName = sectionName;

        foreach (Keyword keyword in keywords)
        {
            // just copy the strings without any changes applied
            output.AddKeywordRow(keyword.GetLines().ToList());
        }

        return output;
    }
}

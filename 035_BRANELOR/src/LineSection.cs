using System.Linq;

using BRANELOR.Cyrarex.PreKey;

/// <summary>
/// The section that holds the profile line keywords.
/// </summary>
internal sealed class LineSection : KeywordSectionBase
{
    internal LineSection(string name)
        : base(name)
    {
    }

    public LineSection()
        : base(DecodeCache.DecodeString(-1542695745))
    {
    }

    public LineSection Clone()
    {
        // Keywords are rebuilt from their lines, so the copy shares no keyword objects.
        LineSection copy = new LineSection(sectionName);
        foreach (Keyword keyword in keywords)
        {
            copy.AddKeywordRow(keyword.GetLines().ToList());
        }
        return copy;
    }
}

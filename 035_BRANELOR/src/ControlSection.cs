using System;
using System.Linq;

using BRANELOR.Cyrarex.PreKey;

/// <summary>
/// The section that holds the model's control keywords. Keywords read from the file whose name
/// is that of one of the typed keywords below get that type, so they read their stored values.
/// </summary>
internal sealed class ControlSection : KeywordSectionBase
{
    private static readonly Func<Keyword>[] typedKeywords =
    {
        () => new VersionHeaderKeyword(), () => new GeometryKeyword(), () => new TaperSetKeyword(),
        () => new FloatRangeKeyword(), () => new ScoreKeyword(), () => new FloatValueKeyword(),
        () => new FluidKeyword(), () => new OceanMeshKeyword(), () => new TableKeyword(),
    };

    internal ControlSection(string name)
        : base(name)
    {
    }

    public ControlSection()
        : base(DecodeCache.DecodeString(-1542695715))
    {
    }

    public ControlSection Clone()
    {
        // Keywords are rebuilt from their lines, so the copy shares no keyword objects.
        ControlSection copy = new ControlSection(sectionName);
        foreach (Keyword keyword in keywords)
        {
            copy.AddKeywordRow(keyword.GetLines().ToList());
        }
        return copy;
    }

    protected override Keyword CreateKeywordInstance(string keywordName)
    {
        foreach (Func<Keyword> create in typedKeywords)
        {
            Keyword keyword = create();
            if (keywordName.Equals(keyword.GetKeywordText(), StringComparison.OrdinalIgnoreCase))
            {
                return keyword;
            }
        }
        return base.CreateKeywordInstance(keywordName);
    }
}

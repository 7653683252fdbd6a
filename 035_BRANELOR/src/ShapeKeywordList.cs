using System.Linq;

using BRANELOR.Cyrarex.Core;

/// <summary>
/// Keyword section that creates its own keyword type for one of its keywords.
/// </summary>
internal sealed class ShapeKeywordList : KeywordSectionBase
{
    internal ShapeKeywordList(string sectionTitle)
        : base(sectionTitle)
    {
    }

    public ShapeKeywordList()
        : base(DecodeCache.DecodeString(-1542695776))
    {
    }

    public ShapeKeywordList Clone()
    {
        ShapeKeywordList copy = new ShapeKeywordList();
        // Rows are rebuilt from their lines, so the copy gets fresh keyword instances and shares
        // none with the source.
        copy.sectionName = sectionName;     //The items in both collections are reference types.
        foreach (BRANELOR.Cyrarex.PreKey.Keyword keyword in keywords)
        {//Copy key list.
            copy.AddKeywordRow(keyword.GetLines().ToList());
        }
        return copy;
    }

    /// <summary>
    /// This helper method create an keyword by its name.
    /// </summary>
    /// <param name="keywordName">Name of the keyword.</param>
    /// <returns>A reference to the keyword to initialize.</returns>
    protected override BRANELOR.Cyrarex.PreKey.Keyword CreateKeywordInstance(string keywordName)
    {
        BRANELOR.Cyrarex.PreKey.Keyword keyword = null;
        // Only this name maps to FluidKeyword; all other names use the base factory.
        if (keywordName == DecodeCache.DecodeString(-1542693122))
        {
            keyword = new FluidKeyword();
        }
        else
        {
            keyword = base.CreateKeywordInstance(keywordName);
        }
        return keyword;
    }
}

using System.Linq;

using BRANELOR.Cyrarex.Core;

/// <summary>
/// Keyword section that creates its own keyword type for one of its keywords.
/// </summary>
internal sealed class TableKeywordList : KeywordSectionBase
{

    internal TableKeywordList(string sectionTitle)
        : base(sectionTitle)
    {
    }

    public TableKeywordList()
        : base(DecodeCache.DecodeString(-1542699532))
    {
    }

    public TableKeywordList Clone()
    {
        TableKeywordList copy = new TableKeywordList();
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
        // Only this name maps to EmptyKeyword; all other names use the base factory.
        if (keywordName == DecodeCache.DecodeString(-1542699582))
        {
            keyword = new EmptyKeyword();
        }
        else
        {
            keyword = base.CreateKeywordInstance(keywordName);
        }
        return keyword;
    }
}

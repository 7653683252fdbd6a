using System.Linq;

using BRANELOR.Cyrarex.Core;

/// <summary>
/// Keyword section that creates its own keyword types for two of its keywords.
/// </summary>
internal sealed class GroupKeywordList : KeywordSectionBase
{
    internal GroupKeywordList(string sectionTitle)
        : base(sectionTitle)
    {
    }

    public GroupKeywordList()
        : base(DecodeCache.DecodeString(-1542692925))
    {
    }

    //Clone method to function like a copy constructor.
    public GroupKeywordList Clone()
    {
        GroupKeywordList copy = new GroupKeywordList();
        // Only lines are copied into new keyword rows, so the keyword objects themselves are not
        // shared between the copies.
        copy.sectionName = sectionName;     //The items in both collections are reference types.
        foreach (BRANELOR.Cyrarex.PreKey.Keyword keyword in base.keywords)
        {//Copy key list.
            // AddKeywordRow rebuilds each keyword from its lines and so goes through
            // CreateKeywordInstance, which restores the special types.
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
        // These two names get their own keyword types. Every other name falls back to the base
        // factory.
        if (keywordName == DecodeCache.DecodeString(-1542699025))
        {
            keyword = new ExtraKeywordGroup();
        }
        else if (keywordName == DecodeCache.DecodeString(-1542700832))
        {
            keyword = new DefaultKeywordGroup();
        }
        else
        {
            keyword = base.CreateKeywordInstance(keywordName);
        }
        return keyword;
    }
}

using System.Linq;

using BRANELOR.Cyrarex.PreKey;

/// <summary>
/// The default keyword file section.
/// </summary>
internal sealed class DefaultSection : KeywordSectionBase
{
    /// <summary>
    /// Initialisation.
    /// </summary>
    /// <param name="name">
    /// The section name.
    /// </param>
    internal DefaultSection(string name)
        : base(name)
    {
    }

    /// <summary>
    /// Returns a copy of the current object.
    /// </summary>
    /// <returns>
    /// The new object.
    /// </returns>
    public DefaultSection Clone()
    {
        // The copy keeps the section name but not the subclass, so a clone is always a plain
        // DefaultSection.
        DefaultSection newKeyword = new DefaultSection(sectionName);

        foreach (Keyword keyword in keywords)
        {
            // Each keyword is rebuilt from its text lines, so the copy shares no Keyword objects
            // with this section.
            newKeyword.AddKeywordRow(keyword.GetLines().ToList());
        }

        return newKeyword;
    }

}

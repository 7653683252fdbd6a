/*
 * Holds three keyword sections, one per soil model region, each with a default name and a Clone
 * that rebuilds the section from its keywords' lines.
 */
using System.Linq;
using BRANELOR.Cyrarex.PreKey;

#region Sand Model


internal sealed class SecondaryKeywordSet : KeywordSectionBase
{
    internal SecondaryKeywordSet(string name)
        : base(name)
    {
    }

    public SecondaryKeywordSet()
        : base("SandSoilModelKeyware")
    {
    }

    /// <summary>
    /// The clone starts with the default name and then takes this section's sectionName; each
    /// keyword's lines are copied into a new list by ToList and added as a row in the original
    /// order.
    /// </summary>
    public SecondaryKeywordSet Clone()
    {
        SecondaryKeywordSet clone = new SecondaryKeywordSet();

        clone.sectionName = sectionName;
        foreach (Keyword item in keywords)
        {
            clone.AddKeywordRow(item.GetLines().ToList());
        }

        return clone;
    }
}

#endregion


#region Stiff Clay Model


internal sealed class TertiaryKeywordSet : KeywordSectionBase
{
    internal TertiaryKeywordSet(string name)
        : base(name)
    {
    }

    /// <summary>
    /// "CLAY" is the name a new instance gets unless Clone or the named constructor sets another.
    /// </summary>
    public TertiaryKeywordSet()
        : base("CLAY")
    {
    }


    public TertiaryKeywordSet Clone()
    {
        TertiaryKeywordSet clone = new TertiaryKeywordSet();

        clone.sectionName = sectionName;
        foreach (Keyword item in keywords)
        {
            clone.AddKeywordRow(item.GetLines().ToList());
        }

        return clone;
    }
}

#endregion


#region Soft Clay Model


internal sealed class QuaternaryKeywordSet : KeywordSectionBase
{
    internal QuaternaryKeywordSet(string name)
        : base(name)
    {
    }

    public QuaternaryKeywordSet()
        : base("SoftClaySoilModelKeyword")
    {
    }

    public QuaternaryKeywordSet Clone()
    {
        QuaternaryKeywordSet clone = new QuaternaryKeywordSet();

        clone.sectionName = sectionName;
        foreach (Keyword item in keywords)
        {
            clone.AddKeywordRow(item.GetLines().ToList());
        }

        return clone;
    }
}

#endregion

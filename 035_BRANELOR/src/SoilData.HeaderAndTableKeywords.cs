/*
 * Builds the text lines of header and table keywords for a keyword file. Header keywords put a
 * line naming the keyword and the running assembly at the top of their Lines when HandleFile runs.
 * Table keywords grow one formatted row per AddRecord or AddIntRecord call, in call order.
 */
using System.Text;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Util;

#region Soil Model

internal class AssemblyHeaderKeyword : Keyword
{
    public AssemblyHeaderKeyword(string name)
        : base(name)
    {
    }

    /// <summary>
    /// Each call inserts another header line and prefixes every line below it again, so repeated
    /// calls stack headers and prefixes.
    /// </summary>
    internal override void HandleFile(KeywordFile flexFile)
    {
        string tagName = string.Format(OptimizationResource.GetString("SOILMODEL_ELEVATION_OFFSET_UNIT"), GetKeywordText(), System.Reflection.Assembly.GetExecutingAssembly().GetName());
        // Inserting first and starting the loop at 1 keeps the header itself unprefixed; an empty
        // Lines list ends up holding only the header.
        Lines.Insert(0, tagName);

        // Make content one level further in
        for (int i = 1; i < Lines.Count; i++)
        {
            Lines[i] = OptimizationResource.GetString("COMMON_TAB") + Lines[i];
        }
    }
}

internal sealed class VersionHeaderKeyword : AssemblyHeaderKeyword
{
    public VersionHeaderKeyword()
        : base(OptimizationResource.GetString("VERSION_HEADER"))
    {
    }

    /// <summary>
    /// Overrides without calling the base, so only the header is added and the existing lines keep
    /// their original start.
    /// </summary>
    internal override void HandleFile(KeywordFile flexFile)
    {
        Lines.Insert(0, string.Format(OptimizationResource.GetString("SOILMODEL_ELEVATION_OFFSET_UNIT"), GetKeywordText(), System.Reflection.Assembly.GetExecutingAssembly().GetName()));
    }
}

/// <summary>
/// Keeps the base HandleFile, so its content lines are prefixed under the header.
/// </summary>
internal sealed class DefaultHeaderKeyword : AssemblyHeaderKeyword
{
    public DefaultHeaderKeyword()
        : base(OptimizationResource.GetString("DEFAULT_HEADER"))
    {
    }
}

/// <summary>
/// PrimaryKeywordSet creates this type for a keyword whose name equals the ELEVATION_OFFSET
/// resource string.
/// </summary>
internal sealed class BlankKeyword : Keyword
{
    public BlankKeyword()
        : base(OptimizationResource.GetString("ELEVATION_OFFSET"))
    {
    }
}

internal sealed class EmptyKeyword : Keyword
{
    public EmptyKeyword()
        : base(OptimizationResource.GetString("EMPTY_KEYWORD"))
    {
    }
}
#endregion


#region Tables

internal sealed class TableKeyword2 : Keyword
{
    public TableKeyword2()
        : base(OptimizationResource.GetString("TABLE_KEYWORD"))
    {
    }

    /// <summary>
    /// Null optional values become the TABLE_EMPTY_VALUE string and numbers pass through
    /// ToStringStandard; AddRecord(3, 1.5, null, 2.0) hands the format 3, the text of 1.5, the
    /// empty-value text and the text of 2.0.
    /// </summary>
    internal void AddRecord(int index, double value, double? firstValue, double? secondValue)
    {
        string line = string.Format(OptimizationResource.GetString("TABLE_RECORD_FORMAT"),
                                    index,
                                    BRANELORNumberToStringHandler.ToStringStandard(value),
                                    !firstValue.HasValue ? OptimizationResource.GetString("TABLE_EMPTY_VALUE") : BRANELORNumberToStringHandler.ToStringStandard(firstValue.Value),
                                    !secondValue.HasValue ? OptimizationResource.GetString("TABLE_EMPTY_VALUE") : BRANELORNumberToStringHandler.ToStringStandard(secondValue.Value));
        Lines.Add(line);
    }

    internal void AddIntRecord(int index, int value, int? optionalValue)
    {
        // A null optionalValue is written as 1, so AddIntRecord(2, 5, null) formats 2, 5 and 1.
        string line = string.Format(OptimizationResource.GetString("TABLE_INT_RECORD_FORMAT"), index, value, optionalValue ?? 1);
        Lines.Add(line);
    }
}

internal sealed class IntegerTableKeyword : Keyword
{
    public IntegerTableKeyword()
        : base(OptimizationResource.GetString("INTEGER_TABLE_KEYWORD"))
    {
    }

    internal void AddRecord(int index, double value, double? firstValue, double? secondValue, int extraValue)
    {
        // The shared record format gets a comma and a {4} placeholder added, so extraValue is
        // written after the four regular fields.
        string line = string.Format(OptimizationResource.GetString("TABLE_RECORD_FORMAT") + ", {4}",
                                    index,
                                    BRANELORNumberToStringHandler.ToStringStandard(value),
                                    !firstValue.HasValue ? OptimizationResource.GetString("TABLE_EMPTY_VALUE") : BRANELORNumberToStringHandler.ToStringStandard(firstValue.Value),
                                    !secondValue.HasValue ? OptimizationResource.GetString("TABLE_EMPTY_VALUE") : BRANELORNumberToStringHandler.ToStringStandard(secondValue.Value),
                                    extraValue);
        Lines.Add(line);
    }

    internal void AddIntRecord(int index, int value, int? optionalValue)
    {
        string line = string.Format(OptimizationResource.GetString("TABLE_INT_RECORD_FORMAT"), index, value, optionalValue ?? 1);
        Lines.Add(line);
    }
}
#endregion

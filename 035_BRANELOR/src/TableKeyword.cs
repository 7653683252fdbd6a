using System.Collections.Generic;
using System.Text.RegularExpressions;

using BRANELOR.Cyrarex.PreKey;

/// <summary>
/// Defines the <see cref="TableKeyword" /> type.
/// </summary>
internal sealed class TableKeyword : Keyword
{
    /// <summary>
    /// The match type, e.g. TYPE 3
    /// C style declaration for backward comparability.
    /// </summary>
    private static Regex regMatchType = new Regex(@"TYPE\s+(?<FmultId>[\w\s]+)\s*$", RegexOptions.Compiled);

    /// <summary>
    /// The match fmult name, say model file name or strane string
    /// </summary>
    private static Regex regMatchFmult = new Regex(@"(?<FmultName>.*),\s*(?<FmultType>\d+)\s*$", RegexOptions.Compiled);

    /// <summary>
    /// Initialize
    /// </summary>
    public TableKeyword() : base(DecodeCache.DecodeString(-1542695626))
    {
    }

    /// <summary>
    /// Add the opening line and a data line
    /// </summary>
    /// <param name="modelFileName">the file name</param>
    /// <param name="lineType">the type of the line</param>
    internal void AddIntroLine(string modelFileName, int lineType)
    {
        // The type comes first and the name second, so this data line does not fit the
        // name-then-number pattern read back below.
        string cmdLine = string.Format("{0}, {1}", lineType, modelFileName);
        this.Lines.Add(DecodeCache.DecodeString(-1542695518));
        this.Lines.Add(cmdLine);
    }

    /// <summary>
    /// Add the closing line and a data line
    /// </summary>
    /// <param name="modelFileName">the file name</param>
    /// <param name="lineType">the type of the line</param>
    internal void AddClosingLine(string modelFileName, int lineType)
    {
        string cmdLine = string.Format("{0}, {1}", lineType, modelFileName);
        this.Lines.Add(DecodeCache.DecodeString(-1542695503));
        this.Lines.Add(cmdLine);
    }

    /// <summary>
    /// Look for the corresponded model fmult number
    /// </summary>
    /// <param name="lookingForFileName">lookingForFileName</param>
    /// <returns>which fmult number</returns>
    internal int FindIntegerValue(string lookingForFileName)
    {
        string currentType = null;
        foreach (string s in this.Lines)
        {
            // A TYPE line switches the current block; lines before any TYPE line belong to no
            // block.
            Match gotType = regMatchType.Match(s);
            if (gotType.Success)
            {
                currentType = gotType.Groups["FmultId"].Value.Trim().ToUpper();
                continue;
            }

            // This block name is compared as upper case, so it must be stored in upper case to
            // match.
            if (currentType != null && currentType.Equals(DecodeCache.DecodeString(-1542695534)))
            {
                Match gotFmult = regMatchFmult.Match(s);
                if (gotFmult.Success)
                {
                    // Only spaces are trimmed from the name, so tabs around it stop a match.
                    if (gotFmult.Groups["FmultName"].Value.Trim(' ').Equals(lookingForFileName, System.StringComparison.OrdinalIgnoreCase))
                    {
                        int parsedFmultNumber;
                        if (!int.TryParse(gotFmult.Groups["FmultType"].Value.Trim(' ', ','), out parsedFmultNumber))
                        {
                            // A number that does not parse gives -1, the same result as no match.
                            parsedFmultNumber = -1;
                        }

                        // The first matching line wins; later lines with the same name are
                        // ignored.
                        return parsedFmultNumber;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Look for the corresponded string fmult number, say "  SAW PIPES"
    /// </summary>
    /// <param name="lookingForString">searching string</param>
    /// <returns>which fmult number</returns>
    internal int FindIntegerValueAlt(string lookingForString)
    {
        string currentType = null;
        foreach (string s in this.Lines)
        {
            Match gotType = regMatchType.Match(s);
            if (gotType.Success)
            {
                currentType = gotType.Groups["FmultId"].Value.Trim().ToUpper();
                continue;
            }

            if (currentType != null && currentType.Equals(DecodeCache.DecodeString(-1542695303)))
            {
                Match gotFmult = regMatchFmult.Match(s);
                if (gotFmult.Success)
                {
                    if (gotFmult.Groups["FmultName"].Value.Trim(' ').Equals(lookingForString, System.StringComparison.OrdinalIgnoreCase))
                    {
                        int parsedFmultNumber;
                        if (!int.TryParse(gotFmult.Groups["FmultType"].Value.Trim(' ', ','), out parsedFmultNumber))
                        {
                            parsedFmultNumber = -1;
                        }

                        return parsedFmultNumber;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Get all fmults of the primary block
    /// </summary>
    /// <returns>collection of corresponded fmults</returns>
    internal Dictionary<string, int> GetPrimaryMap()
    {
        return this.ReadNamedIntegers(DecodeCache.DecodeString(-1542695534));
    }

    /// <summary>
    /// Get all fmults of the secondary block
    /// </summary>
    /// <returns>collection of corresponded fmults</returns>
    internal Dictionary<string, int> GetSecondaryMap()
    {
        return this.ReadNamedIntegers(DecodeCache.DecodeString(-1542695303));
    }

    /// <summary>
    /// Get fmults
    /// </summary>
    /// <param name="typeOfFmult">the type of the fmults</param>
    /// <returns>fmult</returns>
    internal Dictionary<string, int> ReadNamedIntegers(string typeOfFmult)
    {
        Dictionary<string, int> matchedFmults = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);

        string currentFmultBlock = null;
        foreach (string dataLine in this.Lines)
        {
            Match typeMatch = regMatchType.Match(dataLine);
            if (typeMatch.Success)
            {
                // Here the block name is only trimmed and compared ignoring case, unlike the
                // upper-case test in the Find methods.
                currentFmultBlock = typeMatch.Groups["FmultId"].Value.Trim();
                continue;
            }

            if (currentFmultBlock != null && currentFmultBlock.Equals(typeOfFmult, System.StringComparison.OrdinalIgnoreCase))
            {
                Match fmultDataMatch = regMatchFmult.Match(dataLine);

                if (fmultDataMatch.Success)
                {
                    string fmultName = fmultDataMatch.Groups["FmultName"].Value.Trim(' ');
                    string fmultNumber = fmultDataMatch.Groups["FmultType"].Value.Trim(new char[] { ' ', ',' });
                    int parsedFmultNumber;

                    // The first number for a name is kept; repeats and numbers that do not parse
                    // are skipped.
                    if (!matchedFmults.ContainsKey(fmultName) && int.TryParse(fmultNumber, out parsedFmultNumber))
                    {
                        matchedFmults.Add(fmultName, parsedFmultNumber);
                    }
                }
            }
        }

        return matchedFmults;
    }
}

/*
 * Parses one variation line into a rule that either adds keyword rows read from another file or
 * removes a section from the current file. Parse is the only way to create a rule; it starts
 * flagged and clears the flag whenever a required entry is missing or a lookup fails, reporting an
 * error. RelateTo and Matches compare rules on the same keyword to tell identical ones from
 * conflicting ones. Apply then changes the target keyword file, using the rows that Parse loaded
 * for add rules.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.Core.Converters;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;

sealed class VariationRule : VariationInstruction
{
    private string keyword;
    private string valueName;
    private string filePath;
    private VariationActionType actionType;
    /// <summary>
    /// Filled only for add rules, from the source file during Parse; Apply passes it on unchanged.
    /// </summary>
    private List<string> lines;

    /// <summary>
    /// Private, so a rule can only be obtained through Parse.
    /// </summary>
    private VariationRule()
    {
    }

    public List<string> GetLines()
    {
        return lines;
    }

    public string GetKeyword()
    {
        return keyword;
    }

    private void SetKeyword(string value)
    {
        keyword = value;
    }

    public VariationActionType GetActionType()
    {
        return actionType;
    }

    private void SetActionType(VariationActionType value)
    {
        actionType = value;
    }

    public string GetValueName()
    {
        return valueName;
    }

    private void SetValueName(string value)
    {
        valueName = value;
    }

    public string GetFilePath()
    {
        return filePath;
    }

    private void SetFilePath(string value)
    {
        filePath = value;
    }

    internal static VariationInstruction Parse(KeywordLineStorage line, KeywordFile keywordFile)
    {
        VariationRule rule = new VariationRule();
        string value = string.Empty;
        // The rule stays usable only while this flag remains set; each missing entry or failed
        // lookup below clears it.
        rule.SetFlagged(true);

        // action
        if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542689315), out value))
        {
            // Any action value other than the decoded one becomes Remove, including unexpected
            // text.
            if (value.Equals(DecodeCache.DecodeString(-1542689376)))
            {
                rule.SetActionType(VariationActionType.Add);
            }
            else
            {
                rule.SetActionType(VariationActionType.Remove);
            }
        }
        else
        {
            rule.SetFlagged(false);
        }

        // keyword name
        if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542689354), out value))
        {
            // Quotes are stripped first, so a quoted name is checked for the leading '*' without
            // its quote.
            value = CommonOperations.StripQuotes(value, true);
            // An empty string after stripping quotes gets only the prefix.
            if (value.Length == 0 || value[0] != '*')
            {
                rule.SetKeyword(DecodeCache.DecodeString(-1542693241) + value);
            }
            else
            {
                rule.SetKeyword(value);
            }
        }
        else
        {
            rule.SetFlagged(false);
        }

        // value name
        if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542689352), out value))
        {
            value = CommonOperations.StripQuotes(value, true);
            // The value name gets a decoded prefix unless it already starts with '$'.
            if (value.Length == 0 || value[0] != '$')
            {
                rule.SetValueName(DecodeCache.DecodeString(-1542693233) + value);
            }
            else
            {
                rule.SetValueName(value);
            }
        }
        else
        {
            // A missing value name stays null here and is resolved later from a section name found
            // for the keyword.
            rule.SetValueName(null);
        }

        // Add rules need a file entry and read their rows from that file; every other action type
        // is checked against the current file.
        if (rule.actionType == VariationActionType.Add)
        {
            // the rows to add are taken from another file
            if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542689398), out value))
            {
                bool found = false;
                rule.SetFilePath(CommonOperations.StripQuotes(value, true));
                found = File.Exists(rule.GetFilePath());
                KeywordFile sourceFile;

                // check if the file is in the same directory as the main input file
                if (!found && !StringExtender.Contains(rule.GetFilePath(), new char[] { '\\' }))
                {
                    string mainFile = keywordFile.GetSourcePath();
                    if (mainFile != null)
                    {
                        string candidate = Path.GetDirectoryName(mainFile) + DecodeCache.DecodeString(-1542689377) + rule.GetFilePath();
                        if (File.Exists(candidate))
                        {
                            rule.SetFilePath(candidate);
                            found = true;
                        }
                    }
                }

                if (!found)
                {
                    AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                        string.Format(DecodeCache.DecodeString(-1542689177), rule.GetFilePath()),
                        DecodeCache.DecodeString(-1542699025), -1);
                    rule.SetFlagged(false);
                    // Early returns have already reported their own error, so the generic message
                    // at the end is skipped.
                    return rule;
                }

                // The source file is loaded, and a missing value name is taken from that file's
                // section for the keyword.
                sourceFile = new KeywordFile(rule.GetFilePath(), null);

                if (rule.GetValueName() == null)
                {
                    rule.SetValueName(sourceFile.FindSectionName(rule.GetKeyword()));
                }

                if (rule.GetValueName() == null || !sourceFile.HasKeywordStorage(rule.GetKeyword(), rule.GetValueName()))
                {
                    AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                        string.Format(DecodeCache.DecodeString(-1542689247), rule.GetKeyword(), rule.GetFilePath()),
                        DecodeCache.DecodeString(-1542699025), -1);
                    rule.SetFlagged(false);
                    return rule;
                }

                // The loaded rows are kept for Apply; a null result means no rows could be read.
                rule.lines = sourceFile.FindValues(rule.GetKeyword(), rule.GetValueName());
                if (rule.lines == null)
                {
                    AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                        string.Format(DecodeCache.DecodeString(-1542689084), rule.GetFilePath()),
                        DecodeCache.DecodeString(-1542699025), -1);
                    rule.SetFlagged(false);
                    return rule;
                }
            }
            else
            {
                // An add rule without a file entry is left unflagged and reported by the generic
                // message below.
                rule.SetFlagged(false);
            }
        }
        else
        {
            // the rows to remove must exist in the current file
            if (rule.GetValueName() == null)
            {
                // For removal, the value name is resolved from the current file, and the section
                // must exist there.
                rule.SetValueName(keywordFile.FindSectionName(rule.GetKeyword()));
            }

            if (rule.GetValueName() == null || !keywordFile.HasKeywordStorage(rule.GetKeyword(), rule.GetValueName()))
            {
                AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                    string.Format(DecodeCache.DecodeString(-1542689089), rule.GetKeyword()),
                    DecodeCache.DecodeString(-1542699025), -1);
                rule.SetFlagged(false);
                return rule;
            }
        }

        // Reached unflagged only when no early return happened, for example when the action or
        // keyword entry was missing; the whole line is shown as text.
        if (!rule.IsFlagged())
        {
            string text = KeywordToTextConverter.ConvertToText(line, true);
            AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                string.Format(DecodeCache.DecodeString(-1542688940), text),
                DecodeCache.DecodeString(-1542699025), -1);
        }

        return rule;
    }

    /// <summary>
    /// Rules on different keywords, or non-rule instructions, are unrelated. Rules on the same
    /// keyword, compared case-insensitively, are identical when Matches holds and conflicting
    /// otherwise, e.g. two add rules on one keyword with different file paths conflict.
    /// </summary>
    public override VariationInstruction.InstructionRelation RelateTo(VariationInstruction instruction)
    {
        VariationRule other = instruction as VariationRule;
        if (other == null)
        {
            return VariationInstruction.InstructionRelation.Unrelated;
        }

        if (GetKeyword().Equals(other.GetKeyword(), StringComparison.OrdinalIgnoreCase))
        {
            if (Matches(other))
            {
                return VariationInstruction.InstructionRelation.Identical;
            }
            return VariationInstruction.InstructionRelation.Conflicting;
        }

        return VariationInstruction.InstructionRelation.Unrelated;
    }

    /// <summary>
    /// The action type must be equal, and the file path and value name must both be null or both
    /// equal ignoring case; the loaded rows are not compared.
    /// </summary>
    private bool Matches(VariationRule other)
    {
        if (GetActionType() != other.GetActionType())
        {
            return false;
        }

        if (GetFilePath() == null && other.GetFilePath() != null || GetFilePath() != null && other.GetFilePath() == null)
        {
            return false;
        }

        if (GetValueName() == null && other.GetValueName() != null || GetValueName() != null && other.GetValueName() == null)
        {
            return false;
        }

        if (GetFilePath() != null && !GetFilePath().Equals(other.GetFilePath(), StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        if (GetValueName() != null && !GetValueName().Equals(other.GetValueName(), StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Remove passes the keyword and value name to SetSectionValue, while add writes the rows
    /// loaded by Parse through SetKeywordValues.
    /// </summary>
    public override void Apply(KeywordFile keywordFile)
    {
        if (GetActionType() == VariationActionType.Remove)
        {
            keywordFile.SetSectionValue(GetKeyword(), GetValueName());
            return;
        }

        keywordFile.SetKeywordValues(GetKeyword(), GetValueName(), lines);
    }

    internal override void ShiftLine(int offset)
    {
    }
}

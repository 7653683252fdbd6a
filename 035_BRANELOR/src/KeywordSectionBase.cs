using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.RKSolver;

/// <summary>
/// Abstraction of a keyword file section.
/// </summary>
internal abstract class KeywordSectionBase
{
    /// <summary>
    /// The keywords in this section.
    /// </summary>
    protected List<Keyword> keywords;

    /// <summary>
    /// The name of this section (also mark the beginning line).
    /// </summary>
    protected string sectionName;

    /// <summary>
    /// Initializes a new instance of the KeywordSectionBase class.
    /// </summary>
    /// <param name="name">
    /// The section name.
    /// </param>
    internal KeywordSectionBase(string name)
    {
        this.sectionName = name;
        this.keywords = new List<Keyword>();
    }

    /// <summary>
    /// Returns the section name.
    /// </summary>
    /// <returns>
    /// The name of the Section.
    /// </returns>
    public string GetName()
    {
        return this.sectionName;
    }

    /// <summary>
    /// Delete matched keyword.
    /// </summary>
    /// <param name="keyword">    The keyword.</param>
    internal void RemoveKeyword(string keyword)
    {
        // The count is taken once, which holds because the loop returns right after the only
        // removal.
        for (int len = this.keywords.Count, i = 0; i < len; i++)
        {
            // Only the first keyword with that text is removed; any later duplicates stay.
            if (this.keywords[i].GetKeywordText().Equals(keyword, System.StringComparison.OrdinalIgnoreCase))
            {
                this.keywords.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Add a new keyword.
    /// </summary>
    /// <param name="lines">The lines.</param>
    internal void AddKeywordRow(List<string> lines)
    {
        // The first line names the keyword and is read as-is without adding the prefix, so an
        // empty list throws.
        Keyword keyword = this.NewKeyword(lines.ElementAt(0), false);
        keyword.AddLinesSkippingFirst(lines);
        this.keywords.Add(keyword);
    }

    /// <summary>
    /// Creates a section based on the given name.
    /// </summary>
    /// <param name="sectionName">
    /// The name of the section.
    /// </param>
    /// <returns>
    /// The new section.
    /// </returns>
    internal static KeywordSectionBase CreateSection(string sectionName)
    {
        // Names are compared ignoring case; the first match decides the section type.
        if (sectionName.Equals(DecodeCache.DecodeString(-1542695715), StringComparison.OrdinalIgnoreCase))
        {
            return new ControlSection(sectionName);
        }

        if (sectionName.Equals(DecodeCache.DecodeString(-1542695776), StringComparison.OrdinalIgnoreCase))
        {
            return new ShapeKeywordList(sectionName);
        }

        if (sectionName.Equals(DecodeCache.DecodeString(-1542700782), StringComparison.OrdinalIgnoreCase))
        {
            return new SecondaryKeywordSet(sectionName);
        }
        
        if (sectionName.Equals(DecodeCache.DecodeString(-1542693709), StringComparison.OrdinalIgnoreCase))
        {
            return new KeywordSet(sectionName);
        }
        
        if (sectionName.Equals(DecodeCache.DecodeString(-1542695745), StringComparison.OrdinalIgnoreCase))
        {
            return new LineSection(sectionName);
        }
        
        if (sectionName.Equals(DecodeCache.DecodeString(-1542695806), StringComparison.OrdinalIgnoreCase))
        {
            return new CloneableKeywordSet(sectionName);
        }
        
        if (sectionName.Equals(DecodeCache.DecodeString(-1542695578), StringComparison.OrdinalIgnoreCase))
        {
            return new QuaternaryKeywordSet(sectionName);
        }

        if (sectionName.Equals(DecodeCache.DecodeString(-1542692925), StringComparison.OrdinalIgnoreCase))
        {
            return new GroupKeywordList(sectionName);
        }

        if (sectionName.Equals(DecodeCache.DecodeString(-1542699620), StringComparison.OrdinalIgnoreCase))
        {
            return new TertiaryKeywordSet(sectionName);
        }

        // Any unrecognised name still gives a usable section that keeps its keywords.
        return new DefaultSection(sectionName);
    }

    /// <summary>
    /// Match lines until we find a section line
    /// or end of the list.
    /// </summary>
    /// <param name="fileContents">
    /// List of strings to match.
    /// </param>
    /// <param name="lineIndex">
    /// The index of the current line (passed by reference, maintains the index of current line).
    /// </param>
    /// <returns>
    /// The flag of whether there is next section.
    /// </returns>
    internal virtual ParseState ParseKeywords(List<string> fileContents, ref int lineIndex)
    {
        // Keywords are read until one reports how it ended, or a section line or end of input is
        // reached first.
        ParseState returnFlag = ParseState.UNSET;

        // loop until we find a new section line or run out of lines in the list
        while (returnFlag == ParseState.UNSET)
        {
            // we ran out of lines, no more sections, return
            if (lineIndex >= fileContents.Count)
            {
                return ParseState.NOSECTION;
            }

            // if this is the start of a new section, return
            if (fileContents[lineIndex].StartsWith(DecodeCache.DecodeString(-1542693233)))
            {
                return ParseState.NEXTSECTION;
            }

            Keyword keyword = this.NewKeyword(fileContents[lineIndex], false);

            // The index moves past the keyword line before its block is read, so CollectBlock
            // starts on the data lines.
            lineIndex++;

            returnFlag = keyword.CollectBlock(fileContents, ref lineIndex);

            // The keyword is added even when its block ended the section, so no parsed keyword is
            // lost.
            this.keywords.Add(keyword);
        }

        return returnFlag;
    }

    /// <summary>
    /// Write the formatted section to the stream.
    /// </summary>
    /// <param name="fileWriter">
    /// The output stream pointer.
    /// </param>
    internal void WriteSection(StreamWriter fileWriter)
    {
        fileWriter.WriteLine(this.sectionName);

        foreach (Keyword keyword in this.keywords)
        {
            keyword.WriteLines(fileWriter);
        }
    }

    /// <summary>
    /// Generates a new keyword based on the keyword name.
    /// </summary>
    /// <param name="keywordName">
    /// The name of the keyword.
    /// </param>
    /// <param name="autoAdd">
    /// The auto Add.
    /// </param>
    /// <returns>
    /// The Keyword.
    /// </returns>
    private Keyword NewKeyword(string keywordName, bool autoAdd)
    {
        // do nothing if keyword is an empty string
        keywordName = (keywordName ?? string.Empty).ToUpper().Trim();
        if (keywordName.Length == 0)
        {
            return new Keyword(keywordName);
        }

        // Only names created on request get the prefix; names read from a file are kept as
        // written.
        if (autoAdd && keywordName[0] != '*')
        {
            keywordName = DecodeCache.DecodeString(-1542693241) + keywordName;
        }

        return this.CreateKeywordInstance(keywordName);
    }

    /// <summary>
    /// need virtual, derived section is able to create a new derived keyword and call different keyword parser.
    /// </summary>
    /// <param name="keywordName">The keyword name</param>
    /// <returns>return a new keyword</returns>
    protected virtual Keyword CreateKeywordInstance(string keywordName)
    {
        return new Keyword(keywordName);
    }

    /// <summary>
    /// Called when this section has been attached to a keyword file.
    /// </summary>
    /// <param name="sectionModel">
    /// The section model.
    /// </param>
    internal virtual void LoadFromFileSection(KeywordFileSectionStorage sectionModel)
    {
        if (sectionModel == null)
        {
            return;
        }

        foreach (Keyword keyword in this.keywords)
        {
            // Each keyword is matched to its stored form by its text; a keyword with no match
            // receives whatever FindKeyword returns.
            keyword.AttachStorage(sectionModel.FindKeyword(keyword.GetKeywordText()));
        }
    }

    /// <summary>
    /// Passes the given text to every keyword to expand its includes.
    /// </summary>
    /// <param name="keyword">The text to pass on.</param>
    internal void ApplyToKeywords(string keyword)
    {
        foreach (Keyword item in this.keywords)
        {
            item.ExpandIncludes(keyword);
        }
    }

    /// <summary>
    /// Let every keyword handle the keyword file.
    /// </summary>
    /// <param name="file">The file.</param>
    internal virtual void WriteToKeywordFile(KeywordFile file)
    {
        foreach (Keyword item in this.keywords)
        {
            item.HandleFile(file);
        }
    }

    /// <summary>
    /// Read the parameters and update the keyword.
    /// </summary>
    /// <param name="parameterTable">
    /// The parameters.
    /// </param>
    internal void ApplyMathValues(Dictionary<string, EqValue> parameterTable)
    {
        foreach (Keyword keyword in this.keywords)
        {
            keyword.EvaluateExpressions(parameterTable);
        }
    }

    /// <summary>
    /// Gets all the lines contained in this section as strings.
    /// </summary>
    /// <returns>
    /// The lines as strings.
    /// </returns>
    internal IEnumerable<string> GetAllLines()
    {
        List<string> allTheLines = new List<string>();

        allTheLines.Add(this.sectionName);

        foreach (Keyword item in this.keywords)
        {
            allTheLines.AddRange(item.GetLines());
        }

        return allTheLines;
    }

    /// <summary>
    /// Gets the lines contained in the given keyword as strings.
    /// </summary>
    /// <param name="keywordName">
    /// The name of the keyword.
    /// </param>
    /// <returns>
    /// The lines as strings.
    /// </returns>
    internal IEnumerable<string> GetKeywordLines(string keywordName)
    {
        foreach (Keyword item in this.keywords)
        {
            if (item.GetKeywordText().Equals(keywordName, System.StringComparison.OrdinalIgnoreCase))
            {
                // Only the first keyword with the name is returned; null means none was found, not
                // an empty keyword.
                return item.GetLines();
            }
        }

        return null;
    }

    /// <summary>
    /// Find a keyword by name.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <param name="createIfNotFound">
    /// The create If Not Found.
    /// </param>
    /// <returns>
    /// The keyword.
    /// </returns>
    public Keyword GetOrCreateKeyword(string name, bool createIfNotFound)
    {
        Keyword keyword = this.FindKeyword(name);

        if (keyword == null && createIfNotFound)
        {
            // autoAdd is true so a new keyword gets the prefix and FindKeyword can find it next
            // time.
            keyword = this.NewKeyword(name, true);
            this.keywords.Add(keyword);
        }

        return keyword;
    }

    /// <summary>
    /// Find a keyword by name.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <returns>
    /// The keyword.
    /// </returns>
    public Keyword FindKeyword(string name)
    {
        KeywordSectionBase.KeywordNameMatcher methodBlock = new KeywordSectionBase.KeywordNameMatcher();
        // The prefix is added if missing so "NAME" and "*NAME" find the same keyword; an empty
        // name throws.
        methodBlock.targetName = name.Substring(0, 1) == DecodeCache.DecodeString(-1542693241) ? name : string.Format("*{0}", name);

        return this.keywords.Find(methodBlock.Matches);
    }

    /// <summary>
    /// Find a keyword by type.
    /// </summary>
    /// <param name="doCreate">
    /// The do Create.
    /// </param>
    /// <typeparam name="T">
    /// The type of keyword to find
    /// </typeparam>
    /// <returns>
    /// The keyword.
    /// </returns>
    internal T GetOrAddKeyword<T>(bool doCreate) where T : Keyword, new()
    {
        foreach (Keyword item in this.keywords)
        {
            // The first keyword of the type is returned, even when several exist.
            T cast = item as T;
            if (cast != null)
            {
                return cast;
            }
        }

        if (doCreate)
        {
            // A new keyword is appended, so it is written after all the keywords already present.
            T newKeyword = new T();
            this.keywords.Add(newKeyword);
            return newKeyword;
        }

        return null;
    }

    /// <summary>
    /// Iterate over the keywords of given type.
    /// </summary>
    /// <typeparam name="T">
    /// The keyword type.
    /// </typeparam>
    /// <returns>
    /// The enumerator.
    /// </returns>
    internal List<T> GetKeywordsOfType<T>() where T : Keyword
    {
        List<T> keywordresult = new List<T>();
        foreach (Keyword item in this.keywords)
        {
            T cast = item as T;
            if (cast != null)
            {
                keywordresult.Add(cast);
            }
        }

        return keywordresult;
    }

    /// <summary>
    /// The find keyword method block.
    /// </summary>
    private sealed class KeywordNameMatcher
    {
        /// <summary>
        /// The search name.
        /// </summary>
        public string targetName;

        /// <summary>
        /// The look for keyword function.
        /// </summary>
        /// <param name="find">
        /// The find.
        /// </param>
        /// <returns>
        /// a boolean
        /// </returns>
        internal bool Matches(Keyword find)
        {
            // Matching ignores case, in line with the upper-case names made by NewKeyword.
            return find.GetKeywordText().Equals(this.targetName, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}

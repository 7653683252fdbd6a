/*
 * Holds one keyword block as a list of raw text lines, starting with the keyword name, and
 * rewrites those lines in preprocessing passes before they are written out. CollectBlock gathers
 * the block's lines from a script, and AttachStorage binds the parsed form of the block.
 * ExpandIncludes needs that binding: it splices external files into the lines in place of include
 * entries, then re-parses the lines to replace the binding. EvaluateExpressions substitutes {name}
 * tokens with computed values, and WriteLines or GetLines hand the result on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.Util.IO;

namespace BRANELOR.Cyrarex.PreKey
{
    internal class Keyword
    {        
        /// <summary>
        /// Keyword name; the constructor also places it as the first entry of Lines.
        /// </summary>
        protected string KeywordText;
        // Unexpanded keywords contents
        protected List<string> Lines;

        /// <summary>
        /// Parsed form of this block; stays null until AttachStorage is called, and while null
        /// ExpandIncludes does nothing.
        /// </summary>
        protected KeywordStorage BoundStorage;

        internal Keyword(string name)
        {
            KeywordText = name;
            Lines = new List<string>();

            Lines.Add(KeywordText);
            BoundStorage  = null;
        }

        /// <summary>
        /// Matches a brace-wrapped identifier such as {thick_1}; {1a} or {a+b} do not match and are
        /// left untouched.
        /// </summary>
        private static Regex UNevaluatedEquationRegex = new Regex(@"\{[a-zA-Z_][a-zA-Z0-9_]*\}", RegexOptions.Compiled);

        public string GetKeywordText()
        {
            return KeywordText;
        }

        private void SetKeyword(string value)
        {
            KeywordText = value;
        }

        /// <summary>
        /// Updates the value of an output key
        /// </summary>
        public void SetOption(string key, string value)
        {
            // Finds the first line whose text before its first comma, trimmed, equals the key
            // ignoring case, and keeps that prefix while replacing everything after the comma. For
            // example, key "type" turns " TYPE , 3" into " TYPE ,7" for value "7". Lines without a
            // comma never match, and if no line matches nothing changes.
            for (int i = 0, searchRange = Lines.Count; i < searchRange; ++i)
            {
                int commaIndex = Lines[i].IndexOf(',');
                if (commaIndex >= 0 && Lines[i].Remove(commaIndex).Trim().ToLower().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    Lines[i] = Lines[i].Remove(commaIndex) + "," + value;
                    return;
                }
            }
        }

        internal virtual ParseState CollectBlock(List<string> lines, ref int ln)
        {
            // Appends lines until one starts with "[Parametric" or "*"; that line is not consumed,
            // so ln is left pointing at it for the caller.
            while (ln < lines.Count && !lines[ln].StartsWith("[Parametric") && !lines[ln].StartsWith("*")) 
            {
                Lines.Add(lines[ln]);
                ++ln;
            }

            if (ln >= lines.Count)
            {
                return ParseState.None;
            }

            if (lines[ln].StartsWith("[Parametric"))
            {
                return ParseState.Parametric;
            }
            else if (lines[ln].StartsWith("*"))
            {
                return ParseState.EndOfBlock;
            }

            return ParseState.None;
        }

        /// <summary>
        /// Appends every entry except index 0; a list of zero or one entries adds nothing.
        /// </summary>
        internal void AddLinesSkippingFirst(List<string> containerContent)
        {
            for (int i = containerContent.Count, j = 1; j < i; ++j)
            {
                Lines.Add(containerContent[j]);
            }
        }

        internal virtual void AttachStorage(KeywordStorage kWStorage)
        {
            BoundStorage = kWStorage;
        }

        internal void ExpandIncludes(string rootscript)
        {
            if (BoundStorage == null)
            {
                return;
            }

            List<KeywordLineStorage> contents = BoundStorage.GetLineList();
            if (contents == null || contents.Count < 1)
            {
                return;
            }

            // idx is the position in Lines matching the current storage entry, so entries are
            // assumed to line up with Lines in order. An unexpanded entry moves it by one, while
            // an expansion moves it past the inserted lines.
            int idx = 0;
            bool changed = false;
            foreach (var line in contents)
            {
                if (ExpandKeywordStorage(line, ref idx, rootscript))
                {
                    changed = true;
                }
                else
                {
                    idx++;
                }
            }

            // Re-parsing happens only once, after all includes are spliced, so that BoundStorage
            // reflects the expanded lines.
            if (changed)
            {
                PostexpandKeywordStorage();
            }
        }

        private bool ExpandKeywordStorage(KeywordLineStorage line, ref int expandIndex, string rootscript)
        {
            if (!IsExpandable(line))
            {
                return false;
            }

            // A path that is empty, invalid or names no existing file comes back null and is
            // reported as a syntax error.
            string fullpath = TryAbsolutePath(line.Content[0].EvaluatedValue, rootscript);
            if (fullpath == null)
            {
                AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error, $@"Error in the external include syntax. [{line.OriginalLine}]", BoundStorage.Name, -1);
                return false;
            }

            // Reading file
            string[] externalIncludeContents = null;
            try
            {
                externalIncludeContents = System.IO.File.ReadAllLines(fullpath);
            }
            catch (Exception ex)
            {
                AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error
                                                  , $@"{line.OriginalLine} : {ex.Message}", BoundStorage.Name, -1);

                return false;
            }

            if (externalIncludeContents == null)
                return false;

            try
            {
                int numLines = externalIncludeContents.Length;
                for (int i = 0; i < numLines; i++)
                {
                    // Lines whose first character is 'c' or 'C', or for which the helper gives
                    // '\0', are kept unchanged. Any other line not starting with a space gets a
                    // '*' prefix, so "NODE" becomes "*NODE" while " 1, 2" stays as is.
                    char l = ArrayHelper.FirstOrDefault(externalIncludeContents[i].ToCharArray());

                    switch (l)
                    {
                        case '\0':
                        case 'c':
                        case 'C':
                            continue;
                    }

                    if (l != ' ')
                        externalIncludeContents[i] = string.Format("*{0}", externalIncludeContents[i]);
                }

                // The include line is replaced by the file's lines. For example, an include at
                // index 3 with five file lines fills indices 3 to 7, and expandIndex becomes 8.
                Lines.RemoveAt(expandIndex);
                Lines.InsertRange(expandIndex, externalIncludeContents);
                expandIndex += numLines;

                return true;
            }
            catch
            {
                AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error, $@"Unexpected error while try to expand the file. [{line.OriginalLine}]", BoundStorage.Name, -1);
            }

            return false;
        }

        internal virtual void HandleFile(KeywordFile file)
        { }

        /// <summary>
        /// Rebuilds Lines from a copy, so blank or whitespace-only lines are dropped from the
        /// result.
        /// </summary>
        internal virtual void EvaluateExpressions(Dictionary<string, EqValue> dict)
        {
            if (Lines == null || Lines.Count < 1)
                return;

            var expContent = new List<string>(Lines);
            Lines.Clear();

            foreach (var line in expContent)
            {
                if (String.IsNullOrWhiteSpace(line))
                    continue;

                // Keyword and comment lines are left intact
                if      (line[0] == '*' || line[0] == 'c' || line[0] == 'C')
                { Lines.Add(line); continue; }

                string expandedLine = line;
                // Matches are taken from the line as it was before substitution. Each success
                // replaces the first remaining occurrence of the token, so "{a}, {a}" with a = 2
                // becomes "2, {a}" and then "2, 2".
                foreach (Match varmatch in UNevaluatedEquationRegex.Matches(expandedLine)) 
                {
                    bool success = false;
                    string errorMsg = "Unknown";
                    try 
                    {
                        string result = EquationManager.EvaluateExpression(varmatch.Value, dict, out success, out errorMsg).StringValue;

                        if (success) // We managed to parse variable content
                        {
                            int lb = expandedLine.IndexOf(varmatch.Value);
                            int ub = lb + varmatch.Value.Length;
                            string before = expandedLine.Substring(0, lb);
                            string after  = expandedLine.Substring(ub);
                            expandedLine = before + result + after;   
                        }
                    }
                    catch {}

                    // A thrown exception is swallowed; the error is reported whenever success is
                    // false afterwards, with "Unknown" as the message if the evaluator set none.
                    // The token then stays in the line.
                    if (!success)
                    {        
                        AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error, errorMsg, GetKeywordText(), -1); 
                    }
                }

                Lines.Add(expandedLine);
            }
        }

        internal void WriteLines(System.IO.StreamWriter preprocessedWriter)
        {
            foreach (string line in Lines)
            {
                preprocessedWriter.WriteLine(line);
            }
        }

        internal IEnumerable<string> GetLines()
        {
            // Returns a copy, so callers cannot alter Lines through it.
            return new List<string>(Lines);
        }

        internal void AddLine(string toAdd)
        {
            Lines.Add(toAdd);
        }

        internal void SetLines(List<string> tempContent)
        {
            // Stores the given list itself, so later changes by the caller show up in this
            // keyword.
            Lines = tempContent;
        }

        #region Internal helper methods
        private string TryAbsolutePath(string path, string myabspath)
        {
            string strippedpath = CommonOperations.StripQuotes(path, true);
			// Relative include paths are resolved against the directory of rootscript, not the
			// working directory.
			string mydirpath    = System.IO.Path.GetDirectoryName(myabspath);

            if (String.IsNullOrWhiteSpace(strippedpath))
                return null;

			if (!System.IO.Path.IsPathRooted(strippedpath)) 
            {
				strippedpath = System.IO.Path.Combine(mydirpath, strippedpath);
			}

			// Additional check for file visibility.
			try 
            {
				// GetFullPath serves only to reject malformed paths by throwing; the combined path
				// is returned unnormalised, and only if the file exists.
				System.IO.Path.GetFullPath(strippedpath);
				if (System.IO.File.Exists(strippedpath))
					return strippedpath;
			}
			catch {}

			return null;
        }

        private bool IsExpandable(KeywordLineStorage line)
        {
            // Only a matched line holding exactly one entry can be an include.
            if (line == null || line.Content == null || line.Content.Count != 1 || line.Content[0] == null || line.Type != SyntaxLineType.Matched)
                return false;

            KeywordEntrySyntax entrySyntax = line.Content[0].EntrySyntax;

            // Both flags on the entry syntax must be set for the entry to be treated as an
            // include.
            if (!entrySyntax.ExpandInPreproc || !entrySyntax.NonNumeric)
                return false;

            return true;
        }

        private void PostexpandKeywordStorage()
        {
            // Re-parsing needs the enclosing section's name and the unit system, so without a
            // section parent or constraint helper the old binding is kept.
            if (BoundStorage == null  || !(BoundStorage.Parent is KeywordFileSectionStorage) || BoundStorage.TopContainer == null || BoundStorage.TopContainer.ConstraintHelper == null)
                return;

            BRANELOR.Cyrarex.Units.UnitSystem unitSystem = BoundStorage.TopContainer.ConstraintHelper.UnitSystem;
            List<Tuple<string, bool>> list = Lines.Select(line => new Tuple<string, bool>(line, false)).ToList();
            string sectionName = (BoundStorage.Parent as KeywordFileSectionStorage).Name;
            // A "*" header with the section name is prepended so the parser sees the lines inside
            // their section.
            list.Insert(0, new Tuple<string, bool>("*" + sectionName, false));

            KeywordFileStorage inc = KeywordParser.ParseKeywordContent(list, unitSystem);
            if (inc == null)
                return;

            // The binding moves to the first keyword of the same name in that section; if parsing
            // or lookup fails, the previous storage remains.
            KeywordStorage keyword = inc.FindFirstKeywordStorage(BoundStorage.Name, sectionName);
            if (keyword != null)
                BoundStorage = keyword;

        }
        #endregion
    }
}

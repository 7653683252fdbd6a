namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BRANELOR.Cyrarex.Units;

    /// <summary>
    /// Builds keyword storage from the text of a keyword file. A line starting with '$' opens a file
    /// section, '*' a keyword, '#' is a pre-processor directive, a line starting with "C " or '!' is
    /// a comment, and any other line is a data line matched against the line syntaxes of the
    /// current keyword (Data/KeywordSyntax.xml).
    /// </summary>
    public static class KeywordParser
    {
        public static KeywordFileStorage ParseKeywordContent(string text, UnitSystem unitSystem)
        {
            var lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n')
                                               .Select(l => new Tuple<string, bool>(l, false)).ToList();
            return ParseKeywordContent(lines, unitSystem);
        }

        /// <summary>Parses lines (text, comes from an included file) into a temporary storage.</summary>
        public static KeywordFileStorage ParseKeywordContent(List<Tuple<string, bool>> lines, UnitSystem unitSystem)
        {
            var file = new KeywordFileStorage(unitSystem) { IsTemporary = true };
            KeywordFileSectionStorage section = null;
            KeywordStorage keyword = null;
            var open = new Stack<KeywordSectionStorage>();

            foreach (var source in lines)
            {
                string text = source.Item1 ?? string.Empty;
                string trimmed = text.Trim();
                Func<KeywordStorageContainer> innermost = () => open.Count > 0 ? open.Peek() : (KeywordStorageContainer)keyword ?? section;

                if (trimmed.Length == 0 || IsComment(text) || trimmed[0] == '#')
                {
                    var type = trimmed.Length == 0 ? SyntaxLineType.WhiteSpace : trimmed[0] == '#' ? SyntaxLineType.PreprocessorDirective : SyntaxLineType.Comment;
                    Add(file, innermost(), new KeywordLineStorage(source, type, unitSystem));
                }
                else if (trimmed[0] == '$')
                {
                    string name = HeaderName(trimmed);
                    var syntax = KeywordTemplateInfo.FindSection(name);
                    section = new KeywordFileSectionStorage(syntax, name, unitSystem);
                    section.Content.Add(new KeywordLineStorage(source, syntax != null ? SyntaxLineType.Section : SyntaxLineType.Unmatched, unitSystem));
                    file.Content.Add(section);
                    keyword = null;
                    open.Clear();
                }
                else if (trimmed[0] == '*')
                {
                    string name = HeaderName(trimmed);
                    var syntax = section?.SectionSyntax?.FindKeyword(name);
                    keyword = new KeywordStorage(syntax, name, unitSystem);
                    keyword.Content.Add(new KeywordLineStorage(source, syntax != null ? SyntaxLineType.Keyword : SyntaxLineType.Unmatched, unitSystem));
                    Add(file, section, keyword);
                    open.Clear();
                }
                else if (keyword?.KeywordSyntax == null)
                {
                    Add(file, innermost(), new KeywordLineStorage(source, SyntaxLineType.Unmatched, unitSystem));
                }
                else
                {
                    AddDataLine(keyword, open, source, unitSystem);
                }
            }
            return file;
        }

        /// <summary>Parses a whole file and runs the post-parsing steps; null when there is no content.</summary>
        public static KeywordFileStorage KeywordFileStorageFromText(List<Tuple<string, bool>> lines, UnitSystem unitSystem)
        {
            if (lines == null) { return null; }
            var file = ParseKeywordContent(lines, unitSystem);
            file.IsTemporary = false;
            PerformPostParsingSteps(file);
            return file;
        }

        /// <summary>Evaluates the parameters, then records the values each line defines and validates the entries.</summary>
        public static void PerformPostParsingSteps(KeywordFileStorage file)
        {
            file.DetermineParamValues();
            var matched = file.GetLineList().Where(l => l.Type == SyntaxLineType.Matched).ToList();
            foreach (var line in matched) { line.UpdateDefinitions(); }
            foreach (var line in matched)
            {
                line.UpdateRequiredEntriesBlank();
                line.Validate();
            }
        }

        private static bool IsComment(string text)
        {
            if (text.TrimStart().StartsWith("!")) { return true; }
            return (text[0] == 'C' || text[0] == 'c') && (text.Length == 1 || char.IsWhiteSpace(text[1]));
        }

        /// <summary>"$NAME" or "*NAME, options" gives "NAME".</summary>
        private static string HeaderName(string trimmed)
        {
            return trimmed.Substring(1).Split(',', '!')[0].Trim();
        }

        private static void Add(KeywordFileStorage file, KeywordStorageContainer container, KeywordStorageBase storage)
        {
            if (container != null) { container.Content.Add(storage); }
            else { file.Content.Add(storage); }
        }

        /// <summary>
        /// Puts a data line in the innermost open keyword section that accepts it: a line that
        /// starts a sub-section opens it, a line that starts the current section again closes it and
        /// opens a new one, and a line no open section accepts is tried on the one around it. A line
        /// the keyword itself does not accept stays unmatched.
        /// </summary>
        private static void AddDataLine(KeywordStorage keyword, Stack<KeywordSectionStorage> open, Tuple<string, bool> source, UnitSystem unitSystem)
        {
            while (true)
            {
                KeywordStorageContainer container = open.Count > 0 ? open.Peek() : keyword;
                KeywordBlockSyntax block = open.Count > 0 ? open.Peek().SectionSyntax : keyword.KeywordSyntax;
                KeywordLineStorage line;

                foreach (var sectionSyntax in block.Section ?? new KeywordSectionSyntax[0])
                {
                    if (sectionSyntax.Line == null || sectionSyntax.Line.Length == 0) { continue; }
                    line = LineParser.Match(sectionSyntax.Line[0], source, unitSystem);
                    if (line != null)
                    {
                        var newSection = new KeywordSectionStorage(sectionSyntax, unitSystem);
                        container.Content.Add(newSection);
                        open.Push(newSection);
                        newSection.Content.Add(line);
                        return;
                    }
                }

                var lineSyntaxes = block.Line ?? new KeywordLineSyntax[0];
                if (open.Count > 0 && lineSyntaxes.Length > 0 && LineParser.Match(lineSyntaxes[0], source, unitSystem) != null)
                {
                    open.Pop();
                    continue;
                }

                foreach (var lineSyntax in lineSyntaxes.Skip(open.Count > 0 ? 1 : 0))
                {
                    line = LineParser.Match(lineSyntax, source, unitSystem);
                    if (line != null)
                    {
                        container.Content.Add(line);
                        return;
                    }
                }

                if (open.Count > 0)
                {
                    open.Pop();
                    continue;
                }
                keyword.Content.Add(new KeywordLineStorage(source, SyntaxLineType.Unmatched, unitSystem));
                return;
            }
        }
    }
}

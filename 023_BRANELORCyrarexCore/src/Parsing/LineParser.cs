namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BRANELOR.Cyrarex.Units;

    /// <summary>
    /// Matches a data line against a line syntax. Values are separated by commas (not inside quotes
    /// or brackets); a value written "Tag = value" goes to the entry with that tag, a tag-only entry
    /// is written as its tag alone, and the other values fill the untagged entries in order (a list
    /// entry takes all that remain). Text from a '!' on is kept as the line's trailing text.
    /// </summary>
    internal static class LineParser
    {
        private sealed class Token
        {
            public string Lead;
            public string Tag;
            public string Separator;
            public string Value;

            public string Prefix { get { return Lead + Tag + Separator; } }
        }

        /// <summary>The matched line, or null when the line does not fit the syntax.</summary>
        internal static KeywordLineStorage Match(KeywordLineSyntax syntax, Tuple<string, bool> source, UnitSystem unitSystem)
        {
            string trailing;
            var tokens = Tokenize(source.Item1, out trailing);
            var entries = syntax.KeywordEntrySyntax ?? new KeywordEntrySyntax[0];
            var positional = entries.Where(e => e.Tag == null).ToList();
            int nextPositional = 0;
            var found = new List<KeywordEntryStorage>();

            foreach (var token in tokens)
            {
                KeywordEntrySyntax entry;
                if (token.Tag != null)
                {
                    entry = entries.FirstOrDefault(e => e.Tag != null && !e.TagOnly && e.Tag.Equals(token.Tag.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (entry == null && nextPositional + 1 < positional.Count && positional[nextPositional].NameTag)
                    {
                        found.Add(new KeywordEntryStorage(positional[nextPositional], token.Lead, token.Tag.Trim(), unitSystem));
                        found.Add(new KeywordEntryStorage(positional[nextPositional + 1], token.Tag.Substring(token.Tag.TrimEnd().Length) + token.Separator, token.Value, unitSystem));
                        nextPositional += 2;
                        continue;
                    }
                }
                else
                {
                    entry = entries.FirstOrDefault(e => e.TagOnly && e.Tag.Equals(token.Value, StringComparison.OrdinalIgnoreCase));
                    if (entry != null) { token.Value = string.Empty; }
                    else if (nextPositional < positional.Count)
                    {
                        entry = positional[nextPositional];
                        if (!entry.List) { ++nextPositional; }
                    }
                }
                if (entry == null || (!entry.List && found.Any(f => f.EntrySyntax == entry))) { return null; }
                found.Add(new KeywordEntryStorage(entry, token.Prefix, token.Value, unitSystem));
            }

            if (entries.Any(e => !e.Optional && !e.TagOnly && found.All(f => f.EntrySyntax != e))) { return null; }

            var line = new KeywordLineStorage(source, syntax, unitSystem);
            line.SetContent(found);
            line.TrailingNonValue = trailing;
            return line;
        }

        private static List<Token> Tokenize(string text, out string trailing)
        {
            var tokens = new List<Token>();
            int depth = 0;
            bool quoted = false;
            int start = 0;
            int end = text.Length;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') { quoted = !quoted; }
                else if (quoted) { continue; }
                else if (c == '[' || c == '(' || c == '{') { depth++; }
                else if (c == ']' || c == ')' || c == '}') { depth--; }
                else if (depth == 0 && c == '!') { end = i; break; }
                else if (depth == 0 && c == ',')
                {
                    tokens.Add(MakeToken(text.Substring(start, i - start)));
                    start = i;
                }
            }
            tokens.Add(MakeToken(text.Substring(start, end - start)));
            trailing = text.Substring(end);

            // Whitespace after a value belongs in front of the next value, or before the trailing text.
            for (int i = 0; i < tokens.Count; i++)
            {
                string value = tokens[i].Value;
                string trimmed = value.TrimEnd();
                string gap = value.Substring(trimmed.Length);
                tokens[i].Value = trimmed;
                if (i + 1 < tokens.Count) { tokens[i + 1].Lead = gap + tokens[i + 1].Lead; }
                else { trailing = gap + trailing; }
            }

            // A comma at the end of the line leaves an empty last value, kept as trailing text.
            var last = tokens[tokens.Count - 1];
            if (last.Value.Length == 0 && last.Tag == null && tokens.Count > 1)
            {
                trailing = last.Lead + trailing;
                tokens.RemoveAt(tokens.Count - 1);
            }
            if (tokens.Count == 1 && tokens[0].Value.Length == 0 && tokens[0].Tag == null) { tokens.Clear(); }
            return tokens;
        }

        private static Token MakeToken(string raw)
        {
            int position = raw.StartsWith(",") ? 1 : 0;
            while (position < raw.Length && char.IsWhiteSpace(raw[position])) { position++; }
            var token = new Token { Lead = raw.Substring(0, position), Separator = string.Empty };
            int equals = FindTagSeparator(raw, position);
            if (equals > position)
            {
                token.Tag = raw.Substring(position, equals - position);
                int valueStart = equals + 1;
                while (valueStart < raw.Length && char.IsWhiteSpace(raw[valueStart])) { valueStart++; }
                token.Separator = raw.Substring(equals, valueStart - equals);
                position = valueStart;
            }
            token.Value = raw.Substring(position);
            return token;
        }

        /// <summary>The '=' after a tag name ("Name =" but not an equation "=["), or -1.</summary>
        private static int FindTagSeparator(string raw, int start)
        {
            int equals = raw.IndexOf('=', start);
            if (equals <= start) { return -1; }
            string name = raw.Substring(start, equals - start).Trim();
            if (name.Length == 0 || !(char.IsLetter(name[0]) || name[0] == '_')) { return -1; }
            return name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == ' ' || c == '(' || c == ')') ? equals : -1;
        }
    }
}

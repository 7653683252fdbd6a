namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using BRANELOR.Cyrarex.MathsParser;
    using BRANELOR.Cyrarex.Units;
    using Wintellect.Threading.ResourceLocks;

    /// <summary>
    /// A whole keyword file in memory: the lines before the first section and the file sections, the
    /// files it includes and the values of its parameters.
    /// </summary>
    public class KeywordFileStorage : IStorageContainer<KeywordStorageBase>, IKeywordSerializable, ISynchronizable
    {
        private const string PARAMETER_DEFINITION = "ParameterName";
        private static readonly Regex ParameterReference = new Regex(@"\{([a-zA-Z_][a-zA-Z0-9_]*)\}");

        private readonly ObservableStorageCollection<KeywordStorageBase> _content;
        private readonly List<string> _includes = new List<string>();
        private readonly ResourceLock _lock = new OneManyResourceLock();

        public KeywordFileStorage(UnitSystem unitSystem)
        {
            _content = new ObservableStorageCollection<KeywordStorageBase>(this);
            ConstraintHelper = new ConstraintHelper(this, unitSystem);
        }

        public ObservableStorageCollection<KeywordStorageBase> Content { get { return _content; } }

        public bool IsEmpty { get { return _content.Count == 0; } }

        /// <summary>Set for storages parsed from a piece of a file; their definitions are not checked for duplicates.</summary>
        public bool IsTemporary { get; set; }

        public ConstraintHelper ConstraintHelper { get; private set; }

        /// <summary>Parameter values by name (case ignored), filled by DetermineParamValues.</summary>
        public Dictionary<string, EqValue> EvaluatedParameters { get; private set; }

        public void SetContent(IEnumerable<KeywordStorageBase> newContent)
        {
            _content.Clear();
            if (newContent != null) { _content.AddRange(newContent); }
        }

        public IDisposable WaitToReadLock() { return _lock.WaitToRead(); }

        public IDisposable WaitToWriteLock() { return _lock.WaitToWrite(); }

        internal void AddInclude(string fileName)
        {
            if (fileName != null) { _includes.Add(fileName); }
        }

        internal void RemoveInclude(string fileName)
        {
            if (fileName != null) { _includes.Remove(fileName); }
        }

        /// <summary>A copy of the file; with convertToBase every value with a dimension is converted to SI units.</summary>
        public KeywordFileStorage Duplicate(bool convertToBase)
        {
            var copy = new KeywordFileStorage(convertToBase ? UnitSystem.SI : ConstraintHelper.UnitSystem) { IsTemporary = IsTemporary };
            foreach (var child in Content) { copy.Content.Add(child.Duplicate(convertToBase)); }
            return copy;
        }

        public List<KeywordLineStorage> GetLineList()
        {
            var lines = new List<KeywordLineStorage>();
            foreach (var child in Content) { child.BuildLineList(lines, false); }
            return lines;
        }

        /// <summary>The 1-based line number of a storage in the file, not counting included lines; -1 if not found.</summary>
        public int FindLineForStorage(KeywordStorageBase storage)
        {
            var first = storage?.DepthFirstLeaf();
            int number = 0;
            foreach (var line in GetLineList().Where(l => !l.IsExternal))
            {
                ++number;
                if (line == first) { return number; }
            }
            return -1;
        }

        public KeywordFileSectionStorage FindFirstFileSectionStorage(string section)
        {
            return Content.OfType<KeywordFileSectionStorage>().FirstOrDefault(s => StorageHelper.NamesMatch(s.Name, section));
        }

        public KeywordStorage FindFirstKeywordStorage(string keyword, string section)
        {
            return FindFirstFileSectionStorage(section)?.FindKeyword(keyword);
        }

        /// <summary>The name of the first section that holds the keyword, or null.</summary>
        public string FindFirstSectionWithKeyword(string keyword)
        {
            return Content.OfType<KeywordFileSectionStorage>().FirstOrDefault(s => s.FindKeyword(keyword) != null)?.Name;
        }

        /// <summary>
        /// Evaluates the parameter definition lines ("name = value"). A value may use other parameters
        /// as {name} or be an equation "=[...]"; definitions are resolved in as many passes as needed,
        /// and the ones that cannot be resolved are left out.
        /// </summary>
        public void DetermineParamValues()
        {
            var values = new Dictionary<string, EqValue>(StringComparer.OrdinalIgnoreCase);
            var pending = GetLineList()
                .Where(l => l.Type == SyntaxLineType.Matched && l.Content.Count >= 2 && l.LineSyntax?.KeywordValueDefinition != null
                            && l.LineSyntax.KeywordValueDefinition.Any(d => d.Type == PARAMETER_DEFINITION))
                .Select(l => new KeyValuePair<string, string>(l.Content[0].Value.Trim(), l.Content[1].Value.Trim()))
                .ToList();

            bool progress = true;
            while (pending.Count > 0 && progress)
            {
                progress = false;
                foreach (var definition in pending.ToList())
                {
                    EqValue value = Evaluate(definition.Value, values);
                    if (value != null)
                    {
                        values[definition.Key] = value;
                        pending.Remove(definition);
                        progress = true;
                    }
                }
            }
            EvaluatedParameters = values;
        }

        private static EqValue Evaluate(string text, Dictionary<string, EqValue> known)
        {
            if (IsListParameter(text)) { return new EqValue(text); }
            if (text.StartsWith("=["))
            {
                bool success;
                string error;
                EqValue result = EquationManager.EvaluateExpression(text, known, out success, out error);
                return success ? result : null;
            }
            bool resolved = true;
            string replaced = ParameterReference.Replace(text, m =>
            {
                EqValue parameter;
                if (known.TryGetValue(m.Groups[1].Value, out parameter)) { return parameter.StringValue; }
                resolved = false;
                return m.Value;
            });
            return resolved ? new EqValue(replaced) : null;
        }

        /// <summary>A list parameter is written in square brackets with ';' between the items, e.g. "[10; 20; 30]".</summary>
        public static bool IsListParameter(string value)
        {
            string text = (value ?? string.Empty).Trim();
            return text.Length >= 2 && text[0] == '[' && text[text.Length - 1] == ']';
        }

        /// <summary>One tuple per item of a list parameter: the item and the parameter name.</summary>
        public static IEnumerable<Tuple<string, string>> ResolveListParameter(string name, string range)
        {
            string text = range.Trim();
            return text.Substring(1, text.Length - 2)
                       .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(item => new Tuple<string, string>(item.Trim(), name));
        }

        public void SerializeToText(StreamWriter TXTStorageStream, bool includeExternalContent, ref bool isNewStream)
        {
            foreach (var child in Content) { child.SerializeToText(TXTStorageStream, includeExternalContent, ref isNewStream); }
        }

        /// <summary>Keyword storage is kept as keyword text (SerializeToText); no XML form of it is defined.</summary>
        public void SerializeToXML(StreamWriter XMLStorageStream)
        {
            throw new NotSupportedException("Keyword storage is written as text (SerializeToText).");
        }
    }
}

namespace BRANELOR.Cyrarex.RKSolver
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>Naming rules shared by the sets of a model.</summary>
    public abstract class SetBase
    {
        /// <summary>The key a set is known by: quotes and braces removed, case ignored ("{Riser}" and "riser" are one set).</summary>
        public static string CleanSetName(string name)
        {
            return (name ?? string.Empty).Trim().Trim('"').Trim('{', '}').Trim().ToUpperInvariant();
        }
    }

    /// <summary>
    /// A named element set built from element numbers, ranges, element labels ("{label}") and other
    /// sets by name. ResolveSetDefinitions turns labels and sub-sets into element numbers.
    /// </summary>
    public class SetDef : SetBase
    {
        private readonly SortedSet<int> _elements = new SortedSet<int>();
        private readonly List<string> _expressions = new List<string>();
        private readonly List<Tuple<string, string, string>> _textRanges = new List<Tuple<string, string, string>>();
        private readonly List<string> _subSets = new List<string>();

        public SetDef(string setName)
        {
            SetName = setName;
            UnresolvedSubSets = new List<string>();
            ElementLabels = new List<string>();
        }

        public string SetName { get; private set; }

        public IEnumerable<int> Elements { get { return _elements; } }

        public List<string> UnresolvedSubSets { get; private set; }

        public bool HasUnresolvedSubSets { get { return UnresolvedSubSets.Count > 0; } }

        /// <summary>The element labels of the set that no element of the model carries.</summary>
        public List<string> ElementLabels { get; private set; }

        public bool HasSubItemsWithLabels { get { return ElementLabels.Count > 0; } }

        public void Add(int element) { _elements.Add(element); }

        public void Add(string expression) { _expressions.Add(expression.Trim()); }

        public void Add(int from, int to, int step)
        {
            if (step == 0) { step = 1; }
            for (int element = from; step > 0 ? element <= to : element >= to; element += step) { _elements.Add(element); }
        }

        public void Add(string from, string to, string step) { _textRanges.Add(new Tuple<string, string, string>(from, to, step)); }

        /// <summary>True when the set refers to the named set directly, or through the given sets.</summary>
        public bool HasSubSet(string setName, IList<SetDef> sets)
        {
            string key = CleanSetName(setName);
            return _subSets.Any(s => s == key || (sets != null && sets.Any(d => CleanSetName(d.SetName) == s && d.HasSubSet(setName, sets))));
        }

        /// <summary>
        /// Resolves every set: labels and labelled range ends through the element labels, then other
        /// sets by name until nothing changes. False when a label or a set name stays unknown.
        /// </summary>
        public static bool ResolveSetDefinitions(List<SetDef> sets, IDictionary<string, int> labels)
        {
            var byName = sets.ToDictionary(s => CleanSetName(s.SetName), s => s);
            Func<string, int?> element = text =>
            {
                int number;
                if (int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) { return number; }
                string label = text.Trim().Trim('{', '}').ToLowerInvariant();
                return labels.Keys.Where(k => k.Equals(label, StringComparison.OrdinalIgnoreCase)).Select(k => (int?)labels[k]).FirstOrDefault();
            };

            foreach (var set in sets)
            {
                set.UnresolvedSubSets.Clear();
                set.ElementLabels.Clear();
                set._subSets.Clear();
                foreach (var expression in set._expressions)
                {
                    int? number = element(expression);
                    if (number != null) { set._elements.Add(number.Value); }
                    else if (expression.StartsWith("{")) { set.ElementLabels.Add(expression); }
                    else if (byName.ContainsKey(CleanSetName(expression))) { set._subSets.Add(CleanSetName(expression)); }
                    else { set.UnresolvedSubSets.Add(expression); }
                }
                foreach (var range in set._textRanges)
                {
                    int? from = element(range.Item1), to = element(range.Item2), step = element(range.Item3);
                    if (from != null && to != null && step != null) { set.Add(from.Value, to.Value, step.Value); }
                    else { set.ElementLabels.AddRange(new[] { range.Item1, range.Item2 }.Where(t => element(t) == null)); }
                }
            }

            bool changed = true;
            while (changed)
            {
                changed = false;
                foreach (var set in sets)
                {
                    foreach (var subSet in set._subSets)
                    {
                        int before = set._elements.Count;
                        set._elements.UnionWith(byName[subSet]._elements);
                        changed |= set._elements.Count != before;
                    }
                }
            }
            return sets.All(s => !s.HasUnresolvedSubSets && !s.HasSubItemsWithLabels);
        }
    }
}

namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BRANELOR.Cyrarex.Units;

    /// <summary>
    /// File-wide checks of a keyword file: its unit system and whether a defined value (a parameter
    /// or set name...) is defined only once, across the file or within its section.
    /// </summary>
    public class ConstraintHelper
    {
        private readonly KeywordFileStorage _file;

        internal ConstraintHelper(KeywordFileStorage file, UnitSystem unitSystem)
        {
            _file = file;
            UnitSystem = unitSystem;
        }

        public UnitSystem UnitSystem { get; private set; }

        public bool IsUnique(string sectionName, string definitionType, string value)
        {
            return CountDefinitions(sectionName, definitionType, value) <= 1;
        }

        public bool AreUnique(string sectionName, string definitionType, List<string> values)
        {
            if (values.Distinct(StringComparer.OrdinalIgnoreCase).Count() != values.Count) { return false; }
            return values.All(v => IsUnique(sectionName, definitionType, v));
        }

        private int CountDefinitions(string sectionName, string definitionType, string value)
        {
            int count = 0;
            foreach (var line in _file.GetLineList())
            {
                if (line.DefinitionTypes == null || !line.DefinitionTypes.Contains(definitionType, StringComparer.OrdinalIgnoreCase)) { continue; }
                if (line.GetDefinitionScopeForType(definitionType) != DefinitionScopes.Global)
                {
                    var section = StorageHelper.GetParentOfType<KeywordFileSectionStorage>(line);
                    if (section == null || !StorageHelper.NamesMatch(section.Name, sectionName)) { continue; }
                }
                count += line.GetDefinedValuesForType(definitionType).Count(v => v.Equals(value, StringComparison.OrdinalIgnoreCase));
            }
            return count;
        }
    }
}

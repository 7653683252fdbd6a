namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;
    using BRANELOR.Cyrarex.MathsParser;
    using BRANELOR.Cyrarex.Units;

    /// <summary>
    /// One entry (value) of a keyword line. It keeps the text written before its value on the line
    /// (separator and tag), so an unchanged line is written back exactly as it was read.
    /// </summary>
    public class KeywordEntryStorage : IStorageContent
    {
        private static readonly Regex ParameterReference = new Regex(@"\{([a-zA-Z_][a-zA-Z0-9_]*)\}");

        private UnitSystem _unitSystem;
        private KeywordFileStorage _topContainer;
        private IStorageContainer _parent;

        public KeywordEntryStorage(KeywordEntrySyntax syntax, bool isPresent, KeywordLineStorage line, UnitSystem unitSystem)
        {
            EntrySyntax = syntax;
            IsTagPresent = isPresent;
            _unitSystem = unitSystem;
            Value = string.Empty;
            IsValid = true;
            Prefix = (line != null && line.Content != null && line.Content.Count > 0 ? ", " : string.Empty)
                     + (syntax.Tag != null && !syntax.TagOnly ? syntax.Tag + " = " : string.Empty);
        }

        /// <summary>Copy for a duplicated line; with convertToBase the value is converted to SI units.</summary>
        public KeywordEntryStorage(KeywordEntryStorage item, KeywordLineStorage newLine, bool convertToBase)
        {
            EntrySyntax = item.EntrySyntax;
            IsTagPresent = item.IsTagPresent;
            Prefix = item.Prefix;
            IsValid = item.IsValid;
            Issue = item.Issue;
            _unitSystem = convertToBase ? UnitSystem.SI : item._unitSystem;
            Value = convertToBase ? UnitConversion.ToBase(item.Value, EntrySyntax.Dimension, item._unitSystem) : item.Value;
        }

        /// <summary>Entry read from a line: the raw text before the value and the value itself.</summary>
        internal KeywordEntryStorage(KeywordEntrySyntax syntax, string prefix, string value, UnitSystem unitSystem)
        {
            EntrySyntax = syntax;
            Prefix = prefix;
            Value = value;
            IsTagPresent = syntax.Tag != null;
            IsValid = true;
            _unitSystem = unitSystem;
        }

        [XmlElement("KeywordEntrySyntax")]
        public KeywordEntrySyntax EntrySyntax { get; private set; }

        [XmlAttribute()]
        public string Value { get; set; }

        [XmlAttribute()]
        public string Prefix { get; set; }

        [XmlIgnore()]
        public bool IsTagPresent { get; set; }

        [XmlIgnore()]
        public bool IsValid { get; set; }

        [XmlIgnore()]
        public bool IsDuplicateDefinition { get; set; }

        [XmlIgnore()]
        public Issue Issue { get; set; }

        [XmlIgnore()]
        public bool HasIssue { get { return Issue != null; } }

        [XmlIgnore()]
        public bool IsFileReference { get { return EntrySyntax.FileReference; } }

        [XmlIgnore()]
        public IStorageContainer Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                UpdateTopContainer();
            }
        }

        /// <summary>
        /// The value with parameters resolved: "=[expression]" is evaluated and every {name} is
        /// replaced by the parameter's value. Without a top container the value is returned as is.
        /// </summary>
        [XmlIgnore()]
        public string EvaluatedValue
        {
            get
            {
                string value = Value ?? string.Empty;
                var parameters = _topContainer?.EvaluatedParameters;
                if (parameters == null) { return value; }
                if (value.Trim().StartsWith("=["))
                {
                    bool success;
                    string error;
                    EqValue result = EquationManager.EvaluateExpression(value, parameters, out success, out error);
                    return success ? result.StringValue : value;
                }
                return ParameterReference.Replace(value, m =>
                {
                    EqValue parameter;
                    return parameters.TryGetValue(m.Groups[1].Value, out parameter) ? parameter.StringValue : m.Value;
                });
            }
        }

        [XmlIgnore()]
        public int? EvaluatedValueAsInt
        {
            get
            {
                int result;
                if (int.TryParse(EvaluatedValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) { return result; }
                return null;
            }
        }

        [XmlIgnore()]
        public double? EvaluatedValueAsFloat
        {
            get
            {
                double result;
                if (double.TryParse(EvaluatedValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result)) { return result; }
                return null;
            }
        }

        internal void UpdateTopContainer()
        {
            _topContainer = (Parent as KeywordStorageBase)?.TopContainer;
        }

        /// <summary>Checks the value: a numeric entry must evaluate to a number and a defined value must be unique.</summary>
        internal void Validate()
        {
            Issue = null;
            IsValid = true;
            if (IsDuplicateDefinition)
            {
                Issue = new Issue(string.Format("'{0}' is already defined.", Value), IssueLevels.Error, -1);
                IsValid = false;
            }
            else if (!EntrySyntax.NonNumeric && !EntrySyntax.TagOnly && !string.IsNullOrWhiteSpace(Value) && EvaluatedValueAsFloat == null)
            {
                Issue = new Issue(string.Format("'{0}' is not a number ({1}).", EvaluatedValue, EntrySyntax.Name), IssueLevels.Error, -1);
                IsValid = false;
            }
        }

        internal bool CanMerge(KeywordEntryStorage other)
        {
            return other != null && other.EntrySyntax == EntrySyntax;
        }

        internal void Merge(KeywordEntryStorage other)
        {
            Value = other.Value;
            Prefix = other.Prefix;
            IsTagPresent = other.IsTagPresent;
        }

        public int GetValueHashCode()
        {
            return (EntrySyntax.Name ?? string.Empty).GetHashCode() ^ (Value ?? string.Empty).ToUpperInvariant().GetHashCode();
        }

        /// <summary>The entry as written on its line: separator and tag, then the value.</summary>
        public override string ToString()
        {
            if (EntrySyntax.TagOnly) { return IsTagPresent ? Prefix + EntrySyntax.Tag : string.Empty; }
            if (EntrySyntax.Tag != null && !IsTagPresent && string.IsNullOrEmpty(Value)) { return string.Empty; }
            return Prefix + Value;
        }
    }
}

namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;
    using BRANELOR.Cyrarex.Util.IO;

    /// <summary>A named test on a value (Data/KeywordSyntax.xml); Validate returns true when the value passes.</summary>
    public class Constraint
    {
        [XmlAttribute()]
        public string Name { get; set; }

        [XmlAttribute()]
        public TestType Test { get; set; }

        [XmlAttribute()]
        public string Value { get; set; }

        public bool Validate(string value)
        {
            value = value ?? string.Empty;
            double number, limit;
            bool isNumber = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out limit);
            switch (Test)
            {
                case TestType.Integer: int i; return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
                case TestType.Float: return isNumber;
                case TestType.Equal: return isNumber && number == limit;
                case TestType.NotEqual: return isNumber && number != limit;
                case TestType.EqualOrLess: return isNumber && number <= limit;
                case TestType.EqualOrGreater: return isNumber && number >= limit;
                case TestType.Less: return isNumber && number < limit;
                case TestType.Greater: return isNumber && number > limit;
                case TestType.Even: return isNumber && number % 2 == 0;
                case TestType.Odd: return isNumber && Math.Abs(number % 2) == 1;
                case TestType.StringContains: return value.IndexOf(Value ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0;
                case TestType.StringNotContains: return value.IndexOf(Value ?? string.Empty, StringComparison.OrdinalIgnoreCase) < 0;
                case TestType.StringEqualIgnoreCase: return value.Equals(Value, StringComparison.OrdinalIgnoreCase);
                case TestType.StringNotEqualIgnoreCase: return !value.Equals(Value, StringComparison.OrdinalIgnoreCase);
                case TestType.Path:
                case TestType.FileName:
                case TestType.Folder:
                case TestType.ParameterizedPath:
                case TestType.ParameterizedFileName: return CommonOperations.StripQuotes(value, true).IsValidPath();
                case TestType.Defined: return value.Trim().Length > 0;
                case TestType.DefinedInBraces: return value.Trim().StartsWith("{") && value.Trim().EndsWith("}");
                case TestType.Regex: return Regex.IsMatch(value, Value ?? string.Empty);
                case TestType.NotReservedWord: return KeywordTemplateInfo.FindSection(value) == null;
            }
            return true;
        }
    }
}

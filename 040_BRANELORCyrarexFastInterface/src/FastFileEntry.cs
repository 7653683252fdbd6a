using System;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Xml.Serialization;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;

namespace BRANELOR.Cyrarex.FastInterface
{
    /// <summary>
    /// Base class for FAST file entry classes. Defines basic interface for inheriting classes.
    /// </summary>
    public abstract class FastFileEntry
    {
        internal const int VALUE_FIELD_WIDTH    = 16;
        internal const int NAME_FIELD_WIDTH     = 20;

        public abstract bool AddValue(string val, string entryName = null);

        public abstract void Write(StreamWriter sw);


        /// <summary>
        /// Resets the entry.
        /// </summary>
        internal abstract void Reset();

        /// <summary>
        /// Sets the value on the instance of the FastFileEntry based on the passed in KeywordEntryStorage if the names match.
        /// </summary>
        /// <returns>True if the data from the KeywordEntryStorage is set on the FastFileEntry else false.</returns>
        internal virtual bool MapEntry(byte KeywordId, KeywordEntryStorage entry)
        {
            if (entry == null || entry.EntrySyntax == null) { return false; }

            var val = entry.EvaluatedValue;
            var entryName = entry.EntrySyntax.Name;

            // A value is accepted only when the keyword id and item name match this entry and the
            // value passes type and value validation.
            return ValidateMapping(KeywordId, entryName) && AddValue(entry.EvaluatedValue, entry.EntrySyntax.Name);
        }


        protected static string GetValueString(string val, InputTypes type, bool allowDefault = false, bool valueAssigned = true)
        {
            var valueString = val;

            // AeroDyn default specifier, if value not set in Cyrarex.
            if (!valueAssigned && allowDefault)                                                 { valueString = "\"DEFAULT\""; }

            // Formatting for some types.
            else if (type == InputTypes.String)                                                 { valueString = string.Format("\"{0}\"", valueString); }
            else if (type == InputTypes.Path)                                                   { valueString = string.Format("\"{0}\"", val.StripQuotes()); }
            else if (type == InputTypes.Flag)
            {
                // Flags other than "0" or "1" are written unchanged.
                if (val == "0")                                                                 { valueString = "FALSE"; }
                if (val == "1")                                                                 { valueString = "TRUE"; }
            }

            return valueString;
        }

        protected static string GetUnitString(InputTypes type, string unit)
        {
            if (type == InputTypes.Flag)                                                        { return "flag"; }
            else if (type == InputTypes.String)                                                 { return "quoted string"; }
            else if (type == InputTypes.Path)                                                   { return "file path"; }
            else if (!string.IsNullOrWhiteSpace(unit))                                          { return unit; }

            return "-";
        }

        internal bool Validate(string val, string entryName)
        {
            return ValidateEntryType(val) && ValidateEntryValue(val, entryName);
        }


        internal bool ValidateEntryType(string val)
        {
            var typedEntry              = this as ITypedEntry;

            if (typedEntry == null)     
            {
                return true;
            }

            InputTypes type             = typedEntry.Type;

            switch (type)
            {
	            case InputTypes.Float:                          { float test; return BRANELORFloatParser.TryParse(val, out test); }
	            case InputTypes.Integer:                        { int test; return int.TryParse(val, out test); }
	            // Quotes are stripped first so that a quoted path is checked as the bare path.
	            case InputTypes.Path:                           { return CommonOperations.IsValidPath(val.StripQuotes(), false);}
	            // Flags and strings are not type-checked here.
	            case InputTypes.Flag:
                default:                                        return true;
            }
        }

        /// <summary>
        /// Validates whether the passed in keywordId and keyword Item are the same as thsi entry's keyword id and Item.
        /// </summary>
        internal virtual bool ValidateMapping(byte keywordId, string entryName)
        {
            var singleMapable           = this as ISingleMappable;

            // Entries that do not implement ISingleMappable never map through this default.
            return singleMapable != null && singleMapable.KeywordId == keywordId && singleMapable.Item == entryName;
        }

        internal virtual bool ValidateEntryValue(string val, string entryName = null)
        {
            return true;
        }
    }
}

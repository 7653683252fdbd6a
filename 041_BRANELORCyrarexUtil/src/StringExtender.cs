using System;
using System.Collections.Generic;
using System.Linq;

namespace BRANELOR.Cyrarex.Util
{
    public static class StringExtender
    {
        /// <summary>
        /// True when the text holds any of the characters.
        /// </summary>
        public static bool Contains(this string text, char[] characters)
        {
            return text != null && text.IndexOfAny(characters) >= 0;
        }

        public static bool Contains(this string text, string value, StringComparison comparison)
        {
            return text != null && text.IndexOf(value, comparison) >= 0;
        }

        /// <summary>
        /// True when the text holds a character outside 7-bit ASCII.
        /// </summary>
        public static bool ContainsNoneASCIICharacters(this string text)
        {
            return text != null && text.Any(c => c > 127);
        }

        /// <summary>
        /// The characters outside 7-bit ASCII, each once, in order of appearance; count is how
        /// many different ones there are.
        /// </summary>
        public static string FindNonASCIICharacters(this string text, out int count)
        {
            char[] found = (text ?? string.Empty).Where(c => c > 127).Distinct().ToArray();
            count = found.Length;
            return new string(found);
        }

        /// <summary>
        /// True when the text is a number (as keyword files write numbers).
        /// </summary>
        public static bool IsNumber(this string text)
        {
            double value;
            return BRANELORDoubleParser.TryParse(text, out value);
        }

        /// <summary>
        /// "s" for any count but one, to write "1 error", "2 errors".
        /// </summary>
        public static string GetPluralS(this int count)
        {
            return count == 1 ? string.Empty : "s";
        }

        public static TValue ItemOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}

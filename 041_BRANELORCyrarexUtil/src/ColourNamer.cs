using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BRANELOR.Cyrarex.Util
{
    public static class ColourNamer
    {
        /// <summary>
        /// The standard named colours, named in lower case with '_' between words
        /// ("dark_red"), in alphabetical order.
        /// </summary>
        public static IEnumerable<Tuple<string, Color>> StandardColourNames
        {
            get
            {
                return typeof(Color).GetProperties(BindingFlags.Public | BindingFlags.Static)
                    .Where(p => p.PropertyType == typeof(Color) && p.Name != "Transparent")
                    .OrderBy(p => p.Name, StringComparer.Ordinal)
                    .Select(p => Tuple.Create(ToColourName(p.Name), (Color)p.GetValue(null, null)))
                    .ToList();
            }
        }

        private static string ToColourName(string name)
        {
            StringBuilder text = new StringBuilder();
            foreach (char c in name)
            {
                if (char.IsUpper(c) && text.Length > 0)
                    text.Append('_');
                text.Append(char.ToLowerInvariant(c));
            }
            return text.ToString();
        }
    }
}

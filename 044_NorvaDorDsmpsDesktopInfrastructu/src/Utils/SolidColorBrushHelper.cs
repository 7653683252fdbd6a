/*
 * Maps six-digit RGB hex strings to brushes from a fixed whitelist, and maps brushes back to
 * strings. Parsing goes through StringToByteArray and then an exact colour match against
 * AllowedBrushes, so only the listed colours are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.Utils
{
    public static class SolidColorBrushHelper
    {
        public static readonly ICollection<SolidColorBrush> AllowedBrushes = new HashSet<SolidColorBrush>()
        {
            new SolidColorBrush(Colors.Transparent),
            new SolidColorBrush(Colors.Black),
            new SolidColorBrush(Colors.Purple),
            new SolidColorBrush(Colors.Blue),
            new SolidColorBrush(Colors.Magenta),
            new SolidColorBrush(Colors.Red),
            new SolidColorBrush(Colors.Orange),
            new SolidColorBrush(Colors.Yellow),
            new SolidColorBrush(Colors.Green),
        };

        /// <summary>
        /// Returns the matching brush instance from the whitelist rather than a new brush. Null or
        /// empty input gives a new transparent brush, which mirrors ConvertSolidColorBrushToString
        /// returning null when alpha is 0.
        /// </summary>
        public static SolidColorBrush ConvertStringToSolidColorBrush(string color)
        {
            if(string.IsNullOrEmpty(color))
                return new SolidColorBrush(Colors.Transparent);

            byte[] bytes = StringToByteArray(color);
            if (bytes == null || bytes.Length != 3)
                throw new ArgumentException("Color is not in the right format");

            // FromRgb sets alpha to 255, so "FF0000" matches Red. Transparent in the list can
            // never be matched by this path.
            Color rgbColor = Color.FromRgb(bytes[0], bytes[1], bytes[2]);

            SolidColorBrush brush = AllowedBrushes.FirstOrDefault(x => x.Color.Equals(rgbColor));
            if(brush == null)
                throw new ArgumentException("Color is not allowed");

            return brush;
        }

        public static string ConvertSolidColorBrushToString(SolidColorBrush color)
        {
            if (color.Color.A <= 0)
                return null;

            return $"{color.Color.R:X2}{color.Color.G:X2}{color.Color.B:X2}";
        }

        private static byte[] StringToByteArray(string hex)
        {
            try
            {
                // Reads two hex characters at each even index, so "008000" becomes 0x00, 0x80,
                // 0x00. An odd length or a non-hex character throws inside the query, and the
                // catch turns that into null.
                return Enumerable.Range(0, hex.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                .ToArray();
            }
            catch
            {
                return null;
            }
            
        }



    }
}

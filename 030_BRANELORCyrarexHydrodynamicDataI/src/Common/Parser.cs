using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Text helpers shared by the readers of the radiation-diffraction output files.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// Lines that open a section of a WAMIT output file (compared trimmed). A section runs up
        /// to the next of these; the row of asterisks opens each new wave period.
        /// </summary>
        public static readonly string[] wamitHeaders =
        {
            "ADDED-MASS AND DAMPING COEFFICIENTS",
            "HASKIND EXCITING FORCES AND MOMENTS",
            "DIFFRACTION EXCITING FORCES AND MOMENTS",
            "RESPONSE AMPLITUDE OPERATORS",
            "SURGE, SWAY & YAW DRIFT FORCES (Momentum Conservation)",
            "SURGE, SWAY, HEAVE, ROLL, PITCH & YAW DRIFT FORCES (Pressure Integration)",
            new string('*', 72)
        };

        /// <summary>
        /// Splits the line on the separators, and on the delimiter when one is given, and returns
        /// the pieces that read as numbers, in their order. Other pieces (labels, units) are
        /// skipped.
        /// </summary>
        public static double[] ParseNumbers(string line, char[] separators, string delimiter = null)
        {
            if (!string.IsNullOrEmpty(delimiter))
                line = line.Replace(delimiter, separators[0].ToString());

            List<double> numbers = new List<double>();
            foreach (string item in line.Split(separators, StringSplitOptions.RemoveEmptyEntries))
            {
                double value;
                if (double.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    numbers.Add(value);
            }
            return numbers.ToArray();
        }

        /// <summary>
        /// Indexes of the lines from start up to end (exclusive; -1 for the last line) that
        /// contain the text, or, when contains is false, that are the text apart from spaces.
        /// </summary>
        public static List<int> IndexOfLines(string[] lines, string text, bool contains, int start = 0, int end = -1)
        {
            List<int> indexes = new List<int>();
            if (end < 0)
                end = lines.Length;

            for (int i = start; i < end; i++)
            {
                if (contains ? lines[i].Contains(text) : lines[i].Trim() == text)
                    indexes.Add(i);
            }
            return indexes;
        }

        /// <summary>
        /// Indexes of the lines that match the regular expression.
        /// </summary>
        public static List<int> IndexOfRegexLines(string[] lines, string pattern)
        {
            List<int> indexes = new List<int>();
            Regex regex = new Regex(pattern);

            for (int i = 0; i < lines.Length; i++)
            {
                if (regex.IsMatch(lines[i]))
                    indexes.Add(i);
            }
            return indexes;
        }
    }
}

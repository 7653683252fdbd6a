namespace BRANELOR.Cyrarex.RKSolver
{
    using System.Globalization;
    using BRANELOR.Cyrarex.Core;

    /// <summary>Reads evaluated entry values of a keyword line at full precision.</summary>
    internal static class StorageReader
    {
        internal static double? Number(KeywordLineStorage line, string entry)
        {
            string text;
            double value;
            if (line.GetEntryEvaluatedValue(entry, out text)
                && double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { return value; }
            return null;
        }

        internal static string Text(KeywordLineStorage line, string entry)
        {
            string text;
            return line.GetEntryEvaluatedValue(entry, out text) && !string.IsNullOrWhiteSpace(text) ? text.Trim().Trim('"') : null;
        }
    }
}

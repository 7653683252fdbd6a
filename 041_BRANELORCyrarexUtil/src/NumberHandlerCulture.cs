using System.Globalization;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// The culture numbers are read and written in: keyword files use '.' as decimal point
    /// whatever the user's language.
    /// </summary>
    public static class NumberHandlerCulture
    {
        public static CultureInfo Culture
        {
            get { return CultureInfo.InvariantCulture; }
        }
    }

    public static class BRANELORDoubleParser
    {
        public static bool TryParse(string text, out double value)
        {
            return double.TryParse(text == null ? null : text.Trim(), NumberStyles.Float, NumberHandlerCulture.Culture, out value);
        }

        public static double Parse(string text)
        {
            return double.Parse(text.Trim(), NumberStyles.Float, NumberHandlerCulture.Culture);
        }
    }

    public static class BRANELORFloatParser
    {
        public static bool TryParse(string text, out float value)
        {
            return float.TryParse(text == null ? null : text.Trim(), NumberStyles.Float, NumberHandlerCulture.Culture, out value);
        }
    }

    public static class BRANELORNumberToStringHandler
    {
        /// <summary>
        /// The shortest text that reads back as the same number, e.g. 0.1 as "0.1", 1E-05.
        /// </summary>
        public static string ToStringStandard(this double value)
        {
            return value.ToString("R", NumberHandlerCulture.Culture);
        }
    }

    public static class DoubleComparer
    {
        private const double RelativeTolerance = 1e-9;

        /// <summary>
        /// Equal within a billionth of the larger value (or of 1 near zero).
        /// </summary>
        public static bool AlmostEquals(double a, double b)
        {
            return System.Math.Abs(a - b) <= RelativeTolerance * System.Math.Max(1.0, System.Math.Max(System.Math.Abs(a), System.Math.Abs(b)));
        }

        /// <summary>
        /// Equal within the given absolute tolerance.
        /// </summary>
        public static bool AlmostEquals(double a, double b, double tolerance)
        {
            return System.Math.Abs(a - b) <= tolerance;
        }
    }
}

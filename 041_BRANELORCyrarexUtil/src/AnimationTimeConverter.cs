/*
 * Formats a float duration for a WPF multi-binding as text, with the unit chosen by a bool flag.
 * Numbers use NumberHandlerCulture.Culture rather than the binding's culture, and conversion works
 * one way only.
 */
using System;
using System.Windows.Data;
using System.Linq;
using System.Globalization;

namespace BRANELOR.Cyrarex.Util
{
    public class AnimationTimeConverter : IMultiValueConverter
    {
        public AnimationTimeConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than exactly a float followed by a bool shows as an empty string.
            if ((values == null) ||
                (values.Count() != 2) ||
                !(values[0] is float) ||
                !(values[1] is bool))
            {
                return string.Empty;
            }

            float value = (float)values[0];
            string text;

            // With "0.###", a true flag and 2.50f give "2.5 ms", and a false flag and 0.12345f
            // give "0.123 s".
            if ((bool)values[1])
                text = string.Format("{0} ms", value.ToString("0.###", NumberHandlerCulture.Culture));
            else
                text = string.Format("{0} s", value.ToString("0.###", NumberHandlerCulture.Culture));

            return text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}

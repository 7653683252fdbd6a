using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BRANELOR.Cyrarex.KeywordFileEditor.MenuView
{
    /// <summary>
    /// Makes one header text of the names of a matrix column's (or row's) data rows: their common
    /// name, or, where they differ, the names with "&lt;split&gt;" between them. An edited header is
    /// split back into one name per data row; a text without the separator goes to every row.
    /// </summary>
    public class MatrixColumnRowNameConverter : IMultiValueConverter
    {
        public const string SEPARATOR = "<split>";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var names = values.Select(v => v as string ?? string.Empty).ToList();
            return names.Distinct().Count() == 1 ? names[0] : string.Join(SEPARATOR, names);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            var parts = (value as string ?? string.Empty).Split(new[] { SEPARATOR }, StringSplitOptions.None);
            return targetTypes.Select((t, i) => (object)(parts.Length == targetTypes.Length ? parts[i] : parts[0])).ToArray();
        }
    }
}

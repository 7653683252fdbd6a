using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// Joins the bound texts into one path (folder, name, ...). With parameter true, empty parts
    /// are left out.
    /// </summary>
    public class PathCombiningMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool skipEmpty = parameter is bool && (bool)parameter;
            string[] parts = values.Select(v => v as string ?? string.Empty).Where(p => !skipEmpty || p.Trim().Length > 0).ToArray();
            try
            {
                return parts.Length == 0 ? string.Empty : Path.Combine(parts);
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

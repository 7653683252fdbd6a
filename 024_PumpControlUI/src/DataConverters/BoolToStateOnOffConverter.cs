/*
 * WPF binding converter that maps a bool to an int state in the inverse sense, true to 0 and false
 * to 1, and maps the int back to a bool.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PumpControl_UI.DataConverters
{
    public class BoolToStateOnOffConverter : IValueConverter
    {
        #region IValueConverter Implementations
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int stateNr = 0;

            if (value is bool)
            {
                // A non-bool source also yields 0, the same state as true.
                stateNr = (bool)value ? 0 : 1;
            }

            return stateNr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool state = false;

            if (value is int stateNr)
            {
                // Only 0 reads back as true; 1, 2 or any other int gives false, and so does a
                // value that is not an int.
                state = stateNr == 0;
            }

            return state;
        }
        #endregion IValueConverter Implementations
    }
}

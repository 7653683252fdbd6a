/*
 * WPF binding converter that turns a bool into an int state, true to 1 and false to 0, and turns
 * such an int back into a bool; any non-bool source, null included, yields 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PumpControl_UI.DataConverters
{
    public class BoolToStateActiveInactiveConverter : IValueConverter
    {
        #region IValueConverter Implementations
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int stateNr = 0;

            if (value is bool)
            {
                stateNr = (bool)value ? 1 : 0;
            }

            return stateNr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool state = false;

            // Any int other than 0 counts as true, so 2 or -1 converts back to true; a value that
            // is not an int gives false.
            if (value is int stateNr)
            {
                state = stateNr != 0;
            }

            return state;
        }
        #endregion IValueConverter Implementations

    }
}

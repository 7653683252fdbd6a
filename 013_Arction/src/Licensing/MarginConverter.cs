/*
 * Builds a WPF path string for a triangle from two bound values, halved into W and H. The
 * converter parameter picks one of two point layouts.
 */
using System;

using System.Windows;
using System.Windows.Data;

namespace Licensing
{
    class MarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            foreach (object item in values)
            {
                // While any binding is unresolved, an empty string is returned instead of a path.
                if (item == DependencyProperty.UnsetValue)
                {
                    return ("");
                }
            }

            // Both values must be boxed doubles or the casts throw. K is half of W, truncated.
            double W = ((double)values[0]) / 2.0;
            double H = ((double)values[1]) / 2.0;
            int K = (int)(W / 2.0);

            int currentX;
            int currentY;
            int middleX;
            int middleY;
            int endX;
            int endY;

            string value = "";
            string textCase = parameter as string;
            // For values 100 and 60, W=50, H=30, K=25, giving M 0,0 L 25,30 L 50,0 with the apex
            // at the bottom centre.
            if (textCase == ResourceStrings.B(4280))
            {
                currentX = 0;
                currentY = 0;
                middleX = K;
                middleY = (int)(H);
                endX = (int)(W);
                endY = 0;
                value = "M " + currentX + "," + currentY + " L " + middleX + "," + middleY + " L " + endX + "," + endY + ResourceStrings.B(4304);
            }
            else
            {
                // The same inputs give M 25,0 L 0,30 L 50,30 with the apex at the top centre.
                currentX = K;
                currentY = 0;
                middleX = 0;
                middleY = (int)(H);
                endX = (int)(W);
                endY = (int)(H);
                value = "M " + currentX + "," + currentY + " L " + middleX + "," + middleY + " L " + endX + "," + endY + ResourceStrings.B(4304);
            }
            return (value);
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
          object parameter, System.Globalization.CultureInfo culture)
        {
            return (null);
        }
    }
}

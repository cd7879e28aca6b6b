/*
 * Converter that gives Visible for any non-null value and Collapsed for null, and writes a trace
 * line to the console on every call.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace SonicStudioNB
{
    public class ObjectToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Console.WriteLine("Convert");
            if (value != null)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        #region IValueConverter Members

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Console.WriteLine("ConvertBack");
            // Returning UnsetValue tells the binding to leave the source unchanged.
            return System.Windows.DependencyProperty.UnsetValue;
        }

        #endregion
    }
}

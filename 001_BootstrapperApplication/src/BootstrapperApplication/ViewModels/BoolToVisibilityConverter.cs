/*
 * Converts between bool and WPF Visibility for data binding. True maps to Visible and any other
 * value to Collapsed; converting back, only Visible gives true.
 */
using System;
using System.Windows;

namespace BootstrapperApplication.ViewModels
{
    public class BoolToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value makes GetType throw, so the bound source must not be null.
            if (value.GetType() == typeof(bool))
            {
                return ((bool)value) ? Visibility.Visible : Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hidden and Collapsed both convert back to false.
            if (value.GetType() == typeof(Visibility))
            {
                return ((Visibility)value) == Visibility.Visible;
            }

            return false;
        }
    }
}

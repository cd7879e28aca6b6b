/*
 * One-way binding converter that shows an element only when the bound value is not null.
 */
using System;
using System.Windows.Data;
using System.Windows;


namespace SonicStudioNB
{
    public sealed class NullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value,
        Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            // returns visible if item is not null.
            return (value == null) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value,
        Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            // There is no way back from a Visibility to the original object, so converting back
            // always throws.
            throw new NotSupportedException();
        }
    }
}

/*
 * Maps a value to Visibility by its lowercased string form, so both the bool true and the string
 * "True" give Visible, and "false" gives Collapsed.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace SonicStudioNB
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (System.Convert.ToString(value).ToLower())
            {
                case "true":
                    return Visibility.Visible;
                case "false":
                    return Visibility.Collapsed;
                default:
                    return false;
            }
        }

        #region IValueConverter Members
        /// <summary>
        /// Only Visibility.Visible converts back to true. Any other value, or a value that is not a
        /// Visibility, gives false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is Visibility)
            {
                return (Visibility)value == Visibility.Visible;
            }
            return false;
        }

        #endregion
    }
}

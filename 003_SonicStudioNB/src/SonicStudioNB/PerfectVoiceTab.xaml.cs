/*
 * Holds a tab user control that only loads its markup, plus a one-way converter that turns a bool
 * into the opposite visibility, for bindings that show an element while a flag is false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using NahimicSettingsControlLib;
using ZaldeNix;

namespace SonicStudioNB
{
    public partial class PerfectVoiceTab : UserControl
    {
        public PerfectVoiceTab()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }

    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class OppositeBoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-bool value, null included, returns null instead of a Visibility.
            if (!(value is bool))
                return null;
            // true hides the element but keeps its layout space (Hidden, not Collapsed); false
            // shows it.
            return (bool)value ? Visibility.Hidden : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: converting back always yields null.
            return null;
        }
    }
}

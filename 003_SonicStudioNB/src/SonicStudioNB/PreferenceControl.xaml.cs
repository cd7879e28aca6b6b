/*
 * Preferences panel that shows the product version and hides itself when closed. Its tutorial
 * button asks the application's main window to show the tutorial, then hides the panel. It also
 * exposes the app-wide tutorial manager for binding, and the file defines a plain
 * bool-to-visibility converter for such bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ProductInfos;
namespace SonicStudioNB
{
    public partial class PreferenceControl : UserControl
    {
        public PreferenceControl()
        {
            InitializeComponent();
            // The product's version, set once at construction; it is not read from the assembly.
            VersionNumberTextBlock.Text = ProductAssemblyInfos.g_sAssemblyVersion;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

        private void TutorialButton_Click(object sender, RoutedEventArgs e)
        {
            // The cast assumes the application's main window is a MainWindow; any other window
            // type throws InvalidCastException.
            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
            mainWindow.ShowTutorialWindow();
            this.Visibility = Visibility.Hidden;
        }

        public TutorialManager TutorialManager
        {
            // Returns the shared instance held by App, so every panel binds to the same tutorial
            // state.
            get { return App.Tutorial; }
        }
    }

    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is bool))
                return null;
            // false gives Hidden rather than Collapsed, so the element keeps its layout space;
            // non-bool input falls through to null above.
            return (bool)value ? Visibility.Visible : Visibility.Hidden;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}

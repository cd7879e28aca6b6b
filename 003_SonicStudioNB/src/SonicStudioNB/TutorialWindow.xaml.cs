/*
 * Hosts the tutorial in its own window, which closes from a button and can be dragged by pressing
 * the left mouse button on its grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for TutorialWindow.xaml
    /// </summary>
    public partial class TutorialWindow : Window
    {
        public TutorialWindow() {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.DragMove();
        }
    }
}

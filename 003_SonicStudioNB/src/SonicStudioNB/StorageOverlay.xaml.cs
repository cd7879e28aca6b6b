/*
 * Overlay user control that loads its markup and hides itself, keeping its layout space, when its
 * close button is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace SonicStudioNB
{
    public partial class StorageOverlay : UserControl
    {
        public StorageOverlay()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }
    }
}

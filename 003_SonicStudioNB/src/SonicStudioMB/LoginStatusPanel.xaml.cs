/*
 * Shows the user ID of the shared cloud storage, read again each time the panel's visibility
 * changes, and logs that storage out on request.
 */
using System.Windows;
using System.Windows.Controls;

namespace SonicStudioMB {
    /// <summary>
    /// Logique d'interaction pour LoginStatusPanel.xaml
    /// </summary>
    public partial class LoginStatusPanel : UserControl {

        /// <summary>
        /// Set by LoginView.
        /// </summary>
        internal CloudRogAStorage CloudStorage;

        public LoginStatusPanel() {
            InitializeComponent();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Does nothing until LoginView has set the storage.
            if (this.CloudStorage != null) {
                this.UserIDTextBlock.Text = this.CloudStorage.UserID;
            }
        }

        private void LogoutButton_Click(object sender, RoutedEventArgs e) {
            this.CloudStorage.Logout();
        }
    }
}

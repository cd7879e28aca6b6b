/*
 * A panel whose cancel button calls CancelLogin on the storage that LoginView assigns to
 * CloudStorage.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SonicStudioMB {
    /// <summary>
    /// Logique d'interaction pour LoginWaitingPanel.xaml
    /// </summary>
    public partial class LoginWaitingPanel : UserControl {

        /// <summary>
        /// Assigned by LoginView's CloudStorage setter and null until then.
        /// </summary>
        internal CloudRogAStorage CloudStorage;

        public LoginWaitingPanel() {
            InitializeComponent();
        }

        private void CancelLoginButton_Click(object sender, RoutedEventArgs e) {
            this.CloudStorage.CancelLogin();
        }

    }
}

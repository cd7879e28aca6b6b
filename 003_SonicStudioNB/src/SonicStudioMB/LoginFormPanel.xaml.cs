using System;
using System.Windows;
using System.Windows.Controls;
using FenbeTec;
using SonicStudioNB;

namespace SonicStudioMB {
    /// <summary>
    /// Logique d'interaction pour LoginFormPanel.xaml
    /// </summary>
    public partial class LoginFormPanel : UserControl {

        /// <summary>
        /// Set by LoginView.
        /// </summary>
        internal CloudRogAStorage CloudStorage;

        public LoginFormPanel() {
            InitializeComponent();
            this.UserIDTextBox.Text = AppSettings.AWS_UserID;
            this.AutoLoginCheckBox.IsChecked = AppSettings.AWS_AutoLogin;
        }

        /// <summary>
        /// A refused login leaves the form up and shows why.
        /// </summary>
        private void LoginButton_Click(object sender, RoutedEventArgs e) {
            this.ErrorTextBlock.Text = "";
            this.CloudStorage.Login(this.UserIDTextBox.Text, this.PasswordBox.Password, this.AutoLoginCheckBox.IsChecked == true, error => {
                this.Dispatcher.BeginInvoke(new Action(() => this.ErrorTextBlock.Text = error.Failed() ? error.ToString() : ""));
            });
        }
    }
}

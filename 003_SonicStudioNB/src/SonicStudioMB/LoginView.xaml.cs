/*
 * Shows one of three login panels depending on the state of the cloud storage it is given. Setting
 * CloudStorage passes the same storage to all three panels, updates the panels at once, and
 * subscribes to the storage's PropertyChanged so later IsReady or IsConnecting changes update them
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SonicStudioMB {
    /// <summary>
    /// Logique d'interaction pour LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl {

        private CloudRogAStorage _cloudStorage;
        internal CloudRogAStorage CloudStorage {
            get { return _cloudStorage; }
            set { 
                _cloudStorage = value;
                this.LogFormPanel.CloudStorage = _cloudStorage;
                this.LogWaitingPanel.CloudStorage = _cloudStorage;
                this.LogStatusPanel.CloudStorage = _cloudStorage;
                this.UpdatePanels();
                // The subscription is added on every assignment, after the panels have already
                // been set from the current state.
                _cloudStorage.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(CloudStorage_PropertyChanged);
            }
        }

        void CloudStorage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "IsReady" || e.PropertyName == "IsConnecting") {
                // Only these two properties affect the panels. The update is queued on this
                // control's Dispatcher so the Visibility changes run on its UI thread.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => this.UpdatePanels()));
            }
        }

        public LoginView() {
            InitializeComponent();
        }

        /// <summary>
        /// IsConnecting takes priority: while connecting, only the waiting panel shows. Otherwise
        /// IsReady picks the status panel and not-ready picks the form. Before any storage is
        /// assigned, nothing is changed.
        /// </summary>
        private void UpdatePanels() {
            if (this._cloudStorage == null) {
                return;
            }
            if (this._cloudStorage.IsConnecting) {
                this.LogFormPanel.Visibility = Visibility.Hidden;
                this.LogStatusPanel.Visibility = Visibility.Hidden;
                this.LogWaitingPanel.Visibility = Visibility.Visible;
            } else {
                this.LogWaitingPanel.Visibility = Visibility.Hidden;
                if (this._cloudStorage.IsReady) {
                    this.LogFormPanel.Visibility = Visibility.Hidden;
                    this.LogStatusPanel.Visibility = Visibility.Visible;
                } else {
                    this.LogFormPanel.Visibility = Visibility.Visible;
                    this.LogStatusPanel.Visibility = Visibility.Hidden;
                }
            }
        }

    }
}

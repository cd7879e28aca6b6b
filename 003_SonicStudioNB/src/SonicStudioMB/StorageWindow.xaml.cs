using System.Windows;

namespace SonicStudioMB {
    /// <summary>
    /// Logique d'interaction pour StorageWindow.xaml
    /// </summary>
    public partial class StorageWindow : Window {

        /// <summary>
        /// The login view and the cloud list share one storage.
        /// </summary>
        private readonly CloudRogAStorage _cloudStorage = new CloudRogAStorage();

        public StorageWindow() {
            InitializeComponent();
            this.CloudLoginView.CloudStorage = _cloudStorage;
            this.CloudRogAView.RogAStorage = _cloudStorage;
        }
    }
}

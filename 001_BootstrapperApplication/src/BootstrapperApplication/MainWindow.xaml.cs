using System.ComponentModel;
using System.Windows;
using BootstrapperApplication.ViewModels;

namespace BootstrapperApplication
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly MainWindowViewModel _viewModel;

        public MainWindow(MainWindowViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            this.DataContext = viewModel;
            // Subscribed here: XAML's generated code would name this class as BootstrapperApplication.MainWindow,
            // which the class BootstrapperApplication.BootstrapperApplication hides.
            this.Closing += Window_Closing;
            this.Closed += Window_Closed;
        }

        private void InstallButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.Install();
        }

        private void UninstallButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.Uninstall();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.Cancel();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// While the engine applies, closing asks it to cancel instead.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_viewModel.IsBusy)
            {
                e.Cancel = true;
                _viewModel.Cancel();
            }
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            _viewModel.Close();
        }
    }
}

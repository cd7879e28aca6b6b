using System;
using System.Windows;
using NAudio.CoreAudioApi;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The tabs, in the order of App.ETab and of the TabControl.
        /// </summary>
        public enum ETab
        {
            kSonicStudio,
            kPerfectVoice,
            kBroadcasting,
        }

        public MainWindow()
        {
            InitializeComponent();
            GoToTab((ETab)App.ShowTab);

            try
            {
                PlaybackDeviceTab.AudioDevice = new AudioDeviceManager.AudioDevice(DataFlow.Render);
            }
            catch (Exception)
            {
                // No playback device: the tab stays without one.
            }
        }

        public void GoToTab(ETab tab)
        {
            Tabs.SelectedIndex = (int)tab;
        }

        /// <summary>
        /// The open tutorial, if any: its steps can stand in one window at a time.
        /// </summary>
        private TutorialWindow _tutorialWindow;

        public void ShowTutorialWindow()
        {
            if (_tutorialWindow != null)
            {
                _tutorialWindow.Activate();
                return;
            }
            _tutorialWindow = new TutorialWindow();
            _tutorialWindow.Owner = this;
            _tutorialWindow.Closed += (sender, e) => _tutorialWindow = null;
            _tutorialWindow.Show();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (AppSettings.FirstLaunch)
            {
                ShowTutorialWindow();
                AppSettings.FirstLaunch = false;
            }
        }

        private void PreferenceButton_Click(object sender, RoutedEventArgs e)
        {
            Preferences.Visibility = Visibility.Visible;
        }
    }
}

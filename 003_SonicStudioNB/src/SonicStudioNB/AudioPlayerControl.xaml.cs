/*
 * Small audio player control that plays the files listed in FileNameList through a player object
 * created when the control loads. The play/pause button's Content text, either "PLAY" or "PAUSE",
 * is the only record of the play state, and every handler reads or resets it. A 50 ms
 * DispatcherTimer polls the player's position into ProgressValue, and ProgressValue's change
 * callback pushes the value into the progress bar. Uninit stops the timer and disposes the player
 * when the control unloads or the dispatcher shuts down. FileEntry pairs the name shown in the
 * list with a path relative to the application folder.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Threading;

using AudioDeviceManager;

namespace SonicStudioNB
{
	/// <summary>
	/// Interaction logic for AudioPlayerControl.xaml
	/// </summary>
    public partial class AudioPlayerControl : UserControl
    {
        NahimicAudioPlayer AudioPlayer;

		public static readonly DependencyProperty ProgressValueProperty =
			DependencyProperty.Register(
				"ProgressValue", typeof(double), typeof(AudioPlayerControl), new UIPropertyMetadata(0.0, OnProgressValueChanged));

		/// <summary>
		/// The list binds two-way by default, so a bound source receives the list the control ends
		/// up holding.
		/// </summary>
		public static readonly DependencyProperty FileNameListProperty =
			DependencyProperty.Register(
				"FileNameList", typeof(FileNameList), typeof(AudioPlayerControl),
				new FrameworkPropertyMetadata(new FileNameList(), OnFileNameListChanged) { BindsTwoWayByDefault = true, });

        public static readonly DependencyProperty ForceApplicationNameProperty =
            DependencyProperty.Register(
                "ForceApplicationName", typeof(string), typeof(AudioPlayerControl), new UIPropertyMetadata(null, OnForceApplicationNameChanged));

        DispatcherTimer AudioUpdateProgressValueTimer;
		public double ProgressValue
		{
			get { return (double)GetValue(ProgressValueProperty); }
			set { SetValue(ProgressValueProperty, value); }
		}
		
        
		public FileNameList FileNameList
		{
			get { return (FileNameList)GetValue(FileNameListProperty); }
			set
			{
				SetValue(FileNameListProperty, value);
			}
		}
		private static void OnFileNameListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

        public string ForceApplicationName
        {
            get { return (string)GetValue(ForceApplicationNameProperty); }
            set { SetValue(ForceApplicationNameProperty, value); }
        }

        public AudioPlayerControl()
        {
            InitializeComponent();
        }

		/// <summary>
		/// With no files, both buttons are disabled. With exactly one file, it is selected and the
		/// combo box is hidden because there is nothing to choose. The selection handler is
		/// attached only after the first item is selected, so that first selection does not stop
		/// the player.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			AudioPlayer = new NahimicAudioPlayer();

			AudioPlayerPlayPauseButton.Content = "PLAY";
			AudioPlayerPlayPauseButton.IsChecked = false;

			AudioPlayerComboBox.ItemsSource = this.FileNameList;
			if (this.FileNameList.Count > 0)
			{
				AudioPlayerComboBox.SelectedItem = this.FileNameList[0];
				if (this.FileNameList.Count == 1)
				{
					AudioPlayerComboBox.Visibility = Visibility.Collapsed;
				}
			}

			else
			{
				AudioPlayerPlayPauseButton.IsEnabled = false;
				AudioPlayerStopButton.IsEnabled = false;

			}
			AudioPlayerComboBox.SelectionChanged += AudioPlayerComboBox_SelectionChanged;
			
			AudioUpdateProgressValueTimer = new DispatcherTimer();
			AudioUpdateProgressValueTimer.Tick += new EventHandler(AudioUpdateProgressValueTimer_Tick);
			AudioUpdateProgressValueTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
			AudioUpdateProgressValueTimer.Start();

            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
		}

        void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            Uninit();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Uninit();
        }

        /// <summary>
        /// After the first run, the player is null, so a second call only repeats the timer stop
        /// and the unsubscribing.
        /// </summary>
        private void Uninit()
        {
            AudioUpdateProgressValueTimer.Stop();
            AudioPlayerComboBox.SelectionChanged -= AudioPlayerComboBox_SelectionChanged;
            this.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;


            if (AudioPlayer != null)
            {
                AudioPlayer.Stop();
                AudioPlayer.Dispose();
                AudioPlayer = null;
            }
        }


		private void AudioPlayerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only a real switch from one file to another stops playback and resets the button.
			if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1 && e.AddedItems[0] != e.RemovedItems[0])
			{
				AudioPlayer.Stop();
				AudioPlayerPlayPauseButton.Content = "PLAY";
				AudioPlayerPlayPauseButton.IsChecked = false;
			}
		}

		void AudioUpdateProgressValueTimer_Tick(object sender, EventArgs e)
		{
			if (AudioPlayer != null)
			{
			// Position is turned into a percentage of Size. For example, position 2500 of size
			// 10000 gives 25. A size of 0 gives 0, which avoids dividing by zero.
			ProgressValue = AudioPlayer.Size == 0 ? 0 : (AudioPlayer.Position * 100.0f) / AudioPlayer.Size;
				// A position of 0 while the button shows PAUSE is taken as the end of playback, so
				// the button goes back to PLAY.
				if (AudioPlayer.Position == 0 && AudioPlayerPlayPauseButton.Content.Equals("PAUSE"))
				{
					AudioPlayerPlayPauseButton.Content = "PLAY";
					AudioPlayerPlayPauseButton.IsChecked = false;
				}
			}
			else
			{

                ProgressValue = 0;
			}

		}


		private void ButtonPlayPause_Click(object sender, RoutedEventArgs e)
		{
			ToggleButton b = (ToggleButton)sender;
			if (b.Content.Equals("PLAY"))
			{
                try
                {
					// The file is loaded only when the position is 0, so play after a pause
					// resumes and does not restart. The selected entry's Path is resolved against
					// the application folder.
					if (AudioPlayer.Position == 0)
					{
						AudioPlayer.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ((FileEntry)AudioPlayerComboBox.SelectedItem).Path), ForceApplicationName);
					}
                    AudioPlayer.Play();
                    b.Content = "PAUSE";
                }
                catch
                {
                    b.IsChecked = false;
                }
            }
            else
            {
                AudioPlayer.Pause();
                b.Content = "PLAY";
            }
        }

        /// <summary>
        /// Stopping resets the position, so the next play loads the selected file again.
        /// </summary>
        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            AudioPlayer.Stop();
            AudioPlayerPlayPauseButton.Content = "PLAY";
            AudioPlayerPlayPauseButton.IsChecked = false;
        }
        static void OnProgressValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AudioPlayerControl c = (AudioPlayerControl)d;
            double value = (double)e.NewValue;
            c.AudioPlayerProgressBar.Value = value;
        }
        static void OnForceApplicationNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
    }

     /// <summary>
     /// ToString returns FileName, so the combo box shows the file name, not the path.
     /// </summary>
     public class FileEntry
    {
        String _FileName;
        public String FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
            }
        }
        String _Path;
        public String Path
        {
            get { return _Path; }
            set
            {
                _Path = value;
            }
        }

        public override string ToString()
        {
            return FileName;
        }
    }

    public class FileNameList : ObservableCollection<FileEntry>
    {
    }

}

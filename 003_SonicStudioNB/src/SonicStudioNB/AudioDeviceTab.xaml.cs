/*
 * Code-behind for a device tab that shows one AudioDeviceManager.AudioDevice. When its template is
 * applied, it picks up the template parts named PART_Border and PART_VolumeSlider.
 * VisibleGeoLocation is a dependency property that defaults to true; its change callback does
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for AudioDeviceTab.xaml
    /// </summary>
    public partial class AudioDeviceTab : UserControl
    {
		public static readonly DependencyProperty AudioDeviceProperty =
		DependencyProperty.Register("AudioDevice", typeof(AudioDeviceManager.AudioDevice), typeof(AudioDeviceTab), new UIPropertyMetadata(null));

		public AudioDeviceManager.AudioDevice AudioDevice
		{
			get { return (AudioDeviceManager.AudioDevice)GetValue(AudioDeviceProperty); }
			set { SetValue(AudioDeviceProperty, value); }
		}

		public static readonly DependencyProperty VisibleGeoLocationProperty = DependencyProperty.Register(
		 "VisibleGeoLocation", typeof(bool), typeof(AudioDeviceTab), new UIPropertyMetadata(true, OnVisibleGeoLocationChanged));

		public AudioDeviceTab()
        {
            InitializeComponent();
        }

		static void OnVisibleGeoLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Each field is replaced only when the template has a part of the right type, so a missing
		/// part leaves the field's earlier value in place.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			var border = this.GetTemplateChild("PART_Border") as Border;
			if (border != null)
			{
				this.PART_Border = border;
			}

			var vol = this.GetTemplateChild("PART_VolumeSlider") as ZaldeNix.WindowsVolumeSlider;
			if (vol != null)
			{
				this.PART_VolumeSlider = vol;
			}

		}
	}
}

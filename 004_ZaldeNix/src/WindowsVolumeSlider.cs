using System;
using System.Windows;
using System.Windows.Controls;

using NAudio.CoreAudioApi;

namespace ZaldeNix {
	/// <summary>
	/// A slider on the master volume (0..1) of the default playback device. It is disabled when there is no
	/// such device.
	/// </summary>
	public class WindowsVolumeSlider : Slider {
		MMDevice _Device;
		bool _IsRefreshing = false;

		public WindowsVolumeSlider() {
			Minimum = 0;
			Maximum = 1;
			Loaded += WindowsVolumeSlider_Loaded;
			Unloaded += WindowsVolumeSlider_Unloaded;
		}

		void WindowsVolumeSlider_Loaded(object sender, RoutedEventArgs e) {
			try {
				using (var enumerator = new MMDeviceEnumerator()) {
					_Device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
				}
				_Device.AudioEndpointVolume.OnVolumeNotification += AudioEndpointVolume_OnVolumeNotification;
				ShowVolume(_Device.AudioEndpointVolume.MasterVolumeLevelScalar);
				IsEnabled = true;
			} catch (Exception) {
				_Device = null;
				IsEnabled = false;
			}
		}

		void WindowsVolumeSlider_Unloaded(object sender, RoutedEventArgs e) {
			if (_Device != null) {
				_Device.AudioEndpointVolume.OnVolumeNotification -= AudioEndpointVolume_OnVolumeNotification;
				_Device.Dispose();
				_Device = null;
			}
		}

		void AudioEndpointVolume_OnVolumeNotification(AudioVolumeNotificationData data) {
			Dispatcher.BeginInvoke(new Action(() => ShowVolume(data.MasterVolume)));
		}

		void ShowVolume(float volume) {
			_IsRefreshing = true;
			Value = volume;
			_IsRefreshing = false;
		}

		protected override void OnValueChanged(double oldValue, double newValue) {
			base.OnValueChanged(oldValue, newValue);
			if (!_IsRefreshing && _Device != null) {
				_Device.AudioEndpointVolume.MasterVolumeLevelScalar = (float)newValue;
			}
		}
	}
}

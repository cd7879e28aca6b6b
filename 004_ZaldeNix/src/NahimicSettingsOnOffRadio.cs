using System.Windows.Controls;

namespace ZaldeNix {
	/// <summary>
	/// Two radio buttons, On and Off, on a switch setting.
	/// </summary>
	public class NahimicSettingsOnOffRadio : SettingsUserControl {
		readonly RadioButton _On = new RadioButton { Content = "On" };
		readonly RadioButton _Off = new RadioButton { Content = "Off" };

		public NahimicSettingsOnOffRadio() {
			var panel = new StackPanel { Orientation = Orientation.Horizontal };
			panel.Children.Add(_On);
			panel.Children.Add(_Off);
			Content = panel;
			_On.Checked += (sender, e) => SetState(true);
			_Off.Checked += (sender, e) => SetState(false);
		}

		void SetState(bool state) {
			if (!IsRefreshing && SettingsHandler.NSSetting != null) {
				SettingsHandler.NSSetting.SetBoolSetting(state);
			}
		}

		protected override void Refresh() {
			if (SettingsHandler.NSSetting == null) {
				return;
			}
			bool state;
			SettingsHandler.NSSetting.GetBoolSetting(out state);
			_On.IsChecked = state;
			_Off.IsChecked = !state;
		}
	}
}

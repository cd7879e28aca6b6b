using System.Windows.Controls;

namespace ZaldeNix {
	/// <summary>
	/// A combo box of the engine's EQ presets: shows the profile's current one, and choosing one sets the
	/// profile's bands to it.
	/// </summary>
	public class EQPresetComboBox : SettingsUserControl {
		readonly ComboBox _ComboBox = new ComboBox();

		public EQPresetComboBox() {
			string[] names;
			NahimicSettingsControl.s_NahimicSettings.GetEqPresets(out names);
			_ComboBox.ItemsSource = names;
			Content = _ComboBox;
			_ComboBox.SelectionChanged += (sender, e) => {
				if (!IsRefreshing && Profile != null && _ComboBox.SelectedItem != null) {
					Profile.SetCurrentEqPreset((string)_ComboBox.SelectedItem);
				}
			};
		}

		protected override void Refresh() {
			string name = null;
			if (Profile != null) {
				Profile.GetCurrentEqPreset(out name);
			}
			_ComboBox.SelectedItem = name;
		}
	}
}

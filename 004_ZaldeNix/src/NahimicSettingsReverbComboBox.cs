using System.Windows.Controls;

namespace ZaldeNix {
	/// <summary>
	/// A combo box of the predefined reverbs on the reverb preset setting.
	/// </summary>
	public class NahimicSettingsReverbComboBox : SettingsUserControl {
		readonly ComboBox _ComboBox = new ComboBox { ItemsSource = Reverb.sPredefinedReverbs };

		public NahimicSettingsReverbComboBox() {
			Content = _ComboBox;
			_ComboBox.SelectionChanged += (sender, e) => {
				Reverb reverb = _ComboBox.SelectedItem as Reverb;
				if (!IsRefreshing && SettingsHandler.NSSetting != null && reverb != null) {
					SettingsHandler.NSSetting.SetLongSetting(reverb.Id);
				}
			};
		}

		protected override void Refresh() {
			if (SettingsHandler.NSSetting == null) {
				return;
			}
			int id = 0;
			SettingsHandler.NSSetting.GetLongSetting(ref id);
			_ComboBox.SelectedItem = Reverb.Find(id);
		}
	}
}

using System.Windows.Controls;

namespace ZaldeNix {
	/// <summary>
	/// A combo box of Off and On on a switch setting.
	/// </summary>
	public class NahimicSettingsOnOffComboBox : SettingsUserControl {
		readonly ComboBox _ComboBox = new ComboBox();

		public NahimicSettingsOnOffComboBox() {
			_ComboBox.Items.Add("Off");
			_ComboBox.Items.Add("On");
			Content = _ComboBox;
			_ComboBox.SelectionChanged += (sender, e) => {
				if (!IsRefreshing && SettingsHandler.NSSetting != null) {
					SettingsHandler.NSSetting.SetBoolSetting(_ComboBox.SelectedIndex == 1);
				}
			};
		}

		protected override void Refresh() {
			if (SettingsHandler.NSSetting == null) {
				return;
			}
			bool state;
			SettingsHandler.NSSetting.GetBoolSetting(out state);
			_ComboBox.SelectedIndex = state ? 1 : 0;
		}
	}
}

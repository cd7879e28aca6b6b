using System.Collections.Generic;
using System.Windows.Controls;

using NahimicSettingsControlLib;

namespace ZaldeNix {
	/// <summary>
	/// A combo box of the engine's profiles: shows the default application's current profile, and choosing
	/// one makes it the current profile.
	/// </summary>
	public class ProfileComboBox : SettingsUserControl {
		readonly ComboBox _ComboBox = new ComboBox();
		readonly List<INSProfile> _Profiles = new List<INSProfile>();

		public ProfileComboBox() {
			Content = _ComboBox;
			_ComboBox.SelectionChanged += (sender, e) => {
				if (!IsRefreshing && _ComboBox.SelectedIndex >= 0) {
					INSApplication application;
					NahimicSettingsControl.s_NahimicSettings.OpenDefaultApplication(out application);
					application.SetProfile(_Profiles[_ComboBox.SelectedIndex]);
				}
			};
		}

		protected override void Refresh() {
			int count;
			var names = new List<string>();
			_Profiles.Clear();
			NahimicSettingsControl.s_NahimicSettings.GetProfileCount(out count);
			for (int i = 0; i < count; ++i) {
				INSProfile profile;
				string name;
				NahimicSettingsControl.s_NahimicSettings.GetProfile(i, out profile);
				profile.GetName(out name);
				_Profiles.Add(profile);
				names.Add(name);
			}
			_ComboBox.ItemsSource = names;
			_ComboBox.SelectedIndex = _Profiles.IndexOf(Profile);
		}
	}
}

using System;
using System.Windows.Controls;

using NahimicSettingsControlLib;

namespace ZaldeNix {
	/// <summary>
	/// Resets every setting of the profile (the default application's current one unless ProfileId names
	/// another) that can be reset, then raises Click. The button's text is the host program's "ResetProfile" resource.
	/// </summary>
	public class ProfileResetButton : SettingsUserControl {
		public event EventHandler Click;

		public ProfileResetButton() {
			var button = new Button();
			button.SetResourceReference(ContentControl.ContentProperty, "ResetProfile");
			button.Click += Button_Click;
			Content = button;
		}

		void Button_Click(object sender, System.Windows.RoutedEventArgs e) {
			if (Profile != null) {
				INSStore store;
				Profile.OpenStore(out store);
				foreach (ENahimicSetting eSetting in Enum.GetValues(typeof(ENahimicSetting))) {
					INSSetting setting;
					bool canBeReset;
					store.OpenSetting(eSetting, out setting);
					setting.CanBeReset(out canBeReset);
					if (canBeReset) {
						setting.Reset();
					}
				}
			}
			if (this.Click != null) {
				this.Click(this, new EventArgs());
			}
		}
	}
}

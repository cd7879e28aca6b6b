using System.Windows.Controls;

using NahimicSettingsControlLib;

namespace ZaldeNix {
	/// <summary>
	/// Deletes the default application's current profile when it can be deleted, then raises Click.
	/// </summary>
	public class ProfileDeleteButton : Button {
		protected override void OnClick() {
			INSApplication application;
			INSProfile profile;
			bool canBeDeleted;
			NahimicSettingsControl.s_NahimicSettings.OpenDefaultApplication(out application);
			application.GetProfile(out profile);
			profile.CanBeDeleted(out canBeDeleted);
			if (canBeDeleted) {
				NahimicSettingsControl.s_NahimicSettings.RemoveProfile(profile);
			}
			base.OnClick();
		}
	}
}

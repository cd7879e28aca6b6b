namespace ZaldeNix {
	/// <summary>
	/// Shows the name of the profile's current EQ preset; empty when its bands match none.
	/// </summary>
	public class NahimicSettingsEQPresetLabel : SettingsUserControl {
		protected override void Refresh() {
			string name = null;
			if (Profile != null) {
				Profile.GetCurrentEqPreset(out name);
			}
			Content = name;
		}
	}
}

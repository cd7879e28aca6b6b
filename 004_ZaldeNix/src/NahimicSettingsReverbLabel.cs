namespace ZaldeNix {
	/// <summary>
	/// Shows the name of the reverb that the reverb preset setting holds.
	/// </summary>
	public class NahimicSettingsReverbLabel : SettingsUserControl {
		protected override void Refresh() {
			if (SettingsHandler.NSSetting == null) {
				return;
			}
			int id = 0;
			SettingsHandler.NSSetting.GetLongSetting(ref id);
			Content = Reverb.Find(id);
		}
	}
}

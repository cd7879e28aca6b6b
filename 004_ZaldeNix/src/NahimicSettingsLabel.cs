namespace ZaldeNix {
	/// <summary>
	/// Shows a value setting as a whole percentage of its range.
	/// </summary>
	public class NahimicSettingsLabel : SettingsUserControl {
		protected override void Refresh() {
			if (SettingsHandler.NSSetting == null) {
				return;
			}
			float def, min, max, value = 0;
			SettingsHandler.NSSetting.GetFloatTraits(out def, out min, out max);
			SettingsHandler.NSSetting.GetFloatSetting(ref value);
			Content = ((int)((value - min) * 100f / (max - min))).ToString();
		}
	}
}

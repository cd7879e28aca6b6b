using System.Windows.Controls;

namespace ZaldeNix {
	/// <summary>
	/// A slider on a value setting, over the setting's own range.
	/// </summary>
	public class NahimicSettingsSlider : SettingsUserControl {
		readonly Slider _Slider = new Slider();

		public NahimicSettingsSlider() {
			Content = _Slider;
			_Slider.ValueChanged += (sender, e) => {
				if (!IsRefreshing && SettingsHandler.NSSetting != null) {
					SettingsHandler.NSSetting.SetFloatSetting((float)_Slider.Value);
				}
			};
		}

		protected override void Refresh() {
			if (SettingsHandler.NSSetting == null) {
				return;
			}
			float def, min, max, value = 0;
			SettingsHandler.NSSetting.GetFloatTraits(out def, out min, out max);
			SettingsHandler.NSSetting.GetFloatSetting(ref value);
			_Slider.Minimum = min;
			_Slider.Maximum = max;
			_Slider.Value = value;
		}
	}
}

/*
 * Ties a check box to a switch setting. Refresh copies the setting into the box. Each change of
 * the box writes the setting back, unless a refresh is under way, and is then raised again as this
 * control's own Checked or Unchecked event.
 */
using System;
using System.Windows.Controls;

namespace ZaldeNix {
	/// <summary>
	/// A check box on a switch setting. Checked and Unchecked are raised whenever the state changes.
	/// </summary>
	public class NahimicSettingsOnOff : SettingsUserControl {
		readonly CheckBox _CheckBox = new CheckBox();

		public event EventHandler Checked;
		public event EventHandler Unchecked;

		public NahimicSettingsOnOff() {
			Content = _CheckBox;
			_CheckBox.Checked += (sender, e) => StateChanged(true);
			_CheckBox.Unchecked += (sender, e) => StateChanged(false);
		}

		public bool State {
			get { return _CheckBox.IsChecked == true; }
		}

		void StateChanged(bool state) {
			// The IsRefreshing guard stops Refresh's own change of the box from writing back the
			// value it just read; the events below still fire.
			if (!IsRefreshing && SettingsHandler.NSSetting != null) {
				SettingsHandler.NSSetting.SetBoolSetting(state);
			}
			EventHandler handler = state ? Checked : Unchecked;
			if (handler != null) {
				handler(this, new EventArgs());
			}
		}

		protected override void Refresh() {
			if (SettingsHandler.NSSetting == null) {
				return;
			}
			bool state;
			SettingsHandler.NSSetting.GetBoolSetting(out state);
			// The box raises Checked or Unchecked only when this differs from its current state.
			_CheckBox.IsChecked = state;
		}
	}
}

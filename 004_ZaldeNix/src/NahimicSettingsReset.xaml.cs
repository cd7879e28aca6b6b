/*
 * Enables itself on load only when every setting in SettingsHandler.NSSettingList reports it can
 * be reset; a click resets each RGB, VALUE or SWITCH setting and then raises Click. _IsInit
 * records whether the button handler is attached, so load, unload and template changes never
 * attach it twice.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using NahimicSettingsControlLib;

namespace ZaldeNix {
	/// <summary>
	/// Interaction logic for NahimicSettingsReset.xaml
	/// </summary>
	[TemplatePart(Name="PART_Button", Type=typeof(Button))]
	public partial class NahimicSettingsReset : SettingsUserControl {
		
		public event EventHandler Click;
		bool _IsInit = false;
		public NahimicSettingsReset()
			: base() {
				this.InitializeComponent();
		}
	

		void UserControl_Loaded(object sender, RoutedEventArgs e) {
			// Recomputed on every load; an empty list leaves the control enabled.
			IsEnabled = CanBeReset();
			if (!_IsInit) {
				Initialize();
			}
		}
		void UserControl_Unloaded(object sender, RoutedEventArgs e) {
			if (_IsInit) {
				Uninitialize();
			}
		}
		void Initialize() {
			PART_Button.Click += PART_Button_Click;
			_IsInit = true;
		}
		void Uninitialize() {
			PART_Button.Click -= PART_Button_Click;
			_IsInit = false;
		}
		bool CanBeReset() {
			bool reset_possible = true;
			bool can_be_reset;
			foreach(INSSetting setting in SettingsHandler.NSSettingList) {
				setting.CanBeReset(out can_be_reset);
				// A single setting that cannot be reset disables the whole control.
				reset_possible &= can_be_reset;
			}
			return reset_possible;
		}

		void PART_Button_Click(object sender, RoutedEventArgs e) {
			ENahimicSettingType setting_type;
			foreach(INSSetting setting in SettingsHandler.NSSettingList) {
				setting.GetType(out setting_type);
				switch(setting_type) {
					case ENahimicSettingType.RGB:
							setting.Reset();
						break;
					case ENahimicSettingType.VALUE:
							setting.Reset();
						break;
					case ENahimicSettingType.SWITCH:
							setting.Reset();
						break;
					// Settings of any other type are left unchanged.
					default:
						break;
				}
				
			}
			if (this.Click != null) {
				this.Click(this, new EventArgs());
			}

		}
	   
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			// Detached from the old button before the field moves to the new one.
			bool wasInit = _IsInit;
			if (_IsInit) {
				Uninitialize();
			}
			Button button = this.GetTemplateChild("PART_Button") as Button;
			// Without a matching Button, the old one stays and gets the handler back.
			if (button != null)
				this.PART_Button = button;
			if (wasInit) {
				Initialize();
			}
		}
	}
}

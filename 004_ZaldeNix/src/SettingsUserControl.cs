using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using NahimicSettingsControlLib;

namespace ZaldeNix {
	/// <summary>
	/// The settings a control edits, opened on its profile.
	/// </summary>
	public class SettingsHandler {
		readonly List<INSSetting> _NSSettingList = new List<INSSetting>();

		/// <summary>
		/// The first setting, or null when the control names none.
		/// </summary>
		public INSSetting NSSetting {
			get { return _NSSettingList.Count > 0 ? _NSSettingList[0] : null; }
		}

		public List<INSSetting> NSSettingList {
			get { return _NSSettingList; }
		}

		internal void Open(INSProfile profile, string settings) {
			_NSSettingList.Clear();
			if (profile == null || settings == null) {
				return;
			}
			INSStore store;
			profile.OpenStore(out store);
			foreach (string name in settings.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
				INSSetting setting;
				store.OpenSetting((ENahimicSetting)Enum.Parse(typeof(ENahimicSetting), name), out setting);
				_NSSettingList.Add(setting);
			}
		}
	}

	/// <summary>
	/// Base of the settings controls. It opens the settings that Settings names (one or more ENahimicSetting
	/// names) on the profile that ProfileId names, else on the default application's current profile, and
	/// calls Refresh to show them again whenever the engine reports a change.
	/// </summary>
	public class SettingsUserControl : UserControl, INSNotificationClient {
		public static readonly Guid DefaultProfileId = ReadDefaultProfileId();

		public static readonly DependencyProperty SettingsProperty =
			DependencyProperty.Register("Settings", typeof(string), typeof(SettingsUserControl), new PropertyMetadata(null, OnSettingsChanged));

		public static readonly DependencyProperty ProfileIdProperty =
			DependencyProperty.Register("ProfileId", typeof(Guid), typeof(SettingsUserControl), new PropertyMetadata(Guid.Empty, OnSettingsChanged));

		readonly SettingsHandler _SettingsHandler = new SettingsHandler();
		bool _IsRefreshing = false;

		public SettingsUserControl() {
			Loaded += SettingsUserControl_Loaded;
			Unloaded += SettingsUserControl_Unloaded;
		}

		public string Settings {
			get { return (string)GetValue(SettingsProperty); }
			set { SetValue(SettingsProperty, value); }
		}

		public Guid ProfileId {
			get { return (Guid)GetValue(ProfileIdProperty); }
			set { SetValue(ProfileIdProperty, value); }
		}

		public SettingsHandler SettingsHandler {
			get { return _SettingsHandler; }
		}

		/// <summary>
		/// The profile the settings are opened on.
		/// </summary>
		protected INSProfile Profile { get; private set; }

		/// <summary>
		/// True while Refresh runs, so a control does not write back what it is only showing.
		/// </summary>
		protected bool IsRefreshing {
			get { return _IsRefreshing; }
		}

		/// <summary>
		/// Shows the settings' current values.
		/// </summary>
		protected virtual void Refresh() {
		}

		static Guid ReadDefaultProfileId() {
			INSProfile profile;
			Guid id;
			NahimicSettingsControl.s_NahimicSettings.GetProfile(0, out profile);
			profile.GetId(out id);
			return id;
		}

		static void OnSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((SettingsUserControl)d).OpenAndRefresh();
		}

		void OpenAndRefresh() {
			INSProfile profile = null;
			if (ProfileId != Guid.Empty) {
				NahimicSettingsControl.s_NahimicSettings.OpenProfile(ProfileId, out profile);
			} else {
				INSApplication application;
				NahimicSettingsControl.s_NahimicSettings.OpenDefaultApplication(out application);
				application.GetProfile(out profile);
			}
			Profile = profile;
			_SettingsHandler.Open(profile, Settings);

			_IsRefreshing = true;
			try {
				Refresh();
			} finally {
				_IsRefreshing = false;
			}
		}

		void SettingsUserControl_Loaded(object sender, RoutedEventArgs e) {
			INSNotificationClient client = this;
			NahimicSettingsControl.s_NahimicSettings.RegisterNotificationClient(ref client);
			OpenAndRefresh();
		}

		void SettingsUserControl_Unloaded(object sender, RoutedEventArgs e) {
			INSNotificationClient client = this;
			NahimicSettingsControl.s_NahimicSettings.UnregisterNotificationClient(ref client);
		}

		/// <summary>
		/// Any profile or application change may change what the control shows; the engine may call from
		/// another thread, so the refresh is queued on the control's dispatcher.
		/// </summary>
		void OpenAndRefreshLater() {
			Dispatcher.BeginInvoke(new Action(OpenAndRefresh));
		}

		public void ProfileAdded(Guid profileId) {
			OpenAndRefreshLater();
		}

		public void ProfileChanged(Guid profileId) {
			OpenAndRefreshLater();
		}

		public void ProfileRemoved(Guid profileId) {
			OpenAndRefreshLater();
		}

		public void ProfileSettingChanged(Guid profileId, ENahimicSetting eSetting) {
			OpenAndRefreshLater();
		}

		public void ApplicationAdded(Guid appId) {
		}

		public void ApplicationChanged(Guid appId) {
			OpenAndRefreshLater();
		}

		public void ApplicationRemoved(Guid appId) {
		}

		public void ApplicationSettingChanged(Guid appId, ENahimicSetting eSetting) {
		}

		public void ApplicationStreamListChanged(Guid appId) {
		}

		public void GlobalSettingChanged(ENahimicSetting eSetting) {
		}

		public void GlobalStreamListChanged() {
		}
	}
}

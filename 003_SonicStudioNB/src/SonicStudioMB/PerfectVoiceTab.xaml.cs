/*
 * Binds a microphone-mode panel to the default capture device and turns two device-side voice
 * features on or off through a policy-config COM object. The audio stream opens in the constructor
 * and in UserControl_Loaded, closes in This_Unloaded, and reopens whenever a default-device change
 * is reported. Handlers for the mode radio buttons, the feature checkboxes and the CaptureOnOff
 * switch all write through SetRealtekNoiseSuppressionState and SetRealtekAECState. The saved
 * preferences in AppSettings are kept apart from what the device currently has, so a feature can
 * stay remembered as on while the device has it off.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using ZaldeNix;
using NahimicSettingsControlLib;
using LanguageManagerCOMLib;
using System.ComponentModel;
using System.Windows.Threading;
using AudioCaptureNotification;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using SonicStudioNB;


namespace SonicStudioMB
{
    /// <summary>
    /// Interaction logic for PerfectVoiceTab.xaml
    /// </summary>
    public partial class PerfectVoiceTab : UserControl, IMMNotificationClient, INotifyPropertyChanged
    {

        MMDeviceEnumerator _mmDeviceEnumerator;
        AudioClient _audioClient;
        AudioDeviceManager.AudioDevice _audioDevice;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(String PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        private enum MicMode
        {
            kHeadsetMode,
            kExtMicMode,
        }

        public bool IsRealtekDevice
        {
            // Matches the hardware id in lowercase, so "VEN_10EC" anywhere in the id also counts;
            // with no device open this is false.
            get { return _audioDevice != null && _audioDevice.Hwid != null && _audioDevice.Hwid.ToLower().Contains("ven_10ec"); }
        }

        /// <summary>
        /// Has the same condition as IsAECSupported, which is why the mode setters and
        /// OpenAudioStream raise change notifications for both.
        /// </summary>
        public Boolean IsNoiseSupprSupported
        {
            get { return IsRealtekDevice && IsExtMicMode; }
        }

        private bool _isRtkSuppEnable = false;
        public bool IsRtkSuppEnable
        {
            get { return _isRtkSuppEnable; }

            set
            {
                _isRtkSuppEnable = value;
                OnPropertyChanged("IsRtkSuppEnable");
            }
        }

        private bool _isRtkAECEnable = false;
        public bool IsRtkAECEnable
        {
            get { return _isRtkAECEnable; }

            set
            {
                _isRtkAECEnable = value;
                OnPropertyChanged("IsRtkAECEnable");
            }
        }

        public Boolean IsAECSupported
        {
            get { return IsRealtekDevice && IsExtMicMode; }
        }


        //
        // Mic Mode settings
        //
        public Boolean IsHeadsetMode
        {
            get
            {
                // A MicMode that was never saved (null) counts as headset mode, so headset is the
                // default and IsExtMicMode is false until external mode is chosen.
                return AppSettings.MicMode == null || AppSettings.MicMode == (int)MicMode.kHeadsetMode;
            }
            // The assigned value is not read: any assignment selects headset mode. The
            // notifications for the other mode and both "Supported" flags follow because those
            // getters depend on MicMode.
            set
            {
                AppSettings.MicMode = (int)MicMode.kHeadsetMode;
                OnPropertyChanged("IsHeadsetMode");
                OnPropertyChanged("IsExtMicMode");
                OnPropertyChanged("IsNoiseSupprSupported");
                OnPropertyChanged("IsAECSupported");
            }
        }
        public Boolean IsExtMicMode
        {
            get
            {
                return AppSettings.MicMode == (int)MicMode.kExtMicMode;
            }
            // As with IsHeadsetMode, any assignment, even false, selects external-mic mode.
            set
            {
                AppSettings.MicMode = (int)MicMode.kExtMicMode;
                OnPropertyChanged("IsExtMicMode");
                OnPropertyChanged("IsHeadsetMode");
                OnPropertyChanged("IsNoiseSupprSupported");
                OnPropertyChanged("IsAECSupported");
            }
        }
        
        public AudioDeviceManager.AudioDevice CurrentDefaultDevice
        {
            get { return this._audioDevice; }
        }

        /// <summary>
        /// The Set methods use this instance, and the Is...Enabled readers replace it with a fresh
        /// client before each read.
        /// </summary>
        private IPolicyConfig _mIPolicyConfig = new PolicyConfigClient() as IPolicyConfig;

        public PerfectVoiceTab()
        {
            InitializeComponent();

            _mmDeviceEnumerator = new MMDeviceEnumerator();
            _mmDeviceEnumerator.RegisterEndpointNotificationCallback(this);

            // Must run before the two state reads below, which return false while _audioDevice is
            // null.
            OpenAudioStream();

            // In external-mic mode a saved preference wins over what the device reports; otherwise
            // the checkbox mirrors the device's current value.
            if (IsExtMicMode && AppSettings.ExtMicRtkNoiseSupressorState != null)
                IsRtkSuppEnable = AppSettings.ExtMicRtkNoiseSupressorState.Value;
            else
                IsRtkSuppEnable = IsRealtekNoiseSuppressionEnabled();

            if (IsExtMicMode && AppSettings.ExtMicRtkAECState != null)
                IsRtkAECEnable = AppSettings.ExtMicRtkAECState.Value;
            else
                IsRtkAECEnable = IsRealtekAECEnabled();
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Shown again after This_Unloaded: reopen what it closed, as the constructor first did.
            if (_mmDeviceEnumerator == null)
            {
                _mmDeviceEnumerator = new MMDeviceEnumerator();
                _mmDeviceEnumerator.RegisterEndpointNotificationCallback(this);
                OpenAudioStream();
            }
        }

        private void HeadsetRadioButton_Selected(object sender, RoutedEventArgs e)
        {
            IsHeadsetMode = true;

            // Restores the headset noise gate and noise reduction values that
            // ExtMicRadioButton_Selected saved when it forced them off. The null checks skip this
            // when those elements are not available.
            if (AppSettings.HeadsetNoiseGateState != null && OutComNoiseGateOnOff != null)
                OutComNoiseGateOnOff.SettingsHandler.NSSetting.SetBoolSetting(AppSettings.HeadsetNoiseGateState.Value);
            if (AppSettings.HeadsetANRState != null && OutComNoiseReductionOnOff != null)
                OutComNoiseReductionOnOff.SettingsHandler.NSSetting.SetBoolSetting(AppSettings.HeadsetANRState.Value);

            // Headset mode keeps both device features off without changing the saved external-mic
            // preferences.
            SetRealtekNoiseSuppressionState(false);
            SetRealtekAECState(false);
        }

        private void ExtMicRadioButton_Selected(object sender, RoutedEventArgs e)
        {
            IsExtMicMode = true;

            // Re-applies the saved preferences, but the device is only switched on when
            // CaptureOnOff is also on.
            if (AppSettings.ExtMicRtkNoiseSupressorState != null)
                SetRealtekNoiseSuppressionState(AppSettings.ExtMicRtkNoiseSupressorState.Value && CaptureOnOff.State && IsExtMicMode);
            if (AppSettings.ExtMicRtkAECState != null)
                SetRealtekAECState(AppSettings.ExtMicRtkAECState.Value && CaptureOnOff.State && IsExtMicMode);

            bool isNoiseGateOn;

            if (OutComNoiseGateOnOff != null)
            {
                // Saves the current headset setting before forcing it off, so returning to headset
                // mode can restore it.
                OutComNoiseGateOnOff.SettingsHandler.NSSetting.GetBoolSetting(out isNoiseGateOn);
                AppSettings.HeadsetNoiseGateState = isNoiseGateOn;
                OutComNoiseGateOnOff.SettingsHandler.NSSetting.SetBoolSetting(false);
            }

            bool isNoiseReductionOn;

            if (OutComNoiseReductionOnOff != null)
            {
                OutComNoiseReductionOnOff.SettingsHandler.NSSetting.GetBoolSetting(out isNoiseReductionOn);
                AppSettings.HeadsetANRState = isNoiseReductionOn;
                OutComNoiseReductionOnOff.SettingsHandler.NSSetting.SetBoolSetting(false);
            }

            // Syncs the checkbox-bound properties to the saved preferences, which may differ from
            // the device state when capture is off.
            if (AppSettings.ExtMicRtkNoiseSupressorState != null)
                IsRtkSuppEnable = AppSettings.ExtMicRtkNoiseSupressorState.Value;

            if (AppSettings.ExtMicRtkAECState != null)
                IsRtkAECEnable = AppSettings.ExtMicRtkAECState.Value;
        }

        private void EnableNoiseSuppression(object sender, RoutedEventArgs e)
        {
            // The preference is saved as on even when the device is left off because capture is
            // off or the mode is headset; CaptureOnOff_Checked applies it later.
            SetRealtekNoiseSuppressionState(CaptureOnOff.State && IsExtMicMode);
            AppSettings.ExtMicRtkNoiseSupressorState = true;
        }

        private void DisableNoiseSuppression(object sender, RoutedEventArgs e)
        {
            SetRealtekNoiseSuppressionState(false);
            AppSettings.ExtMicRtkNoiseSupressorState = false;
        }


        private void EnableAEC(object sender, RoutedEventArgs e)
        {
            SetRealtekAECState(CaptureOnOff.State && IsExtMicMode);
            AppSettings.ExtMicRtkAECState = true;
        }

        private void DisableAEC(object sender, RoutedEventArgs e)
        {
            SetRealtekAECState(false);
            AppSettings.ExtMicRtkAECState = false;
        }


        private void SetRealtekNoiseSuppressionState(bool bActivate)
        {
            // Property index 0 of this key holds the noise-suppression flag; SetRealtekAECState
            // uses index 2 of the same GUID.
            PropertyKey pkey = new PropertyKey(new Guid("911DFF54-0B79-4e96-B3DE-577F235B619B"), 0);
            uint state = 0;

            if (bActivate)
                state = 1;

            // Without an open device the call does nothing, so the saved preference and the device
            // can diverge.
            if (_audioDevice != null)
            {
                PropVariant data = new PropVariant();
                data.Init(state);

                _mIPolicyConfig.SetPropertyValue(_audioDevice.ID, true, ref pkey, ref data);
            }
        }

        private bool IsRealtekNoiseSuppressionEnabled()
        {
            PropertyKey pkey = new PropertyKey(new Guid("911DFF54-0B79-4e96-B3DE-577F235B619B"), 0);
            uint state = 0;

            if (_audioDevice == null)
                return false;

            _mIPolicyConfig = new PolicyConfigClient() as IPolicyConfig;

            PropVariant data = new PropVariant();
            data.Init(state);

            // Any stored value other than 1 reads as disabled.
            _mIPolicyConfig.GetPropertyValue(_audioDevice.ID, true, ref pkey, out data);

            return data.intVal == 1;
        }

        private void SetRealtekAECState(bool bActivate)
        {
            PropertyKey pkey = new PropertyKey(new Guid("911DFF54-0B79-4e96-B3DE-577F235B619B"), 2);
            uint state = 0;

            if (bActivate)
                state = 1;

            if (_audioDevice != null)
            {
                PropVariant data = new PropVariant();
                data.Init(state);

                _mIPolicyConfig.SetPropertyValue(_audioDevice.ID, true, ref pkey, ref data);
            }
        }

        private bool IsRealtekAECEnabled()
        {
            PropertyKey pkey = new PropertyKey(new Guid("911DFF54-0B79-4e96-B3DE-577F235B619B"), 2);
            uint state = 0;

            if (_audioDevice == null)
                return false;

            _mIPolicyConfig = new PolicyConfigClient() as IPolicyConfig;

            PropVariant data = new PropVariant();
            data.Init(state);

            _mIPolicyConfig.GetPropertyValue(_audioDevice.ID, true, ref pkey, out data);

            return data.intVal == 1;
        }



        /// <summary>
        /// Opens the current default capture endpoint in shared mode with its own mix format and
        /// starts it. The change notifications at the end are raised whether this succeeds or
        /// fails.
        /// </summary>
        private void OpenAudioStream()
        {
            // A null enumerator means This_Unloaded has run, so nothing is opened until
            // UserControl_Loaded recreates it.
            if (_mmDeviceEnumerator == null)
                return;

            try
            {
                _audioDevice = new AudioDeviceManager.AudioDevice(DataFlow.Capture);

                _audioClient = _audioDevice.GetMMDevice().AudioClient;
                if (_audioClient != null)
                {
                    NAudio.Wave.WaveFormat format = _audioClient.MixFormat;
                    _audioClient.Initialize(AudioClientShareMode.Shared, AudioClientStreamFlags.None, 100, 10, format, Guid.Empty);
                    _audioClient.Start();
                }
            }
            catch
            {
                // Any failure leaves both fields null, which makes IsRealtekDevice false and turns
                // the Set and Is...Enabled methods into no-ops.
                if (_audioClient != null)
                    _audioClient.Dispose();
                if (_audioDevice != null)
                    _audioDevice.Dispose();
                _audioClient = null;
                _audioDevice = null;
            }

            OnPropertyChanged("CurrentDefaultDevice");
            OnPropertyChanged("IsRealtekDevice");
            OnPropertyChanged("IsNoiseSupprSupported");
            OnPropertyChanged("IsAECSupported");
        }

        private void CloseAudioStream()
        {
            if (_audioClient != null)
            {
                _audioClient.Stop();
                _audioClient.Dispose();
                // Nulling the fields lets a later OpenAudioStream start from a clean state.
                _audioClient = null;
                _audioDevice.Dispose();
                _audioDevice = null;
            }
        }

        private void This_Unloaded(object sender, RoutedEventArgs e)
        {
            CloseAudioStream();

            if (_mmDeviceEnumerator != null)
            {
                _mmDeviceEnumerator.UnregisterEndpointNotificationCallback(this);
                // UserControl_Loaded tests for this null to know it must reregister and reopen.
                _mmDeviceEnumerator = null;
            }
        }

        /// <summary>
        /// The empty callbacks exist only to satisfy IMMNotificationClient.
        /// </summary>
        public void OnDeviceStateChanged(String deviceId, DeviceState newState)
        {
        }

        public void OnDeviceAdded(String pwstrDeviceId)
        {
        }

        public void OnDeviceRemoved(String deviceId)
        {
        }

        public void OnDefaultDeviceChanged(DataFlow flow, Role role, String defaultDeviceId)
        {
            // The notification arrives off the UI thread, so the reopen and its property
            // notifications are marshalled to the dispatcher. Any flow or role change triggers it,
            // so the capture stream is reopened even when only a render default changed.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate()
            {
                CloseAudioStream();
                OpenAudioStream();
            }));


        }

        public void OnPropertyValueChanged(string pwstrDeviceId, NAudio.CoreAudioApi.PropertyKey key)
        {
        }
        
        private void OutComResetExtMic_Click(object sender, EventArgs e)
        {
            RtkNoiseSupprCheckbox.IsChecked = false;
        }
        
        /// <summary>
        /// Turning capture on re-applies the saved preferences, gated by external-mic mode.
        /// </summary>
        private void CaptureOnOff_Checked(object sender, EventArgs e)
        {
            if (AppSettings.ExtMicRtkNoiseSupressorState != null)
                SetRealtekNoiseSuppressionState(AppSettings.ExtMicRtkNoiseSupressorState.Value && IsExtMicMode);

            if (AppSettings.ExtMicRtkAECState != null)
                SetRealtekAECState(AppSettings.ExtMicRtkAECState.Value && IsExtMicMode);
        }

        private void CaptureOnOff_Unchecked(object sender, EventArgs e)
        {
            // A preference is saved only when the device reads as on, so an off reading never
            // overwrites a saved true. The device is then forced off, and CaptureOnOff_Checked can
            // restore it.
            bool bEnabled = IsRealtekNoiseSuppressionEnabled();
            if (bEnabled)
                AppSettings.ExtMicRtkNoiseSupressorState = bEnabled;

            SetRealtekNoiseSuppressionState(false);

            bEnabled = IsRealtekAECEnabled();
            if (bEnabled)
                AppSettings.ExtMicRtkAECState = bEnabled;

            SetRealtekAECState(false);
        }



    }
}

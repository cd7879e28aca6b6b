// Stand-in for the audio driver's capture-notification library, which cannot be had here: the policy-config
// interface that reads and writes a device's property values (kept in memory per device for this process),
// and the check box on the capture-notification state.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;

namespace AudioCaptureNotification
{
    public interface IPolicyConfig
    {
        void GetPropertyValue(string deviceId, bool bFxStore, ref PropertyKey key, out PropVariant value);
        void SetPropertyValue(string deviceId, bool bFxStore, ref PropertyKey key, ref PropVariant value);
    }

    public class PolicyConfigClient : IPolicyConfig
    {
        static readonly Dictionary<string, PropVariant> s_values = new Dictionary<string, PropVariant>();

        static string Name(string deviceId, bool bFxStore, PropertyKey key)
        {
            return deviceId + "|" + bFxStore + "|" + key.formatId + "|" + key.propertyId;
        }

        /// <summary>
        /// A property never set reads as an empty value (0).
        /// </summary>
        public void GetPropertyValue(string deviceId, bool bFxStore, ref PropertyKey key, out PropVariant value)
        {
            lock (s_values)
            {
                s_values.TryGetValue(Name(deviceId, bFxStore, key), out value);
            }
        }

        public void SetPropertyValue(string deviceId, bool bFxStore, ref PropertyKey key, ref PropVariant value)
        {
            lock (s_values)
            {
                s_values[Name(deviceId, bFxStore, key)] = value;
            }
        }
    }

    public static class PropVariantExtensions
    {
        /// <summary>
        /// Makes the value an unsigned 32-bit integer.
        /// </summary>
        public static void Init(ref this PropVariant variant, uint value)
        {
            variant.vt = (short)VarEnum.VT_UI4;
            variant.uintVal = value;
        }
    }
}

namespace AudioCaptureNotificationWPFControls
{
    /// <summary>
    /// A check box on the capture-notification state, which all such boxes of the process share.
    /// </summary>
    public class AudioCaptureNotificationStateCheckBox : CheckBox
    {
        static bool s_state;

        public AudioCaptureNotificationStateCheckBox()
        {
            IsChecked = s_state;
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            s_state = true;
            base.OnChecked(e);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            s_state = false;
            base.OnUnchecked(e);
        }
    }
}

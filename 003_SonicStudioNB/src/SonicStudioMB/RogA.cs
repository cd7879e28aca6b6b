/*
 * Holds one audio profile's effect settings as plain properties and moves them between three
 * places: an XML stream via XmlSerializer, a Nahimic INSProfile through its settings API, and a
 * display list of label/value pairs. InitSettings reads a profile into the properties.
 * ApplySettings or CopyToProfile write them back. SaveToProfile finds or creates the profile named
 * by Name in NahimicSettingsControl.s_NahimicSettings and then copies into it. The smart EQ, bass
 * boost, voice clarity and reverb levels are kept normalized against each setting's min..max
 * traits, while the ten equalizer bands stay raw floats. Name and CanBeDeleted are not serialized.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows;
using NahimicSettingsControlLib;
using ZaldeNix;
using System.Collections.Generic;

namespace SonicStudioMB {
    /// <summary>
    /// Summary description for RogA
    /// </summary>
    public class RogA {
        /// <summary>
        /// Excluded from the XML, so Unserialize takes it from its caller. It is the key used by
        /// Equals, ToString and SaveToProfile.
        /// </summary>
        [XmlIgnore]
        public string Name { get; set; }
        /// <summary>
        /// Set to the construction time. Within this class it otherwise changes only when
        /// Unserialize copies the stored value.
        /// </summary>
        public DateTime LastSaveDate { get; set; }
        public bool SmartEqState { get; set; }
        /// <summary>
        /// A normalized fraction of the setting's traits range, not the raw engine value.
        /// AudioSettings shows it multiplied by 100.
        /// </summary>
        public float SmartEqValue { get; set; }
        public bool BassBoostState { get; set; }
        public float BassBoostValue { get; set; }
        public bool VoiceClarityState { get; set; }
        public float VoiceClarityValue { get; set; }
        public bool VirtualSurroundState { get; set; }
        public bool ReverbState { get; set; }
        /// <summary>
        /// Matched against the Id of ZaldeNix.Reverb.sPredefinedReverbs for display, and read and
        /// written as a long setting.
        /// </summary>
        public int ReverbType { get; set; }
        public float ReverbValue { get; set; }
        public bool EqualizerState { get; set; }
        /// <summary>
        /// A preset name taken from the profile, or "Custom" when the profile reports none.
        /// </summary>
        public string EqualizerType { get; set; }
        /// <summary>
        /// The equalizer band levels, from here to 16kHz, are copied raw to and from the EQ channel
        /// settings CH0 to CH9 in order, with no normalization.
        /// </summary>
        public float EqualizerValue31Hz { get; set; }
        public float EqualizerValue62Hz { get; set; }
        public float EqualizerValue125Hz { get; set; }
        public float EqualizerValue250Hz { get; set; }
        public float EqualizerValue500Hz { get; set; }
        public float EqualizerValue1kHz { get; set; }
        public float EqualizerValue2kHz { get; set; }
        public float EqualizerValue4kHz { get; set; }
        public float EqualizerValue8kHz { get; set; }
        public float EqualizerValue16kHz { get; set; }
        /// <summary>
        /// Not serialized. It is true by default and is overwritten from the profile only by
        /// InitSettings.
        /// </summary>
        [XmlIgnore]
        public bool CanBeDeleted { get; set; }

        /// <summary>
        /// Rebuilt on every get. Only enabled effects are listed, in a fixed order, each with a
        /// localized label.
        /// </summary>
        [XmlIgnore]
        public List<AudioSettingInfo> AudioSettings {
            get {
                List<AudioSettingInfo> settingsInfos = new List<AudioSettingInfo>();

                if (this.SmartEqState) {
                    // The cast truncates: a SmartEqValue of 0.456 becomes 45.6 and then 45.
                    int value = (int)(this.SmartEqValue * 100f);
                    AudioSettingInfo smartEQ = new AudioSettingInfo(this.GetLocString("SmartEQLabelLoc"), value.ToString());
                    settingsInfos.Add(smartEQ);
                }                
                if (this.BassBoostState) {
                    int value = (int)(this.BassBoostValue * 100f);
                    AudioSettingInfo bassBoost = new AudioSettingInfo(this.GetLocString("BassBoostLabelLoc"), value.ToString());
                    settingsInfos.Add(bassBoost);
                }                
                if (this.VoiceClarityState) {
                    int value = (int)(this.VoiceClarityValue * 100f);
                    AudioSettingInfo voiceClarity = new AudioSettingInfo(this.GetLocString("VoiceClarityLabelLoc"), value.ToString());
                    settingsInfos.Add(voiceClarity);
                }                
                if (this.VirtualSurroundState) {
                    // Surround is on or off, so it has an empty value text.
                    AudioSettingInfo virtualSurround = new AudioSettingInfo(this.GetLocString("SurroundLabelLoc"), "");
                    settingsInfos.Add(virtualSurround);
                }                
                if (this.ReverbState) {
                    int val = (int)(this.ReverbValue * 100f);
                    string value = "";
                    // The first preset with a matching Id supplies the name. If none matches,
                    // value stays empty.
                    foreach (ZaldeNix.Reverb reverb in ZaldeNix.Reverb.sPredefinedReverbs) {
                        if (reverb.Id == this.ReverbType) {
                            value = reverb.Name;
                            break;
                        }
                    }
                    // With ReverbValue 0.5, the text is the preset name, a space and 50. With no
                    // matching Id, it is " 50" with the leading space.
                    value = value + " " + val.ToString();
                    AudioSettingInfo reverbSetting = new AudioSettingInfo(this.GetLocString("ReverbLabelLoc"), value);
                    settingsInfos.Add(reverbSetting);
                }
                if (this.EqualizerState) {
                    AudioSettingInfo equalizer = new AudioSettingInfo(this.GetLocString("EQPresetLabelLoc"), this.EqualizerType);
                    settingsInfos.Add(equalizer);
                }

                // The list is never empty. This placeholder label is a literal, not a localized
                // resource.
                if (settingsInfos.Count == 0) {
                    settingsInfos.Add(new AudioSettingInfo("No FX", ""));
                }

                return settingsInfos;
            }
        }

        /// <summary>
        /// Every effect starts disabled at zero, with the equalizer type "Custom" and deletion
        /// allowed.
        /// </summary>
        public RogA() {
            this.Name = "Unknown";
            this.LastSaveDate = DateTime.Now;
            this.SmartEqState = false;
            this.SmartEqValue = 0f;
            this.BassBoostState = false;
            this.BassBoostValue = 0f;
            this.VoiceClarityState = false;
            this.VoiceClarityValue = 0f;
            this.VirtualSurroundState = false;
            this.ReverbState = false;
            this.ReverbType = 0;
            this.ReverbValue = 0f;
            this.EqualizerState = false;
            this.EqualizerType = "Custom";
            this.EqualizerValue31Hz = 0f;
            this.EqualizerValue62Hz = 0f;
            this.EqualizerValue125Hz = 0f;
            this.EqualizerValue250Hz = 0f;
            this.EqualizerValue500Hz = 0f;
            this.EqualizerValue1kHz = 0f;
            this.EqualizerValue2kHz = 0f;
            this.EqualizerValue4kHz = 0f;
            this.EqualizerValue8kHz = 0f;
            this.EqualizerValue16kHz = 0f;
            this.CanBeDeleted = true;
        }

        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// Compares names only. It is an overload, not an override of Object.Equals, so only
        /// callers that call it directly, such as RogAListView.AddRogA, get name matching.
        /// ObservableCollection.Remove still uses reference equality.
        /// </summary>
        public bool Equals(RogA roga) {
            return (this.Name.Equals(roga.Name));
        }

        /// <summary>
        /// Loads settings from XML into this existing instance. It returns false if deserializing
        /// or casting throws anything.
        /// </summary>
        public bool Unserialize(Stream xmlStream, string name) {
            this.Name = name;

            try {
                // Uses the runtime type, so a derived instance is deserialized as that type before
                // the cast to RogA.
                XmlSerializer roga_xml = new XmlSerializer(this.GetType());
                RogA tmpA = (RogA)roga_xml.Deserialize(xmlStream);

                // The values are copied field by field from the temporary object, so the Name set
                // above survives. CanBeDeleted is left untouched.
                this.LastSaveDate = tmpA.LastSaveDate;
                this.SmartEqState = tmpA.SmartEqState;
                this.SmartEqValue = tmpA.SmartEqValue;
                this.BassBoostState = tmpA.BassBoostState;
                this.BassBoostValue = tmpA.BassBoostValue;
                this.VoiceClarityState = tmpA.VoiceClarityState;
                this.VoiceClarityValue = tmpA.VoiceClarityValue;
                this.VirtualSurroundState = tmpA.VirtualSurroundState;
                this.ReverbState = tmpA.ReverbState;
                this.ReverbType = tmpA.ReverbType;
                this.ReverbValue = tmpA.ReverbValue;
                this.EqualizerState = tmpA.EqualizerState;
                this.EqualizerType = tmpA.EqualizerType;
                this.EqualizerValue31Hz = tmpA.EqualizerValue31Hz;
                this.EqualizerValue62Hz = tmpA.EqualizerValue62Hz;
                this.EqualizerValue125Hz = tmpA.EqualizerValue125Hz;
                this.EqualizerValue250Hz = tmpA.EqualizerValue250Hz;
                this.EqualizerValue500Hz = tmpA.EqualizerValue500Hz;
                this.EqualizerValue1kHz = tmpA.EqualizerValue1kHz;
                this.EqualizerValue2kHz = tmpA.EqualizerValue2kHz;
                this.EqualizerValue4kHz = tmpA.EqualizerValue4kHz;
                this.EqualizerValue8kHz = tmpA.EqualizerValue8kHz;
                this.EqualizerValue16kHz = tmpA.EqualizerValue16kHz;

            } catch (Exception) {
                // Copying only starts after Deserialize succeeds, so on failure the only change to
                // this object is its new Name.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes every property not marked XmlIgnore. Exceptions from the serializer reach the
        /// caller.
        /// </summary>
        public void Serialize(Stream xmlStream) {
            XmlSerializer roga_xml = new XmlSerializer(this.GetType());
            roga_xml.Serialize(xmlStream, this);
        }

        /// <summary>
        /// Fills this object from a profile. Levels are normalized through their traits, the reverb
        /// preset is read as an integer, and the bands are read raw.
        /// </summary>
        public void InitSettings(INSProfile profile) {
            SmartEqState = GetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_SMARTEQ_STATE);
            SmartEqValue = GetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_SMARTEQ_LEVEL);
            BassBoostState = GetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_BASSBOOST_STATE);
            BassBoostValue = GetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_BASSBOOST_LEVEL);
            VoiceClarityState = GetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_VOICECLARITY_STATE);
            VoiceClarityValue = GetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_VOICECLARITY_LEVEL);
            VirtualSurroundState = GetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_SCENESYNC_STATE);
            ReverbState = GetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_REVERB_STATE);
            ReverbValue = GetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_REVERB_LEVEL);
            ReverbType = GetIntSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_REVERB_PRESET);
            EqualizerState = GetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_STATE);
            EqualizerValue31Hz = GetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH0_LEVEL);
            EqualizerValue62Hz = GetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH1_LEVEL);
            EqualizerValue125Hz = GetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH2_LEVEL);
            EqualizerValue250Hz = GetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH3_LEVEL);
            EqualizerValue500Hz = GetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH4_LEVEL);
            EqualizerValue1kHz = GetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH5_LEVEL);
            EqualizerValue2kHz = GetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH6_LEVEL);
            EqualizerValue4kHz = GetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH7_LEVEL);
            EqualizerValue8kHz = GetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH8_LEVEL);
            EqualizerValue16kHz = GetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH9_LEVEL);

            string eqtype;
            profile.GetCurrentEqPreset(out eqtype);
            // A profile with no current preset is shown as "Custom".
            if (eqtype == null) {
                eqtype = "Custom";
            }
            EqualizerType = eqtype; 

            bool candelete;
            profile.CanBeDeleted(out candelete);
            CanBeDeleted = candelete;
        }

        /// <summary>
        /// Writes the same settings as CopyToProfile, and also writes SCENESYNC_ENABLED from
        /// VirtualSurroundState. Unlike CopyToProfile, it does not check CanBeModified first.
        /// </summary>
        public void ApplySettings(INSProfile profile) {
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_SMARTEQ_STATE, this.SmartEqState);
            SetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_SMARTEQ_LEVEL, this.SmartEqValue);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_BASSBOOST_STATE, this.BassBoostState);
            SetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_BASSBOOST_LEVEL, this.BassBoostValue);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_VOICECLARITY_STATE, this.VoiceClarityState);
            SetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_VOICECLARITY_LEVEL, this.VoiceClarityValue);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_SCENESYNC_STATE, this.VirtualSurroundState);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_SCENESYNC_ENABLED, this.VirtualSurroundState);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_REVERB_STATE, this.ReverbState);
            SetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_REVERB_LEVEL, this.ReverbValue);
            SetIntSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_REVERB_PRESET, this.ReverbType);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_STATE, this.EqualizerState);

            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH0_LEVEL, this.EqualizerValue31Hz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH1_LEVEL, this.EqualizerValue62Hz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH2_LEVEL, this.EqualizerValue125Hz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH3_LEVEL, this.EqualizerValue250Hz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH4_LEVEL, this.EqualizerValue500Hz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH5_LEVEL, this.EqualizerValue1kHz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH6_LEVEL, this.EqualizerValue2kHz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH7_LEVEL, this.EqualizerValue4kHz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH8_LEVEL, this.EqualizerValue8kHz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH9_LEVEL, this.EqualizerValue16kHz);
        }

        /// <summary>
        /// Every read and write goes through here, opening the profile's store and then the setting
        /// anew for each single value.
        /// </summary>
        private static INSSetting GetSetting(INSProfile profile, ENahimicSetting eSetting) {
            INSStore store;
            INSSetting setting;

            profile.OpenStore(out store);

            store.OpenSetting(eSetting, out setting);

            return setting;
        }

        private static bool GetBoolSetting(INSProfile profile, ENahimicSetting eSetting) {
            bool res = false;
            INSSetting setting = GetSetting(profile, eSetting);

            setting.GetBoolSetting(out res);

            return res;
        }

        private static void SetBoolSetting(INSProfile profile, ENahimicSetting eSetting, bool value) {
            INSSetting setting = GetSetting(profile, eSetting);

            setting.SetBoolSetting(value);
        }

        private static int GetIntSetting(INSProfile profile, ENahimicSetting eSetting) {
            int res = 0;
            INSSetting setting = GetSetting(profile, eSetting);

            // The long setting is read into an int through the ref parameter.
            setting.GetLongSetting(ref res);

            return res;
        }

        private static void SetIntSetting(INSProfile profile, ENahimicSetting eSetting, int value) {
            INSSetting setting = GetSetting(profile, eSetting);

            setting.SetLongSetting(value);
        }

        private static float GetFloatSetting(INSProfile profile, ENahimicSetting eSetting) {
            float res = 0;
            INSSetting setting = GetSetting(profile, eSetting);

            setting.GetFloatSetting(ref res);

            return res;
        }

        private static void SetFloatSetting(INSProfile profile, ENahimicSetting eSetting, float value) {
            INSSetting setting = GetSetting(profile, eSetting);

            setting.SetFloatSetting(value);
        }

        /// <summary>
        /// Maps the raw value onto its traits range. With min -12, max 12 and a stored value of 6,
        /// the result is 18 / 24 = 0.75. This is float division, so equal bounds give NaN or
        /// infinity instead of an exception.
        /// </summary>
        private static float GetNormalizedFloatSetting(INSProfile profile, ENahimicSetting eSetting) {
            float val = 0;
            float max, min, def;
            INSSetting setting = GetSetting(profile, eSetting);

            setting.GetFloatSetting(ref val);
            setting.GetFloatTraits(out def, out min, out max);
            val = (val - min) / (max - min);

            return val;
        }

        /// <summary>
        /// Does the inverse of GetNormalizedFloatSetting: with min -12 and max 12, a value of 0.75
        /// becomes -12 + 24 × 0.75 = 6, so the read and write round-trip.
        /// </summary>
        private static void SetNormalizedFloatSetting(INSProfile profile, ENahimicSetting eSetting, float value) {
            float max, min, def;
            INSSetting setting = GetSetting(profile, eSetting);

            setting.GetFloatTraits(out def, out min, out max);
            value = min + (max - min) * value;

            setting.SetFloatSetting(value);
        }

        /// <summary>
        /// Matches profiles by exact, case-sensitive name. If none matches, one is added under Name
        /// before the settings are copied.
        /// </summary>
        public void SaveToProfile() {
            INSProfile profile = null;
            int nbProfile = 0;
            NahimicSettingsControl.s_NahimicSettings.GetProfileCount(out nbProfile);
            for (int i = 0; i < nbProfile; i++) {
                INSProfile iprofile;
                string name;
                NahimicSettingsControl.s_NahimicSettings.GetProfile(i, out iprofile);
                iprofile.GetName(out name);

                // The loop does not stop at a match, so if several profiles share the name, the
                // last one wins.
                if (name == Name) {
                    profile = iprofile;
                }
            }

            if (profile == null) {
                NahimicSettingsControl.s_NahimicSettings.AddProfile(Name, out profile);
            }

            CopyToProfile(profile);
        }

        /// <summary>
        /// Writes this object's settings into the given profile, in the same order and with the
        /// same conversions as ApplySettings.
        /// </summary>
        public void CopyToProfile(INSProfile profile) {
            bool canmodify;
            profile.CanBeModified(out canmodify);
            // Profiles that report they cannot be modified are left unchanged, and the caller is
            // not told.
            if (!canmodify) {
                return;
            }

            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_SMARTEQ_STATE, this.SmartEqState);
            SetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_SMARTEQ_LEVEL, this.SmartEqValue);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_BASSBOOST_STATE, this.BassBoostState);
            SetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_BASSBOOST_LEVEL, this.BassBoostValue);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_VOICECLARITY_STATE, this.VoiceClarityState);
            SetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_VOICECLARITY_LEVEL, this.VoiceClarityValue);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_SCENESYNC_STATE, this.VirtualSurroundState);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_REVERB_STATE, this.ReverbState);
            SetNormalizedFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_REVERB_LEVEL, this.ReverbValue);
            SetIntSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_REVERB_PRESET, this.ReverbType);
            SetBoolSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_STATE, this.EqualizerState);

            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH0_LEVEL, this.EqualizerValue31Hz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH1_LEVEL, this.EqualizerValue62Hz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH2_LEVEL, this.EqualizerValue125Hz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH3_LEVEL, this.EqualizerValue250Hz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH4_LEVEL, this.EqualizerValue500Hz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH5_LEVEL, this.EqualizerValue1kHz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH6_LEVEL, this.EqualizerValue2kHz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH7_LEVEL, this.EqualizerValue4kHz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH8_LEVEL, this.EqualizerValue8kHz);
            SetFloatSetting(profile, ENahimicSetting.SE_SETTING_STREAMING_EQ_CH9_LEVEL, this.EqualizerValue16kHz);
        }

        /// <summary>
        /// FindResource throws when the key is missing. A resource that is not a string gives null.
        /// </summary>
        public string GetLocString(string key) {
            return Application.Current.FindResource(key) as string;
        }

        /// <summary>
        /// One label/value row of the AudioSettings display list.
        /// </summary>
        public class AudioSettingInfo {
            public string Name { get; set; }
            public string Value { get; set; }

            public AudioSettingInfo(string n, string v) {
                this.Name = n;
                this.Value = v;
            }
        }
    }
}

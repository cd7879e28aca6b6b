/*
 * Shows the current settings profiles as RogA previews and keeps the list in step with
 * notifications from s_NahimicSettings. It registers for those notifications on load and
 * unregisters on unload. Each profile notification queues a full rebuild on the dispatcher. Export
 * saves every preview through LocalRogAStorage and counts the asynchronous callbacks to clear
 * IsLocalExporting. Import writes each LocalRogAView item back as a profile. The control also
 * deletes profiles on request and opens folders.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using ZaldeNix;
using NahimicSettingsControlLib;
using System.ComponentModel;
using Microsoft.Win32;
using SonicStudioMB;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for StorageControl.xaml.
    /// </summary>
    public partial class StorageControl : UserControl, INotifyPropertyChanged, INSNotificationClient
    {
        public event PropertyChangedEventHandler PropertyChanged;
        
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public ObservableCollection<RogA> ProfilePreviews
        {
            get { return _profilePreviews; }
            // The setter swaps the whole collection and notifies, so bound views pick up the
            // rebuilt list rather than item-by-item changes.
            set { _profilePreviews = value; NotifyPropertyChanged("ProfilePreviews"); }
        }
        private ObservableCollection<RogA> _profilePreviews = new ObservableCollection<RogA>();

        
        /// <summary>
        /// Rebuilds from scratch. It reads the profile count and fetches each profile by index.
        /// Each profile is wrapped in a RogA named after it and initialized from its settings.
        /// ProfilePreviews is then replaced in one step; with zero profiles the list becomes empty.
        /// </summary>
        private void UpdateProfilePreviews()
        {
            int count;
            NahimicSettingsControl.s_NahimicSettings.GetProfileCount(out count);

            ObservableCollection<RogA> profiles = new ObservableCollection<RogA>();

            for (int i = 0; i < count; ++i)
            {
                INSProfile profile;
                NahimicSettingsControl.s_NahimicSettings.GetProfile(i, out profile);

                string name;
                profile.GetName(out name);
              
                RogA rog = new RogA();
                rog.Name = name;
                rog.InitSettings(profile);
                profiles.Add(rog);
            }

            ProfilePreviews = profiles;
        }

        private LocalRogAStorage _localStorage = new LocalRogAStorage();

        public StorageControl()
        {
            this.InitializeComponent();
            // Bindings in the markup resolve against this control's own properties, such as
            // ProfilePreviews and the exporting flags.
            this.DataContext = this;
        }

        /// <summary>
        /// Fills the list before registering, so notifications only refresh an already populated
        /// view. It also hands the shared storage instance to LocalRogAView.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateProfilePreviews();
            INSNotificationClient client = this;
            NahimicSettingsControl.s_NahimicSettings.RegisterNotificationClient(ref client);

            LocalRogAView.RogAStorage = _localStorage;
        }

        /// <summary>
        /// Unregisters the same instance registered on load, so a control that is no longer shown
        /// stops receiving notifications.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            INSNotificationClient client = this;
            NahimicSettingsControl.s_NahimicSettings.UnregisterNotificationClient(ref client);
        }

        /// <summary>
        /// BeginInvoke queues the rebuild on this control's dispatcher at DataBind priority, so the
        /// collection is replaced on the UI thread whichever thread delivered the notification.
        /// </summary>
        private void Dispatch_UpdateProfilePreviews()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind,
                           (Action)(() => { UpdateProfilePreviews(); }));
        }

        /// <summary>
        /// Every profile-level notification triggers a full rebuild; the profile id is not used.
        /// </summary>
        public void ProfileAdded(Guid profileId)
        {
            Dispatch_UpdateProfilePreviews();
        }

        public void ProfileChanged(Guid profileId)
        {
            Dispatch_UpdateProfilePreviews();
        }

        public void ProfileRemoved(Guid profileId)
        {
            Dispatch_UpdateProfilePreviews();
        }

        public void ProfileSettingChanged(Guid profileId, ENahimicSetting eSetting)
        {
            Dispatch_UpdateProfilePreviews();
        }

        public void ApplicationAdded(Guid appId)
        {
        }

        public void ApplicationChanged(Guid appId)
        {
        }

        public void ApplicationRemoved(Guid appId)
        {
        }

        public void ApplicationSettingChanged(Guid appId, ENahimicSetting eSetting)
        {
        }

        public void ApplicationStreamListChanged(Guid appId)
        {
        }

        public void GlobalSettingChanged(ENahimicSetting eSetting)
        {
        }

        public void GlobalStreamListChanged()
        {
        }

        /// <summary>
        /// Sets the pending counter to the number of previews before starting any save. With no
        /// previews no callback will arrive, so the exporting flag is cleared at once.
        /// </summary>
        private void SaveRogAsToLocal()
        {
            m_nbLocalRogAToExport = ProfilePreviews.Count;
            if (m_nbLocalRogAToExport == 0)
            {
                IsLocalExporting = false;
                return;
            }
            foreach (RogA rog in ProfilePreviews)
            {
                _localStorage.SaveRogA(rog, true, LocalRogASaved);
            }
        }

        /// <summary>
        /// Called once per save, with the work queued on the application dispatcher. Failed saves
        /// still count down. With three previews and one failure, the counter goes 3, 2, 1, 0, two
        /// items are added to LocalRogAView, and IsLocalExporting turns false.
        /// </summary>
        public void LocalRogASaved(bool success, RogA profile)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind,
                           (Action)(() => { if (success) { profile.CanBeDeleted = true; LocalRogAView.AddRogA(profile); }
                           m_nbLocalRogAToExport--;
                           if (m_nbLocalRogAToExport == 0)
                           {
                               IsLocalExporting = false;
                           } }));
        }

        private void OpenFolder(string folderPath)
        {
            System.Diagnostics.Process.Start(folderPath);
        }

        private void FolderButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFolder(LocalRogAStorage.StorageFolderPath);
        }

        
        /// <summary>
        /// Tries the native uninstall key under HKLM first, then the Wow6432Node one. It returns an
        /// open key that the caller must Close, or null if neither exists.
        /// </summary>
        private RegistryKey GetWebStorageRegistryKey()
        {
            RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine;
            RegistryKey productKey = registryKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\WebStorage", RegistryKeyPermissionCheck.Default);
            if(productKey != null)
            {
                return productKey;
            }


            RegistryKey productKeyx64 = registryKey.OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\WebStorage", RegistryKeyPermissionCheck.Default);
            return productKeyx64;
        }

        /// <summary>
        /// Returns the InstallLocation value, or null when the key or the value is missing.
        /// </summary>
        private string GetWebStorageFolder()
        {
            RegistryKey webStorageReg = GetWebStorageRegistryKey();
            if(webStorageReg != null)
            {
                string folderPath = (string)webStorageReg.GetValue("InstallLocation");

                webStorageReg.Close();
               
                return folderPath;
            }

            return null;
        }

        private bool IsWebStorageInstalled()
        {
            RegistryKey webStorageReg = GetWebStorageRegistryKey();
            if (webStorageReg != null)
            {
                webStorageReg.Close();
                return true;
            }
            
            return false;
        }

        private void OpenWebStorageFolder()
        {
            string path = GetWebStorageFolder();
            if(path != null)
            {
                OpenFolder(path);
            }
        }

        /// <summary>
        /// Handles only senders whose exact type is RogAUserControl. Profiles are matched by name.
        /// The first match that reports CanBeDeleted is removed from the settings and the preview
        /// list; a match that cannot be deleted is skipped and the search continues.
        /// </summary>
        private void DeleteRequest(object sender, EventArgs e)
        {
            if(sender.GetType() == typeof(RogAUserControl))
            {
                RogAUserControl rogUc = (RogAUserControl)sender;

                int count;
                NahimicSettingsControl.s_NahimicSettings.GetProfileCount(out count);

                for (int i = 0; i < count; ++i)
                {
                    INSProfile profile;
                    NahimicSettingsControl.s_NahimicSettings.GetProfile(i, out profile);

                    string name;
                    profile.GetName(out name);

                    if(name == rogUc.RogA.Name)
                    {
                        bool canBeDeleted;
                        profile.CanBeDeleted(out canBeDeleted);
                        if (canBeDeleted)
                        {
                            NahimicSettingsControl.s_NahimicSettings.RemoveProfile(profile);
                            ProfilePreviews.Remove(rogUc.RogA);
                            break;
                        }
                    }
                }
            }
        }

        private bool _IsLocalImporting;
        public bool IsLocalImporting 
        {
            get { return _IsLocalImporting; }
            set { _IsLocalImporting = value; NotifyPropertyChanged("IsLocalImporting"); }
        }

        private int m_nbLocalRogAToExport = 0;
        private bool _IsLocalExporting;
        public bool IsLocalExporting
        {
            get { return _IsLocalExporting; }
            set { _IsLocalExporting = value; NotifyPropertyChanged("IsLocalExporting"); }
        }

        /// <summary>
        /// Writes each item of LocalRogAView.RogAList back as a profile within this handler, then
        /// clears the importing flag.
        /// </summary>
        private void ImportLocalButton_Click(object sender, RoutedEventArgs e)
        {
            IsLocalImporting = true;
            foreach(RogA rog in LocalRogAView.RogAList)
            {
                rog.SaveToProfile();
            }
                      
            IsLocalImporting = false;
        }

        private void ExportLocalButton_Click(object sender, RoutedEventArgs e)
        {
            // Ignores clicks while an export is still counting down, so the counter is never reset
            // mid-export.
            if(IsLocalExporting)
            {
                return;
            }
            IsLocalExporting = true;
            SaveRogAsToLocal();
        }
    }

    
}

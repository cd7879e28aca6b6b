/*
 * Dialog for saving the current profile under a new name. As the user types, the name is checked
 * against every stored profile, and OK is enabled only for a non-empty, unused name. On OK, the
 * profile identified by CurrentProfileId is duplicated, renamed and assigned to Application, with
 * the default application opened first if none is set. The text-change handler is attached on
 * Loaded and detached on Unloaded, and the control is its own DataContext so its markup can bind
 * to its dependency properties.
 */
using System.Windows;
using System.Windows.Controls;
using NahimicSettingsControlLib;
using ZaldeNix;
using System;

namespace SonicStudioNB
{
    public partial class ProfileManager : UserControl
    {
        public ProfileManager()
        {
            // Lets the markup bind straight to this control's own properties, such as Application
            // and CurrentProfileId.
            this.DataContext = this;
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Falls back to the default application when none was bound or set, and stores it for
            // later clicks.
            if (Application == null)
            {
                INSApplication application;
                NahimicSettingsControl.s_NahimicSettings.OpenDefaultApplication(out application);
                Application = application;
            }

            INSProfile profile = null;
            // The copy is renamed and attached, so the profile with CurrentProfileId stays
            // unchanged.
            NahimicSettingsControl.s_NahimicSettings.DuplicateProfile(CurrentProfileId, out profile);
            profile.SetName(ProfileTextBox.Text);
            Application.SetProfile(profile);

            this.Visibility = Visibility.Collapsed;

            // Clearing the box raises TextChanged, so the empty-name label shows and OK stays
            // disabled when the dialog is next shown.
            ProfileTextBox.Text = "";
        }

        /// <summary>
        /// Linear scan over all stored profiles using an exact, case-sensitive ordinal comparison;
        /// profiles whose name comes back null never match.
        /// </summary>
        private static bool IsProfileNameExist(string profileName)
        {
            int count = 0;
            NahimicSettingsControl.s_NahimicSettings.GetProfileCount(out count);
            for (int listIndex = 0; listIndex < count; ++listIndex)
            {
                INSProfile profile = null;
                NahimicSettingsControl.s_NahimicSettings.GetProfile(listIndex, out profile);
                string profileNameFromProfile = null;
                profile.GetName(out profileNameFromProfile);
                if (profileNameFromProfile != null && profileNameFromProfile.Equals(profileName))
                {
                    return true;
                }
            }
            return false;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }

        public INSApplication Application
        {
            get { return (INSApplication)GetValue(ApplicationProperty); }
            set { SetValue(ApplicationProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Application.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ApplicationProperty =
            DependencyProperty.Register("Application", typeof(INSApplication),
            typeof(ProfileManager));

        // Using a DependencyProperty as the backing store for CurrentProfileId.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CurrentProfileIdProperty =
            DependencyProperty.Register("CurrentProfileId", typeof(Guid),
            typeof(ProfileManager), new PropertyMetadata(SettingsUserControl.DefaultProfileId));

        /// <summary>
        /// Defaults to SettingsUserControl.DefaultProfileId until a binding or caller sets it; it
        /// selects the profile that OK duplicates.
        /// </summary>
        public Guid CurrentProfileId
        {
            get { return (Guid)GetValue(CurrentProfileIdProperty); }
            set { SetValue(CurrentProfileIdProperty, value); }
        }

        private void ProfileTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool isDuplicated = IsProfileNameExist(ProfileTextBox.Text);
            bool isEmpty = (ProfileTextBox.Text.Length == 0);
            ProfileErrorDuplicatedProfileNameLabel.Visibility = isDuplicated ? Visibility.Visible : Visibility.Collapsed;
            ProfileErrorEmptyProfileNameLabel.Visibility = isEmpty ? Visibility.Visible : Visibility.Collapsed;
            // Example: typing an existing name shows the duplicate label and disables OK; adding a
            // character that makes the name unique hides the label and re-enables OK.
            OKButton.IsEnabled = !(isDuplicated || isEmpty);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Paired with the removal in Unloaded so the handler is not attached twice after the
            // control is reloaded.
            ProfileTextBox.TextChanged += ProfileTextBox_TextChanged;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ProfileTextBox.TextChanged -= ProfileTextBox_TextChanged;
        }
    }
}

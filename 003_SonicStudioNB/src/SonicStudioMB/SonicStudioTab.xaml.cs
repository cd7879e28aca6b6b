/*
 * Code-behind for a tab whose handlers only show or hide two overlay panels and open a modal
 * StorageWindow. ClosePopups runs on unload so the overlays start hidden the next time the tab is
 * shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using ZaldeNix;



namespace SonicStudioMB
{
    /// <summary>
    /// Interaction logic for SonicStudioTab.xaml
    /// </summary>
    public partial class SonicStudioTab : UserControl
    {
        public SonicStudioTab()
        {
            InitializeComponent();
        }

        private void ProfileManagerAddButton_Click(object sender, RoutedEventArgs e)
        {
            ProfilePopUp.Visibility = Visibility.Visible;
        }

        private void ProfileResetBtn_Click(object sender, EventArgs e)
        {
        }

        private void ProfileDeleteBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ButtonEQ_Click(object sender, RoutedEventArgs e)
        {
        }

        private void EQParamButton_Click(object sender, RoutedEventArgs e)
        {
            AdvanceEQ.Visibility = Visibility.Visible;
        }

        private void Storage_Click(object sender, RoutedEventArgs e)
        {
            StorageWindow window = new StorageWindow();
            // ShowDialog blocks here until the storage window is closed.
            window.ShowDialog();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ClosePopups();
        }

        /// <summary>
        /// Hidden rather than Collapsed, so the panels keep their layout space.
        /// </summary>
        public void ClosePopups()
        {
            AdvanceEQ.Visibility = Visibility.Hidden;
            ProfilePopUp.Visibility = Visibility.Hidden;
        }

    }
}

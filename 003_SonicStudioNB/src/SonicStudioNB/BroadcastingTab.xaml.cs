/*
 * Code-behind for a user control whose only step is loading its XAML markup at construction.
 */
using System.Windows;
using System.Windows.Controls;
using NahimicSettingsControlLib;
using AudioCaptureNotificationWPFControls;

namespace SonicStudioNB
{
    public partial class BroadcastingTab : UserControl
    {
        public BroadcastingTab()
        {
            InitializeComponent();
        }
    }
}

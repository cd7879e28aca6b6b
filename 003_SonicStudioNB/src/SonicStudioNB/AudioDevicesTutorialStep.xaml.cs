/*
 * Defines a tutorial page that describes itself with a lazily built TutorialStepInfo naming the
 * AudioDevicesVolume title key and the kSonicStudio tab.
 */
using System.Windows;
using System.Windows.Controls;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for AudioDevicesTutorialStep.xaml
    /// </summary>
    public partial class AudioDevicesTutorialStep : TutorialStep
    {
        public AudioDevicesTutorialStep()
        {
            InitializeComponent();
        }

        private TutorialStepInfo _info;
        public override TutorialStepInfo Info
        {
            get 
            { 
                // Built on first read and cached, so every later read returns the same instance.
                if(_info == null)
                {
                    BuildInfo();
                }  
                
                return _info; 
            }
        }

        private void BuildInfo()
        {
            _info = new TutorialStepInfo();

            _info.TitleKeyLoc = "AudioDevicesVolume";
            _info.DedicatedTab = MainWindow.ETab.kSonicStudio;
        }
    }
}

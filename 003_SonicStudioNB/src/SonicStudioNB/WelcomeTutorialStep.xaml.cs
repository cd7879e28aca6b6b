/*
 * Defines the welcome tutorial step. Its info is built on first read and then reused. The title
 * comes from the WelcomeTutorial resource, and the step belongs to the kSonicStudio tab. No
 * subtitle key is set, so the step's name is the title alone.
 */
using System.Windows;
using System.Windows.Controls;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for WelcomeTutorialStep.xaml
    /// </summary>
    public partial class WelcomeTutorialStep : TutorialStep
    {
        private TutorialStepInfo _info; 

        public WelcomeTutorialStep() {
            InitializeComponent();
        }

        public override TutorialStepInfo Info {
            get {
                if(_info == null) {
                    BuildInfo();
                }

                return _info;
            }
        }

        private void BuildInfo() {
            _info = new TutorialStepInfo();
            _info.TitleKeyLoc = "WelcomeTutorial";
            _info.DedicatedTab = MainWindow.ETab.kSonicStudio;
        }
    }
}

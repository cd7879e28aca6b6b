/*
 * Defines a tutorial page whose info, built on first read, carries the PerfectVoiceTutorial title
 * key and the kPerfectVoice tab.
 */
using System.Windows;
using System.Windows.Controls;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for PerfectVoiceTutorialStep.xaml
    /// </summary>
    public partial class PerfectVoiceTutorialStep : TutorialStep
    {
        public PerfectVoiceTutorialStep()
        {
            InitializeComponent();
            
        }

        private TutorialStepInfo _info;
        public override TutorialStepInfo Info
        {
            get
            {
                if (_info == null)
                {
                    BuildInfo();
                }

                return _info;
            }
        }

        /// <summary>
        /// Creates a fresh info object and fills only the title key and tab; its other fields keep
        /// their defaults.
        /// </summary>
        private void BuildInfo()
        {
            _info = new TutorialStepInfo();

            _info.TitleKeyLoc = "PerfectVoiceTutorial";
            _info.DedicatedTab = MainWindow.ETab.kPerfectVoice;
        }
    }
}

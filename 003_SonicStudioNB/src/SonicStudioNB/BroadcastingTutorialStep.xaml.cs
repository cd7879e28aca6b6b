/*
 * Defines a tutorial page whose lazily built TutorialStepInfo carries the BroadcastingTutorial
 * title key and points at the kBroadcasting tab.
 */
using System.Windows;
using System.Windows.Controls;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for BroadcastingTutorialStep.xaml
    /// </summary>
    public partial class BroadcastingTutorialStep : TutorialStep
    {
        public BroadcastingTutorialStep()
        {
            InitializeComponent();
            
        }


        private TutorialStepInfo _info;
        public override TutorialStepInfo Info
        {
            get
            {
                // BuildInfo runs only while _info is null, so the info is created once and reused
                // on every later read.
                if (_info == null)
                {
                    BuildInfo();
                }

                return _info;
            }
        }

        private void BuildInfo()
        {
            _info = new TutorialStepInfo();

            _info.TitleKeyLoc = "BroadcastingTutorial";
            _info.DedicatedTab = MainWindow.ETab.kBroadcasting;
        }
    }
}

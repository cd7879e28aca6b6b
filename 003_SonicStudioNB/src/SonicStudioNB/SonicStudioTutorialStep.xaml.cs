using System.Windows;
using System.Windows.Controls;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for SonicStudioTutorialStep.xaml
    /// </summary>
    public partial class SonicStudioTutorialStep : TutorialStep
    {
        public SonicStudioTutorialStep()
        {
            InitializeComponent();
            
        }

        private TutorialStepInfo _info;
        /// <summary>
        /// The getter builds Info once on first read and caches it. Assignments through the base
        /// setter do not change what is returned.
        /// </summary>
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

        private void BuildInfo()
        {
            _info = new TutorialStepInfo();

            // The XAML title uses the same key, so the step header matches the page heading.
            _info.TitleKeyLoc = "SonicStudioTutorial";
            _info.DedicatedTab = MainWindow.ETab.kSonicStudio;
        }
    }
}

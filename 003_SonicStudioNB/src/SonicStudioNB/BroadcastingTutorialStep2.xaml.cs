/*
 * Defines a tutorial page that carries the BroadcastingWizard title key and the kBroadcasting tab
 * in a lazily built info object, and names a highlight target.
 */
using System.Windows;
using System.Windows.Controls;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for BroadcastingTutorialStep2.xaml
    /// </summary>
    public partial class BroadcastingTutorialStep2 : TutorialStep
    {
        public BroadcastingTutorialStep2()
        {
            InitializeComponent();
            // Set after InitializeComponent, so this identifier overwrites any value the markup
            // assigns to the inherited property.
            this.HighlighterId = "BroadcastingActivation";
            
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

        private void BuildInfo()
        {
            _info = new TutorialStepInfo();

            _info.TitleKeyLoc = "BroadcastingWizard";
            _info.DedicatedTab = MainWindow.ETab.kBroadcasting;
        }
    }
}

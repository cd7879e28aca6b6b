/*
 * Abstract base for tutorial pages, giving each an overridable Info and HighlighterId, both plain
 * auto-properties here.
 */
using System.Windows;
using System.Windows.Controls;

namespace SonicStudioNB
{
    public abstract class TutorialStep : UserControl
    {
        public virtual TutorialStepInfo Info
        {
            get; set;
        }

        public virtual string HighlighterId
        {
            get; set;
        }
        
    }



}

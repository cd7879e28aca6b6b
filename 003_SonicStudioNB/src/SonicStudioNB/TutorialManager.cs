/*
 * Holds the ordered tutorial steps and the current one, and exposes navigation over them for data
 * binding. Setting Steps selects the first step. Changing the current step raises notifications
 * for the step and for the index and previous/next flags derived from it, so bindings and
 * listeners such as highlighters and the tutorial view refresh together. The index is found by
 * searching the list for the current step; if that step is not in the list, both navigation flags
 * are false. IsVisible is a separate flag set by whatever shows the tutorial.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SonicStudioNB {
    public class TutorialStepList : List<TutorialStep> {}
}

namespace SonicStudioNB
{
    public class TutorialManager : System.ComponentModel.INotifyPropertyChanged
    {
        private TutorialStepList _steps = new TutorialStepList();
        private TutorialStep _currentStep;
        private bool _isVisible;

        public TutorialManager() {
            App.lngManager.LanguageChangedEvent += new EventHandler(lngManager_LanguageChangedEvent);
        }



        private void lngManager_LanguageChangedEvent(object sender, EventArgs e) {
            Console.WriteLine(" Tutorial Manager - Language changed");
        }

        public TutorialStepList Steps
        {
            get { return _steps; }
            set
            {
                _steps = value;
                NotifyPropertyChanged("Steps");
                // StepInfos is computed from the list, so it is announced as changed too.
                NotifyPropertyChanged("StepInfos");

                // An empty list leaves the previous CurrentStep in place; that step is then not in
                // the list, so HasPreviousStep and HasNextStep report false.
                if (_steps.Count > 0)
                {
                    CurrentStep = _steps[0];
                }
            }
        }

        public List<TutorialStepInfo> StepInfos
        {
            get
            {
                // Builds a new list on each read, in step order.
                return _steps.Select(i => i.Info).ToList();
            }
        }


        public TutorialStep CurrentStep
        {
            get { return _currentStep; }
            set 
            {
                _currentStep = value;
                Console.WriteLine(_currentStep.HighlighterId);
                NotifyPropertyChanged("CurrentStep");
                // The derived properties have no setters of their own, so their notifications are
                // raised here.
                NotifyPropertyChanged("CurrentStepIndex");
                NotifyPropertyChanged("HasPreviousStep");
                NotifyPropertyChanged("HasNextStep");
            }
        }

        public int CurrentStepIndex
        {
            get
            {
                int index = 0;
                foreach (TutorialStep step in _steps)
                {
                    // Compares by reference; for steps A, B, C with B current, this returns 1.
                    if (step == CurrentStep)
                    {
                        return index;
                    }
                    index++;
                }
                
                // Reached when CurrentStep is null or not in the list; the Has... properties catch
                // this and return false.
                throw new EntryPointNotFoundException();
            }

            set
            {
                if(value < 0 || value >= StepCount) {
                    throw new IndexOutOfRangeException();
                }

                CurrentStep = _steps[value];
            }
        }

        public bool HasPreviousStep {
            get {
                try {
                    int currentIndex = CurrentStepIndex;
                    return currentIndex > 0;
                }
                catch (EntryPointNotFoundException) {
                    return false;
                }
            }
        }

        public bool HasNextStep {
            get {
                try {
                    int currentIndex = CurrentStepIndex;
                    // With 3 steps, index 2 gives 2 < 2, which is false, so the last step has no
                    // next step.
                    return currentIndex < (_steps.Count - 1);
                }
                catch (EntryPointNotFoundException) {
                    return false;
                }
            }
        }

        public int StepCount {
            get { return _steps.Count; }
        }

        public bool GoToPreviousStep() {
            if(!HasPreviousStep) {
                return false;
            }

            int currentIndex = CurrentStepIndex;
            CurrentStep = _steps[currentIndex-1];

            return true;
        }

        public bool GoToNextStep() {
            if(!HasNextStep) {
                return false;
            }

            int currentIndex = CurrentStepIndex;
            CurrentStep = _steps[currentIndex+1];

            return true;
        }

        public bool IsVisible {
            get { return _isVisible; }
            set {
                _isVisible = value;
                NotifyPropertyChanged("IsVisible");
            }
        }


        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }      
        #endregion
    }
}

/*
 * Describes one tutorial step for display. Its title and optional subtitle come either from
 * strings set directly or from application resources looked up by key, and Name joins the two.
 * When the UI language changes, it raises notifications for all three, so bindings read the
 * resources again in the new language.
 */
using System;
using System.Windows;

namespace SonicStudioNB
{
    public class TutorialStepInfo : System.ComponentModel.INotifyPropertyChanged
    {
        public string TitleKeyLoc { get; set; }
        public string SubTitleKeyLoc { get; set; }

        private string _title;
        public string Title {
            get {
                if(_title != null) {
                    return _title;
                }

                // Unlike SubTitle, a missing TitleKeyLoc resource is not caught here, so the
                // lookup's exception reaches the caller.
                return (string)Application.Current.FindResource(TitleKeyLoc);
            }

            set {
                _title = value;
            }
        }

        private string _subTitle;
        public string SubTitle {
            get {

                if(_subTitle != null) {
                    return _subTitle;
                }

                try {
                    // The lookup throws for a null or unknown key; this is how a step without
                    // SubTitleKeyLoc ends up with a null subtitle.
                    return (string)Application.Current.FindResource(SubTitleKeyLoc);
                } 
                catch(Exception) {
                    // There is no sub title
                    return null;
                }
            }

            set {
                _subTitle = value;
            }
        }

        public string Name {
            get {
                // Step title
                string stepName = Title;

                // Show sub title?
                if(SubTitle != null && SubTitle.Length > 0) {
                    // For example, Title "Intro" and SubTitle "Mic" give "Intro - Mic".
                    stepName = stepName + " - " + SubTitle;
                }

                return stepName;
            }
        }

        /// <summary>
        /// The main window tab the view switches to when this step becomes current.
        /// </summary>
        public MainWindow.ETab DedicatedTab { get; set; }


        public TutorialStepInfo() {
            App.lngManager.LanguageChangedEvent += new EventHandler(lngManager_LanguageChangedEvent);
        }

        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName) {
            if(PropertyChanged != null) {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        private void lngManager_LanguageChangedEvent(object sender, EventArgs e) {
            NotifyPropertyChanged("Title");
            NotifyPropertyChanged("SubTitle");
            NotifyPropertyChanged("Name");
        }
    }
}

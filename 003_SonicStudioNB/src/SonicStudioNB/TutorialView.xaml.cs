/*
 * Shows the tutorial manager's current step inside a container and drives navigation from the
 * previous and next buttons. While loaded, it listens for CurrentStep changes, puts the step
 * element in the container, switches the main window to the step's tab, and marks the tutorial
 * visible so highlighters appear; unloading undoes all of these. The converter turns the
 * zero-based step index into a position label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for TutorialView.xaml
    /// </summary>
    public partial class TutorialView : UserControl
    {
        public TutorialView() {
            InitializeComponent();
        }

        public TutorialManager Manager {
            get { return App.Tutorial; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            Manager.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Manager_PropertyChanged);
            UpdateCurrentStep();
            Manager.IsVisible = true;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added on load.
            Manager.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Manager_PropertyChanged);
            // Detaches the step element so it no longer has this container as its parent.
            TutorialStepContainer.Child = null;
            Manager.IsVisible = false;
        }

        private void Manager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if(e.PropertyName == "CurrentStep") {
                UpdateCurrentStep();
            }
        }

        private void PreviousButton_Click(object sender, RoutedEventArgs e) {
            // Returns false at the first step; the result is ignored, so the click then does
            // nothing.
            Manager.GoToPreviousStep();
        }

        private void NextButton_Click(object sender, RoutedEventArgs e) {
            Manager.GoToNextStep();
        }

        private void UpdateCurrentStep() {
            TutorialStepContainer.Child = Manager.CurrentStep;

            if(Manager.CurrentStep != null) {
                // Switch to the correct "tab"...
                MainWindow win = (MainWindow)Application.Current.MainWindow;
                win.GoToTab(Manager.CurrentStep.Info.DedicatedTab);
            }
        }
    }

    public class TutorialStepIndexConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            int currentIndex = (int)value;
            int stepCount = App.Tutorial.StepCount;

            // Index 0 with 4 steps gives "1/4".
            string res = (currentIndex + 1) + "/" + stepCount;

            return res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}

/*
 * Draws a highlight adorner around a bordered element while the tutorial is visible and the
 * current step names this element's HighlightId. Each instance listens to the shared tutorial
 * manager. It works out again whether to show on Loaded and on CurrentStep or IsVisible changes,
 * then adds or removes one reusable adorner in its adorner layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SonicStudioNB
{
    public class TutorialHighlighter : Border
    {
        public static readonly DependencyProperty HighlightIdProperty;
        private bool _showBorder;
        private HighlightAdorner _adorner;

        static TutorialHighlighter() {
            HighlightIdProperty = DependencyProperty.Register("HighlightId", typeof(string), typeof(TutorialHighlighter));
            // Points the default style key at this type, so a theme style keyed by
            // TutorialHighlighter applies instead of Border's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TutorialHighlighter), new FrameworkPropertyMetadata(typeof(TutorialHighlighter)));
        }

        public TutorialHighlighter() {
            // At construction the element is not yet in a visual tree, so there may be no adorner
            // layer; the Loaded handler repeats the check once there is one.
            UpdateShowBorder();
            this.Loaded += new RoutedEventHandler(TutorialHighlighter_Loaded);
            App.Tutorial.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Tutorial_PropertyChanged);
        }

        private void TutorialHighlighter_Loaded(object sender, RoutedEventArgs e) {
            UpdateShowBorder();
        }

        public string HighlightId {
            get {return (string)GetValue(HighlightIdProperty);}
            set { SetValue(HighlightIdProperty, value); }
        }

        private void UpdateShowBorder() {
            bool shouldShow = false;

            if(!App.Tutorial.IsVisible) {
                shouldShow = false;
            }
            else {
                // A null HighlightId never matches, so highlighters without an id stay hidden.
                shouldShow = HighlightId != null && HighlightId.Equals(App.Tutorial.CurrentStep.HighlighterId);
            }

            ShowBorder = shouldShow;
        }

        private void Tutorial_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if(e.PropertyName.Equals("CurrentStep") || e.PropertyName.Equals("IsVisible")) {
                UpdateShowBorder();
            }
        }

        public bool ShowBorder {
            set {
                _showBorder = value;

                try {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);

                    // The adorner is created once and reused for every later show and hide.
                    if(_adorner == null) {
                        _adorner = new HighlightAdorner(this);
                    }
                    
                    if(_showBorder) {
                        // Added once, however often the border is shown again.
                        if(layer.GetAdorners(this) == null || !layer.GetAdorners(this).Contains(_adorner)) {
                            layer.Add(_adorner);
                        }
                    }
                    else if(layer.GetAdorners(this).Contains(_adorner)) {
                        layer.Remove(_adorner);
                    }
                }
                catch { } // Unable to add adorner for some reason...
            }

            get { return _showBorder; }
        }
    }
}

/*
 * Defines a general tutorial page whose text, icon, target tab and highlight target are set
 * through dependency properties. On the first read of Info it copies either the literal title and
 * subtitle strings or their localization keys, plus the tab, into a cached TutorialStepInfo. A
 * change callback on Description2 shows or collapses its text block depending on whether there is
 * text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for SimpleTutorialStep.xaml
    /// </summary>
    public partial class SimpleTutorialStep : TutorialStep
    {
        /// <summary>
        /// These are registered without metadata, so the string properties default to null;
        /// BuildInfo relies on that null to fall back to the matching key property.
        /// </summary>
        public static readonly DependencyProperty TitleKeyLocProperty = DependencyProperty.Register("TitleKeyLoc", typeof(string), typeof(SimpleTutorialStep));
        public static readonly DependencyProperty SubTitleKeyLocProperty = DependencyProperty.Register("SubTitleKeyLoc", typeof(string), typeof(SimpleTutorialStep));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(SimpleTutorialStep));
        public static readonly DependencyProperty SubTitleProperty = DependencyProperty.Register("SubTitle", typeof(string), typeof(SimpleTutorialStep));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(SimpleTutorialStep));
        /// <summary>
        /// Only this property has a change callback. It runs only when the value changes, so the
        /// default null by itself never touches the text block's visibility.
        /// </summary>
        public static readonly DependencyProperty Description2Property = DependencyProperty.Register("Description2", typeof(string), typeof(SimpleTutorialStep), new PropertyMetadata(null, OnDescription2Changed));
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(Brush), typeof(SimpleTutorialStep));
        /// <summary>
        /// No default is supplied, so IconWidth and IconHeight start at 0.0 unless set.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register("IconWidth", typeof(double), typeof(SimpleTutorialStep));
        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register("IconHeight", typeof(double), typeof(SimpleTutorialStep));
        /// <summary>
        /// Without metadata, Tab defaults to the ETab member whose value is zero.
        /// </summary>
        public static readonly DependencyProperty TabProperty = DependencyProperty.Register("Tab", typeof(MainWindow.ETab), typeof(SimpleTutorialStep));
        /// <summary>
        /// Backs the HighlighterId override, so the identifier can be set in markup or by binding
        /// like the other properties.
        /// </summary>
        public static readonly DependencyProperty HighlighterIdProperty = DependencyProperty.Register("HighlighterId", typeof(string), typeof(SimpleTutorialStep));

        public string TitleKeyLoc
        {
            get
            {
                return (string)GetValue(TitleKeyLocProperty);                
            }
            set
            {
                SetValue(TitleKeyLocProperty, value);
            }
        }

        public string SubTitleKeyLoc
        {
            get
            {
                return (string)GetValue(SubTitleKeyLocProperty);
            }
            set
            {
                SetValue(SubTitleKeyLocProperty, value);
            }
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public string SubTitle
        {
            get
            {
                return (string)GetValue(SubTitleProperty);
            }
            set
            {
                SetValue(SubTitleProperty, value);
            }
        }

        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        public string Description2
        {
            get
            {
                return (string)GetValue(Description2Property);
            }
            set
            {
                SetValue(Description2Property, value);
            }
        }

        /// <summary>
        /// Null and empty both collapse the text block so it takes no layout space. Any non-empty
        /// string, even whitespace, makes it visible.
        /// </summary>
        private static void OnDescription2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SimpleTutorialStep step = (SimpleTutorialStep)d;

            string value = (string)e.NewValue;

            if(value != null && value.Length > 0)
            {
                step.Description2TextBlock.Visibility = Visibility.Visible;
            }
            else
            {
                step.Description2TextBlock.Visibility = Visibility.Collapsed;
            }
        }
        

        public Brush Icon
        {
            get
            {
                return (Brush)GetValue(IconProperty);
            }
            set
            {
                SetValue(IconProperty, value);
            }
        }

        public double IconWidth
        {
            get
            {
                return (double)GetValue(IconWidthProperty);
            }
            set
            {
                SetValue(IconWidthProperty, value);
            }
        }

        public double IconHeight
        {
            get
            {
                return (double)GetValue(IconHeightProperty);
            }
            set
            {
                SetValue(IconHeightProperty, value);
            }
        }

        public MainWindow.ETab Tab
        {
            get
            {
                return (MainWindow.ETab)GetValue(TabProperty);
            }
            set
            {
                SetValue(TabProperty, value);
            }
        }

        /// <summary>
        /// Overrides the base auto-property so the value is stored in HighlighterIdProperty
        /// instead.
        /// </summary>
        public override string HighlighterId
        {
            get
            {
                return (string)GetValue(HighlighterIdProperty);
            }
            set
            {
                SetValue(HighlighterIdProperty, value);
            }
        }
        

        public SimpleTutorialStep()
        {
            InitializeComponent();
        }

        private TutorialStepInfo _info;
        /// <summary>
        /// The info is built once on first read, so later changes to Title, SubTitle, their keys or
        /// Tab are not reflected in it.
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

        /// <summary>
        /// Each pair is either-or. A non-null literal wins and the key is left untouched; otherwise
        /// the key is copied, even if it is also null. An empty Title still counts as non-null. For
        /// example, Title "Intro" with TitleKeyLoc "K" yields Title "Intro" and leaves TitleKeyLoc
        /// unset.
        /// </summary>
        private void BuildInfo()
        {
            _info = new TutorialStepInfo();

            if(Title != null)
            {
                _info.Title = Title;
            }
            else
            {
                _info.TitleKeyLoc = TitleKeyLoc;
            }

            if (SubTitle != null)
            {
                _info.SubTitle = SubTitle;
            }
            else
            {
                _info.SubTitleKeyLoc = SubTitleKeyLoc;
            }

            // Tab is copied as is, including its zero default when it was never set.
            _info.DedicatedTab = Tab;
        }
    }
}

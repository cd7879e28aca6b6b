/*
 * User control that edits EQ settings for the profile given by NSProfileId, a Guid dependency
 * property that can be bound.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for AdvancedEQControl.xaml
    /// </summary>
    public partial class AdvancedEQControl : UserControl
    {
		public static readonly DependencyProperty NSProfileIdProperty =
        DependencyProperty.Register("NSProfileId", typeof(Guid), typeof(AdvancedEQControl));

		public Guid NSProfileId
        {
            get { return (Guid)GetValue(NSProfileIdProperty); }
            set { SetValue(NSProfileIdProperty, value); }
        }

        public AdvancedEQControl()
        {
            InitializeComponent();
        }

		/// <summary>
		/// The OK button hides the control in place instead of closing a window.
		/// </summary>
		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			Visibility = Visibility.Collapsed;
		}
	}
}

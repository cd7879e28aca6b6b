/*
 * A control that shows one RogA through bindable dependency properties and lets its parent delete
 * it. The delete button raises DeleteRequest with this control as the sender, so a handler can
 * read RogA from it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SonicStudioMB {
    /// <summary>
    /// Logique d'interaction pour RogAUserControl.xaml
    /// </summary>
    public partial class RogAUserControl : UserControl {

        public event EventHandler DeleteRequest;

        #region Dependency Property

        public static readonly DependencyProperty RogAProperty = DependencyProperty.Register("RogA", typeof(RogA), typeof(RogAUserControl));

        public RogA RogA {
            get { return (RogA)this.GetValue(RogAProperty); }
            set { this.SetValue(RogAProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so it defaults to false until a binding or caller sets it.
        /// </summary>
        public static readonly DependencyProperty CanBeDeletedProperty = DependencyProperty.Register("CanBeDeleted", typeof(bool), typeof(RogAUserControl));

        public bool CanBeDeleted {
            get { return (bool)this.GetValue(CanBeDeletedProperty); }
            set { this.SetValue(CanBeDeletedProperty, value); }
        }

        #endregion

        public RogAUserControl() {
            InitializeComponent();
        }
        private void DeleteButton_Click(object sender, RoutedEventArgs e) {
            // Only raised when a handler is attached. Otherwise the click does nothing.
            if (this.DeleteRequest != null) DeleteRequest(this, new EventArgs());
        }
    }
}

/*
 * Lists the profiles found by an IRogAStorage. Assigning RogAStorage subscribes to its state
 * changes and refreshes the list. A refresh clears RogAList and, once storage is ready, shows a
 * loading view while Browse reports each profile through RogAFound and the end through
 * BrowseFinished. Both callbacks queue their work on the Dispatcher. Delete requests from profile
 * controls remove the item locally and then ask storage to delete it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SonicStudioMB {
    /// <summary>
    /// Logique d'interaction pour RogAListView.xaml
    /// </summary>
    public partial class RogAListView : UserControl {

        private IRogAStorage _rogaStorage;
        internal IRogAStorage RogAStorage {
            get { return _rogaStorage; }
            set { 
                _rogaStorage = value;
                _rogaStorage.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(RogAStorage_PropertyChanged);
                this.RefreshProfileList();
            } 
        }

        private RogACollection _rogaList = new RogACollection();
        public RogACollection RogAList {
            get { return this._rogaList; }
        }

        public RogAListView() {
            // Set before InitializeComponent so bindings declared in XAML resolve against this
            // control, such as RogAList.
            this.DataContext = this;
            InitializeComponent();
            // No storage is set yet at construction, so this only clears the list.
            this.RefreshProfileList();
        }

        void RogAStorage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "IsReady" || e.PropertyName == "IsConnecting") {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => this.RefreshProfileList()));
            } 
        }

        /// <summary>
        /// Replaces an entry with the same Name, found through RogA.Equals, by removing it and
        /// appending the new one, so a re-found profile moves to the end.
        /// </summary>
        public void AddRogA(RogA roga) {
            foreach (RogA a in _rogaList) {
                if (a.Equals(roga)) {
                    this._rogaList.Remove(a);
                    break;
                }
            }
            this._rogaList.Add(roga);
        }

        public void RefreshProfileList() {
            Console.WriteLine("_rogaList.clear");
            this._rogaList.Clear();

            // The list is cleared even when storage is missing or not ready, so it empties when
            // the storage disconnects.
            if (this._rogaStorage == null || !this._rogaStorage.IsReady) {
                return;
            }

            this.LoadingProfilesView.Visibility = System.Windows.Visibility.Visible;
            this._rogaStorage.Browse(this.RogAFound, this.BrowseFinished);
        }

        private void RogAFound(RogA profile) {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => {
                this.AddRogA(profile);
                Console.WriteLine("_rogaList.Count = " + this._rogaList.Count);
            }));
        }

        private void BrowseFinished(bool success) {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => this.LoadingProfilesView.Visibility = System.Windows.Visibility.Hidden)); //can only hide on the UI thread
        }

        private void DeleteRequest(object sender, EventArgs e) {
            if (sender.GetType() == typeof(RogAUserControl)) {
                RogAUserControl roga = (RogAUserControl)sender;
                // The local list is updated before storage is asked to delete. The second argument
                // to DeleteRogA is null.
                this.RogAList.Remove(roga.RogA);
                this.RogAStorage.DeleteRogA(roga.RogA, null);
            }
        }

    }
}

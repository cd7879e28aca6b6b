/*
 * An observable list of RogA profiles, so bound views update on change.
 */
using System.Collections.ObjectModel;

namespace SonicStudioMB {
    public class RogACollection : ObservableCollection<RogA> {
        public RogACollection() : base() {

        }
        
    }
}

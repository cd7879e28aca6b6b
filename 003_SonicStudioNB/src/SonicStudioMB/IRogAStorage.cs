using System;
using System.ComponentModel;

namespace SonicStudioMB {
    /// <summary>
    /// A place where presets are stored. Callbacks may come on any thread.
    /// </summary>
    internal interface IRogAStorage : INotifyPropertyChanged {
        bool IsReady { get; }

        /// <summary>
        /// Gives each stored preset to found, then calls finished with whether the browse succeeded.
        /// </summary>
        void Browse(Action<RogA> found, Action<bool> finished);

        /// <summary>
        /// Deletes a stored preset; done, which may be null, gets the result.
        /// </summary>
        void DeleteRogA(RogA rogA, Action<bool, RogA> done);
    }
}

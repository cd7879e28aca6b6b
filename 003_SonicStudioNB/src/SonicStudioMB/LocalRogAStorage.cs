using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using SonicStudioNB;

namespace SonicStudioMB {
    /// <summary>
    /// Presets stored as XML files, one per preset and named after it, in a folder of the program's data
    /// folder. Always ready.
    /// </summary>
    internal class LocalRogAStorage : IRogAStorage {
        public static readonly string StorageFolderPath = Directory.CreateDirectory(Path.Combine(AppSettings.tempFolderPath, "Profiles")).FullName;

        public event PropertyChangedEventHandler PropertyChanged {
            add { }
            remove { }
        }

        public bool IsReady {
            get { return true; }
        }

        private static string FilePath(RogA rogA) {
            return Path.Combine(StorageFolderPath, rogA.Name + ".xml");
        }

        /// <summary>
        /// Writes the preset off the UI thread, then calls done with whether it was written. An existing file
        /// is only replaced when overwrite is set.
        /// </summary>
        public void SaveRogA(RogA rogA, bool overwrite, Action<bool, RogA> done) {
            ThreadPool.QueueUserWorkItem(state => {
                bool success = false;
                try {
                    string path = FilePath(rogA);
                    if (overwrite || !File.Exists(path)) {
                        using (FileStream stream = File.Create(path)) {
                            rogA.Serialize(stream);
                        }
                        success = true;
                    }
                } catch (Exception) {
                    success = false;
                }
                if (done != null) done(success, rogA);
            });
        }

        public void Browse(Action<RogA> found, Action<bool> finished) {
            foreach (string path in Directory.GetFiles(StorageFolderPath, "*.xml")) {
                RogA rogA = new RogA();
                using (FileStream stream = File.OpenRead(path)) {
                    if (rogA.Unserialize(stream, Path.GetFileNameWithoutExtension(path))) {
                        found(rogA);
                    }
                }
            }
            finished(true);
        }

        public void DeleteRogA(RogA rogA, Action<bool, RogA> done) {
            bool success = true;
            try {
                File.Delete(FilePath(rogA));
            } catch (Exception) {
                success = false;
            }
            if (done != null) done(success, rogA);
        }
    }
}

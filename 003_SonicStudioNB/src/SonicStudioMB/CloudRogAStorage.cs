using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using FenbeTec;
using ProductInfos;
using SonicStudioNB;

namespace SonicStudioMB {
    /// <summary>
    /// Presets stored as files in one folder under the user's root folder of the cloud storage. Ready once
    /// logged in and that folder is found (or created); results come back on the client's threads.
    /// </summary>
    internal class CloudRogAStorage : IRogAStorage {
        private const string FolderName = "SonicStudio";

        private readonly Client _client = new Client(new ApplicationInfo(ProductAssemblyInfos.g_sAWSSequenceID, ProductAssemblyInfos.g_sAWSProgKey));
        private readonly Dictionary<RogA, int> _fileIds = new Dictionary<RogA, int>();
        private Client.RequestStatus _request;
        private int _folderID;
        private bool _isConnecting;
        private bool _isReady;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Logs in with the saved account when auto-login was asked for.
        /// </summary>
        public CloudRogAStorage() {
            if (AppSettings.AWS_AutoLogin && AppSettings.AWS_UserID != null) {
                this.Login(AppSettings.AWS_UserID, AppSettings.AWS_Password, true, null);
            }
        }

        public bool IsConnecting {
            get { return _isConnecting; }
            private set { _isConnecting = value; OnPropertyChanged("IsConnecting"); }
        }

        public bool IsReady {
            get { return _isReady; }
            private set { _isReady = value; OnPropertyChanged("IsReady"); }
        }

        public string UserID {
            get { return _client.UserID; }
        }

        /// <summary>
        /// Saves the account as the form asks (the password only for auto-login), logs in, then finds or
        /// creates the presets' folder. done, which may be null, gets the result.
        /// </summary>
        public void Login(string userID, string password, bool autoLogin, Action<RequestError> done) {
            AppSettings.AWS_UserID = userID;
            AppSettings.AWS_Password = autoLogin ? password : "";
            AppSettings.AWS_AutoLogin = autoLogin;

            IsConnecting = true;
            _request = _client.Login(new LoginInfo(userID, password), (error, userData) => {
                if (error.Failed()) {
                    this.LoginEnded(error, done);
                    return;
                }
                _request = _client.Find(_client.RootFolderID, FolderName, (findError, parent, name, id, findData) => {
                    if (findError.Equals(RequestError.Type.EntryDoesNotExist)) {
                        _request = _client.CreateFolder(_client.RootFolderID, FolderName, (createError, p, n, folderID, createData) => {
                            _folderID = folderID;
                            this.LoginEnded(createError, done);
                        }, null);
                        return;
                    }
                    _folderID = id;
                    this.LoginEnded(findError, done);
                }, null);
            }, null);
        }

        private void LoginEnded(RequestError error, Action<RequestError> done) {
            if (error.Failed()) {
                _client.Logout();
            }
            IsConnecting = false;
            IsReady = error.Succeeded();
            if (done != null) done(error);
        }

        /// <summary>
        /// Aborts the request that the login is waiting for; the login then ends as canceled.
        /// </summary>
        public void CancelLogin() {
            if (_request != null) {
                _request.AbortRequest();
            }
        }

        public void Logout() {
            _client.Logout();
            lock (_fileIds) {
                _fileIds.Clear();
            }
            IsReady = false;
        }

        /// <summary>
        /// Downloads each file of the folder into a preset named after the file.
        /// </summary>
        public void Browse(Action<RogA> found, Action<bool> finished) {
            _client.Browse(_folderID, (error, browsedFolderID, folders, files, userData) => {
                if (error.Failed() || files.Count == 0) {
                    finished(error.Succeeded());
                    return;
                }
                int left = files.Count;
                foreach (FenbeTec.File file in files) {
                    _client.Download(file.ID, (downloadError, fileID, fileName, stream, downloadData) => {
                        RogA rogA = new RogA();
                        if (downloadError.Succeeded() && rogA.Unserialize(stream, Path.GetFileNameWithoutExtension(fileName))) {
                            lock (_fileIds) {
                                _fileIds[rogA] = fileID;
                            }
                            found(rogA);
                        }
                        lock (_fileIds) {
                            if (--left == 0) finished(true);
                        }
                    }, null);
                }
            }, null);
        }

        public void DeleteRogA(RogA rogA, Action<bool, RogA> done) {
            int fileID;
            lock (_fileIds) {
                if (!_fileIds.TryGetValue(rogA, out fileID)) {
                    if (done != null) done(false, rogA);
                    return;
                }
            }
            _client.RemoveFiles(new int[] { fileID }, (error, fileIds, userData) => {
                if (error.Succeeded()) {
                    lock (_fileIds) {
                        _fileIds.Remove(rogA);
                    }
                }
                if (done != null) done(error.Succeeded(), rogA);
            }, null);
        }
    }
}

/*
 * Runs a single login session and the file operations that depend on it, on top of an asynchronous
 * HTTP wrapper. Login chains three requests (service gateway, token, root folder) and stores the
 * token, relay URLs and root folder ID that later calls reuse. Each public operation refuses with
 * a NotConnected status when no token is held; otherwise it starts a wrapper request and returns a
 * RequestStatus. Every step's callback repoints that RequestStatus at the request now in flight.
 * Callbacks unbox an AsynchronousData to recover the user delegate, the user data and per-call
 * internal data, and each chain ends by invoking the user delegate with the final error.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using FenbeTec.HttpRequest;

namespace FenbeTec
{
    /// <summary>
    /// The user can have only one client.
    /// When the user needs to log in with another account,
    /// just log out with the current account first,
    /// and then log in with the new account.
    /// </summary>
    public class Client : INotifyPropertyChanged
    {
        #region Public Data types

        /// <summary>
        /// Each delegate receives the final RequestError plus the caller's userData. The
        /// operation-specific arguments are zero or null when the request failed, except the echoed
        /// inputs of Find, CreateFolder, Upload and RemoveFiles.
        /// </summary>
        public delegate void ResponseDelegate(RequestError error, object userData);
        public delegate void BrowseDelegate(RequestError error, int browsedFolderID,
            List<Folder> folders, List<File> files, object userData);
        public delegate void FindDelegate(RequestError error, int browsedFolderID, string entryName,
            int foundEntryID, object userData);
        public delegate void CreateFolderDelegate(RequestError error, int parentFolderID, string folderName,
            int folderID, object userData);
        public delegate void DownloadDelegate(RequestError error,
            int fileID, string fileName, Stream stream, object userData);
        public delegate void UploadDelegate(RequestError error,
            int destFolderID, string filename, int fileID, object userData);
        public delegate void RemoveFilesDelegate(RequestError error, int[] fileIds, object userData);

        /// <summary>
        /// This object is used to cancel a request.
        /// </summary>
        public class RequestStatus
        {
            /// <summary>
            /// Leaves the inner status null; the client assigns it right after starting the wrapper
            /// request. Error, Failed, Succeeded, AbortRequest and ToString all dereference it.
            /// </summary>
            public RequestStatus()
            {
            }

            /// <summary>
            /// Builds a status that is already resolved with the given error, without any request
            /// behind it; the public operations use it to report NotConnected.
            /// </summary>
            public RequestStatus(RequestError.Type errorType)
            {
                _wrapperRequestStatus = new FenbeTec.HttpRequest.RequestStatus(errorType);
            }

            public RequestError Error
            {
                get { return _wrapperRequestStatus.Error; }
            }

            /// <summary>
            /// Test if the request does not succeed.
            /// </summary>
            public bool Failed()
            {
                return Error.Failed();
            }

            /// <summary>
            /// Test if the request succeeds.
            /// </summary>
            public bool Succeeded()
            {
                return Error.Succeeded();
            }

            /// <summary>
            /// Abort the request.
            /// </summary>
            public void AbortRequest()
            {
                _wrapperRequestStatus.AbortRequest();
            }

            /// <summary>
            /// Return the string representation of the identity.
            /// </summary>
            public override string ToString()
            {
                // The text is the hash code of the current inner status. Chained callbacks replace
                // that inner status, so the string can differ from one step of a login or upload
                // to the next.
                return Convert.ToString(_wrapperRequestStatus.GetHashCode());
            }

            /// <summary>
            /// Replaced by each callback of a chain, so AbortRequest always targets the step
            /// currently running.
            /// </summary>
            internal FenbeTec.HttpRequest.RequestStatus _wrapperRequestStatus;
        }

        /// <summary>
        /// This object serves as a container passed as an argument
        /// across different asynchronous callbacks.
        /// </summary>
        private struct AsynchronousData
        {
            /// <summary>
            /// Used by calls that need nothing echoed back; internalData stays null.
            /// </summary>
            public AsynchronousData(object d, RequestStatus status, object userDataObj)
            {
                userDelegate = d;
                reqStatus = status;
                userData = userDataObj;
                internalData = null;
            }

            public AsynchronousData(object d, RequestStatus status, object userDataObj, object internalDataObj)
            {
                userDelegate = d;
                reqStatus = status;
                userData = userDataObj;
                internalData = internalDataObj;
            }

            /// <summary>
            /// Stored untyped; each callback casts it back to the delegate type its public method
            /// stored, so pairing a callback with the wrong operation would raise
            /// InvalidCastException.
            /// </summary>
            public object userDelegate;

            /// <summary>
            /// A reference shared by every step of a chain. Because AsynchronousData is a struct,
            /// unboxing gives a copy, but writes through this reference still reach the caller's
            /// RequestStatus object.
            /// </summary>
            public RequestStatus reqStatus;

            /// <summary>
            /// This field should be used by internal purposes.
            /// </summary>
            public object internalData;

            /// <summary>
            /// This field should not be used in this class.
            /// </summary>
            public object userData;
        }

        /// <summary>
        /// Echoes the searched folder and name back to FindDelegate, whether or not the entry was
        /// found.
        /// </summary>
        private struct FindInternalData
        {
            public FindInternalData(int folderID, string name)
            {
                parentFolderID = folderID;
                entryName = name;
            }
            public int parentFolderID;
            public string entryName;
        }

        private struct CreateFolderInternalData
        {
            public CreateFolderInternalData(int folderID, string name)
            {
                parentFolderID = folderID;
                folderName = name;
            }
            public int parentFolderID;
            public string folderName;
        }

        private struct DownloadInternalData
        {
            public DownloadInternalData(int fID)
            {
                fileID = fID;
            }
            public int fileID;
        }

        /// <summary>
        /// A class rather than a struct so the two upload stages can extend it.
        /// FinishUpload_Returned reads only these base fields.
        /// </summary>
        private class UploadInternalData
        {
            public UploadInternalData(int folderID, string name)
            {
                destFolderID = folderID;
                fileName = name;
            }
            public int destFolderID;
            public string fileName;
        }

        /// <summary>
        /// Carries the caller's stream from InitUpload to PerformUpload.
        /// </summary>
        private class InitUploadInternalData : UploadInternalData
        {
            public InitUploadInternalData(int folderID, string name, Stream s)
                : base(folderID, name)
            {
                stream = s;
            }

            public Stream stream;
        }

        /// <summary>
        /// Carries the transaction ID and checksum returned by InitUpload through to the
        /// FinishUpload request.
        /// </summary>
        private class PerformUploadInternalData : UploadInternalData
        {
            public PerformUploadInternalData(int folderID, string name, string transID, string checksum)
                : base(folderID, name)
            {
                transactionID = transID;
                lastChecksum = checksum;
            }

            public string transactionID;
            public string lastChecksum;
        }

        private struct RemoveFilesInternalData
        {
            public RemoveFilesInternalData(int[] fIds)
            {               
                fileIds = fIds;
            }

            public int[] fileIds;
        }

        #endregion Public Data types

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event synchronously on whichever thread calls it, which for login and logout
        /// is the thread running the callback or Logout.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Depends only on the token. It becomes true as soon as AcquireToken succeeds, before the
        /// root folder request has finished, and false again if that request fails.
        /// </summary>
        public bool Connected
        {
            get { return _token != null; }
        }

        public string UserID
        {
            get
            {
                // _loginInfo is stored at the start of Login, so this reports the user being
                // logged in even before the login chain succeeds, and "---" once state is cleared.
                return _loginInfo == null ? "---" : _loginInfo.userID;
            }
        }

        /// <summary>
        /// Zero whenever no session is established, because ClearLoginInfo resets it.
        /// </summary>
        public int RootFolderID
        {
            get { return _rootFolderID; }
        }

        #endregion Public Properties

        #region Public Functions

        /// <summary>
        /// Every request the client makes goes through this one wrapper, which holds the
        /// application credentials.
        /// </summary>
        public Client(ApplicationInfo appInfo) 
        {
            _wrapper = new HttpRequest.Wrapper(appInfo);            
        }

        /// <summary>
        /// Step one of the login chain: request the service gateway, then
        /// RequestServiceGateway_Returned continues to AcquireToken and GetRootFolder. Existing
        /// state is dropped first without raising PropertyChanged. Any failure along the way clears
        /// the state and passes the error to del.
        /// </summary>
        public RequestStatus Login(LoginInfo loginInfo, ResponseDelegate del, object userData)
        {
            // Done in order to actually log out.            
            ClearLoginInfo();

            // Must be set before the chain starts: the later steps read this field rather than the
            // loginInfo argument.
            _loginInfo = loginInfo;

            var status = new RequestStatus();
            var wrapperStatus = _wrapper.RequestServiceGateway(
                loginInfo, RequestServiceGateway_Returned,
                new AsynchronousData(del, status, userData));
            status._wrapperRequestStatus = wrapperStatus;

            return status;
        }

        /// <summary>
        /// Passes the gateway URL from the first response into the token request, forwarding the
        /// same boxed asynchronousData so the delegate and user data travel unchanged.
        /// </summary>
        private void RequestServiceGateway_Returned(RequestServiceGateway_Response res, object asynchronousData)
        {
            var data = (AsynchronousData)asynchronousData;
            if (res.Failed())
            {
                ClearLoginInfo();
                var del = (ResponseDelegate)data.userDelegate;
                del(res.Error, data.userData);

            }
            else
            {
                var status = _wrapper.AcquireToken(
                _loginInfo, res.serviceGatewayUrl, AcquireToken_Returned, asynchronousData);
                data.reqStatus._wrapperRequestStatus = status;
            }
        }
                
        /// <summary>
        /// On success, stores the token and all three relay URLs before asking for the root folder
        /// over the info relay.
        /// </summary>
        private void AcquireToken_Returned(AcquireToken_Response res, object asynchronousData)
        {           
            var data = (AsynchronousData)asynchronousData;
            if (res.Failed())
            {
                ClearLoginInfo();
                var del = (ResponseDelegate)data.userDelegate;
                del(res.Error, data.userData);
            }
            else
            {
                // Setting the token here is what makes Connected true for the rest of the chain.
                _token = res.token;
                _infoRelayURL = res.infoRelayURL;
                _webRelayURL = res.webRelayURL;
                _jobRelayURL = res.jobRelayURL;
                
                // Acquire the root folder.
                var status = _wrapper.GetRootFolder(
                    _loginInfo, _token, _infoRelayURL,
                    GetRootFolder_Returned, asynchronousData);
                data.reqStatus._wrapperRequestStatus = status;                
            }
        }

        /// <summary>
        /// Final login step. Only success raises PropertyChanged, for all three properties. A
        /// failure clears the state silently and reports the error.
        /// </summary>
        private void GetRootFolder_Returned(GetRootFolder_Response res, object asynchronousData)
        {
            var data = (AsynchronousData)asynchronousData;
            var del = (ResponseDelegate)data.userDelegate;

            // Don't need to hold the lock beause setting the property can be done atomically.
            if (res.Failed())
            {
                ClearLoginInfo();
                del(res.Error, data.userData);
            }
            else
            {
                _rootFolderID = res.rootFolderID;

                OnPropertyChanged("Connected");
                OnPropertyChanged("UserID");
                OnPropertyChanged("RootFolderID");

                del(res.Error, data.userData);
            }            
        }

        /// <summary>
        /// Raises change notifications for Connected and UserID only, although ClearLoginInfo also
        /// resets RootFolderID to 0.
        /// </summary>
        public void Logout()
        {            
            ClearLoginInfo();

            OnPropertyChanged("Connected");
            OnPropertyChanged("UserID");
        }

        /// <summary>
        /// Set login info to empty.
        /// This function should be called internally only,
        /// in order that we can reason the status of the communication.
        /// </summary>        
        private void ClearLoginInfo()
        {
            _loginInfo = null;
            _token = null;
            _infoRelayURL = null;
            _webRelayURL = null;
            _jobRelayURL = null;
            // Zero serves as the no-session value that RootFolderID reports.
            _rootFolderID = 0;
        }

        /// <summary>
        /// Lists a folder over the info relay. The result arrives in BrowseFolder_Returned.
        /// </summary>
        public RequestStatus Browse(int folderID, BrowseDelegate del, object userData)
        {
            if (!Connected)
            {
                return new RequestStatus(RequestError.Type.NotConnected);
            }

            var status = new RequestStatus();
            var wrapperStatus = _wrapper.BrowseFolder(
                _loginInfo, _token, _infoRelayURL, folderID,
                BrowseFolder_Returned, new AsynchronousData(del, status, userData));
            status._wrapperRequestStatus = wrapperStatus;
            return status;
        }

        private void BrowseFolder_Returned(BrowseFolder_Response res, object asynchronousData)
        {            
            var data = (AsynchronousData)asynchronousData;
            var del = (BrowseDelegate)data.userDelegate;
            // Defaults passed on failure: folder ID 0 and null lists, even though the response
            // object may hold empty lists.
            int browsedFolderID = 0;
            List<Folder> folders = null;
            List<File> files = null;

            if (res.Succeeded())
            {
                browsedFolderID = res.BrowsedFolderID;
                folders = res.folders;
                files = res.files;
            }
            del(res.Error, browsedFolderID, folders, files, data.userData);
        }

        /// <summary>
        /// Looks up an entry by name inside a folder. The folder ID and name are also kept as
        /// internal data so Find_Returned can echo them back.
        /// </summary>
        public RequestStatus Find(int parentFolderID, string entryName,
            FindDelegate del, object userData)
        {
            if (!Connected)
            {
                return new RequestStatus(RequestError.Type.NotConnected);
            }

            var status = new RequestStatus();
            var wrapperStatus = _wrapper.FindEntry(
                _loginInfo, _token, _infoRelayURL, parentFolderID, entryName,
                Find_Returned, new AsynchronousData(del, status, userData,
                    new FindInternalData(parentFolderID, entryName)));
            status._wrapperRequestStatus = wrapperStatus;
            return status;
        }

        private void Find_Returned(FindEntry_Response res, object asynchronousData)
        {
            var data = (AsynchronousData)asynchronousData;
            var del = (FindDelegate)data.userDelegate;
            var internalData = (FindInternalData)data.internalData;
            // Stays 0 unless the response succeeded.
            int foundEntryID = 0;
            if (res.Succeeded())
            {
                foundEntryID = res.entryID;
            }
            del(res.Error, internalData.parentFolderID, internalData.entryName,
                foundEntryID, data.userData);
        }

        /// <summary>
        /// Creates a folder over the info relay, keeping the parent ID and name so they can be
        /// echoed to the delegate.
        /// </summary>
        public RequestStatus CreateFolder(int parentFolderID,
            string folderName, CreateFolderDelegate del, object userData)
        {
            if (!Connected)
            {
                return new RequestStatus(RequestError.Type.NotConnected);
            }

            var status = new RequestStatus();
            var wrapperStatus= _wrapper.CreateFolder(
                _loginInfo, _token, _infoRelayURL, parentFolderID,
                folderName, CreateFolder_Returned,
                new AsynchronousData(del, status, userData,
                    new CreateFolderInternalData(parentFolderID, folderName)));
            status._wrapperRequestStatus = wrapperStatus;
            return status;
        }

        private void CreateFolder_Returned(CreateFolder_Response res, object asynchronousData)
        {           
            var data = (AsynchronousData)asynchronousData;
            var del = (CreateFolderDelegate)data.userDelegate;
            var internalData = (CreateFolderInternalData)data.internalData;
            // The new folder's ID on success, otherwise 0.
            int folderID = 0;
            if (res.Succeeded())
            {
                folderID = res.folderID;
            }
            del(res.Error, internalData.parentFolderID, internalData.folderName,
                folderID, data.userData);
        }

        /// <summary>
        /// Downloads over the web relay using only the token; login info is not sent.
        /// </summary>
        public RequestStatus Download(int fileID, DownloadDelegate del, object userData)
        {
            if (!Connected)
            {
                return new RequestStatus(RequestError.Type.NotConnected);
            }

            var status = new RequestStatus();
            var wrapperStatus = _wrapper.Download(
                _webRelayURL, _token, fileID, Download_Returned,
                new AsynchronousData(del, status, userData, new DownloadInternalData(fileID)));
            status._wrapperRequestStatus = wrapperStatus;
            return status;
        }

        private void Download_Returned(Download_Response res, object asynchronousData)
        {
            var data = (AsynchronousData)asynchronousData;
            var del = (DownloadDelegate)data.userDelegate;
            var internalData = (DownloadInternalData)data.internalData;
            // On failure the delegate gets fileID 0, a null name and a null stream, even though
            // the requested ID is known.
            int fileID = 0;
            string fileName = null;
            Stream stream = null;
            if (res.Succeeded())
            {                
                fileID = internalData.fileID;
                fileName = res.fileName;
                stream = res.DownloadStream;
            }
            del(res.Error, fileID, fileName, stream, data.userData);
        }

        /// <summary>
        /// Upload runs as three chained requests: InitUpload reserves a transaction, PerformUpload
        /// sends the stream, and FinishUpload completes it using the checksum from init. One
        /// RequestStatus follows all three.
        /// </summary>
        public RequestStatus Upload(Stream uploadStream, string fileName,
            int destFolderID, int overwriteFileID, UploadDelegate del, object userData)
        {
            if (!Connected)
            {
                return new RequestStatus(RequestError.Type.NotConnected);
            }

            var status = new RequestStatus();
            // The stream's Length is read here and narrowed to int, so the stream must report a
            // length; on .NET a stream that cannot seek throws NotSupportedException.
            var wrapperStatus = _wrapper.InitUpload(
                _webRelayURL, _token, destFolderID, fileName, (int)uploadStream.Length,
                overwriteFileID, InitUpload_Returned,
                new AsynchronousData(del, status, userData,
                    new InitUploadInternalData(destFolderID, fileName, uploadStream)));
            status._wrapperRequestStatus = wrapperStatus;
            return status;
        }

        private void InitUpload_Returned(InitUpload_Response res, object asynchronousData)
        {            
            var data = (AsynchronousData)asynchronousData;
            var del = (UploadDelegate)data.userDelegate;
            var internalData = (InitUploadInternalData)data.internalData;
            if (res.Failed())
            {               
                del(res.Error, internalData.destFolderID, internalData.fileName, 0, data.userData);
            }
            else
            {
                string transactionID = res.transactionID;
                string lastChecksum = res.lastChecksum;
                Stream stream = internalData.stream;
                // Builds a fresh AsynchronousData but reuses reqStatus, so the status returned by
                // Upload keeps tracking the transfer.
                var status = _wrapper.PerformUpload(
                    _webRelayURL, _token, transactionID, stream,
                    PerformUpload_Returned, new AsynchronousData(
                        del, data.reqStatus, data.userData,
                        new PerformUploadInternalData(internalData.destFolderID,
                            internalData.fileName, transactionID, lastChecksum)));
                data.reqStatus._wrapperRequestStatus = status;
            }
        }

        private void PerformUpload_Returned(PerformUpload_Response res, object asynchronousData)
        {
            var data = (AsynchronousData)asynchronousData;
            var del = (UploadDelegate)data.userDelegate;
            var internalData = (PerformUploadInternalData)data.internalData;
            // A failed transfer is reported with file ID 0, and the check below then ends the
            // chain.
            if (res.Failed())
            {               
                del(res.Error, internalData.destFolderID, internalData.fileName, 0, data.userData);
            }

            string transactionID = internalData.transactionID;
            string lastChecksum = internalData.lastChecksum;
            if (res.Failed())
            {
                return;
            }

            // Sends the checksum that InitUpload returned, not one computed from the stream.
            var status = _wrapper.FinishUpload(_webRelayURL, _token, transactionID, lastChecksum, FinishUpload_Returned,
                new AsynchronousData(del, data.reqStatus, data.userData,
                    new UploadInternalData(internalData.destFolderID, internalData.fileName)));
            data.reqStatus._wrapperRequestStatus = status;
        }

        private void FinishUpload_Returned(FinishUpload_Response res, object asynchronousData)
        {           
            var data = (AsynchronousData)asynchronousData;
            var del = (UploadDelegate)data.userDelegate;
            var internalData = (UploadInternalData)data.internalData;
            // The ID assigned to the uploaded file on success, otherwise 0.
            int fileID = 0;
            if (res.Succeeded())
            {
                fileID = res.fileID;
            }
            del(res.Error, internalData.destFolderID, internalData.fileName, fileID, data.userData);
        }

        /// <summary>
        /// Removes several files in one request over the info relay. The ID array is kept so the
        /// callback can hand it back.
        /// </summary>
        public RequestStatus RemoveFiles(int[] fileIds, RemoveFilesDelegate del,
            object userData)
        {
            if (!Connected)
            {
                return new RequestStatus(RequestError.Type.NotConnected);
            }

            var status = new RequestStatus();
            var wrapperStatus = _wrapper.RemoveFiles(
                _loginInfo, _token, _infoRelayURL, fileIds, RemoveFiles_Returned,
                new AsynchronousData(del, status, userData, new RemoveFilesInternalData(fileIds)));           
            status._wrapperRequestStatus = wrapperStatus;
            return status;
        }

        private void RemoveFiles_Returned(RemoveFiles_Response res, object asynchronousData)
        {
            var data = (AsynchronousData)asynchronousData;
            var del = (RemoveFilesDelegate)data.userDelegate;
            var internalData = (RemoveFilesInternalData)data.internalData;
            // The delegate receives the same array instance that was passed in, whatever the
            // outcome.
            del(res.Error, internalData.fileIds, data.userData);
        }

        #endregion Public Functions

        #region Private Fields

        /// <summary>
        /// Built once in the constructor and never replaced, so Login after Logout reuses the same
        /// wrapper.
        /// </summary>
        private FenbeTec.HttpRequest.Wrapper _wrapper;
        private LoginInfo _loginInfo;
        /// <summary>
        /// Non-null exactly while a session is established; Connected and every public operation
        /// test it.
        /// </summary>
        private string _token;        
        /// <summary>
        /// Base URL for browse, find, create-folder, remove and root-folder requests.
        /// </summary>
        private string _infoRelayURL;
        /// <summary>
        /// Base URL for download and the three upload stages.
        /// </summary>
        private string _webRelayURL;
        /// <summary>
        /// Set when the token is acquired and cleared by ClearLoginInfo along with the other relay
        /// URLs.
        /// </summary>
        private string _jobRelayURL;
        private int _rootFolderID;

        #endregion Private Fields
    }
}

/*
 * Offers one method per server call; each creates the matching builder and starts the request
 * through BuildAndStartRequest. Every call returns at once with a RequestStatus, and the server's
 * answer arrives later through the delegate given, together with the caller's userData. The
 * ApplicationInfo passed to the constructor goes to every builder except the download one, which
 * needs only the relay URL, token and file ID.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.IO;

    //---------------------------------------------------------------------------------
    // A wrapper class that supplies wrappings of the basic web file system request
    //---------------------------------------------------------------------------------
    internal class Wrapper
    {
        // constructor
        public Wrapper (ApplicationInfo appInfo)
        {
            // Stored once and shared by every request this wrapper builds.
            _appInfo = appInfo;
        }

        //-----------------------------------------------------------------------------
        // Builds an http request and sends it
        //-----------------------------------------------------------------------------
        RequestStatus BuildAndStartRequest(Builder requestBuilder)
        {
            // Build the data parameter for the request using the server specific request builder
            RequestHandlerBase requestHandler = requestBuilder.Create();

            // Create the object that tracks the status of the request
            RequestStatus requestStatus = new RequestStatus();

            // Check for failed request (one that created a null request)
            if (requestHandler == null)
            {
                // A null handler from the builder is reported as WrongLoginInformation, and no
                // request is started.
                requestStatus.Error = new RequestError(RequestError.Type.WrongLoginInformation);
                // request stays null, so AbortRequest on this status does nothing.
                return requestStatus;
            }

            // Send the server request via the created request handler
            requestHandler.Start();

            // Track the status of the request
            requestStatus.request = requestHandler.request;

            // return the request status to the user
            requestStatus.Error = new RequestError(RequestError.Type.NoError);
            // NoError here only means the request was started; its result comes through the
            // delegate, possibly before this method returns, and request is assigned only after
            // Start.
            return requestStatus;
        }

        //-----------------------------------------------------------------------------
        // User initialized interface
        //-----------------------------------------------------------------------------
        internal RequestStatus RequestServiceGateway(LoginInfo loginInfo,
            ResponseDelegate<RequestServiceGateway_Response> del, object userData)
        {
            // create the request
            Builder builder = new RequestServiceGateway_Builder(_appInfo, loginInfo, del, userData);

            // send it off
            return BuildAndStartRequest(builder);
        }

        /// <summary>
        /// Same pattern as the other calls: build the matching builder, then start it.
        /// </summary>
        internal RequestStatus AcquireToken(LoginInfo loginInfo, string serviceGatewayURL,
            ResponseDelegate<AcquireToken_Response> del, object userData)
        {
            Builder builder = new AcquireToken_Builder(_appInfo, loginInfo, serviceGatewayURL, del, userData);
            return BuildAndStartRequest(builder);
        }

        internal RequestStatus GetRootFolder(LoginInfo loginInfo, string token, string infoRelayURL,
            ResponseDelegate<GetRootFolder_Response> del, object userData)
        {
            Builder builder = new GetRootFolder_Builder(_appInfo, loginInfo, token, infoRelayURL, del, userData);
            return BuildAndStartRequest(builder);
        }

        internal RequestStatus BrowseFolder (LoginInfo loginInfo, string token, string infoRelayURL, int folderID,
            ResponseDelegate<BrowseFolder_Response> del, object userData)
        {
            Builder builder = new BrowseFolder_Builder(_appInfo, loginInfo, token, infoRelayURL, folderID, del, userData);
            return BuildAndStartRequest(builder);
        }

        internal RequestStatus FindEntry(LoginInfo loginInfo, string token, string infoRelayURL, 
            int parentFolderID, string entryName, ResponseDelegate<FindEntry_Response> del, object userData)
        {
            Builder builder = new FindEntry_Builder(_appInfo, loginInfo, token, infoRelayURL, parentFolderID, entryName, del, userData);
            return BuildAndStartRequest(builder);
        }

        internal RequestStatus CreateFolder (LoginInfo loginInfo, string token, string infoRelayURL,
            int parentFolderID, string folderName, ResponseDelegate<CreateFolder_Response> del, object userData)
        {
            Builder builder = new CreateFolder_Builder(_appInfo, loginInfo, token, infoRelayURL, parentFolderID, folderName, del, userData);
            return BuildAndStartRequest(builder);
        }

        /// <summary>
        /// Download is the only call made without _appInfo.
        /// </summary>
        internal RequestStatus Download (string webRelayURL, string token, int fileID,
            ResponseDelegate<Download_Response> del, object userData)
        {
            Builder builder = new Download_Builder(webRelayURL, token, fileID, del, userData);
            return BuildAndStartRequest(builder);
        }

        /// <summary>
        /// fileSize is an int, so the size sent in the fs parameter cannot exceed Int32.MaxValue.
        /// </summary>
        internal RequestStatus InitUpload(string webRelayURL, string token, int destFolderID, string fileName, int fileSize, int overwriteFileID,
            ResponseDelegate<InitUpload_Response> del, object userData)
        {
            Builder builder = new InitUpload_Builder(_appInfo, token, webRelayURL, destFolderID, fileName, fileSize, overwriteFileID, del, userData);
            return BuildAndStartRequest(builder);
        }

        /// <summary>
        /// The stream is passed on as is and is read only when the builder makes the POST body.
        /// </summary>
        internal RequestStatus PerformUpload(string webRelayURL, string token, string transactionID, Stream streamToUpload, 
            ResponseDelegate<PerformUpload_Response> del, Object userData)
        {
            Builder builder = new PerformUpload_Builder(_appInfo, token, webRelayURL, transactionID, streamToUpload, del, userData);
            return BuildAndStartRequest(builder);
        }

        /// <summary>
        /// lastChecksum may be null, in which case the lsg parameter is left out of the URL.
        /// </summary>
        internal RequestStatus FinishUpload(string webRelayURL, string token, string transactionID, string lastChecksum, 
            ResponseDelegate<FinishUpload_Response> del, Object userData)
        {
            Builder builder = new FinishUpload_Builder(_appInfo, token, webRelayURL, transactionID, lastChecksum, del, userData);
            return BuildAndStartRequest(builder);
        }

        /// <summary>
        /// All IDs go in one request; an empty array still sends one with an empty id list.
        /// </summary>
        internal RequestStatus RemoveFiles(LoginInfo loginInfo, string token, string infoRelayURL, int [] fileIds,
            ResponseDelegate<RemoveFiles_Response> del, object userData)
        {
            Builder builder = new RemoveFiles_Builder(_appInfo, loginInfo, token, infoRelayURL, fileIds, del, userData);
            return BuildAndStartRequest (builder);
        }

        //-----------------------------------------------------------------------------
        // private member variables
        private ApplicationInfo _appInfo;
    }
}

/*
 * Runs one HTTP request asynchronously through the WebRequest Begin/End pattern and reports the
 * outcome through SendResponse. Start picks the path: a POST with data first gets the request
 * stream, writes the bytes and closes it, then asks for the response, while anything else asks for
 * the response at once. Each Begin call passes the handler itself as the async state, and the
 * static callbacks cast it back to continue on that instance. A canceled request is mapped to
 * RequestCanceled and other WebException failures to ConnectionError, while a received response
 * goes to the subclass, which builds the result.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.IO;
    using System.Net;

    //---------------------------------------------------------------------------------
    //    The base handler for an HTTP request
    //
    //    This class holds all necessary data to begin an asynchronous HTTP
    //    request, including the "beginXXX" callback functions and writing
    //    the POST request data.
    //
    //    To start an asynchronous request use Start.
    //---------------------------------------------------------------------------------
    internal abstract class RequestHandlerBase
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// The web request
        /// </summary>
        public WebRequest request { get { return _request; } }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// constructor for a GET request (no post data)
        /// </summary>
        public RequestHandlerBase(WebRequest req)
        {
            // No POST data, so Start goes straight to the response.
            _request = req;
            _postData = null;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// constructor for a POST request (including post data)
        /// </summary>
        public RequestHandlerBase(WebRequest req, byte[] postData)
        {
            // The array is kept as given and written out later in HandlePostStream.
            _request = req;
            _postData = postData;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Starts the web request.
        /// The difference between POST and GET is whether we have POST data to send or not
        /// </summary>
        public void Start()
        {
            // Both conditions matter: a POST with null data skips the stream step, and data given
            // to a non-POST request is never written.
            if (_request.Method == "POST" && _postData != null)
                AskForPostStream();
            else
                AskForResponse();
        }


        //-----------------------------------------------------------------------------
        /// <summary>
        /// Asynchronously ask for the post stream
        /// </summary>
        protected void AskForPostStream()
        {
            // Passing this as the state is what lets the static callback find the handler again.
            _request.BeginGetRequestStream(new AsyncCallback(AskForPostStream_Callback), this);
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Call for response
        /// Finished asking for post stream. Handle post stream when becomes available
        /// </summary>
        private static void AskForPostStream_Callback(IAsyncResult asynchronousResult)
        {
            // The cast holds because AskForPostStream passes the handler as the state.
            RequestHandlerBase requestHandler = (RequestHandlerBase)asynchronousResult.AsyncState;
            requestHandler.ReceivePostStream(asynchronousResult);
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Handle post stream - write the post data to the stream and close it
        /// </summary>
        private void ReceivePostStream(IAsyncResult asynchronousResult)
        {
            // The response is requested only after the body has been written and its stream
            // disposed; exceptions thrown by BeginGetResponse inside AskForResponse are also
            // caught by the blocks below.
            try
            {
                // End the operation, write the post data and close the stream, even when the write fails
                using (Stream postStream = _request.EndGetRequestStream(asynchronousResult))
                    HandlePostStream(postStream);

                // Start asking for response
                AskForResponse();
            }
            catch (WebException e)
            {
                // If the request was canceled, report it as such.
                // Otherwise, just about anything else means that the connection has broken.
                if (e.Status == WebExceptionStatus.RequestCanceled)
                    SendResponse(RequestError.Type.RequestCanceled);
                else
                    SendResponse(RequestError.Type.ConnectionError);
            }
            catch (IOException)
            {
                // the connection broke while the post data was written
                SendResponse(RequestError.Type.ConnectionError);
            }
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Write the post data to the post stream
        /// </summary>
        private void HandlePostStream(Stream postStream)
        {
            // Start already ensures data is present on this path; the check keeps a null array
            // from throwing.
            if (_postData == null) return;
            // Writes all bytes in one call; a failure raises IOException or WebException, which
            // ReceivePostStream catches after the using block has closed the stream.
            postStream.Write(_postData, 0, _postData.Length);
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Asynchronously ask for response
        /// </summary>
        private void AskForResponse()
        {
            // Same state passing as in AskForPostStream; the callback may run on another thread.
            _request.BeginGetResponse(new AsyncCallback (AskForResponse_Callback), this);
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Handle response
        /// Finished asking for response - the request is now done.
        /// </summary>
        private static void AskForResponse_Callback(IAsyncResult asynchronousResult)
        {
            // Recovers the handler that AskForResponse passed as the state.
            RequestHandlerBase requestHandler = (RequestHandlerBase)asynchronousResult.AsyncState;
            requestHandler.ReceiveResponse(asynchronousResult);
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Receive the response - end the operation and handle the response
        /// </summary>
        private void ReceiveResponse(IAsyncResult asynchronousResult)
        {
            // Only WebException is caught here; on success the WebResponse goes to the subclass,
            // which decides how to use it.
            try
            {
                // End the operation
                WebResponse response = _request.EndGetResponse(asynchronousResult);

                // Handle the response
                HandleResponse(response);
            }
            catch (WebException e)
            {
                // An error status (404, 500...) comes with a response: close it to free the connection
                if (e.Response != null)
                    e.Response.Close();

                // If the request was canceled, report it as such.
                // Otherwise, just about anything else means that the connection has broken.
                if (e.Status == WebExceptionStatus.RequestCanceled)
                    SendResponse(RequestError.Type.RequestCanceled);
                else
                    SendResponse(RequestError.Type.ConnectionError);
            }
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Handles response: Send a response back to the user
        /// </summary>
        private void HandleResponse (WebResponse response)
        {
            // The single point where a received response passes from the async flow to the
            // subclass.
            SendResponse(response);
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Sends a proper response according to the server response
        /// </summary>
        protected abstract void SendResponse (WebResponse response);

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Sends an error response
        /// </summary>
        protected abstract void SendResponse(RequestError.Type errorType);

        //-----------------------------------------------------------------------------
        // private member variables
        protected WebRequest _request;
        /// <summary>
        /// Null for GET requests and for POSTs built without a body; both fields are protected so
        /// subclasses can read them.
        /// </summary>
        protected byte[] _postData;
    }
}

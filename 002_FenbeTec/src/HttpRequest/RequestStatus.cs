/*
 * Gives the caller a handle on a request once it has been started: the error set at start time and
 * the WebRequest to abort. Wrapper creates one for each call and fills in both fields.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.Net;

    //---------------------------------------------------------------------------------
    // Tracks the status of an asynchronous request to the file server.
    // This is the interface through which to:
    //    1. Check the error state of the request
    //    2. Abort an asynchronous request
    //---------------------------------------------------------------------------------
    internal class RequestStatus
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Initial Construction - mark the error as unattempted
        /// </summary>
        public RequestStatus()
        {
            Error = new RequestError();
            // Null until Wrapper assigns the started request, so AbortRequest does nothing before
            // then.
            request = null;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Construction with a given error type
        /// </summary>
        public RequestStatus(RequestError.Type errorType)
        {
            // request stays null here, so AbortRequest on such a status does nothing.
            Error = new RequestError(errorType);
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Abort the request, if there is one
        /// </summary>
        public void AbortRequest()
        {
            // Skips statuses that never got a request, such as one whose builder returned no
            // handler.
            if (request == null)
            {
                return;
            }
            // WebRequest.Abort cancels the pending operation, and the handler then reports
            // RequestCanceled to the delegate.
            request.Abort();
        }

        //-----------------------------------------------------------------------------
        // public member variables
        public RequestError Error;
        /// <summary>
        /// Public and writable; Wrapper sets both fields directly.
        /// </summary>
        public WebRequest request;
    }
}

/*
 * Connects the asynchronous request flow of RequestHandlerBase to a typed response and the
 * caller's delegate. However a request ends, one of the two SendResponse overrides creates a fresh
 * T, either sets its error or lets it parse the web response, and then calls the delegate once
 * with that object and the caller's userData.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.Net;

    //---------------------------------------------------------------------------------
    /// <summary>
    /// A generic version of the HTTP request handler
    /// </summary>
    /// <typeparam name="T">
    /// The type of the response from the server
    /// </typeparam>
    //---------------------------------------------------------------------------------
    internal class RequestHandler<T> : RequestHandlerBase
        where T : Response, new()
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor for a GET request
        /// </summary>
        public RequestHandler (WebRequest req, Object userData, ResponseDelegate<T> del)
            : base (req)
        {
            // userData is never read here, only passed back to the delegate.
            _delegate = del;
            _userData = userData;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor for a POST request
        /// </summary>
        public RequestHandler (WebRequest req, byte[] postData, Object userData, ResponseDelegate<T> del)
            : base(req, postData)
        {
            _delegate = del;
            _userData = userData;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Send a response back to the user
        /// </summary>
        protected override void SendResponse (RequestError.Type errorType)
        {
            // The new() constraint allows building an empty response; only its Error is set, so
            // its data properties keep their default values.
            T response = new T();
            response.Error = new RequestError(errorType);
            // Runs on the thread that completed the asynchronous step, not the one that called
            // Start.
            _delegate (response, _userData);
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Sends a proper response according to the server response
        /// </summary>
        protected override void SendResponse (WebResponse webResponse)
        {
            T response = new T();
            // A null web response is reported as UnknownError instead of being passed to Init.
            if (webResponse == null)
                response.Error = new RequestError(RequestError.Type.UnknownError);
            else
                response.Init(webResponse);
            _delegate (response, _userData);
        }

        //-----------------------------------------------------------------------------
        // private member variables
        private ResponseDelegate<T> _delegate;
        private Object _userData;
    }
}

/*
 * Base for parsed server replies. A subclass fills in the error from a WebResponse, and callers
 * test Failed or Succeeded, which both read that error.
 */
using System.Net;

namespace FenbeTec.HttpRequest
{
    abstract class Response
    {
        /// <summary>
        /// Create an instance from a WebResponse instance.
        /// This function is internally called only.
        /// </summary>
        public abstract void Init(WebResponse webResponse);

        public RequestError Error
        {
            get { return _error; }            
            set { _error = value; }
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
        /// Initialized here, so Error is non-null before any Init runs.
        /// </summary>
        protected RequestError _error = new RequestError();
    }   
}

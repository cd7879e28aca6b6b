/*
 * Sends a file's bytes into an upload transaction identified by a transaction ID.
 * PerformUpload_Builder names the transaction, token and application sequence ID in the query
 * string and gives its base class the whole stream as a byte array for the POST body.
 * PerformUpload_Response.Init only checks the status in a resumebinaryupload reply, since the
 * reply carries no other data. Parse failures become UnknownError.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.Xml;

    //---------------------------------------------------------------------------------
    /// <summary>
    /// The response to a "perform upload" request
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class PerformUpload_Response : XmlResponse
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Initialize the output data from an XML response string
        /// </summary>
        public override void Init (string strData)
        {
            // try to parse server return XML
            try
            {
                // initialize XML doc with response XML data
                XmlDocument doc = new XmlDocument();
                // Empty or malformed text throws here, and a different root makes Item(0) null on
                // the next line; the catch covers both.
                doc.LoadXml(strData);

                // get data nodes
                XmlNodeList nodeList = doc.SelectNodes("resumebinaryupload");

                // read status
                int status = Convert.ToInt32(nodeList.Item(0).SelectNodes("status").Item(0).InnerText);

                // set error state
                _error = new RequestError(status);
                // Nothing follows the status, so returning here and falling through end the same
                // way.
                if (_error.Failed()) return;
            }
            catch
            {
                // Also catches a missing or non-numeric status.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }
    }

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Creates the web request to perform upload
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class PerformUpload_Builder : PostRequestBuilder<PerformUpload_Response>
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor to initialize data
        /// </summary>
        public PerformUpload_Builder (
            ApplicationInfo appInfo,
            string token, string webRelayURL, string transactionID, System.IO.Stream streamToUpload,
            ResponseDelegate<PerformUpload_Response> userDelegate, Object userData)
            : base (appInfo, userDelegate, userData)
        {
            // The stream is kept, not copied, and is read only when CreateData runs, so it has to
            // stay open until then.
            _token = token;
            _webRelayURL = webRelayURL;
            _transactionID = transactionID;
            _stream = streamToUpload;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the URL to which to send the POST web request
        /// </summary>
        protected override string CreateUrl ()
        {
            // build the URL
            string url = _webRelayURL + "/webrelay/resumebinaryupload/";
            // Token and transaction ID are appended without encoding.
            url += "?tk=" + _token;
            url += "&tx=" + _transactionID;
            url += "&dis=" + _appInfo.sequenceID;

            // return the result
            return url;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the binary data to upload
        /// </summary>
        protected override byte[] CreateData ()
        {
            // read the whole stream from its start; a read may return fewer bytes than asked
            byte[] buffer = new byte[_stream.Length];
            // Rewinds first, so the whole stream is sent whatever its position was; afterwards it
            // is left where reading stopped.
            _stream.Position = 0;
            int offset = 0, count;
            // Read may return fewer bytes than asked, so the loop continues until the buffer is
            // full or Read returns 0; a 1000-byte stream could arrive as 600 then 400, and if it
            // ends early the rest of the buffer stays zero.
            while (offset < buffer.Length && (count = _stream.Read(buffer, offset, buffer.Length - offset)) > 0)
                offset += count;

            // return the read binary data
            return buffer;
        }

        //-----------------------------------------------------------------------------
        // Private member variable
        private string _token;
        private string _webRelayURL;
        private string _transactionID;
        private System.IO.Stream _stream;
    }
}

/*
 * Closes an upload transaction on the web relay and reads back the ID of the stored file.
 * FinishUpload_Builder puts every value in the query string, the token, transaction ID, the
 * application's sequence ID and an optional last checksum, and sends no XML body.
 * FinishUpload_Response.Init reads the status from a finishbinaryupload root and takes a fileid
 * only when one is present. Parse failures of any kind become UnknownError.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.Xml;

    //---------------------------------------------------------------------------------
    /// <summary>
    /// The response to a "finish upload" request
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class FinishUpload_Response : XmlResponse
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// The file ID of the uploaded file as returned by the server
        /// No file ID is returned when the request is to set the name of the uploaded file
        /// </summary>
        public int fileID { get { return _fileID; } }
        /// <summary>
        /// Stays 0 if the status fails, the reply has no fileid node, or parsing throws.
        /// </summary>
        private int _fileID;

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
                // Empty or malformed XML throws here; a different root name leaves Item(0) null
                // and throws on the next line; both reach the catch.
                doc.LoadXml(strData);

                // get data nodes
                XmlNodeList nodeList = doc.SelectNodes("finishbinaryupload");

                // read status
                int status = Convert.ToInt32(nodeList.Item(0).SelectNodes("status").Item(0).InnerText);

                // set error state
                _error = new RequestError(status);
                // A failed status leaves fileID at 0.
                if (_error.Failed()) return;

                // read file ID
                XmlNode n = nodeList.Item(0).SelectSingleNode("fileid");
                // SelectSingleNode returns null when fileid is absent; that leaves fileID at 0 and
                // is not treated as an error.
                if (n != null)
                {
                    _fileID = Convert.ToInt32(n.InnerText);
                }
            }
            catch
            {
                // Also covers a fileid whose text is not a valid Int32.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }
    }

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Creates the web request to finalize the upload by an http web relay URL
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class FinishUpload_Builder : XmlPostRequestBuilder<FinishUpload_Response>
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor to initialize data
        /// </summary>
        public FinishUpload_Builder (
            ApplicationInfo appInfo,
            string token, string webRelayURL, string transactionID, string lastChecksum,
            ResponseDelegate<FinishUpload_Response> userDelegate, Object userData)
            : base (appInfo, userDelegate, userData)
        {
            // Stored for CreateUrl; nothing is sent until the base class builds the request.
            _token = token;
            _webRelayURL = webRelayURL;
            _transactionID = transactionID;
            _lastChecksum = lastChecksum;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the URL to which to send the POST web request
        /// </summary>
        protected override string CreateUrl ()
        {
            string url = _webRelayURL + "/webrelay/finishbinaryupload/";
            // Token, transaction ID and sequence ID are appended as they are, with no URL
            // encoding.
            url += "?tk=" + _token;
            url += "&tx=" + _transactionID;
            // _appInfo comes from the base class; its sequenceID is sent as dis, as in the other
            // upload steps.
            url += "&dis=" + _appInfo.sequenceID;

            // optional last checksum parameter
            if (_lastChecksum != null)
                url += "&lsg=" + _lastChecksum;

            // Example: relay R, token t, transaction x, sequence 5 and checksum c give
            // R/webrelay/finishbinaryupload/?tk=t&tx=x&dis=5&lsg=c; a null checksum leaves the lsg
            // part off, while an empty one still adds lsg with no value.
            return url;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the data that will be sent to the server in POST web request
        /// </summary>
        protected override string CreateXmlData ()
        {
            // Every value is already in the query string, so there is no XML body.
            return null;
        }

        //-----------------------------------------------------------------------------
        // Private member variable
        private string _token;
        private string _webRelayURL;
        private string _transactionID;
        private string _lastChecksum;
    }
}

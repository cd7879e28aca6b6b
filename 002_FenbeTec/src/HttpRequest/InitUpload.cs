/*
 * Opens an upload transaction on the web relay. InitUpload_Builder packs the destination folder,
 * encoded file name, three equal timestamps, an empty checksum, the file size, the application's
 * sequence ID and, when nonzero, an existing file ID into the query string, and sends no body.
 * InitUpload_Response.Init reads the status and then an optional transaction ID and latest
 * checksum; the builders for the later upload steps take a transaction ID and a last checksum as
 * strings of the same form. Parse failures become UnknownError.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.Web;
    using System.Xml;
    using System.Xml.Linq;

    //---------------------------------------------------------------------------------
    /// <summary>
    /// The response to an "init upload" request
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class InitUpload_Response : XmlResponse
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// The transaction ID token that needs to be a part of the http upload request.
        /// </summary>
        public string transactionID { get { return _transactionID; } }
        /// <summary>
        /// Null if the reply lacks a transid node, even when the status passed.
        /// </summary>
        private string _transactionID;

        //-----------------------------------------------------------------------------
        /// <summary>
        /// The latest available check sum of the file in the cloud
        /// </summary>
        public string lastChecksum { get { return _lastChecksum; } }
        /// <summary>
        /// Null when the server sends no latestchecksum node.
        /// </summary>
        private string _lastChecksum;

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
                // Empty or malformed XML throws here, and a root other than initbinaryupload
                // leaves Item(0) null for the next line; both go to the catch.
                doc.LoadXml(strData);

                // get data nodes
                XmlNodeList nodeList = doc.SelectNodes("initbinaryupload");

                // read status
                int status = Convert.ToInt32(nodeList.Item(0).SelectNodes("status").Item(0).InnerText);

                // set error state
                _error = new RequestError(status);
                // A failed status leaves both strings null.
                if (_error.Failed()) return;

                // read transaction ID
                XmlNode n = nodeList.Item(0).SelectSingleNode("transid");
                // Both nodes are optional, so a missing one is skipped without setting an error.
                if (n != null)
                {
                    _transactionID = n.InnerText;
                }

                // read latest checksum
                n = nodeList.Item(0).SelectSingleNode("latestchecksum");
                if (n != null)
                {
                    _lastChecksum = n.InnerText;
                }
            }
            catch
            {
                // Catches any throw above, including a non-numeric status.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }
    }

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Creates the web request to initialize upload
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class InitUpload_Builder : XmlPostRequestBuilder<InitUpload_Response>
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor to initialize data
        /// </summary>
        public InitUpload_Builder (
            ApplicationInfo appInfo,
            string token, string webRelayURL, Int32 destFolderID, string fileName, Int32 fileSize, Int32 overwriteFileID,
            ResponseDelegate<InitUpload_Response> userDelegate, Object userData)
            : base (appInfo, userDelegate, userData)
        {
            // Only stored; CreateUrl builds the query string when the base class asks for it.
            _token = token;
            _webRelayURL = webRelayURL;
            _destFolderID = destFolderID;
            _fileName = fileName;
            _fileSize = fileSize;
            _overwriteFileID = overwriteFileID;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the destination service URL to which to send the server call
        /// </summary>
        protected override string CreateUrl ()
        {
            // Build the URL
            string name = Crypto.UrlEncodeUpperCase(Base64.Encode(_fileName));

            // Time.GetTimestamp is given the current UTC time, and its result is turned into text
            // once so all three attributes carry the same value.
            double curTimestamp = Time.GetTimestamp(DateTime.UtcNow);

            // build the attributes XML and encode it for URL
            string curTimeStampStr = Convert.ToString(curTimestamp);
            // Adding an XElement to a string calls its ToString, so this yields three sibling
            // elements with no root:
            // <creationtime>T</creationtime><lastaccesstime>T</lastaccesstime><lastwritetime>T</lastwritetime>.
            string attributes = "";
            attributes += new XElement("creationtime", curTimeStampStr);
            attributes += new XElement("lastaccesstime", curTimeStampStr);
            attributes += new XElement("lastwritetime", curTimeStampStr);

            string theAttributes = Crypto.UrlEncodeUpperCase(attributes);

            // Sent empty, so the sg parameter is always present with no value.
            string checksum = "";

            // Build the whole initial URL
            string url = _webRelayURL + "/webrelay/initbinaryupload/";
            // The token is appended as given, without encoding.
            url += "?tk=" + _token;
            url += "&pa=" + _destFolderID;
            url += "&na=" + name;
            url += "&at=" + theAttributes;
            url += "&sg=" + checksum;
            url += "&fs=" + _fileSize;
            // Example: folder 42, size 1000 and sequence 5 add pa=42 and, after name, attributes
            // and sg, fs=1000 and dis=5 to the URL.
            url += "&dis=" + _appInfo.sequenceID;

            // 0 means no existing file: fi is added only for a nonzero ID, so 17 adds fi=17.
            if (_overwriteFileID != 0)
                url += "&fi=" + _overwriteFileID;

            return url;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the data that will be sent to the server in POST web request
        /// </summary>
        protected override string CreateXmlData()
        {
            // No body; every value is in the query string.
            return null;
        }

        //-----------------------------------------------------------------------------
        // Private member variable
        private string _token;
        private string _webRelayURL;
        private Int32 _destFolderID;
        private string _fileName;
        private Int32 _fileSize;
        private Int32 _overwriteFileID;
    }
}

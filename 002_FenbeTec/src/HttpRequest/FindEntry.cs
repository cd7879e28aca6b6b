/*
 * Asks the server whether a named entry exists directly under a given folder and returns its ID.
 * FindEntry_Builder posts a propfind XML body with the user ID, token, parent folder ID, encoded
 * name and a type of system.unknown; the base class sends it and passes the reply text to
 * FindEntry_Response.Init. Init checks the status first, then the returned type, and reads the id
 * only when the entry was found. Not-found becomes EntryDoesNotExist, and any parse failure
 * becomes UnknownError.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.Xml;
    using System.Xml.Linq;

    //---------------------------------------------------------------------------------
    /// <summary>
    /// The response to a "find entry" request
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class FindEntry_Response : XmlResponse
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// The entry ID of the found entry
        /// </summary>
        public int entryID { get { return _entryID; } }
        /// <summary>
        /// Remains 0 after a failed status, a not-found reply or a parse error.
        /// </summary>
        private int _entryID;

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
                // Malformed or empty text throws here, and a root other than propfind makes
                // Item(0) null on the next line; both end in the catch.
                doc.LoadXml(strData);

                // get data nodes
                XmlNodeList nodeList = doc.SelectNodes("propfind");

                // read data nodes
                int status = Convert.ToInt32(nodeList.Item(0).SelectNodes("status").Item(0).InnerText);

                // set error state
                _error = new RequestError(status);
                // The status is checked before the type, so a failing status takes precedence over
                // a not-found reply.
                if (_error.Failed()) return;

                // check if the entry was found
                string type = nodeList.Item(0).SelectNodes("type").Item(0).InnerText;
                // This type value marks a missing entry, letting callers tell a missing entry
                // apart from other failures.
                if (type == "system.notfound")
                {
                    // Overrides the status-based error, which had passed, so the entry ID is left
                    // at 0.
                    _error = new RequestError(RequestError.Type.EntryDoesNotExist);
                    return;
                }

                // get entry ID
                _entryID = Convert.ToInt32(nodeList.Item(0).SelectNodes("id").Item(0).InnerText);
            }
            catch
            {
                // Also hit when a found entry has no id node or its text is not a valid Int32.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }
    }

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Creates the server call to find a file or a folder under a given folder
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class FindEntry_Builder : XmlPostRequestBuilder<FindEntry_Response>
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor to initialize data
        /// </summary>
        public FindEntry_Builder (
            ApplicationInfo appInfo,
            LoginInfo loginInfo, string token, string infoRelayURL,
            Int32 parentFolderID, string entryName,
            ResponseDelegate<FindEntry_Response> userDelegate, Object userData)
            : base (appInfo, userDelegate, userData)
        {
            // Stored for CreateUrl and CreateXmlData, which the base class calls later.
            _loginInfo = loginInfo;
            _token = token;
            _infoRelayURL = infoRelayURL;
            _parentFolderID = parentFolderID;
            _entryName = entryName;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the destination service URL to which to send the server call
        /// </summary>
        protected override string CreateUrl()
        {
            // The relay URL is used as given, so a trailing slash on it would double the
            // separator.
            string url = _infoRelayURL + "/find/propfind/";
            return url;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the data that will be sent to the server in POST web request
        /// </summary>
        protected override string CreateXmlData()
        {
            // password is needed for the request
            string password = _loginInfo.password;
            // The password is only tested and never sent; a null password means no XML body is
            // produced.
            if (password == null) return null;

            // build the XML
            XElement xml =
                new XElement("propfind",
                    new XElement("userid", _loginInfo.userID),
                    new XElement("token", _token),
                    new XElement("parent", _parentFolderID),
                    new XElement("find", Base64.Encode(_entryName)),
                    new XElement("type", "system.unknown")
                );

            // return the raw representation of the XML
            string req = xml.ToString();
            // Indented XML with no declaration, used as the POST body; the parent ID is written as
            // its decimal text, for example 42.
            return req;
        }

        //-----------------------------------------------------------------------------
        // private member variables
        private LoginInfo _loginInfo;
        private string _token;
        private string _infoRelayURL;
        private Int32 _parentFolderID;
        private string _entryName;
    }
}

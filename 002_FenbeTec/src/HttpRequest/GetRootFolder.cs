/*
 * Fetches the ID of the user's root sync folder from the info relay. GetRootFolder_Builder posts a
 * small getmysyncfolder XML body holding only the user ID and token; the base class sends it and
 * passes the reply text to GetRootFolder_Response.Init. Init reads the status and, when it does
 * not fail, the id inside the getmysyncfolder root. ToString renders the error and the ID as two
 * lines of text.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.Net.Security;
    using System.Security.Cryptography;
    using System.Web;
    using System.Xml;
    using System.Xml.Linq;

    //---------------------------------------------------------------------------------
    /// <summary>
    /// The response to a "get root folder" request
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class GetRootFolder_Response : XmlResponse
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// The root folder ID
        /// </summary>
        public int rootFolderID { get { return _rootFolderID; } }
        /// <summary>
        /// Left at 0 when the status fails or parsing throws.
        /// </summary>
        private int _rootFolderID;

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Initialize the output data from an XML response string
        /// </summary>
        public override void Init(string strData)
        {
            // try to parse server return XML
            try
            {
                // initialize XML doc with response XML data
                XmlDocument doc = new XmlDocument();
                // Malformed or empty XML throws here; a root other than getmysyncfolder makes
                // Item(0) null and throws on the next line; the catch handles both.
                doc.LoadXml(strData);

                // get data nodes
                XmlNodeList nodeList = doc.SelectNodes("getmysyncfolder");

                // read data nodes
                int status = Convert.ToInt32(nodeList.Item(0).SelectNodes("status").Item(0).InnerText);

                // set error state
                _error = new RequestError(status);
                // A failed status returns before the id is read.
                if (_error.Failed()) return;

                // get the root folder ID
                _rootFolderID = Convert.ToInt32(nodeList.Item(0).SelectNodes("id").Item(0).InnerText);
            }
            catch
            {
                // Also covers a missing id node or one whose text is not a valid Int32.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }

        //-----------------------------------------------------------------------------
        public override string ToString()
        {
            // Builds two lines, the error and the ID, each ending in a newline; the error's text
            // comes from its own ToString.
            string s = "";
            s += "result: " + Error + "\n";
            // Shows 0 when no ID was read, which looks the same as a real ID of 0.
            s += "root folder ID: " + rootFolderID + "\n";
            return s;
        }
    }

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Invokes the server call to get the root folder ID
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class GetRootFolder_Builder : XmlPostRequestBuilder <GetRootFolder_Response>
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor to initialize data
        /// </summary>
        public GetRootFolder_Builder (
            ApplicationInfo appInfo,
            LoginInfo loginInfo, string token, string infoRelayURL,
            ResponseDelegate<GetRootFolder_Response> userDelegate, Object userData)
            : base (appInfo, userDelegate, userData)
        {
            // Stored until the base class calls CreateUrl and CreateXmlData.
            _loginInfo = loginInfo;
            _token = token;
            _infoRelayURL = infoRelayURL;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the destination service URL to which to send the server call
        /// </summary>
        protected override string CreateUrl()
        {
            // The info relay URL is taken as given, so a trailing slash on it yields two slashes.
            string url = _infoRelayURL + "/folder/getmysyncfolder/";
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
            // The password is checked but not put in the body; a null password means no body is
            // built.
            if (password == null) return null;

            // build the XML
            XElement xml =
                new XElement("getmysyncfolder",
                    new XElement("userid", _loginInfo.userID),
                    new XElement("token",  _token)
                );

            // return the raw representation of the XML
            string req = xml.ToString();
            // Indented XML without a declaration, used as the POST body.
            return req;
        }

        //-----------------------------------------------------------------------------
        // Private member variables
        private LoginInfo _loginInfo;
        private string _token;
        private string _infoRelayURL;
    }
}

/*
 * Builds the POST call that makes a new folder under a given parent folder and reads the server's
 * answer. CreateFolder_Builder supplies the URL and an XML body with the user ID, token, parent
 * ID, encoded name and three identical timestamps; its base class sends it and hands the reply
 * text to CreateFolder_Response.Init. Init reads the status inside the create root element and
 * reads the new folder's id only when that status does not fail. Any parse error, missing node or
 * non-numeric value is caught and reported as UnknownError.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.Xml;
    using System.Xml.Linq;

    //---------------------------------------------------------------------------------
    /// <summary>
    /// The response to a "create folder" request
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class CreateFolder_Response : XmlResponse
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// The folder ID of the new folder
        /// </summary>
        public int folderID { get { return _folderID; } }
        /// <summary>
        /// Stays 0 whenever the status fails or parsing throws, so check the error before using
        /// folderID.
        /// </summary>
        private int _folderID;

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
                // LoadXml throws on malformed or empty text, which the catch turns into
                // UnknownError; SelectNodes("create") then matches only a root named create, so
                // any other root gives an empty list, Item(0) returns null and the next line
                // throws into the catch as well.
                doc.LoadXml(strData);

                // get data nodes
                XmlNodeList nodeList = doc.SelectNodes("create");

                // read data nodes
                int status = Convert.ToInt32(nodeList.Item(0).SelectNodes("status").Item(0).InnerText);

                // set error state
                _error = new RequestError(status);
                // Returning here skips the id, which a failed reply need not contain.
                if (_error.Failed()) return;

                // get folder ID
                _folderID = Convert.ToInt32(nodeList.Item(0).SelectNodes("id").Item(0).InnerText);
            }
            catch
            {
                // Replaces any error already set, so a reply with a passing status but a missing
                // or non-numeric id still ends as UnknownError.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }
    }

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Creates the server call to create a new folder
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class CreateFolder_Builder : XmlPostRequestBuilder<CreateFolder_Response>
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor to initialize data
        /// </summary>
        public CreateFolder_Builder (
            ApplicationInfo appInfo,
            LoginInfo loginInfo, string token, string infoRelayURL,
            Int32 parentFolderID, string folderName,
            ResponseDelegate<CreateFolder_Response> userDelegate, Object userData)
            : base (appInfo, userDelegate, userData)
        {
            // Only stored here; the URL and XML are built later, when the base class calls
            // CreateUrl and CreateXmlData.
            _loginInfo = loginInfo;
            _token = token;
            _infoRelayURL = infoRelayURL;
            _parentFolderID = parentFolderID;
            _folderName = folderName;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the destination service URL to which to send the server call
        /// </summary>
        protected override string CreateUrl()
        {
            // The relay URL is used as given, so a trailing slash on it would produce a doubled
            // slash before folder.
            string url = _infoRelayURL + "/folder/create/";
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
            // The password is only tested for null and is never put in the body; a null password
            // makes this method return no XML.
            if (password == null) return null;

            // get the current time, in seconds since 1970/1/1 UTC
            DateTime dtStart = new DateTime(1970, 1, 1);
            // Whole seconds since the Unix epoch, rounded to the nearest second by
            // Convert.ToUInt64 (2.6 seconds gives 3, and an exact .5 goes to the even neighbour);
            // the same string is used for all three attribute times.
            string s = Convert.ToString( Convert.ToUInt64((DateTime.UtcNow - dtStart).TotalSeconds));


            // build the XML
            XElement xml =
                new XElement("create",
                    new XElement("userid"  , _loginInfo.userID),
                    new XElement("token"   , _token),
                    new XElement("parent"  , _parentFolderID),
                    new XElement("display" , Base64.Encode(_folderName)),
                    new XElement("isencrypted" , 0),

                    new XElement("attribute",
                        new XElement("creationtime", s),
                        new XElement("lastaccesstime", s),
                        new XElement("lastwritetime", s)
                    )
                );

            // return the raw representation of the XML
            string req = xml.ToString();
            // XElement.ToString gives indented XML with no declaration, starting with <create>,
            // and that text is the POST body.
            return req;
        }

        //-----------------------------------------------------------------------------
        // private member variables
        private LoginInfo _loginInfo;
        private string _token;
        private string _infoRelayURL;
        private Int32 _parentFolderID;
        private string _folderName;
    }
}

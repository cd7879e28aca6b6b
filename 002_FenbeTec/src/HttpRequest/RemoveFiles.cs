/*
 * Deletes a set of files in one call to the info relay. RemoveFiles_Builder joins the file IDs
 * into a single comma-separated id element beside the user ID and token, and its base class posts
 * that XML. RemoveFiles_Response.Init then checks only the status in the remove root, and any
 * parse failure becomes UnknownError.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.Xml;
    using System.Xml.Linq;

    //---------------------------------------------------------------------------------
    /// <summary>
    /// The response to a "remove files" request
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class RemoveFiles_Response : XmlResponse
    {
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
                // Malformed or empty text throws, and a root other than remove makes Item(0) null
                // on the next line; the catch handles both.
                doc.LoadXml(strData);

                // get data nodes
                XmlNodeList nodeList = doc.SelectNodes("remove");

                // read status
                int status = Convert.ToInt32(nodeList.Item(0).SelectNodes("status").Item(0).InnerText);

                // set error state
                _error = new RequestError(status);
                // A removal reply carries only the status, so nothing follows this check.
                if (_error.Failed()) return;
            }
            catch
            {
                // Includes a non-numeric status or a missing status node.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }
    }

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Creates the server call to delete files
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class RemoveFiles_Builder : XmlPostRequestBuilder<RemoveFiles_Response>
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor to initialize data
        /// </summary>
        public RemoveFiles_Builder (
            ApplicationInfo appInfo,
            LoginInfo loginInfo, string token, string infoRelayURL,
            int [] fileIds,
            ResponseDelegate<RemoveFiles_Response> userDelegate, Object userData)
            : base (appInfo, userDelegate, userData)
        {
            // The array is stored by reference, so changes made to it before CreateXmlData runs
            // show up in the request.
            _loginInfo = loginInfo;
            _token = token;
            _infoRelayURL = infoRelayURL;
            _fileIds = fileIds;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the destination service URL to which to send the server call
        /// </summary>
        protected override string CreateUrl()
        {
            // Taken as given; a trailing slash on the relay URL would double the separator.
            string url = _infoRelayURL + "/file/remove/";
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
            // The password is only tested; a null one means no body is built.
            if (password == null) return null;

            // build the list of file IDs
            string fileIdsStr = "";

            // Joins with commas and no spaces: {3, 7, 12} gives 3,7,12, a single ID gives just
            // that number, and an empty array leaves the string empty, so the id element is sent
            // empty.
            for (int i = 0; i < _fileIds.Length; i++)
            {
                if (i > 0) fileIdsStr += ",";
                fileIdsStr += _fileIds[i];
            }

            // build the XML
            XElement xml =
                new XElement("remove",
                    new XElement("userid", _loginInfo.userID),
                    new XElement("token", _token),
                    new XElement("id", fileIdsStr)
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
        private int[] _fileIds;
    }
}

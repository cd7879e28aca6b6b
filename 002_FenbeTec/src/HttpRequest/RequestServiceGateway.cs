namespace FenbeTec.HttpRequest
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    //---------------------------------------------------------------------------------
    /// <summary>
    /// The response to a request service gateway by a service portal
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class RequestServiceGateway_Response : XmlResponse
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// The service gateway returned as a response of a request made to a service portal
        /// </summary>
        public string serviceGatewayUrl { get { return _serviceGatewayUrl; } }
        /// <summary>
        /// Null unless the status passed and a servicegateway node was read.
        /// </summary>
        private string _serviceGatewayUrl;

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
                // Malformed or empty text throws here, and a root other than requestservicegateway
                // makes Item(0) null on the next line; the catch covers both.
                doc.LoadXml(strData);

                // get data nodes
                XmlNodeList nodeList = doc.SelectNodes("requestservicegateway");

                // read data nodes
                int status = Convert.ToInt32(nodeList.Item(0).SelectNodes("status").Item(0).InnerText);

                // set error state
                _error = new RequestError(status);
                // A failed status returns with the URL still null.
                if (_error.Failed()) return;

                // get service gateway URL
                _serviceGatewayUrl = "https://" + nodeList.Item(0).SelectNodes("servicegateway").Item(0).InnerText;
            }
            catch
            {
                // Also covers a missing servicegateway node or a non-numeric status.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }
    }

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Creates the request server gateway web request from a service portal
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class RequestServiceGateway_Builder
        : XmlPostRequestBuilder < RequestServiceGateway_Response >
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor to initialize data
        /// </summary>
        public RequestServiceGateway_Builder (
            ApplicationInfo appInfo,
            LoginInfo loginInfo,
            ResponseDelegate<RequestServiceGateway_Response> userDelegate, Object userData)
            : base (appInfo, userDelegate, userData)
        {
            // Only the login data is kept; this call takes no token or relay URL.
            _loginInfo = loginInfo;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the destination service URL to which to send the server call
        /// </summary>
        protected override string CreateUrl ()
        {
            // The portal address is a static value shared by every instance, so every call goes to
            // the same portal.
            string url = servicePortalURL + "/member/requestservicegateway/";
            return url;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Retrieve the data that will be sent to the server in POST web request
        /// </summary>
        protected override string CreateXmlData ()
        {
            // password is needed for the request
            string password = _loginInfo.password;
            // This builder, unlike the others shown, sends a value derived from the password, so a
            // null password means no body.
            if (password == null) return null;

            // MD5 encode the password for the call
            MD5 md5 = new MD5CryptoServiceProvider();
            // Lowercases the password with the current culture, hashes its UTF-8 bytes with MD5
            // and prints the 16-byte digest through BitConverter as pairs like 0A-1B; removing the
            // dashes leaves 32 uppercase hex digits.
            string passwordMd5Encoded = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(password.ToLower()))).Replace("-", "");
            md5 = null;

            // initial extra fields constants
            string language = "en_US";
            // These three values are the same on every request, whatever the login.
            int service = 1;
            string time = "2008/1/1";

            // build the XML
            XElement xml =
                new XElement("requestservicegateway",
                    new XElement("userid", _loginInfo.userID),
                    new XElement("password", passwordMd5Encoded),
                    new XElement("language", language),
                    new XElement("service", service),
                    new XElement("time", time)
                );

            // return the raw representation of the XML
            string req = xml.ToString();
            // Indented XML without a declaration, used as the POST body.
            return req;
        }

        //-----------------------------------------------------------------------------
        // private member variables
        static string servicePortalURL = "https://sp.storage.example";
        private LoginInfo _loginInfo;
    }
}

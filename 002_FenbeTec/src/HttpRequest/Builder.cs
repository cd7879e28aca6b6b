/*
 * Builds signed HTTP POST requests. Builder.Create returns a handler. PostRequestBuilder asks a
 * subclass for the URL and body bytes, validates the application credentials, then adds an
 * HMAC-SHA1 Authorization header and a cookie before wrapping the request in a RequestHandler.
 * XmlPostRequestBuilder turns a subclass's XML string into UTF-8 bytes. AcquireToken_Builder
 * supplies the token request, whose body carries the encrypted password.
 */
using System;
using System.Text;
using System.Net;
using System.Xml.Linq;

namespace FenbeTec.HttpRequest
{
    abstract class Builder
    {
        /// <summary>
        /// Returns null when the request cannot be built.
        /// </summary>
        public abstract RequestHandlerBase Create();
    }

    /// <summary>
    /// T is the response type the handler will create and pass to the response delegate.
    /// </summary>
    abstract class PostRequestBuilder<T> : Builder where T : Response, new()
    {        
        public PostRequestBuilder(ApplicationInfo appInfo,
            ResponseDelegate<T> responseDelegate, object userData)
        {
            _appInfo = appInfo;
            _responseDelegate = responseDelegate;
            _userData = userData;
        }

        protected RequestHandler<T> CreateHandler(WebRequest req, byte[] postData)
        {
            return new RequestHandler<T>(req, postData,
                _userData, _responseDelegate);            
        }

        /// <summary>
        /// CreateData runs before the URL check, so a subclass builds its body even when the URL is
        /// null. A null URL makes Create return null.
        /// </summary>
        public override RequestHandlerBase Create()
        { 
            var url = CreateUrl();
            var data = CreateData();
            if (url == null)
            {
                return null;
            }

            var reqHandler = CreateRequest(url, data, _appInfo);
            return reqHandler;
        }
        
        /// <summary>
        /// Returns null, without creating a request, when appInfo is missing or either credential
        /// is null or empty.
        /// </summary>
        protected RequestHandlerBase CreateRequest(string url, byte[] data, ApplicationInfo appInfo)
        {            
            if (appInfo == null)
            {
                return null;
            }
            if (appInfo.sequenceID == null || appInfo.sequenceID == "")
            {
                return null;
            }
            if (appInfo.progKey == null || appInfo.progKey == "")
            {
                return null;
            }

            var req = WebRequest.Create(url);
            req.Method = "POST";

            // The signature is recomputed for every request, from the current time.
            req.Headers.Add("Authorization", CreateAuthorizationString(appInfo));
            req.Headers.Add("Cookie", CreateCookieString(appInfo.sequenceID));

            RequestHandlerBase reqHandler;
            // ContentLength is set only when there is a body. A null body still yields a handler,
            // with null post data.
            if (data != null)
            {
                req.ContentLength = data.Length;
                reqHandler = CreateHandler(req, data);                
            }            
            else
            {
                reqHandler = CreateHandler(req, null);                
            }

            return reqHandler;            
        }

        /// <summary>
        /// Signs the query-style string "nonce=T&amp;signature_method=HMAC-SHA1&amp;timestamp=T"
        /// (names in alphabetical order, T being Time.GetTimestamp of the current time). It
        /// URL-encodes that string with Crypto.UrlEncodeUpperCase and computes HMAC-SHA1 over the
        /// result with progKey. The header then lists signature_method, timestamp, nonce and
        /// signature as quoted, comma-separated values.
        /// </summary>
        private static string CreateAuthorizationString(ApplicationInfo appInfo)
        {
            string method = @"HMAC-SHA1";
            string timestamp = Convert.ToString(Time.GetTimestamp(DateTime.Now));
            // The nonce is the timestamp itself, so two requests built in the same timestamp unit
            // carry the same nonce.
            string nonceVal = timestamp;
            StringBuilder strbuilder = new StringBuilder();
            strbuilder.Append(@"nonce=").Append(nonceVal);
            strbuilder.Append(@"&signature_method=").Append(method);
            strbuilder.Append(@"&timestamp=").Append(timestamp);
            string rawSign = Crypto.UrlEncodeUpperCase(strbuilder.ToString());

            string sign = Crypto.DoHMacSHA1(rawSign, appInfo.progKey);
            StringBuilder strbuilder2 = new StringBuilder();
            strbuilder2.Append(@"signature_method=""").Append(method).Append(@""",");
            strbuilder2.Append(@"timestamp=""").Append(timestamp).Append(@""",");
            strbuilder2.Append(@"nonce=""").Append(nonceVal).Append(@""",");
            strbuilder2.Append(@"signature=""").Append(sign).Append("\"");

            return strbuilder2.ToString();
        }

        /// <summary>
        /// Joins fixed name=value pairs with semicolons and ends with a trailing semicolon. The
        /// last pair carries the sequence ID as sid.
        /// </summary>
        private static string CreateCookieString(string sequenceID)
        {            
            string a = "";
            string t = "";
            string d = "";
            string l = "";
            string v = "";
            string str = @"OMNISTORE_VER=1_0";
            str += @";a=" + a;
            str += @";t=" + t;
            str += @";d=" + d;
            str += @";l=" + l;
            str += @";c=0";
            str += @";v=" + v;
            str += @";EEE_MANU=TEST";
            str += @";EEE_PROD=TEST";
            // Major and minor OS version separated by a space; on version 6.1 this reads "OS_VER=6
            // 1".
            str += @";OS_VER=" + Convert.ToString(Environment.OSVersion.Version.Major)
                + @" " + Convert.ToString(Environment.OSVersion.Version.Minor);
            str += @";sid=" + sequenceID;
            str += @";";
            return str;
        }

        protected abstract string CreateUrl();
        protected abstract byte[] CreateData();

        protected ApplicationInfo _appInfo;
        protected ResponseDelegate<T> _responseDelegate;
        protected object _userData;
    }

    abstract class XmlPostRequestBuilder<T> : PostRequestBuilder<T> where T : Response, new()
    {
        public XmlPostRequestBuilder(ApplicationInfo appInfo,
            ResponseDelegate<T> responseDelegate, object userData)
            : base(appInfo, responseDelegate, userData)
        {
        }

        /// <summary>
        /// A null XML string gives null bytes, which CreateRequest turns into a request without a
        /// body.
        /// </summary>
        protected override byte[] CreateData()
        {
            var xml = CreateXmlData();
            if (xml == null)
            {
                return null;
            }

            // GetBytes emits no byte-order mark, so the body starts directly with the XML.
            UTF8Encoding encoding = new UTF8Encoding();                        
            byte[] data = encoding.GetBytes(xml);
            return data;
        }

        protected abstract string CreateXmlData();
    }

    /// <summary>
    /// Builds the token request sent to the service gateway returned by the first login step.
    /// </summary>
    class AcquireToken_Builder : XmlPostRequestBuilder<AcquireToken_Response>
    {
        public AcquireToken_Builder(ApplicationInfo appInfo,
            LoginInfo loginInfo, string serviceGatewayUrl,
            ResponseDelegate<AcquireToken_Response> userDelegate, object userData)
            : base(appInfo, userDelegate, userData)
        {
            _loginInfo = loginInfo;
            _serviceGatewayUrl = serviceGatewayUrl;
        }

        protected override string CreateUrl()
        {
            var url = _serviceGatewayUrl + @"/member/acquiretoken/";
            return url;
        }

        protected override string CreateXmlData()
        {
            // A null password means no body is built.
            var pwd = _loginInfo.password;
            if (pwd == null)
            {
                return null;
            }

            // The trimmed password is encrypted by ThreeDES.Encrypt. Its key is the UTF-8 bytes of
            // the first 24 characters of the trimmed program key, so that key must have at least
            // 24 characters or Substring throws ArgumentOutOfRangeException.
            pwd = ThreeDES.Encrypt(pwd.Trim(), System.Text.Encoding.UTF8.GetBytes(_appInfo.progKey.Trim().Substring(0, 24)));
            // Sent unchanged in every token request as the time element.
            string time = @"2008/1/1";
            XElement root = new XElement(
                    @"aaa",
                    new XElement(@"userid", _loginInfo.userID),
                    new XElement(@"symmetrypwd", pwd),
                    new XElement(@"time", time)
                    );
            var str = root.ToString();
            return str;            
        }

        private LoginInfo _loginInfo;
        private string _serviceGatewayUrl;
    }        
}

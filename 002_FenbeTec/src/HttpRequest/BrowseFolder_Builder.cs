/*
 * Builds the POST that lists one folder. The URL is the info relay plus the browse path, and the
 * body is XML carrying the user ID, session token, folder ID and a fixed language.
 */
using System.Xml.Linq;

namespace FenbeTec.HttpRequest
{    
    class BrowseFolder_Builder : XmlPostRequestBuilder<BrowseFolder_Response>
    {
        public BrowseFolder_Builder(ApplicationInfo appInfo, LoginInfo loginInfo,
            string token, string infoRelayURL, int folderID, 
            ResponseDelegate<BrowseFolder_Response> userDelegate, object userData)
            :base(appInfo, userDelegate, userData)
        {            
            _loginInfo = loginInfo;
            _token = token;
            _infoRelayURL = infoRelayURL;
            _folderID = folderID;
        }

        protected override string CreateUrl()
        {
            var url = _infoRelayURL + @"/folder/browse/";
            return url;
        }

        protected override string CreateXmlData()
        {            
            // The password is never sent. When it is null the body is null, and PostRequestBuilder
            // then creates the request with no body.
            var pwd = _loginInfo.password;
            if (pwd == null)
            {
                return null;
            }            
            string lang = @"en_US";
            // Folder 7 yields a browse element with userid, token, folderid 7 and language en_US
            // children.
            XElement root = new XElement(
                    @"browse",
                    new XElement(@"userid", _loginInfo.userID),
                    new XElement(@"token", _token),
                    new XElement(@"folderid", _folderID),
                    new XElement(@"language", lang)
                    );
            var str = root.ToString();            
            return str;            
        }

        private LoginInfo _loginInfo;
        private string _token;
        private string _infoRelayURL;
        private int _folderID;        
    }       
}

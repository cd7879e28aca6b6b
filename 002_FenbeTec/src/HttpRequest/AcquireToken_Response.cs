/*
 * Parses the reply to a token request. It reads the status into the error and, on success, the
 * token and three relay hosts. It exposes them as the properties Client stores after login.
 */
using System;
using System.Xml;

namespace FenbeTec.HttpRequest
{
    class AcquireToken_Response : XmlResponse
    {
        public string token
        {
            get { return _token; }
        }

        public string infoRelayURL
        {
            get { return _infoRelayURL; }
        }

        public string webRelayURL
        {
            get { return _webRelayURL; }
        }

        public string jobRelayURL
        {
            get { return _jobRelayURL; }
        }

        public override void Init(string strData)
        {            
            try
            {
                XmlDocument xmlDoc = new XmlDocument();                
                xmlDoc.LoadXml(strData);
                // The root element name matches the one AcquireToken_Builder writes in its
                // request.
                XmlNodeList nodeList = xmlDoc.SelectNodes(@"aaa");                
                int status = Convert.ToInt32(nodeList.Item(0).SelectNodes(@"status").Item(0).InnerText);
                _error = new RequestError(status);
                // On a failed status the token and URLs stay null.
                if (_error.Failed())
                {
                    return;
                }
                _token = nodeList.Item(0).SelectNodes(@"token").Item(0).InnerText;
                _infoRelayURL = "https://" + nodeList.Item(0).SelectNodes(@"inforelay").Item(0).InnerText;
                _webRelayURL = "https://" + nodeList.Item(0).SelectNodes(@"webrelay").Item(0).InnerText;
                _jobRelayURL = "https://" + nodeList.Item(0).SelectNodes(@"jobrelay").Item(0).InnerText;
            }
            catch (Exception)
            {
                // Malformed XML or any missing element lands here, and the resulting UnknownError
                // replaces any status-derived error already set.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }

        public override string ToString()
        {
            string str = "";
            // Produces one "label: value" line per field, each ending in a newline.
            str = str + "result: " + Error + "\n";
            str = str + "token: " + token + "\n";
            str = str + "info relay URL: " + infoRelayURL + "\n";
            str = str + "web relay URL: " + webRelayURL + "\n";
            str = str + "job relay URL: " + jobRelayURL + "\n";            
            return str;
        }

        private string _token;
        private string _infoRelayURL;
        private string _webRelayURL;
        private string _jobRelayURL;
    }
}

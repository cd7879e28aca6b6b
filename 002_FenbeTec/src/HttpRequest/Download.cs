/*
 * Downloads one file with a plain request to the web relay and keeps its bytes in memory.
 * Download_Builder puts the token and file ID in the URL and, unlike the XML builders, makes the
 * RequestHandler itself with no POST data, so the handler goes straight to waiting for the
 * response. When the response arrives, Download_Response.Init takes the file name from the
 * Content-Disposition header and copies the whole body into a MemoryStream rewound to its start.
 * Any failure along the way, including a missing header, yields UnknownError.
 */
namespace FenbeTec.HttpRequest
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text.RegularExpressions;

    //---------------------------------------------------------------------------------
    /// <summary>
    /// The response to a download invitation
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class Download_Response : Response
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// The stream holding the downloaded data
        /// </summary>
        public Stream DownloadStream { get { return _downloadStream; } }
        /// <summary>
        /// A MemoryStream holding the full body at position 0, or null when Init failed before
        /// creating it.
        /// </summary>
        private Stream _downloadStream;

        //-----------------------------------------------------------------------------
        /// <summary>
        /// The name of the file downloaded as provided by the server
        /// </summary>
        public string fileName { get { return _fileName; } }
        private string _fileName;

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Initialize the output data from an HTTP response
        /// </summary>
        public override void Init (WebResponse webResponse)
        {
            // try to read the server response
            try
            {
                // get the headers
                WebHeaderCollection headers = webResponse.Headers;

                // extract the filename from the headers
                string contentDisp = headers["Content-Disposition"];
                // Captures the text between the quotes after filename=, non-greedy so it stops at
                // the first closing quote; attachment; filename="a.txt" gives a.txt.
                Regex regex = new Regex(@"filename=""(.*?)""");
                // A missing header makes contentDisp null, so Regex.Match throws and the catch
                // reports UnknownError.
                Match match = regex.Match(contentDisp);
                // With no match Groups[1] is empty, so the name becomes an empty string and no
                // error is set.
                _fileName = match.Groups[1].ToString();

                // extract the download stream
                Stream responseStream = webResponse.GetResponseStream();

                // copy to the local stream
                _downloadStream = new MemoryStream();
                // Copies 256 bytes at a time until the body is exhausted; a 600-byte body takes
                // reads of 256, 256, 88 and a final 0.
                byte[] buffer = new byte[256];
                int nRead = 0;
                do
                {
                    nRead = responseStream.Read(buffer, 0, buffer.Length);
                    // The last pass writes zero bytes, which leaves the copy unchanged.
                    _downloadStream.Write(buffer, 0, nRead);
                } while (nRead > 0);
                // Rewinds so the caller reads from the first byte instead of the end.
                _downloadStream.Position = 0;

                // set the error
                _error = new RequestError(RequestError.Type.NoError);

                // cleanup
                responseStream.Close();
            }
            catch
            {
                // Also reached by a read error in the middle of the copy; the partly filled stream
                // stays assigned, but the error is UnknownError.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }
    }

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Creates the server call to download a file
    /// </summary>
    //---------------------------------------------------------------------------------
    internal class Download_Builder : Builder
    {
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructor to initialize data
        /// </summary>
        public Download_Builder (
            string webRelayURL, string token, Int32 fileID,
            ResponseDelegate<Download_Response> userDelegate, Object userData)
        {
            // Only stored; Create assembles the URL each time it is called.
            _webRelayURL = webRelayURL;
            _token = token;
            _fileID = fileID;
            _userDelegate = userDelegate;
            _userData = userData;
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Create a request handler
        /// </summary>
        public override RequestHandlerBase Create ()
        {
            // build the URL
            string url = _webRelayURL + "/webrelay/directdownload/" + _token + "/?fi=" + _fileID;

            // build request
            WebRequest req = WebRequest.Create(url);

            // create the handler
            RequestHandlerBase handler =
                new RequestHandler<Download_Response>(req, _userData, _userDelegate);

            // No POST data is given, so Start skips the request stream and waits for the response;
            // WebRequest.Create leaves the method as GET.
            return handler;
        }

        //-----------------------------------------------------------------------------
        // private member variables
        private string _webRelayURL;
        private string _token;
        private Int32 _fileID;
        private ResponseDelegate<Download_Response> _userDelegate;
        private Object _userData;
    }
}

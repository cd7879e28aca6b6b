/*
 * Reads an HTTP response body as UTF-8 text and hands it to a subclass's string parser. A failure
 * to get the stream or to read it is recorded as ConnectionError, and nothing is parsed.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace FenbeTec.HttpRequest
{
    abstract class XmlResponse : Response
    {
        /// <summary>
        /// Create from an XML string.
        /// This function is internally called only.
        /// </summary>
        public abstract void Init(string responseStr);

        public override void Init(WebResponse webResponse)
        {            
            Stream responseStream = null;
            try
            {
                // A null webResponse also ends up in the catch below, as a NullReferenceException.
                responseStream = webResponse.GetResponseStream();
            }
            catch(Exception)
            {
                responseStream = null;
                _error = new RequestError(RequestError.Type.ConnectionError);
                return;
            }

            string str = "";
            try
            {
                UTF8Encoding enc = new UTF8Encoding();
                StreamReader rdr = new StreamReader(responseStream, enc);                
                // Reads at most 256 characters per pass and appends them, so a 600-character body
                // arrives as 256, 256 and 88 characters before Read returns 0.
                char[] buf = new char[257];
                int count = rdr.Read(buf, 0, 256);
                while (count > 0)
                {
                    string sbuf = new string(buf, 0, count);
                    str = str + sbuf;

                    count = rdr.Read(buf, 0, 256);
                    sbuf = null;
                }                
                enc = null;
                rdr = null;
                buf = null;
            }
            catch (Exception)
            {
                // the connection broke while the answer was read: parse nothing
                _error = new RequestError(RequestError.Type.ConnectionError);
                responseStream.Close();
                return;
            }

            // Parsing happens before the stream is closed; each shown Init(string) catches its own
            // exceptions and records UnknownError.
            Init(str);
            responseStream.Close();
        }        
    }
}

/*
 * Holds the two application credentials every request needs. The sequence ID is sent in the
 * request cookie. The program key signs each request and also supplies the key that encrypts the
 * password.
 */
namespace FenbeTec
{
    public class ApplicationInfo
    {
        public ApplicationInfo(string sID, string pkey)
        {
            sequenceID = sID;
            progKey = pkey;
        }

        /// <summary>
        /// The sequence ID for the request.
        /// </summary>
        public readonly string sequenceID;

        /// <summary>
        /// The key is used to generate checksum based on the HMAC-SHA1 algorithm.
        /// In more details, please refer to the RFC2104 "HMAC: Keyed-Hashing for Message Authentication".
        /// </summary>
        public readonly string progKey;        
    }
}

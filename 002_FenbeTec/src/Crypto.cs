/*
 * Signs text with HMAC-SHA1 and makes the signature fit for a URL. Key and input are read as
 * UTF-8. The digest is Base64-encoded, then URL-encoded, and the shared evaluator changes the
 * lower-case hex of each percent escape to upper case.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web;

namespace FenbeTec
{
    static class Crypto
    {
        #region Class Variables

        private static MatchEvaluator _UrlEncodeUpperCase =
            new MatchEvaluator(
                (Match match) =>
                {
                    string strMatch = match.ToString();
                    return strMatch.ToUpper();
                });
        #endregion

        #region Methods

        public static string DoHMacSHA1(string input, string key)
        {
            String sig = "";
            byte[] k = Encoding.UTF8.GetBytes(key);
            using (HMACSHA1 hmacsha1 = new HMACSHA1(k))
            {
                byte[] hash = hmacsha1.ComputeHash(Encoding.UTF8.GetBytes(input));
                string output = Convert.ToBase64String(hash);
                sig = UrlEncodeUpperCase(output);
            }
            return sig;
        }

        public static string UrlEncodeUpperCase(string value)
        {
            value = HttpUtility.UrlEncode(value);
            // Only the hex digits of each escape change. For example, Base64 '+', '/' and '=' come
            // out of UrlEncode as %2b, %2f and %3d, and are returned as %2B, %2F and %3D.
            return Regex.Replace(value, "(%[0-9a-f][0-9a-f])", _UrlEncodeUpperCase);
        }
        #endregion
    }
}

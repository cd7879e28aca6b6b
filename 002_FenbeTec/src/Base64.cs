/*
 * Converts text to and from Base64, treating it as UTF-8. Failures return an empty string instead
 * of throwing. Each method zeroes its working byte array once it is done with it.
 */
using System;
using System.Text;

namespace FenbeTec
{
    /// <summary>
    /// Base64 coversion class
    /// </summary>
    class Base64
    {
        #region Methods

        #region Encode
        /// <summary>
		/// Encode string using UTF8
		/// </summary>
		/// <param name="toEncode">string to encode</param>
		/// <returns>success : encoded string, failure : ""</returns>
		public static string Encode(string toEncode)
		{
			string RetVal = null;
			byte[] StrByte;
			
			try
			{
				// A null input makes GetBytes throw, so the catch returns an empty string rather
				// than null.
				StrByte = Encoding.UTF8.GetBytes(toEncode);
				RetVal = Convert.ToBase64String(StrByte, 0, StrByte.Length);
				if (StrByte != null & StrByte.Length > 0)
				{
					// Zeroes the byte array so the text's bytes do not stay in memory; the
					// returned string is not affected.
					Array.Clear(StrByte, 0, StrByte.Length);
				}

				StrByte = null;

			}
			catch (Exception ex)
			{
				// The error is only written to the console. An empty input also encodes to an
				// empty string, so callers cannot tell that result from a failure.
				Console.WriteLine(ex.Message);
				StrByte = null;
				RetVal = "";	
			}
			return RetVal;
		}
        #endregion

        #region Decode
        /// <summary>
        /// Decode string using UTF8
        /// </summary>
        /// <param name="toDecode">string to decode</param>
        /// <returns>success : decoded string, failure : ""</returns>
        public static string Decode(string toDecode)
        {
            string RetVal = null;
            byte[] StrByte;

            try
            {
                // Input that is not valid Base64 (bad characters or length) throws FormatException
                // here and ends in the catch.
                StrByte = Convert.FromBase64String(toDecode);
                // Bytes that are not valid UTF-8 do not cause an error; GetString replaces them
                // with the replacement character.
                RetVal = Encoding.UTF8.GetString(StrByte, 0, StrByte.Length);
                if (StrByte != null & StrByte.Length > 0)
                {
                    Array.Clear(StrByte, 0, StrByte.Length);
                }
                StrByte = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                StrByte = null;
                RetVal = "";
            }
            return RetVal;
        }
        #endregion
        #endregion
    }
}

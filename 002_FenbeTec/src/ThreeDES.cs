/*
 * Encrypts a UTF-8 string with Triple DES in ECB mode with PKCS7 padding and returns the
 * ciphertext as Base64. The caller supplies the key bytes; ECB takes no IV.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace FenbeTec
{
    class ThreeDES
    {
        #region Methods

        /// <summary>
        /// Encrypt by ThreeDES
        /// </summary>
        /// <param name="toEncrypt">string to encrypt</param>
        /// <returns>encrypted string in Base64</returns>
        public static string Encrypt(string toEncrypt, byte[] keys)
        {
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

            TripleDESCryptoServiceProvider tDes = new TripleDESCryptoServiceProvider();
            // The key must be 16 or 24 bytes long, otherwise the setter throws.
            tDes.Key = keys;
            tDes.Mode = CipherMode.ECB;
            tDes.Padding = PaddingMode.PKCS7;

            ICryptoTransform transform = tDes.CreateEncryptor();

            // PKCS7 always adds padding, so the output length is the input rounded up to the next
            // multiple of 8. For example, 5 bytes become 8, and 8 bytes become 16.
            byte[] encrypt = transform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            tDes.Clear();

            return Convert.ToBase64String(encrypt, 0, encrypt.Length);
        }
        #endregion
    }
}

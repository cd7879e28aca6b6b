/*
 * Holds one error type for the outcome of a request. It is built either from a Type value or from
 * a numeric status code looked up in a fixed table. The stored value is set only in a constructor
 * and never changes afterwards. Succeeded, Failed, ToString and Equals all read that one value,
 * and only NoError counts as success.
 */
using System;
using System.Collections.Generic;

namespace FenbeTec
{
    public class RequestError
    {
        private RequestError.Type _errorType;
        /// <summary>
        /// Maps status codes to error types. NotConnected, BadFormat, WrongLoginInformation,
        /// EntryDoesNotExist, ConnectionError and RequestCanceled have no code here, so they only
        /// come from the Type constructor; UnknownError also comes from an unmatched code.
        /// </summary>
        private static Dictionary<int, Type> _StatusToError = new Dictionary<int, Type>()
        {
            { 0, Type.NoError },
            { 2, Type.AuthenticationFail },
            { 3, Type.InvalidPayload },
            { 5, Type.DeveloperAuthenticationFail },
            { 12, Type.XmlPayloadError },
            { 200, Type.ReadOnlyPermission },
            { 211, Type.NameBlank },
            { 213, Type.NameTooLong },
            { 214, Type.AlreadyExists },
            { 218, Type.DirectoryDoesNotExist },
            { 219, Type.FileDoesNotExist },
            { 220, Type.GeneralFileError },
            { 221, Type.FileExceedsSizeLimit },
            { 224, Type.NotEnoughSpace },
            { 225, Type.InvalidUploadParameter },
            { 226, Type.UserAccountClosed },
            { 251, Type.TransactionIDDoesNotExist },
            { 250, Type.ChecksumDoesNotMatch },
            { 252, Type.InvalidTransactionID },
            { 999, Type.GeneralError },
        };

        /// <summary>
        /// The values are implicit and run on from NoError = 0, so they are not the status codes.
        /// For example, AuthenticationFail is 4 while its status code is 2.
        /// </summary>
        public enum Type
        {
            NoError = 0,
            NotConnected,
            BadFormat,
            WrongLoginInformation,
            AuthenticationFail,
            InvalidPayload,
            DeveloperAuthenticationFail,
            XmlPayloadError,
            ReadOnlyPermission,
            NameBlank,
            NameTooLong,
            AlreadyExists,
            DirectoryDoesNotExist,
            FileDoesNotExist,
            EntryDoesNotExist,
            GeneralFileError,
            FileExceedsSizeLimit,
            NotEnoughSpace,
            InvalidUploadParameter,
            UserAccountClosed,
            ChecksumDoesNotMatch,
            TransactionIDDoesNotExist,
            InvalidTransactionID,
            GeneralError,

            ConnectionError,
            RequestCanceled,
            UnknownError,
        };

        public RequestError()
        {
            _errorType = RequestError.Type.NoError;
        }

        public RequestError(RequestError.Type type)
        {
            _errorType = type;
        }

        public RequestError(int statusCode)
        {
            try
            {
                // The indexer throws KeyNotFoundException for a code missing from the table, such
                // as 404, and the catch turns that into UnknownError.
                _errorType = _StatusToError[statusCode];
            }
            catch (Exception)
            {
                _errorType = RequestError.Type.UnknownError;
            }
        }

        public bool Succeeded()
        {
            return (_errorType == Type.NoError);
        }
        public bool Failed()
        {
            return !Succeeded();
        }

        public override string ToString()
        {
            return _errorType.ToString();
        }

        /// <summary>
        /// This overload takes an enum value only and does not override object.Equals, so comparing
        /// two RequestError instances still compares references.
        /// </summary>
        public bool Equals(RequestError.Type errorType)
        {
            return _errorType == errorType;
        }
    }
}

using System;
using System.Linq;
using System.Net;
using StorageServer;

namespace FenbeTec.Tests
{
    /// <summary>
    /// Starts the storage stand-in once for the tests, points .NET's proxy setting at it and pins its
    /// certificate, so the client's https URLs reach it unchanged.
    /// </summary>
    public sealed class StorageFixture : IDisposable
    {
        public const string UserID = "alice";
        public const string Password = "Secret1";
        public const string SequenceID = "SEQ-TEST";
        public const string ProgKey = "0123456789abcdefghijklmnopqrstuv";

        public Server Server { get; }

        public StorageFixture()
        {
            Server = Server.Start(UserID, Password, SequenceID, ProgKey);
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Server.ProxyPort);
            byte[] pinned = Server.Certificate.RawData;
#pragma warning disable SYSLIB0014
            ServicePointManager.ServerCertificateValidationCallback =
                (sender, certificate, chain, errors) => certificate != null && certificate.GetRawCertData().SequenceEqual(pinned);
#pragma warning restore SYSLIB0014
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}

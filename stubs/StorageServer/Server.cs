// Stand-in for the cloud-storage service (see Program.cs): the HTTPS endpoint that serves the storage
// requests, and the CONNECT proxy in front of it through which clients reach the service's host names.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace StorageServer
{
    public sealed class Server : IDisposable
    {
        /// <summary>
        /// The portal the client names, and the gateway and relays this service hands out.
        /// </summary>
        public static readonly string[] HostNames =
            { "sp.storage.example", "sg.storage.example", "ir.storage.example", "wr.storage.example", "jr.storage.example" };

        public X509Certificate2 Certificate { get; }
        public int ProxyPort { get { return ((IPEndPoint)_proxy.LocalEndpoint).Port; } }

        private readonly WebApplication _app;
        private readonly TcpListener _proxy;
        private readonly int _httpsPort;

        public static Server Start(string userId, string password, string sequenceId, string progKey, int proxyPort = 0)
        {
            return new Server(new StorageService(userId, password, sequenceId, progKey), proxyPort);
        }

        private Server(StorageService service, int proxyPort)
        {
            Certificate = MakeCertificate();

            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k =>
            {
                k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(Certificate));
                // header values go out as Latin-1, as clients read them, so a file's name comes back whole
                k.ResponseHeaderEncodingSelector = name => Encoding.Latin1;
            });
            _app = builder.Build();
            _app.Run(service.Handle);
            _app.StartAsync().GetAwaiter().GetResult();
            _httpsPort = new Uri(_app.Urls.First()).Port;

            _proxy = new TcpListener(IPAddress.Loopback, proxyPort);
            _proxy.Start();
            _ = AcceptLoop();
        }

        private static X509Certificate2 MakeCertificate()
        {
            using (RSA key = RSA.Create(2048))
            {
                var request = new CertificateRequest("CN=" + HostNames[0], key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var names = new SubjectAlternativeNameBuilder();
                foreach (string host in HostNames)
                {
                    names.AddDnsName(host);
                }
                request.CertificateExtensions.Add(names.Build());
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(
                    new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                using (X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1)))
                {
                    return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pkcs12), null);
                }
            }
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _proxy.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Tunnel(client);
            }
        }

        /// <summary>
        /// Answers one CONNECT to a host of this service by piping the connection to the HTTPS endpoint;
        /// any other request or host is refused, so nothing leaves this machine.
        /// </summary>
        private async Task Tunnel(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string[] requestLine = (await ReadHead(stream)).Split(' ');
                    string host = requestLine.Length > 1 ? requestLine[1].Split(':')[0] : "";
                    if (requestLine[0] != "CONNECT" || !HostNames.Contains(host))
                    {
                        await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 403 Forbidden\r\nContent-Length: 0\r\n\r\n"));
                        return;
                    }
                    using (var upstream = new TcpClient())
                    {
                        await upstream.ConnectAsync(IPAddress.Loopback, _httpsPort);
                        await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                        NetworkStream up = upstream.GetStream();
                        await Task.WhenAny(stream.CopyToAsync(up), up.CopyToAsync(stream));
                    }
                }
                catch (Exception)
                {
                    // The client or the endpoint closed the connection.
                }
            }
        }

        /// <summary>
        /// Reads the proxy request up to its blank line, a byte at a time so no TLS byte is taken.
        /// </summary>
        private static async Task<string> ReadHead(NetworkStream stream)
        {
            var head = new StringBuilder();
            var one = new byte[1];
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                if (await stream.ReadAsync(one, 0, 1) == 0 || head.Length > 8192)
                {
                    break;
                }
                head.Append((char)one[0]);
            }
            return head.ToString();
        }

        public void Dispose()
        {
            _proxy.Stop();
            _app.StopAsync().GetAwaiter().GetResult();
            Certificate.Dispose();
        }
    }
}

// Stand-in for the cloud-storage service that FenbeTec.Client talks to; the real service cannot be had here.
// It answers every request that the client's builders send, keeps one user's folders and files in memory,
// and is reached as an HTTP CONNECT proxy (HTTPS_PROXY) that ends TLS with a certificate it makes at start.
//
//   dotnet run --project stubs/StorageServer -- --user ID --password PWD --sequence-id SID --prog-key KEY
//       [--port 8888] [--cert-pem FILE]
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace StorageServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }
            foreach (string required in new[] { "--user", "--password", "--sequence-id", "--prog-key" })
            {
                if (!options.ContainsKey(required))
                {
                    Console.Error.WriteLine("usage: StorageServer --user ID --password PWD --sequence-id SID --prog-key KEY [--port N] [--cert-pem FILE]");
                    return 2;
                }
            }

            int port = options.TryGetValue("--port", out string p) ? int.Parse(p) : 0;
            using (var server = Server.Start(options["--user"], options["--password"],
                options["--sequence-id"], options["--prog-key"], port))
            {
                if (options.TryGetValue("--cert-pem", out string pem))
                {
                    File.WriteAllText(pem, server.Certificate.ExportCertificatePem());
                    Console.WriteLine("certificate written to " + pem);
                }
                Console.WriteLine("proxy listening on http://127.0.0.1:" + server.ProxyPort);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
            return 0;
        }
    }
}

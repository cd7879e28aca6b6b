/*
 * Main calls the client's asynchronous API one request at a time. Each callback prints its result
 * and sets one shared event, and Main waits on that event before the next call. Because of that
 * wait, the folder and file IDs caught in one callback are ready for the next request. The exit
 * code is 2 for too few arguments and 1 when the first login leaves the client disconnected.
 * Otherwise it is 0, whatever errors the later steps print.
 */
using System;
using System.IO;
using System.Threading;
using FenbeTec;

namespace Example
{
    /// <summary>
    /// Logs in, creates a folder, uploads a file, browses, finds it, downloads it, removes it and logs out,
    /// then shows a refused login with a wrong password; prints each callback's result.
    /// usage: Example FILE USER PASSWORD SEQUENCE_ID PROG_KEY
    /// </summary>
    static class Program
    {
        /// <summary>
        /// An AutoResetEvent lets one waiter through per Set and then resets, so each Wait pairs
        /// with one callback; WaitOne has no timeout, so a callback that never comes blocks Main.
        /// </summary>
        static readonly AutoResetEvent s_returned = new AutoResetEvent(false);

        static void Wait()
        {
            s_returned.WaitOne();
        }

        static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.Error.WriteLine("usage: Example FILE USER PASSWORD SEQUENCE_ID PROG_KEY");
                return 2;
            }
            string path = args[0];
            // Per the usage line, the fourth and fifth arguments are the sequence ID and program
            // key.
            var client = new Client(new ApplicationInfo(args[3], args[4]));

            client.Login(new LoginInfo(args[1], args[2]), (error, userData) =>
            {
                Console.WriteLine("login: " + error + ", root folder " + client.RootFolderID);
                s_returned.Set();
            }, null);
            Wait();
            // Only the first login is checked; later failures still let the steps that follow run.
            if (!client.Connected)
            {
                return 1;
            }

            // Written in the callback and read only after Wait returns.
            int folderID = 0;
            // Tick count makes the folder name differ on each run.
            client.CreateFolder(client.RootFolderID, "Example " + DateTime.Now.Ticks, (error, parent, name, id, userData) =>
            {
                Console.WriteLine("create folder: " + error + ", " + name + " is " + id);
                folderID = id;
                s_returned.Set();
            }, null);
            Wait();

            int fileID = 0;
            // The whole file is kept in memory so the download can be compared with it.
            byte[] content = System.IO.File.ReadAllBytes(path);
            client.Upload(new MemoryStream(content), Path.GetFileName(path), folderID, 0, (error, folder, name, id, userData) =>
            {
                Console.WriteLine("upload: " + error + ", " + name + " is " + id);
                fileID = id;
                s_returned.Set();
            }, null);
            Wait();

            client.Browse(folderID, (error, browsed, folders, files, userData) =>
            {
                Console.WriteLine("browse: " + error + ", " + (files == null ? 0 : files.Count) + " file(s)");
                if (files != null)
                {
                    files.ForEach(f => Console.WriteLine("  " + f));
                }
                s_returned.Set();
            }, null);
            Wait();

            client.Find(folderID, Path.GetFileName(path), (error, parent, name, id, userData) =>
            {
                Console.WriteLine("find: " + error + ", " + name + " is " + id);
                s_returned.Set();
            }, null);
            Wait();

            client.Download(fileID, (error, id, name, stream, userData) =>
            {
                var downloaded = new MemoryStream();
                // A null stream leaves the copy empty, so it compares as "same bytes" only for an
                // empty upload.
                if (stream != null)
                {
                    stream.CopyTo(downloaded);
                }
                // Equal Base64 strings mean equal byte arrays.
                bool same = Convert.ToBase64String(downloaded.ToArray()) == Convert.ToBase64String(content);
                Console.WriteLine("download: " + error + ", " + name + ", " + downloaded.Length + " bytes, "
                    + (same ? "same bytes" : "different bytes"));
                s_returned.Set();
            }, null);
            Wait();

            client.RemoveFiles(new[] { fileID }, (error, ids, userData) =>
            {
                Console.WriteLine("remove: " + error);
                s_returned.Set();
            }, null);
            Wait();

            // Logout takes no callback, so nothing is waited for here.
            client.Logout();
            Console.WriteLine("logout: connected " + client.Connected);

            client.Login(new LoginInfo(args[1], args[2] + "-wrong"), (error, userData) =>
            {
                Console.WriteLine("login with a wrong password: " + error);
                s_returned.Set();
            }, null);
            Wait();
            // Returns 0 whatever the wrong-password login reported.
            return 0;
        }
    }
}

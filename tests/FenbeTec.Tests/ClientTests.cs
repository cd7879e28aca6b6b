/*
 * Drives the client against a storage service over the network, with one xUnit test per operation:
 * each test logs in, makes a folder of its own and checks what the client reports. The helpers at
 * the top turn each callback-style call into a blocking call through Returned. A test therefore
 * reads as plain sequential steps, and it fails after s_timeout instead of hanging. Folders,
 * files, ids and errors reach the test only through those callbacks, and the helpers return them
 * as tuples. One test swaps the process-wide default web proxy and must put it back before it
 * ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace FenbeTec.Tests
{
    /// <summary>
    /// xUnit builds one StorageFixture and shares it among every test of this class.
    /// </summary>
    public class ClientTests : IClassFixture<StorageFixture>
    {
        /// <summary>
        /// Upper bound for every wait on a callback, including the aborted login. Past it the test
        /// fails instead of blocking the run.
        /// </summary>
        private static readonly TimeSpan s_timeout = TimeSpan.FromSeconds(30);

        public ClientTests(StorageFixture storage)
        {
        }

        /// <summary>
        /// Starts a call and waits for its callback's result.
        /// </summary>
        private static T Returned<T>(Action<Action<T>> call)
        {
            var done = new TaskCompletionSource<T>();
            // The call gets SetResult as its callback, so the first result completes the task. A
            // second callback would make SetResult throw InvalidOperationException.
            call(done.SetResult);
            // Wait returns false after s_timeout instead of throwing, so a lost callback becomes a
            // failed assertion with a message. Result is read only once the task has completed.
            Assert.True(done.Task.Wait(s_timeout), "the callback never came");
            return done.Task.Result;
        }

        private static Client NewClient(string progKey = StorageFixture.ProgKey)
        {
            return new Client(new ApplicationInfo(StorageFixture.SequenceID, progKey));
        }

        private static RequestError Login(Client client, string password = StorageFixture.Password)
        {
            // The callback's second argument is dropped; only the error reaches the caller.
            return Returned<RequestError>(r => client.Login(new LoginInfo(StorageFixture.UserID, password), (e, u) => r(e), null));
        }

        private static Client LoggedIn()
        {
            Client client = NewClient();
            RequestError error = Login(client);
            // The error's text is the assertion message, so a failed login shows why it failed.
            Assert.True(error.Succeeded(), error.ToString());
            return client;
        }

        private static (RequestError error, int id) CreateFolder(Client client, int parent, string name)
        {
            return Returned<(RequestError, int)>(r => client.CreateFolder(parent, name, (e, p, n, id, u) => r((e, id)), null));
        }

        private static int NewFolder(Client client)
        {
            // A fresh GUID keeps this name apart from every other folder the tests create under
            // the root. A taken name is refused there, as CreateFolderRefusesATakenOrBlankName
            // checks.
            var created = CreateFolder(client, client.RootFolderID, "folder " + Guid.NewGuid());
            Assert.True(created.error.Succeeded(), created.error.ToString());
            return created.id;
        }

        private static (RequestError error, int id) Upload(Client client, int folder, string name, string text, int overwrite = 0)
        {
            // This stream starts at position 0. The last steps of
            // UploadStoresTheFileAndOverwritesByFileId cover a stream whose position is already at
            // its end.
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(text));
            // An overwrite of 0 gives a new file. A nonzero value names the file to replace, as
            // UploadStoresTheFileAndOverwritesByFileId uses it.
            return Returned<(RequestError, int)>(r => client.Upload(stream, name, folder, overwrite, (e, f, n, id, u) => r((e, id)), null));
        }

        private static (RequestError error, List<Folder> folders, List<File> files) Browse(Client client, int folder)
        {
            return Returned<(RequestError, List<Folder>, List<File>)>(r =>
                client.Browse(folder, (e, b, folders, files, u) => r((e, folders, files)), null));
        }

        private static (RequestError error, int id) Find(Client client, int folder, string name)
        {
            return Returned<(RequestError, int)>(r => client.Find(folder, name, (e, p, n, id, u) => r((e, id)), null));
        }

        private static (RequestError error, string name, string text) Download(Client client, int file)
        {
            return Returned<(RequestError, string, string)>(r => client.Download(file, (e, id, name, stream, u) =>
                r((e, name, stream == null ? null : new StreamReader(stream).ReadToEnd())), null));
        }

        private static RequestError RemoveFiles(Client client, params int[] files)
        {
            return Returned<RequestError>(r => client.RemoveFiles(files, (e, ids, u) => r(e), null));
        }

        [Fact]
        public void LoginConnectsToTheRootFolderAndLogoutDisconnects()
        {
            Client client = NewClient();
            var changed = new List<string>();
            // The handler is attached before login, so it records the Connected change raised
            // while logging in.
            client.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Assert.True(Login(client).Succeeded());
            Assert.True(client.Connected);
            Assert.Equal(StorageFixture.UserID, client.UserID);
            Assert.NotEqual(0, client.RootFolderID);
            Assert.Contains("Connected", changed);

            client.Logout();
            Assert.False(client.Connected);
            // After Logout the user id reads "---" instead of the last user's id.
            Assert.Equal("---", client.UserID);
        }

        [Fact]
        public void BrowseListsTheFoldersAndFilesOfAFolder()
        {
            Client client = LoggedIn();
            int folder = NewFolder(client);
            int sub = CreateFolder(client, folder, "sub").id;
            // inner.txt holds 5 bytes one level down, so it shows only in sub's size. Browsing
            // folder lists sub with size 5 and a.txt with size 3.
            Upload(client, sub, "inner.txt", "12345");
            int file = Upload(client, folder, "a.txt", "abc").id;

            var browsed = Browse(client, folder);

            Assert.True(browsed.error.Succeeded());
            // Single also proves that inner.txt is not listed among folder's own files and that
            // nothing else is in the new folder.
            Assert.Equal(sub, browsed.folders.Single().ID);
            Assert.Equal("sub", browsed.folders.Single().name);
            Assert.Equal(5, browsed.folders.Single().size);
            Assert.Equal(file, browsed.files.Single().ID);
            Assert.Equal("a.txt", browsed.files.Single().name);
            Assert.Equal(3, browsed.files.Single().size);
        }

        [Fact]
        public void FindGivesTheIdOfANamedEntry()
        {
            Client client = LoggedIn();
            int folder = NewFolder(client);
            // The name holds a non-ASCII letter, so the lookup checks that it comes back unchanged
            // from the service.
            int file = Upload(client, folder, "notes é.txt", "x").id;

            var found = Find(client, folder, "notes é.txt");

            Assert.True(found.error.Succeeded());
            Assert.Equal(file, found.id);
        }

        [Fact]
        public void CreateFolderAddsAFolderUnderItsParent()
        {
            Client client = LoggedIn();
            string name = "created " + Guid.NewGuid();

            var created = CreateFolder(client, client.RootFolderID, name);

            Assert.True(created.error.Succeeded());
            // The new folder must show up under the root with both its id and its exact name.
            Assert.Contains(Browse(client, client.RootFolderID).folders, f => f.ID == created.id && f.name == name);
        }

        [Fact]
        public void UploadStoresTheFileAndOverwritesByFileId()
        {
            Client client = LoggedIn();
            int folder = NewFolder(client);

            var uploaded = Upload(client, folder, "song.txt", "first");
            Assert.True(uploaded.error.Succeeded(), uploaded.error.ToString());
            Assert.NotEqual(0, uploaded.id);

            // Passing the first file's id overwrites it. The id stays the same, and the listing
            // still holds a single file of 14 bytes, the length of "second version".
            var overwritten = Upload(client, folder, "song.txt", "second version", uploaded.id);
            Assert.True(overwritten.error.Succeeded(), overwritten.error.ToString());
            Assert.Equal(uploaded.id, overwritten.id);
            Assert.Equal(14, Browse(client, folder).files.Single().size);

            // a stream its caller has just written is uploaded whole, from its start
            var written = new MemoryStream();
            // After this Write the stream's position is 7, equal to its length, so reading from
            // the current position would give no bytes.
            written.Write(Encoding.UTF8.GetBytes("written"), 0, 7);
            // The error is not checked here; a failed upload shows up as the downloaded text not
            // matching.
            int file = Returned<int>(r => client.Upload(written, "written.txt", folder, 0, (e, f, n, id, u) => r(id), null));
            Assert.Equal("written", Download(client, file).text);
        }

        [Fact]
        public void DownloadGivesTheUploadedBytesAndName()
        {
            Client client = LoggedIn();
            // Both the name and the content make the round trip: a non-ASCII name and text shaped
            // like XML.
            int file = Upload(client, NewFolder(client), "voice é.xml", "<RogA />").id;

            var downloaded = Download(client, file);

            Assert.True(downloaded.error.Succeeded());
            Assert.Equal("voice é.xml", downloaded.name);
            Assert.Equal("<RogA />", downloaded.text);
        }

        [Fact]
        public void RemoveFilesDeletesThem()
        {
            Client client = LoggedIn();
            int folder = NewFolder(client);
            int first = Upload(client, folder, "1.txt", "1").id;
            int second = Upload(client, folder, "2.txt", "2").id;

            // Both ids go in a single call.
            Assert.True(RemoveFiles(client, first, second).Succeeded());
            // The folder held only these two files, so an empty listing means both are gone.
            Assert.Empty(Browse(client, folder).files);
        }

        [Fact]
        public void AbortRequestCancelsALoginThatGetsNoAnswer()
        {
            // A service that takes the connection and never answers; the tests of this class run one by one.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            // The current default proxy is kept so the finally block can restore it. The setting
            // is process-wide and would otherwise route later requests to a stopped listener.
            IWebProxy storage = WebRequest.DefaultWebProxy;
            // Port 0 let the system pick a free port, which is read back here from LocalEndpoint.
            // The login's request is then sent to this proxy address.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            try
            {
                Client client = NewClient();
                var done = new TaskCompletionSource<RequestError>();
                Client.RequestStatus status = client.Login(new LoginInfo(StorageFixture.UserID, StorageFixture.Password),
                    (e, u) => done.SetResult(e), null);
                // AcceptTcpClient blocks until the login's request has connected. The abort
                // therefore comes while the request waits for an answer, not before it is sent.
                using (TcpClient connection = silent.AcceptTcpClient())
                {
                    status.AbortRequest();

                    // Even after an abort the callback must arrive, carrying the error checked
                    // below.
                    Assert.True(done.Task.Wait(s_timeout));
                }
                // The connection is closed only after the callback, so the cancellation comes from
                // the abort and not from the peer dropping the socket.
                Assert.True(done.Task.Result.Equals(RequestError.Type.RequestCanceled), done.Task.Result.ToString());
                Assert.False(client.Connected);
            }
            finally
            {
                // Restored even when an assertion fails, since the proxy setting outlives this
                // test.
                WebRequest.DefaultWebProxy = storage;
                silent.Stop();
            }
        }

        [Fact]
        public void LoginIsRefusedForAWrongPasswordOrProgKey()
        {
            Client client = NewClient();
            // A wrong password is reported as AuthenticationFail, and the client stays
            // disconnected.
            Assert.True(Login(client, "wrong").Equals(RequestError.Type.AuthenticationFail));
            Assert.False(client.Connected);

            // A progKey other than the fixture's gives DeveloperAuthenticationFail instead.
            Client wrongKey = NewClient("0123456789abcdefghijklmnopqrstuX");
            Assert.True(Login(wrongKey).Equals(RequestError.Type.DeveloperAuthenticationFail));
            Assert.False(wrongKey.Connected);
        }

        [Fact]
        public void CallsWhileNotConnectedFailAtOnce()
        {
            Client client = NewClient();
            // No login comes before these calls. The error is read straight from each returned
            // status, with no waiting, and every callback fails the test if it runs.
            Client.RequestStatus[] statuses =
            {
                client.Browse(1, (e, b, d, f, u) => Assert.Fail("no callback"), null),
                client.Find(1, "a", (e, p, n, id, u) => Assert.Fail("no callback"), null),
                client.CreateFolder(1, "a", (e, p, n, id, u) => Assert.Fail("no callback"), null),
                client.Download(1, (e, id, n, s, u) => Assert.Fail("no callback"), null),
                client.Upload(new MemoryStream(), "a", 1, 0, (e, f, n, id, u) => Assert.Fail("no callback"), null),
                client.RemoveFiles(new[] { 1 }, (e, ids, u) => Assert.Fail("no callback"), null),
            };
            Assert.All(statuses, s => Assert.True(s.Error.Equals(RequestError.Type.NotConnected)));
        }

        [Fact]
        public void FindReportsAnEntryThatDoesNotExist()
        {
            Client client = LoggedIn();

            // The new folder is empty, so any name misses.
            var found = Find(client, NewFolder(client), "missing.txt");

            Assert.True(found.error.Equals(RequestError.Type.EntryDoesNotExist));
            // A lookup that misses reports id 0.
            Assert.Equal(0, found.id);
        }

        [Fact]
        public void CreateFolderRefusesATakenOrBlankName()
        {
            Client client = LoggedIn();
            int folder = NewFolder(client);
            // The first creation's result is not checked. The second, with the same name, must be
            // refused and give id 0.
            CreateFolder(client, folder, "taken");

            var taken = CreateFolder(client, folder, "taken");
            // A name made only of whitespace counts as blank.
            var blank = CreateFolder(client, folder, " ");

            Assert.True(taken.error.Equals(RequestError.Type.AlreadyExists));
            Assert.Equal(0, taken.id);
            Assert.True(blank.error.Equals(RequestError.Type.NameBlank));
        }

        [Fact]
        public void RemoveFilesRefusesAnUnknownFileId()
        {
            Client client = LoggedIn();
            int file = Upload(client, NewFolder(client), "kept.txt", "k").id;

            // 987654 is an id that no upload here returned. The call fails as a whole, and the
            // download proves that the known file in the same call was kept.
            Assert.True(RemoveFiles(client, file, 987654).Equals(RequestError.Type.FileDoesNotExist));
            Assert.True(Download(client, file).error.Succeeded());
        }
    }
}

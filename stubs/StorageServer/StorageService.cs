// Stand-in for the cloud-storage service (see Program.cs): answers the requests that FenbeTec's builders
// send, at their paths, with the XML their responses parse and the status codes that RequestError maps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

namespace StorageServer
{
    sealed class StorageService
    {
        private class Entry
        {
            public int Id;
            public int ParentId;
            public string Name;
            public byte[] Data; // null for a folder
        }

        private class Upload
        {
            public int FolderId;
            public string Name;
            public int Size;
            public int OverwriteId;
            public MemoryStream Data = new MemoryStream();
        }

        private const int Ok = 0, AuthenticationFail = 2, DeveloperAuthenticationFail = 5, XmlPayloadError = 12,
            NameBlank = 211, AlreadyExists = 214, DirectoryDoesNotExist = 218, FileDoesNotExist = 219,
            InvalidUploadParameter = 225, TransactionIDDoesNotExist = 251;

        private readonly object _lock = new object();
        private readonly string _userId, _password, _sequenceId, _progKey;
        private readonly int _rootId;
        private readonly Dictionary<int, Entry> _entries = new Dictionary<int, Entry>();
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly Dictionary<string, Upload> _uploads = new Dictionary<string, Upload>();
        private int _lastId = 1000;

        public StorageService(string userId, string password, string sequenceId, string progKey)
        {
            _userId = userId;
            _password = password;
            _sequenceId = sequenceId;
            _progKey = progKey;
            _rootId = Add(0, "", null).Id;
        }

        public async Task Handle(HttpContext context)
        {
            HttpRequest request = context.Request;
            var body = new MemoryStream();
            await request.Body.CopyToAsync(body);
            string path = request.Path.Value;

            if (path.StartsWith("/webrelay/directdownload/"))
            {
                Entry file;
                lock (_lock)
                {
                    file = FindFile(request, path);
                }
                if (file == null)
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                context.Response.Headers["Content-Disposition"] = "attachment; filename=\"" + file.Name + "\"";
                await context.Response.Body.WriteAsync(file.Data);
                return;
            }

            XElement reply;
            lock (_lock)
            {
                reply = Answer(request, path, body.ToArray());
            }
            if (reply == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.WriteAsync(reply.ToString());
        }

        private XElement Answer(HttpRequest request, string path, byte[] body)
        {
            string root;
            switch (path)
            {
                case "/member/requestservicegateway/": root = "requestservicegateway"; break;
                case "/member/acquiretoken/": root = "aaa"; break;
                case "/folder/getmysyncfolder/": root = "getmysyncfolder"; break;
                case "/folder/browse/": root = "browse"; break;
                case "/find/propfind/": root = "propfind"; break;
                case "/folder/create/": root = "create"; break;
                case "/file/remove/": root = "remove"; break;
                case "/webrelay/initbinaryupload/": root = "initbinaryupload"; break;
                case "/webrelay/resumebinaryupload/": root = "resumebinaryupload"; break;
                case "/webrelay/finishbinaryupload/": root = "finishbinaryupload"; break;
                default: return null;
            }
            if (request.Method != "POST" || !Signed(request))
            {
                return Reply(root, DeveloperAuthenticationFail);
            }

            if (path.StartsWith("/webrelay/"))
            {
                var query = request.Query;
                if (!_tokens.Contains((string)query["tk"]))
                {
                    return Reply(root, AuthenticationFail);
                }
                switch (root)
                {
                    case "initbinaryupload": return InitUpload(root, query);
                    case "resumebinaryupload": return ResumeUpload(root, query, body);
                    default: return FinishUpload(root, query);
                }
            }

            XElement xml;
            try
            {
                xml = XElement.Parse(Encoding.UTF8.GetString(body));
            }
            catch (Exception)
            {
                return Reply(root, XmlPayloadError);
            }
            if (xml.Name.LocalName != root)
            {
                return Reply(root, XmlPayloadError);
            }
            string userId = (string)xml.Element("userid");

            switch (root)
            {
                case "requestservicegateway":
                    return userId == _userId && (string)xml.Element("password") == Md5(_password.ToLower())
                        ? Reply(root, Ok, new XElement("servicegateway", Server.HostNames[1]))
                        : Reply(root, AuthenticationFail);
                case "aaa":
                    return AcquireToken(root, userId, (string)xml.Element("symmetrypwd"));
            }

            if (userId != _userId || !_tokens.Contains((string)xml.Element("token")))
            {
                return Reply(root, AuthenticationFail);
            }
            switch (root)
            {
                case "getmysyncfolder": return Reply(root, Ok, new XElement("id", _rootId));
                case "browse": return Browse(root, (int)xml.Element("folderid"));
                case "propfind": return Find(root, (int)xml.Element("parent"), Decode((string)xml.Element("find")));
                case "create": return CreateFolder(root, (int)xml.Element("parent"), Decode((string)xml.Element("display")));
                default: return Remove(root, (string)xml.Element("id"));
            }
        }

        /// <summary>
        /// The Authorization header is an HMAC-SHA1 of its nonce, method and timestamp made with the
        /// application's progKey, and the cookie names the application's sequence id.
        /// </summary>
        private bool Signed(HttpRequest request)
        {
            string cookie = request.Headers["Cookie"];
            Match sid = Regex.Match(cookie ?? "", "(?:^|;)sid=([^;]*)");
            if (!sid.Success || sid.Groups[1].Value != _sequenceId)
            {
                return false;
            }

            var fields = new Dictionary<string, string>();
            foreach (Match field in Regex.Matches(request.Headers["Authorization"].ToString(), "(\\w+)=\"([^\"]*)\""))
            {
                fields[field.Groups[1].Value] = field.Groups[2].Value;
            }
            if (!fields.TryGetValue("signature", out string signature) || !fields.TryGetValue("nonce", out string nonce)
                || !fields.TryGetValue("timestamp", out string timestamp) || !fields.TryGetValue("signature_method", out string method))
            {
                return false;
            }
            string raw = UrlEncodeUpperCase("nonce=" + nonce + "&signature_method=" + method + "&timestamp=" + timestamp);
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(_progKey)))
            {
                return signature == UrlEncodeUpperCase(Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(raw))));
            }
        }

        /// <summary>
        /// The password comes 3DES-encrypted (ECB, PKCS7) with the first 24 characters of the progKey.
        /// </summary>
        private XElement AcquireToken(string root, string userId, string symmetryPassword)
        {
            string password;
            try
            {
                using (TripleDES des = TripleDES.Create())
                {
                    des.Key = Encoding.UTF8.GetBytes(_progKey.Trim().Substring(0, 24));
                    byte[] encrypted = Convert.FromBase64String(symmetryPassword);
                    password = Encoding.UTF8.GetString(des.DecryptEcb(encrypted, PaddingMode.PKCS7));
                }
            }
            catch (Exception)
            {
                password = null;
            }
            if (userId != _userId || password != _password.Trim())
            {
                return Reply(root, AuthenticationFail);
            }

            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            _tokens.Add(token);
            return Reply(root, Ok, new XElement("token", token),
                new XElement("inforelay", Server.HostNames[2]),
                new XElement("webrelay", Server.HostNames[3]),
                new XElement("jobrelay", Server.HostNames[4]));
        }

        private XElement Browse(string root, int folderId)
        {
            if (!IsFolder(folderId))
            {
                return Reply(root, DirectoryDoesNotExist);
            }
            var content = new List<object> { new XElement("parentfolder", new XElement("id", folderId)) };
            foreach (Entry entry in Children(folderId))
            {
                content.Add(entry.Data == null
                    ? new XElement("folder", new XElement("id", entry.Id), new XElement("display", Encode(entry.Name)),
                        new XElement("treesize", TreeSize(entry)))
                    : new XElement("file", new XElement("id", entry.Id), new XElement("display", Encode(entry.Name)),
                        new XElement("size", entry.Data.Length)));
            }
            return Reply(root, Ok, content.ToArray());
        }

        private XElement Find(string root, int parentId, string name)
        {
            if (!IsFolder(parentId))
            {
                return Reply(root, DirectoryDoesNotExist);
            }
            Entry found = Children(parentId).FirstOrDefault(e => e.Name == name);
            if (found == null)
            {
                return Reply(root, Ok, new XElement("type", "system.notfound"));
            }
            return Reply(root, Ok, new XElement("type", found.Data == null ? "system.folder" : "system.file"),
                new XElement("id", found.Id));
        }

        private XElement CreateFolder(string root, int parentId, string name)
        {
            if (!IsFolder(parentId))
            {
                return Reply(root, DirectoryDoesNotExist);
            }
            if (string.IsNullOrWhiteSpace(name))
            {
                return Reply(root, NameBlank);
            }
            if (Children(parentId).Any(e => e.Name == name))
            {
                return Reply(root, AlreadyExists);
            }
            return Reply(root, Ok, new XElement("id", Add(parentId, name, null).Id));
        }

        private XElement Remove(string root, string ids)
        {
            var files = new List<int>();
            foreach (string id in (ids ?? "").Split(','))
            {
                if (!int.TryParse(id, out int fileId) || !_entries.TryGetValue(fileId, out Entry entry) || entry.Data == null)
                {
                    return Reply(root, FileDoesNotExist);
                }
                files.Add(fileId);
            }
            files.ForEach(id => _entries.Remove(id));
            return Reply(root, Ok);
        }

        private XElement InitUpload(string root, IQueryCollection query)
        {
            var upload = new Upload { Name = Decode(query["na"]) };
            int.TryParse(query["pa"], out upload.FolderId);
            int.TryParse(query["fs"], out upload.Size);
            int.TryParse(query["fi"], out upload.OverwriteId);
            if (!IsFolder(upload.FolderId))
            {
                return Reply(root, DirectoryDoesNotExist);
            }
            if (string.IsNullOrWhiteSpace(upload.Name))
            {
                return Reply(root, NameBlank);
            }
            if (upload.OverwriteId != 0 && !(_entries.TryGetValue(upload.OverwriteId, out Entry old) && old.Data != null))
            {
                return Reply(root, FileDoesNotExist);
            }
            string transactionId = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
            _uploads[transactionId] = upload;
            return Reply(root, Ok, new XElement("transid", transactionId));
        }

        private XElement ResumeUpload(string root, IQueryCollection query, byte[] body)
        {
            if (!_uploads.TryGetValue(query["tx"], out Upload upload))
            {
                return Reply(root, TransactionIDDoesNotExist);
            }
            upload.Data.Write(body, 0, body.Length);
            return Reply(root, Ok);
        }

        private XElement FinishUpload(string root, IQueryCollection query)
        {
            string transactionId = query["tx"];
            if (!_uploads.TryGetValue(transactionId, out Upload upload))
            {
                return Reply(root, TransactionIDDoesNotExist);
            }
            _uploads.Remove(transactionId);
            if (upload.Data.Length != upload.Size)
            {
                return Reply(root, InvalidUploadParameter);
            }

            Entry file;
            if (upload.OverwriteId != 0 && _entries.TryGetValue(upload.OverwriteId, out file))
            {
                file.Name = upload.Name;
                file.Data = upload.Data.ToArray();
            }
            else if (Children(upload.FolderId).Any(e => e.Name == upload.Name))
            {
                return Reply(root, AlreadyExists);
            }
            else
            {
                file = Add(upload.FolderId, upload.Name, upload.Data.ToArray());
            }
            return Reply(root, Ok, new XElement("fileid", file.Id));
        }

        /// <summary>
        /// A direct download names its token in the path and the file in the "fi" parameter.
        /// </summary>
        private Entry FindFile(HttpRequest request, string path)
        {
            string token = path.Substring("/webrelay/directdownload/".Length).TrimEnd('/');
            if (!_tokens.Contains(token) || !int.TryParse(request.Query["fi"], out int fileId)
                || !_entries.TryGetValue(fileId, out Entry file) || file.Data == null)
            {
                return null;
            }
            return file;
        }

        private Entry Add(int parentId, string name, byte[] data)
        {
            var entry = new Entry { Id = ++_lastId, ParentId = parentId, Name = name, Data = data };
            _entries[entry.Id] = entry;
            return entry;
        }

        private bool IsFolder(int id)
        {
            return _entries.TryGetValue(id, out Entry entry) && entry.Data == null;
        }

        private IEnumerable<Entry> Children(int folderId)
        {
            return _entries.Values.Where(e => e.ParentId == folderId && e.Id != _rootId).OrderBy(e => e.Id).ToList();
        }

        private int TreeSize(Entry entry)
        {
            return entry.Data != null ? entry.Data.Length : Children(entry.Id).Sum(TreeSize);
        }

        private static XElement Reply(string root, int status, params object[] content)
        {
            return new XElement(root, new XElement("status", status), content);
        }

        private static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }

        private static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private static string Decode(string base64)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(base64 ?? ""));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static string UrlEncodeUpperCase(string value)
        {
            return Regex.Replace(HttpUtility.UrlEncode(value), "(%[0-9a-f][0-9a-f])", m => m.Value.ToUpper());
        }
    }
}

/*
 * Parses a folder-listing reply. It reads the status into the error and, on success, the listed
 * folder's ID and one Folder or File per child node. Any parse failure is turned into
 * UnknownError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace FenbeTec.HttpRequest
{        
    class BrowseFolder_Response : XmlResponse
    {
        public List<Folder> folders
        {
            get { return _folders; }
        }

        public List<File> files
        {
            get { return _files; }
        }

        public int BrowsedFolderID
        {
            get { return _browsedFolderID; }
        }

        public override void Init(string strData)
        {
            try
            {                
                // Both lists are created before parsing, so they are non-null after Init even when
                // the status failed.
                _folders = new List<Folder>();
                _files = new List<File>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strData);
                XmlNodeList nodeList = xmlDoc.SelectNodes(@"browse");
                int status = Convert.ToInt32(nodeList.Item(0).SelectNodes(@"status").Item(0).InnerText);
                _error = new RequestError(status);
                if (_error.Failed())
                {
                    return;
                }
                // The listed folder's ID comes from the id inside the parentfolder element.
                _browsedFolderID = Convert.ToInt32(nodeList.Item(0).SelectSingleNode(@"parentfolder").SelectSingleNode(@"id").InnerText);
                XmlNodeList folderNodeList = nodeList.Item(0).SelectNodes(@"folder");
                foreach (XmlNode node in folderNodeList)
                {
                    var folder = new Folder(node);
                    _folders.Add(folder);
                }
                XmlNodeList fileNodeList = nodeList.Item(0).SelectNodes(@"file");
                foreach (XmlNode node in fileNodeList)
                {
                    var file = new File(node);
                    _files.Add(file);
                }
            }
            catch (Exception)
            {
                // Entries parsed before the failure remain in the lists, but Client passes null
                // lists whenever the error reports failure.
                _error = new RequestError(RequestError.Type.UnknownError);
            }
        }

        private List<Folder> _folders;
        private List<File> _files;
        private int _browsedFolderID;
    }        
}

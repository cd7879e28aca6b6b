/*
 * Builds folder and file entries from XML nodes of a browse reply. The shared base reads the ID
 * and the Base64-encoded display name. Each subclass then reads its size from a different child:
 * treesize for folders, size for files.
 */
using System.Xml;

namespace FenbeTec
{
    public class FileSystemEntry
    {
        /// <summary>
        /// Attributes of a file system entry.
        /// </summary>
        public string name;
        public int ID;
        public long size;

        /// <summary>
        /// Create an instance from a Xml node. This function is internally called only.
        /// </summary>
        public FileSystemEntry(XmlNode node)
        {            
            // A missing id or display child throws NullReferenceException, and a non-numeric ID
            // throws FormatException. Both propagate to the caller, which for browsing is
            // BrowseFolder_Response.
            ID = System.Convert.ToInt32(node.SelectSingleNode("id").InnerText);
            name = Base64.Decode(node.SelectSingleNode("display").InnerText);
        }

        public override string ToString()
        {
            // For example, name "report", ID 42 and size 1024 give "report | 42 (1024 bytes)".
            return name + " | " + ID.ToString() + " (" + size.ToString() + " bytes)";
        }
    }

    /// <summary>
    /// Defines attributes of a folder.
    /// </summary>
    public class Folder : FileSystemEntry
    {
        /// <summary>
        /// Create an instance from a Xml node. This function is internally called only.
        /// </summary>
        public Folder(XmlNode node) : base(node)
        {
            // A folder's size comes from the treesize child rather than size.
            size = System.Convert.ToInt64(node.SelectSingleNode("treesize").InnerText);            
        }
    }

    /// <summary>
    /// Defines attributes of a file.
    /// </summary>
    public class File : FileSystemEntry
    {
        /// <summary>
        /// Create an instance from a Xml node. This function is internally called only.
        /// </summary>
        public File(XmlNode node) : base(node)
        {
            size = System.Convert.ToInt64(node.SelectSingleNode("size").InnerText);                       
        }
    }
}

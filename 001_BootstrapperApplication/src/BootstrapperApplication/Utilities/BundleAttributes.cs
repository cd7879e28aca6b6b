/*
 * Holds the bundle's display name, read from the DisplayName XML attribute.
 */
using System.Xml.Serialization;

namespace BootstrapperApplication.Utilities
{
    public class BundleAttributes
    {
        [XmlAttribute("DisplayName")]
        public string DisplayName { get; set; }
    }
}

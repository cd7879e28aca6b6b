using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Xml.Serialization;

namespace BootstrapperApplication.Utilities
{
    public class FeatureInfo
    {
        /// <summary>
        /// Mapped from the Package attribute, so this holds the package's id.
        /// </summary>
        [XmlAttribute("Package")]
        public string Id { get; set; }
        public FeatureState CurrentState { get; set; }
        public FeatureState FutureState { get; set; }
    }
}

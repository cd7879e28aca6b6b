/*
 * Describes one bundle feature, linked to its package by the Package attribute, along with its
 * current and future feature states.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Xml.Serialization;

namespace BootstrapperApplication.Utilities
{
    public class FeatureInfo
    {
        [XmlAttribute("Package")]
        public string PackageId { get; set; }
        public FeatureState CurrentState { get; set; }
        public FeatureState FutureState { get; set; }
    }
}

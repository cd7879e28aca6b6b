/*
 * Describes one bundle package. Its identity and display text come from XML attributes, while the
 * state, Installable and feature properties have no attribute mapping. Only FutureState raises
 * PropertyChanged, so a bound view refreshes when that value is assigned.
 */
using System.Collections.ObjectModel;
using  Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using  BootstrapperApplication.Helpers;
using System.Xml.Serialization;

namespace BootstrapperApplication.Utilities
{
    public class PackageInfo : NotifyPropertyChanged
    {
        private RequestState _futureState;

        [XmlAttribute("Package")]
        public string Id { get; set; }

        [XmlAttribute("DisplayName")]
        public string DisplayName { get; set; }

        [XmlAttribute("Description")]
        public string Description { get; set; }

        [XmlAttribute("InstallCondition")]
        public string InstallCondition { get; set; }

        /// <summary>
        /// Kept as the raw string from the XML and not parsed to a bool.
        /// </summary>
        [XmlAttribute("DisplayInternalUI")]
        public string DisplayInternalUI { get; set; }

        /// <summary>
        /// Setting this raises no notification, so bindings do not refresh from it.
        /// </summary>
        public PackageState CurrentState { get; set; }
        public RequestState FutureState
        {
            get { return this._futureState; }
            set
            {
                this._futureState = value;
                this.OnPropertyChanged("FutureState");
            }
        }
        public bool Installable { get; set; }

        public bool ContainsFeatures { get; set; }
        public Collection<FeatureInfo> Features { get; set; }
    }
}

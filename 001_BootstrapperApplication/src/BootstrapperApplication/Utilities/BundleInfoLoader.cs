/*
 * Reads BootstrapperApplicationData.xml from the folder of the running assembly and deserializes
 * it with XmlSerializer into a BundleInfo that holds package, feature and bundle records. Load
 * opens the file again on each call and returns a new object. The stream is closed when the using
 * block ends.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace BootstrapperApplication.Utilities
{
    public class BundleInfoLoader
    {
        public static BundleInfo Load()
        {
            var bundleInfo = "BootstrapperApplicationData.xml";
            // If the file is absent, the FileStream constructor throws FileNotFoundException,
            // which Load does not catch.
            var bundleInfoPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), bundleInfo);

            var s = new XmlSerializer(typeof(BundleInfo));
            using (var fs = new FileStream(bundleInfoPath, FileMode.Open))
            {
                var reader = XmlReader.Create(fs);
                return (BundleInfo)s.Deserialize(reader);
            }
        }
    }

    /// <summary>
    /// The root element name and namespace must match the file exactly, or Deserialize throws.
    /// </summary>
    [XmlRoot("BootstrapperApplicationData", Namespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData", IsNullable = false)]
    public class BundleInfo
    {
        /// <summary>
        /// Because this property has only a getter, XmlSerializer adds each repeated
        /// WixPackageProperties element into the instance created by the constructor.
        /// </summary>
        [XmlElement("WixPackageProperties")]
        public Collection<PackageInfo> Packages
        {
            get { return this._packages; }
        }
        private Collection<PackageInfo> _packages;

        [XmlElement("WixPackageFeatureInfo")]
        public Collection<FeatureInfo> Features
        {
            get { return this._features; }
        }
        private Collection<FeatureInfo> _features;

        [XmlElement("WixBundleProperties")]
        public BundleAttributes BundleAttributes
        {
            get;
            set;
        }

        /// <summary>
        /// Both collections are created here, so they are empty rather than null when the XML has
        /// no matching elements.
        /// </summary>
        public BundleInfo()
        {
            this._packages = new Collection<PackageInfo>();
            this._features = new Collection<FeatureInfo>();
        }
    }
}

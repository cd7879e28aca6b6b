/*
 * Keeps the application's user preferences in an XML file under the user's local application data
 * folder, with one static property per setting. Each getter reads the file through readXmlData and
 * each setter rewrites it through writeXmlData. Both take a shared lock, so threads in this
 * process never read and write at the same time. Each setting is an element named after the
 * setting whose Value attribute holds the text form. Parse turns that text back into the typed
 * value, and a missing file, element or unparsable text yields the getter's default.
 */
using System;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using ProductInfos;

namespace SonicStudioNB
{
    class AppSettings
    {
        // This object is used to synchronize access to the Settings file
        // between threads of this program.
        static object mutex = new object();

        /// <summary>
        /// Static initializers run in textual order, so this folder exists and its path is known
        /// before settingsFilePath is built from it. The folder name joins the product name and
        /// version with no separator.
        /// </summary>
        public static string tempFolderPath = Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + ProductAssemblyInfos.g_sAssemblyProduct + ProductAssemblyInfos.g_sAssemblyVersion).FullName;
        static string settingsFileName = "SonicStudioApp.pref";
        static string settingsFilePath = tempFolderPath+"\\"+settingsFileName;
          
        public static bool AWS_AutoLogin {
            get { return readXmlData<bool>("AWS_AutoLogin", false); }
            set { writeXmlData<bool>("AWS_AutoLogin", value); }
        }
        public static string AWS_UserID {
            get { return readXmlData<string>("AWS_UserID", null); }
            set { writeXmlData<string>("AWS_UserID", value); }
        }
        // Stored encrypted for the current Windows user (DPAPI); a value that cannot be decrypted reads as "".
        public static string AWS_Password
        {
            // A missing entry also gives an empty string, because decoding the null that
            // readXmlData returns throws.
            get
            {
                try { return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(readXmlData<string>("AWS_Password", null)), null, DataProtectionScope.CurrentUser)); }
                catch (Exception) { return ""; }
            }
            set { writeXmlData<string>("AWS_Password", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser))); }
        }

		public static bool FirstLaunch
		{
			get { return readXmlData<bool>("FirstLaunch", true); }
			set { writeXmlData<bool>("FirstLaunch", value); }
		}

        /// <summary>
        /// The nullable settings read as null when they were never saved, so callers can tell
        /// "unset" from false or 0.
        /// </summary>
        public static int? MicMode
        {
            get { return readXmlData<int?>("MicMode", null); }
            set { writeXmlData<int?>("MicMode", value); }
        }
        public static bool? HeadsetNoiseGateState
        {
            get { return readXmlData<bool?>("HeadsetNoiseGateState", null); }
            set { writeXmlData<bool?>("HeadsetNoiseGateState", value); }
        }
        public static bool? HeadsetANRState
        {
            get { return readXmlData<bool?>("HeadsetANRState", null); }
            set { writeXmlData<bool?>("HeadsetANRState", value); }
        }
        public static bool? ExtMicRtkNoiseSupressorState
        {
            get { return readXmlData<bool?>("ExtMicRtkNoiseSupressorState", null); }
            set { writeXmlData<bool?>("ExtMicRtkNoiseSupressorState", value); }
        }
        public static bool? ExtMicRtkAECState
        {
            get { return readXmlData<bool?>("ExtMicRtkAECState", null); }
            set { writeXmlData<bool?>("ExtMicRtkAECState", value); }
        }


		// Multi-thread safe method to read data named by "name" in the Settings file.
		// Values are stored as attributes (data) of xml elements (nodes) in XML file.
		static T readXmlData<T>(string name, T defaultValue)
        {
            T returnValue = defaultValue;


            // Read the Settings file
            lock (mutex)
            {
                XmlTextReader root = null;
                try
                {
                    root = new XmlTextReader(settingsFilePath);
                    root.XmlResolver = null;
                    while (root.Read())
                    {
                        // When the reader sits on an attribute, this moves it back to the owning
                        // element so that Name is an element name.
                        root.MoveToElement();

                        if (root.Name.Equals(name))
                        {
                            returnValue = Parse<T>(root.GetAttribute("Value"), defaultValue);
                            break;
                        }
                    }
                    root.Close();
                }
                catch (Exception)
                {
                    //Fail silently, keeping preexisting value untouched
                    if (root != null)
                        root.Close();
                }
            }


            return returnValue;
        }

        // Multi-thread safe method to update data named by "name" in the Settings file.
        // Values are stored as attributes (data) of xml elements (nodes) in XML file.
        static void writeXmlData<T>(string name, T value)
        {

            lock (mutex)
            {

                // Load the Settings file in an XmlDocument
                XmlDocument doc = new XmlDocument(); 
                doc.XmlResolver = null;
                try
                {
                    doc.Load(settingsFilePath);
                }
                catch
                {
                    var newElement = doc.CreateElement("Settings");
                    doc.AppendChild(newElement);
                }

                // Get the xml document root element
                XmlElement root = doc.DocumentElement;

                // Select the desired node in the settings xml
                XmlNode node = root.SelectSingleNode(name);

                // Create or update the node with new value
                if (node != null)
                {
                    node.Attributes["Value"].Value = value.ToString();
                }
                else
                {
                    XmlElement el = doc.CreateElement(name);
                    el.SetAttribute("Value", value.ToString());
                    root.AppendChild(el);
                }

                // Save the settings file
                try
                {
                    // If saving fails, the change is dropped without any error being shown.
                    doc.Save(settingsFilePath);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The type's TypeConverter reads the text with the invariant culture. For example, "True"
        /// gives true for bool, and text that cannot be converted falls back to defaultValue.
        /// </summary>
        public static T Parse<T>(string value, T defaultValue = default(T))
        {
            try
            {
                TypeConverter conv = TypeDescriptor.GetConverter(typeof(T));

                object cv = conv.ConvertFromString(null, CultureInfo.InvariantCulture, value);

                return (T)cv;
            }
            catch(Exception)
            { }

            return defaultValue;
        }
    }
}

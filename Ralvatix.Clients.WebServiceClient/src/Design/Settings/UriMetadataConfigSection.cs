/*
 * Keeps a list of service addresses in a configuration section as a single string attribute. The
 * setter XML-serializes the array as string[] and Base64-encodes the bytes, and the getter decodes
 * and deserializes them back. Callers work with UriAddresses, while UriAddressesInternal holds
 * only the encoded text that the configuration system stores.
 */
#region Using directives
using Ralvatix.Tools.HostFramework;
using System;
using System.Configuration;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

#endregion

namespace Ralvatix.Clients.WebServiceClient.Design.Settings
{
    public class UriMetadataConfigSection : ConfigurationSectionWithCachedProperties
    {
        
        #region Constructors
        /// <summary>
        /// MachineToLocalUser lets the section be defined in machine, application, roaming-user or
        /// local-user configuration, so each user can keep a separate address list.
        /// </summary>
        public UriMetadataConfigSection()
        {
            SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
        }
        #endregion

        #region Base Properties

        /// <summary>
        /// Адреса (URI) сервиса.
        /// </summary>
        [ConfigurationProperty("uriAddresses")]
        public string UriAddressesInternal
        {
            get
            {
                return (string)this["uriAddresses"];
            }
            set
            {
                this["uriAddresses"] = value;
            }
        }
        #endregion

        /// <summary>
        /// Each read deserializes a new array, so changing its elements leaves the stored value as
        /// it was. To persist a change, assign a whole array back to this property.
        /// </summary>
        public string[] UriAddresses
        {
            get
            {
                string[] result;
                // An absent or empty stored value yields an empty list; otherwise throws if the
                // stored value is not valid Base64.
                if (string.IsNullOrEmpty(UriAddressesInternal))
                    return new string[0];
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(UriAddressesInternal)))
                {
                    // Prohibiting DTDs and using no resolver means the decoded XML cannot pull in
                    // a DTD or any external resource.
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader reader = XmlReader.Create(stream, settings))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(string[]));
                        result = (string[])serializer.Deserialize(reader);
                    }
                }
                return result;
            }
            set
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(string[]));
                    serializer.Serialize(stream, value);
                    // ToArray copies the whole buffer no matter where the stream position is after
                    // serializing.
                    UriAddressesInternal = Convert.ToBase64String(stream.ToArray());
                }
            }
        }
    }
}

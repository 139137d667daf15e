/*
 * Stores a list of history settings group names in a configuration section as a single text
 * attribute. The setter binary-serializes the string array and Base64-encodes it into
 * HistorySettingsGroupNamesInternal. The getter reverses this, using a binder that accepts only
 * string and string-array types.
 */
using System;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Settings
{
    public class GroupTrendTagsDatasourceFormConfigSection : ConfigurationSectionWithCachedProperties
    {
        public GroupTrendTagsDatasourceFormConfigSection()
        {
            // MachineToLocalUser lets this section be defined at machine, application,
            // roaming-user and local-user configuration levels, so per-user settings can hold it.
            SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
        }

        /// <summary>
        /// Each read decodes and deserializes the stored text again and returns a new array. Each
        /// write replaces the whole stored value.
        /// </summary>
        public string[] HistorySettingsGroupNames
        {
            get
            {
                String[] names;
                using (var stream = new MemoryStream(Convert.FromBase64String(HistorySettingsGroupNamesInternal)))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    // Any type in the stream other than string or string[] makes the binder throw
                    // SerializationException, so deserialization fails instead of building that
                    // type.
                    binaryFormatter.Binder = new StringArrayBinder();
                    names = (String[])binaryFormatter.Deserialize(stream);
                }

                return names;
            }
            set
            {
                using (var stream = new MemoryStream())
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    // The setter uses no binder. The getter's binder limits what it will read
                    // back.
                    binaryFormatter.Serialize(stream, value);
                    HistorySettingsGroupNamesInternal = Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        /// <summary>
        /// Raw Base64 text kept under the configuration attribute "historySettingsGroupNames".
        /// Callers normally go through HistorySettingsGroupNames instead.
        /// </summary>
        [ConfigurationProperty("historySettingsGroupNames")]
        public string HistorySettingsGroupNamesInternal 
        { 
            get { return (string)this["historySettingsGroupNames"]; }
            set { this["historySettingsGroupNames"] = value; }
        }

        /// <summary>
        /// Разрешает при чтении настроек только строки и массивы строк.
        /// </summary>
        private sealed class StringArrayBinder : SerializationBinder
        {
            /// <summary>
            /// Only the type name is compared. The assembly name is ignored.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(string[]).FullName) return typeof(string[]);
                if (typeName == typeof(string).FullName) return typeof(string);

                throw new SerializationException("Unexpected type in settings: " + typeName);
            }
        }
    }
}

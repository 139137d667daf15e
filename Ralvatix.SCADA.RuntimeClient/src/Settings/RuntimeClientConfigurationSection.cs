/*
 * Defines the runtime client configuration section: the list of remote projects plus the history,
 * real-data saving, disk space and depository directory settings, each read and written through
 * the base indexer by its attribute name.
 */
using System.Configuration;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.SCADA.RuntimeClient.Settings
{
    sealed class RuntimeClientConfigurationSection : ConfigurationSectionWithCachedProperties
    {
        /// <summary>
        /// Name under which this section is expected to be declared in configuration files.
        /// </summary>
        public const string SectionName = "runtimeClientConfiguration";

        public RuntimeClientConfigurationSection()
        {
            // Lets the section be defined at the machine, application and roaming user levels, so
            // per-user values can live in the roaming user configuration file.
            SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToRoamingUser;
        }

        [ConfigurationProperty("projects")]
        public RemoteProjectConfigurationElementCollection Projects => (RemoteProjectConfigurationElementCollection)this["projects"];

        [ConfigurationProperty("MovingOffHistoryOnExit")]
        public bool MovingOffHistoryOnExit
        {
            get { return (bool)base["MovingOffHistoryOnExit"]; }
            set { base["MovingOffHistoryOnExit"] = value; }
        }

        [ConfigurationProperty("SaveRealData")]
        public bool SaveRealData
        {
            get { return (bool)base["SaveRealData"]; }
            set { base["SaveRealData"] = value; }
        }

        [ConfigurationProperty("DiskSpaceSize")]
        public int DiskSpaceSize
        {
            get { return (int)base["DiskSpaceSize"]; }
            set { base["DiskSpaceSize"] = value; }
        }

        [ConfigurationProperty("DepositoryDirectory")]
        public string DepositoryDirectory
        {
            get { return (string)base["DepositoryDirectory"]; }
            set { base["DepositoryDirectory"] = value; }
        }
    }
}

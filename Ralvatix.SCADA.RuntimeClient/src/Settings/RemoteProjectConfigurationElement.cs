/*
 * Maps one remote project entry of the runtime client configuration onto typed properties. Each
 * property reads and writes the configuration attribute of the same name through the base indexer,
 * casting the stored object to its declared type. The name, machine and port attributes must be
 * present in the file; the others fall back to their declared defaults when omitted. A reserved
 * set of machine, port, timeout and query period attributes sits alongside the primary set, with
 * UseReservation, CheckServersTimeout and CountAttempts holding related settings.
 */
using System.Configuration;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.SCADA.RuntimeClient.Settings
{
    public sealed class RemoteProjectConfigurationElement : ConfigurationElementWithCachedProperties
    {
        /// <summary>
        /// Name is also the key in RemoteProjectConfigurationElementCollection, so it identifies
        /// the project when entries are added or removed.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }
        
        [ConfigurationProperty("machine", IsRequired = true)]
        public string Machine
        {
            get { return (string)base["machine"]; }
            set { base["machine"] = value; }
        }
        
        [ConfigurationProperty("port", IsRequired = true)]
        public int Port
        {
            // The cast expects the attribute to have been converted to an int; a non-numeric value
            // in the file makes loading the configuration fail, before this getter runs.
            get { return (int)base["port"]; }
            set { base["port"] = value; }
        }
        
        [ConfigurationProperty("timeout", DefaultValue = 30)]
        public int Timeout
        {
            get { return (int)base["timeout"]; }
            set { base["timeout"] = value; }
        }
        
        [ConfigurationProperty("dataQueryPeriod", DefaultValue = 1)]
        public int DataQueryPeriod
        {
            get { return (int)base["dataQueryPeriod"]; }
            set { base["dataQueryPeriod"] = value; }
        }

        [ConfigurationProperty("useReservation", DefaultValue = false, IsRequired = false)]
        public bool UseReservation
        {
            get { return (bool)base["useReservation"]; }
            set { base["useReservation"] = value; }
        }
        [ConfigurationProperty("checkServersTimeout", DefaultValue = 30, IsRequired = false)]
        public int CheckServersTimeout
        {
            get { return (int)base["checkServersTimeout"]; }
            set { base["checkServersTimeout"] = value; }
        }
        [ConfigurationProperty("countAttempts", DefaultValue = 10, IsRequired = false)]
        public int CountAttempts
        {
            get { return (int)base["countAttempts"]; }
            set { base["countAttempts"] = value; }
        }
        /// <summary>
        /// Defaults to an empty string, so when the attribute is missing a reader gets an empty
        /// reserved machine name.
        /// </summary>
        [ConfigurationProperty("reservedMachine", DefaultValue = "", IsRequired = false)]
        public string ReservedMachine
        {
            get { return (string)base["reservedMachine"]; }
            set { base["reservedMachine"] = value; }
        }
        [ConfigurationProperty("reservedPort", DefaultValue = 4314, IsRequired = false)]
        public int ReservedPort
        {
            get { return (int)base["reservedPort"]; }
            set { base["reservedPort"] = value; }
        }
        [ConfigurationProperty("reservedTimeout", DefaultValue = 30, IsRequired = false)]
        public int ReservedTimeout
        {
            get { return (int)base["reservedTimeout"]; }
            set { base["reservedTimeout"] = value; }
        }
        [ConfigurationProperty("reservedDataQueryPeriod", DefaultValue = 1, IsRequired = false)]
        public int ReservedDataQueryPeriod
        {
            get { return (int)base["reservedDataQueryPeriod"]; }
            set { base["reservedDataQueryPeriod"] = value; }
        }
    }
}

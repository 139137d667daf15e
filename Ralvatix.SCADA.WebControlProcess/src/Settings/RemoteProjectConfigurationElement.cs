/*
 * Describes one remote project connection as a configuration element. The name, machine and port
 * are required; when their attributes are absent, the timeout defaults to 30 and the data query
 * period to 1.
 */
using System.Configuration;
using Ralvatix.Tools.HostFramework;


namespace Ralvatix.SCADA.WebControl.Process.Settings
{
	/*****************************************************************************/
	/* class RemoteProjectConfigurationElement                                   */
	/*****************************************************************************/
	internal sealed class RemoteProjectConfigurationElement :
		ConfigurationElementWithCachedProperties
	{
		#region Properties

		/// <summary>
		/// The collection uses this name as the element key, and TryGetConnectionSettings matches
		/// against it case-sensitively.
		/// </summary>
		[ConfigurationProperty("name", IsRequired = true)]
        public string Name
		{
			get => (string)this["name"];
            set => this["name"] = value;
        }

        [ConfigurationProperty("machine", IsRequired = true)]
        public string Machine
		{
			get => (string)this["machine"];
            set => this["machine"] = value;
        }

        [ConfigurationProperty("port", IsRequired = true)]
        public int Port
		{
			get => (int)this["port"];
            set => this["port"] = value;
        }

        /// <summary>
        /// TryGetConnectionSettings copies this into ConnectionSettings together with the machine,
        /// port and data query period.
        /// </summary>
        [ConfigurationProperty("timeout", DefaultValue = 30)]
        public int Timeout
		{
			get => (int)this["timeout"];
            set => this["timeout"] = value;
        }

        [ConfigurationProperty("dataQueryPeriod", DefaultValue = 1)]
        public int DataQueryPeriod
        {
            get => (int)this["dataQueryPeriod"];
            set => this["dataQueryPeriod"] = value;
        }
        #endregion
    }
}

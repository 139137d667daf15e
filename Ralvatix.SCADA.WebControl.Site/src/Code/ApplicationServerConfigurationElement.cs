/*
 * Configuration element holding one application server address in the required serverUri
 * attribute; the string constructor sets it when building elements in code.
 */
using System.Configuration;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public sealed class ApplicationServerConfigurationElement : ConfigurationElement
    {
        public ApplicationServerConfigurationElement()
        { }

        public ApplicationServerConfigurationElement(string serverUri)
        {
            this["serverUri"] = serverUri;
        }

        [ConfigurationProperty("serverUri", IsRequired = true)]
        public string ServerUri
        {
            get { return (string)(this["serverUri"]); }
            set { this["serverUri"] = value; }
        }
    }
}

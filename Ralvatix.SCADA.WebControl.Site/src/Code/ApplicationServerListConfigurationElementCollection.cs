/*
 * Typed collection of application server configuration elements, each keyed by its ServerUri
 * value.
 */
using System.Configuration;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public class ApplicationServerListConfigurationElementCollection : TypedConfigurationElementCollection<ApplicationServerConfigurationElement>
    {
        /// <summary>
        /// The cast throws InvalidCastException for any other element type.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ApplicationServerConfigurationElement)element).ServerUri;
        }
    }
}

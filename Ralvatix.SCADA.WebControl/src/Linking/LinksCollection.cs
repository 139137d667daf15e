/*
 * Collection of LinkConfigElement entries, keyed by their Name so that entries with the same name
 * match.
 */
using Ralvatix.Tools.HostFramework;
using System.Configuration;

namespace Ralvatix.SCADA.WebControl.Linking {
	public class LinksCollection : TypedConfigurationElementCollection<LinkConfigElement> {
		protected override object GetElementKey(ConfigurationElement element) {
			LinkConfigElement concretElement = (LinkConfigElement)element;
			return concretElement.Name;
		}
	}
}

/*
 * Describes one link entry: a required name, which is the key, and a required URI. Both are stored
 * in the ConfigurationElement property bag under attribute names.
 */
using System.Configuration;

namespace Ralvatix.SCADA.WebControl.Linking {
	public class LinkConfigElement : ConfigurationElement {
		public LinkConfigElement(string name, string uri) {
			this.Name = name;
			this.Uri = uri;
		}

		/// <summary>
		/// Lets an element be created empty, with its properties set afterwards.
		/// </summary>
		public LinkConfigElement() { }

		const string _name = "name";
		const string _uri = "uri";

		[ConfigurationProperty(_name, IsRequired = true, IsKey = true)]
		public string Name {
			get { return (string)this[_name]; }

			set { this[_name] = value; }
		}

		[ConfigurationProperty(_uri, IsRequired = true)]
		public string Uri {
			get { return (string)this[_uri]; }

			set { this[_uri] = value; }
		}
	}
}

/*
 * Configuration section with an optional defaultPortNumber attribute and a links collection.
 * Entries are written as addLink, cleared with clearLinks and removed with removeLink.
 */
using System.Configuration;

namespace Ralvatix.SCADA.WebControl.Linking {
	public class LinksSection : ConfigurationSection {
		const string _linksPropertyName = "links";
		const string _defaultPortNumberPropertyName = "defaultPortNumber";

		public LinksSection() {
			// Lets the section be defined in the machine, application, roaming-user or local-user
			// configuration file.
			this.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
		}

		[ConfigurationProperty(_defaultPortNumberPropertyName, IsRequired = false)]
		public int DefaultPortNumber {
			// Links.Load ignores a value of zero here and keeps its own port.
			get { return (int)this[_defaultPortNumberPropertyName]; }

			set { this[_defaultPortNumberPropertyName] = value; }
		}

		[ConfigurationProperty(_linksPropertyName, IsDefaultCollection = false)]
		[ConfigurationCollection(typeof(LinksCollection), AddItemName = "addLink", ClearItemsName = "clearLinks", RemoveItemName = "removeLink")]
		public LinksCollection Links {
			// Read-only property; callers change the returned collection itself, as Links.Save
			// does.
			get { return (LinksCollection)this[_linksPropertyName]; }
		}
	}
}

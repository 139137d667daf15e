/*
 * Stores the layout of the alarm log grid's columns in a .NET configuration file. The collection
 * keys its elements by the element's required name, and each element keeps a width and a display
 * index, which default to 100 and 0.
 */
using System.Configuration;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    /// <summary>
    /// The saved columns of an alarm log window, keyed by column name.
    /// </summary>
    public class AlarmLogColumnsConfigurationElementCollection : ConfigurationElementCollection
    {
        public AlarmLogColumnConfigurationElement this[string name]
        {
            // BaseGet with a key returns null for a name that is not stored, so callers must check
            // for null.
            get { return (AlarmLogColumnConfigurationElement)BaseGet(name); }
        }

        public void Add(AlarmLogColumnConfigurationElement element)
        {
            // Passing false means that adding an element whose name is already present raises no
            // exception.
            BaseAdd(element, false);
        }

        public void Clear()
        {
            BaseClear();
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new AlarmLogColumnConfigurationElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The name is the key, so each column name stands for at most one element.
            return ((AlarmLogColumnConfigurationElement)element).Name;
        }
    }

    /// <summary>
    /// One saved column: its name, width and position.
    /// </summary>
    public class AlarmLogColumnConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }

        [ConfigurationProperty("width", DefaultValue = 100)]
        public int Width
        {
            get { return (int)base["width"]; }
            set { base["width"] = value; }
        }

        [ConfigurationProperty("displayIndex", DefaultValue = 0)]
        public int DisplayIndex
        {
            get { return (int)base["displayIndex"]; }
            set { base["displayIndex"] = value; }
        }
    }
}

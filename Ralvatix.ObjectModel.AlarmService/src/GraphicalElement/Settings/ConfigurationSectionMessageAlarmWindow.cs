/*
 * Stores the archive window's settings as a configuration section that may also live in user
 * configuration files. It holds the window size, location and state, an active flag, a filter
 * string, a unification flag, a query time range with a useDateTimeNow flag, and a keyed
 * collection of column settings. Every property reads and writes through the base indexer under
 * the same name given in its ConfigurationProperty attribute and casts on read, so the two names
 * must stay identical. Column entries are keyed by ColumnName.
 */
using System;
using System.Configuration;
using Ralvatix.Tools.HostFramework;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Settings
{
    internal class ColumnsCollectionConfigurationSection : ConfigurationSectionWithCachedProperties
    {
		/// <summary>Название секции.</summary>
		public const string SectionName = "ColumnsCollectionSection";

		public ColumnsCollectionConfigurationSection()
		{
			// MachineToLocalUser lets this section be defined in machine, application,
			// roaming-user and local-user configuration files, which is what allows the window
			// settings to be saved for each user.
			SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
		}

		[ConfigurationProperty("columns")]
		public ColumnsConfigurationElementCollection Columns
		{
			get
			{
				// No setter is declared, so columns are added, removed or changed through the
				// returned collection, whose elements are keyed by ColumnName.
				return (ColumnsConfigurationElementCollection)this["columns"];
			}
		}

		/// <summary>
		/// Размер окна архивной информации.
		/// </summary>
		[ConfigurationProperty("windowSize")]
		public Size WindowSize
		{
			get
			{
				// The cast unboxes the stored value, so whatever the indexer holds under this name
				// must be a Size; the same holds for the Point, FormWindowState, bool, DateTime
				// and int casts in the other properties.
				return (Size)this["windowSize"];
			}
			set
			{
				this["windowSize"] = value;
			}
		}

		[ConfigurationProperty("windowLocation")]
		public Point WindowLocation
		{
			get { return (Point)this["windowLocation"]; }
			set { this["windowLocation"] = value; }
		}

		[ConfigurationProperty("windowState")]
		public FormWindowState WindowState
		{
			get { return (FormWindowState)this["windowState"]; }
			set { this["windowState"] = value; }
		}
		
		[ConfigurationProperty("active")]
		public bool Active
		{
			get { return (bool)this["active"]; }
			set { this["active"] = value; }
		}

		/// <summary>
		/// Наложенные фильтры.
		/// </summary>
		[ConfigurationProperty("filters")]
		public string Filters
		{
			get
			{
				// The filters are kept as one opaque string; nothing in this section parses or
				// checks it.
				return (string)this["filters"];
			}
			set
			{
				this["filters"] = value;
			}
		}

        [ConfigurationProperty("unification")]
        public bool Unification
        {
            get { return (bool)this["unification"]; }
            set { this["unification"] = value; }
        }

        /// <summary>
		/// Время запроса.
		/// </summary>
		[ConfigurationProperty("startDateTime")]
		public DateTime StartDateTime
		{
			get
			{
				// StartDateTime and EndDateTime are read and written independently of each other;
				// no check here ties one to the other.
				return (DateTime)this["startDateTime"];
			}
			set
			{
				this["startDateTime"] = value;
			}
		}

        /// <summary>
        /// Время запроса.
        /// </summary>
        [ConfigurationProperty("endDateTime")]
        public DateTime EndDateTime
        {
            get
            {
                return (DateTime)this["endDateTime"];
            }
            set
            {
                this["endDateTime"] = value;
            }
        }

        [ConfigurationProperty("useDateTimeNow")]
        public bool UseDateTimeNow
        {
            get
            {
                return (bool)this["useDateTimeNow"];
            }
            set
            {
                this["useDateTimeNow"] = value;
            }
        }
	}

    /// <summary>
    /// Представляет элемент конфигурационной секции, который сохраняет настройку параметра в окне отображения архивной информации.
    /// </summary>
    public class ColumnsConfigurationElement : ConfigurationElementWithCachedProperties
    {

        /// <summary>
        /// Заголовок столбца.
        /// </summary>
        [ConfigurationProperty("columnName")]
        public string ColumnName
        {
            get
            {
                return (string)this["columnName"];
            }
            set
            {
                // ColumnName doubles as the collection key through GetElementKey, so two elements
                // with the same name share one key in the map.
                this["columnName"] = value;
            }
        }

        /// <summary>
        /// Видимое состояние столбца.
        /// </summary>
        [ConfigurationProperty("visibleColumn")]
        public bool VisibleColumn
        {
            get
            {
                return (bool)this["visibleColumn"];
            }
            set
            {
                this["visibleColumn"] = value;
            }
        }

        /// <summary>
        /// Индекс столбца.
        /// </summary>
        [ConfigurationProperty("indexColumn")]
        public int IndexColumn
        {
            get
            {
                // The map is keyed by ColumnName, not by this index, so the index can change
                // without affecting lookups.
                return (int)this["indexColumn"];
            }
            set
            {
                this["indexColumn"] = value;
            }
        }

        /// <summary>
        /// Ширина столбца.
        /// </summary>
        [ConfigurationProperty("columnWidth")]
        public int ColumnWidth
        {
            get
            {
                return (int)this["columnWidth"];
            }
            set
            {
                this["columnWidth"] = value;
            }
        }

        /// <summary>
        /// Зоголовок (имя).
        /// </summary>
        [ConfigurationProperty("columnTitle")]
        public string ColumnTitle
        {
            get
            {
                return (string)this["columnTitle"];
            }
            set
            {
                this["columnTitle"] = value;
            }
        }
    }

    /// <summary>
    /// Представляет коллекцию элементов конфигурационной секции, сохраняющие настройки отображаемых столбцов в окне отображения архивной информации.
    /// </summary>
    [ConfigurationCollection(typeof(ColumnsConfigurationElement),
        CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
    public class ColumnsConfigurationElementCollection : TypedConfigurationElementCollection<ColumnsConfigurationElement>
    {
        /// <summary>
        /// Обязательный блок при наследовании от TypedConfigurationElementCollection.
        /// Возвращает тип коллекции.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // AddRemoveClearMap means the XML form uses add, remove and clear elements, and
                // entries from higher configuration levels are merged by key; this value matches
                // the one in the ConfigurationCollection attribute.
                return ConfigurationElementCollectionType.AddRemoveClearMap;
            }
        }
        /// <summary>
        /// Обязательный блок при наследовании от TypedConfigurationElementCollection.
        /// </summary>
        /// <param name="element">Элемент в коллекции.</param>
        /// <returns>Ключ для указанного элемента.</returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            // The cast throws InvalidCastException for any element that is not a
            // ColumnsConfigurationElement; the returned name is the key the map merges and looks
            // up by.
            return ((ColumnsConfigurationElement)element).ColumnName;
        }
    }

}

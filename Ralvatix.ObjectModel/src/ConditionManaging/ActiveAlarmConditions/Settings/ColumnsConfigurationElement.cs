/*
 * One saved column entry, holding its name, header text, visibility, display index and width, each
 * read and written through the base indexer under a fixed property name. ColumnName also serves as
 * the entry's key in the owning collection.
 */
using System.Configuration;

using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Settings
{
	internal sealed class ColumnsConfigurationElement : ConfigurationElementWithCachedProperties
	{
		#region Public Fields

		/// <summary>
		/// Renaming any of these stops earlier saved entries from being read.
		/// </summary>
		private const string columnNamePropName = "columnName";
		private const string columnHeaderTextPropName = "columnHeaderText";
		private const string visibleColumnPropName = "visibleColumn";
		private const string indexColumnnPropName = "indexColumn";
		private const string columnWidthPropName = "columnWidth";
		#endregion

		#region Public Properties

		[ConfigurationProperty(columnNamePropName)]
		public string ColumnName
		{
			get { return (string)this[columnNamePropName]; }
			set { this[columnNamePropName] = value; }
		}

		[ConfigurationProperty(columnHeaderTextPropName)]
		public string ColumnHeaderText
		{
			get { return (string)this[columnHeaderTextPropName]; }
			set { this[columnHeaderTextPropName] = value; }
		}

		[ConfigurationProperty(visibleColumnPropName)]
		public bool VisibleColumn
		{
			get { return (bool)this[visibleColumnPropName]; }
			set { this[visibleColumnPropName] = value; }
		}

		/// <summary>
		/// Saved display index, or -1 when the column was hidden at save time.
		/// </summary>
		[ConfigurationProperty(indexColumnnPropName)]
		public int IndexColumn
		{
			get { return (int)this[indexColumnnPropName]; }
			set { this[indexColumnnPropName] = value; }
		}

		/// <summary>
		/// Saved width, or -1 when the column was hidden at save time.
		/// </summary>
		[ConfigurationProperty(columnWidthPropName)]
		public int ColumnWidth
		{
			get { return (int)this[columnWidthPropName]; }
			set { this[columnWidthPropName] = value; }
		}
		#endregion

	}
}

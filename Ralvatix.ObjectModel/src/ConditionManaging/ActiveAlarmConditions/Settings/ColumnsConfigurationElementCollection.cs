/*
 * Column entries keyed by ColumnName as an add/remove/clear map, which lets the helper fetch an
 * entry by column type name and add one when it is missing.
 */
using System.Configuration;

using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Settings
{
	[ConfigurationCollection(typeof(ColumnsConfigurationElement),
		CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
	internal sealed class ColumnsConfigurationElementCollection : TypedConfigurationElementCollection<ColumnsConfigurationElement>
	{
		#region Public Properties

		public override ConfigurationElementCollectionType CollectionType
		{
			get
			{
				return ConfigurationElementCollectionType.AddRemoveClearMap;
			}
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Entries with the same column name share one key.
		/// </summary>
		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((ColumnsConfigurationElement)element).ColumnName;
		}
		#endregion

	}
}

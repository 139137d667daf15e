/*
 * Base for configuration sections that store a tab page's "columns" collection. Each subclass
 * names its section through SectionName.
 */
using System;
using System.Configuration;
using Ralvatix.Tools.HostFramework;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Settings;

namespace Ralvatix.ObjectModel.Trees.Design.Settings
{
	internal abstract class CollectionsTabPageConfigurationSection : ConfigurationSectionWithCachedProperties
	{
		[ConfigurationProperty("columns")]
		public ColumnsConfigurationElementCollection Columns
		{
			get { return (ColumnsConfigurationElementCollection)this["columns"]; }
		}

		public abstract String SectionName { get; }
	}
}

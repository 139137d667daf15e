/*
 * Filters tags by history settings group. While the filter is disabled, Match passes every tag;
 * otherwise it asks TagSortFilterHelper whether the tag belongs to any of the selected group
 * names, using the service provider held by the action base. GetSettingsGroupNames supplies the
 * available names, and CreateControl returns an editor bound to this instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	/// <summary>
	/// Названия групп истории настроек
	/// </summary>
	[Serializable]
	public class HistorySettingsGroupFilter : ActionBase
	{
		/// <summary>
		/// Описатели групп истории настроек
		/// </summary>
		private List<string> _settingsGroupNames = new List<string>();

		public override Control CreateControl()
		{
			return new HistorySettingsGroupFilterControl(this);
		}

		public List<string> GetSettingsGroupNames()
		{
			return TagSortFilterHelper.GetSettingsGroupNames(ServiceProvider);
		}

		public List<string> SelectedGroupNames
		{
			get
			{
				return _settingsGroupNames;
			}
			set
			{
				// The given list reference is stored as is, so later changes the caller makes to
				// that list show up in this filter.
				_settingsGroupNames = value;
			}
		}

		public bool Match(TagDescriptor tagDescriptor)
		{
			if (!Enable)
				return true;
			// A new list holding the selected names is passed, so the helper never receives the
			// list that SelectedGroupNames exposes.
			bool result = TagSortFilterHelper.ExistSettingsGroupForTag(tagDescriptor, ServiceProvider, new List<string>(_settingsGroupNames));
			return result;
		}
	}
}

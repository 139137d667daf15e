/*
 * Maps the fixed set of filter-condition kinds to their column types and display names, in both
 * directions. One static list holds one prototype condition per column type. Both display-name
 * routines read each condition's column type and turn it into text through TypeUtilities. The
 * lookups search that list linearly.
 */
namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
	using System.Collections.Generic;
	using Ralvatix.ObjectModel.AlarmServiceInterfaces;
	using Ralvatix.Tools.Utilities;

	public static class FilterConditionHelper
	{
		/// <summary>
		/// The order of this list sets the order of EventAttributeDescriptions. GetColumnType
		/// returns the first entry whose display name matches.
		/// </summary>
		private static readonly List<IFilterCondition> FilterConditionList = new List<IFilterCondition>
		{
			new MessageFilterCondition(),
			new SeverityFilterCondition(),
			new SeverityNameFilterCondition(),
			new EventTypeFilterCondition(),
			new EventGroupFilterCondition(),
			new EventCategoryFilterCondition(),
			new SourceIDFilterCondition(),
			new QualityFilterCondition(),
			new ActorIDFilterCondition(),
			new ConditionNameFilterCondition(),
			new SubConditionNameFilterCondition(),
			new AckRequiredFilterCondition(),
			new ActiveTimeFilterCondition(),
			new ChangeMaskFilterCondition(),
			new NewStateFilterCondition()
		};

		public static List<string> EventAttributeDescriptions { get { return FilterConditionList.ConvertAll(GetDisplayName); } }

		private static string GetDisplayName(IFilterCondition filterCondition)
		{
			// Find returns null when no entry has the requested column type, so an unknown type
			// yields an empty name instead of an exception.
			return filterCondition != null ? TypeUtilities.GetEnumValueDisplayName(filterCondition.GetFilterConditionType(), typeof(ColumnType)) : string.Empty;
		}

		public static string GetDisplayName(ColumnType columnType)
		{
			return GetDisplayName(FilterConditionList.Find(filter => filter.GetFilterConditionType() == columnType));
		}

		/// <summary>
		/// Compares the given text with each entry's display name. An empty or unmatched name does
		/// not fail; it falls back to Severity, so callers cannot tell a real Severity from no
		/// match.
		/// </summary>
		public static ColumnType GetColumnType(string displayName)
		{
			foreach (IFilterCondition filterCondition in FilterConditionList)
			{
				if (GetDisplayName(filterCondition.GetFilterConditionType()) == displayName)
				{
					return filterCondition.GetFilterConditionType();
				}
			}

			return ColumnType.Severity;
		}

		public static IFilterCondition GetFilterCondition(ColumnType columnType)
		{
			// Returns the shared prototype instance itself, or null when the column type is not in
			// the list.
			return FilterConditionList.Find(filter => filter.GetFilterConditionType() == columnType);
		}
	}
}

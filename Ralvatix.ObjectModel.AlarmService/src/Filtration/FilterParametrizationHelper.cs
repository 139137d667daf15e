/*
 * Moves filter settings and runtime parameter values between an alarm manager, its stored filters
 * and the per-viewer filter lists. GetFilters(context) and GetParameterValues read from a context
 * that is resolved either directly or through a service lookup. The merge methods line up a
 * viewer's own lists against the global filter set by name, and the result always follows the
 * global order. GetAllFilterConditions flattens nested complex conditions into their leaf
 * conditions.
 */
namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ralvatix.ObjectModel.AlarmServiceInterfaces;
	using Ralvatix.Tools.DataSources;
	using Ralvatix.Tools.Parameters;
	using Ralvatix.Tools.Binding;

	internal static class FilterParametrizationHelper
	{
		/// <summary>
		/// Pairs parameters with filters by index. Returns false on a null list or a count
		/// mismatch. If an exception is thrown, the filters before the failing index keep their new
		/// parameters.
		/// </summary>
		public static bool SetParameters(List<IEventsProtocolFilterOptions> filters, List<FilterParametersInfo> parameters, ParameterValue[] values)
		{
			if (parameters == null || parameters.Count != filters.Count)
			{
				return false;
			}

			try
			{
				for (var i = 0; i < filters.Count; i++)
				{
					filters[i].Parameters = parameters[i];
					filters[i].SetParameterValues(values);
				}
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		public static List<FilterParametersInfo> GetParameters(List<IEventsProtocolFilterOptions> filters)
		{
			return filters.ConvertAll(f => f.Parameters);
		}

		/// <summary>
		/// When no runtime provider can be resolved, this returns an empty array, not null.
		/// </summary>
		public static ParameterValue[] GetParameterValues(object context)
		{
			var runtimeParameterProvider = context as IDataSourcesAndParametersRuntimeProvider ??
					(IDataSourcesAndParametersRuntimeProvider)Locator.AdjustContext(typeof(IDataSourcesAndParametersRuntimeProvider), context);

			var parameterCollection = runtimeParameterProvider != null ? runtimeParameterProvider.GetRuntimeParameters() : null;
			var count = parameterCollection != null ? parameterCollection.Count : 0;
			var values = new ParameterValue[count];

			if (parameterCollection != null)
			{
				for (var i = 0; i < count; i++)
				{
					var parameter = parameterCollection[i];
					// Takes a snapshot of each parameter's current result value at call time.
					values[i] = new ParameterValue(parameter.ParameterID, parameter.Name, parameter.Value.ResultValue.Value);
				}
			}

			return values;
		}

		public static List<IEventsProtocolFilterOptions> GetFilters(object context)
		{
			var result = new List<IEventsProtocolFilterOptions>();

			// Accepts either the alarm manager itself or an IServiceProvider that can supply one.
			// Any other context yields an empty list.
			var alarmManager = context as IAlarmManager ?? (context as IServiceProvider)?.GetService(typeof(IAlarmManager)) as IAlarmManager;

			if (alarmManager != null)
			{
				var names = alarmManager.FilterSettings.GetNames();

				foreach (var name in names)
				{
					result.Add(alarmManager.FilterSettings.GetSettings(name));
				}
			}

			return result;
		}

		public static List<IEventsProtocolFilterOptions> CloneFilters(this List<IEventsProtocolFilterOptions> filters)
		{
			return filters.ConvertAll(f => (IEventsProtocolFilterOptions)f.Clone());
		}

		/// <summary>
		/// Builds one FilterInfo per filter, in the order of filters. Stored infos for filters that
		/// no longer exist are dropped, and a missing info is created disabled. Example: filters A
		/// and B with infos B (enabled) and C gives [A disabled, B enabled].
		/// </summary>
		public static List<FilterInfo> GetFilterInfo(List<FilterInfo> filterInfos, List<IEventsProtocolFilterOptions> filters)
		{
			var result = new List<FilterInfo>();

			if (filters != null && filters.Count > 0)
			{
				//Get only valid filter infos
				var filtersInfo = filterInfos == null ? new List<FilterInfo>() : filterInfos.FindAll(filter => filters.Exists(af => af.Name == filter.Name));

				foreach (var filter in filters)
				{
					var filterName = filter.Name;
					var filterInfo = filtersInfo.Find(filterx => filterx.Name == filterName);
					if (filterInfo != null)
					{
						if (filterInfo.Id == Guid.Empty)
						{
							// This writes the Id into the caller's FilterInfo object, not into a
							// copy.
							filterInfo.Id = filter.Id;
						}

						result.Add(filterInfo);
					}
					else
					{
						var newFilterInfo = new FilterInfo() { Name = filterName, Enabled = false, Id = filter.Id };
						result.Add(newFilterInfo);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Keeps a viewer-specific filter when one with the same name exists. Otherwise it uses a
		/// clone of the global filter, so the result can be edited without touching the global
		/// settings.
		/// </summary>
		public static List<IEventsProtocolFilterOptions> GetFilters(List<IEventsProtocolFilterOptions> cfilters, List<IEventsProtocolFilterOptions> gfilters)
		{
			var result = new List<IEventsProtocolFilterOptions>();

			// keep only cfilters that still exist among the global filters
			var xcfilters = cfilters == null ? new List<IEventsProtocolFilterOptions>() : cfilters.FindAll(filter => gfilters.Exists(af => af.Name == filter.Name));

			foreach (var gfilter in gfilters)
			{
				var xgfilter = gfilter;
				var cfilter = xcfilters.Find(filter => filter.Name == xgfilter.Name);

				result.Add(cfilter ?? (IEventsProtocolFilterOptions)xgfilter.Clone());
			}

			return result;
		}

		/// <summary>
		/// Runs lazily, depth-first, with an explicit stack, and returns only leaf conditions.
		/// Because the stack is last-in-first-out, the output order is reversed. Example: [A,
		/// Complex(B, C), D] yields D, C, B, A.
		/// </summary>
		public static IEnumerable<IFilterCondition> GetAllFilterConditions(this IEnumerable<IFilterCondition> filters)
		{
			if (filters == null)
			{
				yield break;
			}

			var conditionStack = new Stack<IFilterCondition>();

			foreach (var filter in filters)
			{
				conditionStack.Push(filter);
			}

			while (conditionStack.Count > 0)
			{
				var filter = conditionStack.Pop();

				if (filter is ComplexFilterCondition)
				{
					foreach (var condition in (filter as ComplexFilterCondition).InnerFilterConditions)
					{
						conditionStack.Push(condition);
					}
				}
				else
				{
					yield return filter;
				}
			}
		}
	}
}

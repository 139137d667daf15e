/*
 * Collects names and results from report items for the designer. GetToggleItemNames and
 * GetDataRegionNames look only at the items passed in, while BrowseReportItems walks the whole
 * tree by recursing into each IReportItemsContainer's ReportItems. None of the methods keeps state
 * between calls.
 */
#region using directives

using System.Collections;
using System.Collections.Generic;

using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	internal static class ContainerModelHelper
	{
		public static ICollection<string> GetToggleItemNames(IEnumerable<ReportItem> reportItems)
		{
			List<string> toggleItemNames = new List<string>();

			foreach (ReportItem reportItem in reportItems)
			{
				// A text item adds its own name; any other item adds only the names its container
				// already exposes in ToggleItems, without descending into its children here.
				TextReportItem textReportItem = reportItem as TextReportItem;
				if (textReportItem != null)
				{
					toggleItemNames.Add(reportItem.Name);
				}
				else
				{
					IInternalReportItemsContainer container = reportItem as IInternalReportItemsContainer;
					if (container != null && container.ToggleItems != null)
					{
						toggleItemNames.AddRange(container.ToggleItems);
					}
				}
			}

			return toggleItemNames;
		}

		public static ICollection GetDataRegionNames(IEnumerable<ReportItem> reportItems)
		{
			List<string> DataRegionItemNames = new List<string>();

			foreach (ReportItem reportItem in reportItems)
			{
				// Only the items passed in are checked, so a data region nested inside a container
				// is not listed.
				DataRegion tableModel = reportItem as DataRegion;
				if (tableModel != null)
				{
					DataRegionItemNames.Add(reportItem.Name);
				}
			}

			return DataRegionItemNames;
		}

		public delegate bool BrowseAction<T>(ReportItem item, out T result);

		/// <summary>
		/// Browses the report items and its children, and returns a list of results.
		/// </summary>
		/// <typeparam name="T">Type of the result.</typeparam>
		/// <param name="reportItems">The report items.</param>
		/// <param name="browseAction">The browse action.</param>
		/// <returns></returns>
		public static IList<T> BrowseReportItems<T>(IEnumerable<ReportItem> reportItems, BrowseAction<T> browseAction)
		{
			Constraints.CheckNotNull(reportItems, "reportItems");
			Constraints.CheckNotNull(browseAction, "browseAction");

			List<T> result = new List<T>();

			// The order is depth-first: a container C holding text item T yields C's result and
			// then T's, if the action accepts both.
			foreach (ReportItem reportItem in reportItems)
			{
				T item;
				if (browseAction(reportItem, out item))
				{
					result.Add(item);
				}

				IReportItemsContainer container = reportItem as IReportItemsContainer;
				if (container != null)
				{
					result.AddRange(BrowseReportItems(container.ReportItems, browseAction));
				}
			}

			// The result is an array, so callers cannot add to the returned list.
			return result.ToArray();
		}
	}
}

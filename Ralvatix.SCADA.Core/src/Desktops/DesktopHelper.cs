/*
 * Flattens a desktop's region tree into the list of presentation locators held by its leaf
 * regions, starting at the root region.
 */
using System.Collections.Generic;
using Ralvatix.ObjectModel.Binding;

namespace Ralvatix.SCADA.Core.Desktops
{
	static class DesktopHelper
	{
		public static IList<PresentationLocator> GetAllPresentationLocators(this Desktop desktop)
		{
			var list = new List<PresentationLocator>();
			AddRegionLocatorRec(desktop.RootRegion, list);

			return list;
		}

		/// <summary>
		/// A region with a locator is a leaf and adds it; otherwise the first child is visited
		/// before the second, so results keep that depth-first order.
		/// </summary>
		private static void AddRegionLocatorRec(DesktopRegion region, ICollection<PresentationLocator> collection)
		{
			if (region.Locator != null)
			{
				collection.Add(region.Locator);
				return;
			}

			AddRegionLocatorRec(region.FirstRegion, collection);
			AddRegionLocatorRec(region.SecondRegion, collection);
		}
	}
}

/*
 * Orders event descriptors by the Index of the first SortIndexAttribute each one carries, and the
 * events strategies use it to sort their results. A descriptor without that attribute counts as
 * index 0.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	internal class EventsSortComparer : IComparer<EventDescriptor>
	{
		public int Compare(EventDescriptor x, EventDescriptor y)
		{
			if (x == null)
			{
				return 0;
			}

			if (y == null)
			{
				return 0;
			}

			var xa = x.Attributes;
			var ya = y.Attributes;

			int indexX = 0;
			int indexY = 0;

			foreach (var attr in xa)
			{
                if (attr is SortIndexAttribute)
                {
                    indexX = (attr as SortIndexAttribute).Index;
                    break;
                }
            }

			foreach (var attr in ya)
			{
                if (attr is SortIndexAttribute)
                {
                    indexY = (attr as SortIndexAttribute).Index;
                    break;
                }
            }

			// Example: indexes 2 and 5 give 2 - 5 = -3, so 2 comes first. An unmarked event sorts
			// after negative indexes and before positive ones. A null on either side compares as
			// equal.
			return indexX - indexY;
		}
	}
}

/*
 * Orders property descriptors by the Index of the first SortIndexAttribute each one carries, and
 * the properties strategies use it to sort their results. A descriptor without that attribute
 * counts as index 0.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	internal class PropertiesSortComparer: IComparer<PropertyDescriptor>
	{
		public int Compare(PropertyDescriptor x, PropertyDescriptor y)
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

			// Example: indexes 4 and 1 give 4 - 1 = 3, so 1 comes first. An unmarked property
			// sorts between negative and positive indexes. A null on either side compares as
			// equal.
			return indexX - indexY;
		}
	}
}

using Ralvatix.Tools;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Trees.Design
{
	public interface IMixedVisibilityCollection
	{
		/// <summary>
		/// Количество видимых элементов при смешанном способе видимости.
		/// </summary>
		int VisibleItemsCount { get; }

		/// <summary>
		/// Maps between the visible index and the actual index, since hidden items are skipped.
		/// </summary>
		int GetActualIndexByVisibleIndex(int visibleItemIndex);

		int GetVisibleIndexByActualIndex(int actualIndex);
	}
}

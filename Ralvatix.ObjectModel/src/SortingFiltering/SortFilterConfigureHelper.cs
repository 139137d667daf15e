using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Makes the predefined sort/filter profile: the registered sorters and filters, as they are.
    /// </summary>
    public static class SortFilterConfigureHelper
    {
        public static SortFilterSettings CreateDefaultSettings()
        {
            return new SortFilterSettings(Strings.DefaultSortFilterSettings);
        }
    }
}

using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Enumerates possible sort directions
    /// </summary>
    public enum SortDirection
    {
        /// <summary>
        /// Ascending is 0 and the default value of the enum.
        /// </summary>
        [LDisplayName("Ascending")]Ascending,
        [LDisplayName("Descending")]Descending,
    }
}

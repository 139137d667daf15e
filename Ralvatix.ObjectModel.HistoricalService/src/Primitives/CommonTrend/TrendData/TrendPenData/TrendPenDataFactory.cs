using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData.TrendPenData
{
    /// <summary>
    /// Opens the history readers of a pen from its source binding.
    /// </summary>
    internal static class TrendPenDataFactory
    {
        /// <summary>
        /// The synchronous reader of the binding's history in the owner's context, or null when
        /// the binding is not set.
        /// </summary>
        public static IHistorySyncReader OpenSyncReader(IHistoricalManager manager, object owner, ITrendSourceBinding binding)
        {
            if (binding == null || !binding.IsBinding)
            {
                return null;
            }

            return binding.GetSyncReader(manager, owner);
        }
    }
}

/*
 * Holds one process-wide IHistoricalServiceHelperEx. Register stores it, and
 * GetHistoricalServiceHelper returns the last one registered, or null before any registration.
 */
namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Регистратор помощника исторических сервисов
    /// </summary>
    public static class HistoricalServicesRegistrator
    {
        #region поля
        private static IHistoricalServiceHelperEx s_helper;
        #endregion

        /// <summary>
        /// Регистрация помощника исторических сервисов
        /// </summary>       
        public static void Register (IHistoricalServiceHelperEx helper)
        {
            s_helper = helper;
        }

        public static IHistoricalServiceHelperEx GetHistoricalServiceHelper ()
        {
            return s_helper;
        }
    }
}

using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService
{
   partial class HistorySettingsGroupRuntime
   {
      /// <summary>
      /// Нужно или нет отображать предупреждения в лог-файле проекта
      /// </summary>
      private bool m_lastShowWriteSuccessInEventLog;
      /// <summary>
      /// Same role as the flag above, for the reserve store; it starts false.
      /// </summary>
      private bool m_lastShowWriteSuccessReserveInEventLog;
   }
}

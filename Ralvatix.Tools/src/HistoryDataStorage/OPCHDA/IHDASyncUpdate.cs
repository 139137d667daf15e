using System.Collections.Generic;
using System;

namespace Ralvatix.Tools.HistoryDataStorage.OPCHDA
{
  /// <summary>
  /// Определяет синхронную модификация данных  с источником
  /// </summary>
  public interface IHDASyncUpdate<T> where T : struct, ITimed
  {
    #region Insert methodes...
        /// <summary>
        /// Производит вставку данных в источник данных
        /// </summary>
        /// <param name="points">Записываемые данные</param>       
        void InsertRange(IList<T> points);
    #endregion

    #region Replace methodes...
        /// <summary>
        /// Производит перезапись данных в источник данных
        /// </summary>
        /// <param name="points">Записываемые данные</param>       
        void ReplaceRange(IList<T> points);
    #endregion

    #region InsertReplace methodes...
        /// <summary>
        /// Производит вставку + перезапись данных в источник данных
        /// </summary>
        /// <param name="points">Записываемые данные</param>       
        void InsertReplaceRange(IList<T> points);
    #endregion

    #region Remove methodes...
        /// <summary>
        /// Производит удаление данных в источник данных
        /// </summary>
        /// <param name="startTime">Время начала удаления</param>
        /// <param name="endTime">Время конца удаления</param>       
        void RemoveRange(DateTime startTime, DateTime endTime);
    #endregion
  }
}

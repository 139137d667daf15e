using System;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage
{
  /// <summary>
  /// Описывает минимум возможностей форматирования данных
  /// для сохранения в СУБД
  /// </summary>
  public interface IDataBaseTrendValueFormatter<T>
  {
    /// <summary>
    /// Форматирование данных для записи в БД
    /// </summary>
    /// <param name="point">Переформатируемая точка истории</param>
    /// <param name="value">Значение точки истории</param>
    /// <param name="quality">Качество точки истории</param>
    /// <param name="timestamp">Время точки истории</param>
    void Convert(T point, out object value, out int quality, out DateTime timestamp);

    /// <summary>
    /// Inverse of Convert: builds a point from the value, quality and timestamp read from the
    /// database.
    /// </summary>
    void ConvertToValue(object value, int quality, DateTime timestamp, out T point);
  }
}

using System;
using System.Collections.Generic;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage
{
  public abstract class TrendDataBaseConstraints<T> where T : struct, ITimed
  {
    /// <summary>
    /// Фактическая ёмкость
    /// 
    /// Реальный тренд может содержать больше точек, чем объявленная ёмкость тренда 
    /// </summary>
    public long RealCapacity
    {
      get
      {
        return Math.Max(Capacity, Length);
      }
    }

    /// <summary>
    /// Длина потока
    /// </summary>
    public abstract long Length { get; }

    /// <summary>
    /// Проводит проверку инициализации тренда хранилища
    /// </summary>
    public abstract void CheckInitialState();

    /// <summary>
    /// Проводит проверку реального числа точек в тренде перед записью
    /// 
    /// Реальное число точек больше или равна числу точек в хранилище тренда
    /// </summary>
    /// <param name="writeData">Данные записи</param>
    public abstract void BeforeWriteData(IList<T> writeData);

    /// <summary>
    /// Проводит проверку реального числа точек в тренде после записи
    /// </summary>
    public abstract void AfterWriteData();

    /// <summary>
    /// Проводит проверку и обрезку входных исторических данных
    /// </summary>
    /// <param name="data">Исходные исторические данные</param>
    /// <returns>Обрезаные исторические данные</returns>
    public virtual IList<T> CheckInputData(IList<T> data)
    {
      return data;
    }

    /// <summary>
    /// Ёмкость тренда
    /// </summary>
    protected abstract long Capacity { get; }

    protected ITrendStorageContainer StorageContainer { get; private set; }
    protected String TrendId { get; private set; }
    protected AttributeValue.TypeCode AttributeType { get; private set; }

    protected TrendDataBaseConstraints(ITrendStorageContainer trendContainer, String trendId, AttributeValue.TypeCode attributeType)
    {
      Constraints.CheckNotNull(trendContainer, "trendContainer");
      Constraints.CheckNotNull(trendId, "trendId");

      StorageContainer = trendContainer;
      TrendId = trendId;
      AttributeType = attributeType;
    }
  }
}

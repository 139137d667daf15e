using System;
using System.Data;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.Tools.DataSources
{
  /// <summary>
  /// интерфейс описывает объекты, которые могут выдавать данные.
  /// </summary>
  public interface IDataSource : IDisposable
  {
    /// <summary>
    /// Id источника данных. Сконфигурированное свойство.
    /// </summary>
    Guid Id { get; }

    /// <summary>
    /// Имя источника.
    /// </summary>
    string Name { get; }
    
    /// <summary>
    /// Извлекает данные 
    /// </summary>
    /// <returns></returns>
    DataTable QueryTable();
    /// <summary>
    /// Извлекает данные с учетом параметров.
    /// </summary>
    /// <param name="parametersCollection"></param>
    /// <returns></returns>
    DataTable QueryTable(ParameterValuesCollection parametersCollection);

    /// <summary>
    /// Обновляет данные
    /// </summary>
    /// <param name="table">datatable для обновления</param>
    void UpdateTable(DataTable table);
    
    /// <summary>
    /// Извлекает данные только с своего источника или из контекста, без учета запроса из бд, что бы быстро перерисовать
    /// </summary>
    /// <returns></returns>
    DataTable QuerySource();

    /// <summary>
    /// Обновляет данные
    /// </summary>
    /// <param name="table">datatable для обновления</param>
    /// <param name="parametersCollection">Параметры</param>
    void UpdateTable(DataTable table, ParameterValuesCollection parametersCollection);

    /// <summary>
    /// Извлекает схему (описание) в datatable, без данных.
    /// </summary>
    /// <returns></returns>
    DataTable QuerySchema(bool fullRefresh);
  }
}

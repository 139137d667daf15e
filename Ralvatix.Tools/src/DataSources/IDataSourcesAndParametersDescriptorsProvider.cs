using System;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.Tools.DataSources
{
  /// <summary>
  /// Holds data source and parameter descriptors, with a change event for each collection.
  /// CreateDataSource needs a runtime provider, such as one from GetRuntimeProvider.
  /// </summary>
  public interface IDataSourcesAndParametersDescriptorsProvider
  {
    /// <summary>
    /// Получение коллекции дескрипторов с источниками данных
    /// </summary>
    /// <value></value>
    IDataSourceDescriptorsCollection DataSourceDescriptors { get; }
    /// <summary>
    /// Получение параметров
    /// </summary>
    /// <value></value>
    IParameterDescriptorsCollection ParameterDescriptors { get; }

    /// <summary>
    /// Событие изменения дескрипторов источников
    /// </summary>
    event EventHandler DataSourceDescriptorsChanged;
    /// <summary>
    /// Событие изменения дескрипторов параметров
    /// </summary>
    event EventHandler ParametersDescriptorsChanged;


    /// <summary>
    /// Создать источник
    /// </summary>
    /// <param name="dataSourceDescriptor"></param>
    /// <returns></returns>
    DataSource CreateDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider);

    /// <summary>
    /// Получить рантайм коллекцию источников и параметров
    /// </summary>
    /// <returns></returns>
    IDataSourcesAndParametersRuntimeProvider GetRuntimeProvider();

    void AdviceToDataProvider();
  }
}

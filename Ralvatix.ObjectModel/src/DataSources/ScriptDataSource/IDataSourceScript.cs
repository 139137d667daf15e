using System;
using System.Data;
using Ralvatix.Tools.Parameters;


namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource
{
  /// <summary>
  /// Disposable, so the caller must dispose each script it creates.
  /// </summary>
  public interface IDataSourceScript : IDisposable
  {
    /// <summary>
    /// При помощи скрипта, наполняет определённую таблицу из источника данных   
    /// </summary>
    /// <param name="dataSource">Дескриптор источника данных со всеми параметрами</param>
    /// <param name="table">Таблица, которую будем наполнять</param>
    /// <param name="parameters">Текущие значения параметров</param>
    void QueryData( ScriptDataSourceDescriptor dataSource, DataTable table, ParameterValuesCollection parameters );
  }
}

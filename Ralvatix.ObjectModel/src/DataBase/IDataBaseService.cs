using System;

using Ralvatix.Tools;
using Ralvatix.DataBase;

using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.DataBase
{
  /// <summary>
  /// Gives access to the data store and the tag, tag descriptor and conditions log tables.
  /// </summary>
  public interface IDataBaseService
  {
    DataStore DataStore
    {
      get;
    }

    TagDescriptorTable TagDescriptorTable
    {
      get;
    }

    ConditionsLogTable ConditionsLogTable
    {
      get;
    }

    bool IsRecordingAlarmLog
    {
      get;
    }

    /// <summary>
    /// Возвращает таблицу тегов. При этом регистрируя объект, которому принадлежит таблица
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    TagTable GetTagTable( Guid id );
  }
}

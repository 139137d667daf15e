using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Security;

using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ConditionManaging
{
  /// <summary>
  /// Condition access that bypasses per-condition Advise and works against the whole node.
  /// </summary>
  public interface IDirectConditionsAccess
  {
    /// <summary>
    /// Возвращает условие для запрошенного сигнала. Если такое условие еще не было создано,
    /// будет создано исключение.
    /// </summary>
    /// <param name="tag">Имя сигнала</param>
    /// <param name="condition">Имя типа условия</param>
    /// <returns>Ссылка на автомат состояний для типа условия</returns>
    IAlarmCondition GetCondition( string tag, string condition );

    /// <summary>
    /// Создает новый или заменяет имеющийся автомат состояний. Этот метод может использоваться
    /// сервером сигналов для добавления новых условий в коллекцию активных.
    /// </summary>
    /// <param name="tag">Имя сигнала</param>
    /// <param name="alarmCondition">Автомат состояний для условия</param>
    void SetCondition( string tag, IAlarmCondition alarmCondition );

    /// <summary>
    /// Регистрация обработчика события изменения условия
    /// </summary>
    /// <param name="subscriberId">Subscriber ID</param>
    /// <param name="callback">Обработчик</param>
    void AdviseAll( Guid subscriberId, IConditionChangedCallback callback );

    /// <summary>
    /// Удаление регистрации обработчика изменения условия
    /// </summary>
    /// <param name="subscriberId">Subscriber ID</param>
    /// <param name="callback">Обработчик</param>
    void UnadviseAll( Guid subscriberId, IConditionChangedCallback callback );
    /// <summary>
    /// Сохраняет последнее условие для Тега
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="сonditionLogItem"></param>
    void SaveLastCondition( string tag, IAlarmLogItem сonditionLogItem );

    /// <summary>
    /// Used when a saved condition arrives from the master node instead of being saved locally.
    /// </summary>
    void SaveLastConditionFromMaster( string tag, IAlarmLogItem сonditionLogItem );

    List<IAlarmLogItem> GetSavedConditions();

    /// <summary>
    /// Looks up a saved condition by the ID of its alarm log item.
    /// </summary>
    IAlarmLogItem GetSavedConditionById( Guid alarmLogItemId );
  }

  /// <summary>
  /// A tree node that exposes direct condition access.
  /// </summary>
  public interface IDirectConditionsAccessTreeNode : ITaggedObjectTreeNode
  {
    IDirectConditionsAccess DirectConditionsAccess { get; }
  }
}

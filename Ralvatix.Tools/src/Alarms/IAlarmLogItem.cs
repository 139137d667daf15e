using System;

namespace Ralvatix.Tools.Alarms
{
  /// <summary>
  /// One alarm log record. Every member is read-write, so a record can be filled field by field.
  /// </summary>
  public interface IAlarmLogItem
  {
    /// <summary>
    /// Typed value of the alarm parameter stored with the record.
    /// </summary>
    AttributeValue AlarmParameterValue {get; set;}

    //Момент времени возникновения события на источнике аварии.
    DateTime LastChangingTime {get; set;}

    //Момент времени квитирования события.
    DateTime LastAckTime {get; set;}
  
    //System.String SourceId
    //Идентификатор источника аварии.
    string SourceId {get; set;}

    //System.String Message
    //Сообщение события.
    string Message {get; set;}

    //System.Boolean Active
    //Флаг активности события.
    bool Active {get; set;}

    //System.Boolean Acked
    //Флаг квитированности.
    bool Acked {get; set;}

    //System.Int32 Category
    //Категория события.
    int Category {get; set;}

    //System.Int32 GroupId
    //Идентификатор квитируемой группы.
    int GroupId {get; set;}

    //System.String AcknowledgerId
    //Идентификатор пользователя выполнишего операцию квитирования.
    string AcknowledgerId {get; set;}

    //System.String Comment
    //Текст комментария пользователя выполнишего операцию квитирования.
    string Comment {get; set;}

    //System.String TagName
    //Имя тега источника события.
    string TagName {get; set;}

    /// <summary>
    /// Guid of the record itself, separate from SourceId and TreeNodeId.
    /// </summary>
    Guid Id {get; set;}

    //System.String TreeNodeId
    //Идентификтор узла дерева владельца.
    string TreeNodeId {get; set;}

    //System.String ActiveSubCondition
    //Имя активной подусловия.
    string ActiveSubCondition {get; set;}

    /// <summary>
    /// Наменование типа условия-владельца подусловий.
    /// </summary>
    string ConditionTypeName {get; set;}

  }
}

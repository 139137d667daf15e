/*
 * Contracts of a tagged object. ITaggedObject exposes its tag descriptors, presentations, script
 * descriptors and notifications, each with its own collection-changed event.
 * ITaggedObjectConditionsAccess and ITaggedObjectDataAccess give name-based access to its alarm
 * conditions and attribute values. Both access interfaces address items by a tag name plus a
 * second name, and let callers subscribe and unsubscribe callbacks for one such pair.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Alarms;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.DataBase;

namespace Ralvatix.ObjectModel
{
  public interface ITaggedObject : IProjectItemBoundObject, IReadOnlyState, Tools.TreeWalking.IVisitable, INamed
  {
    event CollectionChangeEventHandler TagDescriptorsChanged;
    event CollectionChangeEventHandler PresentationsChanged;
    event CollectionChangeEventHandler ScriptDescriptorsChanged;
    event CollectionChangeEventHandler NotificationsChanged;

    TagDescriptorCollection TagDescriptors
    {
      get;
    }

    PresentationCollection Presentations
    {
      get;
    }

    ScriptDescriptorCollection ScriptDescriptors
    {
      get;
    }

    NotificationCollection Notifications
    {
      get;
    }
  }
  
  public interface ITaggedObjectConditionsAccess
  {
    /// <summary>
    /// Lets callers test a tag and condition pair before calling GetCondition.
    /// </summary>
    bool ConditionExist( string tag, string condition );
    IAlarmCondition GetCondition( string tag, string condition );
    void SetCondition( string tag, IAlarmCondition alarmCondition );
    /// <summary>
    /// Subscription is per tag and condition; Unadvise takes the same three arguments to remove it.
    /// </summary>
    void Advise( string tag, string condition, IConditionChangedCallback callback );
    void Unadvise( string tag, string condition, IConditionChangedCallback callback );

    /// <summary>
    /// Acknowledges inactive but unacknowledged log items for a tag, either singly or as a list.
    /// </summary>
    void AckUnActiveUnAckedAlarm( string tagName, IAlarmLogItem alarmLogItem, string acknowledgerID,
      string comment );
    void AckUnActiveUnAckedAlarms( string tagName, List< IAlarmLogItem > alarmLogItems, string acknowledgerId,
      string comment );

    /// <summary>
    /// The result comes back through the out parameter; the attribute silences the analyzer warning
    /// against out parameters.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
       "Microsoft.Design", "CA1021:AvoidOutParameters",
       Justification="The method is intended for out parameters" )]
    void GetConditionType( string tagName, string conditionTypeName, out ConditionManaging.AlarmConditionType conditionType );

    List< IAlarmLogItem > GetUnActiveUnAckedAlarms( ITaggedObjectTreeNode node, string tagName,
      string conditionTypeName );
  }

  public interface ITaggedObjectDataAccess
  {
    /// <summary>
    /// Attribute values are keyed by tag and attribute name; ValueExist tests a pair before
    /// GetValue or SetValue.
    /// </summary>
    bool ValueExist( string tag, string attribute );
    void SetValue( string tag, string attribute, AttributeValue value );
    AttributeValue GetValue( string tag, string attribute );
    void Advise( string tag, string attribute, IAttributeChangedCallback callback );
    void Unadvise( string tag, string attribute, IAttributeChangedCallback callback );
  }
}

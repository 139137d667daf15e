using System;
using System.Collections.Generic;
using Ralvatix.Tools.HistoryDataStorage;

namespace Ralvatix.Tools.Alarms
{
  /// <summary>
  /// New state of event notification
  /// </summary>
  [Flags]
  public enum NewState : short
  {

    /// <summary>
    /// NewState is a bit set. A condition that is enabled and active but not acknowledged has
    /// 0x0001 | 0x0002 = 0x0003.
    /// </summary>
    OPC_CONDITION_ENABLED = 0x0001,

    OPC_CONDITION_ACTIVE = 0x0002,

    /// <summary>
    /// All three bits set, 0x0007, means enabled, active and acknowledged.
    /// </summary>
    OPC_CONDITION_ACKED = 0x0004,

    // The object model's names for the states its conditions report.
    Normal = OPC_CONDITION_ENABLED,
    Active = OPC_CONDITION_ENABLED | OPC_CONDITION_ACTIVE,
    Acked = OPC_CONDITION_ENABLED | OPC_CONDITION_ACTIVE | OPC_CONDITION_ACKED,
    Acknowledged = Acked,
    OffState = OPC_CONDITION_ENABLED | OPC_CONDITION_ACKED

  }

  /// <summary>
  /// Change mask 
  /// </summary>
  [Flags]
  public enum ChangeMask : int
  {
    /// <summary>
    /// Several bits can be set in one notification. For example, an active-state change together
    /// with a severity change gives 0x0001 | 0x0010 = 0x0011.
    /// </summary>
    OPC_CHANGE_ACTIVE_STATE = 0x0001,
    OPC_CHANGE_ACK_STATE = 0x0002,
    OPC_CHANGE_ENABLE_STATE = 0x0004,
    OPC_CHANGE_QUALITY = 0x0008,
    OPC_CHANGE_SEVERITY = 0x0010,
    OPC_CHANGE_SUBCONDITION = 0x0020,
    OPC_CHANGE_MESSAGE = 0x0040,
    /// <summary>
    /// This is the highest defined bit, so a new change kind would take 0x0100. ChangeMask is int
    /// while NewState is short.
    /// </summary>
    OPC_CHANGE_ATTRIBUTE = 0x0080,

    // The object model's names for the same bits.
    None = 0,
    NoChanges = None,
    Active = OPC_CHANGE_ACTIVE_STATE,
    StateChanged = Active,
    CondState = Active,
    Ack = OPC_CHANGE_ACK_STATE,
    IsAcked = Ack,
    Acknowledge = Ack,
    Acknowledged = Ack,
    General = Ack,
    Enabled = OPC_CHANGE_ENABLE_STATE,
    EnabledChanged = Enabled,
    Quality = OPC_CHANGE_QUALITY,
    Severity = OPC_CHANGE_SEVERITY,
    SubCondition = OPC_CHANGE_SUBCONDITION,
    SubCondState = SubCondition
  }

  /// <summary>
  /// Interface represents Event notification object.
  /// </summary>
  public interface IEventNotification : ICloneable, ITimed
  {
    /// <summary>
    /// Client notification handle
    /// </summary>
    object ClientHandle { get;}

    /// <summary>
    /// Id of event
    /// </summary>
    string SourceID { get;}

    /// <summary>
    /// Time the change occurred
    /// </summary>
    DateTime Time { get;}

    /// <summary>
    /// Message associated with the transition
    /// </summary>
    string Message { get;}

    /// <summary>
    /// Type of an event notification
    /// </summary>
    EventType EventType { get;}

    /// <summary>
    /// Category of the source
    /// </summary>
    int EventCategory { get;}

    /// <summary>
    /// Localized name for the condition class to which the
    ///   source belongs
    /// </summary>
    string EventCategoryName { get;}

    /// <summary>
    /// Severity of source event
    /// </summary>
    int Severity { get;}

    /// <summary>
    /// Condition class to which the source belongs
    /// </summary>
    string ConditionName { get;}

    /// <summary>
    /// Name of the subcondition corresponding to the source transition
    /// </summary>
    string SubConditionName { get;}

    /// <summary>
    /// Array of attributes associated with this condition.
    /// </summary>
		List<EventAttribute> Attributes { get;}

    /// <summary>
    /// Flag(s) indicating which states have changed 
    /// </summary>
    ChangeMask ChangeMask { get;}

    /// <summary>
    /// The state of the source after the transition has occurred
    /// </summary>
    NewState NewState { get;}

    /// <summary>
    /// The quality of the associated source.
    /// </summary>
    int Quality { get; }

    /// <summary>
    /// Does the condition require acknowledgment
    /// </summary>
    bool AckRequired { get;}

    /// <summary>
    /// Time when condition became active
    /// </summary>
    DateTime ActiveTime {get;}

    /// <summary>
    /// Identification used by the client to associate calls
    /// with eventually returned data
    /// </summary>
    int Cookie {get;}

    /// <summary>
    /// Id of actor and cause of state transition
    /// </summary>
    string ActorID {get;}

    /// <summary>
    /// GroupId of event
    /// </summary>
    int EventGroup {get;}

  }
}

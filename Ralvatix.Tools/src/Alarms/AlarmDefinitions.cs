using System;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Alarms
{
  /// <summary>
  /// Flags enum, so values combine by bitwise OR. For example, Simple | Condition is 1 | 4 = 5.
  /// Each new kind needs the next unused bit, which is 8.
  /// </summary>
  [Flags]
  public enum EventType : int
  {
    [LDisplayName("EventTypeSimple")]
    Simple = 1,
    [LDisplayName("EventTypeTracking")]
    Tracking = 2,
    [LDisplayName("EventTypeCondition")]
    Condition = 4,
    /// <summary>
    /// 0x0000FFFF sets bits 0 to 15. That covers Simple, Tracking and Condition plus every unused
    /// low bit, so a test against All also matches kinds added later in that range. Unlike the
    /// others, All has no LDisplayName attribute.
    /// </summary>
    All = 0x0000FFFF
  }

  /// <summary>
  /// interface represents Alarm subcondition object
  /// cloneable and readonly.
  /// </summary>
  public interface IAlarmSubCondition : ICloneable
  {
    /// <summary>
    /// Name of subcondition
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Definition text
    /// </summary>
    string Definition { get; }

    /// <summary>
    /// Severity of subcondition
    /// </summary>
    int Severity { get; }

    /// <summary>
    /// Description
    /// </summary>
    string Description { get; }

    /// <summary>
    /// Enabled and GroupId are the only settable members here. Name, Definition, Severity and
    /// Description are read-only.
    /// </summary>
    bool Enabled { get; set; }
    /// <summary>
    /// Group Id
    /// </summary>
    int GroupId { get; set; }

    /// <summary>
    /// Get name of group
    /// </summary>
    /// <returns></returns>
    string GetGroupName();

  }
  /// <summary>
  /// interface represents alarm condition object.
  /// cloneable.
  /// provides methods for acknowledging condition and subcondition
  /// </summary>
  public interface IAlarmCondition : ICloneable
  {
    /// <summary>
    /// Name of condition.
    /// </summary>
    [LDisplayName("NameColumnType")]
    string Name { get; }

    /// <summary>
    /// Indicate activity of condition.
    /// </summary>
    [LDisplayName("ActiveColumnType")]
    bool Active { get; }

    /// <summary>
    /// Indicates is condition is enabled or not
    /// </summary>
    [LDisplayName("EnabledColumnType")]
    bool Enabled { get; set; }

    /// <summary>
    /// Indicates is condition is acknowledged or not
    /// </summary>
    [LDisplayName("AckedColumnType")]
    bool Acked { get; }

    /// <summary>
    /// Returns active sub condition or null if there is no active
    /// sub condition.
    /// </summary>
    [LDisplayName("ActiveSubConditionColumnType")]
    IAlarmSubCondition ActiveSubCondition { get; }

    /// <summary>
    /// Quality of condition
    /// </summary>
    [LDisplayName("QualityColumnType")]
    int Quality { get; }

    /// <summary>
    /// Time of last acknowledging of condition
    /// </summary>
    [LDisplayName("LastAckTimeColumnType")]
    DateTime LastAckTime { get; }

    /// <summary>
    /// Time of last inactivating of condition
    /// </summary>
    [LDisplayName("LastInactiveColumnType")]
    DateTime LastInactive { get; }


    /// <summary>
    /// Time of last activating of active subCondition
    /// </summary>
    [LDisplayName("SubCondLastActiveColumnType")]
    DateTime SubCondLastActive { get; }

    /// <summary>
    /// Time of last activating of condition
    /// </summary>
    [LDisplayName("CondLastActiveColumnType")]
    DateTime CondLastActive { get; }
    /// <summary>
    /// id of aquaitier of condition
    /// </summary>
    [LDisplayName("AcknowledgerIDColumnType")]
    string AcknowledgerID { get; }

    /// <summary>
    /// Comment of last acknowledging of this condition
    /// </summary>
    [LDisplayName("CommentColumnType")]
    string Comment { get; }

    /// <summary>
    /// Message of condition
    /// </summary>
    [LDisplayName("MessageColumnType")]
    string Message { get; }

    /// <summary>
    /// Time of last changing something of this condition
    /// </summary>
    DateTime LastChangingTime { get; }

    /// <summary>
    /// Severity of active sub condition
    /// </summary>
    [LDisplayName("ActiveSubCondSeverity")]
    int ActiveSubCondSeverity { get; }
    /// <summary>
    /// Acknowledge the conditionStatus.
    /// </summary>
    /// <param name="acknowledgerID">ID of acknowledger</param>
    void AckCondition(string acknowledgerID);

    /// <summary>
    /// Acknowledge the conditionStatus.
    /// </summary>
    /// <param name="acknowledgerID">ID of acknowledger</param>
    /// <param name="comment">Comment</param>
    void AckCondition(string acknowledgerID, string comment);

		/// <summary>
    /// Indicates if acknowledgement needed
    /// </summary>
    bool AcknowledgeRequired{get;}
    

  }
}

/*
 * Columns that an active-alarm view can show; each member names its localized display text through
 * an LDisplayName resource key.
 */
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design
{
  public enum ActiveAlarmColumnType
  {
    /// <summary>
    /// Only Active has an explicit value; the others follow in declaration order up to EventGroup =
    /// 15, so inserting a member mid-list renumbers every later one.
    /// </summary>
    [LDisplayName( "ActiveAlarmColumnType" )]
    Active = 0,

    [LDisplayName( "QualityAlarmColumnType" )]
    Quality,

    [LDisplayName( "ConditionNameAlarmColumnType" )]
    ConditionName,

    [LDisplayName( "AckedAlarmColumnType" )]
    Acked,

    [LDisplayName( "LastAckTimeAlarmColumnType" )]
    LastAckTime,

    [LDisplayName("SubCondLastActiveAlarmColumnType")]
    SubCondLastActive,

    [LDisplayName("CondLastActiveAlarmColumnType")]
    CondLastActive,

    [LDisplayName( "LastInactiveAlarmColumnType" )]
    LastInactive,

    [LDisplayName( "AcknowledgerIdAlarmColumnType" )]
    AcknowledgerId,

    [LDisplayName("CommentAlarmColumnType")]
    Comment,
		
    [LDisplayName( "SubConditionAlarmNameColumnType" )]
    SubConditionName,

    /// <summary>
    /// The display key here does not follow the member name: SubConditionSeverity uses
    /// SeverityAlarmColumnType.
    /// </summary>
    [LDisplayName( "SeverityAlarmColumnType" )]
    SubConditionSeverity,

    [LDisplayName( "SubConditionDefinitionAlarmColumnType" )]
    SubConditionDefinition,

    [LDisplayName( "SubConditionDescriptionAlarmColumnType" )]
    SubConditionDescription,

    [LDisplayName( "MessageAlarmColumnType" )]
    Message,

    [LDisplayName("EventGroupColumnType")]
    EventGroup
  }
}

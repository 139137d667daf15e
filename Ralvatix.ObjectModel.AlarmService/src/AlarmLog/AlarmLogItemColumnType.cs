/*
 * Lists the columns an alarm log item can be shown in; each member carries an LDisplayName
 * attribute whose string key supplies its display name.
 */
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    /// <summary>
    /// Members are numbered from 0 in declaration order, so reordering them changes their numeric
    /// values.
    /// </summary>
    public enum AlarmLogItemColumnType
    {
        [LDisplayName("LastChangingTimeColumnType")]
        LastChangingTime,
        [LDisplayName("LastAckTimeColumnType")]
        LastAckTime,
        [LDisplayName("SourceIdColumnType")]
        SourceId,
        [LDisplayName("MessageColumnType")]
        Message,
        [LDisplayName("ActiveColumnType")]
        Active,
        [LDisplayName("AckedColumnType")]
        Acked,
        [LDisplayName("CategoryColumnType")]
        Category,
        [LDisplayName("EventGroupColumnType")]
        EventGroup,
        [LDisplayName("AcknowledgerIdColumnType")]
        AcknowledgerId,
        [LDisplayName("Comment")]
        Comment
    }
}

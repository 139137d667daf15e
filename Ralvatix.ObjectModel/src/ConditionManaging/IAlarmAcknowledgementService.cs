/*
 * Acknowledges alarm conditions either one at a time, by tree node, tag name and condition or log
 * item, or in bulk for an acknowledgement area seen from a presentation. Each acknowledgement
 * carries an acknowledger id and a comment. The Need methods are the yes/no counterparts of the
 * bulk calls for the same presentation and area, and the WithUnactive variants also cover inactive
 * conditions.
 */
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Security;

using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ConditionManaging
{
  public interface IAlarmAcknowledgementService
  {
    void AckCondition( ITaggedObjectTreeNode node, string tagName, IAlarmCondition condition,
      string acknowledgerID, string comment );

    void AckConditions( IPresentation ownerPresentation, IAcknowledgementArea area,
      string acknowledgerID, string comment );

    bool NeedAckConditions( IPresentation ownerPresentation, IAcknowledgementArea area );

    void AckCondition( ITaggedObjectTreeNode node, string tagName,
      IAlarmLogItem condition, string acknowledgerID, string comment );

    void AckUnActiveConditions( ITaggedObjectTreeNode node,  string tagDescriptorName, string conditionType,
      string acknowledgerId, string comment );

    bool NeedAckWithUnactiveConditions( IPresentation ownedPresentation, IAcknowledgementArea acknowledgementArea );

    void AckWithUnactiveConditions( IPresentation ownerPresentation, IAcknowledgementArea acknowledgementArea,
      string acknowledgerId, string comment );
  }
}

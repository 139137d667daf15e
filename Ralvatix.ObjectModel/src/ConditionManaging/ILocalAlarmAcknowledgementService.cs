/*
 * Local counterpart of the acknowledgement service, with the same argument shapes and methods
 * prefixed Local, for one condition, an area, or an area that also covers inactive conditions. It
 * has no log-item or per-tag inactive acknowledgement.
 */
using Ralvatix.Tools.Alarms;

using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ConditionManaging
{
  public interface ILocalAlarmAcknowledgementService
  {
 
    void LocalAckCondition( ITaggedObjectTreeNode node, string tagName, IAlarmCondition condition,
      string acknowledgerID, string comment );

    void LocalAckConditions( IPresentation ownerPresentation, IAcknowledgementArea area,
      string acknowledgerID, string comment );

    void LocalAckWithUnactiveConditions( IPresentation ownerPresentation, IAcknowledgementArea area,
      string acknowledgerID, string comment );

    bool NeedAckConditions( IPresentation ownerPresentation, IAcknowledgementArea area );

    bool NeedAckWithUnactiveConditions( IPresentation ownedPresentation, IAcknowledgementArea acknowledgementArea );
  }
}

/*
 * Operations for editing a behavior list: creation takes a type Guid and an insert index, while
 * removal, moves and the two selection hooks take an instance Guid, with the selection hooks also
 * getting a WinForms sheet control.
 */
using System;
using System.Windows.Forms;

using Ralvatix.ObjectModel.WebServiceBase.Behaviors;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor
{
  public interface IBehaviorCollectionController
  {
    void CreateBehavior(Guid typeid, int index);
    void RemoveBehavior(Guid id);
    void MoveUpBehavior(Guid id);
    void MoveDownBehavior(Guid id);
    bool BeforeSelectBehavior(bool isSelecting, Guid id, Control sheet);
    void AfterSelectBehavior(bool isSelected, Guid id, Control sheet);
  }
}

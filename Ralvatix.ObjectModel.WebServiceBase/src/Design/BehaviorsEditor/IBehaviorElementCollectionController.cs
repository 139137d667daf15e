/*
 * Offers the same operation set as the behavior controller, applied to behavior elements. The
 * remove and move parameters are named typeid, while the selection hooks name theirs id and also
 * receive a WinForms sheet control.
 */
using System;
using System.Windows.Forms;

using Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor
{
  public interface IBehaviorElementCollectionController
  {
    void CreateBehaviorElement(Guid typeid, int index);
    void RemoveBehaviorElement(Guid typeid);
    void MoveUpBehaviorElement(Guid typeid);
    void MoveDownBehaviorElement(Guid typeid);
    bool BeforeSelectBehaviorElement(bool isSelecting, Guid id, Control sheet);
    void AfterSelectBehaviorElement(bool isSelected, Guid id, Control sheet);
  }
}

/*
 * Operations for editing a binding list: CreateBinding takes a type Guid and an insert index, the
 * other members take an instance Guid, and the two selection hooks also get the sheet control.
 */
using System;
using System.Windows.Forms;

using Ralvatix.ObjectModel.WebServiceBase.Bindings;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BindingsEditor
{
  public interface IBindingCollectionController
  {
    void CreateBinding(Guid typeid, int index);
    void RemoveBinding(Guid id);
    void MoveUpBinding(Guid id);
    void MoveDownBinding(Guid id);
    bool BeforeSelectBinding(bool isSelecting, Guid id, Control sheet);
    void AfterSelectBinding(bool isSelected, Guid id, Control sheet);
  }
}

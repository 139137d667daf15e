/*
 * Selection hooks for contract items, which are identified by an EditorContractInfo rather than a
 * Guid and are paired with a sheet control.
 */
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.ContractsEditor
{
  public interface IContractCollectionController
  {
    bool BeforeSelectContractItem(bool isSelecting, EditorContractInfo info, Control sheet);
    void AfterSelectContractItem(bool isSelected, EditorContractInfo info, Control sheet);
  }
}
